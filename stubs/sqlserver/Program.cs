// Stand-in for SQL Server: listens on 127.0.0.1, speaks TDS 7.3 to System.Data.SqlClient and runs each
// T-SQL batch on SQLite, one <database>.db file per database name in a data folder.
//   serve <port> <datadir>                 serve until killed
//   script <datadir> <database> <file.sql>  run a GO-separated T-SQL script into that database
using System.Net;
using System.Net.Sockets;

static class Program
{
    static int Main(string[] a)
    {
        if (a.Length == 3 && a[0] == "serve")
        {
            var l = new TcpListener(IPAddress.Loopback, int.Parse(a[1]));
            l.Start();
            Console.WriteLine($"SQL Server stand-in (TDS on SQLite) listening on 127.0.0.1:{a[1]}, data in {Path.GetFullPath(a[2])}");
            while (true)
            {
                var c = l.AcceptTcpClient();
                new Thread(() => new Tds(c, a[2]).Run()) { IsBackground = true }.Start();
            }
        }
        if (a.Length == 4 && a[0] == "script")
        {
            using var s = new Session(a[1], a[2]);
            try { s.Execute(File.ReadAllText(a[3]), null, false); return 0; }
            catch (SqlErr e) { Console.Error.WriteLine($"{a[3]}: error {e.Number}: {e.Message}"); return 1; }
        }
        Console.Error.WriteLine("usage: SqlServerStub serve <port> <datadir> | script <datadir> <database> <file.sql>");
        return 2;
    }
}
