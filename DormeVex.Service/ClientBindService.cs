using System.Collections.Generic;
using DormeVex.Entity;
using DormeVex.DBProvider;
using DormeVex.IService;

namespace DormeVex.Service
{
    /// <summary>
    /// 终端绑定信息信息服务接口
    /// </summary>
    public class ClientBindService : IClientBindService
    {
        private IClientBindProvider provider;
        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_provider">注入IClientBindProvider实现类</param>
        public ClientBindService(IClientBindProvider _provider)
        {
            // No null check is made, so a missing provider only fails, with a
            // NullReferenceException, when a method is first called.
            provider = _provider;
        }
        #endregion

        /// <summary>
        /// 终端绑定
        /// </summary>
        /// <param name="entity">终端绑定信息</param>
        public void Bind(ClientBindEntity entity)
        {
            provider.Bind(entity);
        }

        /// <summary>
        /// 获取用户绑定终端列表
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>终端绑定列表</returns>
        public List<ClientBindEntity> GetList(int userId)
        {
            return provider.GetList(userId);
        }

        /// <summary>
        /// 终端解绑
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="clientNo">终端编码</param>
        public void Untying(int userId, string clientNo)
        {
            // Passed straight through; empty or null codes reach the provider unchanged.
            provider.Untying(userId, clientNo);
        }

        /// <summary>
        /// 判断是否已经绑定
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="clientNo">终端编码</param>
        /// <returns>已经绑定返回true，否则返回false</returns>
        public bool Exists(int userId, long clientNo)
        {
            // Here the terminal code is a long, while Untying takes it as a string; callers must
            // convert between the two.
            return provider.Exists(userId, clientNo);
        }
    }
}
