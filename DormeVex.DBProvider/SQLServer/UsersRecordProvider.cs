/*
 * Saves a list of user records for one task and client number in a single transaction, and reads a
 * task's records back.
 */
using System.Collections.Generic;
using System.Data;
using Dapper;
using UpCore.DapperMap;
using DormeVex.Entity;

namespace DormeVex.DBProvider.SQLServer
{
    public class UsersRecordProvider : SQLServerProvider, IUsersRecordProvider
    {
        public void Insert(IEnumerable<UsersRecordEntity> list, string taskId, int clientNo)
        {
            using (IDbConnection conn = Connection)
            {
                using (IDbTransaction Transaction = conn.BeginTransaction())
                {
                    try
                    {
                        foreach (var entity in list)
                        {
                            // Overwrites taskId and clientNo on each entity the caller supplied
                            // before inserting it, so the caller's objects carry these values
                            // afterwards.
                            entity.taskId = taskId;
                            entity.clientNo = clientNo;

                            conn.Insert<UsersRecordEntity>(entity, null, Transaction);
                        }
                        Transaction.Commit();
                    }
                    catch
                    {
                       //事务回滚
                        Transaction.Rollback();
                        // After rollback the original exception is rethrown, so no record from the
                        // list is kept when any insert fails.
                        throw;
                    }
                }
            }

        }
        public IEnumerable<UsersRecordEntity> FindList(string taskId)
        {
            // The column aliases match the entity's property names so that Dapper can map each
            // row.
            string strSql = @"SELECT RECORD_ID AS recordId, CLIENT_NO AS clientNo, ID_CARD AS idCard, ID_NAME AS idName, REMARK AS remark FROM OC_USERS_RECORD WHERE TASK_ID=@taskId";
            return FindList<UsersRecordEntity>(strSql, new { taskId = taskId });
        }
    }
}
