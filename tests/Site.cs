using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebOrder.Tests;

/// <summary>A browser of the running site: cookies, WebForms postbacks, JSON calls; and the files and data it runs on.</summary>
public sealed class Site : IDisposable
{
    /// <summary>
    /// Found once, when the type loads, by walking up from the test binary folder to the one
    /// holding WebOrder.csproj; DbPath, IniPath and the page fixture build their paths from it.
    /// </summary>
    public static readonly string Root = FindRoot();
    /// <summary>
    /// Given to the handler, so cookies set by any response are sent with the later requests of
    /// this Site.
    /// </summary>
    public readonly CookieContainer Jar = new();
    public readonly HttpClient Http;
    /// <summary>
    /// Last and Html always hold the most recent response and its body.
    /// </summary>
    public HttpResponseMessage Last;
    public string Html = "";

    /// <summary>
    /// A non-null user becomes the WOUserInfo cookie, so requests start out as that user.
    /// </summary>
    public Site(string user = null)
    {
        // Redirects are not followed, so a test sees the 3xx answer itself and can read its
        // Location.
        Http = new HttpClient(new HttpClientHandler { CookieContainer = Jar, AllowAutoRedirect = false })
        { BaseAddress = new Uri("http://127.0.0.1:8080/"), Timeout = TimeSpan.FromSeconds(100) };
        if (user != null) Jar.Add(new Cookie("WOUserInfo", user, "/", "127.0.0.1"));
    }

    public void Dispose() => Http.Dispose();

    static string FindRoot()
    {
        var d = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(d.FullName, "WebOrder.csproj"))) d = d.Parent;
        return d.FullName;
    }

    // A person's next click never follows the answer at once; on Mono, back-to-back requests of one session
    // now and then lose the abort of Response.End.
    string Read(HttpResponseMessage r) { Last = r; Html = r.Content.ReadAsStringAsync().Result; Thread.Sleep(200); return Html; }

    public string Get(string path) => Read(Http.GetAsync(path).Result);

    public string Send(string path, string body, string type = "application/json") =>
        Read(Http.PostAsync(path, new StringContent(body, Encoding.UTF8, type)).Result);

    /// <summary>
    /// A null body means GET, otherwise POST as JSON. A non-success status fails with the path,
    /// status code and body in the message.
    /// </summary>
    public JsonNode Json(string path, string body = null)
    {
        var text = body == null ? Get(path) : Send(path, body);
        Assert.True(Last.IsSuccessStatusCode, $"{path}: {(int)Last.StatusCode} {text}");
        return JsonNode.Parse(text);
    }

    /// <summary>ASMX method called with JSON; its "d".</summary>
    public JsonNode Asmx(string method, object args) =>
        Json("AutoCompleteService.asmx/" + method, System.Text.Json.JsonSerializer.Serialize(args))["d"];

    public static string[] Strings(JsonNode n) => n.AsArray().Select(x => (string)x).ToArray();

    /// <summary>Posts the current page's form back as a browser does, with the given name/value pairs.</summary>
    public string Post(string path, params string[] pairs)
    {
        // Starts from the inputs found in Html, with a missing type counted as text and a missing
        // value sent as "". Unnamed or disabled inputs are skipped, and so are buttons, check
        // boxes and radios; those are sent only through pairs or Click.
        var form = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(Html, @"<input\b[^>]*>", RegexOptions.IgnoreCase))
        {
            string type = Attr(m.Value, "type") ?? "text", name = Attr(m.Value, "name");
            if (name == null || Attr(m.Value, "disabled") != null || type is "submit" or "image" or "button" or "checkbox" or "radio") continue;
            form[name] = Attr(m.Value, "value") ?? "";
        }
        // Each select sends the first option tag containing "selected", or else its first option.
        foreach (Match m in Regex.Matches(Html, @"<select\b[^>]*>.*?</select>", RegexOptions.Singleline))
        {
            var opts = Regex.Matches(m.Value, @"<option\b[^>]*>").Select(o => o.Value).ToList();
            var pick = opts.FirstOrDefault(o => o.Contains("selected")) ?? opts.FirstOrDefault();
            if (Attr(m.Value, "name") is string n && pick != null) form[n] = Attr(pick, "value");
        }
        // pairs alternate name, value and override what was scraped; Post(p, "txtQty", "3") sets
        // txtQty to "3". An odd count throws on pairs[i + 1].
        for (int i = 0; i < pairs.Length; i += 2) form[pairs[i]] = pairs[i + 1];
        return Read(Http.PostAsync(path, new FormUrlEncodedContent(form)).Result);
    }

    /// <summary>Clicks the first button, image button or postback link whose name or target contains <paramref name="id"/>.</summary>
    public string Click(string path, string id, params string[] pairs)
    {
        // Inputs are tried before links. A submit sends its own name=value. An image button sends
        // name.x=5 and name.y=5 as click coordinates.
        foreach (Match m in Regex.Matches(Html, @"<input\b[^>]*>"))
        {
            string name = Attr(m.Value, "name"), type = Attr(m.Value, "type");
            if (name == null || !name.Contains(id) || type is not ("submit" or "image")) continue;
            var extra = type == "image" ? new[] { name + ".x", "5", name + ".y", "5" } : new[] { name, Attr(m.Value, "value") ?? "" };
            return Post(path, extra.Concat(pairs).ToArray());
        }
        // Html is decoded first so that quotes written as entities match. First throws if no
        // postback target contains id.
        var link = Regex.Matches(WebUtility.HtmlDecode(Html), @"__doPostBack\('([^']*)','([^']*)'\)")
            .First(l => l.Groups[1].Value.Contains(id));
        return Post(path, new[] { "__EVENTTARGET", link.Groups[1].Value, "__EVENTARGUMENT", link.Groups[2].Value }.Concat(pairs).ToArray());
    }

    public static string Attr(string tag, string name)
    {
        // Only quoted values that follow whitespace are matched. Attr("<input name='q'>", "name")
        // gives "q"; an unquoted value gives null.
        var m = Regex.Match(tag, @"\s" + name + @"\s*=\s*(?:""([^""]*)""|'([^']*)')", RegexOptions.IgnoreCase);
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value) : null;
    }

    /// <summary>Text of the element whose id is or ends with _<paramref name="id"/> (a label), or value of such an input.</summary>
    public string Text(string id)
    {
        // (?:\w+_)? lets id "lblTotal" match id="ctl00_Main_lblTotal". Returns null when no
        // element matches.
        var m = Regex.Match(Html, @"<(\w+)\b[^>]*\sid=""(?:\w+_)?" + id + @"""[^>]*>", RegexOptions.IgnoreCase);
        if (!m.Success) return null;
        if (m.Groups[1].Value.Equals("input", StringComparison.OrdinalIgnoreCase)) return Attr(m.Value, "value") ?? "";
        var end = Html.IndexOf("</" + m.Groups[1].Value, m.Index + m.Length, StringComparison.OrdinalIgnoreCase);
        // Inner tags are stripped from the text up to the next closing tag of the same name; the
        // result is then decoded and trimmed.
        return WebUtility.HtmlDecode(Regex.Replace(Html[(m.Index + m.Length)..end], "<[^>]+>", "")).Trim();
    }

    /// <summary>Values of the given per-row control of a grid, one per row.</summary>
    public List<string> Column(string control, string grid = "GridView1")
    {
        // Matches ids such as GridView1_ctl02_lblQty or GridView1_lblQty_0, with an optional page
        // prefix. Distinct keeps the order of first appearance, and each id is read through Text.
        var ids = Regex.Matches(Html, @"\sid=""((?:\w+_)?" + grid + @"_(?:ctl\d+_)?" + control + @"(?:_\d+)?)""")
            .Select(m => m.Groups[1].Value).Distinct();
        return ids.Select(Text).ToList();
    }

    public string Cookie(string name)
    {
        // Reads only the Set-Cookie headers of the last response, not the jar; the value is taken
        // up to the first ';' and URL-decoded. Returns null if that response did not set the
        // cookie.
        var set = Last.Headers.TryGetValues("Set-Cookie", out var v) ? v : [];
        var c = set.FirstOrDefault(s => s.StartsWith(name + "="));
        return c == null ? null : WebUtility.UrlDecode(c[(name.Length + 1)..].Split(';')[0]);
    }

    public string Location => Last.Headers.Location?.ToString() ?? "";

    // ---- the data and settings the site runs on ----

    public static string DbPath => Directory.GetFiles(Path.Combine(Root, ".run"), "*.db").First();

    /// <summary>
    /// Each call opens its own connection and reads all rows before it is disposed.
    /// </summary>
    public static List<object[]> Query(string sql, params object[] args)
    {
        using var con = Open(); using var cmd = Command(con, sql, args); using var r = cmd.ExecuteReader();
        var rows = new List<object[]>();
        while (r.Read()) { var row = new object[r.FieldCount]; r.GetValues(row); rows.Add(row); }
        return rows;
    }

    public static int Exec(string sql, params object[] args)
    {
        using var con = Open(); using var cmd = Command(con, sql, args);
        return cmd.ExecuteNonQuery();
    }

    static SqliteConnection Open()
    {
        // With pooling off, the file is not held open between calls.
        var con = new SqliteConnection($"Data Source={DbPath};Pooling=False;Default Timeout=30");
        con.Open();
        return con;
    }

    static SqliteCommand Command(SqliteConnection con, string sql, object[] args)
    {
        var cmd = con.CreateCommand(); cmd.CommandText = sql;
        // Arguments are bound by position as $0, $1, …, so the SQL must name them that way.
        for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("$" + i, args[i]);
        return cmd;
    }

    /// <summary>Sets a row of configuration until disposed.</summary>
    public static IDisposable Config(string name, string value) => Set("configuration", "conf_value", "Conf_name", name, value);

    /// <summary>Sets one column of the rows where key = id until disposed.</summary>
    public static IDisposable Set(string table, string column, string key, object id, object value)
    {
        // Table, column and key are pasted into the SQL; only id and value are parameters. The old
        // value comes from the first matching row, and [0][0] throws if no row matches.
        var old = Query($"select {column} from {table} where {key}=$0", id)[0][0];
        Exec($"update {table} set {column}=$1 where {key}=$0", id, value);
        return new Undo(() => Exec($"update {table} set {column}=$1 where {key}=$0", id, old));
    }

    public static string IniPath => Path.Combine(Root, "WebConfig.ini");

    /// <summary>Sets key=value in WebConfig.ini (null: removes the key; with key "": the file) until disposed.</summary>
    public static IDisposable Ini(string key, string value)
    {
        var old = File.ReadAllBytes(IniPath);
        // Key "" with a null value deletes the file. A null value blanks every line starting with
        // key=, and any other value rewrites those lines. A key absent from the file is not added,
        // and key is used as a regex pattern as it stands.
        if (value == null && key == "") File.Delete(IniPath);
        else File.WriteAllText(IniPath, Regex.Replace(Encoding.UTF8.GetString(old), "(?m)^" + key + "=.*$", value == null ? "" : key + "=" + value));
        // Writing back the original bytes also recreates a deleted file.
        return new Undo(() => File.WriteAllBytes(IniPath, old));
    }

    /// <summary>
    /// Runs its action on every Dispose.
    /// </summary>
    sealed class Undo(Action undo) : IDisposable { public void Dispose() => undo(); }

    /// <summary>
    /// Day(-1) is yesterday. The "/" in the format becomes the current culture's date separator.
    /// </summary>
    public static string Day(int offset) => DateTime.Today.AddDays(offset).ToString("dd/MM/yyyy");
}
