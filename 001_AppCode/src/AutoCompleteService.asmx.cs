/*
 * Answers script-callable lookups from the web order database: product search, customer search by
 * name or code, and one customer's account summary. Each lookup opens its own SqlConnection from
 * the WebOrderConnection section, runs one query or stored procedure, and flattens every row into
 * a pipe-separated string. The client splits these by position, so field order matters. The
 * constructor loads WebCommon settings first, and the product search reads some of them to shape
 * its SQL. The product and account lookups also read the WOCompanyid configuration row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Services;
using System.Data.SqlClient;
using System.Web.Script.Serialization;

[WebService(Namespace = "http://tempuri.org/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
[System.Web.Script.Services.ScriptService]
public class AutoCompleteService : System.Web.Services.WebService
{
    /// <summary>
    /// One data context per service instance, used only to read the WOCompanyid configuration
    /// value.
    /// </summary>
    dbDataContext db = new dbDataContext();
    public AutoCompleteService()
    {
        // Runs at construction, so it comes before every web method on this instance;
        // GetAutoCompleteData then reads WebCommon.WODontShowSaleRate and WODontAllowdExpiryItem.
        WebCommon.setConfigVariable();
    }

    /// <summary>
    /// Returns a constant string and touches no database.
    /// </summary>
    [WebMethod]
    public string HelloWorld()
    {
        return "Hello World";
    }

    /// <summary>
    /// Returns products whose names start with username as ten-field strings: code, name, sale
    /// rate, MRP, qty, offer, manufacturer, tax, company and life period.
    /// </summary>
    [WebMethod]
    public string[] GetAutoCompleteData(string username, string userType, string customerCode)
    {
        List<string> result = new List<string>();
        string companyid = db.configurations.Where(a => a.Conf_name == "WOCompanyid").Select(a => a.conf_value).FirstOrDefault();
        // Offers are shown by default; only a customer user ("C") can turn them off via
        // cus_webshowoffer.
        object cusshowoffer = true;
        try
        {
            // If customerCode is not numeric or the lookup throws, the empty catch keeps
            // cusshowoffer at true. A null scalar also resets it to true.
            if (userType.Equals("C"))
            {
                cusshowoffer = QueryExecuteObject.ExecuteScalar("select cus_webshowoffer from customer_master with(nolock) where cus_code=" + Convert.ToInt64(customerCode));
                if (cusshowoffer == null) cusshowoffer = true;
            }
        }
        catch
        {
        }
        // WODontShowSaleRate of 1 replaces the sale rate with 0. A false offer flag forces '-',
        // otherwise an empty offer becomes '-'. LifePeriod is the expiry age only when
        // WODontAllowdExpiryItem is 1, else '0'. Rows need PStatus not 0, a name starting with the
        // search text, and company 0 or WOCompanyid.
        string query = "Select Prod_Code, Prod_Name, " + (WebCommon.WODontShowSaleRate.Equals(1) ? " 0 as Prod_Recent_SalRate" : "Prod_Recent_SalRate") + " , Prod_Recent_MRP, isnull(Qty,0) as Qty, " + (!Convert.ToBoolean(cusshowoffer) ? "'-'" : " case when Offer='' then '-' else offer end") + " as offer, Prod_MfrShortName, tax,prod_companyid, case when " + WebCommon.WODontAllowdExpiryItem + "=1 then cast(prod_expiry_age as varchar) else '0' end as LifePeriod, prod_expiry_age from QryGetWebProduct where PStatus<>0  and Prod_Name LIKE ''+ @SearchText+'%' and prod_companyid in (0," + companyid + ") Order by prod_name";
        using (SqlConnection conn = new SqlConnection(WebConfigINI.DatabaseConnetion(WebConfigINI.SectionName.WebOrderConnection)))
        {
            using (SqlCommand cmd = new SqlCommand(query, conn))
            {
                conn.Open();
                // The search text goes in as a parameter, so "PAR" matches names beginning with
                // PAR.
                cmd.Parameters.AddWithValue("@SearchText", username);
                SqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    // Rate and MRP use Math.Round's default to-even rule, so a rate of 12.345
                    // becomes 12.34. Qty is converted to a whole number.
                    result.Add(string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}",
                    reader["Prod_Code"], reader["Prod_Name"], Math.Round(Convert.ToDecimal(reader["Prod_Recent_SalRate"]), 2).ToString(), Math.Round(Convert.ToDecimal(reader["Prod_Recent_MRP"]), 2).ToString(), Convert.ToInt32(reader["Qty"]).ToString(), reader["Offer"], reader["Prod_MfrShortName"], reader["tax"], reader["prod_companyid"], reader["LifePeriod"])
                    );
                }
                // Returning inside both using blocks still disposes the command and connection.
                return result.ToArray();
            }
        }
    }

    /// <summary>
    /// Matches active customers by name prefix; the inner join with rep_master drops any customer
    /// without a matching rep.
    /// </summary>
    [WebMethod]
    public string[] GetCustomerData(string username, string custype = "", string loginid = "")
    {
        List<string> result = new List<string>();
        String wherecond = "";
        // Type "RC" limits results to customers whose rep code equals loginid; other types get no
        // rep filter.
        if (custype == "RC")
        {
            wherecond = " and Cus_RepCode=@LoginId";
        }
        using (SqlConnection conn = new SqlConnection(WebConfigINI.DatabaseConnetion(WebConfigINI.SectionName.WebOrderConnection)))
        {
            using (SqlCommand cmd = new SqlCommand("Select Cus_Code, Cus_Name,Cus_Mobile,Cus_outstand_amount,Cus_RepCode,Rep_name,Cus_Address from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where cus_activemode = 1 And Cus_Name LIKE ''+@SearchText+'%'" + wherecond, conn))
            {
                conn.Open();
                cmd.Parameters.AddWithValue("@SearchText", username);
                // @LoginId is added only when the filter text uses it, keeping the SQL and
                // parameters in step; a null loginid becomes an empty string.
                if (custype == "RC") cmd.Parameters.AddWithValue("@LoginId", loginid ?? "");
                SqlDataReader reader = cmd.ExecuteReader();
                
                while (reader.Read())
                {
                    // Output order is code, name, mobile, rep name, address, outstanding, which
                    // differs from the SELECT column order.
                    result.Add(string.Format("{0}|{1}|{2}|{3}|{4}|{5}",
                    reader["Cus_Code"], reader["Cus_Name"], reader["Cus_Mobile"], reader["Rep_name"], reader["Cus_Address"], reader["Cus_outstand_amount"])
                    );
                }
                return result.ToArray();
            }
        }
    }


    /// <summary>
    /// Looks up customers by exact code and returns code, name and outstanding per row; the rep
    /// join still applies.
    /// </summary>
    [WebMethod]
    public string[] GetCustData(string username)
    {
        List<string> result = new List<string>();
        using (SqlConnection conn = new SqlConnection(WebConfigINI.DatabaseConnetion(WebConfigINI.SectionName.WebOrderConnection)))
        {
            // Wrapping the parameter in empty strings leaves its value unchanged, so this is an
            // exact match on Cus_Code.
            using (SqlCommand cmd = new SqlCommand("Select Cus_Code, Cus_Name, Cus_Mobile,Cus_outstand_amount,Cus_RepCode from Customer_Master inner join rep_master R on R.rep_code=Cus_repcode where Cus_Code = ''+@SearchText+''", conn))
            {
                conn.Open();
                cmd.Parameters.AddWithValue("@SearchText", username);
                SqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    result.Add(string.Format("{0}|{1}|{2}",
                    reader["Cus_Code"], reader["Cus_Name"], reader["Cus_outstand_amount"]));
                }
                return result.ToArray();
            }
        }
    }

    /// <summary>
    /// Returns one six-field summary per row of getCustomerMasterData_WO for the given customer and
    /// rep.
    /// </summary>
    [WebMethod]
    public string[] GetCustomerInfo(string CusID, string RepCode)
    {
        // A null or blank RepCode becomes "0" before Convert.ToInt32. A non-numeric CusID or
        // RepCode throws.
        if (RepCode == null) RepCode = "0";
        if (RepCode.Trim().Equals("")) RepCode = "0";

        List<string> result = new List<string>();
        string companyid = db.configurations.Where(a => a.Conf_name == "WOCompanyid").Select(a => a.conf_value).FirstOrDefault();
        using (SqlConnection thisConnection = new SqlConnection(WebConfigINI.DatabaseConnetion(WebConfigINI.SectionName.WebOrderConnection)))
        {
            string Outstanding = "", Outstanding_billcount = "";
            SqlCommand thisCommand = new SqlCommand("getCustomerMasterData_WO", thisConnection) { CommandType = System.Data.CommandType.StoredProcedure };
            thisCommand.Parameters.Add(new System.Data.SqlClient.SqlParameter("@CustId", Convert.ToInt32(CusID)));
            thisCommand.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Companyid", companyid));
            thisCommand.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RepCode", Convert.ToInt32(RepCode)));
            // The timestamp is always passed as 0.
            thisCommand.Parameters.Add(new System.Data.SqlClient.SqlParameter("@custtimestamp", Convert.ToInt64("0")));

            if (thisConnection.State != System.Data.ConnectionState.Open)
                thisConnection.Open();
            using (SqlDataReader thisReader = thisCommand.ExecuteReader())
            {
                while (thisReader.Read())
                {
                    string cusaddress = "";
                    // Builds an HTML address block, skipping empty parts: address "12 Main", place
                    // "Town" and an empty mobile give "12 Main</br>Town</br>".
                    if (thisReader["cus_address"].ToString() != "") cusaddress += thisReader["cus_address"].ToString() + "</br>";
                    if (thisReader["cus_place"].ToString() != "") cusaddress += thisReader["cus_place"].ToString() + "</br>";
                    if (thisReader["cus_mobile"].ToString() != "") cusaddress += thisReader["cus_mobile"].ToString() + "</br>";
                    Outstanding = thisReader["Cus_outstand_amount"].ToString();
                    Outstanding_billcount = thisReader["Cus_outstand_bill_count"].ToString();
                    // Fields are the address block, mobile, "limit / days", "outstanding / bill
                    // count", rep name and a fixed "N/A"; limit, days and outstanding are rounded
                    // to two places.
                    result.Add(string.Format("{0}|{1}|{2}|{3}|{4}|{5}",
                    cusaddress, thisReader["cus_mobile"].ToString(),
                    Math.Round(Convert.ToDecimal(thisReader["Cus_CrLimit"]), 2).ToString() + " / " + Math.Round(Convert.ToDecimal(thisReader["Cus_CrDays"]), 2).ToString(),
                    Math.Round(Convert.ToDecimal(Outstanding), 2).ToString() + " / " + Outstanding_billcount,
                    thisReader["rep_name"].ToString(),
                    "N/A"
                    )
                    );
                }
                // The connection is closed here and again disposed when the using block ends.
                if(thisConnection.State!=System.Data.ConnectionState.Closed)
                thisConnection.Close();
                return result.ToArray();
            }

        }
        }
    /// <summary>
    /// Returns only product names containing the keyword anywhere; a null keyword becomes empty and
    /// matches every name. Being static, it uses no instance state.
    /// </summary>
    [WebMethod]
    public static string[] GetProducts(string keyword)
    {
        List<string> result = new List<string>();
        string query = "select Prod_Code, Prod_Name from Product_Master where Prod_Name LIKE '%' + @Keyword + '%'";
        using (SqlConnection conn = new SqlConnection(WebConfigINI.DatabaseConnetion(WebConfigINI.SectionName.WebOrderConnection)))
        {
            using (SqlCommand cmd = new SqlCommand(query, conn))
            {
                conn.Open();
                cmd.Parameters.AddWithValue("@Keyword", keyword ?? "");
                SqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    // Column 1 is Prod_Name; the code column is read but not returned.
                    result.Add(reader.GetString(1));
                }
            }
        }
        return result.ToArray();
    }


    
}
