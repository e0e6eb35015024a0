using DormeVex.Entity;
using DormeVex.DBProvider;
using DormeVex.IService;

namespace DormeVex.Service
{
    /// <summary>
    /// 验证码信息记录信息服务接口
    /// </summary>
    public class AuthCodeLogService : IAuthCodeLogService
    {
        private IAuthCodeLogProvider provider;
        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_provider">注入IAuthCodeLogProvider实现类</param>
        public AuthCodeLogService(IAuthCodeLogProvider _provider)
        {
            // Every method passes its arguments to provider unchanged.
            provider = _provider;
        }
        #endregion

        /// <summary>
        /// 保存验证码信息
        /// </summary>
        /// <param name="entity">验证码信息</param>
        public void Insert(AuthCodeLogEntity entity)
        {
            provider.Insert(entity);
        }

        /// <summary>
        /// 根据手机号查询当天发送列表
        /// </summary>
        /// <param name="mobile">手机号</param>
        /// <param name="isRegister">是否注册</param>
        /// <returns>验证码发送次数</returns>
        public int GetCount(string mobile, string isRegister)
        {
            // Counts the current database calendar day only, including invalidated codes.
            return provider.GetCount(mobile, isRegister);
        }

        /// <summary>
        /// 根据手机号查询
        /// </summary>
        /// <param name="mobile">手机号</param>
        /// <returns>实体</returns>
        public AuthCodeLogEntity FindEntity(string mobile, string isRegister)
        {
           // Returns null when today has no valid code left.
           return provider.FindEntity(mobile, isRegister);
        }

        /// <summary>
        /// 手机号是否存在记录
        /// </summary>
        /// <param name="mobile">手机号</param>
        /// <param name="isRegister">是否注册</param>
        public bool Exists(string mobile, string isRegister)
        {
            // True for a code logged within about the last one to two minutes, counted by minute
            // boundaries.
            return provider.Exists(mobile, isRegister);
        }

        /// <summary>
        /// 作废手机号的验证码
        /// </summary>
        /// <param name="mobile">手机号</param>
        /// <param name="isRegister">是否注册</param>
        public void Invalidate(string mobile, string isRegister)
        {
            // Nulls the codes of every date for this mobile and type. The rows stay and still
            // count toward GetCount.
            provider.Invalidate(mobile, isRegister);
        }
    }
}
