/*
 * Carries one outstanding total per code and company code, plus an integer timestamp field, for
 * data contract serialization.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime.Serialization;
using System.ServiceModel;

[DataContract]
public class OutstandingSummary
{
    [DataMember]
    public int Os_Code { get; set; }
    [DataMember]
    public int Os_CompanyCode { get; set; }
    [DataMember]
    public double Outstanding { get; set; }
    [DataMember]
    public int osdTS { get; set; }

}
