// Stand-in for SQL Server used to run the site here (SQL Server can't be had on this machine).
// Usage: SqlServer <port> <sqlite-file> <file.sql>...
// Creates a fresh SQLite file from the T-SQL files, then answers TDS 7.4 on 127.0.0.1:<port>.
using System;
using System.Linq;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: SqlServer <port> <sqlite-file> <file.sql>...");
                return 2;
            }
            try
            {
                Engine.Create(args[1], args.Skip(2));
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
            Session.Serve(port);
            return 0;
        }
    }
}
