// Stand-in for the online account server ("Eliot") the app calls, which can't be had here: the routes of notes/eliot.md §8, in memory.
// Start: dotnet run --project stubs/EliotServer -- 5080   (listens on http://127.0.0.1:5080/; the port defaults to 5080)
// and point the app at it with GREENUP_ELIOT_URL=http://127.0.0.1:5080/ (the app keeps each endpoint's path).
// Users are told apart by the "oid" (else the first "emails") claim of the unsigned JWT in the UserToken header or the
// bearer token; plants, devices and consents belong to that user. Nothing is kept after the server stops.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
var builder = WebApplication.CreateBuilder();
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull);
var app = builder.Build();

var gate = new object();
var plants = new List<Plant>();
var devices = new List<JsonObject>();                       // stored as sent by the app, plus id, ownerId, status, activationDate
var consents = new Dictionary<(string User, string Doc), string>();   // accepted version per user and document
var versions = new Dictionary<string, string> { ["ToU"] = "1", ["Privacy_Policy"] = "1" };
string[] plantTypes = { "Hospital", "Hotel", "House", "Office" };
var nodeOptions = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

app.Use(async (ctx, next) =>
{
    await next();
    Console.WriteLine($"{ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}");
});

// Client-credentials token of the app (POST {authority}oauth2/token, form body).
app.MapPost("/{tenant}/oauth2/token", async (HttpRequest req) =>
{
    var form = req.HasFormContentType ? await req.ReadFormAsync() : null;
    if (form == null || form["grant_type"].ToString() != "client_credentials") return Results.BadRequest(new { error = "unsupported_grant_type" });
    // Any non-empty client_id and client_secret is given a token in this stub, unlike a real OAuth
    // 2.0 client-credentials endpoint, which answers invalid_client for credentials it does not
    // know.
    if (string.IsNullOrEmpty(form["client_id"]) || string.IsNullOrEmpty(form["client_secret"])) return Results.Json(new { error = "invalid_client" }, statusCode: 401);
    long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    var claims = new JsonObject { ["aud"] = form["resource"].ToString(), ["appid"] = form["client_id"].ToString(), ["iat"] = now, ["exp"] = now + 3600 };
    // The token is unsigned ("alg" none and an empty third part), unlike the tokens a real OAuth
    // 2.0 server issues, which are signed.
    string token = Base64Url("{\"alg\":\"none\",\"typ\":\"JWT\"}") + "." + Base64Url(claims.ToJsonString()) + ".";
    return Results.Json(new Dictionary<string, string>
    {
        ["token_type"] = "Bearer", ["expires_in"] = "3600", ["expires_on"] = (now + 3600).ToString(),
        ["resource"] = form["resource"].ToString(), ["access_token"] = token
    });
});

// Every API call carries the subscription key and a user token (bearer, or UserToken on the terms routes).
RouteGroupBuilder Api(string prefix) => app.MapGroup(prefix).AddEndpointFilter(async (ctx, next) =>
{
    var req = ctx.HttpContext.Request;
    string? user = UserOf(req.Headers["UserToken"]) ?? UserOf(req.Headers.Authorization);
    // Only the presence of the subscription key is checked, so any value passes in this stub,
    // unlike Azure API Management, which answers 401 for a key it does not know.
    if (string.IsNullOrEmpty(req.Headers["Ocp-Apim-Subscription-Key"]) || user == null) return Results.Unauthorized();
    ctx.HttpContext.Items["user"] = user;
    return await next(ctx);
});
static string U(HttpContext c) => (string)c.Items["user"]!;

var data = Api("/servicecatalog/api/v2.0");
data.MapGet("/plants", (HttpContext c) => { lock (gate) return Results.Json(plants.Where(p => p.OwnerId == U(c)).ToList()); });
data.MapPost("/plants", (Plant plant, HttpContext c) =>
{
    string? type = plant.Type == null ? null : plantTypes.FirstOrDefault(t => t.Equals(plant.Type, StringComparison.OrdinalIgnoreCase));
    if (plant.Type != null && type == null) return Results.BadRequest(new { message = $"Unknown plant type {plant.Type}" });
    plant.Type = type;
    plant.Id = Guid.NewGuid().ToString();
    plant.OwnerId = U(c);
    lock (gate) plants.Add(plant);
    return Results.Created($"plants/{plant.Id}", plant);
});
data.MapDelete("/plants/{id}", (string id, HttpContext c) =>
{
    lock (gate) return plants.RemoveAll(p => p.Id == id && p.OwnerId == U(c)) > 0 ? Results.Json(new { }) : Results.NotFound();
});
data.MapGet("/modules", (HttpContext c) =>
{
    lock (gate) return Results.Text("[" + string.Join(",", devices.Where(d => Str(d, "ownerId") == U(c)).Select(d => d.ToJsonString())) + "]", "application/json");
});
data.MapPatch("/modules/{id}", async (string id, HttpContext c) =>
{
    var changes = await ReadObject(c.Request);
    lock (gate)
    {
        var device = devices.FirstOrDefault(d => Str(d, "id") == id && Str(d, "ownerId") == U(c));
        if (device == null) return Results.NotFound();
        if (changes == null) return Results.BadRequest();
        foreach (var (key, value) in changes.ToList())
            if (key is not ("id" or "ownerId" or "plantId")) device[key] = value?.DeepClone();
        return Results.NoContent();
    }
});

var deviceApi = Api("/devicemanagement/api/v1.0");
deviceApi.MapPost("/device", async (HttpContext c) =>
{
    var device = await ReadObject(c.Request);
    if (device == null || Str(device, "serialNumber") == null || Str(device, "macAddress") == null) return Results.BadRequest(new { message = "serialNumber and macAddress are required" });
    lock (gate)
    {
        if (!plants.Any(p => p.Id == Str(device, "plantId") && p.OwnerId == U(c))) return Results.BadRequest(new { message = "Unknown plantId" });
        string id = Str(device, "id") ?? Guid.NewGuid().ToString();
        if (devices.Any(d => Str(d, "id") == id || Mac(Str(d, "macAddress")) == Mac(Str(device, "macAddress"))))
            return Results.Conflict(new { message = "Device already commissioned" });
        device["id"] = id;
        device["ownerId"] = U(c);
        device["status"] = "Commissioned";
        device["activationDate"] = DateTime.UtcNow.ToString("o");
        device["gatewayInstallation"] ??= false;
        devices.Add(device);
        return Results.Json(new { deviceId = id, primaryKey = Key(), secondaryKey = Key() });
    }
});
deviceApi.MapDelete("/device/{id}", (string id, HttpContext c) =>
{
    lock (gate) return devices.RemoveAll(d => Str(d, "id") == id && Str(d, "ownerId") == U(c)) > 0 ? Results.Json(new { }) : Results.NotFound();
});
deviceApi.MapPost("/device/{id}/commands", async (string id, HttpContext c) =>
{
    var body = await ReadObject(c.Request);
    lock (gate)
    {
        if (!devices.Any(d => Str(d, "id") == id && Str(d, "ownerId") == U(c))) return Results.NotFound();
        if (body?["command"] == null) return Results.BadRequest(new { message = "command is required" });
        return Results.Text(new JsonObject { ["deviceId"] = id, ["command"] = body["command"]!.DeepClone(), ["status"] = "Queued" }.ToJsonString(), "application/json");
    }
});

// Terms of use and privacy policy: the current version, the user's consent, and the documents themselves.
var terms = Api("/termsandconditions/api/V1.0");
string DocUrl(HttpRequest r, string doc, string lang) => $"{r.Scheme}://{r.Host}/termsandconditions/documents/{doc}/{versions[doc]}/{Uri.EscapeDataString(lang)}";
terms.MapGet("/termsofuse/version", (string? documentType, string? extension, HttpRequest r) =>
    documentType == null || !versions.ContainsKey(documentType) ? Results.BadRequest(new { message = "Unknown documentType" })
        : Results.Json(new { version = versions[documentType], url = DocUrl(r, documentType, "en-GB"), extension }));
terms.MapGet("/consent", (string? documentType, string? language, string? extension, HttpContext c) =>
{
    if (documentType == null || !versions.ContainsKey(documentType)) return Results.BadRequest(new { message = "Unknown documentType" });
    string lang = string.IsNullOrEmpty(language) ? "en-GB" : language;
    string? accepted;
    lock (gate) consents.TryGetValue((U(c), documentType), out accepted);
    string action = accepted == versions[documentType] ? "None" : accepted == null ? "Consent" : "Update";
    return Results.Json(new { requiredAction = action, language = lang, extension, url = DocUrl(c.Request, documentType, lang), version = versions[documentType] });
});
terms.MapPost("/consent", (string? documentType, string? version, HttpContext c) =>
{
    if (documentType == null || !versions.ContainsKey(documentType)) return Results.BadRequest(new { message = "Unknown documentType" });
    lock (gate) consents[(U(c), documentType)] = string.IsNullOrEmpty(version) ? versions[documentType] : version;
    return Results.NoContent();
});
app.MapGet("/termsandconditions/documents/{doc}/{version}/{language}", (string doc, string version, string language) =>
{
    if (!versions.ContainsKey(doc)) return Results.NotFound();
    string title = doc == "ToU" ? "Terms of use" : "Privacy policy";
    string text = doc == "ToU"
        ? "By using this app you agree to use the charging station and your account as described in this document."
        : "Your account keeps your plants and commissioned stations; they are used only to provide the service.";
    return Results.Content($"<html lang=\"{System.Net.WebUtility.HtmlEncode(language)}\"><body><h1>{title}</h1><p>Version {System.Net.WebUtility.HtmlEncode(version)}.</p><p>{text}</p></body></html>", "text/html; charset=utf-8");
});

app.Run();

// The user of an unsigned JWT: its "oid" claim, else its first "emails" entry; null when absent, unreadable or expired.
static string? UserOf(string? token)
{
    if (string.IsNullOrWhiteSpace(token)) return null;
    if (token.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) token = token[7..];
    string[] parts = token.Split('.');
    if (parts.Length < 2) return null;
    try
    {
        string b64 = parts[1].Replace('-', '+').Replace('_', '/');
        using var doc = JsonDocument.Parse(Convert.FromBase64String(b64.PadRight(b64.Length + (4 - b64.Length % 4) % 4, '=')));
        var root = doc.RootElement;
        if (root.TryGetProperty("exp", out var exp) && exp.ValueKind == JsonValueKind.Number && exp.GetInt64() < DateTimeOffset.UtcNow.ToUnixTimeSeconds()) return null;
        if (root.TryGetProperty("oid", out var oid) && oid.ValueKind == JsonValueKind.String && oid.GetString() != "") return oid.GetString();
        if (root.TryGetProperty("emails", out var emails) && emails.ValueKind == JsonValueKind.Array && emails.GetArrayLength() > 0
            && emails[0].ValueKind == JsonValueKind.String && emails[0].GetString() != "") return emails[0].GetString();
        return null;
    }
    catch (Exception e) when (e is FormatException or JsonException) { return null; }
}
static string Base64Url(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
static string Key() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
static string? Str(JsonObject o, string name) => o.TryGetPropertyValue(name, out var v) && v is JsonValue j && j.TryGetValue(out string? s) ? s : null;
static string? Mac(string? mac) => mac?.Replace(":", "").Replace("-", "").ToUpperInvariant();
async Task<JsonObject?> ReadObject(HttpRequest r)
{
    try { return await JsonNode.ParseAsync(r.Body, nodeOptions) as JsonObject; }
    catch (JsonException) { return null; }
}

class Plant
{
    public string? Id { get; set; }
    public string? OwnerId { get; set; }
    public string? Name { get; set; }
    public string? Type { get; set; }
    public string? Status { get; set; }
    public string? Country { get; set; }
    public string? ZipCode { get; set; }
    public string? Address { get; set; }
}
