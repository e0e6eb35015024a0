/*
 * Stores and looks up verification-code records per mobile and code type, using server-clock day
 * and minute windows to count, fetch and expire them.
 */
using System.Linq;
using Dapper;
using DormeVex.Entity;

namespace DormeVex.DBProvider.SQLServer
{
    internal class AuthCodeLogProvider : SQLServerProvider, IAuthCodeLogProvider
    {
        public void Insert(AuthCodeLogEntity entity)
        {
            Insert<AuthCodeLogEntity>(entity);
        }
        public int GetCount(string mobile,string isRegister)
        {
            return GetCount<AuthCodeLogEntity>(string.Format("AND MOBILE='{0}' AND datediff(day,CREATE_TIME,getdate())=0 AND AUTH_CODE_TYPE='{1}'", EscapeSql(mobile), EscapeSql(isRegister)));
        }

        public AuthCodeLogEntity FindEntity(string mobile, string isRegister)
        {
            // Returns the newest code created today whose AUTH_CODE has not been set to NULL by
            // Invalidate, or null when there is none; the day is the server calendar day, not a
            // rolling 24 hours.
            return GetList<AuthCodeLogEntity>(string.Format("AND datediff(day,CREATE_TIME,getdate())=0 AND MOBILE='{0}' AND AUTH_CODE_TYPE='{1}' AND AUTH_CODE IS NOT NULL", EscapeSql(mobile), EscapeSql(isRegister)), "CREATE_TIME DESC").FirstOrDefault();
        }
        public bool Exists(string mobile, string isRegister)
        {
            // DATEDIFF(mi) counts minute boundaries crossed, so a row created at 10:00:59 still
            // matches at 10:01:30 (difference 1) but not at 10:02:00 (difference 2).
            return (GetCount<AuthCodeLogEntity>(string.Format("AND MOBILE='{0}' AND DATEDIFF(mi,CREATE_TIME,getdate())<=1 AND AUTH_CODE_TYPE='{1}'", EscapeSql(mobile), EscapeSql(isRegister))) > 0);
        }
        public void Invalidate(string mobile, string isRegister)
        {
            // Clears the code on every row for this mobile and type, not only today's, so
            // FindEntity no longer returns any of them.
            ExecuteBySql("UPDATE S_AUTH_CODE_LOG SET AUTH_CODE=NULL WHERE MOBILE=@MOBILE AND AUTH_CODE_TYPE=@AUTH_CODE_TYPE", new { MOBILE = mobile, AUTH_CODE_TYPE = isRegister });
        }
    }
}
