/*
 * Plain holders for a transaction. TransactionHeaderData keeps the bill-level fields, and
 * TransactionData keeps one line's product, quantities and rates. Nothing here computes totals:
 * NetAmount and Amount hold whatever callers assign.
 */
namespace CalleriaSoft.Common
{
    public class TransactionHeaderData
    {
        public int CompanyCode { get; set; }
        public string BillDate { get; set; }
        public int Code { get; set; }
        public string Name { get; set; }
        public string DrName { get; set; }
        public string Remarks { get; set; }
        public int UserCode { get; set; }
        public int ModifyUserid { get; set; }
        public string GeneratedBy { get; set; }
        /// <summary>
        /// The cash amount is held as text, unlike the decimal NetAmount, so it has to be parsed
        /// before any arithmetic.
        /// </summary>
        public string CashAmount { get; set; }
        public int PurBilltypeCode { get; set; }
        public string ChequeNo { get; set; }
        public string ChequeDate { get; set; }
        public string BankName { get; set; }
        public string InvNo { get; set; }
        public string OrderNo { get; set; }
        public decimal NetAmount { get; set; }

        /// <summary>
        /// Resets every header field so the same instance can be reused. Numbers become 0 and
        /// strings become empty, except CashAmount, which becomes "0", a value that still parses as
        /// zero.
        /// </summary>
        public void ClearData()
        {
            CompanyCode = 0;
            BillDate = "";
            Code = 0;
            Name = "";
            DrName = "";
            Remarks = "";
            UserCode = 0;
            ModifyUserid = 0;
            GeneratedBy = "";
            CashAmount = "0";
            PurBilltypeCode = 0;
            ChequeNo = "";
            ChequeDate = "";
            BankName = "";
            InvNo = "";
            OrderNo = "";
            NetAmount = 0;
        }
    }

    public class TransactionData
    {
        public int Sno { get; set; }
        public int RowSerial { get; set; }
        public int ProductCode { get; set; }
        /// <summary>
        /// Quantity and free quantity are strings, while rates and amount are decimal, so
        /// quantities must be parsed before they are combined with rates.
        /// </summary>
        public string Qty { get; set; }
        public string Free { get; set; }
        public decimal PRate { get; set; }
        public decimal Rate { get; set; }
        public decimal SRate { get; set; }
        public decimal MRPRate { get; set; }
        public int BaseUnit { get; set; }
        public int TaxCode { get; set; }
        public decimal Amount { get; set; }
    }
}
