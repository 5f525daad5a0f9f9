#pragma warning disable 1591

namespace ASP {
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Xml;
    
    
    /// <summary>
    ///InvoiceBill class.
    ///</summary>
    public class InvoiceBill : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
        
        /// <summary>
        /// ToolkitScriptManager1 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::AjaxControlToolkit.ToolkitScriptManager ToolkitScriptManager1;
        
        /// <summary>
        /// lblError control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblError;
        
        /// <summary>
        /// lblPassErr control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblPassErr;
        
        /// <summary>
        /// closepopup control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button closepopup;
        
        /// <summary>
        /// Label3 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label Label3;
        
        /// <summary>
        /// btnRefresh control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.ImageButton btnRefresh;
        
        /// <summary>
        /// btnShowCustInfo control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.ImageButton btnShowCustInfo;
        
        /// <summary>
        /// mp2 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::AjaxControlToolkit.ModalPopupExtender mp2;
        
        /// <summary>
        /// lblBillCount control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblBillCount;
        
        /// <summary>
        /// lblBillCountText control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblBillCountText;
        
        /// <summary>
        /// lblOutStandingAmt control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblOutStandingAmt;

        /// <summary>
        /// lblOSAmtText control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblOSAmtText;

        /// <summary>
        /// SetCustomerName control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox SetCustomerName;
        
        /// <summary>
        /// txtCustomerCode control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtCustomerCode;
        
        /// <summary>
        /// Formtxt control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Formtxt;

        /// <summary>
        /// lblCustNameTitle control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblCustNameTitle;
        
        /// <summary>
        /// lblCustName control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblCustName;
        
        /// <summary>
        /// lblStartDate control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblStartDate;
        
        /// <summary>
        /// txtFrom control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtFrom;
        
        /// <summary>
        /// CalendarExtender1 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender1;
        
        /// <summary>
        /// lblEndDate control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblEndDate;
        
        /// <summary>
        /// txtTo control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtTo;
        
        /// <summary>
        /// CalendarExtender2 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender2;
        
        /// <summary>
        /// btnCompare control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnCompare;
        
        /// <summary>
        /// ButtonClear control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button ButtonClear;
        
        /// <summary>
        /// SearchButton control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.ImageButton SearchButton;
        
        /// <summary>
        /// searchText control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox searchText;
        
        /// <summary>
        /// DropDownList control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList DropDownList;
        
        /// <summary>
        /// GridView1 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.GridView GridView1;
        
        /// <summary>
        /// Panel1 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Panel1;
        
        /// <summary>
        /// ddlExportIDList control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlExportIDList;
        
        /// <summary>
        /// txtSearch control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        
        /// <summary>
        /// lblMessage control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblMessage;
        
        /// <summary>
        /// btnexport control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.ImageButton btnexport;
        
        /// <summary>
        /// btnCSV control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.ImageButton btnCSV;

        /// <summary>
        /// lblOrderItemTitle control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblOrderItemTitle;
        
        /// <summary>
        /// orderitem control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl orderitem;
        
        /// <summary>
        /// lblgv2Heading control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblgv2Heading;
        
        /// <summary>
        /// btnCloseInfo control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnCloseInfo;

        /// <summary>
        /// Label control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label Label;
        
        /// <summary>
        /// lblAddress control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblAddress;
        
        /// <summary>
        /// Label4 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label Label4;
        
        /// <summary>
        /// lblArea control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblArea;
        
        /// <summary>
        /// Label5 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label Label5;
        
        /// <summary>
        /// lblPlace control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblPlace;
        
        /// <summary>
        /// Label6 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label Label6;
        
        /// <summary>
        /// lblPincode control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblPincode;
        
        /// <summary>
        /// Label7 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label Label7;
        
        /// <summary>
        /// lblMobile control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblMobile;
        
        /// <summary>
        /// Label8 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label Label8;
        
        /// <summary>
        /// lblSalesMan control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblSalesMan;
        
        /// <summary>
        /// Label9 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label Label9;
        
        /// <summary>
        /// lblTotalQty control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblTotalQty;
        
        /// <summary>
        /// Label10 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label Label10;
        
        /// <summary>
        /// lblOSAmt control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblOSAmt;

        /// <summary>
        /// Label12 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label Label12;

        /// <summary>
        /// lblBillCount1 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label lblBillCount1;

        /// <summary>
        /// pnlCustDetails control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Panel pnlCustDetails;

        /// <summary>
        /// The session is restored from the cookie as on the home page. The maintenance redirect
        /// and all loading happen only on the first GET, not on postbacks.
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
            if (!this.Page.IsPostBack) {
                if (WebConfigINI.value(WebConfigINI.SectionName.WebOrderConfig, WebConfigINI.SettingName.Maintenance).Equals("1")) {
                    Response.Redirect("Maintenance.aspx");
                }
                try {
                    // This has no customer filter, so each first load removes detail rows of
                    // cancelled invoices for every customer. A failure is logged and the page
                    // still loads.
                    QueryExecuteObject.ExecuteQuery("delete from sid from sales_invoice_detail as sid inner join cancel_sales_header as csh on csh.csh_seqno=sid.sid_seqno and csh.csh_companyid=sid.sid_companyid and csh.csh_tranyear=sid.sid_tranyear");
                } catch (Exception ex) {
                    Log.writeLog(ex);
                }
                // ShowData must bind the grid before the row count below is read.
                getCustData();
                ShowData();
                lblCustName.Enabled = true;
                lblCustName.Text = (string)ExecuteUserScalar("select cus_name from customer_master where cus_code=@userid");
                orderitem.Visible = false;
                // Rows counts only the rows on the current grid page.
                if (GridView1.Rows.Count <= 0) {
                    btnexport.Enabled = false;
                    btnCSV.Enabled = false;
                    return;
                }
                btnexport.Enabled = true;
                btnCSV.Enabled = true;
            }
        }

        private object ExecuteUserScalar(string query) {
            SqlCommand command = new SqlCommand();
            command.Parameters.AddWithValue("@userid", Session["UserID"] == null ? (object)DBNull.Value : Session["UserID"].ToString());
            DataTable result = QueryExecuteObject.dataTable(query, command);
            return result.Rows.Count > 0 ? result.Rows[0][0] : null;
        }

        /// <summary>
        /// Regex.Escape makes regex symbols in the search text literal and turns each space into "\
        /// ". That is then replaced with "|", so every word is highlighted on its own: "para tab"
        /// becomes the pattern "para|tab".
        /// </summary>
        public string HighlightText(string InputText) {
            string keywords = searchText.Text;
            Regex keywordPattern = new Regex(Regex.Escape(keywords).Replace("\\ ", "|").Trim(), RegexOptions.IgnoreCase);
            return keywordPattern.Replace(InputText, new MatchEvaluator(ReplaceKeywords));
        }

        public string ReplaceKeywords(Match m) {
            return "<span class=highlight>" + m.Value + "</span>";
        }

        protected void SearchButton_Click(object sender, EventArgs e) {
            // Filters the table cached in the session without querying again. A selected value
            // that is not a column name returns the cached table unfiltered.
            DataTable filtered = WebCommon.searchDataTable(InvoiceBill.pageCommonVariable.dtHeader, DropDownList.SelectedValue, searchText.Text);
            GridView1.DataSource = filtered;
            GridView1.DataBind();
        }

        /// <summary>
        /// The list needs an item whose value is "Please select...", or setting SelectedValue
        /// throws. ShowData then queries again with the current dates.
        /// </summary>
        protected void ButtonClear_Click(object sender, EventArgs e) {
            searchText.Text = " ";
            DropDownList.SelectedValue = "Please select...";
            ShowData();
        }

        protected void Refresh_Click(object sender, EventArgs e) {
            searchText.Text = " ";
            DropDownList.SelectedValue = "Please select...";
            // Redirect ends this request. The fresh GET is a first load, where empty date boxes
            // fall back to today.
            Response.Redirect("InvoiceBill.aspx");
            InvoiceBill.pageCommonVariable.fromDate = DateTime.Now.Date.ToString("dd/MM/yyyy");
            txtFrom.Text = InvoiceBill.pageCommonVariable.fromDate;
            InvoiceBill.pageCommonVariable.toDate = DateTime.Now.Date.ToString("dd/MM/yyyy");
            txtTo.Text = InvoiceBill.pageCommonVariable.toDate;
        }

        /// <summary>
        /// Empty date boxes default to today and are written back to the page. Dates are kept in
        /// the session for later postbacks. A date that will not parse throws into the outer catch
        /// and is shown as an alert.
        /// </summary>
        protected void ShowData() {
            try {
                if (!txtFrom.Text.Trim().Equals("")) {
                    InvoiceBill.pageCommonVariable.fromDate = txtFrom.Text;
                } else {
                    InvoiceBill.pageCommonVariable.fromDate = DateTime.Now.ToString("dd/MM/yyyy");
                    txtFrom.Text = InvoiceBill.pageCommonVariable.fromDate;
                }
                if (!txtTo.Text.Trim().Equals("")) {
                    InvoiceBill.pageCommonVariable.toDate = txtTo.Text;
                } else {
                    InvoiceBill.pageCommonVariable.toDate = DateTime.Now.Date.ToString("dd/MM/yyyy");
                    txtTo.Text = InvoiceBill.pageCommonVariable.toDate;
                }
                DateTime fromDate = WebCommon.DateStringToDate(InvoiceBill.pageCommonVariable.fromDate, WebCommon.givenDateFormat.ddMMyyyy);
                DateTime toDate = WebCommon.DateStringToDate(InvoiceBill.pageCommonVariable.toDate, WebCommon.givenDateFormat.ddMMyyyy);
                // The cached table is emptied before the range check, so after a To-before-From
                // range a search finds nothing until a valid range is loaded.
                InvoiceBill.pageCommonVariable.dtHeader = new DataTable();
                string query;
                SqlCommand command;
                // On a reversed range the grid keeps its old binding, and the To box is set to the
                // From date for the next try.
                if (toDate < fromDate) {
                    ClientScript.RegisterStartupScript(this.GetType(), "Popup", "ShowPopup();", true);
                    txtTo.Text = txtFrom.Text;
                } else {
                    InvoiceBill.pageCommonVariable.dtHeader = new DataTable();
                    try {
                        // uniqueid joins billno, company id and tranyear with no separator, so
                        // billno 45, company 2 and tranyear T give "452T". download_Click looks
                        // rows up by this value from ddlExportIDList.
                        query = "SELECT sid_seqno, cmp_name, sid_billno, sid_ordertype, sid_billdate, sid_billamount, sid_xml, sid_companyid, sid_tranyear, sid_binary, isnull(sid_binary_extension,'') as sid_binary_extension, (cast(sid_billno as varchar(50)) + '-' + cmp_name) as billnowithcompany, (cast(sid_billno as varchar(50)) +  cast(sid_companyid as varchar(50)) +  sid_tranyear) as uniqueid FROM uvw_Sales_Invoice_Detail WHERE flt_sid_billdate BETWEEN @From and @To and sid_cust_code=@userid";
                        command = new SqlCommand();
                        // Dates are passed as yyyy-MM-dd text so SQL Server reads them the same
                        // way under any language setting.
                        command.Parameters.AddWithValue("@From", fromDate.ToString("yyyy-MM-dd"));
                        command.Parameters.AddWithValue("@To", toDate.ToString("yyyy-MM-dd"));
                        // A session with no user throws here, and the catch below shows the
                        // message as an alert.
                        command.Parameters.AddWithValue("@userid", Session["UserID"].ToString());
                        InvoiceBill.pageCommonVariable.dtHeader = QueryExecuteObject.dataTable(query, command);
                        GridView1.DataSource = InvoiceBill.pageCommonVariable.dtHeader;
                        GridView1.DataBind();
                        if (InvoiceBill.pageCommonVariable.dtHeader.Rows.Count != 0) {
                            btnexport.Enabled = true;
                            btnCSV.Enabled = true;
                        } else {
                            btnexport.Enabled = false;
                            btnCSV.Enabled = false;
                        }
                        // The old source and items are cleared so the list holds only the rows of
                        // this search.
                        ddlExportIDList.DataSource = null;
                        ddlExportIDList.Items.Clear();
                        ddlExportIDList.DataSource = InvoiceBill.pageCommonVariable.dtHeader;
                        ddlExportIDList.DataTextField = "billnowithcompany";
                        ddlExportIDList.DataValueField = "uniqueid";
                        ddlExportIDList.DataBind();
                    } catch (Exception ex) {
                        // The message is JavaScript-encoded so quotes or line breaks in it cannot
                        // break the alert script.
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')", true);
                    }
                }
            } catch (Exception ex) {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')", true);
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e) {
            ShowData();
        }

        /// <summary>
        /// Inserts one extra header row above the nested order grid's own header, spanning eight
        /// columns. Controls[0] is the grid's child table, which exists once its header row is
        /// being created.
        /// </summary>
        protected void Gridview3_RowCreated(object sender, GridViewRowEventArgs e) {
            try {
                if (e.Row.RowType == DataControlRowType.Header) {
                    GridView orderGrid = (GridView)sender;
                    GridViewRow headerRow = new GridViewRow(0, 0, DataControlRowType.Header, DataControlRowState.Insert);
                    TableCell headerCell = new TableCell();
                    headerCell.Text = "Your Order Details";
                    headerCell.ColumnSpan = 8;
                    headerRow.Cells.Add(headerCell);
                    orderGrid.Controls[0].Controls.AddAt(0, headerRow);
                }
            } catch (Exception ex) {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')", true);
            }
        }

        /// <summary>
        /// Runs for each invoice row. Its template must contain every control looked up here, or a
        /// null reference throws into the catch, which alerts.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e) {
            try {
                if (e.Row.RowType == DataControlRowType.DataRow) {
                    Label seqNoLabel = (Label)e.Row.FindControl("sid_seqno");
                    Label tranYearLabel = (Label)e.Row.FindControl("sid_tranyear");
                    Label companyIdLabel = (Label)e.Row.FindControl("sid_companyid");
                    Label orderTypeLabel = (Label)e.Row.FindControl("lblordertype");
                    Label xmlLabel = (Label)e.Row.FindControl("lbxml");
                    Label orderHeadingLabel = (Label)e.Row.FindControl("lblOrderHeading");
                    // The order here fixes the placeholders: seqno is @arg0, company id is @arg1
                    // and tranyear is @arg2.
                    string queryArgs = seqNoLabel.Text + ";" + companyIdLabel.Text + ";" + tranYearLabel.Text;
                    // Order types containing "Direct" show no order heading.
                    if (orderTypeLabel.Text.Contains("Direct")) {
                        orderHeadingLabel.Visible = false;
                    } else {
                        orderHeadingLabel.Visible = true;
                    }
                    DataSet invoiceItems = LoadXml(xmlLabel.Text);
                    GridView invoiceGrid = e.Row.FindControl("GridView2") as GridView;
                    invoiceGrid.DataSource = invoiceItems;
                    invoiceGrid.DataBind();
                    // '@arg2' is quoted so refreshdata turns it into a bound parameter. The
                    // subquery has to yield at most one sobd_seqno for the sales seqno; more than
                    // one raises an SQL error that the catch alerts.
                    DataSet orderItems = WebCommon.refreshdata("select sobd_seqno, sobd_billdate, sobd_sno, prod_name,  sobd_product_code, prod_pack, sobd_order_qty, sobd_billed_qty, sobd_salesseqno, sobd_companyid, sobd_tranyear from  salesorder_billed_detail as sbd  inner join product_master pm on pm.prod_code=sbd.sobd_product_code where sobd_tranyear='@arg2' and sobd_companyid=@arg1 and sobd_seqno = (select sobd_seqno from salesorder_billed_detail where sobd_salesseqno=@arg0 group by sobd_seqno)", queryArgs.Split(new char[] { ';' }));
                    GridView orderGrid = e.Row.FindControl("GridView3") as GridView;
                    orderGrid.DataSource = orderItems.Tables[0];
                    orderGrid.DataBind();
                }
            } catch (Exception ex) {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')", true);
            }
        }

        /// <summary>
        /// The schema is inferred from the XML, so the tables and columns depend on each invoice's
        /// stored document. With no resolver, no external resources are fetched while reading.
        /// </summary>
        private DataSet LoadXml(string xml) {
            StringReader stringReader = new StringReader(xml);
            XmlTextReader xmlReader = new XmlTextReader(stringReader);
            xmlReader.XmlResolver = null;
            DataSet dataSet = new DataSet();
            dataSet.ReadXml(xmlReader);
            return dataSet;
        }

        protected void OnSelectedIndexChanged(object sender, EventArgs e) {
            string id = (GridView1.SelectedRow.FindControl("lblId") as Label).Text;
            string companyId = (GridView1.SelectedRow.FindControl("lblCompId") as Label).Text;
            string billDate = (GridView1.SelectedRow.FindControl("lblbilldate") as Label).Text;
            string billAmount = (GridView1.SelectedRow.FindControl("lblbillamount") as Label).Text;
        }

        /// <summary>
        /// The inner join with rep_master drops customers without a matching rep, and then the
        /// labels keep their markup text. The outstanding amount has to be numeric text: 1234.5 is
        /// shown as "1234.50".
        /// </summary>
        private void getCustData() {
            SqlCommand command = new SqlCommand();
            command.Parameters.AddWithValue("@userid", Session["UserID"] == null ? (object)DBNull.Value : Session["UserID"].ToString());
            DataTable customer = QueryExecuteObject.dataTable("select Cus_Address,Cus_Street,Cus_Place,Cus_Pin,Cus_Mobile,Cus_CrLimit,Cus_CrDays,Cus_DueDays,Cus_outstand_amount,Cus_outstand_bill_count,R.rep_name from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_code=@userid", command);
            if (customer.Rows.Count > 0) {
                lblAddress.Text = customer.Rows[0]["Cus_Street"].ToString();
                lblMobile.Text = customer.Rows[0]["Cus_Mobile"].ToString();
                lblArea.Text = customer.Rows[0]["Cus_Address"].ToString();
                lblOutStandingAmt.Text = Convert.ToDouble(customer.Rows[0]["Cus_outstand_amount"].ToString()).ToString("#0.00");
                lblBillCount.Text = customer.Rows[0]["Cus_outstand_bill_count"].ToString();
                lblSalesMan.Text = customer.Rows[0]["rep_name"].ToString();
                lblTotalQty.Text = "N/A";
                lblPlace.Text = customer.Rows[0]["Cus_Place"].ToString();
                lblPincode.Text = customer.Rows[0]["Cus_Pin"].ToString();
                // The second set of labels repeats the figures already shown above.
                lblOSAmt.Text = lblOutStandingAmt.Text;
                lblBillCount1.Text = lblBillCount.Text;
            }
        }

        /// <summary>
        /// One handler serves both btnexport and btnCSV, told apart by sender. The row is found by
        /// the uniqueid selected in ddlExportIDList within the table cached in the session, and no
        /// match makes rows[0] throw.
        /// </summary>
        protected void download_Click(object sender, EventArgs e) {
            ImageButton button = (ImageButton)sender;
            string uniqueId = ddlExportIDList.SelectedValue;
            DataRow[] rows = InvoiceBill.pageCommonVariable.dtHeader.Select("uniqueid='" + uniqueId + "'");
            string extension = rows[0]["sid_binary_extension"].ToString();
            // The file name is "INV", the bill number, "-" and the bill date text with its slashes
            // removed.
            string fileName = "INV" + rows[0]["sid_billno"].ToString() + "-" + rows[0]["sid_billdate"].ToString().Replace("/", "");
            if (button == btnCSV) {
                extension = "csv";
            }
            // Buffering holds the body back so the headers below can still be set. No-cache keeps
            // a proxy from serving one invoice's file for another.
            Response.Buffer = true;
            Response.Charset = "";
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Response.ContentType = WebCommon.getContentType(extension);
            Response.AddHeader("content-disposition", "attachment;filename=" + fileName + "." + extension);
            if (button == btnexport) {
                // The stored binary is written unchanged, under its own extension.
                Response.BinaryWrite((byte[])rows[0]["sid_binary"]);
                Response.Flush();
            } else if (button == btnCSV) {
                // The CSV is built from the first table of the stored XML: a header line of column
                // names, then one line per row.
                DataSet invoiceData = LoadXml(rows[0]["sid_xml"].ToString());
                DataTable invoiceTable = invoiceData.Tables[0];
                string csv = "";
                for (int i = 0; i < invoiceTable.Columns.Count; i++) {
                    if (csv.Length > 0) {
                        csv += ",";
                    }
                    csv += invoiceTable.Columns[i].ColumnName;
                }
                foreach (DataRow row in invoiceTable.Rows) {
                    if (csv.Length > 0) {
                        csv += Environment.NewLine;
                    }
                    csv += string.Join(", ", row.ItemArray);
                }
                Response.Write(csv);
            }
            // Ending the response stops the page markup from being appended to the downloaded
            // file.
            Response.End();
        }

        /// <summary>
        /// Left empty to skip the check that a control renders inside a server form.
        /// </summary>
        public override void VerifyRenderingInServerForm(Control control) {
        }
        
        /// <summary>
        /// The three properties live in the caller's session and return defaults when it holds
        /// nothing. A default dtHeader is a new table that is not stored. The plain static fields
        /// are shared by every user and request.
        /// </summary>
        public static class pageCommonVariable {
            
            /// <summary>
            /// Needs a current request with session state. Outside a request thread,
            /// HttpContext.Current is null.
            /// </summary>
            static System.Web.SessionState.HttpSessionState Session { get { return HttpContext.Current.Session; } }
            
            /// <summary>
            /// fromDate, kept in the user's own session.
            /// </summary>
            public static string fromDate { get { return (string)Session["InvoiceBill.fromDate"] ?? "01/01/1900"; } set { Session["InvoiceBill.fromDate"] = value; } }
            
            /// <summary>
            /// toDate, kept in the user's own session.
            /// </summary>
            public static string toDate { get { return (string)Session["InvoiceBill.toDate"] ?? "01/01/1900"; } set { Session["InvoiceBill.toDate"] = value; } }
            
            /// <summary>
            /// dtHeader, kept in the user's own session.
            /// </summary>
            public static System.Data.DataTable dtHeader { get { return (System.Data.DataTable)Session["InvoiceBill.dtHeader"] ?? new System.Data.DataTable(); } set { Session["InvoiceBill.dtHeader"] = value; } }
            
            /// <summary>
            /// jsonstring field.
            /// </summary>
            public static string jsonstring = "";

            public static string downloadFileName = "";
            
            /// <summary>
            /// dtDetail field.
            /// </summary>
            public static System.Data.DataTable dtDetail = null;
            
            /// <summary>
            /// dtBinary field.
            /// </summary>
            public static System.Data.DataTable dtBinary = null;
        }
    }
}

#pragma warning restore 1591
