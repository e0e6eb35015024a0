/*
 * Logs each login by name with the server time and counts how many logins a name has on the
 * current server calendar day.
 */
using System.Data;
using System.Linq;
using Dapper;

namespace DormeVex.DBProvider.SQLServer
{
   internal class LoginLogProvider:SQLServerProvider,ILoginLogProvider
    {
        public void Insert(string mobile)
        {
            var strSql = @"INSERT INTO S_LOGIN_LOG(LOGIN_NAME,LOGIN_DATE) VALUES(@LOGIN_NAME,GetDate())";
            ExecuteBySql(strSql, new { LOGIN_NAME = mobile });
        }
        public int GetLoginCount(string mobile)
        {
            using (IDbConnection conn = Connection)
            {
                var strSql = @"SELECT COUNT(1) FROM S_LOGIN_LOG
                 WHERE LOGIN_NAME=@LOGIN_NAME AND datediff(day,LOGIN_DATE,getdate())=0 ";
                // COUNT always returns one row, so FirstOrDefault yields the count, which is 0
                // when there were no logins today.
                return conn.Query<int>(strSql, new { LOGIN_NAME = mobile }).FirstOrDefault();
            }
        }
    }
}
