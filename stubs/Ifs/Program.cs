// Stand-in for the IFS service (customers, bills and SMS), which cannot be had here: an HTTP server on 127.0.0.1
// that answers /client/query and /fare/query from the customers and bills in its data file, and appends each
// message of /sms/send to an outbox file. Answers are ResponeEntity JSON: code ("00" is success), message, data.
// Usage: dotnet Ifs.dll PORT DATA_FILE OUTBOX_FILE
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;

int port = int.Parse(args[0]);
var data = JsonNode.Parse(File.ReadAllText(args[1]))!;
string outbox = args[2];
var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.WriteLine("IFS stand-in listening on 127.0.0.1:" + port);
while (true)
{
    var context = listener.GetContext();
    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
    var form = HttpUtility.ParseQueryString(body);
    object answer;
    try
    {
        answer = context.Request.Url!.AbsolutePath switch
        {
            "/sms/send" => SendSms(JsonNode.Parse(form["data"] ?? "{}")!),
            "/client/query" => Query("clients", JsonNode.Parse(form["data"] ?? "{}")?["clientNo"]?.ToString()),
            "/fare/query" => Query("fares", form["clientNo"]),
            _ => new { code = "04", message = "接口不存在" }
        };
    }
    catch (JsonException e)
    {
        answer = new { code = "02", message = "参数错误:" + e.Message };
    }
    byte[] reply = JsonSerializer.SerializeToUtf8Bytes(answer);
    context.Response.ContentType = "application/json; charset=utf-8";
    context.Response.OutputStream.Write(reply);
    context.Response.Close();
}

object SendSms(JsonNode message)
{
    var phones = message["phoneList"]?.AsArray().Select(p => p!.ToString()).ToList() ?? new List<string>();
    if (phones.Count == 0)
    {
        return new { code = "03", message = "号码为空" };
    }
    File.AppendAllText(outbox, string.Join(",", phones) + "\t" + message["smsContent"] + "\n");
    return new { code = "00", message = "发送成功" };
}

// The records of a customer, found by clientNo; a customer that is not in the clients list is refused.
object Query(string list, string? clientNo)
{
    if (!data["clients"]!.AsArray().Any(c => c!["clientNo"]!.ToString() == clientNo))
    {
        return new { code = "01", message = "客户不存在" };
    }
    var found = data[list]!.AsArray().Where(r => r!["clientNo"]!.ToString() == clientNo).Select(r => r!.DeepClone()).ToArray();
    return new { code = "00", message = "查询成功", data = new JsonArray(found) };
}
