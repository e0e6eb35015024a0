using DormeVex.Entity;
using DormeVex.DBProvider;
using DormeVex.IService;

namespace DormeVex.Service
{
    /// <summary>
    /// 客户端用户信息服务接口
    /// </summary>
    public class MemberService : IMemberService
    {
        private IMemberProvider provider;
        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_provider">注入IMemberProvider实现类</param>
        public MemberService(IMemberProvider _provider)
        {
            // The provider is stored without a null check.
            provider = _provider;
        }
        #endregion

        /// <summary>
        /// 根据登录名查找会员实体
        /// </summary>
        /// <returns>会员信息</returns>
        public MemberEntity FindByLoginNameEntity(string loginName)
        {
            return provider.FindByLoginNameEntity(loginName);
        }
        /// <summary>
        /// 保存客户端用户
        /// </summary>
        /// <param name="entity">客户端用户信息</param>
        public void Insert(MemberEntity entity)
        {
            // No Exists check is made before inserting here.
            provider.Insert(entity);
        }
        /// <summary>
        /// 判断客户端用户是否存在
        /// </summary>
        /// <param name="mobile">手机号</param>
        /// <returns>如果客户端用户存在返回true，否则返回false</returns>
        public bool Exists(string mobile)
        {
            // Existence is checked by mobile, while FindByLoginNameEntity looks members up by
            // login name.
            return provider.Exists(mobile);
        }

        /// <summary>
        /// 更新手机
        /// </summary>
        /// <param name="entity">客户端用户信息</param>
        public void Update(MemberEntity entity)
        {
            // The whole entity goes to the provider; which of its fields are written is decided
            // there.
            provider.Update(entity);
        }
    }
}
