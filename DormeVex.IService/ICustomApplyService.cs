/*
 * Declares adding custom apply entries, listing those of a staffId, and getting a task number.
 */
using System.Collections.Generic;
using DormeVex.Entity;

namespace DormeVex.IService
{
    /// <summary>
    /// 剔重申请信息信息服务接口
    /// </summary>
    public interface ICustomApplyService
    {
        void Insert(CustomApplyEntity entity);
        IEnumerable<CustomApplyEntity> findList(int staffId);
        string GetTaskNo();
    }
}
