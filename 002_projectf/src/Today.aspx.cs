/*
 * Lists a user's orders from the webOrderStatus view for the date range chosen by the "tag" query
 * value, and lets the user filter them, see their item lines and start a reorder. Page_Load
 * rebuilds the session user from a cookie when needed and sets the dates on first load, then calls
 * LoadData and ShowData. ShowData re-reads the date boxes and runs the range query. Its result is
 * kept in session through pageCommonVariable, so SearchButton_Click can filter it on a later
 * postback without querying again. "C" users are tied to their own session UserID, while other
 * user types must enter txtCustomerCode first. The Reorder row command stores the order's items as
 * JSON in a cookie and redirects to OrderPage.aspx.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Web.Script.Serialization;
using Newtonsoft.Json;

using CalleriaSoft.Common;

public partial class Today : System.Web.UI.Page
{
    dbDataContext db = new dbDataContext();
    private string SearchString = "";
    #region PageCommonVariable
    /// <summary>
    /// The properties are static but each one reads and writes HttpContext.Current.Session, so they
    /// work only while a request is running. Each getter supplies a default when its key is
    /// missing.
    /// </summary>
    public static class pageCommonVariable
    {
        // Kept in the user's own session, as each user sees his own dates and orders.
        static System.Web.SessionState.HttpSessionState Session { get { return HttpContext.Current.Session; } }
        /// <summary>
        /// Dates are held as "dd/MM/yyyy" strings and turned back into DateTime with
        /// WebCommon.DateStringToDate using the ddMMyyyy format. "01/01/1900" is returned only when
        /// nothing has been stored yet.
        /// </summary>
        public static string fromDate { get { return (string)Session["Today.fromDate"] ?? "01/01/1900"; } set { Session["Today.fromDate"] = value; } }
        public static string toDate { get { return (string)Session["Today.toDate"] ?? "01/01/1900"; } set { Session["Today.toDate"] = value; } }
        public static string jsonstring { get { return (string)Session["Today.jsonstring"] ?? ""; } set { Session["Today.jsonstring"] = value; } }
        /// <summary>
        /// When the key is unset, the getter returns a new empty table that is not stored, so rows
        /// added to it are lost. Results must be assigned through the setter to persist.
        /// </summary>
        public static DataTable dtHeader { get { return (DataTable)Session["Today.dtHeader"] ?? new DataTable(); } set { Session["Today.dtHeader"] = value; } }
        public static DataTable dtDetail { get { return (DataTable)Session["Today.dtDetail"] ?? new DataTable(); } set { Session["Today.dtDetail"] = value; } }
    }
    #endregion

    /// <summary>
    /// Runs on every request. The session is restored from the cookie even on postbacks, while
    /// dates and labels are set only on the first GET.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Stays true except for the FTD tag, so the free date-range page opens without a "no
        // records" popup.
        bool showAlert = true;
        #region order status page
        // Rebuilds the session after it expires, from a cookie holding "UserID~uType~isactive".
        // For example, "A12~C~1" gives UserID "A12", uType "C" and isactive "1". A value with
        // fewer than three '~' parts throws at the missing index.
        if (Session["uType"] == null)
        {
            HttpCookie authUserInfoCookie = Request.Cookies[cookiesNameSetting.SessionValue];
            // The cookie is used only when it exists and its value is neither empty nor the
            // literal text "null".
            if (authUserInfoCookie != null && authUserInfoCookie.Value != "" && !string.IsNullOrEmpty(authUserInfoCookie.Value) && authUserInfoCookie.Value != "null")
            {
                string[] strUserInfo = authUserInfoCookie.Value.Split('~');
                Session["UserID"] = strUserInfo[0];
                Session["uType"] = strUserInfo[1];
                Session["isactive"] = strUserInfo[2];
            }
        }
        // Postbacks skip this block, so dates the user typed into the boxes are kept and are not
        // reset to today.
        if (!Page.IsPostBack)
        {
            #region Maintenance start
            // Response.Redirect(string) ends the response, so nothing below runs while the
            // maintenance flag is "1".
            if (WebConfigINI.value(WebConfigINI.SectionName.WebOrderConfig, WebConfigINI.SettingName.Maintenance).Equals("1"))
            {
                Response.Redirect("Maintenance.aspx");
            }
            #endregion
            #region if for Today's Order
            // Both dates default to today. The TD branch keeps them, and any unrecognised tag
            // value also leaves them at today with the label unchanged.
            pageCommonVariable.fromDate = DateTime.Now.ToString("dd/MM/yyyy");
            txtFrom.Text = pageCommonVariable.fromDate;
            pageCommonVariable.toDate = DateTime.Now.Date.ToString("dd/MM/yyyy");
            txtTo.Text = pageCommonVariable.toDate;
            // The page needs a "tag" query value, because calling Equals on a missing one throws.
            // TD, YD and TW fix the range by disabling both date boxes and hiding btnCompare,
            // while FTD leaves the boxes editable.
            if (Request.QueryString["tag"].Equals("TD"))
            {
                Label2.Text = "Today Order Details";
                btnCompare.Visible = false;
                txtFrom.Enabled = false;
                txtTo.Enabled = false;
            }

            else if (Request.QueryString["tag"].Equals("YD"))
            {
                pageCommonVariable.fromDate = DateTime.Now.AddDays(-1).ToString("dd/MM/yyyy");
                txtFrom.Text = pageCommonVariable.fromDate;
                pageCommonVariable.toDate = DateTime.Now.AddDays(-1).ToString("dd/MM/yyyy");
                txtTo.Text = pageCommonVariable.toDate;

                Label2.Text = "Yesterday Order Details";
                btnCompare.Visible = false;
                txtFrom.Enabled = false;
                txtTo.Enabled = false;
            }
            else if (Request.QueryString["tag"].Equals("TW"))
            {
                // DayOfWeek counts Sunday as 0, so subtracting it lands on this week's Sunday. On
                // a Wednesday (3) fromDate is three days back, and toDate is that Sunday plus 6
                // days, a Saturday. Taking one second off a time later than midnight keeps that
                // Saturday's date.
                pageCommonVariable.fromDate = DateTime.Now.AddDays(-(int)DateTime.Now.DayOfWeek).ToString("dd/MM/yyyy");
                txtFrom.Text = pageCommonVariable.fromDate;
                pageCommonVariable.toDate = DateTime.Now.AddDays(-(int)DateTime.Now.DayOfWeek).AddDays(6).AddSeconds(-1).ToString("dd/MM/yyyy");
                txtTo.Text = pageCommonVariable.toDate;
                Label2.Text = "This Week Order Details";
                btnCompare.Visible = false;
                txtFrom.Enabled = false;
                txtTo.Enabled = false;
            }
            else if (Request.QueryString["tag"].Equals("FTD"))
            {
                // showAlert is false, so neither LoadData nor ShowData registers the empty-result
                // popup on the first load of this page.
                showAlert = false;
                Label2.Text = "From To Date Based Order Details";
                btnCompare.Visible = true;
            }
            #endregion
            // ShowData runs second and rebinds GridView1 from the range in the date boxes, so its
            // result replaces whatever LoadData bound.
            LoadData(showAlert);
            ShowData(showAlert);
        }
        #endregion

    }
    #region LoadData
    /// <summary>
    /// First hides the customer-only controls, then branches on uType. Only "C" users get a query
    /// here, tied to the session UserID. "R" and "RC" users only get the view button and the error
    /// label shown until a customer code is entered.
    /// </summary>
    private void LoadData(bool showAlertPopup)
    {
        #region common part
        lblCustName.Visible = false;
        Panel2.Visible = false;
        ImageButton3.Visible = false;
        lblOSAmtText.Visible = false;
        lblBillCountText.Visible = false;
        btnShowCustInfo.Visible = false;
        #endregion
        if (Session["uType"] == null)
        {
            // RedirectToLoginPage does not end the response by itself. The return keeps the code
            // below from calling ToString on the null uType.
            FormsAuthentication.RedirectToLoginPage();
            return;
        }
        if (Session["uType"].ToString() == "C")
        {
            lblOSAmtText.Visible = true;
            lblBillCountText.Visible = true;
            btnShowCustInfo.Visible = true;
            SetCustomerName.Text = GetCustomerName(Session["UserID"]);
            lblCustName.Text = SetCustomerName.Text;
            lblCustName.Visible = false;
            CustForm.Visible = true;
            CustomerName.Enabled = false;
            btnViewData.Visible = false;
            Formctrl.Visible = true;
            getCustData();
            ImageButton3.Visible = false;
            #region Value
            WebCommon.DateStringToDate(pageCommonVariable.fromDate, WebCommon.givenDateFormat.ddMMyyyy);
            WebCommon.DateStringToDate(pageCommonVariable.toDate, WebCommon.givenDateFormat.ddMMyyyy);
            string SQLs = "";
            // Picks the query for the tag. TD matches flt_soh_billdate to today. YD compares the
            // text column soh_billdate with yesterday formatted in SQL style 103 (dd/mm/yyyy). In
            // TW, DATEDIFF(wk, 0, ...) counts weeks from day 0, which is a Monday, and adding them
            // to day -1, a Sunday, gives the Sunday that starts this week, matching Page_Load. FTD
            // uses the same query as TD.
            if (Request.QueryString["tag"].Equals("TD"))
            {
                SQLs = "select * from webOrderStatus where soh_billmode=0 and flt_soh_billdate = convert(date,getdate()) and soh_customercode=@userid order by soh_billno,soh_billdate desc";
            }
            else if (Request.QueryString["tag"].Equals("YD"))
            {
                SQLs = "select * from webOrderStatus where soh_billmode=0 and soh_billdate = convert(varchar(10),DATEADD(day, -1, convert(date, GETDATE())),103) and soh_customercode=@userid order by soh_billno,soh_billdate desc";
            }
            else if (Request.QueryString["tag"].Equals("TW"))
            {
                SQLs = "select * from webOrderStatus where soh_billmode=0 and flt_soh_billdate between convert(date,DATEADD(wk, DATEDIFF(wk, 0, getdate()), -1)) and convert(date,DATEADD(day,6,DATEADD(wk, DATEDIFF(wk, 0, getdate()),-1))) and soh_customercode=@userid order by soh_billno,soh_billdate desc";
            }
            else if (Request.QueryString["tag"].Equals("FTD"))
            {
                SQLs = "select * from webOrderStatus where soh_billmode=0 and flt_soh_billdate = convert(date,getdate()) and soh_customercode=@userid order by soh_billno,soh_billdate desc";
            }

            #endregion
            // The user code travels as a parameter rather than being joined into the SQL text.
            SqlCommand cmdSQLs = new SqlCommand();
            cmdSQLs.Parameters.AddWithValue("@userid", Session["UserID"]);
            pageCommonVariable.dtHeader = QueryExecuteObject.dataTable(SQLs, cmdSQLs);
            // The grid is bound only when rows exist. An empty result leaves the grid's earlier
            // binding and, if allowed, shows the ShowPopup() client script.
            if (pageCommonVariable.dtHeader.Rows.Count > 0)
            {
                GridView1.DataSource = pageCommonVariable.dtHeader;
                GridView1.DataBind();
            }
            if (pageCommonVariable.dtHeader.Rows.Count == 0)
            {
                if (showAlertPopup)
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "Popup", "ShowPopup();", true);
                }
            }
        }
        else if (Session["uType"].ToString() == "RC")
        {
            // With no customer code entered (spaces are stripped), the view button and error label
            // are shown instead of any data.
            if (txtCustomerCode.Text.Trim().Replace(" ", "").Equals(""))
            {
                btnViewData.Visible = true;
                lblErrorMsg.Visible = true;
                ImageButton3.Visible = false;
            }
            else
            {
                lblErrorMsg.Visible = false;
            }
        }
        else if (Session["uType"].ToString() == "R")
        {
            if (txtCustomerCode.Text.Trim().Replace(" ", "").Equals(""))
            {
                btnViewData.Visible = true;
                lblErrorMsg.Visible = true;
                ImageButton3.Visible = false;
            }
            else
            {
                lblErrorMsg.Visible = false;
            }
        }
    }
    #endregion
    /// <summary>
    /// Looks up only active customers that have a matching rep_master row. It returns the first
    /// cus_name found, or null when there is none.
    /// </summary>
    private string GetCustomerName(object customerCode)
    {
        SqlCommand cmdName = new SqlCommand();
        cmdName.Parameters.AddWithValue("@cuscode", customerCode);
        DataTable dtName = QueryExecuteObject.dataTable("select cus_name from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_activemode=1 and cus_code=@cuscode", cmdName);
        return dtName.Rows.Count > 0 ? (string)dtName.Rows[0]["cus_name"] : null;
    }
    public void MsgBox1(String msg, Page refP)
    {
        //I know messagebox is meant for windows apps but still ajax enabled asp pages can have this function if you add a label to them
        Label lbl = new Label();
        string s = "window.alert('" + msg + "')";
        ScriptManager.RegisterClientScriptBlock(refP, this.GetType(), "UniqueKey", s, true);
        refP.Controls.Add(lbl);
    }
    #region ShowData
    /// <summary>
    /// Reads the two date boxes and fills either empty one with today. It rejects a range whose end
    /// comes before its start, then loads webOrderStatus rows for the range into dtHeader and
    /// GridView1. Errors are shown as a browser alert, with JavaScriptStringEncode escaping quotes
    /// in the message.
    /// </summary>
    protected void ShowData(bool showAlertPopup)
    {
        try
        {
            if (!txtFrom.Text.Trim().Equals(""))
            {
                pageCommonVariable.fromDate = txtFrom.Text;
            }
            else
            {
                pageCommonVariable.fromDate = DateTime.Now.ToString("dd/MM/yyyy");
                txtFrom.Text = pageCommonVariable.fromDate;
            }
            if (!txtTo.Text.Trim().Equals(""))
            {
                pageCommonVariable.toDate = txtTo.Text;
            }
            else
            {
                pageCommonVariable.toDate = DateTime.Now.ToString("dd/MM/yyyy");
                txtTo.Text = pageCommonVariable.toDate;
            }
            #region DateValidation
            DateTime fromDate = WebCommon.DateStringToDate(pageCommonVariable.fromDate, WebCommon.givenDateFormat.ddMMyyyy);
            DateTime toDate = WebCommon.DateStringToDate(pageCommonVariable.toDate, WebCommon.givenDateFormat.ddMMyyyy);
            // Clears the stored result before querying, so a failed query or a rejected range does
            // not leave the previous search's rows for SearchButton_Click to filter.
            pageCommonVariable.dtHeader = new DataTable();
            #endregion
            // For example, a from-date of the 5th and a to-date of the 3rd triggers
            // ShowEndDateValidate() and copies the from-text into the to-box. The grid is not
            // rebound.
            if (toDate < fromDate)
            {
                ClientScript.RegisterStartupScript(this.GetType(), "Popup", "ShowEndDateValidate();", true);
                txtTo.Text = txtFrom.Text;
            }
            else
            {
                try
                {
                    if (Session["uType"].ToString() == "C")
                    {
                        // BETWEEN includes both ends, so equal from and to dates select that
                        // single day. The newest bill dates come first.
                        string queryselect = "SELECT * FROM webOrderStatus WHERE soh_billmode=0 and flt_soh_billdate BETWEEN @From AND @To and soh_customercode=@userid order by flt_soh_billdate desc";
                        SqlCommand cmdselect = new SqlCommand();
                        // The dates are passed as "yyyy-MM-dd" text, a format SQL Server reads the
                        // same way whatever its language settings.
                        cmdselect.Parameters.AddWithValue("@From", fromDate.ToString("yyyy-MM-dd"));
                        cmdselect.Parameters.AddWithValue("@To", toDate.ToString("yyyy-MM-dd"));
                        cmdselect.Parameters.AddWithValue("@userid", Session["UserID"]);
                        pageCommonVariable.dtHeader = QueryExecuteObject.dataTable(queryselect, cmdselect);
                        GridView1.DataSource = pageCommonVariable.dtHeader;
                        GridView1.DataBind();
                        // The "C" branch calls ShowLoading() with no message, while the "R" and
                        // "RC" branches pass " Records not Found.".
                        if (pageCommonVariable.dtHeader.Rows.Count == 0)
                        {
                            if (showAlertPopup)
                            {
                                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Popup", "ShowLoading();", true);
                            }
                        }
                        Panel2.Visible = false;
                        getCustData();
                        CustForm.Visible = true;
                    }
                    else if (Session["uType"].ToString() == "R")
                    {
                        // "R" users query for the customer code typed into txtCustomerCode instead
                        // of their own session UserID. The customer's name and details come from
                        // the same code.
                        string queryselect = "SELECT * FROM webOrderStatus WHERE soh_billmode=0 and flt_soh_billdate BETWEEN @From AND @To and soh_customercode=@userid order by flt_soh_billdate desc";
                        SqlCommand cmdselect = new SqlCommand();
                        cmdselect.Parameters.AddWithValue("@From", fromDate.ToString("yyyy-MM-dd"));
                        cmdselect.Parameters.AddWithValue("@To", toDate.ToString("yyyy-MM-dd"));
                        cmdselect.Parameters.AddWithValue("@userid", txtCustomerCode.Text);
                        pageCommonVariable.dtHeader = QueryExecuteObject.dataTable(queryselect, cmdselect);
                        GridView1.DataSource = pageCommonVariable.dtHeader;
                        GridView1.DataBind();
                        SetCustomerName.Text = GetCustomerName(txtCustomerCode.Text);
                        getCustData();
                        lblCustName.Visible = false;
                        CustForm.Visible = true;
                        ImageButton3.Visible = true;
                        if (pageCommonVariable.dtHeader.Rows.Count == 0)
                        {
                            if (showAlertPopup)
                            {
                                string alertMsg = " Records not Found.";
                                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Popup", "ShowLoading('" + alertMsg + "');", true);
                            }
                        }
                    }
                    else if (Session["uType"].ToString() == "RC")
                    {
                        // Same as the "R" branch, differing only in the order of the label and
                        // detail updates.
                        string queryselect = "SELECT * FROM webOrderStatus WHERE soh_billmode=0 and flt_soh_billdate BETWEEN @From AND @To and soh_customercode=@userid order by flt_soh_billdate desc";
                        SqlCommand cmdselect = new SqlCommand();
                        cmdselect.Parameters.AddWithValue("@From", fromDate.ToString("yyyy-MM-dd"));
                        cmdselect.Parameters.AddWithValue("@To", toDate.ToString("yyyy-MM-dd"));
                        cmdselect.Parameters.AddWithValue("@userid", txtCustomerCode.Text);
                        pageCommonVariable.dtHeader = QueryExecuteObject.dataTable(queryselect, cmdselect);
                        GridView1.DataSource = pageCommonVariable.dtHeader;
                        GridView1.DataBind();
                        SetCustomerName.Text = GetCustomerName(txtCustomerCode.Text);
                        lblCustName.Visible = false;
                        getCustData();
                        CustForm.Visible = true;
                        ImageButton3.Visible = true;
                        if (pageCommonVariable.dtHeader.Rows.Count == 0)
                        {
                            if (showAlertPopup)
                            {
                                string alertMsg = " Records not Found.";
                                ClientScript.RegisterStartupScript(this.GetType(), "Popup", "ShowLoading('" + alertMsg + "');", true);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures from the query and binding. The outer catch covers the
                    // steps before them.
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), "alertMessage", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')", true);
                }
            }
        }
        catch (Exception ex)
        {
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "alertMessage", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')", true);
        }
    }
    #endregion
    /// <summary>
    /// Reloads the page with the same tag. Redirect with true ends the response, so the page
    /// restarts in its first-load state with default dates and no customer selected.
    /// </summary>
    protected void ImageButton3_Click(object sender, EventArgs e)
    {
        Response.Redirect("Today.aspx?tag=" + Request.QueryString["tag"].ToString(), true);
        btnViewData.Visible = true;
    }
    #region BindGridview
    /// <summary>
    /// Binds today's orders for the customer code typed into txtCustomerCode, binding only when
    /// rows exist, then sets the customer name and visibility for the uType. Its only caller,
    /// btnViewData_Click, runs ShowData(true) afterwards, which rebinds the grid from the date
    /// range.
    /// </summary>
    private void BindGridview()
    {
        try
        {
            ImageButton3.Visible = true; //Back Button


            SqlCommand cmdHeader = new SqlCommand();
            cmdHeader.Parameters.AddWithValue("@userid", txtCustomerCode.Text);
            pageCommonVariable.dtHeader = QueryExecuteObject.dataTable("select * from webOrderStatus where soh_billmode=0 and flt_soh_billdate = convert(date,getdate()) and soh_customercode=@userid order by soh_billno,soh_billdate desc", cmdHeader);
            if (pageCommonVariable.dtHeader.Rows.Count > 0)
            {
                GridView1.DataSource = pageCommonVariable.dtHeader;
                GridView1.DataBind();
            }
            if (Session["uType"].ToString() == "C")
            {
                SetCustomerName.Text = GetCustomerName(txtCustomerCode.Text);
                lblCustName.Text = SetCustomerName.Text;
                lblCustName.Visible = true;
                Formctrl.Visible = false;
                Formtxt.Visible = false;
                ImageButton3.Visible = false;
            }
            else if (Session["uType"].ToString() == "R")
            {
                SetCustomerName.Text = GetCustomerName(txtCustomerCode.Text);
                CustForm.Visible = true;
                ImageButton3.Visible = true;
            }
            else if (Session["uType"].ToString() == "RC")
            {
                SetCustomerName.Text = GetCustomerName(txtCustomerCode.Text);
                CustForm.Visible = true;
                ImageButton3.Visible = true;
            }
        }
        catch (Exception ex)
        {
            ScriptManager.RegisterClientScriptBlock(this, GetType(), "alertMessage", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')", true);
        }
    }
    #endregion
    #region btnViewData_Click
    /// <summary>
    /// Needs a non-blank customer code. It then reveals the outstanding-amount controls, loads the
    /// customer's name and details, and hides the button so the code cannot be submitted twice from
    /// this view.
    /// </summary>
    protected void btnViewData_Click(object sender, EventArgs e)
    {
        if (txtCustomerCode.Text.Trim().Replace(" ", "").Equals(""))
        {
            lblErrorMsg.Visible = true;
            lblErrorMsg.Text = " Please refresh & select the customer name.";
        }
        else
        {
            lblOSAmtText.Visible = true;
            lblBillCountText.Visible = true;
            btnShowCustInfo.Visible = true;
            BindGridview();
            SetCustomerName.Text = GetCustomerName(txtCustomerCode.Text);
            getCustData();
            btnViewData.Enabled = false;
            lblErrorMsg.Visible = false;
            btnViewData.Visible = false;
            ShowData(true);
        }
    }
    #endregion
    /// <summary>
    /// Reorder loads the chosen order's item lines through OrderItem.getList, using the row's
    /// CommandArgument as the key. SetCAndQColumn shapes the table, which is serialised with
    /// Json.NET into jsonstring. A failure in that step hides Panel2 and shows the message as an
    /// alert.
    /// </summary>
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {

        if (e.CommandName == "Reorder")
        {
            #region Button Select
            try
            {
                if (Session["uType"].ToString() == "C")
                {
                    CustForm.Visible = true;
                    SetCustomerName.Text = GetCustomerName(txtCustomerCode.Text);
                    getCustData();
                    lblCustName.Text = SetCustomerName.Text;
                    lblCustName.Visible = true;
                }
                else if (Session["uType"].ToString() != "C")
                {
                    CustForm.Visible = true;
                    lblCustName.Visible = false;
                    SetCustomerName.Text = GetCustomerName(txtCustomerCode.Text);
                    getCustData();
                    ImageButton3.Visible = true;
                }
                Panel2.Visible = true;
                pageCommonVariable.dtDetail = new DataTable();
                OrderItem os = new OrderItem();
                DataSet ds = os.getList(e.CommandArgument.ToString(), WebConfigINI.DatabaseConnetion(WebConfigINI.SectionName.WebOrderConnection));
                pageCommonVariable.dtDetail = ds.Tables[0];
                DataTable dtCloneWithColumn = os.SetCAndQColumn(pageCommonVariable.dtDetail);
                pageCommonVariable.jsonstring = JsonConvert.SerializeObject(dtCloneWithColumn);
            }
            catch (Exception ex)
            {
                Panel2.Visible = false;
                ScriptManager.RegisterClientScriptBlock(this, GetType(), "alertMessage", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')", true);
            }
            try
            {

                // Writes a fresh "0~0~none~" status cookie with the JSON cookie, both kept for 20
                // days, before leaving for OrderPage.aspx.
                HttpCookie placedOrderStatusCookie = new HttpCookie(cookiesNameSetting.placedOrderStatusCookieName);
                placedOrderStatusCookie.Value = "0" + "~" + "0" + "~" + "none" + "~";
                placedOrderStatusCookie.Expires = DateTime.Now.AddDays(20);
                Response.Cookies.Add(placedOrderStatusCookie);


                HttpCookie myCookie = new HttpCookie(cookiesNameSetting.cookieName);
                myCookie.Value = pageCommonVariable.jsonstring;
                myCookie.Expires = DateTime.Now.AddDays(20);
                Response.Cookies.Add(myCookie);

                // Non-"C" users carry the selected customer's name and code to OrderPage.aspx in
                // URL-encoded query values. "C" users go there with none.
                if (Session["uType"].ToString() != "C")
                {
                    Response.Redirect("OrderPage.aspx?CustomerName=" + HttpUtility.UrlEncode(CustomerName.Text) + "&CustomerCode=" + HttpUtility.UrlEncode(txtCustomerCode.Text));
                }
                else
                {
                    Response.Redirect("OrderPage.aspx", true);
                }

                Response.Redirect("OrderPage.aspx", true);
            }
            catch (Exception ex)
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), "alertMessage", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')", true);

            }
            #endregion

        }
    }
    /// <summary>
    /// Builds a case-insensitive pattern from the search box. Regex.Escape turns each space into "\
    /// ", which is replaced by "|", so each word matches on its own: "red box" becomes "red|box". A
    /// blank search leaves an empty alternative that matches at every position.
    /// </summary>
    public string HighlightText(string InputText)
    {
        string Search_Str = searchText.Text;       // Setting the string to be searched
                                                   // Setting the RegEx pattern 
        Regex RegExp = new Regex(Regex.Escape(Search_Str).Replace("\\ ", "|").Trim(), RegexOptions.IgnoreCase);
        // Highlights the matching words
        return RegExp.Replace(InputText, new MatchEvaluator(ReplaceKeywords));
    }
    /// <summary>
    /// MatchEvaluator for HighlightText. It wraps each matched text in a span with the highlight
    /// class and leaves the text between matches unchanged.
    /// </summary>
    public string ReplaceKeywords(Match m)
    {
        return "<span class=highlight>" + m.Value + "</span>";
    }

    /// <summary>
    /// The redirect reloads the page with its tag, resetting dates and results. SelectedValue needs
    /// a "Please select..." item in the list, or setting it throws.
    /// </summary>
    protected void Refresh_Click(object sender, EventArgs e)
    {
        searchText.Text = " ";
        SearchString = "";
        DropDownList.SelectedValue = "Please select...";
        Response.Redirect("Today.aspx?tag=" + Request.QueryString["tag"].ToString(), true);
    }
    #region Search Button
    /// <summary>
    /// Filters the rows kept from the last query by the chosen column and search text without going
    /// back to the database. If the session has lost dtHeader, the getter supplies an empty table
    /// and the grid shows nothing.
    /// </summary>
    protected void SearchButton_Click(object sender, EventArgs e)
    {
        DataTable dtCloned = WebCommon.searchDataTable(pageCommonVariable.dtHeader, DropDownList.SelectedValue, searchText.Text);
        GridView1.DataSource = dtCloned;
        GridView1.DataBind();
    }

    #endregion
    /// <summary>
    /// Only resets the search inputs. The grid keeps its filtered rows until another search or
    /// reload rebinds it.
    /// </summary>
    protected void ButtonClear_Click(object sender, EventArgs e)
    {
        searchText.Text = " ";
        SearchString = "";
        DropDownList.SelectedValue = "Please select...";
    }
    #region getCustData
    /// <summary>
    /// Fills the customer detail labels from Customer_Master for the session UserId ("C") or the
    /// typed txtCustomerCode ("R", "RC"). Unlike GetCustomerName, it has no cus_activemode filter.
    /// When no row matches, the labels keep their previous text.
    /// </summary>
    private void getCustData()
    {

        if (Session["uType"].ToString() == "C")
        {
            SqlCommand cmdid1 = new SqlCommand();
            cmdid1.Parameters.AddWithValue("@cuscode", Session["UserId"]);
            DataTable dtid1 = QueryExecuteObject.dataTable("select Cus_Address,Cus_Street,Cus_Place,Cus_Pin,Cus_Mobile,Cus_CrLimit,Cus_CrDays,Cus_DueDays,Cus_outstand_amount,Cus_outstand_bill_count,R.rep_name from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_code=@cuscode", cmdid1);

            if (dtid1.Rows.Count > 0)
            {
                // Cus_Street fills lblAddress and Cus_Address fills lblArea.
                lblAddress.Text = dtid1.Rows[0]["Cus_Street"].ToString();
                lblMobile.Text = dtid1.Rows[0]["Cus_Mobile"].ToString();
                lblArea.Text = dtid1.Rows[0]["Cus_Address"].ToString();
                // "#0.00" keeps at least one integer digit and two decimals: 1234.5 becomes
                // "1234.50" and 0.456 becomes "0.46". The text is parsed with the current culture.
                lblOutStandingAmt.Text = Convert.ToDouble(dtid1.Rows[0]["Cus_outstand_amount"].ToString()).ToString("#0.00");
                lblBillCount.Text = dtid1.Rows[0]["Cus_outstand_bill_count"].ToString();
                lblSalesMan.Text = dtid1.Rows[0]["rep_name"].ToString();
                lblTotalQty.Text = "N/A";
                lblPlace.Text = dtid1.Rows[0]["Cus_Place"].ToString();
                lblPincode.Text = dtid1.Rows[0]["Cus_Pin"].ToString();
                // Show Again for Customer
                lblOSAmt.Text = lblOutStandingAmt.Text;
                lblBillCount1.Text = lblBillCount.Text;
            }
        }
        else if (Session["uType"].ToString() == "R")
        {
            SqlCommand cmdid2 = new SqlCommand();
            cmdid2.Parameters.AddWithValue("@cuscode", txtCustomerCode.Text);
            DataTable dtid2 = QueryExecuteObject.dataTable("select Cus_Address,Cus_Street,Cus_Place,Cus_Pin,Cus_Mobile,Cus_CrLimit,Cus_CrDays,Cus_DueDays,Cus_outstand_amount,Cus_outstand_bill_count,R.rep_name from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_code=@cuscode", cmdid2);

            if (dtid2.Rows.Count > 0)
            {
                lblAddress.Text = dtid2.Rows[0]["Cus_Street"].ToString();
                lblMobile.Text = dtid2.Rows[0]["Cus_Mobile"].ToString();
                lblArea.Text = dtid2.Rows[0]["Cus_Address"].ToString();
                lblOutStandingAmt.Text = Convert.ToDouble(dtid2.Rows[0]["Cus_outstand_amount"].ToString()).ToString("#0.00");
                lblBillCount.Text = dtid2.Rows[0]["Cus_outstand_bill_count"].ToString();
                lblSalesMan.Text = dtid2.Rows[0]["rep_name"].ToString();
                lblTotalQty.Text = "N/A";
                lblPlace.Text = dtid2.Rows[0]["Cus_Place"].ToString();
                lblPincode.Text = dtid2.Rows[0]["Cus_Pin"].ToString();
                // Show Again for Customer
                lblOSAmt.Text = lblOutStandingAmt.Text;
                lblBillCount1.Text = lblBillCount.Text;
            }
        }
        else if (Session["uType"].ToString() == "RC")
        {
            SqlCommand cmdid3 = new SqlCommand();
            cmdid3.Parameters.AddWithValue("@cuscode", txtCustomerCode.Text);
            DataTable dtid3 = QueryExecuteObject.dataTable("select Cus_Address,Cus_Street,Cus_Place,Cus_Pin,Cus_Mobile,Cus_CrLimit,Cus_CrDays,Cus_DueDays,Cus_outstand_amount,Cus_outstand_bill_count,R.rep_name from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_code=@cuscode", cmdid3);

            if (dtid3.Rows.Count > 0)
            {
                lblAddress.Text = dtid3.Rows[0]["Cus_Street"].ToString();
                lblMobile.Text = dtid3.Rows[0]["Cus_Mobile"].ToString();
                lblArea.Text = dtid3.Rows[0]["Cus_Address"].ToString();
                lblOutStandingAmt.Text = Convert.ToDouble(dtid3.Rows[0]["Cus_outstand_amount"].ToString()).ToString("#0.00");
                lblBillCount.Text = dtid3.Rows[0]["Cus_outstand_bill_count"].ToString();
                lblSalesMan.Text = dtid3.Rows[0]["rep_name"].ToString();
                lblTotalQty.Text = "N/A";
                lblPlace.Text = dtid3.Rows[0]["Cus_Place"].ToString();
                lblPincode.Text = dtid3.Rows[0]["Cus_Pin"].ToString();
                // Show Again for Customer
                lblOSAmt.Text = lblOutStandingAmt.Text;
                lblBillCount1.Text = lblBillCount.Text;
            }
        }
    }
    #endregion

    /// <summary>
    /// The two conditions exclude each other, so exactly one branch runs. Non-"C" users must have a
    /// customer code before the range query.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {

        if (Session["uType"].ToString() != "C")
        {
            if (txtCustomerCode.Text.Trim().Replace(" ", "").Equals(""))
            {
                lblErrorMsg.Visible = true;
                lblErrorMsg.Text = "Please refresh & select the customer name.";
            }
            else
            {
                ShowData(true);
            }
        }
        if (Session["uType"].ToString() == "C")
        {
            ShowData(true);
        }
    }
    #region GridView1_RowDataBound
    /// <summary>
    /// Matches the status text exactly and case-sensitively. "Partial Billed" and "Pending" share
    /// orange, while any other value, including "billed" or an empty string, gets black.
    /// </summary>
    public static Color GetStatusColor(string orderstatus)
    {
        switch (orderstatus)
        {
            case "Cancel":
                return Color.Red;
            case "Partial Billed":
                return Color.Orange;
            case "Billed":
                return Color.Green;
            case "Pending":
                return Color.Orange;
            case "Saved":
                return Color.Blue;
        }
        return Color.Black;
    }
    /// <summary>
    /// For each data row, colours the fourth cell by the row's orderstatus and binds the nested
    /// GridView2 to that order's items. The items are fetched with one getList call per row, using
    /// the key "seqno;tranyear;CompanyID" built from the row's labels, so seqno 5, tranyear 24 and
    /// CompanyID 1 give "5;24;1". dtDetail is overwritten on every row, so after binding it holds
    /// the last row's items.
    /// </summary>
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            TableCell cell = e.Row.Cells[3];
            cell.ForeColor = Today.GetStatusColor(((DataRowView)e.Row.DataItem)["orderstatus"].ToString());

            #region order items
            Label soh_seqno = (Label)e.Row.FindControl("soh_seqno");
            Label soh_tranyear = (Label)e.Row.FindControl("soh_tranyear");
            Label soh_CompanyID = (Label)e.Row.FindControl("soh_CompanyID");
            pageCommonVariable.dtDetail = new DataTable();
            OrderItem os = new OrderItem();
            DataSet ds = os.getList(soh_seqno.Text + ";" + soh_tranyear.Text + ";" + soh_CompanyID.Text, WebConfigINI.DatabaseConnetion(WebConfigINI.SectionName.WebOrderConnection));
            pageCommonVariable.dtDetail = ds.Tables[0];
            GridView gv2 = e.Row.FindControl("GridView2") as GridView;
            gv2.DataSource = ds;
            gv2.DataBind();
            #endregion
        }
    }
    #endregion
    protected void OnSelectedIndexChanged(object sender, EventArgs e)
    {
        // Reads the bill number, date, amount and company from labels in the selected row's
        // template. Each of these labels must exist in the row.
        string lblBillno = ((Label)GridView1.SelectedRow.FindControl("lbl_b_Billno")).Text;
        string lblDt = ((Label)GridView1.SelectedRow.FindControl("lbl_billdate")).Text;
        string lblAmt = ((Label)GridView1.SelectedRow.FindControl("lbl_amount")).Text;
        string lblComp = ((Label)GridView1.SelectedRow.FindControl("lbl_cmp_name")).Text;
        // Label text is rendered as HTML, so the <b> prefixes show in bold before each value.
        this.lblBillno.Text = "<b>BillNo:</b> " + lblBillno;
        this.lblCompValue.Text = "<b>Date:</b> " + lblDt;
        this.lblAmtValue.Text = "<b>Bill Amount:</b> " + lblAmt;
        this.lbCmpe.Text = "<b>Company:</b> " + lblComp;
    }

}
