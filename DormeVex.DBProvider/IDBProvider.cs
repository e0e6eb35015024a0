/*
 * Generic single-entity contract for reference-type entities: find, insert, update and delete by
 * key.
 */
namespace DormeVex.DBProvider
{
    public interface IDBProvider<T> where T : class
    {
        T FindEntity(object keyValue);
        void Insert(T entity);

        void Update(T entity);

        void Delete(object keyValue);
    }
}
