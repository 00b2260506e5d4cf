// STAND-IN for the maker's web services, which cannot be had. It runs on this machine only (127.0.0.1)
// and takes the programs' plain-HTTP requests for the service hosts as an HTTP proxy would: they reach
// it through the standard proxy setting (http_proxy under Mono, <defaultProxy> in a .config on
// Windows). It serves the requests itself and keeps what it is sent in its own data folder.
//
//   WebServices --port <port> [--data <folder>] [--latest-version <MajorMinor, e.g. 44>]
//
// Sync (bookmark-sync.example): FileUp.aspx, SlideUp.aspx, SlideUpUpd.aspx, SlidePageUp.aspx,
// Interface.aspx (the account check, which accepts any account), Exception.aspx.
// Version check (versioncheck.example), install reports (installs.example), default thumbnails and
// PelroVel_Maintenance's error reports (bookmarks.example, bookmark-service.example).
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.WebUtilities;

var app = WebApplication.Create(args);
string port = app.Configuration["port"];
if (string.IsNullOrEmpty(port)) { Console.Error.WriteLine("usage: WebServices --port <port> [--data <folder>] [--latest-version <n>]"); return 2; }
app.Urls.Add("http://127.0.0.1:" + port);

string dataDir = Path.GetFullPath(app.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data"));
string latestVersion = app.Configuration["latest-version"] ?? "";
Directory.CreateDirectory(dataDir);
object storeLock = new object();

string[] hosts = { "bookmark-sync.example", "bookmark-service.example", "versioncheck.example", "installs.example", "bookmarks.example" };

app.Run(async ctx =>
{
    HttpRequest req = ctx.Request;
    string host = req.Host.Host.ToLowerInvariant();
    if (!hosts.Contains(host))
    {
        ctx.Response.StatusCode = 502;
        await ctx.Response.WriteAsync("No such service here: " + host);
        return;
    }

    IFormFile upload = null;
    if (req.HasFormContentType)
        upload = (await req.ReadFormAsync()).Files.FirstOrDefault();

    string path = req.Path.Value ?? "";
    string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
    string answer = null, file = null;
    lock (storeLock)
    {
        bool acct = parts.Length >= 3 && parts[0].Equals("Acct", StringComparison.OrdinalIgnoreCase);
        // Stored slide images, slides pages and default thumbnails:
        // /Acct/Slides/<account>/<image>, /Acct/SlidePages/<account>/<page GUID>, /Acct/DOMAIN_LINK/<name>
        if (acct && parts.Length == 4 && parts[1] == "Slides")
            file = Path.Combine(dataDir, "slides", SafeName(parts[2]), SafeName(parts[3]));
        else if (acct && parts.Length == 3 && parts[1] == "DOMAIN_LINK")
            file = Path.Combine(dataDir, "DOMAIN_LINK", SafeName(parts[2]));
        else if (acct && parts.Length == 4 && parts[1] == "SlidePages")
        {
            answer = SlidePageView(SafeName(parts[2]), parts[3]);
            ctx.Response.ContentType = "text/html; charset=utf-8";
        }
        else if (acct && parts.Length == 3 && parts[1].Equals("Interface", StringComparison.OrdinalIgnoreCase))
            answer = Interface(host, parts[2].ToLowerInvariant(), req, upload);
    }
    if (file != null && File.Exists(file))
    {
        ctx.Response.ContentType = "application/octet-stream";
        await ctx.Response.SendFileAsync(file);
        return;
    }
    if (answer == null)
    {
        ctx.Response.StatusCode = 404;
        answer = "Not found";
    }
    await ctx.Response.WriteAsync(answer);
});
app.Run();
return 0;

// One service page: the text it answers, or null when there is no such page.
string Interface(string host, string page, HttpRequest req, IFormFile upload)
{
    string Q(string name) => req.Query[name].ToString();
    string account = AccountDir(Q("GUID"));
    switch (host + "/" + page)
    {
        case "bookmark-sync.example/interface.aspx":
            // The real check signs the account in; here any account is accepted.
            return Q("GUID") != "" ? "SUCCESS" : "INVALID ACCOUNT";

        case "bookmark-sync.example/fileup.aspx":
        {
            // A link is kept once per account, under its href. An upload of a link already held is
            // refused; metadata alone updates the record.
            if (Q("href") == "") return "ERROR NO LINK";
            string dir = Path.Combine(dataDir, "links", account);
            Directory.CreateDirectory(dir);
            string record = Path.Combine(dir, Hash(Q("href")) + ".txt");
            if (upload != null)
            {
                if (File.Exists(record)) return "RECORD ALREADY EXIST";
                SaveUpload(upload, Path.Combine(dir, Hash(Q("href")) + "_" + SafeName(upload.FileName)));
            }
            File.WriteAllText(record, req.QueryString.Value);
            return "SUCCESS";
        }

        case "bookmark-sync.example/slideup.aspx":
        {
            if (upload == null) return "ERROR NO IMAGE";
            string name = SafeName(upload.FileName);
            string dir = Path.Combine(dataDir, "slides", account);
            Directory.CreateDirectory(dir);
            SaveUpload(upload, Path.Combine(dir, name));
            File.WriteAllText(Path.Combine(dir, name + ".txt"), req.QueryString.Value);
            return "SUCCESS|/Acct/Slides/" + account + "/" + Uri.EscapeDataString(name);
        }

        case "bookmark-sync.example/slideupupd.aspx":
        {
            string image = Path.Combine(dataDir, "slides", account, SafeName(Q("IMG_NAME")));
            if (!File.Exists(image + ".txt")) return "RECORD NOT FOUND";
            if (Q("ACT") == "UPD")
                File.WriteAllText(image + ".txt", req.QueryString.Value);
            else if (Q("ACT") == "DEL")
            {
                File.Delete(image + ".txt");
                File.Delete(image);
            }
            else return "ERROR UNKNOWN ACTION";
            return "SUCCESS";
        }

        case "bookmark-sync.example/slidepageup.aspx":
        {
            if (Q("pageGuid") == "") return "ERROR NO PAGE";
            string dir = Path.Combine(dataDir, "pages", account);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Hash(Q("pageGuid")) + ".txt"), req.QueryString.Value);
            return "SUCCESS|/Acct/SlidePages/" + account + "/" + Uri.EscapeDataString(Q("pageGuid"));
        }

        case "bookmark-sync.example/exception.aspx":
        case "bookmark-service.example/exception.aspx":
        {
            // The programs escape the report once more before the query's own escaping.
            string text = Uri.UnescapeDataString(Q("EXC"));
            File.AppendAllText(Path.Combine(dataDir, "exceptions.log"), DateTime.UtcNow.ToString("o") + " " + host + " " + text.Replace('\n', ' ') + "\n");
            return "SUCCESS";
        }

        case "versioncheck.example/versioncheck.aspx":
            // Versions are Major and Minor joined, as the programs send them.
            return int.TryParse(latestVersion, out int latest) && int.TryParse(Q("Version"), out int asked) && latest > asked
                ? "TRUE NEW VERSION" : "NO NEW VERSION";

        case "installs.example/insunins.aspx":
            if (Q("ActionType") != "INSTALL" && Q("ActionType") != "UNINSTALL") return "ERROR UNKNOWN ACTION";
            File.AppendAllText(Path.Combine(dataDir, "installs.log"), DateTime.UtcNow.ToString("o") + " " + Q("ActionType") + "\n");
            return "SUCCESS";

        case "bookmarks.example/getdefaultthumbnail.aspx":
        {
            // A thumbnail is held as DOMAIN_LINK/<domain name>.png in the data folder.
            string name = SafeName(Q("DomainName").ToLowerInvariant()) + ".png";
            return File.Exists(Path.Combine(dataDir, "DOMAIN_LINK", name)) ? name : "";
        }
    }
    return null;
}

// The page of a slides page: the slides held for it, as images.
string SlidePageView(string account, string pageGuid)
{
    StringBuilder html = new StringBuilder("<html><body>\n");
    string dir = Path.Combine(dataDir, "slides", account);
    if (Directory.Exists(dir))
        foreach (string record in Directory.GetFiles(dir, "*.txt"))
            if (QueryHelpers.ParseQuery(File.ReadAllText(record)).TryGetValue("Page_GUID", out var page) && page.ToString() == pageGuid)
                html.Append("<img src=\"/Acct/Slides/" + account + "/" + Uri.EscapeDataString(Path.GetFileNameWithoutExtension(record)) + "\" />\n");
    return html.Append("</body></html>").ToString();
}

void SaveUpload(IFormFile upload, string file)
{
    using FileStream stream = File.Create(file);
    upload.CopyTo(stream);
}

// The last part of a name sent by a program, which may carry a Windows path.
static string SafeName(string name)
{
    name = Path.GetFileName((name ?? "").Replace('\\', '/'));
    return name == "" || name == "." || name == ".." ? "_" : name;
}

static string Hash(string text) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).Substring(0, 32).ToLowerInvariant();

static string AccountDir(string guid) => Hash(guid);
