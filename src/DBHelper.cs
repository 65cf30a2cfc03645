/*
 * Runs SQL Server commands, each on a connection opened for that call from Helper.GetCon. The
 * stateless singleton Instance is the entry point. Every method except ExeDataReader closes its
 * connection before it returns.
 */
using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// DBHelper: runs SQL on the connection string "connectionString" of web.config.
/// </summary>
public class DBHelper
{
    static readonly DBHelper instance = new DBHelper();

    public static DBHelper Instance
    {
        get { return instance; }
    }

    SqlCommand CreateCommand(SqlConnection con, string sql, SqlParameter[] ps)
    {
        SqlCommand cmd = new SqlCommand(sql, con);
        // The timeout is in seconds, so a command may run five minutes before it times out.
        cmd.CommandTimeout = 300;
        if (ps != null)
        {
            foreach (SqlParameter p in ps)
            {
                // A parameter whose Value is null would count as not supplied, so it is set to
                // DBNull to send SQL NULL.
                if (p.Value == null) p.Value = DBNull.Value;
                cmd.Parameters.Add(p);
            }
        }
        return cmd;
    }

    /// <summary>Runs the command on an open connection of its own; its parameters are released after.</summary>
    T Run<T>(string sql, SqlParameter[] ps, Func<SqlCommand, T> exe)
    {
        using (SqlConnection con = new SqlConnection(Helper.GetCon()))
        {
            con.Open();
            using (SqlCommand cmd = CreateCommand(con, sql, ps))
            {
                T r = exe(cmd);
                // A SqlParameter can belong to only one command, so clearing the collection lets
                // callers pass the same parameter objects to a later call.
                cmd.Parameters.Clear();
                return r;
            }
        }
    }

    public int ExeNonquery(string sql, params SqlParameter[] ps)
    {
        return Run(sql, ps, cmd => cmd.ExecuteNonQuery());
    }

    public object ExeScalar(string sql, params SqlParameter[] ps)
    {
        object o = Run(sql, ps, cmd => cmd.ExecuteScalar());
        // ExecuteScalar gives null when there is no row and DBNull for a NULL value, and both come
        // back as null.
        return o == DBNull.Value ? null : o;
    }

    public DataSet ExeDataSet(string sql, params SqlParameter[] ps)
    {
        return Run(sql, ps, cmd =>
        {
            DataSet ds = new DataSet();
            new SqlDataAdapter(cmd).Fill(ds);
            return ds;
        });
    }

    public SqlDataReader ExeDataReader(string sql, params SqlParameter[] ps)
    {
        SqlConnection con = new SqlConnection(Helper.GetCon());
        con.Open();
        // The connection stays open until the caller closes the reader, because CloseConnection
        // ties the two together.
        return CreateCommand(con, sql, ps).ExecuteReader(CommandBehavior.CloseConnection);
    }
}
