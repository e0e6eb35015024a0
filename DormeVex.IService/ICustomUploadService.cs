/*
 * Declares work on upload records: adding one, which yields a long, updating by taskId and
 * batchId, deleting by key value and staffId, and listing a task's records.
 */
using System.Collections.Generic;
using DormeVex.Entity;

namespace DormeVex.IService
{
    /// <summary>
    /// 剔重上传记录信息服务接口
    /// </summary>
    public interface ICustomUploadService
    {
        long Add(CustomUploadEntity entity);
        void Update(string taskId, string batchId);
        void Delete(object keyValue, int staffId);
        IEnumerable<CustomUploadEntity> findList(string taskId);
    }
}
