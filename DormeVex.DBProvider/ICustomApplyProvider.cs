/*
 * Extends the generic entity contract for applications with a per-staff listing and task-number
 * generation.
 */
using System.Collections.Generic;
using DormeVex.Entity;

namespace DormeVex.DBProvider
{
    public interface ICustomApplyProvider: IDBProvider<CustomApplyEntity>
    {
        IEnumerable<CustomApplyEntity> findList(int staffId);
        string GetTaskNo();
    }
}
