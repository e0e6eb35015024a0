/*
 * Records uploaded attachments, later tags every file in a batch with a task id, deletes a file
 * only for the staff member who uploaded it, and lists files by task. Add returns the generated
 * key; the generic IDBProvider members throw NotSupportedException, and Insert and Delete(object)
 * can be reached only through an interface reference.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using UpCore.Util;
using DormeVex.Entity;

namespace DormeVex.DBProvider.SQLServer
{
    public class CustomUploadProvider : SQLServerProvider, ICustomUploadProvider
    {
        public long Add(CustomUploadEntity entity)
        {
            using (IDbConnection conn = Connection)
            {
                var strSql = @"INSERT INTO OC_CUSTOM_UPLOAD(UPLOAD_FILE_ID,BATCH_ID,FILE_NAME,UPLOAD_FILE,FILE_TAG,CREATE_TIME,CREATE_STAFF_ID) output INSERTED.UPLOAD_ID
                 VALUES(@uploadFileId,@batchId,@fileName,@uploadFile,@fileTag,getdate(),@createStaffId)";
                // OUTPUT INSERTED.UPLOAD_ID returns the new key in the insert's result set, and
                // FirstOrDefault yields 0 if no row comes back.
                return conn.Query<long>(strSql, new { uploadFileId = entity.uploadFileId, batchId = entity.batchId, fileName = entity.fileName, uploadFile = entity.uploadFile, fileTag = entity.fileTag, createStaffId = entity.createStaffId }).FirstOrDefault();
            }
        }

        public void Update(string taskId, string batchId)
        {
            // Updates all rows that share the batch id, so one call attaches a whole batch of
            // uploads to the task.
            string strSql = @"UPDATE OC_CUSTOM_UPLOAD SET TASK_ID=@taskId WHERE BATCH_ID=@batchId";
            ExecuteBySql(strSql, new { taskId = taskId, batchId = batchId });
        }

        public void Delete(object keyValue, int staffId)
        {
            string strSql = @"DELETE FROM OC_CUSTOM_UPLOAD
                 WHERE UPLOAD_ID=@UPLOAD_ID AND CREATE_STAFF_ID=@CREATE_STAFF_ID";
            // If the id exists but another staff member created it, zero rows are deleted and no
            // error is raised.
            ExecuteBySql(strSql, new { UPLOAD_ID = keyValue.ToInt(), CREATE_STAFF_ID = staffId });
        }

        public IEnumerable<CustomUploadEntity> findList(string taskId)
        {
            var condsSQL = string.Format(" AND TASK_ID = '{0}'", EscapeSql(taskId));

            return GetList<CustomUploadEntity>(condsSQL, null);
        }


        public CustomUploadEntity FindEntity(object keyValue)
        {
            throw new NotSupportedException();
        }

        void IDBProvider<CustomUploadEntity>.Insert(CustomUploadEntity entity)
        {
            throw new NotSupportedException();
        }

        void IDBProvider<CustomUploadEntity>.Delete(object keyValue)
        {
            throw new NotSupportedException();
        }

        public void Update(CustomUploadEntity entity)
        {
            throw new NotSupportedException();
        }
    }
}
