/*
 * open opens the connection at once and lets any failure throw to the caller. close ignores null
 * and already-closed connections, so finally blocks can call it unconditionally.
 */
using System;
using System.Data;
using System.Data.SqlClient;

public static class SQLConnection
{
    public static SqlConnection open(string connectionString)
    {
        SqlConnection con = new SqlConnection(connectionString);
        con.Open();
        return con;
    }
    public static void close(SqlConnection con)
    {
        if (con != null && con.State != ConnectionState.Closed)
        {
            con.Close();
        }
    }
}
