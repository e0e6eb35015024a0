using System.Collections.Generic;
using DormeVex.Entity;

namespace DormeVex.DBProvider
{
    public interface ICustomUploadProvider:IDBProvider<CustomUploadEntity>
    {
        long Add(CustomUploadEntity entity);
        //标记taskId 的方法
        void Update(string taskId, string batchId);

        IEnumerable<CustomUploadEntity> findList(string taskId);
    }
}
