/*
 * Drives each job of the running service through the shared Service fixture and checks the JSON
 * answers. In those answers "code" is "00" on success, "01" for a refused step and "99" once a
 * token is gone. Most tests start from a fresh member made by Service.Member, so one test's
 * bindings, applications and uploads stay out of another test's lists. Besides the answers, the
 * tests read side effects: sent codes come from the outbox file through Service.SentCode, and
 * saved uploads from the web project's Upload folder. The customer numbers 100001 to 100003 are
 * expected to carry fixed names, details, bills and balances.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace DormeVex.Tests;

/// <summary>One test a job the service offers.</summary>
[Collection("service")]
public class JobTests(Service service)
{
    /// <summary>
    /// Reads the status code as a string. These tests expect "00" for success, "01" for a second
    /// use of a code, and "99" for an ended token.
    /// </summary>
    static string Code(JsonNode answer) => (string)answer["code"]!;

    [Fact]
    public async Task Test_answers_okok()
    {
        // The test route needs no token, so this also shows the service is up and answering JSON.
        var answer = await service.Get("test");
        Assert.Equal("00", Code(answer));
        Assert.Equal("okok", (string)answer["message"]!);
    }

    [Fact]
    public async Task Options_answers_the_access_control_headers()
    {
        // A bare OPTIONS request with no token or body. Single() requires each access-control
        // header to come back exactly once, and the checks look for one allowed header and one
        // allowed method inside it.
        var response = await service.Http.SendAsync(new HttpRequestMessage(HttpMethod.Options, "client/bind"));
        Assert.Equal(200, (int)response.StatusCode);
        Assert.Contains("X-Requested-With", response.Headers.GetValues("Access-Control-Allow-Headers").Single());
        Assert.Contains("OPTIONS", response.Headers.GetValues("Access-Control-Allow-Methods").Single());
    }

    [Fact]
    public async Task GetCode_sends_the_code_by_sms()
    {
        string mobile = Service.NewMobile();
        // No token is sent, and isRegister 1 asks for a registration code. The answer carries no
        // data, and the code goes to the outbox file that SentCode reads.
        var answer = await service.Form("authCodeLog/getCode", null, ("mobile", mobile), ("isRegister", "1"));
        Assert.Equal("00", Code(answer));
        Assert.Null(answer["data"]);
        // The code never appears in the answer, so only the outbox line shows that a six-digit
        // code was sent to this number.
        Assert.Matches("^[0-9]{6}$", Service.SentCode(mobile));
    }

    [Fact]
    public async Task Register_with_the_sent_code_makes_a_member_who_can_log_in()
    {
        string mobile = Service.NewMobile();
        // Register fetches a code and posts it back, so "00" here means the code from the outbox
        // was accepted.
        Assert.Equal("00", Code(await service.Register(mobile, "secret1")));
        Assert.NotNull(await service.Login(mobile, "secret1"));
    }

    [Fact]
    public async Task Login_token_opens_the_enforced_routes()
    {
        var (_, token) = await service.Member();
        // client/queryList refuses requests without a live token (see Logout_ends_the_token), so
        // "00" shows the login token is honoured.
        Assert.Equal("00", Code(await service.Form("client/queryList", token)));
    }

    [Fact]
    public async Task ChangePassword_with_a_type_2_code_changes_the_password()
    {
        var (mobile, token) = await service.Member();
        // A type 2 code is asked for with the member's token and for the member's own number.
        Assert.Equal("00", Code(await service.Form("authCodeLog/getCode", token, ("mobile", mobile), ("isRegister", "2"))));
        // The same code is posted twice. The first change succeeds, and the second, with another
        // password, is refused with "01", so one code serves one change.
        var answer = await service.Json("member/changePassword", new { mobile, code = Service.SentCode(mobile), password = "secret2", isRegister = "2" });
        Assert.Equal("00", Code(answer));
        Assert.Equal("01", Code(await service.Json("member/changePassword", new { mobile, code = Service.SentCode(mobile), password = "secret3", isRegister = "2" })));
        // Only the first new password works, and the registration password no longer does. Login
        // gives null when the answer carries no token.
        Assert.NotNull(await service.Login(mobile, "secret2"));
        Assert.Null(await service.Login(mobile, "secret1"));
    }

    [Fact]
    public async Task Logout_ends_the_token()
    {
        var (_, token) = await service.Member();
        // After logout, the same token gets "99" on an enforced route.
        Assert.Equal("00", Code(await service.Form("member/logout", token)));
        Assert.Equal("99", Code(await service.Form("client/queryList", token)));
    }

    [Fact]
    public async Task ClientQuery_returns_the_ifs_customer()
    {
        var (_, token) = await service.Member();
        // The member has bound nothing, yet the customer's details come back as the first element
        // of the data array.
        var answer = await service.Json("client/query", new { clientNo = 100002 }, token);
        Assert.Equal("00", Code(answer));
        Assert.Equal("李四", (string)answer["data"]![0]!["clientName"]!);
    }

    [Fact]
    public async Task ClientBind_binds_the_number_with_the_ifs_customers_details()
    {
        var (_, token) = await service.Member();
        Assert.Equal("00", Code(await service.Json("client/bind", new { clientNo = 100003 }, token)));
        // Single() proves the bind made exactly one entry. Its address, mobile and ID number must
        // come from the customer record, because the request sent only the number.
        var bound = (await service.Form("client/queryList", token))["data"]!.AsArray().Single()!;
        Assert.Equal("建设大道99号", (string)bound["address"]!);
        Assert.Equal("13800000003", (string)bound["mobile"]!);
        Assert.Equal("110101197803035678", (string)bound["idCard"]!);
    }

    [Fact]
    public async Task ClientQueryList_returns_only_the_members_own_customers()
    {
        var (_, token) = await service.Member();
        // A second member binds another number, which must not show up in the first member's list.
        // clientNo comes back as a JSON number.
        var (_, other) = await service.Member();
        await service.Json("client/bind", new { clientNo = 100001 }, token);
        await service.Json("client/bind", new { clientNo = 100002 }, other);
        var list = (await service.Form("client/queryList", token))["data"]!.AsArray();
        Assert.Equal(100001, (long)list.Single()!["clientNo"]!);
    }

    [Fact]
    public async Task Untying_unbinds_one_number()
    {
        var (_, token) = await service.Member();
        await service.Json("client/bind", new { clientNo = 100001 }, token);
        await service.Json("client/bind", new { clientNo = 100002 }, token);
        // The number to unbind goes as a form field, and the other binding must stay.
        Assert.Equal("00", Code(await service.Form("client/untying", token, ("clientNo", "100001"))));
        var list = (await service.Form("client/queryList", token))["data"]!.AsArray();
        Assert.Equal(100002, (long)list.Single()!["clientNo"]!);
    }

    [Fact]
    public async Task FareQuery_returns_the_customers_bills()
    {
        var (_, token) = await service.Member();
        // Bills are looked up without binding the number first, and the months are expected in
        // ascending order.
        var bills = (await service.Get("fare/query?clientNo=100001", token))["data"]!.AsArray();
        Assert.Equal(new[] { "202610", "202611", "202612" }, bills.Select(b => (string)b!["fareMonth"]!));
    }

    [Fact]
    public async Task FareChange_sums_the_unpaid_balance_of_each_bound_customer()
    {
        var (_, token) = await service.Member();
        await service.Json("client/bind", new { clientNo = 100001 }, token);
        await service.Json("client/bind", new { clientNo = 100002 }, token);
        // There is one entry per bound customer, in bind order here. 100001 has balance -56.5 with
        // the not-written-off flag, and 100002 has 0 with the written-off flag.
        var clients = (await service.Get("fare/change", token))["data"]!.AsArray();
        Assert.Equal(new[] { -56.5m, 0m }, clients.Select(c => (decimal)c!["balance"]!));
        Assert.Equal(new[] { "未销账", "已销账" }, clients.Select(c => (string)c!["writeFlag"]!));
        Assert.Equal(new[] { "幸福路1号", "和平街8号" }, clients.Select(c => (string)c!["address"]!));
    }

    [Fact]
    public async Task Upload_saves_the_file_and_answers_its_id()
    {
        var (_, token) = await service.Member();
        string batch = Guid.NewGuid().ToString();
        // Service.Upload posts a file whose text is the batch id, which lets the folder check
        // below find this test's file among all the others.
        var answer = await service.Upload(token, batch, "idcard");
        Assert.Equal("00", Code(answer));
        Assert.True((long)answer["data"]! > 0);
        // Files are saved under Upload/yyyyMM in the web project folder, and the check needs just
        // one file there holding this batch's text.
        var folder = Path.Combine(Service.Root, "DormeVex.WebApi", "Upload", DateTime.Now.ToString("yyyyMM"));
        Assert.Contains(Directory.GetFiles(folder), f => File.ReadAllText(f) == batch);
    }

    [Fact]
    public async Task Apply_stores_the_application_with_a_new_task_number_and_takes_the_batchs_uploads()
    {
        var (_, token) = await service.Member();
        string batch = Guid.NewGuid().ToString();
        // The upload's id is kept to show later that the application took over this very upload.
        long uploadId = (long)(await service.Upload(token, batch, "idcard"))["data"]!;
        Assert.Equal("00", Code(await service.Json("khfw/apply", new { categoryId = 1001, clientNo = 100001, batchId = batch }, token)));
        // The second application names no batch, so it should get a task number of its own and no
        // uploads.
        Assert.Equal("00", Code(await service.Json("khfw/apply", new { categoryId = 1002, clientNo = 100001 }, token)));
        var applies = (await service.Get("khfw/caips", token))["data"]!.AsArray();
        Assert.NotEqual((string)applies[0]!["taskNo"]!, (string)applies[1]!["taskNo"]!);
        var first = applies.Single(a => (int)a!["categoryId"]! == 1001)!;
        // Taking a batch sets each of its uploads' taskId to the application's taskId.
        Assert.Equal(uploadId, (long)first["uploadList"]![0]!["uploadId"]!);
        Assert.Equal((string)first["taskId"]!, (string)first["uploadList"]![0]!["taskId"]!);
    }

    [Fact]
    public async Task Caips_returns_the_members_applications_newest_first_with_their_uploads()
    {
        var (_, token) = await service.Member();
        string batch = Guid.NewGuid().ToString();
        await service.Upload(token, batch, "idcard");
        await service.Json("khfw/apply", new { categoryId = 1001, clientNo = 100001, batchId = batch }, token);
        await service.Json("khfw/apply", new { categoryId = 1002, clientNo = 100001 }, token);
        var applies = (await service.Get("khfw/caips", token))["data"]!.AsArray();
        // Newest first: 1002 was applied for last and comes first. Only the older 1001 application
        // carries the batch's upload and its file tag.
        Assert.Equal(new[] { 1002, 1001 }, applies.Select(a => (int)a!["categoryId"]!));
        Assert.Empty(applies[0]!["uploadList"]!.AsArray());
        Assert.Equal("idcard", (string)applies[1]!["uploadList"]![0]!["fileTag"]!);
    }

    [Fact]
    public async Task Delete_removes_the_upload()
    {
        var (_, token) = await service.Member();
        string batch = Guid.NewGuid().ToString();
        long kept = (long)(await service.Upload(token, batch, "idcard"))["data"]!;
        long deleted = (long)(await service.Upload(token, batch, "house"))["data"]!;
        var (_, other) = await service.Member();
        // The owner deletes the second upload, then another member asks to delete the first; the
        // answer to that second request is not checked.
        Assert.Equal("00", Code(await service.Form("khfw/delete", token, ("uploadId", deleted.ToString()))));
        await service.Form("khfw/delete", other, ("uploadId", kept.ToString()));
        await service.Json("khfw/apply", new { categoryId = 1001, clientNo = 100001, batchId = batch }, token);
        var uploads = (await service.Get("khfw/caips", token))["data"]![0]!["uploadList"]!.AsArray();
        // Only the first upload is attached, so the owner's delete worked and the other member's
        // request removed nothing.
        Assert.Equal(kept, (long)uploads.Single()!["uploadId"]!);
    }

    [Fact]
    public async Task UsersRecordList_returns_the_users_of_a_3001_application()
    {
        var (_, token) = await service.Member();
        var users = new[] { new { idCard = "110101199001011234", idName = "赵六", remark = "户主" }, new { idCard = "110101199202022345", idName = "钱七", remark = "" } };
        // A 3001 application carries a user list, which is stored against the new application's
        // taskId.
        await service.Json("khfw/apply", new { categoryId = 3001, clientNo = 100001, userList = users }, token);
        string taskId = (string)(await service.Get("khfw/caips", token))["data"]![0]!["taskId"]!;
        var list = (await service.Get("usersRecord/list?taskId=" + taskId, token))["data"]!.AsArray();
        // Order() keeps the check free of the order in which the service returns users, and each
        // user must carry the application's client number.
        Assert.Equal(new[] { "赵六", "钱七" }, list.Select(u => (string)u!["idName"]!).Order());
        Assert.All(list, u => Assert.Equal(100001, (int)u!["clientNo"]!));
    }

    [Fact]
    public async Task GetQRCode_answers_two_image_urls_the_service_serves()
    {
        var (_, token) = await service.Member();
        // The answer's data holds payUrl and aliCodeImg, and both are fetched back from the
        // service.
        var answer = await service.Form("qrCode/getQRCode", token, ("clientNo", "100001"));
        Assert.Equal("00", Code(answer));
        foreach (string url in new[] { (string)answer["data"]!["payUrl"]!, (string)answer["data"]!["aliCodeImg"]! })
        {
            var image = await service.Http.GetAsync(url);
            Assert.StartsWith("image/", image.Content.Headers.ContentType!.MediaType);
            // The first four bytes must be the PNG signature, so each URL serves a PNG image and
            // not some other body.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, (await image.Content.ReadAsByteArrayAsync())[..4]);
        }
    }
}
