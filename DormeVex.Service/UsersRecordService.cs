/*
 * Stores and reads per-task user records by handing each call to the injected
 * IUsersRecordProvider. The service keeps only that provider reference and adds no validation.
 */
using System.Collections.Generic;
using DormeVex.Entity;
using DormeVex.DBProvider;
using DormeVex.IService;

namespace DormeVex.Service
{
    /// <summary>
    /// 剔重用户记录信息服务接口
    /// </summary>
    public class UsersRecordService : IUsersRecordService
    {
        private IUsersRecordProvider provider;
        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_provider">注入IUsersRecordProvider实现类</param>
        public UsersRecordService(IUsersRecordProvider _provider)
        {
            provider = _provider;
        }
        #endregion


        /// <summary>
        /// 保存信息
        /// </summary>
        /// <param name="list">客户信息列表</param>
        /// <param name="taskId">批次Id</param>
        public void Insert(IEnumerable<UsersRecordEntity> list, string taskId, int clientNo)
        {
            // The whole list is passed in one call with taskId and clientNo; this method neither
            // enumerates nor checks it.
            provider.Insert(list, taskId, clientNo);
        }
        /// <summary>
        /// 获取客户记录
        /// </summary>
        /// <param name="taskId">批次Id</param>
        /// <returns>客户记录列表</returns>
        public IEnumerable<UsersRecordEntity> FindList(string taskId)
        {
            // Reads back by the same kind of taskId that Insert receives, returning the provider's
            // sequence unchanged.
            return provider.FindList(taskId);
        }
    }
}
