/*
 * Declares recording a login of a mobile number and counting its logins.
 */
namespace DormeVex.IService
{
    /// <summary>
    /// 登录记录信息服务接口
    /// </summary>
    public interface ILoginLogService
    {
        void Insert(string mobile);
        int GetLoginCount(string mobile);
    }
}
