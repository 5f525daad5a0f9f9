/*
 * Describes one outstanding voucher for serialization: number and type, bill and balance amounts,
 * an integer age, and bill and due dates.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime.Serialization;

[DataContract]
public class OutstandingDetail
{
    [DataMember]
    public string VoucherNo { get; set; }
    [DataMember]
    public int Age { get; set; }
    [DataMember]
    public double BillAmount { get; set; }
    [DataMember]
    public double BalanceAmount { get; set; }
    [DataMember]
    public string Vouchertype { get; set; }
    /// <summary>
    /// Both dates are plain strings, so this type does no date parsing.
    /// </summary>
    [DataMember]
    public string BillDate { get; set; }
    [DataMember]
    public string DueDate { get; set; }

}
