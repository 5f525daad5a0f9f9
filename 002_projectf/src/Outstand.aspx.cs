/*
 * Shows a customer's outstanding bills in a searchable grid, with the customer's address, sales
 * rep and outstanding totals above it. On the first request, Page_Load rebuilds the session from a
 * cookie if needed, and LoadData purges outstanding rows for cancelled sales, then branches on the
 * user type. A "C" user sees their own bills at once, while "R" and "RC" users type a customer
 * code and press the view button. Both ShowData and btnViewData_Click store the fetched rows in
 * the per-session dtHeader table, which SearchButton_Click later filters without going back to the
 * database. Two configuration values decide whether zero and negative balances are listed.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using CalleriaSoft.Common;

/// <summary>
/// Static fields live once per application domain, so every request and user reads and writes the
/// same values. Inside Outstand the simple name pageCommonVariable binds to the nested class below,
/// not to this one.
/// </summary>
public static class pageCommonVariable
{
    public static WebCommon.orderStatusLevel orderStatus = WebCommon.orderStatusLevel.Pending;
    public static long orderSeqNo = 0;
    public static long OrderNo = 0;
}

public partial class Outstand : System.Web.UI.Page
{
   
    /// <summary>
    /// LINQ data context made for each page instance; the shown code uses it only to read
    /// configuration rows by name.
    /// </summary>
    dbDataContext db = new dbDataContext();
    /// <summary>
    /// Nested class that hides the outer one of the same name within Outstand; dtHeader is the
    /// grid's source rows for the current user.
    /// </summary>
    public static class pageCommonVariable
    {
       
        // Kept in the user's own session, as each user sees his own bills.
        public static DataTable dtHeader { get { return (DataTable)HttpContext.Current.Session["Outstand.dtHeader"] ?? new DataTable(); } set { HttpContext.Current.Session["Outstand.dtHeader"] = value; } }
        public static DataTable dtDetail = new DataTable();
    }
    protected void Page_Load(object sender, EventArgs e)
    {

        // Rebuilds the session from a cookie when it has expired. The value is split on '~' as
        // UserID~uType~isactive, so "C001~C~1" gives UserID "C001" and uType "C". It must contain
        // at least three parts.
        if (Session["uType"] == null)
        {
            HttpCookie sessionCookie = Request.Cookies[cookiesNameSetting.SessionValue];
            if (sessionCookie != null)
            {
                // Skips empty values and the literal text "null" so that no partial session is
                // set.
                if (sessionCookie.Value != "" && !(string.IsNullOrEmpty(sessionCookie.Value)) && sessionCookie.Value != "null")
                {
                    string[] v = sessionCookie.Value.Split(new char[] { '~' });
                    Session["UserID"] = v[0];
                    Session["uType"] = v[1];
                    Session["isactive"] = v[2];
                }
            }
        }
        // Runs setup only on the first GET; postbacks go to the button and grid handlers instead.
        if (!Page.IsPostBack)
        {
            LoadData();
        }
         
        
    }
    private void LoadData()
    {
        try
        {
            // Deletes each SAL outstanding_detail row whose sequence number, company and
            // transaction year match a cancel_sales_header row, so cancelled sales never show as
            // outstanding. A failure is logged and the page still loads.
            QueryExecuteObject.ExecuteQuery("delete from osd from outstanding_detail as osd inner join cancel_sales_header as csh on csh.csh_seqno=osd.osd_seqno and csh.csh_companyid=osd.osd_companycode and csh.csh_tranyear=osd.osd_tranyear where osd_vouchertype='SAL'");
        }
        catch (Exception ex)
        {
            Log.writeLog(ex);
        }
        // Summary labels and the customer-info button start hidden; only a "C" user or a later
        // view click shows them.
        lblOSAmtText.Visible = false;
        lblBillCountText.Visible = false;
        btnShowCustInfo.Visible = false;
        // A Maintenance setting of "1" sends every user to the maintenance page before any data is
        // shown.
        if (WebConfigINI.value(WebConfigINI.SectionName.WebOrderConfig, WebConfigINI.SettingName.Maintenance).Equals("1"))
        {
            Response.Redirect("Maintenance.aspx");
        }
        // Still no user type after the cookie step means no login, so the user is sent to the
        // forms login page.
        if (Session["uType"] == null)
        {
            FormsAuthentication.RedirectToLoginPage();
            return;
        }
        // A customer sees their own bills straight away: ShowData takes the code from
        // Session["UserID"], and getCustData fills the header labels.
        if (Session["uType"].ToString() == "C")
        {

            lblOSAmtText.Visible = true;
            lblBillCountText.Visible = true;
            btnShowCustInfo.Visible = true;
            ShowData();
            getCustData();
            btnViewData.Visible = false;
            ImageButton3.Visible = false;
        }
        else if (Session["uType"].ToString() == "R")
        {
            ImageButton3.Visible = false;
            btnViewData.Visible = true;
            
        }
        else if(Session["uType"].ToString() == "RC")
        {

            ImageButton3.Visible = false;
            btnViewData.Visible = true;
           
        }
    }
    protected void Refresh_Click(object sender, EventArgs e)
    {
        // Clears the inputs and then redirects to a fresh GET, so LoadData runs again from the
        // start.
        searchText.Text = " ";
        DropDownList.SelectedValue = "Please select...";
        Response.Redirect("Outstand.aspx");
    }
    /// <summary>
    /// Builds a case-insensitive pattern from the search box. Regex.Escape turns each space into "\
    /// ", which is replaced by "|" so every word matches on its own. For example, "inv 12" becomes
    /// "inv|12", and each match in InputText is wrapped by ReplaceKeywords.
    /// </summary>
    public string HighlightText(string InputText)
    {
        string searchStr = searchText.Text;
        Regex regex = new Regex(Regex.Escape(searchStr).Replace("\\ ", "|").Trim(), RegexOptions.IgnoreCase);
        return regex.Replace(InputText, new MatchEvaluator(ReplaceKeywords));


    }
    /// <summary>
    /// Match evaluator for HighlightText; it wraps the matched text in a span with the highlight
    /// CSS class.
    /// </summary>
    public string ReplaceKeywords(Match m)
    {
        return "<span class=highlight>" + m.Value + "</span>";
    }
    protected void SearchButton_Click(object sender, EventArgs e)
    {
        // Filters the cached session rows by the chosen column and text without a database round
        // trip. dtHeader itself is left unchanged, so Clear can show the full list again.
        DataTable dt = WebCommon.searchDataTable(pageCommonVariable.dtHeader, DropDownList.SelectedValue, searchText.Text);
        GridView1.DataSource = dt;
        GridView1.DataBind();
    }
    protected void ButtonClear_Click(object sender, EventArgs e)
    {
        // Resets the search box and dropdown, then re-queries through ShowData, which rebuilds
        // dtHeader.
        searchText.Text = " ";
        DropDownList.SelectedValue = "Please select...";
        ShowData();

    }
    protected void ImageButton3_Click(object sender, EventArgs e)
    {
        btnViewData.Visible = true;
        // Redirects to the same page as a new GET, which returns a rep user to the customer-code
        // entry state.
        Response.Redirect("Outstand.aspx",true);
    }
    /// <summary>
    /// View handler for rep users, keyed on txtCustomerCode. The name lookup only finds active
    /// customers, while getCustData fills the labels without that filter. The bill query then
    /// follows the same steps as ShowData.
    /// </summary>
    protected void btnViewData_Click(object sender, System.EventArgs e)
    {
        lblOSAmtText.Visible = true;
        lblBillCountText.Visible = true;
        btnShowCustInfo.Visible = true;
        SetCustomerName.Text = (string)QueryExecuteObject.ExecuteScalar("select cus_name from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_activemode=1 and cus_code='" + txtCustomerCode.Text.Replace("'", "''") + "'");
        getCustData();
        ImageButton3.Visible = true;
        btnViewData.Visible = false;
        SqlConnection msqlconn = null;
        try
        {
            // A missing configuration row gives null, which is turned into "" so the Equals checks
            // below simply fail.
            string strshowpenbills = (from a in db.configurations where a.Conf_name == "WOShowpenBills" select a.conf_value).FirstOrDefault();
            string strShowNegativeValue = (from a in db.configurations where a.Conf_name == "WONegativeValues" select a.conf_value).FirstOrDefault();
            if(strshowpenbills==null)
            {
                strshowpenbills = "";
            }
            if (strShowNegativeValue == null)
            {
                strShowNegativeValue = "";
            }
            pageCommonVariable.dtHeader = new DataTable();
            msqlconn = SQLConnection.open(WebConfigINI.DatabaseConnetion(WebConfigINI.SectionName.WebOrderConnection));
         // Builds the filter clause. With WOShowpenBills "1" and WONegativeValues "0", the query
         // gets "where osd_cus_code=@cusCode and osd_balance<>0 and osd_balance>0 order by
         // osd_seqno". Any other values leave the balance unfiltered. The customer code goes in as
         // a parameter, not as text.
         string additional=" where osd_cus_code=@cusCode";
         if (strshowpenbills.Equals("1"))
         {
             additional = additional + " and osd_balance<>0 ";
         }
         if (strShowNegativeValue.Equals("0"))
         {
             additional = additional + " and osd_balance>0 ";
         }
         additional = additional + " order by osd_seqno";
            // ROW_NUMBER over rowno adds an sno column numbered 1 to n for display.
            SqlDataAdapter sqldaorderheader = new SqlDataAdapter("select (ROW_NUMBER() Over (Order by rowno)) As sno, * from uvw_outstanding_detail " + additional, msqlconn);
            sqldaorderheader.SelectCommand.Parameters.AddWithValue("@cusCode", txtCustomerCode.Text);
            sqldaorderheader.Fill(pageCommonVariable.dtHeader);
            // With no rows, the grid is not rebound; the client function ShowPopupvalidate shows
            // "Records not Found" instead.
            if (pageCommonVariable.dtHeader.Rows.Count > 0)
            {
                GridView1.DataSource = pageCommonVariable.dtHeader;
                GridView1.DataBind();
               



            }
            else
            {
                String message = "Records not Found";
                ClientScript.RegisterStartupScript(this.GetType(), "Popup", "ShowPopupvalidate('" + message + "');", true);
            }
        }
        catch (Exception ex)
        {
            // Shows the exception text in a browser alert; JavaScriptStringEncode keeps quotes in
            // the message from ending the script string.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')", true);
        }
        SQLConnection.close(msqlconn);
        btnViewData.Visible = false;

    }
    /// <summary>
    /// Fills the customer header labels from the first matching Customer_Master row. "C" takes the
    /// code from the session, while "R" and "RC" take it from txtCustomerCode. Any other type, or
    /// no matching row, leaves the labels as they were.
    /// </summary>
    private void getCustData()
    {
        if (Session["uType"].ToString() == "C")
        {

            DataTable dtCust = QueryExecuteObject.dataTable("select Cus_Address, Cus_Street, Cus_Place, Cus_Pin, Cus_Mobile, Cus_CrLimit, Cus_CrDays, Cus_DueDays, Cus_outstand_amount, Cus_outstand_bill_count, R.rep_name from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_code='" + Convert.ToString(Session["UserId"]).Replace("'", "''") + "'");
            if (dtCust.Rows.Count > 0)
            {
                lblAddress.Text = dtCust.Rows[0]["Cus_Street"].ToString();
                lblMobile.Text = dtCust.Rows[0]["Cus_Mobile"].ToString();
                lblArea.Text = dtCust.Rows[0]["Cus_Address"].ToString();
                lblOutStandingAmt.Text = Convert.ToDouble(dtCust.Rows[0]["Cus_outstand_amount"].ToString()).ToString("#0.00");
                lblBillCount.Text = dtCust.Rows[0]["Cus_outstand_bill_count"].ToString();
                lblSalesMan.Text = dtCust.Rows[0]["rep_name"].ToString();
                lblTotalQty.Text = "N/A";
                lblPlace.Text = dtCust.Rows[0]["Cus_Place"].ToString();
                lblPincode.Text = dtCust.Rows[0]["Cus_Pin"].ToString();
                // Copies the totals into the second pair of summary labels, so both places show
                // the same figures.
                lblOSAmt.Text = lblOutStandingAmt.Text;
                lblBillCount1.Text = lblBillCount.Text;
            }
           
        }
        else if (Session["uType"].ToString() == "R")
        {

            DataTable dtRep = QueryExecuteObject.dataTable("select Cus_Address, Cus_Street, Cus_Place, Cus_Pin, Cus_Mobile, Cus_CrLimit, Cus_CrDays, Cus_DueDays, Cus_outstand_amount, Cus_outstand_bill_count, R.rep_name from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_code='" + txtCustomerCode.Text.Replace("'", "''") + "'");
            if (dtRep.Rows.Count > 0)
            {
                lblAddress.Text = dtRep.Rows[0]["Cus_Street"].ToString();
                lblMobile.Text = dtRep.Rows[0]["Cus_Mobile"].ToString();
                lblArea.Text = dtRep.Rows[0]["Cus_Address"].ToString();
                lblOutStandingAmt.Text = Convert.ToDouble(dtRep.Rows[0]["Cus_outstand_amount"].ToString()).ToString("#0.00");
                lblBillCount.Text = dtRep.Rows[0]["Cus_outstand_bill_count"].ToString();
                lblSalesMan.Text = dtRep.Rows[0]["rep_name"].ToString();
                lblTotalQty.Text = "N/A";
                lblPlace.Text = dtRep.Rows[0]["Cus_Place"].ToString();
                lblPincode.Text = dtRep.Rows[0]["Cus_Pin"].ToString();
                lblOSAmt.Text = lblOutStandingAmt.Text;
                lblBillCount1.Text = lblBillCount.Text;
            }
            
        }
        else if (Session["uType"].ToString() == "RC")
        {

            DataTable rcuRep = QueryExecuteObject.dataTable("select Cus_Address, Cus_Street, Cus_Place, Cus_Pin, Cus_Mobile, Cus_CrLimit, Cus_CrDays, Cus_DueDays, Cus_outstand_amount, Cus_outstand_bill_count, R.rep_name from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_code='" + txtCustomerCode.Text.Replace("'", "''") + "'");
            if (rcuRep.Rows.Count > 0)
            {
                lblAddress.Text = rcuRep.Rows[0]["Cus_Street"].ToString();
                lblMobile.Text = rcuRep.Rows[0]["Cus_Mobile"].ToString();
                lblArea.Text = rcuRep.Rows[0]["Cus_Address"].ToString();
                lblOutStandingAmt.Text = Convert.ToDouble(rcuRep.Rows[0]["Cus_outstand_amount"].ToString()).ToString("#0.00");
                lblBillCount.Text = rcuRep.Rows[0]["Cus_outstand_bill_count"].ToString();
                lblSalesMan.Text = rcuRep.Rows[0]["rep_name"].ToString();
                lblTotalQty.Text = "N/A";
                lblPlace.Text = rcuRep.Rows[0]["Cus_Place"].ToString();
                lblPincode.Text = rcuRep.Rows[0]["Cus_Pin"].ToString();
                lblOSAmt.Text = lblOutStandingAmt.Text;
                lblBillCount1.Text = lblBillCount.Text;
            }

        }
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        GridView1.Visible = true;
       
    }
    /// <summary>
    /// Hooks RowDataBound before base.OnInit, so the handler is in place before any DataBind on
    /// this request.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {

        GridView1.RowDataBound += GridView1_RowDataBound;
        base.OnInit(e);
        
    }
    /// <summary>
    /// Reads the text of the fourth cell as an integer. A non-zero value hides the row's edit
    /// button and zero shows it. Text that does not parse, such as "12.50" or an empty cell, leaves
    /// the button as the markup set it.
    /// </summary>
    private void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {

        if (e.Row.RowType != DataControlRowType.DataRow)
            return;
        int value;
        if (int.TryParse(e.Row.Cells[3].Text, out value))
        {
            if (value != 0)
            {
                Button btnEdit = (Button)e.Row.FindControl("btn_Edit");
                btnEdit.Visible = false;
            }
            else
            {
                Button btnEdit = (Button)e.Row.FindControl("btn_Edit");
                btnEdit.Visible = true;
            }
        }
      
        

    }
    /// <summary>
    /// Loads the bill grid for the current customer: the session user for "C", otherwise the code
    /// typed in the box. It uses the same configuration-driven filter as btnViewData_Click, but it
    /// shows no popup when no rows are found.
    /// </summary>
    protected void ShowData()
    {
        string cusCode = Session["uType"].ToString() == "C" ? Convert.ToString(Session["UserID"]) : txtCustomerCode.Text;
        SetCustomerName.Text = (string)QueryExecuteObject.ExecuteScalar("select cus_name from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_activemode=1 and cus_code='" + cusCode.Replace("'", "''") + "'");
        SqlConnection msqlconn = null;
        try
        {
            string strshowpenbills = (from a in db.configurations where a.Conf_name == "WOShowpenBills" select a.conf_value).FirstOrDefault();
            string strShowNegativeValue = (from a in db.configurations where a.Conf_name == "WONegativeValues" select a.conf_value).FirstOrDefault();
            if (strshowpenbills == null)
            {
                strshowpenbills = "";
            }
            if (strShowNegativeValue == null)
            {
                strShowNegativeValue = "";
            }
            pageCommonVariable.dtHeader = new DataTable();
            msqlconn = SQLConnection.open(WebConfigINI.DatabaseConnetion(WebConfigINI.SectionName.WebOrderConnection));
            string additional = " where osd_cus_code=@cusCode";
            if (strshowpenbills.Equals("1"))
            {
                additional = additional + " and osd_balance<>0 ";
            }
            if (strShowNegativeValue.Equals("0"))
            {
                additional = additional + " and osd_balance>0 ";
            }
            additional = additional + " order by osd_seqno";
            
            SqlDataAdapter sqldaorderheader = new SqlDataAdapter("select (ROW_NUMBER() Over (Order by rowno)) As sno, * from uvw_outstanding_detail " + additional, msqlconn);
            sqldaorderheader.SelectCommand.Parameters.AddWithValue("@cusCode", cusCode);
            sqldaorderheader.Fill(pageCommonVariable.dtHeader);
            if (pageCommonVariable.dtHeader.Rows.Count > 0)
            {
                GridView1.DataSource = pageCommonVariable.dtHeader;
                GridView1.DataBind();
            }
        }
        catch (Exception ex)
        {
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')", true);
        }
        SQLConnection.close(msqlconn);

    }
    /// <summary>
    /// Sets the edit row and then rebinds through ShowData, so that row is rendered with its edit
    /// template.
    /// </summary>
    protected void GridView1_RowEditing(object sender, GridViewEditEventArgs e)
    {
        GridView1.EditIndex = e.NewEditIndex;
        ShowData();
    }
    protected void GridView1_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
        Label lbl_Num = (Label)GridView1.Rows[e.RowIndex].FindControl("lbl_Num");
        TextBox OrdTyp = (TextBox)GridView1.Rows[e.RowIndex].FindControl("txt_OrdType");
        TextBox OrdDte = (TextBox)GridView1.Rows[e.RowIndex].FindControl("txt_OrderDate");
        TextBox OrdSts = (TextBox)GridView1.Rows[e.RowIndex].FindControl("txt_Status");
        TextBox OrdBy = (TextBox)GridView1.Rows[e.RowIndex].FindControl("txt_OrdeBy");
    
    }
    protected void GridView1_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
    {
        // An EditIndex of -1 leaves edit mode, and the rebind renders every row read-only again.
        GridView1.EditIndex = -1;
        
        ShowData();
    }
    /// <summary>
    /// Runs after binding. While a row is in edit mode, the bill number, date, status and amount
    /// boxes are disabled, so those values can't be changed there.
    /// </summary>
    protected void GridView1_PreRender(object sender, EventArgs e)
    {
        if (GridView1.EditIndex != -1)
        {
            TextBox txt_billno = (TextBox)GridView1.Rows[GridView1.EditIndex].FindControl("txt_billno");
            txt_billno.Enabled = false;
            TextBox txt_date = (TextBox)GridView1.Rows[GridView1.EditIndex].FindControl("txt_billdate");
            txt_date.Enabled = false;
            TextBox txt_status = (TextBox)GridView1.Rows[GridView1.EditIndex].FindControl("txt_status");
            txt_status.Enabled = false;
            TextBox txt_amount = (TextBox)GridView1.Rows[GridView1.EditIndex].FindControl("txt_amount");
            txt_amount.Enabled = false;
        }

    }
}
