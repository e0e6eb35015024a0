/*
 * Forwards upload-record operations to the injected ICustomUploadProvider without adding logic, so
 * all persistence behavior comes from that provider. Add hands back the provider's long result
 * unchanged, and Update, Delete and findList pass their string or object keys through as given.
 */
using System.Collections.Generic;
using DormeVex.Entity;
using DormeVex.DBProvider;
using DormeVex.IService;

namespace DormeVex.Service
{
    /// <summary>
    /// 剔重上传记录信息服务接口
    /// </summary>
    public class CustomUploadService : ICustomUploadService
    {
        /// <summary>
        /// Assigned once in the constructor; every method here calls through it.
        /// </summary>
        private ICustomUploadProvider provider;
        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_provider">注入ICustomUploadProvider实现类</param>
        public CustomUploadService(ICustomUploadProvider _provider)
        {
            provider = _provider;
        }
        #endregion


        /// <summary>
        /// 保存信息
        /// </summary>
        /// <param name="entity">剔重上传记录信息</param>
        public long Add(CustomUploadEntity entity)
        {
            return provider.Add(entity);
        }

        /// <summary>
        /// 上传数据后更新状态
        /// </summary>
        /// <param name="taskId">任务编号</param>
        /// <param name="batchId">批次Id</param>
        public void Update(string taskId, string batchId)
        {
            provider.Update(taskId, batchId);
        }

        /// <summary>
        /// 删除剔重上传记录
        /// </summary>
        /// <param name="keyValue">keyValue</param>
        /// <param name="staffId">上传人Id</param>
        public void Delete(object keyValue, int staffId)
        {
            // Both the key and the uploader's staff id go to the provider, so any restriction by
            // uploader is decided there, not here.
            provider.Delete(keyValue, staffId);
        }
        public IEnumerable<CustomUploadEntity> findList(string taskId)
        {
            return provider.findList(taskId);
        }
    }
}
