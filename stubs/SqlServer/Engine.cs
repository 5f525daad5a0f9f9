// Stand-in for SQL Server used to run the site here: runs translated statements and kept procedures on SQLite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public sealed class Param
    {
        public string Name;
        public object Value;
    }

    public sealed class Result
    {
        public string[] Names;
        public string[] DeclaredTypes;
        public List<object[]> Rows;
        public long Count = -1;
        public ushort Command;
        public string Error;
    }

    public static class Engine
    {
        static readonly Regex ProcedurePattern = new Regex(@"^CREATE PROC(?:EDURE)? (\w+)(.*?)\bAS\b(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex ParamPattern = new Regex(@"(@\w+) (\w+)(?: \([^)]*\))?(?: = ('[^']*'|[-\w.]+))?");
        static readonly Dictionary<string, (MatchCollection Params, string Body)> Procedures = new(StringComparer.OrdinalIgnoreCase);
        static readonly bool Trace = Environment.GetEnvironmentVariable("STANDIN_TRACE") == "1";
        static string connectionString;

        public static void Create(string path, IEnumerable<string> files)
        {
            foreach (string suffix in new[] { "", "-wal", "-shm", "-journal" }) File.Delete(path + suffix);
            connectionString = new SqliteConnectionStringBuilder { DataSource = path, DefaultTimeout = 30, Pooling = false }.ToString();
            using (SqliteConnection c = Open())
            {
                Run(c, "PRAGMA journal_mode=WAL", new List<Param>());
                foreach (string file in files)
                {
                    foreach (string batch in TSql.SplitBatches(File.ReadAllText(file)))
                    {
                        Result failed = Run(c, batch, new List<Param>()).FirstOrDefault(r => r.Error != null);
                        if (failed != null) throw new InvalidOperationException(file + ": " + failed.Error);
                    }
                }
            }
        }

        public static SqliteConnection Open()
        {
            var c = new SqliteConnection(connectionString);
            c.Open();
            return c;
        }

        // Runs each statement of a batch; stops after the first that fails.
        public static List<Result> Run(SqliteConnection c, string batch, List<Param> ps)
        {
            var results = new List<Result>();
            foreach (List<string> tokens in TSql.SplitStatements(batch))
            {
                Result r = Statement(c, tokens, ps);
                if (Trace || r.Error != null) Console.Error.WriteLine((r.Error != null ? "error: " + r.Error + "\n  in: " : "sql: ") + string.Join(" ", tokens));
                results.Add(r);
                if (r.Error != null) break;
            }
            return results;
        }

        // Binds the call's parameters (by name, else by position) to the procedure's, in the declared types.
        public static List<Result> Call(SqliteConnection c, string name, List<Param> args)
        {
            name = Regex.Replace(name, @"^(\[?dbo\]?\.)|[\[\]]", "", RegexOptions.IgnoreCase);
            (MatchCollection Params, string Body) p;
            lock (Procedures)
            {
                if (!Procedures.TryGetValue(name, out p)) return new List<Result> { new Result { Error = "Could not find stored procedure '" + name + "'." } };
            }
            var ps = new List<Param>();
            for (int i = 0; i < p.Params.Count; i++)
            {
                GroupCollection g = p.Params[i].Groups;
                Param given = args.FirstOrDefault(a => string.Equals(a.Name, g[1].Value, StringComparison.OrdinalIgnoreCase))
                    ?? (i < args.Count && string.IsNullOrEmpty(args[i].Name) ? args[i] : null);
                // A parameter that is neither given nor defaulted is bound as NULL here, whereas
                // SQL Server fails the call because the procedure expects a parameter that was not
                // supplied.
                object v = given != null ? given.Value : g[3].Success ? g[3].Value.Trim('\'') : null;
                string type = g[2].Value.ToLowerInvariant(), text = Convert.ToString(v, CultureInfo.InvariantCulture);
                // Only int and char declared types are converted, and text that does not parse as
                // a whole number stays as given. SQL Server converts every argument to its
                // declared type and fails the call when it cannot.
                if (v != null && type.Contains("int") && long.TryParse(text, out long whole)) v = whole;
                else if (v != null && type.Contains("char")) v = text;
                ps.Add(new Param { Name = g[1].Value, Value = v });
            }
            return Run(c, p.Body, ps);
        }

        static Result Statement(SqliteConnection c, List<string> tokens, List<Param> ps)
        {
            var r = new Result();
            try
            {
                // CREATE PROCEDURE name @p type [= default], ... AS <one statement>: kept by name.
                Match m = ProcedurePattern.Match(string.Join(" ", tokens));
                if (m.Success)
                {
                    lock (Procedures)
                    {
                        Procedures[m.Groups[1].Value] = (ParamPattern.Matches(m.Groups[2].Value), Regex.Replace(m.Groups[3].Value, @"^\s*BEGIN\b(.*)\bEND\s*$", "$1", RegexOptions.IgnoreCase | RegexOptions.Singleline));
                    }
                    return r;
                }
                string verb = tokens[0].ToUpperInvariant();
                // SET and USE statements are skipped with no effect, unlike SQL Server, which
                // applies them; there, SET NOCOUNT ON, for example, suppresses row counts.
                if (verb == "SET" || verb == "USE") return r;
                r.Command = verb == "SELECT" ? (ushort)0xC1 : verb == "INSERT" ? (ushort)0xC3 : verb == "DELETE" ? (ushort)0xC4 : verb == "UPDATE" ? (ushort)0xC5 : (ushort)0;
                using (SqliteCommand cmd = c.CreateCommand())
                {
                    cmd.CommandText = TSql.Translate(tokens);
                    foreach (Param p in ps) cmd.Parameters.AddWithValue(p.Name, Bindable(p.Value));
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        int n = reader.FieldCount;
                        if (n == 0)
                        {
                            if (r.Command != 0) r.Count = reader.RecordsAffected;
                            return r;
                        }
                        r.Names = new string[n];
                        r.DeclaredTypes = new string[n];
                        for (int i = 0; i < n; i++)
                        {
                            // Like SQL Server, an expression without an alias has no name.
                            string name = reader.GetName(i);
                            bool expression = name.Length == 0 || name.Length > 128 || name.IndexOfAny(new[] { '(', ')', '\'', ' ' }) >= 0 || char.IsDigit(name[0]);
                            r.Names[i] = expression ? "" : name;
                            r.DeclaredTypes[i] = Declared(reader, i);
                        }
                        r.Rows = new List<object[]>();
                        while (reader.Read())
                        {
                            var row = new object[n];
                            for (int i = 0; i < n; i++) row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                            r.Rows.Add(row);
                        }
                        r.Count = r.Rows.Count;
                        r.Command = 0xC1;
                    }
                }
            }
            catch (Exception ex)
            {
                Match clean = Regex.Match(ex.Message, @"^SQLite Error \d+: '(.*)'\.?$", RegexOptions.Singleline);
                r.Error = clean.Success ? clean.Groups[1].Value : ex.Message;
            }
            return r;
        }

        static string Declared(SqliteDataReader reader, int i)
        {
            try
            {
                return reader.GetDataTypeName(i);
            }
            catch (InvalidOperationException)
            {
                return "";
            }
        }

        static object Bindable(object v)
        {
            // Decimals are bound as doubles and dates as text, so they lose SQL Server's exact
            // decimal precision and date typing.
            return v switch
            {
                null => DBNull.Value,
                DateTime d => d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss"),
                bool b => b ? 1L : 0L,
                decimal or float => Convert.ToDouble(v),
                byte or short or int => Convert.ToInt64(v),
                _ => v
            };
        }
    }
}
