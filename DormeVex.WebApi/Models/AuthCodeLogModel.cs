using System.Web;

namespace DormeVex.WebApi.Models
{
    /// <summary>
    /// Verification-code request body; isRegister arrives as text, not a bool.
    /// </summary>
    public class AuthCodeLogModel
    {
        //验证码
        public string code { get; set; }
        /// <summary>
        /// 用户通行证
        /// </summary>
        public string mobile { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string password { get; set; }
        //是否为注册
        public string isRegister { get; set; }
        
    }
}
