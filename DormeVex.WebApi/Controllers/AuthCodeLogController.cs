/*
 * Issues SMS verification codes and registers members once a code checks out. GetCode checks the
 * isRegister type: "1" needs an unregistered number, and "2" needs the logged-in user's own
 * number. It then applies the count and interval limits from the auth-code log service and draws a
 * six-digit code. It posts the code to the SMS endpoint on the IfsHostUrl host and records it only
 * after that endpoint answers "00". Register reads back the stored code for the same mobile and
 * type, invalidates it, then checks its value and age before creating the member.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Http;
using UpCore.Util;
using DormeVex.IService;
using DormeVex.Entity;
using DormeVex.WebApi.Models;
using log4net;

namespace DormeVex.WebApi.Controllers
{
    /// <summary>
    /// 验证码控制器
    /// </summary>
    [HandlerLogin(LoginMode.Ignore)]
    public class AuthCodeLogController : ApiControllerBase
    {
        IAuthCodeLogService authCodeLogService;
        IMemberService memberService;

        /// <summary>
        /// Services are resolved from ObjectsPool when the controller is created. The class
        /// declares HandlerLogin Ignore, so both actions run without a login.
        /// </summary>
        public AuthCodeLogController()
        {
            authCodeLogService = ObjectsPool.Resolve<IAuthCodeLogService>();
            memberService = ObjectsPool.Resolve<IMemberService>();
        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("authCodeLog/getCode")]
        public HttpResponseMessage GetCode()
        {
            try
            {
                string mobile = GetRequestForm("mobile");
                string isRegister = GetRequestForm("isRegister");

                // Any isRegister value other than "1" or "2" skips both checks. It is still used
                // as the code type for the limits and the stored record.
                if ("1".Equals(isRegister))
                {
                    if (memberService.Exists(mobile))
                    {
                        return Error("号码已注册");
                    }
                }
                else if ("2".Equals(isRegister))
                {
                    // Type "2" needs a logged-in user even though this controller ignores login,
                    // so the token and its cache entry are checked here by hand.
                    if (Token.IsEmpty())
                    {
                        return Error("账号未登陆");
                    }
                    OnlineModel onlineModel = ReadCache<OnlineModel>(Token);//获取当前令牌用户
                    if (onlineModel == null)
                    {
                        return Error("账号未登陆");
                    }
                    // userName holds the member's login name, which registration sets to the
                    // mobile number. This check therefore ties the code to the caller's own phone.
                    if (!onlineModel.userName.Equals(mobile))
                    {
                        return Error("手机号码需为当前登录账号手机号码");
                    }
                }
                //手机号码获取验证码的次数
                if (authCodeLogService.GetCount(mobile, isRegister) >= (ConfigHelper.GetValue("CodeCount").ToInt()))
                {
                    // The limit comes from the CodeCount setting; once GetCount for this mobile
                    // and type reaches it, no further code is sent.
                    return Error("超过" + ConfigHelper.GetValue("CodeCount") + "次验证");
                }
                //根据类型获取时间间隔，间隔1分钟再次获取
                if (authCodeLogService.Exists(mobile, isRegister))
                {
                    // Exists reports an existing code for the same mobile and type, and the reply
                    // states a one-minute interval.
                    return Error("获取验证码间隔需一分钟");
                }

                string code;
                using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                {
                    byte[] bytes = new byte[4];
                    rng.GetBytes(bytes);
                    // The random 32-bit value modulo 899999 lies in 0..899998, so the code is
                    // always six digits, 100000..999998. For example, a value of 1,000,000 gives
                    // 100001, plus 100000, which is 200001.
                    code = (100000 + BitConverter.ToUInt32(bytes, 0) % 899999).ToString();
                }

                List<string> mobileList = new List<string>();
                mobileList.Add(mobile);
                var model = new SMSReqModel();
                model.smsContent = code;
                model.phoneList = mobileList;

                log4net.ILog log = LogManager.GetLogger("SendSMS");
                log.Info("发送短信号码:" + model.phoneList.ToJson());

                // The SMS service expects a form field named data holding the JSON of the request
                // model.
                string strParams = string.Format("data={0}", model.ToJson());

                string strResult = HttpMethods.HttpPost(ConfigHelper.GetValue("IfsHostUrl").TrimEnd('/') + "/sms/send", strParams, null);

                log.Info("接收短信接口:" + strResult.ToJson());

                // Only a reply with code "00" counts as sent; anything else ends the request
                // before the code is stored.
                ResponeEntity result = strResult.ToObject<ResponeEntity>();
                if (result.code != "00")
                {
                    return Error("手机验证码发送失败!");
                }

                // The code is stored only after a successful send, so a failed send leaves no
                // record for this mobile and type.
                AuthCodeLogEntity authCodeModel = new AuthCodeLogEntity();
                authCodeModel.mobile = mobile;
                authCodeModel.authCode = code;
                authCodeModel.authCodeType = isRegister;
                authCodeModel.createTime = DateTime.Now;
                authCodeLogService.Insert(authCodeModel);
                return Success("获取验证码成功");
            }
            catch (Exception ex)
            {
                return Error(string.Format("获取验证码异常:{0}", ex.Message));
            }
        }

        /// <summary>
        /// 验证码进行校验
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("authCodeLog/register")]
        public HttpResponseMessage Register(AuthCodeLogModel registerModel)
        {
            try
            {
                // The lookup is by mobile and type only. The submitted code value is compared
                // after the record is invalidated.
                AuthCodeLogEntity authCodeModel = authCodeLogService.FindEntity(registerModel.mobile, registerModel.isRegister);
                if (authCodeModel == null)
                {
                    return Error("验证码不存在");
                }
                // Invalidating before the comparison means a wrong guess also uses up the code, so
                // each code allows one attempt.
                authCodeLogService.Invalidate(registerModel.mobile, registerModel.isRegister);//验证码只可校验一次

                if (!authCodeModel.authCode.Equals(registerModel.code))
                {
                    return Error("验证码错误");
                }

                // Age is measured in minutes against the CodeTime setting. With CodeTime 5, a code
                // 6 minutes old is rejected and one 5 minutes old passes.
                if (Time.DiffMinutes(authCodeModel.createTime.ToDate(), DateTime.Now) > ConfigHelper.GetValue("CodeTime").ToInt())
                {
                    return Error("验证码超过" + ConfigHelper.GetValue("CodeTime") + "分钟");
                }

                //注册会员
                MemberEntity member = new MemberEntity();
                member.mobile = registerModel.mobile;
                member.loginName = registerModel.mobile;
                member.userName = registerModel.mobile;
                // The password is stored as a 32-character MD5 hash. Login hashes the submitted
                // password the same way and compares the strings.
                member.password = Md5Helper.MD5(registerModel.password, 32);
                member.createDate = DateTime.Now;
                memberService.Insert(member);

                return Success("注册成功");
            }
            catch (Exception ex)
            {
                return Error(string.Format("注册失败:{0}", ex.Message));
            }
        }
    }
}
