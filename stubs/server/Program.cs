// Stand-in for the program's three https servers (www.portal.example, www.friendsapp.example and
// www.solridor.example): one small server on 127.0.0.1:443 that answers for all three names, in the
// shapes the pages read. Its self-signed certificate is made at each start and written to the path
// given as the first argument, for the program and the tests to trust as SSL_CERT_FILE. Accounts are
// seeded from seed.json and live in memory; passwords are "mailed" by printing them here.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Nodes;

// Each endpoint that touches accounts reads or changes the one shared in-memory list under a lock
// on that list; login.php and reg_email.php add the account's uid to the session set, which
// login_async.php requires before it returns that account, and forgot.php overwrites the stored
// password.
var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
var accounts = seed["accounts"].AsArray().Select(a => a.AsObject()).ToList();
var sessions = new HashSet<string>();

var names = new[] { "www.portal.example", "www.friendsapp.example", "www.solridor.example" };
var request = new CertificateRequest("CN=" + names[0], RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
var san = new SubjectAlternativeNameBuilder();
foreach (var name in names) san.AddDnsName(name);
request.CertificateExtensions.Add(san.Build());
using var created = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
var certificate = X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pkcs12), null);
File.WriteAllText(args[0], certificate.ExportCertificatePem());

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, 443, listen => listen.UseHttps(certificate)));
var app = builder.Build();

app.Use(async (context, next) =>
{
    Console.WriteLine($"{context.Request.Method} {context.Request.Host}{context.Request.Path}{context.Request.QueryString}");
    await next();
});

string Photo(JsonObject account, string kind) => $"https://www.portal.example/i/{kind}_{account["uid"]}.png";
JsonObject Find(string key, string value) => accounts.FirstOrDefault(a => !string.IsNullOrEmpty(value) && (string)a[key] == value);
string NewPassword() => Convert.ToHexString(RandomNumberGenerator.GetBytes(4)).ToLowerInvariant();

app.MapGet("/ajax/app/get_lang.php", () => Results.Text(seed["labels"].ToJsonString(), "application/json"));

app.MapGet("/ajax/app/login_async.php", (string uid) =>
{
    lock (accounts)
    {
        var account = Find("uid", uid);
        if (account == null || !sessions.Contains(uid)) return Results.Json(new { result = "0" });
        return Results.Json(new
        {
            result = "1", first_name = (string)account["first_name"], last_name = (string)account["last_name"],
            email = (string)account["email"], photo = Photo(account, "photo"), photo_cover = Photo(account, "cover")
        });
    }
});

app.MapGet("/ajax/app/forgot.php", (string email) =>
{
    lock (accounts)
    {
        var account = Find("email", email);
        if (account == null) return Results.Json(new { result = false, message = "No account uses that e-mail address." });
        account["pass"] = NewPassword();
        Console.WriteLine($"mail to {email}: your new password is {account["pass"]}");
        return Results.Json(new { result = true, message = $"A new password has been sent to {email}." });
    }
});

app.MapGet("/ajax/app/reg_email.php", (string email) =>
{
    lock (accounts)
    {
        if (string.IsNullOrWhiteSpace(email)) return Results.Json(new { result = false, message = "Enter an e-mail address." });
        if (Find("email", email) != null) return Results.Json(new { result = false, message = "That e-mail address is already registered." });
        var account = new JsonObject
        {
            ["uid"] = (accounts.Max(a => int.Parse((string)a["uid"])) + 1).ToString(), ["username"] = email, ["email"] = email,
            ["pass"] = NewPassword(), ["first_name"] = "", ["last_name"] = ""
        };
        accounts.Add(account);
        sessions.Add((string)account["uid"]);
        Console.WriteLine($"mail to {email}: your password is {account["pass"]}");
        return Results.Json(new
        {
            result = true, message = $"Welcome! Your password has been sent to {email}.",
            uid = (string)account["uid"], uid_photo = Photo(account, "photo"), uid_email = email
        });
    }
});

app.MapPost("/ajax/app/login.php", (HttpRequest http) =>
{
    var form = http.Form;
    lock (accounts)
    {
        var account = Find("email", form["email"]) ?? Find("username", form["username"]);
        if (account == null || (string)account["pass"] != form["pass"])
            return Results.Json(new { status = false, message = "Wrong e-mail, username or password." });
        sessions.Add((string)account["uid"]);
        return Results.Json(new
        {
            status = true, message = $"Welcome back, {account["first_name"]}.", data = new { uid = (string)account["uid"] },
            first_name = (string)account["first_name"], photo = Photo(account, "photo"), photo_cover = Photo(account, "cover")
        });
    }
});

app.MapGet("/ajax/app/get_users4.php", (int page) =>
{
    lock (accounts)
        return Results.Json(accounts.Skip((Math.Max(page, 1) - 1) * 20).Take(20)
            .Select(a => new { uid = (string)a["uid"], username = (string)a["username"], first_name = (string)a["first_name"], last_name = (string)a["last_name"], photo = Photo(a, "photo") }));
});

app.MapGet("/i/{name}.png", (string name) => Results.File(Path.Combine(AppContext.BaseDirectory, "blank.png"), "image/png"));

app.Run();
