/*
 * Declares binding a client to a user, listing a user's bound clients, removing one binding and
 * checking whether a user and a client are bound.
 */
using System.Collections.Generic;
using DormeVex.Entity;

namespace DormeVex.IService
{
    /// <summary>
    /// 终端绑定信息信息服务接口
    /// </summary>
    public interface IClientBindService
    {
        void Bind(ClientBindEntity entity);
        List<ClientBindEntity> GetList(int userId);
        void Untying(int userId, string clientNo);
        bool Exists(int userId, long clientNo);
    }
}
