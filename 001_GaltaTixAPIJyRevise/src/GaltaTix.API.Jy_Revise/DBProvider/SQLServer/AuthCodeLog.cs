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
            return GetList<AuthCodeLogEntity>(string.Format("AND datediff(day,CREATE_TIME,getdate())=0 AND MOBILE='{0}' AND AUTH_CODE_TYPE='{1}'", EscapeSql(mobile), EscapeSql(isRegister)), "CREATE_TIME DESC").FirstOrDefault();
        }
        public bool Exists(string mobile, string isRegister)
        {
            return (GetCount<AuthCodeLogEntity>(string.Format("AND MOBILE='{0}' AND DATEDIFF(mi,CREATE_TIME,getdate())<=1 AND AUTH_CODE_TYPE='{1}'", EscapeSql(mobile), EscapeSql(isRegister))) > 0);
        }
    }
}
