/*
 * Runs ad-hoc SQL and stored procedures against GlobalVariables.ConnectionString. Each call opens
 * a new connection and closes it in a finally block, so a query that throws still releases it.
 * GetValue builds on ExecuteQuery to read a single cell. ExecuteDataSetProcedure fills a DataSet
 * with every result set the procedure returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CalleriaSoft.Common
{
    public class DatabaseUtil
    {
        public object GetValue(string query, object defaultValue, bool closeConnection)
        {
            DataTable dt = ExecuteQuery(query, closeConnection);
            // An empty result and a NULL first cell both yield defaultValue, so callers cannot
            // tell the two apart.
            if (dt.Rows.Count == 0 || dt.Rows[0][0] == DBNull.Value)
            {
                return defaultValue;
            }
            return dt.Rows[0][0];
        }
        public DataTable ExecuteQuery(string query, bool closeConnection)
        {
            SqlConnection con = SQLConnection.open(GlobalVariables.ConnectionString);
            try
            {
                DataTable dt = new DataTable();
                new SqlDataAdapter(query, con).Fill(dt);
                return dt;
            }
            finally
            {
                SQLConnection.close(con);
            }
        }
        public DataSet ExecuteDataSetProcedure(string procedureName, List<KeyValuePair> paramList, bool closeConnection)
        {
            SqlConnection con = SQLConnection.open(GlobalVariables.ConnectionString);
            try
            {
                SqlCommand cmd = new SqlCommand(procedureName, con);
                cmd.CommandType = CommandType.StoredProcedure;
                foreach (KeyValuePair param in paramList)
                {
                    // SqlClient does not send a parameter whose Value is null, so null is mapped
                    // to DBNull.Value to pass SQL NULL instead.
                    cmd.Parameters.AddWithValue(param.Key, param.Value ?? DBNull.Value);
                }
                DataSet ds = new DataSet();
                new SqlDataAdapter(cmd).Fill(ds);
                return ds;
            }
            finally
            {
                SQLConnection.close(con);
            }
        }
    }
}
