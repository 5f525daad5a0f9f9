/*
 * Runs SQL against the connection string that WebConfigINI gives for the WebOrderConnection
 * section. Each call opens a new connection and closes it in finally, even when the query throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;

public static class QueryExecuteObject
{
    private static SqlConnection openConnection()
    {
        return SQLConnection.open(WebConfigINI.DatabaseConnetion(WebConfigINI.SectionName.WebOrderConnection));
    }
    public static DataTable dataTable(string query)
    {
        return dataTable(query, new SqlCommand());
    }
    /// <summary>
    /// Callers may add parameters to command beforehand; this overload overwrites only its text and
    /// connection and keeps those parameters.
    /// </summary>
    public static DataTable dataTable(string query, SqlCommand command)
    {
        SqlConnection con = openConnection();
        try
        {
            command.CommandText = query;
            command.Connection = con;
            DataTable dt = new DataTable();
            new SqlDataAdapter(command).Fill(dt);
            return dt;
        }
        finally
        {
            SQLConnection.close(con);
        }
    }
    public static object ExecuteScalar(string query)
    {
        SqlConnection con = openConnection();
        try
        {
            // Returns null when the query yields no rows and DBNull.Value when the first cell is
            // NULL.
            return new SqlCommand(query, con).ExecuteScalar();
        }
        finally
        {
            SQLConnection.close(con);
        }
    }
    public static int ExecuteQuery(string query)
    {
        SqlConnection con = openConnection();
        try
        {
            return new SqlCommand(query, con).ExecuteNonQuery();
        }
        finally
        {
            SQLConnection.close(con);
        }
    }
}
