/*
 * Contract for finding members by login name, creating them, checking a mobile's existence and
 * updating them.
 */
using DormeVex.Entity;

namespace DormeVex.DBProvider
{
    public interface IMemberProvider
    {
        MemberEntity FindByLoginNameEntity(string loginName);
        void Insert(MemberEntity entity);
        bool Exists(string mobile);
        void Update(MemberEntity entity);
    }
}
