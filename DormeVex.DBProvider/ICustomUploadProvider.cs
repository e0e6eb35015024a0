/*
 * Upload contract that adds a key-returning Add, batch-to-task tagging, an owner-only delete and
 * listing by task to the generic operations.
 */
using System.Collections.Generic;
using DormeVex.Entity;

namespace DormeVex.DBProvider
{
    public interface ICustomUploadProvider:IDBProvider<CustomUploadEntity>
    {
        long Add(CustomUploadEntity entity);
        //标记taskId 的方法
        void Update(string taskId, string batchId);
        //只删除上传人自己的附件
        void Delete(object keyValue, int staffId);

        IEnumerable<CustomUploadEntity> findList(string taskId);
    }
}
