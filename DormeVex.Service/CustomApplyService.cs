/*
 * Passes each call for these apply records straight to the injected ICustomApplyProvider, adding
 * no checks, caching or transformation of its own. The service holds no state beyond that provider
 * reference.
 */
using System.Collections.Generic;
using DormeVex.Entity;
using DormeVex.DBProvider;
using DormeVex.IService;

namespace DormeVex.Service
{
    /// <summary>
    /// 剔重申请信息信息服务接口
    /// </summary>
    public class CustomApplyService : ICustomApplyService
    {
        /// <summary>
        /// Set only by the constructor; every method below delegates to it.
        /// </summary>
        private ICustomApplyProvider provider;
        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_provider">注入ICustomApplyProvider实现类</param>
        public CustomApplyService(ICustomApplyProvider _provider)
        {
            provider = _provider;
        }
        #endregion

        /// <summary>
        /// 保存信息
        /// </summary>
        /// <param name="entity">剔重申请信息</param>
        public void Insert(CustomApplyEntity entity)
        {
            provider.Insert(entity);
        }
        /// <summary>
        /// Returns the provider's result for the given staff id unchanged, including whatever it
        /// yields when nothing matches.
        /// </summary>
        public IEnumerable<CustomApplyEntity> findList(int staffId)
        {
            return provider.findList(staffId);
        }
        /// <summary>
        /// 获取申请批次号
        /// </summary>
        public string GetTaskNo()
        {
            return provider.GetTaskNo();
        }
    }
}
