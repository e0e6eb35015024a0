/*
 * Checks the refusals the jobs depend on: code request limits, code checks, the login lock, which
 * routes need a token, client number checks and upload rules. Most tests compare the exact
 * "message" text, so any change to a message string on the service side breaks them. One test
 * writes code log rows straight into the run/DormeVex.db SQLite file to reach the daily limit
 * without waiting. Like JobTests, it shares the one running service and uses a fresh member or
 * number per test.
 */
using System.Text.Json.Nodes;
using Microsoft.Data.Sqlite;
using Xunit;

namespace DormeVex.Tests;

/// <summary>The rules and error paths the jobs rest on.</summary>
[Collection("service")]
public class RuleTests(Service service)
{
    static string Message(JsonNode answer) => (string)answer["message"]!;

    [Fact]
    public async Task GetCode_refuses_a_second_code_within_a_minute_and_past_the_daily_count()
    {
        string mobile = Service.NewMobile();
        // The first request succeeds. The second, for the same number right after, meets the
        // one-minute interval rule.
        await service.Form("authCodeLog/getCode", null, ("mobile", mobile), ("isRegister", "1"));
        Assert.Equal("获取验证码间隔需一分钟", Message(await service.Form("authCodeLog/getCode", null, ("mobile", mobile), ("isRegister", "1"))));

        // CodeCount (5) codes sent earlier today, more than a minute ago
        string other = Service.NewMobile();
        using (var db = new SqliteConnection("Data Source=" + Path.Combine(Service.Root, "run", "DormeVex.db")))
        {
            db.Open();
            for (int i = 0; i < 5; i++)
            {
                // Each row goes in through bound parameters, for a number that never asked for a
                // code.
                var insert = new SqliteCommand("INSERT INTO S_AUTH_CODE_LOG(MOBILE, CREATE_TIME, AUTH_CODE, AUTH_CODE_TYPE) VALUES (@mobile, @time, '123456', '1')", db);
                insert.Parameters.AddWithValue("@mobile", other);
                // The time is written as yyyy-MM-dd HH:mm:ss.fff text at today's midnight, so all
                // five rows count toward today's total.
                insert.Parameters.AddWithValue("@time", DateTime.Today.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                insert.ExecuteNonQuery();
            }
        }
        // With five codes already sent today, the next request is refused by the daily count and
        // not by the interval.
        Assert.Equal("超过5次验证", Message(await service.Form("authCodeLog/getCode", null, ("mobile", other), ("isRegister", "1"))));
    }

    [Fact]
    public async Task GetCode_checks_the_number_against_the_members()
    {
        var (mobile, token) = await service.Member();
        // A registration code is refused for a number that already has a member. A type 2 code is
        // refused without a token, and also when the number differs from the logged-in member's.
        Assert.Equal("号码已注册", Message(await service.Form("authCodeLog/getCode", null, ("mobile", mobile), ("isRegister", "1"))));
        Assert.Equal("账号未登陆", Message(await service.Form("authCodeLog/getCode", null, ("mobile", mobile), ("isRegister", "2"))));
        Assert.Equal("手机号码需为当前登录账号手机号码", Message(await service.Form("authCodeLog/getCode", token, ("mobile", Service.NewMobile()), ("isRegister", "2"))));
    }

    [Fact]
    public async Task Register_and_ChangePassword_refuse_a_wrong_or_missing_code()
    {
        string mobile = Service.NewMobile();
        Assert.Equal("验证码不存在", Message(await service.Json("authCodeLog/register", new { mobile, code = "123456", password = "p", isRegister = "1" })));
        await service.Form("authCodeLog/getCode", null, ("mobile", mobile), ("isRegister", "1"));
        // Picks a code certain to differ from the one just sent.
        string wrong = Service.SentCode(mobile) == "123456" ? "654321" : "123456";
        Assert.Equal("验证码错误", Message(await service.Json("authCodeLog/register", new { mobile, code = wrong, password = "p", isRegister = "1" })));
        // After one wrong try, even the right code is reported as missing, so a failed check uses
        // the code up. The password change fails the same way, and no member was made.
        Assert.Equal("验证码不存在", Message(await service.Json("authCodeLog/register", new { mobile, code = Service.SentCode(mobile), password = "p", isRegister = "1" })));
        Assert.Equal("验证码不存在", Message(await service.Json("member/changePassword", new { mobile, code = Service.SentCode(mobile), password = "p", isRegister = "2" })));
        Assert.Null(await service.Login(mobile, "p"));
    }

    [Fact]
    public async Task Login_refuses_an_unknown_account_a_wrong_password_and_locks_after_five()
    {
        Assert.Equal("登录帐号不存在", Message(await service.Json("member/login", new { loginName = Service.NewMobile(), passwd = "x" })));
        var (mobile, _) = await service.Member();
        for (int i = 0; i < 5; i++)
        {
            // Each try pads the number with 0 to 4 leading spaces. The test expects all five tries
            // to count against the same account, which the sixth try, with the right password,
            // finds locked.
            Assert.Equal("登录密码错误", Message(await service.Json("member/login", new { loginName = new string(' ', i) + mobile, passwd = "wrong" })));
        }
        Assert.Equal("密码输错锁定", Message(await service.Json("member/login", new { loginName = mobile, passwd = "secret1" })));
    }

    [Fact]
    public async Task Enforced_routes_need_a_live_token_and_ignored_ones_do_not()
    {
        // A missing token and a random 32-hex-digit token that no login issued must each get "99"
        // on every route listed.
        foreach (string? token in new[] { null, Guid.NewGuid().ToString("N") })
        {
            Assert.Equal("99", (string)(await service.Form("client/queryList", token))["code"]!);
            Assert.Equal("99", (string)(await service.Get("fare/query?clientNo=100001", token))["code"]!);
            Assert.Equal("99", (string)(await service.Get("fare/change", token))["code"]!);
            Assert.Equal("99", (string)(await service.Get("usersRecord/list?taskId=" + Guid.NewGuid(), token))["code"]!);
            Assert.Equal("99", (string)(await service.Form("qrCode/getQRCode", token, ("clientNo", "100001")))["code"]!);
            Assert.Equal("99", (string)(await service.Form("member/logout", token))["code"]!);
            Assert.Equal("99", (string)(await service.Upload(token, Guid.NewGuid().ToString(), "idcard"))["code"]!);
            Assert.Equal("99", (string)(await service.Form("khfw/delete", token, ("uploadId", "1")))["code"]!);
        }
        // Login, code requests and applications need no token, so these anonymous requests reach
        // their own checks and answers.
        Assert.Equal("登录帐号不存在", Message(await service.Json("member/login", new { loginName = Service.NewMobile(), passwd = "x" })));
        Assert.Equal("获取验证码成功", Message(await service.Form("authCodeLog/getCode", null, ("mobile", Service.NewMobile()), ("isRegister", "1"))));
        Assert.Equal("提交成功!", Message(await service.Json("khfw/apply", new { categoryId = 1001, clientNo = 100001 })));
    }

    [Fact]
    public async Task Client_numbers_must_exist_at_ifs_and_bind_once()
    {
        var (_, token) = await service.Member();
        // 999999 is expected to match no customer, and query, bind and bill lookup each refuse it
        // with their own message.
        Assert.Equal("查询失败", Message(await service.Json("client/query", new { clientNo = 999999 }, token)));
        Assert.Equal("当前客户号不存在！", Message(await service.Json("client/bind", new { clientNo = 999999 }, token)));
        Assert.Equal("客户不存在", Message(await service.Get("fare/query?clientNo=999999", token)));
        await service.Json("client/bind", new { clientNo = 100001 }, token);
        // Binding a number the member has already bound is refused.
        Assert.Equal("当前客户号已绑定！", Message(await service.Json("client/bind", new { clientNo = 100001 }, token)));
    }

    [Fact]
    public async Task Untying_and_GetQRCode_refuse_an_empty_client_number_and_the_qr_code_stays_in_its_folder()
    {
        var (_, token) = await service.Member();
        Assert.Equal("客户号不能为空", Message(await service.Form("client/untying", token, ("clientNo", ""))));
        Assert.Equal("客户号不能为空！", Message(await service.Form("qrCode/getQRCode", token, ("clientNo", ""))));
        // A client number with parent-folder segments is refused. The next line confirms that no
        // x.png appeared in the web project folder.
        Assert.Equal("客户号不正确！", Message(await service.Form("qrCode/getQRCode", token, ("clientNo", "/../../../x"))));
        Assert.False(File.Exists(Path.Combine(Service.Root, "DormeVex.WebApi", "x.png")));
    }

    [Fact]
    public async Task Upload_needs_a_batch_or_tag_and_a_file_of_an_allowed_type()
    {
        var (_, token) = await service.Member();
        // The refusals come in order: empty batch and tag first, then a missing file part, then a
        // file name ending in .aspx. The default idcard.jpg passes.
        Assert.Equal("参数为空!", Message(await service.Upload(token, "", "")));
        Assert.Equal("上传文件为空！", Message(await service.Upload(token, Guid.NewGuid().ToString(), "idcard", withFile: false)));
        Assert.Equal("文件类型不正确！", Message(await service.Upload(token, Guid.NewGuid().ToString(), "idcard", fileName: "idcard.aspx")));
    }

    [Fact]
    public async Task Apply_of_category_5001_is_self_meter_reading()
    {
        var (_, token) = await service.Member();
        await service.Json("khfw/apply", new { categoryId = 5001, clientNo = 100001, repairType = "其他" }, token);
        // Category 5001 stores 自助抄表 as its repair type, whatever repairType the request sent.
        Assert.Equal("自助抄表", (string)(await service.Get("khfw/caips", token))["data"]![0]!["repairType"]!);
    }
}
