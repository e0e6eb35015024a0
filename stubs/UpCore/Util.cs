// Stand-in for UpCore.Util, the utility part of the UpCore framework, which is not served:
// only the members this project calls.
using System;
using System.Configuration;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace UpCore.Util
{
    /// <summary>
    /// 读取 appSettings 配置
    /// </summary>
    public static class ConfigHelper
    {
        public static string GetValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }

    /// <summary>
    /// 类型转换扩展
    /// </summary>
    public static class Extensions
    {
        public static bool IsEmpty(this object value)
        {
            return value == null || string.IsNullOrEmpty(value.ToString());
        }

        public static int ToInt(this object value)
        {
            int result;
            int.TryParse(value == null ? null : value.ToString(), out result);
            return result;
        }

        public static DateTime ToDate(this object value)
        {
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            DateTime result;
            DateTime.TryParse(value == null ? null : value.ToString(), out result);
            return result;
        }

        public static string ToJson(this object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T ToObject<T>(this string json)
        {
            return json == null ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }
    }

    /// <summary>
    /// MD5 加密
    /// </summary>
    public static class Md5Helper
    {
        /// <param name="code">16 或 32 位</param>
        public static string MD5(string str, int code)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                string hex = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(str))).Replace("-", "").ToLower();
                return code == 16 ? hex.Substring(8, 16) : hex;
            }
        }
    }

    /// <summary>
    /// 时间计算
    /// </summary>
    public static class Time
    {
        public static double DiffMinutes(DateTime startTime, DateTime endTime)
        {
            return (endTime - startTime).TotalMinutes;
        }
    }

    /// <summary>
    /// HTTP 请求
    /// </summary>
    public static class HttpMethods
    {
        /// <summary>
        /// 以表单方式 POST，返回响应内容
        /// </summary>
        /// <param name="param">表单内容，如 data=...</param>
        public static string HttpPost(string url, string param, Encoding encoding)
        {
            encoding = encoding ?? Encoding.UTF8;
            byte[] body = encoding.GetBytes(param ?? "");
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }
    }

    /// <summary>
    /// 统一响应格式
    /// </summary>
    public class ResponeEntity
    {
        public string code { get; set; }
        public string message { get; set; }
        public object data { get; set; }
    }

    /// <summary>
    /// 分页结果
    /// </summary>
    public class PageListEntity<T>
    {
        public long total { get; set; }
        public IEnumerable<T> list { get; set; }
    }
}
