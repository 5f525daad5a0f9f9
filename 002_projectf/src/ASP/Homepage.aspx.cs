#pragma warning disable 1591

namespace ASP {
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    
    
    /// <summary>
    ///Homepage class.
    ///</summary>
    public class Homepage : System.Web.UI.Page, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState {
        
        /// <summary>
        /// lbltoday control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lbltoday;
        
        /// <summary>
        /// lblyesterday control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblyesterday;
        
        /// <summary>
        /// lblThisWeekcount control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblThisWeekcount;
        
        /// <summary>
        /// lblFrmTocount control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblFrmTocount;
        
        /// <summary>
        /// lblInvoice control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblInvoice;

        /// <summary>
        /// lbloutstand control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lbloutstand;
        
        /// <summary>
        /// lblunsaved control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblunsaved;
        
        /// <summary>
        /// lblunsavedmsg control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblunsavedmsg;

        /// <summary>
        /// When the session has no user type, it is rebuilt from the cookie value split on '~' into
        /// user id, type and active flag. A value with fewer than three parts throws. The
        /// maintenance check runs on postbacks too, and the redirect ends the request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            if (Session["uType"] == null) {
                HttpCookie sessionCookie = Request.Cookies[cookiesNameSetting.SessionValue];
                if (sessionCookie != null && sessionCookie.Value != "" && !string.IsNullOrEmpty(sessionCookie.Value) && sessionCookie.Value != "null") {
                    string[] sessionValues = sessionCookie.Value.Split(new char[] { '~' });
                    Session["UserID"] = sessionValues[0];
                    Session["uType"] = sessionValues[1];
                    Session["isactive"] = sessionValues[2];
                }
            }
            if (WebConfigINI.value(WebConfigINI.SectionName.WebOrderConfig, WebConfigINI.SettingName.Maintenance).Equals("1")) {
                Response.Redirect("Maintenance.aspx");
            }
            if (!this.Page.IsPostBack) {
                // Each counter is set to "0" first and filled inside its own try. A failing query
                // leaves only that label at 0 and does not stop the other counters.
                lbltoday.Text = "0";
                try {
                    // Bill mode 0 is the value SaveTransaction writes for a new sales order. This
                    // counts only today's orders for the signed-in customer.
                    object todayCount = ExecuteUserScalar("select COUNT(*) from webOrderStatus where soh_billmode=0 and flt_soh_billdate = convert(date,getdate()) and soh_customercode=@userid");
                    lbltoday.Text = todayCount == null ? "0" : todayCount.ToString() == "" ? "0" : todayCount.ToString();
                } catch (Exception ex) {
                    Log.writeLog(ex);
                }
                lblyesterday.Text = "0";
                try {
                    // Unlike the other counters, this one compares soh_billdate with yesterday
                    // formatted in SQL style 103 (dd/mm/yyyy text). It only matches while that
                    // column holds dates in that text form.
                    object yesterdayCount = ExecuteUserScalar("select COUNT(*) from webOrderStatus  where soh_billmode=0 and soh_billdate = convert(varchar(10),DATEADD(day, -1, convert(date, GETDATE())),103) and soh_customercode=@userid");
                    lblyesterday.Text = yesterdayCount == null ? "0" : yesterdayCount.ToString() == "" ? "0" : yesterdayCount.ToString();
                } catch (Exception ex) {
                    Log.writeLog(ex);
                }
                lblThisWeekcount.Text = "0";
                try {
                    // DATEDIFF(wk, 0, ...) counts week boundaries since day 0, which is a Monday.
                    // Adding that count to day -1 gives the Sunday that starts the current week,
                    // so the range runs from that Sunday to the Saturday six days later,
                    // inclusive.
                    object weekCount = ExecuteUserScalar("SELECT COUNT(*) FROM webOrderStatus WHERE soh_billmode=0 and flt_soh_billdate between convert(date,DATEADD(wk, DATEDIFF(wk, 0, getdate()), -1)) and convert(date,DATEADD(day,6,DATEADD(wk, DATEDIFF(wk, 0, getdate()),-1))) and soh_customercode=@userid");
                    lblThisWeekcount.Text = weekCount == null ? "0" : weekCount.ToString() == "" ? "0" : weekCount.ToString();
                } catch (Exception ex) {
                    Log.writeLog(ex);
                }
                lblFrmTocount.Text = "0";
                try {
                    // This counts today's rows in every bill mode, not just mode 0.
                    object allTodayCount = ExecuteUserScalar("select COUNT(*) from webOrderStatus where flt_soh_billdate=convert(date,getdate()) and soh_Customercode=@userid");
                    lblFrmTocount.Text = allTodayCount == null ? "0" : allTodayCount.ToString() == "" ? "0" : allTodayCount.ToString();
                } catch (Exception ex) {
                    Log.writeLog(ex);
                }
                lblInvoice.Text = "0";
                try {
                    // COUNT always returns an int. A null result makes the cast throw, which
                    // leaves the label at 0.
                    int invoiceCount = (int)ExecuteUserScalar("select COUNT(*) from uvw_Sales_Invoice_Detail where flt_sid_billdate=convert(date,getdate()) and sid_cust_code=@userid");
                    lblInvoice.Text = invoiceCount.ToString() == "" ? "0" : invoiceCount.ToString();
                } catch (Exception ex) {
                    Log.writeLog(ex);
                }
                lbloutstand.Text = "0";
                try {
                    // SUM over no rows yields NULL, and its DBNull text is "", which the check
                    // below turns into "0".
                    object outstanding = ExecuteUserScalar("select sum(osd_balance) from uvw_outstanding_detail where  osd_cus_code=@userid");
                    lbloutstand.Text = outstanding == null ? "0" : outstanding.ToString() == "" ? "0" : outstanding.ToString();
                } catch (Exception ex) {
                    Log.writeLog(ex);
                }
                lblunsaved.Text = "0";
                try {
                    // Bill mode 1 rows are counted as unsaved, with no date limit.
                    object unsavedCount = ExecuteUserScalar("select COUNT(*) from webOrderStatus where soh_billmode=1 and soh_customercode=@userid");
                    lblunsaved.Text = unsavedCount == null ? "0" : unsavedCount.ToString() == "" ? "0" : unsavedCount.ToString();
                } catch (Exception ex) {
                    Log.writeLog(ex);
                }
            }
        }

        private object ExecuteUserScalar(string query) {
            SqlCommand command = new SqlCommand();
            command.Parameters.AddWithValue("@userid", Session["UserID"] == null ? (object)DBNull.Value : Session["UserID"].ToString());
            DataTable result = QueryExecuteObject.dataTable(query, command);
            return result.Rows.Count > 0 ? result.Rows[0][0] : null;
        }
    }
}

#pragma warning restore 1591
