/*
 * Contract for recording verification codes per mobile and code type, then counting, fetching,
 * checking recent ones and clearing them.
 */
using DormeVex.Entity;



namespace DormeVex.DBProvider
{ 
    public interface IAuthCodeLogProvider
    {
        void Insert(AuthCodeLogEntity entity);
        int GetCount(string mobile, string isRegister);
        AuthCodeLogEntity FindEntity(string mobile, string isRegister);
        bool Exists(string mobile, string isRegister);
        void Invalidate(string mobile, string isRegister);
    }
}
