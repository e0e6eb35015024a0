/*
 * Records logins by mobile number and reads back a login count, passing each call directly to the
 * injected ILoginLogProvider with no state beyond that reference.
 */
using DormeVex.Entity;
using DormeVex.DBProvider;
using DormeVex.IService;

namespace DormeVex.Service
{
    /// <summary>
    /// 登录记录信息服务接口
    /// </summary>
    public class LoginLogService : ILoginLogService
    {
        private ILoginLogProvider provider;
        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_provider">注入ILoginLogProvider实现类</param>
        public LoginLogService(ILoginLogProvider _provider)
        {
            provider = _provider;
        }
        #endregion

        /// <summary>
        /// 保存信息
        /// </summary>
        /// <param name="mobile">手机号</param>
        public void Insert(string mobile)
        {
            provider.Insert(mobile);
        }
        
        /// <summary>
        /// 获取登陆次数
        /// </summary>
        /// <returns>登陆次数</returns>
        public int GetLoginCount(string mobile)
        {
            // The count comes entirely from the provider for this mobile; this method adds no date
            // or range filter of its own.
            return provider.GetLoginCount(mobile);
        }
    }
}
