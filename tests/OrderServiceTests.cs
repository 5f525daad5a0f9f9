/*
 * Drives the sales reps' REST service through Site.Json, which takes a path after
 * "OrderService.svc/" and an optional JSON body and returns the parsed reply. The read tests check
 * the customer, product, company, outstanding and configuration lists against fixed rows, often
 * with a timestamp or rep in the path. The write tests post orders and receipts built by the
 * helpers below, read the saved rows back with Site.Query, and delete their own rows in finally
 * blocks so that other tests see unchanged data. The last tests check the service-pack call and
 * how a failing SQL statement is answered and logged.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

namespace WebOrder.Tests;

/// <summary>OrderService.svc, the sales reps' mobile app's REST service.</summary>
public class OrderServiceTests
{
    const string Svc = "OrderService.svc/";
    readonly Site site = new();

    /// <summary>
    /// Casts the named field of each array element to int, keeping the reply's order. That lets a
    /// whole list be compared against an expected array of codes.
    /// </summary>
    static int[] Ints(JsonNode list, string field) => list.AsArray().Select(x => (int)x[field]).ToArray();

    [Fact]
    public void GetUserDetails_returns_the_reps_record()
    {
        var u = Assert.Single(site.Json(Svc + "GetUserDetails/1").AsArray());
        Assert.Equal(1, (int)u["Uid"]);
        Assert.Equal("ravi", (string)u["Name"]);
        Assert.Equal("ravi123", (string)u["Password"]);
        Assert.Equal("15/08/1985", (string)u["birthday"]);
        Assert.Equal(5, (double)u["AllowRatelessPre"]);
        Assert.Equal("Ravi", (string)u["RepName"]);
    }

    [Fact]
    public void GetCustomerDetails_returns_customers_changed_after_the_timestamp()
    {
        // The path carries a timestamp of 150 and login 1. Only customers changed after 150 come
        // back, so 101 is left out, and list[0] has a timestamp of 200. An inactive customer still
        // comes back, with a CStatus of 0.
        var list = site.Json(Svc + "GetCustomerDetails/150/1");
        Assert.Equal(new[] { 102, 103, 104 }, Ints(list, "Cus_Code"));
        var c = list[0];
        Assert.Equal("Balaji Stores", (string)c["Cus_Name"]);
        Assert.Equal(1200, (double)c["Outstanding"]);
        Assert.Equal(200, (int)c["Custimestamp"]);
        Assert.Equal(0, (int)list[2]["CStatus"]);
    }

    [Fact]
    public void A_rep_with_rep_mapcustonly_gets_only_his_own_customers_and_outstanding()
    {
        // Rep 2 gets customers 102 and 103 but outstanding only for 102. Rep 1 has no such
        // restriction, so it sees all four customers, including 101's outstanding.
        Assert.Equal(new[] { 102, 103 }, Ints(site.Json(Svc + "GetCustomerDetails/0/2"), "Cus_Code"));
        Assert.Equal(new[] { 102 }, Ints(site.Json(Svc + "GetOutstandingSummary/0/2/0"), "Os_Code"));
        Assert.Equal(new[] { 101, 102, 103, 104 }, Ints(site.Json(Svc + "GetCustomerDetails/0/1"), "Cus_Code"));
        Assert.Contains(101, Ints(site.Json(Svc + "GetOutstandingSummary/0/1/0"), "Os_Code"));
    }

    [Fact]
    public void GetProductDetails_returns_products_changed_after_the_timestamp()
    {
        // With a timestamp of 1000, products 1002 to 1004 come back. The last of them is inactive
        // and shows a PStatus of 0.
        var list = site.Json(Svc + "GetProductDetails/1000");
        Assert.Equal(new[] { 1002, 1003, 1004 }, Ints(list, "Prod_Code"));
        var p = list[0];
        Assert.Equal("Paracip Syrup", (string)p["Prod_Name"]);
        Assert.Equal(28.5, (double)p["Prod_Recent_SalRate"]);
        Assert.Equal(35, (double)p["Prod_Recent_MRP"]);
        Assert.Equal(120, (double)p["stock"]);
        Assert.Equal(2, (int)p["prodcompanyid"]);
        Assert.Equal(0, (int)list[2]["PStatus"]);
    }

    [Fact]
    public void GetProductDetails_sends_at_most_DataSyncMaxRows()
    {
        // A limit of 2 cuts the four products down to the first two codes. An empty value and a
        // null value both leave all four products in the reply.
        using (Site.Ini("DataSyncMaxRows", "2"))
            Assert.Equal(new[] { 1001, 1002 }, Ints(site.Json(Svc + "GetProductDetails/0"), "Prod_Code"));
        using (Site.Ini("DataSyncMaxRows", ""))
            Assert.Equal(4, site.Json(Svc + "GetProductDetails/0").AsArray().Count);
        using (Site.Ini("DataSyncMaxRows", null))
            Assert.Equal(4, site.Json(Svc + "GetProductDetails/0").AsArray().Count);
    }

    [Fact]
    public void The_configured_companies_rule_companies_and_products()
    {
        // With both keys set to 2, only company 2 is listed and it is marked as the default.
        // Products are limited to those of that company, 1002 and 1003.
        using (Site.Config("WOCompanyid", "2"))
        using (Site.Config("WODefaultCompany", "2"))
        {
            var c = Assert.Single(site.Json(Svc + "GetCompanyDetails/").AsArray());
            Assert.Equal(2, (int)c["Compid"]);
            Assert.Equal(1, (int)c["CompDefault"]);
            Assert.Equal(new[] { 1002, 1003 }, Ints(site.Json(Svc + "GetProductDetails/0"), "Prod_Code"));
        }
    }

    /// <summary>
    /// Each tuple becomes one order line. Customer 103, user 2, MRP, remark and visit type are
    /// fixed. From the Saved row, the remark is stored as soh_remarks and the visit type as
    /// soh_drname.
    /// </summary>
    static string Order(params (int bill, int company, int product, double qty, double rate)[] lines) =>
        JsonSerializer.Serialize(new
        {
            ListOrderContract = lines.Select(l => new
            {
                BillNo = l.bill, CustomerCode = 103, UserId = 2, prodcompanyid = l.company, ProductCode = l.product,
                OrderCount = l.qty, ProductSaleRate = l.rate, ProductMRP = 9.5, OrderRemark = "Urgent", Visittype = "Phone"
            })
        });

    static void DeleteOrdersOf103()
    {
        // Details are deleted first, because finding them needs the matching header on seqno,
        // company and year. If the headers went first, those detail rows would stay behind.
        Site.Exec("delete from salesorder_detail where exists (select 1 from salesorder_header where soh_customercode=103 and soh_seqno=sod_seqno and soh_companyid=sod_companyid and soh_tranyear=sod_tranyear)");
        Site.Exec("delete from salesorder_header where soh_customercode=103");
    }

    /// <summary>
    /// Returns one row per saved header for customer 103, ordered by company and seqno. Column 8
    /// counts its detail rows and column 9 joins each detail as
    /// product:qty:amount:baseunit:taxcode, separated by spaces.
    /// </summary>
    const string Saved = "select soh_companyid, soh_billno, soh_billamount, soh_billmode, soh_remarks, soh_drname, soh_usercode, soh_generatedby, count(*), group_concat(sod_product_code || ':' || sod_qty || ':' || sod_amount || ':' || sod_baseunit || ':' || sod_taxcode, ' ') from salesorder_header join salesorder_detail on sod_seqno=soh_seqno and sod_companyid=soh_companyid and sod_tranyear=soh_tranyear where soh_customercode=103 group by soh_companyid, soh_seqno order by soh_companyid, soh_seqno";

    [Fact]
    public void PlaceOrder_saves_an_order_that_then_shows_on_Today()
    {
        DeleteOrdersOf103();
        try
        {
            // An empty string reply means the order was accepted. The bill amount is 4 × 1.5 + 2 ×
            // 4.25 = 6 + 8.5 = 14.5. The stored bill number is 6, not the 7 that was sent, so the
            // service assigns it.
            Assert.Equal("", (string)site.Json(Svc + "PlaceOrder", Order((7, 1, 1001, 4, 1.5), (7, 1, 1003, 2, 4.25))));
            var h = Assert.Single(Site.Query(Saved));
            Assert.Equal(new object[] { 1L, 6L, 14.5, 0L, "Urgent", "Phone", 2L, "R", 2L, "1001:4.0:6.0:10:12 1003:2.0:8.5:10:5" }, h);
            // The customer's own portal session must then list the new order on the Today page
            // with a Pending status.
            using var customer = new Site("103~C~1");
            customer.Get("Today.aspx?tag=TD");
            Assert.Equal(new[] { "6" }, customer.Column("lbl_b_Billno"));
            Assert.Contains("<td>Amoxicillin 250</td><td>2</td>", customer.Html);
            Assert.Contains(">Pending</td>", customer.Html);
        }
        finally { DeleteOrdersOf103(); }
    }

    [Fact]
    public void PlaceOrder_saves_one_order_per_bill_number_and_company()
    {
        DeleteOrdersOf103();
        try
        {
            // Lines are grouped by company and bill number, giving three headers. Company 1 bill 1
            // holds 2 × 1.5 + 4 × 4.25 = 3 + 17 = 20, company 1 bill 2 holds 10 × 1.5 = 15, and
            // company 2 holds 28.5. As before, the saved bill numbers are assigned by the service.
            site.Json(Svc + "PlaceOrder", Order((1, 1, 1001, 2, 1.5), (1, 2, 1002, 1, 28.5), (1, 1, 1003, 4, 4.25), (2, 1, 1001, 10, 1.5)));
            var orders = Site.Query(Saved).Select(r => $"{r[0]}/{r[1]}: {r[2]} {r[9]}");
            Assert.Equal(new[] { "1/6: 20 1001:2.0:3.0:10:12 1003:4.0:17.0:10:5", "1/7: 15 1001:10.0:15.0:10:12", "2/3: 28.5 1002:1.0:28.5:1:12" }, orders);
        }
        finally { DeleteOrdersOf103(); }
    }

    /// <summary>
    /// MRRNo is 70 plus the index, so it orders the saved rows through mr_refno. A bank name is
    /// sent only for type 2; other types send a placeholder.
    /// </summary>
    static string Receipts(params (int type, string chqNo, string chqDate)[] rs) =>
        JsonSerializer.Serialize(new
        {
            ListReceipt = rs.Select((r, i) => new
            {
                MRRNo = 70 + i, MRcompanyid = 1, MRCustCode = 102, UserId = 2, MRamount = 250.5, MRType = r.type,
                MRChqno = r.chqNo, MRChqDt = r.chqDate, MRBankName = r.type == 2 ? "SBI" : "x", MRRemark = "receipt test"
            })
        });

    /// <summary>
    /// Filters on the shared remark, so the finally blocks delete only the rows these tests wrote.
    /// The cheque date is cut to its first ten characters.
    /// </summary>
    static List<object[]> SavedReceipts() => Site.Query("select mr_type, mr_amount, mr_cus_code, mr_userid, mr_refno, mr_orderno, mr_chqno, substr(mr_chqdate,1,10), mr_bankname, date(mr_billdate) from money_receipt where mr_remarks='receipt test' order by mr_refno");

    [Fact]
    public void PlaceReceipt_saves_a_cash_receipt()
    {
        try
        {
            Assert.Equal("", (string)site.Json(Svc + "PlaceReceipt", Receipts((1, "99", "01.01.25"))));
            var today = DateTime.Today.ToString("yyyy-MM-dd");
            // For type 1, the cheque number and bank name that were sent are stored empty, and
            // both the cheque date and the bill date are today.
            Assert.Equal(new object[] { 1L, 250.5, 102L, 2L, "70", "MB", "", today, "", today }, Assert.Single(SavedReceipts()));
        }
        finally { Site.Exec("delete from money_receipt where mr_remarks='receipt test'"); }
    }

    [Fact]
    public void PlaceReceipt_reads_cheque_dates_of_two_or_four_digit_years_else_takes_today()
    {
        try
        {
            // Day.month.two-digit-year and day.month.four-digit-year strings are parsed into the
            // stored date. A year-first string is not parsed, and today is stored instead.
            site.Json(Svc + "PlaceReceipt", Receipts((2, "C1", "05.03.25"), (2, "C2", "06.03.2025"), (2, "C3", "2025-03-07")));
            var cheques = SavedReceipts().Select(r => $"{r[0]} {r[6]} {r[7]} {r[8]}");
            Assert.Equal(new[] { "2 C1 2025-03-05 SBI", "2 C2 2025-03-06 SBI", $"2 C3 {DateTime.Today:yyyy-MM-dd} SBI" }, cheques);
        }
        finally { Site.Exec("delete from money_receipt where mr_remarks='receipt test'"); }
    }

    [Fact]
    public void GetCompanyDetails_marks_the_default_company()
    {
        var list = site.Json(Svc + "GetCompanyDetails/");
        Assert.Equal(new[] { 1, 2 }, Ints(list, "Compid"));
        Assert.Equal(new[] { 1, 0 }, Ints(list, "CompDefault"));
        Assert.Equal("Calleria Surgicals", (string)list[1]["CompName"]);
        Assert.Equal("4 Mount Road, Chennai", (string)list[0]["CompAddress"]);
    }

    [Fact]
    public void GetOutstandingSummary_gives_the_balance_per_customer_and_company()
    {
        var s = Assert.Single(site.Json(Svc + "GetOutstandingSummary/0/1/102").AsArray());
        // Filtering by customer 102 leaves a single summary row, for company 2, with its balance
        // and timestamp.
        Assert.Equal((102, 2, 1200.0, 705), ((int)s["Os_Code"], (int)s["Os_CompanyCode"], (double)s["Outstanding"], (int)s["osdTS"]));
    }

    [Fact]
    public void GetOutstandingDetail_lists_the_customers_bills()
    {
        // Customer 101 has a single bill for company 2. Its dates are relative to today and
        // formatted as dd-MM-yyyy, and its age of 15 matches a bill date 15 days back.
        var b = Assert.Single(site.Json(Svc + "GetOutstandingDetail/101/2").AsArray());
        Assert.Equal("S-13", (string)b["VoucherNo"]);
        Assert.Equal(15, (int)b["Age"]);
        Assert.Equal((500.0, 0.0), ((double)b["BillAmount"], (double)b["BalanceAmount"]));
        Assert.Equal("Sales", (string)b["Vouchertype"]);
        Assert.Equal(DateTime.Today.AddDays(-15).ToString("dd-MM-yyyy"), (string)b["BillDate"]);
        Assert.Equal(DateTime.Today.AddDays(15).ToString("dd-MM-yyyy"), (string)b["DueDate"]);
    }

    [Fact]
    public void GetConfigurationData_returns_WOSalesManGPS_when_changed_after_the_timestamp()
    {
        // A timestamp of 0 returns the one configuration row, while 500 returns none.
        var c = Assert.Single(site.Json(Svc + "GetConfigurationData/0").AsArray());
        Assert.Equal(("WOSalesManGPS", "1"), ((string)c["Config_Key"], (string)c["Config_Value"]));
        Assert.Empty(site.Json(Svc + "GetConfigurationData/500").AsArray());
    }

    [Fact]
    public void WOServicePackApply_downloads_and_runs_the_service_pack()
    {
        var log = Path.Combine(Site.Root, "WOServicePack.log");
        // Keeps the log's lines from before the call, so the finally block can put them back, or
        // delete the file if it did not exist.
        var before = File.Exists(log) ? File.ReadAllLines(log) : null;
        try
        {
            var r = site.Json(Svc + "WOServicePackApply", "{\"Version\":\"2.1.0\"}");
            Assert.False((bool)r["Error"], (string)r["ErrorMessage"]);
            Assert.Equal("2.1.0", (string)r["Version"]);
            var lines = File.ReadAllLines(log);
            // A successful apply appends exactly one line to the log.
            Assert.Equal((before?.Length ?? 0) + 1, lines.Length);
            Assert.EndsWith("service pack applied", lines.Last());
        }
        finally
        {
            if (before == null) File.Delete(log); else File.WriteAllLines(log, before);
        }
    }

    [Fact]
    public void WOServicePackApply_without_a_version_answers_the_error()
    {
        // A version made of a single blank counts as empty and is answered as an error.
        var r = site.Json(Svc + "WOServicePackApply", "{\"Version\":\" \"}");
        Assert.True((bool)r["Error"]);
        Assert.Equal("Download version is empty.", (string)r["ErrorMessage"]);
    }

    [Fact]
    public void A_failing_statement_is_answered_as_a_fault_and_logged_with_its_type_and_message()
    {
        // The log offset is taken before the call, so only the entry written by this request is
        // read.
        var log = Path.Combine(Site.Root, "web", "Log", "ErrorLog.txt");
        var before = File.Exists(log) ? new FileInfo(log).Length : 0;
        // The malformed company list breaks the SQL statement, and the call answers with status
        // 500.
        using (Site.Config("WOCompanyid", "1,)"))
            site.Get(Svc + "GetCompanyDetails/");
        Assert.Equal(500, (int)site.Last.StatusCode);
        // The file is opened with FileShare.ReadWrite, so it can be read while another handle
        // still has it open for writing.
        using var f = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        f.Seek(before, SeekOrigin.Begin);
        var entry = new StreamReader(f).ReadToEnd();
        Assert.Contains("Exception Type: System.Data.SqlClient.SqlException", entry);
        Assert.Contains("syntax error", entry);
        Thread.Sleep(1000);
        // Once the setting's scope has ended, the same call lists both companies again.
        Assert.Equal(2, site.Json(Svc + "GetCompanyDetails/").AsArray().Count);
    }
}
