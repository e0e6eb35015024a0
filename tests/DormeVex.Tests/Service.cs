using System.Diagnostics;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Xunit;

namespace DormeVex.Tests;

/// <summary>The program, started with start.sh for the tests and stopped with stop.sh after them.</summary>
public sealed class Service : IDisposable
{
    public static readonly string Root = FindRoot(AppContext.BaseDirectory);
    public readonly HttpClient Http = new() { BaseAddress = new Uri("http://127.0.0.1:8086/"), Timeout = TimeSpan.FromMinutes(2) };
    static readonly Random random = new();

    public Service() => Run("start.sh");

    public void Dispose() => Run("stop.sh");

    /// <summary>
    /// Walks up from the test binary's folder until a folder holds start.sh. TrimEnd stops a
    /// trailing slash from making GetDirectoryName return the same folder.
    /// </summary>
    static string FindRoot(string dir) => File.Exists(Path.Combine(dir, "start.sh")) ? dir : FindRoot(Path.GetDirectoryName(dir.TrimEnd('/'))!);

    static void Run(string script)
    {
        using var process = Process.Start("bash", Path.Combine(Root, script));
        process.WaitForExit();
        // A script that exits nonzero fails the fixture, and with it every test in the collection.
        Assert.Equal(0, process.ExitCode);
    }

    public async Task<JsonNode> Send(HttpMethod method, string path, HttpContent? content = null, string? token = null)
    {
        var request = new HttpRequestMessage(method, path) { Content = content };
        if (token != null) request.Headers.Add("token", token);
        var response = await Http.SendAsync(request);
        // The body is parsed whatever the status code, so an answer that is not JSON throws here.
        return JsonNode.Parse(await response.Content.ReadAsStringAsync())!;
    }

    public Task<JsonNode> Form(string path, string? token, params (string key, string value)[] fields) =>
        Send(HttpMethod.Post, path, new FormUrlEncodedContent(fields.Select(f => KeyValuePair.Create(f.key, f.value))), token);

    public Task<JsonNode> Json(string path, object body, string? token = null) => Send(HttpMethod.Post, path, JsonContent.Create(body), token);

    public Task<JsonNode> Get(string path, string? token = null) => Send(HttpMethod.Get, path, null, token);

    /// <summary>
    /// Builds eleven digits: 13 followed by 100000000 to 999999998. For example, 123456789 gives
    /// 13123456789.
    /// </summary>
    public static string NewMobile() => "13" + random.Next(100000000, 999999999);

    /// <summary>The last code the IFS stand-in's outbox holds for a number.</summary>
    public static string SentCode(string mobile) =>
        File.ReadLines(Path.Combine(Root, "run", "outbox.txt")).Last(l => l.StartsWith(mobile + "\t")).Split('\t')[1];

    public async Task<JsonNode> Register(string mobile, string password)
    {
        await Form("authCodeLog/getCode", null, ("mobile", mobile), ("isRegister", "1"));
        return await Json("authCodeLog/register", new { mobile, code = SentCode(mobile), password, isRegister = "1" });
    }

    public async Task<string?> Login(string mobile, string password) =>
        (string?)(await Json("member/login", new { loginName = mobile, passwd = password }))["data"]?["token"];

    /// <summary>A newly registered member, logged in.</summary>
    public async Task<(string mobile, string token)> Member()
    {
        string mobile = NewMobile();
        // Every member gets password secret1, which RuleTests and JobTests rely on.
        await Register(mobile, "secret1");
        return (mobile, (await Login(mobile, "secret1"))!);
    }

    /// <summary>Uploads a file whose content is the batch id.</summary>
    public async Task<JsonNode> Upload(string? token, string batchId, string fileTag, bool withFile = true, string fileName = "idcard.jpg")
    {
        var content = new MultipartFormDataContent { { new StringContent(batchId), "batchId" }, { new StringContent(fileTag), "fileTag" } };
        if (withFile) content.Add(new StringContent(batchId), "file", fileName);
        return await Send(HttpMethod.Post, "khfw/upload", content, token);
    }
}

[CollectionDefinition("service")]
public class ServiceCollection : ICollectionFixture<Service>
{
}
