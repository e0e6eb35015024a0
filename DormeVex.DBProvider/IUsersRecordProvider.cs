/*
 * Contract for storing a task's user records stamped with task and client number, and for listing
 * them by task.
 */
using System.Collections.Generic;
using DormeVex.Entity;

namespace DormeVex.DBProvider
{
    public interface IUsersRecordProvider
    {
        void Insert(IEnumerable<UsersRecordEntity> list, string taskId, int clientNo);
        IEnumerable<UsersRecordEntity> FindList(string taskId);
    }
}
