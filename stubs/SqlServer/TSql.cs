// Stand-in for SQL Server used to run the site here: turns the T-SQL that the site and db/*.sql send into SQLite SQL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public static class TSql
    {
        static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "select", "from", "where", "and", "or", "not", "on", "as", "like", "in", "is", "then", "else", "when", "case",
            "end", "between", "by", "order", "group", "join", "inner", "left", "right", "outer", "values", "set",
            "distinct", "top", "union", "having", "into", "desc", "asc", "exists", "with", "over", "limit"
        };
        static readonly HashSet<string> Comparisons = new HashSet<string> { "=", "<>", "!=", "<", ">", "<=", ">=" };
        static readonly HashSet<string> CharTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "varchar", "nvarchar", "char", "nchar", "text", "ntext"
        };

        public static List<string> SplitBatches(string script)
        {
            return Regex.Split(script, @"^[ \t]*GO[ \t]*\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase).ToList();
        }

        // Splits a batch into statements on ';', as token lists.
        public static List<List<string>> SplitStatements(string batch)
        {
            var statements = new List<List<string>> { new List<string>() };
            foreach (string t in Tokenize(batch))
            {
                if (t == ";") statements.Add(new List<string>());
                else statements[statements.Count - 1].Add(t);
            }
            return statements.Where(x => x.Count > 0).ToList();
        }

        public static string Translate(List<string> tokens)
        {
            int pos = 0;
            List<object> items = DeleteJoin(Parse(tokens, ref pos));
            Rewrite(items);
            return Emit(items);
        }

        static readonly Regex Token = new Regex(@"(--[^\n]*|/\*[\s\S]*?\*/|\s+)|[Nn]?('(?:[^']|'')*')|\[([^\]]*)\]|""([^""]*)""|(\d+\.\d+|[\w@#$]+|<=|>=|<>|!=|\|\||[\s\S])");

        // Literals keep their quotes; [names] lose their brackets; a.b is one token; the dbo schema goes.
        static List<string> Tokenize(string s)
        {
            var tokens = new List<string>();
            foreach (Match m in Token.Matches(s))
            {
                if (m.Groups[1].Success) continue;
                string t = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Success ? m.Groups[4].Value : m.Value;
                if (tokens.Count > 0 && tokens[tokens.Count - 1].EndsWith(".") && !m.Groups[2].Success) tokens[tokens.Count - 1] += t;
                else if (t == "." && tokens.Count > 0) tokens[tokens.Count - 1] += t;
                else tokens.Add(t);
            }
            return tokens.Select(t => t.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase) ? t.Substring(4) : t).ToList();
        }

        static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';
        }

        // Nests the tokens by parentheses: a group is a List<object> without its parentheses.
        static List<object> Parse(List<string> tokens, ref int pos)
        {
            var items = new List<object>();
            while (pos < tokens.Count)
            {
                string t = tokens[pos++];
                if (t == "(") items.Add(Parse(tokens, ref pos));
                else if (t == ")") break;
                else items.Add(t);
            }
            return items;
        }

        static string Emit(List<object> items)
        {
            return string.Join(" ", items.Select(x => x is List<object> g ? "(" + Emit(g) + ")" : (string)x));
        }

        static bool Is(object x, string word)
        {
            return x is string s && s.Equals(word, StringComparison.OrdinalIgnoreCase);
        }

        // DELETE [FROM] a FROM t [AS] a JOIN ... -> DELETE FROM t WHERE rowid IN (SELECT a.rowid FROM t AS a JOIN ...)
        static List<object> DeleteJoin(List<object> t)
        {
            if (t.Count < 5 || !Is(t[0], "DELETE")) return t;
            int i = Is(t[1], "FROM") ? 2 : 1;
            if (!Is(t[i + 1], "FROM") || !(t[i + 2] is string table)) return t;
            int r = i + 3;
            if (r < t.Count && Is(t[r], "AS")) r++;
            string alias = r < t.Count && t[r] is string a && !Keywords.Contains(a) && !Is(a, "INNER") ? a : null;
            if (alias != null) r++;
            else alias = table;
            var sub = new List<object> { "SELECT", alias + ".rowid", "FROM", table, "AS", alias };
            sub.AddRange(t.Skip(r));
            return new List<object> { "DELETE", "FROM", table, "WHERE", "rowid", "IN", sub };
        }

        static void Rewrite(List<object> items)
        {
            foreach (List<object> g in items.OfType<List<object>>()) Rewrite(g);
            Concatenation(items);
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] is string name && i + 1 < items.Count && items[i + 1] is List<object> args)
                {
                    if (Is(name, "IDENTITY"))
                    {
                        if (i > 0 && Is(items[i - 1], "INT")) items[i - 1] = "INTEGER";
                        items.RemoveRange(i, 2);
                        i--;
                        continue;
                    }
                    string call = Call(name, args);
                    if (call != null)
                    {
                        items[i] = call;
                        items.RemoveAt(i + 1);
                    }
                }
            }
            for (int i = 0; i < items.Count; i++)
            {
                if (Is(items[i], "TOP") && i > 0 && i + 1 < items.Count && (Is(items[i - 1], "SELECT") || Is(items[i - 1], "DISTINCT")))
                {
                    object count = items[i + 1];
                    items.RemoveRange(i, 2);
                    items.Add("LIMIT");
                    items.Add(count);
                    i--;
                }
                else if (items[i] is string hex && Regex.IsMatch(hex, "^0x[0-9A-Fa-f]*$"))
                {
                    items[i] = "X'" + hex.Substring(2) + "'";
                }
                else if (items[i] is string s && s.Length > 2 && s[0] == '\'' && Regex.IsMatch(s, @"^'-?(0|[1-9][0-9]*)(\.[0-9]+)?'$")
                    && ((i > 0 && items[i - 1] is string p && Comparisons.Contains(p)) || (i + 1 < items.Count && items[i + 1] is string q && Comparisons.Contains(q))))
                {
                    // SQL Server converts the literal to the other side's number type.
                    items[i] = s.Substring(1, s.Length - 2);
                }
            }
            items.RemoveAll(x => x is string s && s.Length == 0);
        }

        // Marks '+' as '||' in chains of operands where one is a string.
        static void Concatenation(List<object> items)
        {
            int i = 0;
            while (i < items.Count)
            {
                bool text = false;
                int end = Operand(items, i, ref text);
                if (end == i)
                {
                    i++;
                    continue;
                }
                var pluses = new List<int>();
                while (end < items.Count && Is(items[end], "+"))
                {
                    int next = Operand(items, end + 1, ref text);
                    if (next == end + 1) break;
                    pluses.Add(end);
                    end = next;
                }
                if (text)
                {
                    foreach (int p in pluses) items[p] = "||";
                }
                i = end;
            }
        }

        static int Operand(List<object> items, int i, ref bool text)
        {
            if (i >= items.Count) return i;
            if (items[i] is List<object> g)
            {
                if (g.Any(x => Is(x, "||")) || (g.Count == 1 && g[0] is string only && IsText(only))) text = true;
                return i + 1;
            }
            string s = (string)items[i];
            if (s.StartsWith("'"))
            {
                text = true;
                return i + 1;
            }
            if (!IsWordChar(s[0]) || Keywords.Contains(s)) return i;
            if (i + 1 < items.Count && items[i + 1] is List<object> args)
            {
                int k = args.FindLastIndex(x => Is(x, "AS"));
                if (Is(s, "CAST") && k >= 0 && k + 1 < args.Count && args[k + 1] is string t && CharTypes.Contains(t)) text = true;
                if (Is(s, "CONVERT") && args.Count > 0 && args[0] is string c && CharTypes.Contains(c)) text = true;
                return i + 2;
            }
            return i + 1;
        }

        static bool IsText(string s)
        {
            return s.StartsWith("'") || s.StartsWith("strftime(") || s.EndsWith(" AS TEXT)");
        }

        static List<List<object>> Arguments(List<object> g)
        {
            var args = new List<List<object>> { new List<object>() };
            foreach (object x in g)
            {
                if (Is(x, ",")) args.Add(new List<object>());
                else args[args.Count - 1].Add(x);
            }
            return args;
        }

        static string Call(string name, List<object> g)
        {
            List<List<object>> a = Arguments(g);
            switch (name.ToUpperInvariant())
            {
                case "ISNULL":
                    return "IFNULL(" + Emit(g) + ")";
                case "GETDATE":
                    // Returns local time as text to the second, whereas SQL Server's GETDATE gives
                    // a datetime value with milliseconds.
                    return "datetime('now', 'localtime')";
                case "WITH":
                    // These lock hints are removed, so no lock is taken for them, unlike SQL
                    // Server; writers are kept apart only by the BEGIN IMMEDIATE that
                    // Session.Transaction issues.
                    return a.All(h => h.Count == 1 && new[] { "NOLOCK", "UPDLOCK", "HOLDLOCK", "ROWLOCK" }.Any(x => Is(h[0], x))) ? "" : null;
                case "CAST":
                    int k = g.FindLastIndex(x => Is(x, "AS"));
                    // Only the type name after AS is kept: a length such as varchar(3) is dropped,
                    // so no truncation happens, unlike SQL Server.
                    return k < 0 ? null : Cast(Emit(g.GetRange(0, k)), (string)g[k + 1]);
                case "CONVERT":
                    string type = (string)a[0][0];
                    string expr = Emit(a[1]);
                    // Only style 103 is honoured; any other style is cast as if none were given,
                    // where SQL Server applies it.
                    if (a.Count < 3 || Emit(a[2]) != "103") return Cast(expr, type);
                    if (CharTypes.Contains(type)) return "strftime('%d/%m/%Y', " + expr + ")";
                    return "(substr(" + expr + ", 7, 4) || '-' || substr(" + expr + ", 4, 2) || '-' || substr(" + expr + ", 1, 2))";
                case "DATEADD":
                    return DateAdd(Emit(a[0]).ToLowerInvariant(), Emit(a[1]), DateArgument(a[2]));
                case "DATEDIFF":
                    string part = Emit(a[0]).ToLowerInvariant();
                    string from = DateArgument(a[1]);
                    string to = DateArgument(a[2]);
                    if (part == "wk" || part == "ww" || part == "week")
                    {
                        const string sunday = ", '+1 day', 'weekday 0', '-7 days'";
                        return "CAST((julianday(date(" + to + sunday + ")) - julianday(date(" + from + sunday + "))) / 7 AS INTEGER)";
                    }
                    // Every datepart other than week is counted in days, unlike SQL Server, which
                    // counts month, year or hour boundaries for those parts.
                    return "CAST(julianday(date(" + to + ")) - julianday(date(" + from + ")) AS INTEGER)";
            }
            return g.Count == 1 && Is(g[0], "MAX") ? name : null;
        }

        static string Cast(string expr, string type)
        {
            type = type.ToLowerInvariant();
            // date() and datetime() return null for strings not in ISO form, where SQL Server
            // would convert them or raise a conversion error.
            if (type == "date" || type == "datetime") return type + "(" + expr + ")";
            if (type.EndsWith("int") || type == "bit") type = "INTEGER";
            else if (type == "float" || type == "real" || type == "decimal" || type == "numeric" || type == "money") type = "REAL";
            else if (CharTypes.Contains(type)) type = "TEXT";
            return "CAST(" + expr + " AS " + type + ")";
        }

        // A whole number as a date counts days from 1900-01-01, as in SQL Server.
        static string DateArgument(List<object> arg)
        {
            string text = Emit(arg);
            if (long.TryParse(text.Replace(" ", ""), out long days))
            {
                return "'" + new DateTime(1900, 1, 1).AddDays(days).ToString("yyyy-MM-dd") + "'";
            }
            return text;
        }

        static string DateAdd(string part, string number, string date)
        {
            // Only week units are multiplied (by 7); month, year, hour and every other part are
            // added as days, unlike SQL Server.
            int times = part == "wk" || part == "ww" || part == "week" ? 7 : 1;
            string modifier = long.TryParse(number.Replace(" ", ""), out long n) ? "'" + n * times + " days'" : "(((" + number + ") * " + times + ") || ' days')";
            bool dateOnly = date.StartsWith("date(") || (date.StartsWith("'") && date.Length == 12);
            return (dateOnly ? "date(" : "datetime(") + date + ", " + modifier + ")";
        }
    }
}
