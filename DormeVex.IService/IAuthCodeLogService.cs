/*
 * Declares the record-keeping of auth codes per mobile number and isRegister value: adding an
 * entry, and counting, finding, checking for or invalidating those entries.
 */
using DormeVex.Entity;

namespace DormeVex.IService
{
    /// <summary>
    /// 验证码信息记录信息服务接口
    /// </summary>
    public interface IAuthCodeLogService
    {
        void Insert(AuthCodeLogEntity entity);
        int GetCount(string mobile, string isRegister);
        AuthCodeLogEntity FindEntity(string mobile, string isRegister);
        bool Exists(string mobile, string isRegister);
        void Invalidate(string mobile, string isRegister);
    }
}
