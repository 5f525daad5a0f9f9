/*
 * Serves order-entry clients. It reads users, companies, configuration, customers, outstanding
 * balances and products from the database into lists of contract objects, and it saves receipts
 * and orders as transactions. Every method except WOServicePackApply calls GlobalSetting before
 * touching the database; that call sets shared static values and refreshes the MultiCompany list
 * used by the queries and procedure parameters. Rows are read through DatabaseUtil and copied
 * field by field, and any failure is logged with Log.writeLog and rethrown as a
 * FaultException<string> carrying only the message. PlaceOrder splits order lines by company and
 * bill number into separate transactions, while WOServicePackApply downloads and runs an update
 * package and reports failure inside its result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using System.Net;
using System.Data;
using System.ServiceModel;
using System.IO;
using System.Diagnostics;
using CalleriaSoft.Common;

public class OrderService : IOrderService
{
    private string MultiCompany = "1";

    #region Global Setting
    /// <summary>
    /// Sets the static GlobalVariables values and MultiCompany for the current call, so each public
    /// data method runs it first instead of relying on an earlier request.
    /// </summary>
    public void GlobalSetting()
    {
        WebCommon.setConfigVariable();
        GlobalVariables.ConnectionString = WebConfigINI.DatabaseConnetion(WebConfigINI.SectionName.WebOrderConnection);
        // The first id in the list becomes the company code, so "3,5" gives 3. An empty first
        // entry makes Convert.ToInt32 throw, and the calling method turns that into a fault.
        GlobalVariables.companyCode = Convert.ToInt32(WebCommon.companyids.Split(',')[0]);
        // Picks the transaction year of the default financial year that has the latest start date.
        GlobalVariables.TranYear = new DatabaseUtil().GetValue("Select top 1 fyd_tranyear from FinancialYear_details where fyd_isdefault=1 Order by fyd_startdate desc", "2016_2017", true).ToString();
        MultiCompany = WebCommon.companyids;

    }
    # endregion
    #region Public Functions
    /// <summary>
    /// Maps each row of the procedure's first result set to a userMaster. A Uid that is not an
    /// integer fails the whole call with a fault instead of skipping that row.
    /// </summary>
    public List<userMaster> GetUserDetails(string UserID)
    {
        DataTable Dt = new DataTable();
        List<userMaster> ObjUserMaster = new List<userMaster>();
        try
        {
            GlobalSetting();
            List<CalleriaSoft.Common.KeyValuePair> ParamList = new List<CalleriaSoft.Common.KeyValuePair>();
            ParamList.Add(new CalleriaSoft.Common.KeyValuePair("@userid", UserID));
            ParamList.Add(new CalleriaSoft.Common.KeyValuePair("@Companyid", MultiCompany));
            Dt = new DatabaseUtil().ExecuteDataSetProcedure("GetUserDetails", ParamList, true).Tables[0];
            foreach (DataRow dr in Dt.Rows)
            {
                userMaster ObjUser = new userMaster();
                ObjUser.Uid = int.Parse(dr["Uid"].ToString());
                ObjUser.Name = dr["Name"].ToString();
                ObjUser.Password = dr["Password"].ToString();
                ObjUser.birthday = dr["birthday"].ToString();
                ObjUser.AllowRatelessPre = CommonUtil.ConvertTodouble(dr["MaxAllowRatePre"].ToString());
                ObjUser.RepName = dr["RepName"].ToString();
                ObjUserMaster.Add(ObjUser);
            }
        }
        catch (Exception ex)
        {
            Log.writeLog(ex);
            throw new FaultException<string>(ex.Message);
        }
        return ObjUserMaster;
    }


    /// <summary>
    /// Returns the companies listed in MultiCompany. CompDefault is 1 for the company whose id
    /// equals WebCommon.IntDefaultCompany and 0 for every other.
    /// </summary>
    public List<CompanyMaster> GetCompanyDetails()
    {
        DataTable Dt = new DataTable();
        List<CompanyMaster> ObjCompanyMaster = new List<CompanyMaster>();
        try
        {
            GlobalSetting();
            Dt = new DatabaseUtil().ExecuteQuery("Select Cmp_id,Cmp_Name,cmp_address,cmp_mobileno,cmp_email from Company_master where Cmp_id in (" + MultiCompany + ")   ", true);
            foreach (DataRow dr in Dt.Rows)
            {
                CompanyMaster ObjCompany = new CompanyMaster();
                ObjCompany.Compid = int.Parse(dr["Cmp_id"].ToString());
                ObjCompany.CompName = dr["Cmp_Name"].ToString();
                ObjCompany.CompAddress = dr["cmp_address"].ToString();
                ObjCompany.CompMobile = dr["cmp_mobileno"].ToString();
                ObjCompany.CompMail = dr["cmp_email"].ToString();

                if (ObjCompany.Compid == WebCommon.IntDefaultCompany)
                {
                    ObjCompany.CompDefault = 1;
                }
                else
                {
                    ObjCompany.CompDefault = 0;
                }
                ObjCompanyMaster.Add(ObjCompany);
            }
        }
        catch (Exception ex)
        {
            Log.writeLog(ex);
            throw new FaultException<string>(ex.Message);
        }
        return ObjCompanyMaster;
    }

    /// <summary>
    /// Returns at most the WOSalesManGPS setting of company 1, and only when its timestamp compares
    /// greater than LastTS; otherwise the list is empty.
    /// </summary>
    public List<ConfigurationData> GetConfigurationData(string LastTS)
    {
        DataTable Dt = new DataTable();
        List<ConfigurationData> ObjConfiguration = new List<ConfigurationData>();
        try
        {
            GlobalSetting();
            Dt = new DatabaseUtil().ExecuteQuery("Select  conf_name,conf_value from configuration where (Conf_timestamp+0) >'" + SqlText(LastTS) + "' and conf_name='WOSalesManGPS' and conf_company_id=1 ", true);
            foreach (DataRow dr in Dt.Rows)
            {
                ConfigurationData ObjConfigurationData = new ConfigurationData();
                ObjConfigurationData.Config_Key = dr["conf_name"].ToString();
                ObjConfigurationData.Config_Value = dr["conf_value"].ToString();
                ObjConfiguration.Add(ObjConfigurationData);
            }
        }
        catch (Exception ex)
        {
            Log.writeLog(ex);
            throw new FaultException<string>(ex.Message);
        }
        return ObjConfiguration;
    }

    public List<CustomerMaster> GetCustomerDetails(string CustID, string UserID)
    {
        DataTable Dt = new DataTable();
        List<CustomerMaster> ObjCustomerMaster = new List<CustomerMaster>();
        try
        {
            GlobalSetting();
            // The rep flag may come back as the text True or False, which the next two checks turn
            // into 1 or 0. Any other text is kept unchanged.
            string repCust = new DatabaseUtil().GetValue("Select rep_mapcustonly from rep_master  where rep_code='" + SqlText(UserID) + "'", "0", true).ToString();
            if (repCust.ToLower().Equals("true"))
            {
                repCust = "1";
            }
            if (repCust.ToLower().Equals("false"))
            {
                repCust = "0";
            }
            List<CalleriaSoft.Common.KeyValuePair> ParamList = new List<CalleriaSoft.Common.KeyValuePair>();
            ParamList.Add(new CalleriaSoft.Common.KeyValuePair("@CustId", 0));
            ParamList.Add(new CalleriaSoft.Common.KeyValuePair("@custtimestamp", CustID));
            ParamList.Add(new CalleriaSoft.Common.KeyValuePair("@Companyid", MultiCompany));
            // Only a flag of 1 sends UserID as @RepCode; every other value sends "0".
            if (repCust == "1")
            {
                ParamList.Add(new CalleriaSoft.Common.KeyValuePair("@RepCode", UserID));
            }
            else
            {
                ParamList.Add(new CalleriaSoft.Common.KeyValuePair("@RepCode", "0"));
            }
            Dt = new DatabaseUtil().ExecuteDataSetProcedure("getCustomerMasterData_WO", ParamList, true).Tables[0];
            foreach (DataRow dr in Dt.Rows)
            {
                CustomerMaster ObjCust = new CustomerMaster();
                ObjCust.Cus_Address = dr["Cus_Address"].ToString();

                // DBNull converts to empty text and int.Parse or double.Parse throws on it, so a
                // NULL in any numeric column fails the whole call.
                ObjCust.Cus_Code = int.Parse(dr["Cus_Code"].ToString());
                ObjCust.Cus_CrLimit = double.Parse(dr["Cus_CrLimit"].ToString());
                ObjCust.Cus_Mobile = dr["Cus_Mobile"].ToString();
                ObjCust.Cus_Name = dr["Cus_Name"].ToString();

                ObjCust.Cus_OfficePhone1 = dr["Cus_OfficePhone1"].ToString();
                ObjCust.Cus_Place = dr["Cus_Place"].ToString();
                ObjCust.Cus_Street = dr["Cus_Street"].ToString();
                ObjCust.Custimestamp = int.Parse(dr["Custimestamp"].ToString());
                ObjCust.Custcompanyid = int.Parse(dr["Cus_CompanyID"].ToString());
                ObjCust.Outstanding = double.Parse(dr["Cus_outstand_amount"].ToString());
                ObjCust.CStatus = int.Parse(dr["CStatus"].ToString());

                ObjCustomerMaster.Add(ObjCust);
            }
        }
        catch (Exception ex)
        {
            Log.writeLog(ex);
            throw new FaultException<string>(ex.Message);
        }
        return ObjCustomerMaster;
    }

    /// <summary>
    /// Reads the rep flag the same way as GetCustomerDetails, but the rep code is used only when
    /// CustCode converts to 0.
    /// </summary>
    public List<OutstandingSummary> GetOutstandingSummary(string LastTS, string UserID, string CustCode)
    {
        DataTable Dt = new DataTable();
        List<OutstandingSummary> ObjOutstandingSummary = new List<OutstandingSummary>();
        try
        {
            GlobalSetting();
            string repCust = new DatabaseUtil().GetValue("Select rep_mapcustonly from rep_master  where rep_code='" + SqlText(UserID) + "'", "0", true).ToString();
            if (repCust.ToLower().Equals("true"))
            {
                repCust = "1";
            }
            if (repCust.ToLower().Equals("false"))
            {
                repCust = "0";
            }
            List<CalleriaSoft.Common.KeyValuePair> ParamList = new List<CalleriaSoft.Common.KeyValuePair>();
            ParamList.Add(new CalleriaSoft.Common.KeyValuePair("@CustId", CustCode));
            ParamList.Add(new CalleriaSoft.Common.KeyValuePair("@custtimestamp", LastTS));
            ParamList.Add(new CalleriaSoft.Common.KeyValuePair("@Companyid", MultiCompany));
            // With the flag set, CustCode "0" sends UserID as @RepCode, while CustCode "125" sends
            // "0" whatever the flag is.
            if (CommonUtil.ConvertToInt(CustCode) == 0)
            {
                if (repCust == "1")
                {
                    ParamList.Add(new CalleriaSoft.Common.KeyValuePair("@RepCode", UserID));
                }
                else
                {
                    ParamList.Add(new CalleriaSoft.Common.KeyValuePair("@RepCode", "0"));
                }
            }
            else
            {
                ParamList.Add(new CalleriaSoft.Common.KeyValuePair("@RepCode", "0"));
            }

            Dt = new DatabaseUtil().ExecuteDataSetProcedure("getOutstandingSummary", ParamList, true).Tables[0];
            foreach (DataRow dr in Dt.Rows)
            {
                OutstandingSummary Obj = new OutstandingSummary();
                Obj.Os_Code = int.Parse(dr["osd_Cus_code"].ToString());
                Obj.Os_CompanyCode = int.Parse(dr["osd_companycode"].ToString());
                Obj.Outstanding = double.Parse(dr["Balance"].ToString());
                Obj.osdTS = int.Parse(dr["osdmaxtimestamp"].ToString());
                ObjOutstandingSummary.Add(Obj);
            }
        }
        catch (Exception ex)
        {
            Log.writeLog(ex);
            throw new FaultException<string>(ex.Message);
        }
        return ObjOutstandingSummary;
    }

    /// <summary>
    /// The company id here comes from the caller, not from MultiCompany.
    /// </summary>
    public List<OutstandingDetail> GetOutstandingDetail(string CustCode, string CompanyID)
    {
        DataTable Dt = new DataTable();
        List<OutstandingDetail> ObjOutstandingDetail = new List<OutstandingDetail>();
        try
        {
            GlobalSetting();
            List<CalleriaSoft.Common.KeyValuePair> ParamList = new List<CalleriaSoft.Common.KeyValuePair>();
            ParamList.Add(new CalleriaSoft.Common.KeyValuePair("@CustId", CustCode));
            ParamList.Add(new CalleriaSoft.Common.KeyValuePair("@Companyid", CompanyID));
            Dt = new DatabaseUtil().ExecuteDataSetProcedure("getOutstandingDetail", ParamList, true).Tables[0];
            foreach (DataRow dr in Dt.Rows)
            {
                OutstandingDetail Obj = new OutstandingDetail();
                Obj.VoucherNo = dr["osd_voucherno"].ToString();
                Obj.Age = int.Parse(dr["Days"].ToString());
                Obj.BillAmount = double.Parse(dr["osd_billamount"].ToString());
                Obj.BalanceAmount = double.Parse(dr["osd_balance"].ToString());
                Obj.Vouchertype = dr["osd_TransType"].ToString();
                // Slashes in the date text become dashes, so a value that reads as dd/MM/yyyy
                // reaches the client as dd-MM-yyyy.
                Obj.BillDate = dr["osd_voucherdate"].ToString().Replace('/', '-');
                Obj.DueDate = dr["osd_duedate"].ToString().Replace('/', '-');
                ObjOutstandingDetail.Add(Obj);
            }
        }
        catch (Exception ex)
        {
            Log.writeLog(ex);
            throw new FaultException<string>(ex.Message);
        }
        return ObjOutstandingDetail;
    }

    /// <summary>
    /// Returns up to DataSyncMaxRows products whose Prodtimestamp is above ProdID. Products of
    /// company 0 are included along with those of the listed companies.
    /// </summary>
    public List<ProductMaster> GetProductDetails(string ProdID)
    {
        DataTable Dt = new DataTable();
        List<ProductMaster> ObjProductMaster = new List<ProductMaster>();
        try
        {
            GlobalSetting();
            // Rows are sorted by ascending Prodtimestamp, so the last row of a batch has the
            // largest timestamp in it. value() turns a missing or zero DataSyncMaxRows into 2000.
            Dt = new DatabaseUtil().ExecuteQuery("Select  top " + WebConfigINI.value(WebConfigINI.SectionName.WebOrderConfig, WebConfigINI.SettingName.DataSyncMaxRows) + " * from QryGetWebProduct where Prod_CompanyID in (0," + MultiCompany + ") and  Prodtimestamp>'" + SqlText(ProdID) + "' order by Prodtimestamp",true);
            foreach (DataRow dr in Dt.Rows)
            {
                ProductMaster ObjProduct = new ProductMaster();

                ObjProduct.Prod_Code = int.Parse(dr["Prod_Code"].ToString());
                ObjProduct.Prod_MfrShortName = dr["Prod_MfrShortName"].ToString();
                ObjProduct.Prod_Name = dr["Prod_Name"].ToString();
                ObjProduct.Prod_Recent_MRP = double.Parse(dr["Prod_Recent_MRP"].ToString());
                ObjProduct.Prod_Recent_SalRate = double.Parse(dr["Prod_Recent_SalRate"].ToString());
                ObjProduct.stock = double.Parse(dr["Qty"].ToString());
                ObjProduct.Prodtimestamp = int.Parse(dr["Prodtimestamp"].ToString());
                ObjProduct.PStatus = int.Parse(dr["PStatus"].ToString());
                ObjProduct.prodcompanyid = int.Parse(dr["Prod_companyid"].ToString());
                ObjProduct.Offer = dr["Offer"].ToString();
                ObjProductMaster.Add(ObjProduct);
            }
        }
        catch (Exception ex)
        {
            Log.writeLog(ex);
            throw new FaultException<string>(ex.Message);
        }
        return ObjProductMaster;
    }
    /// <summary>
    /// Saves each receipt in the list as its own transaction of type 103. It returns an empty
    /// string, or a message if any save failed. A null argument returns an empty string before any
    /// database work.
    /// </summary>
    public string PlaceReceipt(LReceipt Lrecpt)
    {
        bool blnSaveStatus = true;
        string strOrder = "";
        try
        {
            if (Lrecpt == null)
            {
                return "";
            }
            GlobalSetting();
            CalleriaSoft.Common.TransactionHeaderData ObjTransHeaderData = new CalleriaSoft.Common.TransactionHeaderData();
            CalleriaSoft.Common.SaveData ObjSave = new CalleriaSoft.Common.SaveData(1);
            foreach (Receipt Obj in Lrecpt.ListReceipt)
            {
                ObjTransHeaderData.CompanyCode = Obj.MRcompanyid;
                // In a custom format, "/" prints the culture's date separator, so the Replace
                // turns a dash-separated result back into dd/MM/yyyy.
                ObjTransHeaderData.BillDate = System.DateTime.Now.ToString("dd/MM/yyyy").Replace("-", "/");
                ObjTransHeaderData.Code = Obj.MRCustCode;
                ObjTransHeaderData.ModifyUserid = Obj.UserId;
                ObjTransHeaderData.CashAmount = Obj.MRamount.ToString();
                ObjTransHeaderData.PurBilltypeCode = Obj.MRType;
                // Type 2 carries cheque details. Every other type gets an empty cheque number, an
                // empty bank name and today's date.
                if (Obj.MRType == 2)
                {
                    ObjTransHeaderData.ChequeNo = Obj.MRChqno;
                    // Three dot-separated parts are joined again with slashes. A year part that is
                    // not four characters long gets "20" in front, so 19 becomes 2019. Any other
                    // number of parts falls back to today.
                    string[] dtCheque = Obj.MRChqDt.Split('.');
                    if (dtCheque.Length == 3)
                    {
                        if (dtCheque[2].Length == 4)
                        {
                            ObjTransHeaderData.ChequeDate = dtCheque[0] + "/" + dtCheque[1] + "/" + dtCheque[2];
                        }
                        else
                        {
                            ObjTransHeaderData.ChequeDate = dtCheque[0] + "/" + dtCheque[1] + "/20" + dtCheque[2];
                        }
                    }
                    else
                    {
                        ObjTransHeaderData.ChequeDate = System.DateTime.Now.ToString("dd/MM/yyyy").Replace("-", "/");
                    }

                    ObjTransHeaderData.BankName = Obj.MRBankName;
                }
                else
                {
                    ObjTransHeaderData.ChequeNo = "";
                    ObjTransHeaderData.ChequeDate = System.DateTime.Now.ToString("dd/MM/yyyy").Replace("-", "/");
                    ObjTransHeaderData.BankName = "";
                }

                ObjTransHeaderData.Remarks = Obj.MRRemark;
                ObjTransHeaderData.InvNo = Obj.MRRNo.ToString();
                ObjTransHeaderData.OrderNo = "MB";
                // SaveTransaction is evaluated before the &&, so later receipts are still saved
                // after a failure. The flag stays false once any save fails, and the returned
                // message then reports the failure.
                blnSaveStatus = ObjSave.SaveTransaction(103, ObjTransHeaderData, null, true) && blnSaveStatus;
                if (blnSaveStatus == true)
                {
                    strOrder = "";
                }
                else
                {
                    strOrder = "Receipt not saved.";
                }
                // The same header object is reused, so it is cleared before the next receipt fills
                // it.
                ObjTransHeaderData.ClearData();
            }
        }
        catch (Exception ex)
        {
            Log.writeLog(ex);
            throw new FaultException<string>(ex.Message);
        }
        return strOrder;
    }

    /// <summary>
    /// Saves order lines as transactions of type 13, one for each run of consecutive lines that
    /// share a BillNo within each company of MultiCompany. It returns an empty string or a failure
    /// message.
    /// </summary>
    public string PlaceOrder(LOrderContract Lorder)
    {
        bool blnSaveStatus = true;
        string strOrder = "";
        int intBillNo = 0;
        int Sno = 0;
        try
        {
            GlobalSetting();
            CalleriaSoft.Common.TransactionHeaderData ObjTransHeaderData = new CalleriaSoft.Common.TransactionHeaderData();
            ObservableCollection<CalleriaSoft.Common.TransactionData> ObjTransLineData = new ObservableCollection<CalleriaSoft.Common.TransactionData>();
            // Each company id gets its own pass over all lines, keeping only the lines whose
            // prodcompanyid matches. An id that is not numeric makes int.Parse throw, which ends
            // in a fault.
            string[] MultiCId = (MultiCompany ?? "1").Split(',');
            foreach (string strMultiCId in MultiCId)
            {
                if (!string.IsNullOrEmpty(strMultiCId))
                {
                    CalleriaSoft.Common.SaveData ObjSave = new CalleriaSoft.Common.SaveData(1);
                    ObjTransHeaderData.ClearData();
                    foreach (OrderContract Obj in Lorder.ListOrderContract)
                    {
                        if (Obj.prodcompanyid == int.Parse(strMultiCId))
                        {
                            // A change of BillNo closes the previous bill: its lines are totalled
                            // and saved, then the header, line list and serial are reset. Lines of
                            // one bill must be adjacent, so bills ordered 1, 2, 1 produce three
                            // transactions. intBillNo carries over from the previous company; the
                            // Count check keeps it from triggering a save of an empty bill.
                            if (intBillNo != 0 && intBillNo != Obj.BillNo && ObjTransLineData.Count > 0)
                            {
                                ObjSave.CalculateTotal(13, ObjTransHeaderData, ObjTransLineData, true, true, false);
                                blnSaveStatus = ObjSave.SaveTransaction(13, ObjTransHeaderData, ObjTransLineData, true) && blnSaveStatus;
                                Sno = 0;
                                ObjTransHeaderData.ClearData();
                                ObjTransLineData.Clear();
                            }
                            Sno = Sno + 1;
                            CalleriaSoft.Common.TransactionData TLine = new CalleriaSoft.Common.TransactionData();
                            // Every line overwrites the header fields, so the saved header holds
                            // the values from the bill's last line.
                            ObjTransHeaderData.Code = Obj.CustomerCode;
                            ObjTransHeaderData.Remarks = Obj.OrderRemark;
                            ObjTransHeaderData.DrName = Obj.Visittype;
                            ObjTransHeaderData.Name = "";
                            ObjTransHeaderData.BillDate = System.DateTime.Now.ToString("dd/MM/yyyy").Replace("-", "/");
                            ObjTransHeaderData.CompanyCode = int.Parse(strMultiCId);
                            ObjTransHeaderData.UserCode = Obj.UserId;
                            ObjTransHeaderData.GeneratedBy = "R";
                            TLine.ProductCode = Obj.ProductCode;
                            TLine.Qty = Obj.OrderCount.ToString();
                            TLine.Free = "0";
                            TLine.PRate = 0;
                            TLine.Rate = decimal.Parse(Obj.ProductSaleRate.ToString());
                            TLine.SRate = decimal.Parse(Obj.ProductSaleRate.ToString());
                            TLine.MRPRate = decimal.Parse(Obj.ProductMRP.ToString());
                            try
                            {
                                // Looks up the product's tax code and base unit. If no row is
                                // found or the lookup fails, both are set to 1 so the line is
                                // still saved.
                                DataTable dt = new DatabaseUtil().ExecuteQuery("Select Prod_recent_saltax,prod_baseunit   from product_master where Prod_code='" + SqlText(Obj.ProductCode.ToString()) + "'", true);
                                if (dt != null && dt.Rows.Count > 0)
                                {
                                    TLine.BaseUnit = int.Parse(dt.Rows[0]["prod_baseunit"].ToString());
                                    TLine.TaxCode = int.Parse(dt.Rows[0]["Prod_recent_saltax"].ToString());
                                }
                                else
                                {
                                    TLine.BaseUnit = 1;
                                    TLine.TaxCode = 1;
                                }
                            }
                            catch
                            {
                                TLine.BaseUnit = 1;
                                TLine.TaxCode = 1;
                            }
                            TLine.Sno = Sno;
                            TLine.RowSerial = Sno;
                            ObjTransLineData.Add(TLine);
                            // Called for each line as it is added, before CalculateTotal runs over
                            // the whole bill.
                            ObjSave.SaveCurrentRow(13, ObjTransHeaderData, TLine, true, true);
                            intBillNo = Obj.BillNo;
                        }
                    }
                    // Saves this company's last bill, since no change of BillNo closed it.
                    if (ObjTransLineData.Count > 0)
                    {
                        ObjSave.CalculateTotal(13, ObjTransHeaderData, ObjTransLineData, true, true, false);
                        blnSaveStatus = ObjSave.SaveTransaction(13, ObjTransHeaderData, ObjTransLineData, true) && blnSaveStatus;
                        Sno = 0;
                        ObjTransHeaderData.ClearData();
                        ObjTransLineData.Clear();
                        // The message follows the cumulative flag, and a company with no matching
                        // lines leaves it unchanged.
                        if (blnSaveStatus == true)
                        {
                            strOrder = "";
                        }
                        else
                        {
                            strOrder = "Order not saved.";
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Log.writeLog(ex);
            throw new FaultException<string>(ex.Message);
        }
        return strOrder;
    }

    /// <summary>
    /// Downloads the service pack for sp.Version, runs it and waits until it exits. Failures are
    /// returned through Error and ErrorMessage instead of a fault. A null sp throws before the try
    /// block, so it is not turned into an Error result.
    /// </summary>
    public ServicePackApply WOServicePackApply(ServicePackApply sp)
    {
        ServicePackApply ObjReturn = new ServicePackApply();
        ObjReturn.Error = false;
        ObjReturn.ErrorMessage = "";
        ObjReturn.Version = sp.Version;
        try
        {
            if (sp.Version.Trim().Equals(""))
            {
                throw new Exception("Download version is empty.");
            }
            string DownloadURL = WebConfigINI.value(WebConfigINI.SectionName.GeneralConfig, WebConfigINI.SettingName.CrmUrl);
            // EscapeDataString keeps the version a single URL segment, so "5 1" becomes "5%201".
            DownloadURL = DownloadURL + "/downloads/" + Uri.EscapeDataString(sp.Version) + "/WOServicePack.exe";
            string DownloadFilePath = Path.Combine(WebConfigINI.path, "WOServicePack.exe");
            // Removing an earlier copy means the File.Exists check after the download can only
            // find the file fetched by this call.
            if (File.Exists(DownloadFilePath))
            {
                File.Delete(DownloadFilePath);
            }
            using (WebClient webclient = new WebClient())
            {
                webclient.DownloadFile(DownloadURL, DownloadFilePath);
            }
            if (File.Exists(DownloadFilePath))
            {
                using (Process process = new Process())
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.WorkingDirectory = WebConfigINI.path;
                    startInfo.FileName = DownloadFilePath;
                    startInfo.Arguments = "";
                    startInfo.CreateNoWindow = true;
                    process.StartInfo = startInfo;
                    process.Start();
                    // The request blocks until the package process has ended.
                    process.WaitForExit();
                }
            }
        }
        catch (Exception ex)
        {
            ObjReturn.Error = true;
            ObjReturn.ErrorMessage = ex.Message;
            Log.writeLog(ex);
        }
        return ObjReturn;
    }
    #endregion

    /// <summary>
    /// Doubles every single quote so the value stays inside a quoted SQL literal, so a'b becomes
    /// a''b. Null becomes an empty string.
    /// </summary>
    private static string SqlText(string value)
    {
        return value == null ? "" : value.Replace("'", "''");
    }
}
