// Stand-in for UpCore.DapperMap, the attribute mapping of the UpCore framework on Dapper, which is not served:
// the attributes and the IDbConnection extensions this project calls, writing SQL Server SQL from the attributes.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Dapper;
using UpCore.DapperMap.Sql;

namespace UpCore.DapperMap
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string name)
        {
            Name = name;
        }
        public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class PrimaryKeyAttribute : Attribute
    {
        public PrimaryKeyAttribute(string name)
        {
            Name = name;
        }
        public string Name { get; private set; }
        public bool autoIncrement { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnAttribute : Attribute
    {
        public ColumnAttribute(string name)
        {
            Name = name;
        }
        public string Name { get; private set; }
    }

    /// <summary>
    /// 实体映射的增删改查，条件 condsSql 以 AND 开头
    /// </summary>
    public static class DapperExtensions
    {
        private static SqlServerDialect dialect;

        public static void Configure(SqlServerDialect sqlDialect)
        {
            dialect = sqlDialect;
        }

        public static void Insert<T>(this IDbConnection connection, T entity, int? commandTimeout = null, IDbTransaction transaction = null)
        {
            var columns = Columns<T>().Where(c => c.Key != KeyName<T>()).ToList();
            string sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", TableName<T>(),
                string.Join(",", columns.Select(c => dialect.Quote(c.Key))), string.Join(",", columns.Select(c => "@" + c.Value.Name)));
            connection.Execute(sql, entity, transaction, commandTimeout);
        }

        public static long GetKey<T>(this IDbConnection connection)
        {
            return connection.ExecuteScalar<long>(dialect.IdentitySql);
        }

        public static void Update<T>(this IDbConnection connection, T entity)
        {
            string key = KeyName<T>();
            var columns = Columns<T>();
            string sql = string.Format("UPDATE {0} SET {1} WHERE {2}=@{3}", TableName<T>(),
                string.Join(",", columns.Where(c => c.Key != key).Select(c => dialect.Quote(c.Key) + "=@" + c.Value.Name)),
                dialect.Quote(key), columns.First(c => c.Key == key).Value.Name);
            connection.Execute(sql, entity);
        }

        public static void Delete<T>(this IDbConnection connection, object keyValue)
        {
            string sql = string.Format("DELETE FROM {0} WHERE {1}=@keyValue", TableName<T>(), dialect.Quote(KeyName<T>()));
            connection.Execute(sql, new { keyValue });
        }

        public static T Get<T>(this IDbConnection connection, string condsSql)
        {
            return connection.QueryFirstOrDefault<T>(SelectSql<T>(condsSql, null));
        }

        public static long GetCount<T>(this IDbConnection connection, string condsSql)
        {
            return connection.ExecuteScalar<long>(string.Format("SELECT COUNT(1) FROM {0} WHERE 1=1 {1}", TableName<T>(), condsSql));
        }

        public static IEnumerable<T> GetList<T>(this IDbConnection connection, string condsSql, string orderbySql)
        {
            return connection.Query<T>(SelectSql<T>(condsSql, orderbySql));
        }

        public static IEnumerable<T> GetPage<T>(this IDbConnection connection, string condsSql, string orderbySql, int pageIndex, int pageSize, out long total)
        {
            total = connection.GetCount<T>(condsSql);
            string orderby = string.IsNullOrEmpty(orderbySql) ? dialect.Quote(KeyName<T>()) : orderbySql;
            return connection.Query<T>(dialect.PagingSql(SelectSql<T>(condsSql, null), orderby, pageIndex, pageSize));
        }

        private static string SelectSql<T>(string condsSql, string orderbySql)
        {
            string sql = string.Format("SELECT {0} FROM {1} WHERE 1=1 {2}",
                string.Join(",", Columns<T>().Select(c => dialect.Quote(c.Key) + " AS " + dialect.Quote(c.Value.Name))), TableName<T>(), condsSql);
            return string.IsNullOrEmpty(orderbySql) ? sql : sql + " ORDER BY " + orderbySql;
        }

        private static string TableName<T>()
        {
            return dialect.Quote(typeof(T).GetCustomAttribute<TableAttribute>().Name);
        }

        private static string KeyName<T>()
        {
            var key = typeof(T).GetCustomAttribute<PrimaryKeyAttribute>();
            return key == null ? null : key.Name;
        }

        /// <summary>
        /// 列名与属性，只映射有 [Column] 的属性
        /// </summary>
        private static List<KeyValuePair<string, PropertyInfo>> Columns<T>()
        {
            return typeof(T).GetProperties()
                .Where(p => p.GetCustomAttribute<ColumnAttribute>() != null)
                .Select(p => new KeyValuePair<string, PropertyInfo>(p.GetCustomAttribute<ColumnAttribute>().Name, p))
                .ToList();
        }
    }
}

namespace UpCore.DapperMap.Sql
{
    /// <summary>
    /// SQL Server 方言
    /// </summary>
    public class SqlServerDialect
    {
        public string IdentitySql
        {
            get { return "SELECT CAST(@@IDENTITY AS BIGINT)"; }
        }

        public string Quote(string name)
        {
            return "[" + name + "]";
        }

        public string PagingSql(string sql, string orderbySql, int pageIndex, int pageSize)
        {
            int start = (Math.Max(pageIndex, 1) - 1) * pageSize + 1;
            return string.Format("SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY {0}) AS ROW_INDEX,{1}) AS T0 WHERE ROW_INDEX BETWEEN {2} AND {3}",
                orderbySql, sql.Substring("SELECT".Length), start, start + pageSize - 1);
        }
    }
}
