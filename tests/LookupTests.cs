/*
 * Checks the autocomplete web service's lookups by calling a method by name with an anonymous
 * object of arguments through Site.Asmx and reading the reply as pipe-separated records with
 * Site.Strings. Each test compares the records against fixed rows for products, customers and
 * customer info. Some tests set config keys inside using scopes to show how the records change.
 */
using Xunit;

namespace WebOrder.Tests;

/// <summary>AutoCompleteService.asmx look-ups.</summary>
public class LookupTests
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own Site.
    /// </summary>
    readonly Site site = new();

    /// <summary>
    /// The prefix is always "Para", so only the user type and customer code vary between calls. The
    /// sixth field of each record is the offer column.
    /// </summary>
    string[] Products(string userType, string customer) =>
        Site.Strings(site.Asmx("GetAutoCompleteData", new { username = "Para", userType, customerCode = customer }));

    [Fact]
    public void HelloWorld_answers_json_and_form_posts()
    {
        // The JSON call returns the bare string. The form-encoded post with an empty body returns
        // it wrapped in an XML string element, which is what the Contains check matches.
        Assert.Equal("Hello World", (string)site.Asmx("HelloWorld", new { }));
        site.Send("AutoCompleteService.asmx/HelloWorld", "", "application/x-www-form-urlencoded");
        Assert.Contains(">Hello World</string>", site.Html);
    }

    [Fact]
    public void GetAutoCompleteData_lists_active_products_starting_with_the_text()
    {
        // Both active products match the prefix. A product without an offer shows "-" in its sixth
        // field, and the last field is 0 while no expiry setting is on.
        Assert.Equal(new[] { "1001|Paracetamol 500|1.5|2|500|10+1|CIPLA|12|1|0", "1002|Paracip Syrup|28.5|35|120|-|CIPLA|12|2|0" },
            Products("C", "101"));
        // A prefix that matches no active product gives an empty list, not a fault.
        Assert.Empty(Site.Strings(site.Asmx("GetAutoCompleteData", new { username = "Zinc", userType = "C", customerCode = "101" })));
    }

    [Fact]
    public void Offers_are_hidden_from_a_customer_without_cus_webshowoffer_only()
    {
        // Customer 102 sees "-" as the offer on every product, while the R user type sees the real
        // offer of the first product for the same customer.
        Assert.All(Products("C", "102"), p => Assert.Equal("-", p.Split('|')[5]));
        Assert.Equal("10+1", Products("R", "102")[0].Split('|')[5]);
    }

    [Fact]
    public void WODontShowSaleRate_zeroes_the_rate_and_WODontAllowdExpiryItem_adds_the_life_period()
    {
        // With both keys set, the third field (the rate) becomes 0. The last field changes from 0
        // to each product's life period, 24 and 18 here. The using scopes keep the keys only
        // around this call.
        using (Site.Config("WODontShowSaleRate", "1"))
        using (Site.Config("WODontAllowdExpiryItem", "1"))
            Assert.Equal(new[] { "1001|Paracetamol 500|0|2|500|10+1|CIPLA|12|1|24", "1002|Paracip Syrup|0|35|120|-|CIPLA|12|2|18" },
                Products("C", "101"));
    }

    [Fact]
    public void GetCustomerData_lists_active_customers_starting_with_the_text()
    {
        // An empty prefix matches every customer. The codes are sorted before the comparison, so
        // the row order of the reply doesn't matter.
        var all = Site.Strings(site.Asmx("GetCustomerData", new { username = "", custype = "R", loginid = "1" }));
        Assert.Equal(new[] { "101", "102", "103" }, all.Select(c => c.Split('|')[0]).Order());
        Assert.Equal(new[] { "101|Apollo Medicals|9840012345|Ravi|Anna Nagar|4500" },
            Site.Strings(site.Asmx("GetCustomerData", new { username = "Apo", custype = "R", loginid = "1" })));
    }

    [Fact]
    public void GetCustomerData_gives_a_limited_rep_only_his_own_customers()
    {
        // Login 2 with type RC gets only the two customers mapped to it, compared after sorting.
        // Customer 101 is left out.
        var own = Site.Strings(site.Asmx("GetCustomerData", new { username = "", custype = "RC", loginid = "2" }));
        Assert.Equal(new[] { "102|Balaji Stores|9840023456|Kumar|T Nagar|1200", "103|City Pharmacy|9840034567|Kumar|Adyar|0" }, own.Order());
    }

    [Fact]
    public void GetCustData_returns_the_customer_with_that_code()
    {
        Assert.Equal(new[] { "101|Apollo Medicals|4500" }, Site.Strings(site.Asmx("GetCustData", new { username = "101" })));
    }

    [Fact]
    public void GetCustomerInfo_returns_address_limits_outstanding_and_rep()
    {
        // The first field joins the address lines and phone with </br> tags, and the remaining
        // fields are separated by pipes.
        const string apollo = "Anna Nagar</br>Chennai</br>9840012345</br>|9840012345|50000 / 30|4500 / 2|Ravi|N/A";
        Assert.Equal(new[] { apollo }, Site.Strings(site.Asmx("GetCustomerInfo", new { CusID = "101", RepCode = "1" })));
        // An empty RepCode gets the same record as the customer's own rep. The next line shows
        // that a different rep code gets an empty list.
        Assert.Equal(new[] { apollo }, Site.Strings(site.Asmx("GetCustomerInfo", new { CusID = "101", RepCode = "" })));
        Assert.Empty(Site.Strings(site.Asmx("GetCustomerInfo", new { CusID = "101", RepCode = "2" })));
    }
}
