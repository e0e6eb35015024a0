/*
 * Contract for logging a login by name and counting that name's logins.
 */
namespace DormeVex.DBProvider
{
    public interface ILoginLogProvider
    {
        void Insert(string mobile);
        int GetLoginCount(string mobile);
    }

}
