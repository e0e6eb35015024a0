/*
 * Contract for binding client numbers to a user id: add, list, remove and check existence.
 */
using System.Collections.Generic;
using DormeVex.Entity;

namespace DormeVex.DBProvider
{
    public interface IClientBindProvider
    {
        void Bind(ClientBindEntity entity);
        List<ClientBindEntity> GetList(int userId);
        void Untying(int userId, string clientNo);
        bool Exists(int userId, long clientNo);
    }
}
