using System.Web;

namespace DormeVex.WebApi.Models
{
    /// <summary>
    /// Login request body; these property names are the JSON fields the client sends.
    /// </summary>
    public class LoginModel
    {
        /// <summary>
        /// 用户通行证
        /// </summary>
        public string loginName { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string passwd { get; set; }
    }
}
