/*
 * Data contract for a company record. DataContractSerializer writes only [DataMember] properties,
 * and all six here carry it.
 */
using System.Web;
using System.Runtime.Serialization;

[DataContract]
public class CompanyMaster
{
    [DataMember]
    public int Compid { get; set; }
    [DataMember]
    public string CompName { get; set; }
    [DataMember]
    public string CompAddress { get; set; }
    [DataMember]
    public string CompMobile { get; set; }
    [DataMember]
    public string CompMail { get; set; }
    [DataMember]
    public int CompDefault { get; set; }

}
