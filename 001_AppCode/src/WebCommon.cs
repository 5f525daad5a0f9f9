/*
 * Holds site-wide settings in static fields shared by all requests. They start with defaults until
 * setConfigVariable loads them from the configuration table. The class also has helpers for
 * day/month/year date parsing, in-memory DataTable filtering, parameterised refresh queries and
 * MIME lookup.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Web;

public static class WebCommon
{
    public static string companyids = "1";
    public static int IntDefaultCompany = 1;
    public static int WODontShowSaleRate = 0;
    public static int WODontAllowdExpiryItem = 0;

    public enum orderStatusLevel
    {
        Pending = 0,
    }
    public enum givenDateFormat
    {
        ddMMyyyy = 0,
    }

    public static void setConfigVariable()
    {
        // A setting missing from the table keeps its current value. A blank WOCompanyid falls back
        // to "1", and the integer settings go through CommonUtil.ConvertToInt.
        DataTable dt = QueryExecuteObject.dataTable("select Conf_name, conf_value from configuration where Conf_name in ('WOCompanyid','WODefaultCompany','WODontShowSaleRate','WODontAllowdExpiryItem')");
        foreach (DataRow dr in dt.Rows)
        {
            string value = dr["conf_value"].ToString().Trim();
            switch (dr["Conf_name"].ToString())
            {
                case "WOCompanyid":
                    companyids = value.Equals("") ? "1" : value;
                    break;
                case "WODefaultCompany":
                    IntDefaultCompany = CalleriaSoft.Common.CommonUtil.ConvertToInt(value);
                    break;
                case "WODontShowSaleRate":
                    WODontShowSaleRate = CalleriaSoft.Common.CommonUtil.ConvertToInt(value);
                    break;
                case "WODontAllowdExpiryItem":
                    WODontAllowdExpiryItem = CalleriaSoft.Common.CommonUtil.ConvertToInt(value);
                    break;
            }
        }
    }

    public static DateTime DateStringToDate(string date, givenDateFormat format)
    {
        // Dashes and dots become slashes first, so 07-01-yyyy, 07.01.yyyy and 7/1/yyyy forms all
        // parse with the invariant culture; anything else throws FormatException.
        return DateTime.ParseExact(date.Trim().Replace('-', '/').Replace('.', '/'), new string[] { "dd/MM/yyyy", "d/M/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
    }

    /// <summary>
    /// Returns the input table itself when the column is missing. Otherwise it returns a copy
    /// holding the rows whose value contains the trimmed text, ignoring case, so an empty text
    /// keeps every row.
    /// </summary>
    public static DataTable searchDataTable(DataTable table, string columnName, string text)
    {
        if (!table.Columns.Contains(columnName))
        {
            return table;
        }
        DataTable result = table.Clone();
        foreach (DataRow row in table.Rows)
        {
            if (row[columnName].ToString().IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0)
            {
                result.ImportRow(row);
            }
        }
        return result;
    }

    public static DataSet refreshdata(string query, string[] args)
    {
        SqlCommand command = new SqlCommand();
        // Each quoted placeholder '@argN' in the query loses its quotes and is bound to args[N] as
        // a parameter value.
        for (int i = args.Length - 1; i >= 0; i--)
        {
            query = query.Replace("'@arg" + i + "'", "@arg" + i);
            command.Parameters.AddWithValue("@arg" + i, args[i]);
        }
        DataSet ds = new DataSet();
        ds.Tables.Add(QueryExecuteObject.dataTable(query, command));
        return ds;
    }

    public static string getContentType(string extension)
    {
        // MimeMapping looks up by file name, so the extension is passed without its dot and
        // appended to a placeholder name.
        return MimeMapping.GetMimeMapping("file." + extension);
    }
}
