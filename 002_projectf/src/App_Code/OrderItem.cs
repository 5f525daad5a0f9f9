/*
 * Loads one sales order's lines, joined with product names and packs and ordered by line number.
 * It can then reshape them into a cart table of product code and quantity.
 */
using System;
using System.Data;
using System.Data.SqlClient;

public class OrderItem
{
    public DataSet getList(string orderKey, string connectionString)
    {
        // orderKey has the form "seqno;tranyear;companyid": "42;T1;3" binds 42, "T1" and 3. Fewer
        // than three parts throws IndexOutOfRangeException, and a non-numeric seqno or companyid
        // throws FormatException.
        string[] key = orderKey.Split(';');
        DataSet ds = new DataSet();
        SqlConnection con = SQLConnection.open(connectionString);
        try
        {
            SqlDataAdapter da = new SqlDataAdapter("select sod_sno, sod_product_code, prod_name, prod_pack, sod_qty, sod_free, sod_rate, sod_mrp, sod_amount from salesorder_detail inner join product_master on prod_code=sod_product_code where sod_seqno=@seqno and sod_tranyear=@tranyear and sod_companyid=@companyid order by sod_sno", con);
            da.SelectCommand.Parameters.AddWithValue("@seqno", Convert.ToInt32(key[0]));
            da.SelectCommand.Parameters.AddWithValue("@tranyear", key[1]);
            da.SelectCommand.Parameters.AddWithValue("@companyid", Convert.ToInt32(key[2]));
            da.Fill(ds);
        }
        finally
        {
            SQLConnection.close(con);
        }
        return ds;
    }

    /// <summary>
    /// Copies product code into C and quantity into Q, both as strings, one row per order line in
    /// the same order.
    /// </summary>
    public DataTable SetCAndQColumn(DataTable orderLines)
    {
        DataTable cart = new DataTable();
        cart.Columns.Add("C", typeof(string));
        cart.Columns.Add("Q", typeof(string));
        foreach (DataRow row in orderLines.Rows)
        {
            cart.Rows.Add(row["sod_product_code"].ToString(), row["sod_qty"].ToString());
        }
        return cart;
    }
}
