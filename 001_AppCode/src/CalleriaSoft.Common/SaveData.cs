/*
 * Computes line amounts and the header net total, then writes either a sales order with its detail
 * lines or a money receipt to SQL Server in one transaction. CalculateTotal calls SaveCurrentRow
 * for each line, so header.NetAmount has to be filled in before SaveTransaction stores it as the
 * sales order's bill amount. SaveTransaction chooses the table from transType, takes the next
 * sequence and bill numbers for the company and year, inserts the header, then for sales orders
 * one detail row per line, and commits.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.SqlClient;

namespace CalleriaSoft.Common
{
    public class SaveData
    {
        public SaveData(int userCount)
        {
        }

        /// <summary>
        /// Sets line.Amount to quantity times rate. Qty goes through CommonUtil.ConvertTodouble and
        /// back to decimal before it is multiplied by Rate, so a Qty of 3 at Rate 12.50 gives
        /// 37.50.
        /// </summary>
        public void SaveCurrentRow(int transType, TransactionHeaderData header, TransactionData line, bool calculateAmount, bool calculateTax)
        {
            line.Amount = (decimal)CommonUtil.ConvertTodouble(line.Qty) * line.Rate;
        }

        /// <summary>
        /// NetAmount is reset to 0 before summing, so calling this again after a line changes
        /// recomputes the total instead of adding to it. For example, line amounts 20 and 15 give
        /// 35, and an empty collection leaves 0.
        /// </summary>
        public void CalculateTotal(int transType, TransactionHeaderData header, ObservableCollection<TransactionData> lines, bool calculateAmount, bool calculateTax, bool roundOff)
        {
            header.NetAmount = 0;
            foreach (TransactionData line in lines)
            {
                SaveCurrentRow(transType, header, line, calculateAmount, calculateTax);
                header.NetAmount += line.Amount;
            }
        }

        public bool SaveTransaction(int transType, TransactionHeaderData header, ObservableCollection<TransactionData> lines, bool closeConnection)
        {
            // Only 13 (sales order) and 103 (money receipt) are handled; any other transType
            // returns false before a connection is opened.
            string table = transType == 13 ? "salesorder_header" : transType == 103 ? "money_receipt" : null;
            if (table == null)
            {
                return false;
            }
            string prefix = transType == 13 ? "soh_" : "mr_";
            SqlConnection con = SQLConnection.open(GlobalVariables.ConnectionString);
            try
            {
                // The numbers are read under an update lock held until the commit: a concurrent save waits for them.
                SqlTransaction tran = con.BeginTransaction();
                // The next numbers are the current maximum plus one within this company and
                // transaction year, and isnull makes the first ones 1. For example, with a maximum
                // seqno of 41 and a maximum billno of 7, the new transaction gets 42 and 8.
                SqlCommand cmd = new SqlCommand("select isnull(max(" + prefix + "seqno),0)+1, isnull(max(" + prefix + "billno),0)+1 from " + table + " with (updlock, holdlock) where " + prefix + "companyid=@companyid and " + prefix + "tranyear=@tranyear", con, tran);
                cmd.Parameters.AddWithValue("@companyid", header.CompanyCode);
                cmd.Parameters.AddWithValue("@tranyear", GlobalVariables.TranYear);
                // The insert parameters are attached now because cmd is reused below and keeps its
                // whole parameter collection; the select doesn't refer to them. The bill date is
                // parsed as day/month/year and stamped with the current time of day.
                cmd.Parameters.AddWithValue("@billdate", WebCommon.DateStringToDate(header.BillDate, WebCommon.givenDateFormat.ddMMyyyy).Add(DateTime.Now.TimeOfDay));
                cmd.Parameters.AddWithValue("@code", header.Code);
                cmd.Parameters.AddWithValue("@remarks", header.Remarks ?? "");
                int seqNo, billNo;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    // An aggregate without GROUP BY returns exactly one row, so the result of Read
                    // needs no check.
                    reader.Read();
                    seqNo = Convert.ToInt32(reader[0]);
                    billNo = Convert.ToInt32(reader[1]);
                }
                cmd.Parameters.AddWithValue("@seqno", seqNo);
                cmd.Parameters.AddWithValue("@billno", billNo);
                if (transType == 13)
                {
                    // @seqno ties this header to the detail rows inserted next. Bill mode and the
                    // cancel flag are written as 0.
                    cmd.CommandText = "insert into salesorder_header (soh_seqno, soh_companyid, soh_tranyear, soh_billno, soh_billdate, soh_customercode, soh_billmode, soh_billamount, soh_remarks, soh_drname, soh_usercode, soh_generatedby, soh_cancel) values (@seqno, @companyid, @tranyear, @billno, @billdate, @code, 0, @amount, @remarks, @drname, @usercode, @generatedby, 0)";
                    cmd.Parameters.AddWithValue("@amount", header.NetAmount);
                    cmd.Parameters.AddWithValue("@drname", header.DrName ?? "");
                    cmd.Parameters.AddWithValue("@usercode", header.UserCode);
                    cmd.Parameters.AddWithValue("@generatedby", header.GeneratedBy ?? "");
                    cmd.ExecuteNonQuery();
                    foreach (TransactionData line in lines)
                    {
                        // Each line gets its own command on the same connection and transaction,
                        // so the header and every detail row commit together. sod_sno takes
                        // line.Sno as supplied, not the loop position.
                        SqlCommand lineCmd = new SqlCommand("insert into salesorder_detail (sod_seqno, sod_companyid, sod_tranyear, sod_sno, sod_product_code, sod_qty, sod_free, sod_rate, sod_mrp, sod_baseunit, sod_taxcode, sod_amount) values (@seqno, @companyid, @tranyear, @sno, @product, @qty, @free, @rate, @mrp, @baseunit, @taxcode, @amount)", con, tran);
                        lineCmd.Parameters.AddWithValue("@seqno", seqNo);
                        lineCmd.Parameters.AddWithValue("@companyid", header.CompanyCode);
                        lineCmd.Parameters.AddWithValue("@tranyear", GlobalVariables.TranYear);
                        lineCmd.Parameters.AddWithValue("@sno", line.Sno);
                        lineCmd.Parameters.AddWithValue("@product", line.ProductCode);
                        lineCmd.Parameters.AddWithValue("@qty", CommonUtil.ConvertTodouble(line.Qty));
                        lineCmd.Parameters.AddWithValue("@free", CommonUtil.ConvertTodouble(line.Free));
                        lineCmd.Parameters.AddWithValue("@rate", line.Rate);
                        lineCmd.Parameters.AddWithValue("@mrp", line.MRPRate);
                        lineCmd.Parameters.AddWithValue("@baseunit", line.BaseUnit);
                        lineCmd.Parameters.AddWithValue("@taxcode", line.TaxCode);
                        lineCmd.Parameters.AddWithValue("@amount", line.Amount);
                        lineCmd.ExecuteNonQuery();
                    }
                }
                else
                {
                    // A money receipt writes only a header row: the lines are not stored, and the
                    // amount comes from header.CashAmount rather than NetAmount.
                    cmd.CommandText = "insert into money_receipt (mr_seqno, mr_companyid, mr_tranyear, mr_billno, mr_billdate, mr_cus_code, mr_amount, mr_type, mr_chqno, mr_chqdate, mr_bankname, mr_remarks, mr_refno, mr_userid, mr_orderno) values (@seqno, @companyid, @tranyear, @billno, @billdate, @code, @amount, @type, @chqno, @chqdate, @bankname, @remarks, @refno, @userid, @orderno)";
                    cmd.Parameters.AddWithValue("@amount", CommonUtil.ConvertTodouble(header.CashAmount));
                    cmd.Parameters.AddWithValue("@type", header.PurBilltypeCode);
                    cmd.Parameters.AddWithValue("@chqno", header.ChequeNo ?? "");
                    cmd.Parameters.AddWithValue("@chqdate", WebCommon.DateStringToDate(header.ChequeDate, WebCommon.givenDateFormat.ddMMyyyy));
                    cmd.Parameters.AddWithValue("@bankname", header.BankName ?? "");
                    cmd.Parameters.AddWithValue("@refno", header.InvNo ?? "");
                    cmd.Parameters.AddWithValue("@userid", header.ModifyUserid);
                    cmd.Parameters.AddWithValue("@orderno", header.OrderNo ?? "");
                    cmd.ExecuteNonQuery();
                }
                // true is returned only after the commit; an exception from parsing or from any
                // query propagates to the caller instead of producing false.
                tran.Commit();
                return true;
            }
            finally
            {
                SQLConnection.close(con);
            }
        }
    }
}
