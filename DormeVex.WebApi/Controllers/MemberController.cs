/*
 * Handles member login, password change by SMS code, and logout. Login looks up the member and
 * refuses once the failed-login count reaches the LoginCount setting. It then compares MD5 hashes
 * and, on success, caches an OnlineModel under a fresh Guid token for eight hours and returns the
 * token for later requests to send in the token header. Password change repeats the code checks of
 * registration. Logout deletes the token's cache entry. Logout enforces login, while the class
 * itself ignores it.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using UpCore.Util;
using DormeVex.Entity;
using DormeVex.IService;
using DormeVex.WebApi.Models;

namespace DormeVex.WebApi.Controllers
{
    /// <summary>
    /// 会员控制器
    /// </summary>
    [HandlerLogin(LoginMode.Ignore)]
    public class MemberController : ApiControllerBase
    {
        IMemberService memberService;
        ILoginLogService loginLogService;
        IAuthCodeLogService authCodeLogService;

        public MemberController()
        {
            memberService = ObjectsPool.Resolve<IMemberService>();
            loginLogService = ObjectsPool.Resolve<ILoginLogService>();
            authCodeLogService = ObjectsPool.Resolve<IAuthCodeLogService>();
        }
        /// <summary>
        /// 登录
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("member/login")]
        public HttpResponseMessage Login(LoginModel loginModel)
        {
            try
            {
                // A missing loginName makes Trim throw, and the catch turns that into an error
                // reply.
                string loginName = loginModel.loginName.Trim();
                string passwd = loginModel.passwd;

                MemberEntity member = memberService.FindByLoginNameEntity(loginName);
                if (member == null)
                {
                    return Error("登录帐号不存在");
                }

                //已经表示该用户访问次数
                if (loginLogService.GetLoginCount(loginName) >= (ConfigHelper.GetValue("LoginCount").ToInt()))
                {
                    // The lock is checked before the password, so a locked account is refused even
                    // with the right password.
                    return Error("密码输错锁定");
                }

                var passwordMd5 = Md5Helper.MD5(passwd, 32);
                if (!passwordMd5.Equals(member.password))
                {
                    // Each failed password is recorded under the login name, which is what
                    // GetLoginCount reads for the lock check.
                    loginLogService.Insert(loginName);
                    return Error("登录密码错误");
                }
                // The token is 32 hex digits without dashes and serves as the session's cache key.
                var token = Guid.NewGuid().ToString("N");
                OnlineModel onlineModel = new OnlineModel();
                onlineModel.userId = member.userId;
                onlineModel.userName = member.loginName;
                // Written through the base WriteCache, so the session expires eight hours after
                // login.
                WriteCache<OnlineModel>(onlineModel, token);
                return Success("登录成功", new { token = token });
            }
            catch (Exception ex)
            {
                return Error(string.Format("登录失败:{0}", ex.Message));
            }
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("member/changePassword")]
        public HttpResponseMessage ChangePassword(AuthCodeLogModel registerModel)
        {
            try
            {
                // Looked up by the mobile and isRegister pair that GetCode stored, so the client
                // must send the type it requested the code with.
                AuthCodeLogEntity authCodeModel = authCodeLogService.FindEntity(registerModel.mobile, registerModel.isRegister);
                if (authCodeModel == null)
                {
                    return Error("验证码不存在");
                }
                // As in registration, a wrong code still uses up the stored one.
                authCodeLogService.Invalidate(registerModel.mobile, registerModel.isRegister);//验证码只可校验一次

                if (!authCodeModel.authCode.Equals(registerModel.code))
                {
                    return Error("验证码错误");
                }

                if (Time.DiffMinutes(authCodeModel.createTime.ToDate(), DateTime.Now) > ConfigHelper.GetValue("CodeTime").ToInt())
                {
                    return Error("验证码超过" + ConfigHelper.GetValue("CodeTime") + "分钟");
                }

                //修改密码会员
                MemberEntity member = new MemberEntity();
                // Only loginName and password are set. The mobile number is used as the login
                // name, which registration also sets to the mobile number.
                member.loginName = registerModel.mobile;
                member.password = Md5Helper.MD5(registerModel.password, 32);
                memberService.Update(member);

                return Success("修改密码成功");
            }
            catch (Exception ex)
            {
                return Error(string.Format("修改密码失败:{0}", ex.Message));
            }
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        /// <returns></returns>
        [HandlerLogin(LoginMode.Enforce)]
        [HttpPost, Route("member/logout")]
        public HttpResponseMessage Logout()
        {
            try
            {              
                // Removing the cache entry ends the session at once, and the login filter then
                // answers this token with code "99".
                RemoveCache(Token);
                return Success("退出登录成功！");
            }
            catch (Exception ex)
            {
                return Error(string.Format("退出登录失败:{0}", ex.Message));
            }
        }
    }
}
