/*
 * Base class for the API controllers. It gives them a logger, the login token from the request's
 * "token" header, cache helpers, one JSON reply format, and helpers for form fields and
 * Base64-encoded JSON parameters. A login is an OnlineModel cached under the token as key. Token,
 * CurrentUser and CurrentUserId all read the entry that the member login action writes. Every
 * reply builder ends in the three-argument Error, which wraps code, message and data into a
 * ResponeEntity sent as UTF-8 JSON.
 */
using Autofac;
using System;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Web.Http;
using UpCore.Cache.Factory;
using UpCore.Util;
using UpCore.Util.Log;
using DormeVex.WebApi.Models;

namespace DormeVex.WebApi.Controllers
{
    /// <summary>
    /// Declared on the base class and inherited, so every derived controller requires a cached
    /// login unless it or its action declares its own HandlerLogin. Because AllowMultiple is false,
    /// the more specific attribute replaces this one.
    /// </summary>
    [HandlerLogin(LoginMode.Enforce)]
    public abstract class ApiControllerBase : ApiController
    {
        #region 属性

        private Log _logger;

        /// <summary>
        /// 日志
        /// </summary>
        public Log Logger
        {
            get
            {
                // Created on first use and then reused. It is named after the runtime type, so
                // each derived controller logs under its own class name.
                return _logger ?? (_logger = LogFactory.GetLogger(GetType().ToString()));
            }
        }

        /// <summary>
        /// 从Hander中获取Token
        /// </summary>
        public string Token
        {
            get
            {
                // Null when the header is absent. Callers test it with IsEmpty before using it as
                // a cache key.
                return HttpContext.Current.Request.Headers.Get("token");
            }
        }

        #endregion

        #region 缓存操作

        /// <summary>
        /// 写入缓存 绝对过期时间（T时间后过期）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <param name="cacheKey"></param>
        public void WriteCache<T>(T value, string cacheKey) where T : class
        {
            // The expiry is an absolute time eight hours from now, so an entry written at 09:00
            // expires at 17:00.
            CacheFactory.Cache().WriteCache(value, cacheKey, DateTime.Now.AddHours(8));//默认8小时
        }
        /// <summary>
        /// 读取缓存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="cacheKey"></param>
        /// <returns></returns>
        public T ReadCache<T>(string cacheKey) where T : class
        {
            return CacheFactory.Cache().GetCache<T>(cacheKey);
        }
        /// <summary>
        /// 删除缓存
        /// </summary>
        /// <param name="cacheKey"></param>
        public void RemoveCache(string cacheKey)
        {
            CacheFactory.Cache().RemoveCache(cacheKey);
        }
        #endregion

        #region 统一响应API格式

        /// <summary>
        /// 返回成功
        /// </summary>
        /// <param name="_msg">信息</param>
        /// <returns></returns>
        protected virtual HttpResponseMessage Success(string _msg)
        {
            // Success replies reuse the three-argument builder with code "00". The HTTP status is
            // the same for success and failure, so clients tell them apart by this code.
            return Error("00", _msg, null);
        }
        /// <summary>
        /// 返回成功携带数据
        /// </summary>
        /// <param name="_msg"></param>
        /// <param name="_data"></param>
        /// <returns></returns>
        protected virtual HttpResponseMessage Success(string _msg, object _data)
        {
            return Error("00", _msg, _data);
        }
        /// <summary>
        /// 返回错误信息
        /// </summary>
        /// <param name="_msg">信息</param>
        /// <returns></returns>
        protected virtual HttpResponseMessage Error(string _msg)
        {
            // Code "01" marks a failure; the login filter uses "99" for an expired session.
            return Error("01", _msg, null);
        }

        /// <summary>
        /// 返回错误信息
        /// </summary>
        /// <param name="_msg"></param>
        /// <param name="_data"></param>
        /// <returns></returns>
        protected virtual HttpResponseMessage Error(string _msg, object _data)
        {
            return Error("01", _msg, _data);
        }

        /// <summary>
        /// 返回错误信息
        /// </summary>
        /// <param name="_code">code</param>
        /// <param name="_msg">信息</param>
        /// <returns></returns>
        protected virtual HttpResponseMessage Error(string _code, string _msg, object _data)
        {
            // No status code is set, so HttpResponseMessage keeps its default 200 OK and the
            // outcome lives only in the JSON body's code field.
            return new HttpResponseMessage
            {
                Content = new StringContent(new ResponeEntity { code = _code, message = _msg, data = _data }.ToJson(), Encoding.UTF8, "application/json")
            };
        }


        #endregion
        /// <summary>
        /// 获取传入的From表单数据
        /// </summary>
        /// <returns></returns>
        public string RequestForm(string keyFrom)
        {
            // A missing field comes back as an empty string, whereas GetRequestForm passes the
            // null through.
            return HttpContext.Current.Request.Form[keyFrom] ?? "";
        }

        #region 请求数据
        /// <summary>
        /// 获取对象数据类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="strParams"></param>
        /// <returns></returns>
        public T GetRequestData<T>(string strParams) where T : class
        {
            // The parameter is Base64 of UTF-8 JSON. Empty input gives null, and text that is not
            // valid Base64 makes Convert.FromBase64String throw FormatException.
            if (!strParams.IsEmpty())
            {
                var contentbyte = Convert.FromBase64String(strParams);
                string dataStr = Encoding.UTF8.GetString(contentbyte);//base64解析                  
                return dataStr.ToObject<T>();
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 获取对象数据类型
        /// </summary>
        /// <param name="strParams"></param>
        /// <returns></returns>
        public string GetRequestData(string strParams)
        {
            // Same decoding as the generic overload, but it returns the raw JSON text, and an
            // empty string instead of null for empty input.
            if (!strParams.IsEmpty())
            {
                var contentbyte = Convert.FromBase64String(strParams);
                return Encoding.UTF8.GetString(contentbyte);//base64解析
            }
            return "";
        }
        #endregion

        /// <summary>
        /// Get当前登录用户ID
        /// </summary>
        public int CurrentUserId
        {
            get
            {
                // A missing token yields 0 without touching the cache. With a token, the id comes
                // from the cached OnlineModel that login stored under it.
                if (Token.IsEmpty())
                {
                    return 0;
                }
                return this.CurrentUser().userId;
            }
        }

        /// <summary>
        /// Get当前登录用户Model
        /// </summary>
        public OnlineModel CurrentUser()
        {
            // The token itself is the cache key, exactly as written by the login action.
            return CacheFactory.Cache().GetCache<OnlineModel>(Token);
        }
        /// <summary>
        /// 获取传入的From表单数据
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetRequestForm(string key)
        {
            return HttpContext.Current.Request.Form[key];
        }


    }
}
