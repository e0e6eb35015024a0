/*
 * Adds, lists, removes and checks rows linking a user id to a client number, each call on its own
 * short-lived connection.
 */
using System.Collections.Generic;
using System.Linq;
using Dapper;
using DormeVex.Entity;

namespace DormeVex.DBProvider.SQLServer
{
   public class ClientBindProvider: SQLServerProvider,IClientBindProvider
    {
        public void Bind(ClientBindEntity entity)
        {
            Insert(entity);
        }

        public List<ClientBindEntity> GetList(int userId)
        {
            return this.GetList<ClientBindEntity>(string.Format("AND USER_ID='{0}'", userId), "USER_ID").ToList();
        }

        public void Untying(int userId, string clientNo)
        {
            string strSql = "DELETE FROM OC_CLIENT_BIND WHERE USER_ID=@userId AND CLIENT_NO=@clientNo";
            // Removes every row matching both user and client number; if none match, no row
            // changes and no error is raised.
            ExecuteBySql(strSql, new { userId = userId, clientNo = clientNo });
        }

        public bool Exists(int userId, long clientNo)
        {
            return (GetCount<ClientBindEntity>(string.Format("AND USER_ID={0} AND CLIENT_NO={1}", userId, clientNo)) > 0);
        }
    }
}
