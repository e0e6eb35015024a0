/*
 * Declares finding a member by login name, inserting and updating members, and checking whether a
 * mobile number exists.
 */
using DormeVex.Entity;

namespace DormeVex.IService
{
    /// <summary>
    /// 客户端用户信息服务接口
    /// </summary>
    public interface IMemberService
    {
        MemberEntity FindByLoginNameEntity(string loginName);
        void Insert(MemberEntity entity);
        bool Exists(string mobile);
        void Update(MemberEntity entity);
    }
}
