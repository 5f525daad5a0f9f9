/*
 * Carries one customer record through data contract serialization: code, name, street, address,
 * place and phone fields, a credit limit, integer timestamp, company and status values, and an
 * outstanding balance. Only members marked DataMember are serialized.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime.Serialization;
using System.ServiceModel;

[DataContract]
public class CustomerMaster
{
    [DataMember]
    public int Cus_Code { get; set; }
    [DataMember]
    public string Cus_Name { get; set; }
    [DataMember]
    public string Cus_Street { get; set; }
    [DataMember]
    public string Cus_Address { get; set; }
    [DataMember]
    public string Cus_Place { get; set; }
    [DataMember]
    public string Cus_Mobile { get; set; }
    [DataMember]
    public string Cus_OfficePhone1 { get; set; }
    /// <summary>
    /// Credit limit and outstanding are doubles, while code, timestamp, company and status are
    /// ints.
    /// </summary>
    [DataMember]
    public double Cus_CrLimit { get; set; }
    [DataMember]
    public int Custimestamp { get; set; }
    [DataMember]
    public int Custcompanyid { get; set; }
    [DataMember]
    public int CStatus { get; set; }
    [DataMember]
    public double Outstanding { get; set; }

}
