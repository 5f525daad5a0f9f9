/*
 * Lists a customer's orders from WebOrderstatus with bill mode 1 and lets the user copy one order
 * back into the order cart. Page_Load rebuilds session identity from a login cookie when needed,
 * sends users to the maintenance page when that setting is on, and calls LoadData on the first
 * request. Customers (type C) see their own orders and account details at once. Types R and RC
 * enter a customer code and press btnViewData, which runs BindGridview and then getCustData for
 * that code. A Reorder row command saves the order as JSON in a cart cookie and redirects to
 * OrderPage.aspx.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using Newtonsoft.Json;


public partial class unsaved : System.Web.UI.Page
{
    dbDataContext db = new dbDataContext();

    /// <summary>
    /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
    /// O'Neil becomes O''Neil. A null value becomes an empty string. Every query string built in
    /// this page passes its values through here.
    /// </summary>
    private static string SqlValue(object value)
    {
        return Convert.ToString(value).Replace("'", "''");
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["uType"] == null)
        {
            // Restores the session only when it has no user type, for example after the session
            // expired while the login cookie is still present.
            HttpCookie LoginDetails = Request.Cookies[cookiesNameSetting.SessionValue];
            if ((LoginDetails != null) && (LoginDetails.Value != "") && (!string.IsNullOrEmpty(LoginDetails.Value)) && (LoginDetails.Value != "null"))
            {
                // The cookie value needs at least three '~'-separated parts: user id, user type
                // and active flag, as in C001~C~1.
                string[] loginToken = LoginDetails.Value.Split('~');
                Session["UserID"] = loginToken[0];
                Session["uType"] = loginToken[1];
                Session["isactive"] = loginToken[2];
            }
        }

        // Postbacks skip this block so that a button handler, not LoadData, decides what the grid
        // shows.
        if (!Page.IsPostBack)
        {
            if (WebConfigINI.value(WebConfigINI.SectionName.WebOrderConfig, WebConfigINI.SettingName.Maintenance).Equals("1"))
            {
                // Response.Redirect ends the response here, so LoadData does not run while
                // maintenance is on.
                Response.Redirect("Maintenance.aspx");
            }
            LoadData();
        }
    }

    private void LoadData()
    {
        // Hides the customer summary controls first so each user type turns on only what it needs.
        lblOSAmtText.Visible = false;
        lblBillCountText.Visible = false;
        btnShowCustInfo.Visible = false;
        Panel1.Visible = false;
        ImageButton3.Visible = false;
     
        if (Session["uType"] == null)
        {
            // Without a user type from the session or the cookie, the user is sent to the
            // forms-authentication login page.
            FormsAuthentication.RedirectToLoginPage();
            return;
        }
        if (Session["uType"].ToString() == "C")
        {
            CustData();
            lblOSAmtText.Visible = true;
            lblBillCountText.Visible = true;
            btnShowCustInfo.Visible = true;
          
            Panel1.Visible = true;
            btnViewData.Visible = false;
            ImageButton3.Visible = false;
            // Customers always see only their own orders, keyed by the user id in the session,
            // with no customer code to enter.
            DataTable dtServicetable = QueryExecuteObject.dataTable("select soh_seqno, soh_billdate,orderstatus, cmp_name,soh_companyid,soh_tranyear from  WebOrderstatus where soh_billmode=1 and soh_customercode='" + SqlValue(Session["UserID"]) + "'");
            GridView1.DataSource = dtServicetable;
            GridView1.DataBind();
            if (dtServicetable.Rows.Count == 0)
            {

                // Calls the popup without a message; the R and RC paths in BindGridview pass
                // "Unsaved Records not Found".
                ClientScript.RegisterStartupScript(this.GetType(), "Popup", "ShowPopupValidation();", true);
                return;
            }
        }
        else if (Session["uType"].ToString() == "RC")
        {
            // Spaces are stripped before the test, so a code of "   " counts as empty. On a first
            // request the text box is empty, so RC users first see this prompt. Type R gets no
            // branch here and keeps only the hidden controls.
            if (txtCustomerCode.Text.Trim().Replace(" ", "").Equals(""))
            {
                btnViewData.Visible = true;
                lblErrorMsg.Visible = true;
                lblErrorMsg.Text = " Please select the customer name.";
                ImageButton3.Visible = false;
                return;
            }
            else
            {
                lblErrorMsg.Visible = false;
            }
        }     
      
    }


    protected void ImageButton3_Click(object sender, EventArgs e)
    {
        btnViewData.Visible = true;
        // Redirecting to the same page starts a fresh GET, which clears the entered customer code
        // and runs LoadData again.
        Response.Redirect("unsaved.aspx", true);
    }
    protected void Refresh_Click(object sender, EventArgs e)
    {
        Response.Redirect("unsaved.aspx", true);
    }

    /// <summary>
    /// Fills the grid for the customer code in the text box and then sets the visible controls by
    /// user type. It is called only after btnViewData_Click has checked that the code is not empty.
    /// </summary>
    private void BindGridview()
    {
        Panel1.Visible = true;
        try
        {
            ImageButton3.Visible = true;
            DataTable dtServicetable = QueryExecuteObject.dataTable("select soh_seqno, soh_billdate,orderstatus, cmp_name,soh_companyid,soh_tranyear from  WebOrderstatus where soh_billmode=1 and soh_customercode='" + SqlValue(txtCustomerCode.Text) + "'");
            GridView1.DataSource = dtServicetable;
            GridView1.DataBind();

            if (Session["uType"].ToString() == "C")
            {
                Formtxt.Visible = false;
                ImageButton3.Visible = false;

            }
            else if (Session["uType"].ToString() == "R")
            {
                if (dtServicetable.Rows.Count == 0)
                {
                    string message = "Unsaved Records not Found";
                    ClientScript.RegisterStartupScript(this.GetType(), "Popup", "ShowPopupValidation('" + message + "');", true);
                }
                // Looks up the name only among customers with cus_activemode=1 that have a
                // matching rep. If there is no match, ExecuteScalar gives null and
                // Convert.ToString turns it into an empty label.
                SetCustomerName.Text =Convert.ToString( QueryExecuteObject.ExecuteScalar("select cus_name from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_activemode=1 and cus_code='" + SqlValue(txtCustomerCode.Text) + "'"));
                ImageButton3.Visible = true;
               
            }
            else if (Session["uType"].ToString() == "RC")
            {
                if (dtServicetable.Rows.Count == 0)
                {
                    string message = "Unsaved Records not Found";
                    ClientScript.RegisterStartupScript(this.GetType(), "Popup", "ShowPopupValidation('" + message + "');", true);
                }
                SetCustomerName.Text = Convert.ToString(QueryExecuteObject.ExecuteScalar("select cus_name from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_activemode=1 and cus_code='" + SqlValue(txtCustomerCode.Text) + "'"));                   
                ImageButton3.Visible = true;

            }
        }
        catch (Exception ex)
        {
            // Any query or binding error is shown as a browser alert. The message is
            // JavaScript-encoded so quotes in it cannot break the script string.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')", true);
        }
}

    protected void btnViewData_Click(object sender, EventArgs e)
    {
        lblOSAmtText.Visible = true;
        lblBillCountText.Visible = true;
        btnShowCustInfo.Visible = true;
        
        // Same empty-code rule as in LoadData. The summary labels were already made visible above,
        // so they stay visible even when validation fails.
        if (txtCustomerCode.Text.Trim().Replace(" ", "").Equals(""))
        {
            lblErrorMsg.Visible = true;
            lblErrorMsg.Text = " Please select the customer name.";
            return;
        }
        // The grid is filled before the customer details. Each call runs its own queries against
        // the same text-box code.
        BindGridview();
        getCustData();
        btnViewData.Visible = false;
        lblErrorMsg.Visible = false;
        btnViewData.Visible = false;
    }

    /// <summary>
    /// Used from LoadData for customers only. Session keys match without regard to case, so UserId
    /// reads the value stored as UserID.
    /// </summary>
    private void CustData()
    {
        if (Session["uType"].ToString() == "C")
        {
            DataTable Dtable = QueryExecuteObject.dataTable("select Cus_Address,Cus_Street,Cus_Place,Cus_Pin,Cus_Mobile,Cus_CrLimit,Cus_CrDays,Cus_DueDays,Cus_outstand_amount,Cus_outstand_bill_count,R.rep_name from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_code='" + SqlValue(Session["UserId"]) + "'");
            if (Dtable.Rows.Count > 0)
            {
                lblAddress.Text = Dtable.Rows[0]["Cus_Street"].ToString();
                lblMobile.Text = Dtable.Rows[0]["Cus_Mobile"].ToString();
                lblArea.Text = Dtable.Rows[0]["Cus_Address"].ToString();
                // The amount must parse as a double. The "#0.00" format always gives two decimals
                // and at least one integer digit: 1234.5 becomes 1234.50 and 0.5 becomes 0.50.
                lblOutStandingAmt.Text = Convert.ToDouble(Dtable.Rows[0]["Cus_outstand_amount"].ToString()).ToString("#0.00");
                lblBillCount.Text = Dtable.Rows[0]["Cus_outstand_bill_count"].ToString();
                lblSalesMan.Text = Dtable.Rows[0]["rep_name"].ToString();
                lblTotalQty.Text = "N/A";
                lblPlace.Text = Dtable.Rows[0]["Cus_Place"].ToString();
                lblPincode.Text = Dtable.Rows[0]["Cus_Pin"].ToString();
                // lblOSAmt and lblBillCount1 repeat the values already formatted above, so both
                // displays always show the same amount and count.
                lblOSAmt.Text = lblOutStandingAmt.Text;
                lblBillCount1.Text = lblBillCount.Text;
            }
        }
    }

    /// <summary>
    /// Same detail fill as CustData, but R and RC users read the customer from the text box instead
    /// of the session. Any other user type leaves the labels unchanged. An empty result also leaves
    /// the labels unchanged.
    /// </summary>
    private void getCustData()
    {
        if (Session["uType"].ToString() == "C")
        {
            DataTable Dtable = QueryExecuteObject.dataTable("select Cus_Address,Cus_Street,Cus_Place,Cus_Pin,Cus_Mobile,Cus_CrLimit,Cus_CrDays,Cus_DueDays,Cus_outstand_amount,Cus_outstand_bill_count,R.rep_name from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_code='" + SqlValue(Session["UserId"]) + "'");
            if (Dtable.Rows.Count > 0)
            {
                lblAddress.Text = Dtable.Rows[0]["Cus_Street"].ToString();
                lblMobile.Text = Dtable.Rows[0]["Cus_Mobile"].ToString();
                lblArea.Text = Dtable.Rows[0]["Cus_Address"].ToString();
                lblOutStandingAmt.Text = Convert.ToDouble(Dtable.Rows[0]["Cus_outstand_amount"].ToString()).ToString("#0.00");
                lblBillCount.Text = Dtable.Rows[0]["Cus_outstand_bill_count"].ToString();
                lblSalesMan.Text = Dtable.Rows[0]["rep_name"].ToString();
                lblTotalQty.Text = "N/A";
                lblPlace.Text = Dtable.Rows[0]["Cus_Place"].ToString();
                lblPincode.Text = Dtable.Rows[0]["Cus_Pin"].ToString();
                lblOSAmt.Text = lblOutStandingAmt.Text;
                lblBillCount1.Text = lblBillCount.Text;

            }
        }
        else if (Session["uType"].ToString() == "R")
        {
            DataTable Dtablee = QueryExecuteObject.dataTable("select Cus_Address,Cus_Street,Cus_Place,Cus_Pin,Cus_Mobile,Cus_CrLimit,Cus_CrDays,Cus_DueDays,Cus_outstand_amount,Cus_outstand_bill_count,R.rep_name from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_code='" + SqlValue(txtCustomerCode.Text) + "'");
            if (Dtablee.Rows.Count > 0)
            {
                lblAddress.Text = Dtablee.Rows[0]["Cus_Street"].ToString();
                lblMobile.Text = Dtablee.Rows[0]["Cus_Mobile"].ToString();
                lblArea.Text = Dtablee.Rows[0]["Cus_Address"].ToString();
                lblOutStandingAmt.Text = Convert.ToDouble(Dtablee.Rows[0]["Cus_outstand_amount"].ToString()).ToString("#0.00");
                lblBillCount.Text = Dtablee.Rows[0]["Cus_outstand_bill_count"].ToString();
                lblSalesMan.Text = Dtablee.Rows[0]["rep_name"].ToString();
                lblTotalQty.Text = "N/A";
                lblPlace.Text = Dtablee.Rows[0]["Cus_Place"].ToString();
                lblPincode.Text = Dtablee.Rows[0]["Cus_Pin"].ToString();
                lblOSAmt.Text = lblOutStandingAmt.Text;
                lblBillCount1.Text = lblBillCount.Text;

            }
        }
        else if (Session["uType"].ToString() == "RC")
        {
            DataTable Dtablee = QueryExecuteObject.dataTable("select Cus_Address,Cus_Street,Cus_Place,Cus_Pin,Cus_Mobile,Cus_CrLimit,Cus_CrDays,Cus_DueDays,Cus_outstand_amount,Cus_outstand_bill_count,R.rep_name from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_code='" + SqlValue(txtCustomerCode.Text) + "'");
            if (Dtablee.Rows.Count > 0)
            {
                lblAddress.Text = Dtablee.Rows[0]["Cus_Street"].ToString();
                lblMobile.Text = Dtablee.Rows[0]["Cus_Mobile"].ToString();
                lblArea.Text = Dtablee.Rows[0]["Cus_Address"].ToString();
                lblOutStandingAmt.Text = Convert.ToDouble(Dtablee.Rows[0]["Cus_outstand_amount"].ToString()).ToString("#0.00");
                lblBillCount.Text = Dtablee.Rows[0]["Cus_outstand_bill_count"].ToString();
                lblSalesMan.Text = Dtablee.Rows[0]["rep_name"].ToString();
                lblTotalQty.Text = "N/A";
                lblPlace.Text = Dtablee.Rows[0]["Cus_Place"].ToString();
                lblPincode.Text = Dtablee.Rows[0]["Cus_Pin"].ToString();
                lblOSAmt.Text = lblOutStandingAmt.Text;
                lblBillCount1.Text = lblBillCount.Text;

            }
        }
    }
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
       // Other command names raised by the grid are ignored.
       if (e.CommandName == "Reorder")
        {
            try
            {
                // The command argument holds ';'-separated fields. Only the first field goes into
                // the status cookie, while getList receives the whole argument string.
                string[] commandArgs = e.CommandArgument.ToString().Split(new Char[] { ';' });

                OrderItem OI = new OrderItem();
                // The order's rows come from the web-order connection in the config file, not from
                // QueryExecuteObject.
                DataSet ds = OI.getList(e.CommandArgument.ToString(), WebConfigINI.DatabaseConnetion(WebConfigINI.SectionName.WebOrderConnection));
                DataTable dtOrderTable = OI.SetCAndQColumn(ds.Tables[0]);
                // The order table is serialized to JSON so OrderPage can rebuild the cart from the
                // cookie.
                string JSONOrder = JsonConvert.SerializeObject(dtOrderTable);

                HttpCookie orderRef = new HttpCookie(cookiesNameSetting.placedOrderStatusCookieName);

                // The status cookie starts as the order reference followed by "~0~failed~", for
                // example ORD12~0~failed~.
                orderRef.Value = commandArgs[0]+"~0~failed~";
                // Both cookies last 20 days from the time of the click.
                orderRef.Expires = DateTime.Now.AddDays(20);

                Response.Cookies.Add(orderRef);

                HttpCookie cart = new HttpCookie(cookiesNameSetting.cookieName);
                cart.Value = JSONOrder;
                cart.Expires = DateTime.Now.AddDays(20);
                Response.Cookies.Add(cart);

                // Non-customers must pass the selected customer to OrderPage in the query string,
                // URL-encoded so spaces or & in the name stay intact. Customers are already
                // identified by their session.
                if (Session["uType"].ToString() != "C")
                {
                    Response.Redirect("OrderPage.aspx?CustomerName=" + HttpUtility.UrlEncode(CustomerName.Text) + "&CustomerCode=" + HttpUtility.UrlEncode(txtCustomerCode.Text));
                }
                else
                {
                    Response.Redirect("OrderPage.aspx", true);
                }
            }
            catch (Exception ex)
            {
                // Errors from loading or serializing the order are shown as an alert, and the user
                // stays on this page.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "alertMessage", "alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')", true);

            }
        }
    }
   
}
