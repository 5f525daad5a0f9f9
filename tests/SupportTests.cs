/*
 * xUnit tests for code that runs only inside the site. The InProcessPage fixture copies
 * tests/InProcess.aspx into web/ before the class runs and deletes it afterwards. Call requests
 * that page with an op and an argument, asserts success and splits the plain-text answer into
 * lines, which the tests compare. Tests that change the ini file or the log files put them back
 * after the call.
 */
using Xunit;

namespace WebOrder.Tests;

/// <summary>Puts tests/InProcess.aspx into the site while the tests of this class run.</summary>
public sealed class InProcessPage : IDisposable
{
    readonly string page = Path.Combine(Site.Root, "web", "InProcess.aspx");
    /// <summary>
    /// Overwrites any copy left in web/.
    /// </summary>
    public InProcessPage() => File.Copy(Path.Combine(Site.Root, "tests", "InProcess.aspx"), page, true);
    public void Dispose() => File.Delete(page);

    public string[] Call(string op, string arg = "")
    {
        using var s = new Site();
        s.Get($"InProcess.aspx?op={op}&arg={Uri.EscapeDataString(arg)}");
        Assert.True(s.Last.IsSuccessStatusCode, s.Html);
        // Trailing line breaks are trimmed and the split is on \n only.
        return s.Html.TrimEnd('\r', '\n').Split('\n');
    }
}

/// <summary>Members that run only inside the site.</summary>
public class SupportTests(InProcessPage page) : IClassFixture<InProcessPage>
{
    static readonly string LogDir = Path.Combine(Site.Root, "web", "Log");

    [Fact]
    public void GetProducts_returns_the_product_names_containing_the_keyword()
    {
        // Sorted, so the order the site returns does not matter.
        Assert.Equal(new[] { "Paracetamol 500", "Paracip Syrup" }, page.Call("products", "arac").Order());
    }

    [Fact]
    public void WebConfigINI_builds_the_connection_from_WebConfig_ini_and_reads_its_settings()
    {
        var r = page.Call("ini");
        Assert.Equal(new[] { "True", "", "", "False" }, r[..4]);
        // Turns the connection-string line into a key/value map. Keys are trimmed; each value is
        // the text between the first two '='.
        var con = r[4].Split(';').Select(p => p.Split('=')).ToDictionary(p => p[0].Trim(), p => p[1]);
        Assert.Equal(("127.0.0.1,14330", "calleria", "15"), (con["Data Source"], con["Initial Catalog"], con["Connect Timeout"]));
        Assert.Matches("^[A-Za-z0-9_]+$", con["User ID"]);
        Assert.NotEqual("M841JIW6ksTE0TsqwgVMiG==", con["Password"]);
        Assert.Equal(("2000", "http://127.0.0.1:8090"), (r[5], r[6]));
    }

    [Fact]
    public void CheckWebConfigINI_tells_a_missing_file_and_an_unreachable_database()
    {
        // Runs with WebConfig.ini deleted; the file comes back when the using block ends.
        using (Site.Ini("", null))
            Assert.Equal(new[] { "False", "Database Connection Checking", "Config File Missing.", "False" }, page.Call("ini"));
        // A port other than the 14330 read in the ini test, with a short timeout so the failed
        // connection does not run long.
        using (Site.Ini("Port", "14339"))
        using (Site.Ini("ConnectionTimeOut", "3"))
        {
            var r = page.Call("ini");
            Assert.Equal(("False", "Database Connection Error", "True"), (r[0], r[1], r[^1]));
            // The error text between the heading and the last line must not be empty; its wording
            // is not checked.
            Assert.NotEmpty(string.Join("", r[2..^1]).Trim());
        }
    }

    [Fact]
    public void Log_writes_errors_and_information_to_their_files()
    {
        // A fresh Guid keeps this run's entries apart from earlier ones in the shared logs.
        var marker = "log check " + Guid.NewGuid();
        page.Call("log", marker);
        var error = File.ReadAllText(Path.Combine(LogDir, "ErrorLog.txt"));
        // Removing \r lets the check hold whether the log is written with CRLF or LF.
        Assert.Contains("Exception Type: System.InvalidOperationException\nException: " + marker, error.Replace("\r", ""));
        Assert.EndsWith("Information : " + marker, File.ReadAllText(Path.Combine(LogDir, "InfoLog.txt")).TrimEnd());
    }

    [Fact]
    public void Log_starts_a_new_file_past_5_MB()
    {
        var path = Path.Combine(LogDir, "InfoLog.txt");
        var old = File.Exists(path) ? File.ReadAllBytes(path) : [];
        try
        {
            // 6 MB is past the 5 MB limit. Afterwards the new entry must be on the second line of
            // a file under 1000 bytes, meaning a new file was started.
            File.WriteAllText(path, new string('x', 6 * 1024 * 1024));
            page.Call("log", "after 5 MB");
            Assert.Equal("Information : after 5 MB", File.ReadAllLines(path)[1]);
            Assert.True(new FileInfo(path).Length < 1000);
        }
        finally
        {
            var now = File.ReadAllBytes(path);
            // A small file means rotation happened, so the old contents are restored with the new
            // entries appended; otherwise only the old contents are restored.
            File.WriteAllBytes(path, now.Length < 1000 ? [.. old, .. now] : old);
        }
    }
}
