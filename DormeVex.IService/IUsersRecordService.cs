/*
 * Declares storing a list of user records under a taskId and clientNo, and reading back the
 * records of a taskId.
 */
using System.Collections.Generic;
using DormeVex.Entity;

namespace DormeVex.IService
{
    /// <summary>
    /// 剔重用户记录信息服务接口
    /// </summary>
    public interface IUsersRecordService
    {
        void Insert(IEnumerable<UsersRecordEntity> list, string taskId, int clientNo);
        IEnumerable<UsersRecordEntity> FindList(string taskId);
    }
}
