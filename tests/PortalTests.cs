/*
 * Signs in to the customer portal through Site instances, loads its pages with Get and posts back
 * buttons with Click, passing form fields as name/value pairs. Results are read from named
 * controls with Text and Column, from the raw HTML, and from the Rows helper, which returns each
 * row of GridView1 as cell texts joined by pipes. Portal sessions are built from a tilde-separated
 * string whose middle part matches the C, R and RC user types used elsewhere. Some tests change
 * config, ini or row values only inside using scopes.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace WebOrder.Tests;

/// <summary>The customer portal's pages, signed in by the WOUserInfo cookie.</summary>
public class PortalTests
{
    const string TD = "Today.aspx?tag=TD", FTD = "Today.aspx?tag=FTD", Invoices = "InvoiceBill.aspx", Outstand = "Outstand.aspx", Unsaved = "Eorder/unsaved.aspx";

    /// <summary>Rows of a grid without nested grids, as cell texts.</summary>
    static List<string> Rows(Site s) =>
        Regex.Matches(s.Html[Math.Max(0, s.Html.IndexOf("id=\"GridView1\""))..], @"<tr>\s*<td.*?</tr>", RegexOptions.Singleline)
            .Select(r => string.Join("|", Regex.Matches(r.Value, @"<td[^>]*>(.*?)</td>", RegexOptions.Singleline)
                .Select(c => WebUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<[^>]+>", "")).Trim()))).ToList();

    /// <summary>
    /// The failure message carries the status code and page body. The Location header is
    /// URL-decoded before the EndsWith check, so escaped query strings still match.
    /// </summary>
    static void AssertRedirect(Site s, string to)
    {
        Assert.True(s.Last.StatusCode == HttpStatusCode.Found, $"{(int)s.Last.StatusCode} {s.Html}");
        Assert.EndsWith(to, WebUtility.UrlDecode(s.Location));
    }

    [Fact]
    public void Homepage_counts_the_customers_orders_invoices_outstanding_and_unsaved_orders()
    {
        // Opening the outstanding page first makes lbloutstand count the bills only after that
        // page has changed them.
        using (var other = new Site("101~C~1"))
            other.Get(Outstand); // drops the cancelled sale's bill
        using var s = new Site("101~C~1");
        s.Get("Homepage.aspx");
        // The week count adds to today's three orders the orders from one and two days ago, when
        // they fall in the same Sunday-based week. On a Tuesday, day = 2, so week = 3 + 1 + 1 = 5;
        // on a Sunday it stays 3.
        int day = (int)DateTime.Today.DayOfWeek, week = 3 + (day >= 1 ? 1 : 0) + (day >= 2 ? 1 : 0);
        var counts = new[] { "lbltoday", "lblyesterday", "lblThisWeekcount", "lblFrmTocount", "lblInvoice", "lbloutstand", "lblunsaved" }.Select(s.Text);
        Assert.Equal(new[] { "3", "1", week.ToString(), "4", "2", "4300", "1" }, counts);
    }

    [Fact]
    public void Today_shows_the_customers_orders_of_today_with_items_and_status_colours()
    {
        using var s = new Site("101~C~1");
        s.Get(TD);
        Assert.Equal("Today Order Details", s.Text("Label2"));
        // Bill numbers repeat across companies, so bill 1 appears once for each company.
        Assert.Equal(new[] { "1", "4", "1" }, s.Column("lbl_b_Billno"));
        Assert.Equal(new[] { "Calleria Pharma", "Calleria Pharma", "Calleria Surgicals" }, s.Column("lbl_cmp_name"));
        Assert.Contains("<td style=\"color:Orange;\">Pending</td>", s.Html);
        Assert.Contains("<td style=\"color:Red;\">Cancel</td>", s.Html);
        Assert.Contains("<td>Paracip Syrup</td><td>2</td><td>28.5</td><td>57</td>", s.Html);
        Assert.Equal(("Apollo Medicals", "4500.00", "Ravi"), (s.Text("SetCustomerName"), s.Text("lblOutStandingAmt"), s.Text("lblSalesMan")));
    }

    [Fact]
    public void Today_tags_YD_and_TW_pick_yesterdays_and_this_weeks_orders()
    {
        using var s = new Site("101~C~1");
        s.Get("Today.aspx?tag=YD");
        // YD fills both date boxes with yesterday and shows that day's billed order.
        Assert.Equal((Site.Day(-1), Site.Day(-1)), (s.Text("txtFrom"), s.Text("txtTo")));
        Assert.Equal(new[] { "2" }, s.Column("lbl_b_Billno"));
        Assert.Contains("<td style=\"color:Green;\">Billed</td>", s.Html);
        s.Get("Today.aspx?tag=TW");
        int day = (int)DateTime.Today.DayOfWeek;
        Assert.Equal(Site.Day(-day), s.Text("txtFrom"));
        // TW starts on Sunday. On a Monday the expected bills are 1, 1, 2, 4. Both sides are
        // sorted, because the grid's order is not fixed.
        var expected = new[] { "1", "1", "4" }.Concat(day >= 1 ? ["2"] : []).Concat(day >= 2 ? ["3"] : []).Order();
        Assert.Equal(expected, s.Column("lbl_b_Billno").Order());
    }

    [Fact]
    public void Today_FTD_searches_the_orders_between_the_given_dates()
    {
        using var s = new Site("101~C~1");
        s.Get(FTD);
        Assert.Equal(new[] { "1", "4", "1" }, s.Column("lbl_b_Billno"));
        // Searching the previous two days returns bills 2 and 3, and one of them is partly billed.
        s.Click(FTD, "btnCompare", "txtFrom", Site.Day(-2), "txtTo", Site.Day(-1));
        Assert.Equal(new[] { "2", "3" }, s.Column("lbl_b_Billno"));
        Assert.Contains("<td style=\"color:Orange;\">Partial Billed</td>", s.Html);
    }

    [Fact]
    public void Today_with_To_before_From_shows_the_end_date_popup_and_resets_To()
    {
        using var s = new Site("101~C~1");
        s.Get(FTD);
        // An end date before the start date injects the popup script, and the To box is reset to
        // today.
        s.Click(FTD, "btnCompare", "txtFrom", Site.Day(0), "txtTo", Site.Day(-3));
        Assert.Contains("ShowEndDateValidate();", s.Html);
        Assert.Equal(Site.Day(0), s.Text("txtTo"));
    }

    [Fact]
    public void Search_by_column_keeps_the_rows_whose_column_holds_the_text_then_clear_and_refresh()
    {
        using var s = new Site("101~C~1");
        // The second customer's session loads each page just before each search, so the filtered
        // rows must still come from the first customer's data.
        using var other = new Site("103~C~1"); // another customer opens each page in between
        s.Get(TD);
        other.Get(TD);
        // The lowercase search text still matches the company name, so the match ignores case.
        s.Click(TD, "SearchButton", "DropDownList", "cmp_name", "searchText", "surgicals");
        Assert.Equal(new[] { "1" }, s.Column("lbl_b_Billno"));
        Assert.Equal(new[] { "Calleria Surgicals" }, s.Column("lbl_cmp_name"));
        s.Click(TD, "SearchButton", "DropDownList", "orderstatus", "searchText", "Cancel");
        Assert.Equal(new[] { "4" }, s.Column("lbl_b_Billno"));
        // Clear empties the search box and puts the dropdown back on its placeholder option.
        // Refresh then redirects to the same page.
        s.Click(TD, "ButtonClear");
        Assert.True(string.IsNullOrWhiteSpace(s.Text("searchText")));
        Assert.Contains("<option selected=\"selected\" value=\"Please select...\">", s.Html);
        s.Click(TD, "btnRefresh");
        AssertRedirect(s, TD);

        s.Get(Invoices);
        other.Get(Invoices);
        s.Click(Invoices, "SearchButton", "DropDownList", "sid_ordertype", "searchText", "direct");
        Assert.Equal(new[] { "2" }, s.Column("lblId"));
        s.Get(Outstand);
        other.Get(Outstand);
        // The search keeps the single outstanding row whose voucher number holds the text.
        s.Click(Outstand, "SearchButton", "DropDownList", "osd_voucherno", "searchText", "S-12");
        Assert.Equal("S-12", Assert.Single(Rows(s)).Split('|')[1]);
    }

    [Fact]
    public void Today_reorder_sets_the_cart_and_order_status_cookies_and_goes_to_the_order_page()
    {
        using var s = new Site("101~C~1");
        s.Get(TD);
        // In the grid's control naming, ctl02 is the first data row. Reordering it puts its one
        // item into the cart cookie and redirects to the order page.
        s.Click(TD, "ctl02$btnSelect");
        AssertRedirect(s, "OrderPage.aspx");
        Assert.Equal("[{\"C\":\"1001\",\"Q\":\"20\"}]", s.Cookie("WOCart"));
        Assert.Equal("0~0~none~", s.Cookie("WOPlacedOrderStatus"));
    }

    [Fact]
    public void A_rep_sees_the_prompt_until_he_gives_a_customer_code()
    {
        using var rep = new Site("1~R~1");
        // A rep with no customer code in the form sees no orders. Pressing View without a code
        // gives the refresh prompt, while the RC rep on the unsaved page keeps the first prompt.
        rep.Get(TD);
        Assert.Equal("Please select the customer name.", rep.Text("lblErrorMsg"));
        Assert.Empty(rep.Column("lbl_b_Billno"));
        rep.Click(TD, "btnViewData");
        Assert.Equal("Please refresh & select the customer name.", rep.Text("lblErrorMsg"));

        using var limited = new Site("2~RC~1");
        limited.Get(Unsaved);
        Assert.Equal("Please select the customer name.", limited.Text("lblErrorMsg"));
        limited.Click(Unsaved, "btnViewData");
        Assert.Equal("Please select the customer name.", limited.Text("lblErrorMsg"));
        Assert.Empty(Rows(limited));
    }

    [Fact]
    public void A_rep_sees_the_orders_outstanding_and_unsaved_orders_of_the_customer_he_gives()
    {
        using var rep = new Site("1~R~1");
        rep.Get(TD);
        // With code 101 entered, the rep sees that customer's three orders, name and salesman,
        // plus a bill count of 2.
        rep.Click(TD, "btnViewData", "txtCustomerCode", "101");
        Assert.Equal(new[] { "1", "4", "1" }, rep.Column("lbl_b_Billno"));
        Assert.Equal(("Apollo Medicals", "Ravi", "2"), (rep.Text("SetCustomerName"), rep.Text("lblSalesMan"), rep.Text("lblBillCount")));
        // ctl04 is the third data row, the second company's bill 1. The redirect carries the
        // customer code, and the cart holds that bill's one item.
        rep.Click(TD, "ctl04$btnSelect");
        AssertRedirect(rep, "OrderPage.aspx?CustomerName=&CustomerCode=101");
        Assert.Equal("[{\"C\":\"1002\",\"Q\":\"2\"}]", rep.Cookie("WOCart"));
        rep.Get(TD);
        rep.Click(TD, "btnViewData", "txtCustomerCode", "101");
        // ImageButton3 redirects back to the same page.
        rep.Click(TD, "ImageButton3");
        AssertRedirect(rep, TD);

        rep.Get(Outstand);
        rep.Click(Outstand, "btnViewData", "txtCustomerCode", "102");
        Assert.Equal("1|S-14", string.Join("|", Assert.Single(Rows(rep)).Split('|')[..2]));
        Assert.Equal(("Balaji Stores", "Kumar"), (rep.Text("SetCustomerName"), rep.Text("lblSalesMan")));
        rep.Click(Outstand, "ImageButton3");
        AssertRedirect(rep, Outstand);

        // The RC rep finds no orders for customer 102 and gets the not-found script. The unsaved
        // page still lists that customer's saved order.
        using var limited = new Site("2~RC~1");
        limited.Get(TD);
        limited.Click(TD, "btnViewData", "txtCustomerCode", "102");
        Assert.Empty(limited.Column("lbl_b_Billno"));
        Assert.Contains("ShowLoading(' Records not Found.');", limited.Html);
        limited.Get(Unsaved);
        limited.Click(Unsaved, "btnViewData", "txtCustomerCode", "102");
        Assert.Equal("2|" + Site.Day(0) + "|Calleria Surgicals|Saved|", Assert.Single(Rows(limited)));
        Assert.Equal("Balaji Stores", limited.Text("SetCustomerName"));
    }

    [Fact]
    public void InvoiceBill_lists_the_invoices_of_the_dates_with_their_items_and_billed_order_items()
    {
        using var s = new Site("101~C~1");
        s.Get(Invoices);
        Assert.Equal(new[] { "1", "2" }, s.Column("lblId"));
        Assert.Equal("Apollo Medicals", s.Text("lblCustName"));
        Assert.Contains("<td>Amoxicillin 250</td><td>6</td><td>4.25</td><td>25.5</td>", s.Html);
        Assert.Contains("<td>Paracetamol 500</td><td>10x10</td><td>10</td><td>10</td>", s.Html);
        Assert.Equal(new[] { "Your Order Details" }, s.Column("lblOrderHeading"));
        // Widening the date range to two days back adds invoice 3 to the two invoices of the
        // default range.
        s.Click(Invoices, "btnCompare", "txtFrom", Site.Day(-2), "txtTo", Site.Day(0));
        Assert.Equal(new[] { "1", "2", "3" }, s.Column("lblId").Order());
        Assert.Empty(Site.Query("select 1 from sales_invoice_detail where sid_seqno=4"));
    }

    [Fact]
    public void InvoiceBill_exports_the_chosen_invoice_as_its_stored_file_or_as_csv()
    {
        using var s = new Site("101~C~1");
        s.Get(Invoices);
        // Export sends the stored binary of invoice 1 unchanged as a PDF. The file name is INV1-
        // followed by today's date.
        s.Click(Invoices, "btnexport", "ddlExportIDList", "112026_2027");
        var name = $"INV1-{DateTime.Today:ddMMyyyy}";
        Assert.Equal("application/pdf", s.Last.Content.Headers.ContentType.MediaType);
        Assert.Equal(name + ".pdf", s.Last.Content.Headers.ContentDisposition.FileName);
        Assert.Equal((byte[])Site.Query("select sid_binary from sales_invoice_detail where sid_seqno=1")[0][0], s.Last.Content.ReadAsByteArrayAsync().Result);
        s.Get(Invoices);
        // The page has to be reloaded before the CSV post. The carriage returns are stripped, so
        // only the header and the two item lines are compared.
        s.Click(Invoices, "btnCSV", "ddlExportIDList", "112026_2027");
        Assert.Equal(("attachment", name + ".csv"), (s.Last.Content.Headers.ContentDisposition.DispositionType, s.Last.Content.Headers.ContentDisposition.FileName));
        Assert.Equal("Product,Qty,Rate,Amount\nParacetamol 500, 10, 1.5, 15\nAmoxicillin 250, 6, 4.25, 25.5", s.Html.Replace("\r", ""));
    }

    [Fact]
    public void Outstand_lists_the_customers_open_bills_without_cancelled_sales()
    {
        using var s = new Site("101~C~1");
        s.Get(Outstand);
        var today = DateTime.Today;
        Assert.Equal(new[]
        {
            $"1|S-11|{today.AddDays(-40):dd/MM/yyyy}|40|Sales|3000.00|3000.00|{today.AddDays(-10):dd/MM/yyyy}|Calleria Pharma|",
            $"2|S-12|{today.AddDays(-20):dd/MM/yyyy}|20|Sales|2000.00|1500.00|{today.AddDays(10):dd/MM/yyyy}|Calleria Pharma|",
        }, Rows(s));
        // Loading the page deletes the cancelled sale's bill from outstanding_detail.
        Assert.Empty(Site.Query("select 1 from outstanding_detail where osd_voucherno='S-4'"));
    }

    [Fact]
    public void Outstand_shows_zero_and_negative_balances_as_WOShowpenBills_and_WONegativeValues_say()
    {
        using var s = new Site("101~C~1");
        using (Site.Config("WONegativeValues", "1"))
        {
            s.Get(Outstand);
            // With negative values allowed, the OB-1 bill appears in front of the two open bills.
            Assert.Equal(new[] { "OB-1", "S-11", "S-12" }, Rows(s).Select(r => r.Split('|')[1]));
            // Setting WOShowpenBills to 0 also lists S-13, whose balance is 0. The page loaded
            // inside this scope is the one checked after it.
            using (Site.Config("WOShowpenBills", "0"))
                s.Get(Outstand);
            Assert.Equal(new[] { "OB-1", "S-11", "S-12", "S-13" }, Rows(s).Select(r => r.Split('|')[1]));
        }
    }

    [Fact]
    public void Outstand_edit_opens_a_bill_of_today_with_its_fields_locked()
    {
        using var s = new Site("101~C~1");
        // Moving row 2's voucher date to today makes it the only bill with an Edit button, and
        // that bill is S-12.
        using (Site.Set("outstanding_detail", "osd_voucherdate", "rowno", 2, DateTime.Today.ToString("yyyy-MM-dd")))
        {
            s.Get(Outstand);
            Assert.Single(Regex.Matches(s.Html, "name=\"GridView1\\$ctl\\d+\\$btn_Edit\""));
            s.Click(Outstand, "btn_Edit");
        }
        var box = Regex.Match(s.Html, "<input[^>]*txt_billno[^>]*>").Value;
        // The edit form shows the bill number in a disabled box, and the action button reads
        // Update.
        Assert.Equal(("S-12", "disabled"), (Site.Attr(box, "value"), Site.Attr(box, "disabled")));
        Assert.Contains("value=\"Update\"", s.Html);

        using var rep = new Site("1~R~1");
        // A rep can also edit a customer's bill from today, here after choosing customer 102.
        using (Site.Set("outstanding_detail", "osd_voucherdate", "osd_voucherno", "S-14", DateTime.Today.ToString("yyyy-MM-dd")))
        {
            rep.Get(Outstand);
            rep.Click(Outstand, "btnViewData", "txtCustomerCode", "102");
            rep.Click(Outstand, "btn_Edit");
        }
        Assert.Equal("S-14", Site.Attr(Regex.Match(rep.Html, "<input[^>]*txt_billno[^>]*>").Value, "value"));
    }

    [Fact]
    public void Without_a_sign_in_the_pages_send_the_visitor_to_the_login_page()
    {
        using var s = new Site();
        foreach (var page in new[] { TD, Outstand, Unsaved })
        {
            // Each protected page answers with a 302 that points at the login page.
            s.Get(page);
            Assert.Equal(HttpStatusCode.Found, s.Last.StatusCode);
            Assert.StartsWith("/login.aspx", s.Location);
        }
    }

    [Fact]
    public void Unsaved_lists_the_customers_unsaved_orders_and_reorders_one()
    {
        using var s = new Site("101~C~1");
        s.Get(Unsaved);
        // Customer 101's single unsaved order is listed as saved. Reordering it fills the cart and
        // sets a status cookie that differs from the Today reorder.
        Assert.Equal("5|" + Site.Day(0) + "|Calleria Pharma|Saved|", Assert.Single(Rows(s)));
        s.Click(Unsaved, "btnSelect");
        AssertRedirect(s, "OrderPage.aspx");
        Assert.Equal("[{\"C\":\"1003\",\"Q\":\"2\"}]", s.Cookie("WOCart"));
        Assert.Equal("5~0~failed~", s.Cookie("WOPlacedOrderStatus"));
    }

    [Fact]
    public void Unsaved_without_orders_shows_the_popup()
    {
        using var s = new Site("103~C~1");
        // A customer with no unsaved orders gets the popup script and no select buttons.
        s.Get(Unsaved);
        Assert.Contains("ShowPopupValidation();", s.Html);
        Assert.DoesNotContain("btnSelect", s.Html);
    }

    [Fact]
    public void Maintenance_sends_every_page_to_Maintenance_aspx()
    {
        using var s = new Site("101~C~1");
        // While the ini flag is set, every page listed here redirects to the maintenance page.
        using (Site.Ini("Maintenance", "1"))
            foreach (var page in new[] { "Homepage.aspx", TD, Invoices, Outstand, Unsaved })
            {
                s.Get(page);
                AssertRedirect(s, "Maintenance.aspx");
            }
    }
}
