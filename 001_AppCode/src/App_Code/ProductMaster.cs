/*
 * Data contract for one product: name, manufacturer short name, recent MRP and sale rate, stock,
 * timestamp, status, company id and offer text. Rates and stock are doubles, while the timestamp
 * and status are ints.
 */
using System.Web;
using System.Runtime.Serialization;

[DataContract]
public class ProductMaster
{
    [DataMember]
    public int Prod_Code { get; set; }
    [DataMember]
    public string Prod_Name { get; set; }
    [DataMember]
    public string Prod_MfrShortName { get; set; }
    [DataMember]
    public double Prod_Recent_MRP { get; set; }
    [DataMember]
    public double Prod_Recent_SalRate { get; set; }
    [DataMember]
    public double stock { get; set; }
    [DataMember]
    public int Prodtimestamp { get; set; }
    [DataMember]
    public int PStatus { get; set; }
    [DataMember]
    public int prodcompanyid { get; set; }
    [DataMember]
    public string Offer { get; set; }

}
