/*
 * Data contracts for order lines. LOrderContract wraps a list of OrderContract so that many lines
 * serialize as one object. Each line holds bill, customer, user, company and product codes as
 * ints, quantity, sale rate and MRP as doubles, and remark and visit type as strings.
 */
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;

[DataContract]
public class LOrderContract
{
    [DataMember]
    public List<OrderContract> ListOrderContract { get; set; }

}

[DataContract]
public class OrderContract
{
    [DataMember]
    public int BillNo { get; set; }
    [DataMember]
    public int CustomerCode { get; set; }
    [DataMember]
    public int UserId { get; set; }
    [DataMember]
    public int prodcompanyid { get; set; }
    [DataMember]
    public int ProductCode { get; set; }
    [DataMember]
    public double OrderCount { get; set; }
    [DataMember]
    public double ProductSaleRate { get; set; }
    [DataMember]
    public double ProductMRP { get; set; }
    [DataMember]
    public string OrderRemark { get; set; }
    [DataMember]
    public string Visittype { get; set; }

}
