/*
 * Web API authorization filter that decides, per controller or action, whether a cached login is
 * required. AuthorizeAttribute calls HandleUnauthorizedRequest only when its own IsAuthorized
 * check fails. This override then lets Ignore mode through. In Enforce mode it replies with code
 * "99" when the token header is missing or has no cached OnlineModel, and otherwise lets the
 * request continue.
 */
using System.Net.Http;
using System.Text;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using UpCore.Cache.Factory;
using UpCore.Util;
using DormeVex.WebApi.Models;

namespace DormeVex.WebApi
{
    /// <summary>
    /// AllowMultiple false lets an action-level attribute replace its controller's. Inherited true
    /// carries the base controller's attribute to subclasses.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class HandlerLoginAttribute : AuthorizeAttribute
    {
        private LoginMode _customMode;
        /// <summary>
        /// Get当前令牌
        /// </summary>
        public string Token
        {
            get
            {
                return HttpContext.Current.Request.Headers.Get("token");
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="Mode"></param>
        public HandlerLoginAttribute(LoginMode Mode)
        {
            _customMode = Mode;      
        } 
        /// <summary>
        /// 请求验证处理
        /// </summary>
        /// <param name="filterContext"></param>
        protected override void HandleUnauthorizedRequest(HttpActionContext filterContext)
        {
            //如果是匿名访问模式则不进入验证
            if (_customMode == LoginMode.Ignore)
                return;
            if (Token.IsEmpty())
            {
                ReturnOverTime(filterContext);
                return;
            }
            //验证是否登录超时
            OnlineModel _onlineModel = CacheFactory.Cache().GetCache<OnlineModel>(Token);
            if (_onlineModel == null)
            {
                // Setting Response stops the request before the action runs. The reply is still
                // HTTP 200, with code "99" in the body.
                ReturnOverTime(filterContext);
            }
        }
        private static void ReturnOverTime(HttpActionContext filterContext)
        {
            filterContext.Response = new HttpResponseMessage
            {
                Content = new StringContent(new ResponeEntity
                {
                    code = "99",
                    message = "会话超时，请重新登录！"
                }.ToJson(), Encoding.UTF8, "application/json")
            };
        }
    }
}
