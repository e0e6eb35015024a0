/*
 * Inserts members, checks whether a mobile is already registered, finds a member by login name
 * (null when absent) and changes a member's password.
 */
using System.Linq;
using Dapper;
using UpCore.Util;
using DormeVex.Entity;

namespace DormeVex.DBProvider.SQLServer
{
    internal class MemberProvider : SQLServerProvider, IMemberProvider
    {
        public void Insert(MemberEntity entity)
        {
            Insert<MemberEntity>(entity);
        }
        public bool Exists(string mobile)
        {
            return (GetCount<MemberEntity>(string.Format("AND MOBILE='{0}' ", EscapeSql(mobile))) > 0);
        }

        public MemberEntity FindByLoginNameEntity(string loginName)
        {
            return GetList<MemberEntity>(string.Format("AND LOGIN_NAME='{0}'", EscapeSql(loginName)), null).FirstOrDefault();
        }
        public void Update(MemberEntity entity)
        {
            // Only PASSWORD changes, using the password and loginName properties of the entity;
            // its other fields are ignored.
            string strSql = @"UPDATE S_MEMBER SET PASSWORD=@password
                 WHERE LOGIN_NAME=@loginName";
            ExecuteBySql(strSql, entity);
        }
    }
}
