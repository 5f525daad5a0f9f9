/*
 * Data contracts for money receipts. LReceipt carries a list of Receipt entries as one serialized
 * object. Cheque number, cheque date and bank name are plain strings, so no date format is
 * enforced here.
 */
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;

[DataContract]
public class LReceipt
{
    [DataMember]
    public List<Receipt> ListReceipt { get; set; }

}

[DataContract]
public class Receipt
{
    [DataMember]
    public int MRRNo { get; set; }
    [DataMember]
    public int MRcompanyid { get; set; }
    [DataMember]
    public int MRCustCode { get; set; }
    [DataMember]
    public int UserId { get; set; }
    [DataMember]
    public double MRamount { get; set; }
    [DataMember]
    public int MRType { get; set; }
    [DataMember]
    public string MRChqno { get; set; }
    [DataMember]
    public string MRChqDt { get; set; }
    [DataMember]
    public string MRBankName { get; set; }
    [DataMember]
    public string MRRemark { get; set; }

}
