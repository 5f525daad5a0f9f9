/*
 * Carries one configuration entry as a key and value, both strings, for data contract
 * serialization.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime.Serialization;
using System.ServiceModel;

[DataContract]
public class ConfigurationData
{
    [DataMember]
    public string Config_Key { get; set; }
    [DataMember]
    public string Config_Value { get; set; }

}
