/*
 * Base class from which each SQL Server provider here derives: it resolves a connection string,
 * hands out a freshly opened connection per operation, and wraps Dapper calls for raw SQL, stored
 * procedures, bulk copy, object mapping, counting and paging. Each helper opens its own connection
 * and disposes it before returning, so calls share no connection or transaction. Condition
 * fragments given to the mapping helpers are raw SQL text, and the providers here escape string
 * values with EscapeSql before formatting them in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Configuration;
using Dapper;
using UpCore.Util;
using UpCore.DapperMap;
using UpCore.DapperMap.Sql;


namespace DormeVex.DBProvider.SQLServer
{
    /// <summary>
    /// SQlServer数据库访问抽象基类
    /// </summary>
    /// 
    public abstract class SQLServerProvider
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public SQLServerProvider()
        {
            // Reads the connection string named DBConnection from application configuration; a
            // missing entry stops construction with ArgumentNullException.
            var connection = ConfigurationManager.ConnectionStrings["DBConnection"];
            if (connection == null)
            {
                throw new ArgumentNullException("DBConnection配置为空");
            }
            connectionString = connection.ConnectionString;
            // This static configuration runs on every construction through this constructor; the
            // string-taking constructor below does not call it.
            DapperExtensions.Configure(new SqlServerDialect());//设置Dm.数据库类型。必须设置，间接关系到分页。
        }

        public SQLServerProvider(string connString)
        {
            connectionString = connString;
        }
        #endregion
        #region 属性

        /// <summary>
        /// 数据库IDbConnection连接字符串
        /// </summary>
        public string connectionString { get; set; }

        /// <summary>
        /// 数据库IDbConnection对象
        /// </summary>
        public IDbConnection Connection
        {
            get
            {
                // Each read creates and opens a new SqlConnection that the caller owns and must
                // dispose, so two reads give two separate connections.
                IDbConnection connection = new SqlConnection(connectionString);
                connection.Open();
                return connection;
            }
        }
        #endregion

        #region 执行SQL
        /// <summary>
        /// 批量插入数据
        /// </summary>
        /// <param name="tableName">插入的表名称</param>
        /// <param name="dt">DataTable</param>
        /// <returns></returns>
        protected virtual void ExecuteBySqlBulkCopy(string tableName, DataTable dt)
        {
            // UseInternalTransaction wraps each batch in its own transaction; with the default
            // batch size the whole table is one batch, so a failure leaves no rows copied.
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(connectionString, SqlBulkCopyOptions.UseInternalTransaction))
            {
                bulkCopy.DestinationTableName = tableName;//要插入的表的表名
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    // Maps each DataTable column to the destination column of the same name, so
                    // the DataTable's column names must match the target table's.
                    bulkCopy.ColumnMappings.Add(dt.Columns[i].ColumnName, dt.Columns[i].ColumnName);
                }
                bulkCopy.WriteToServer(dt);//将提供的数据源中的所有行复制到目标表中
            }
        }

        protected virtual void ExecuteBySql(string strSql, object param)
        {
            using (IDbConnection conn = Connection)
            {
                conn.Execute(strSql, param);

            }
        }
        protected virtual void ExecuteByProc(string procName, object param)
        {

            using (IDbConnection conn = Connection)
            {
                conn.Execute(procName, param, null, null, CommandType.StoredProcedure);

            }
        }
        #endregion
        #region Query

        protected virtual IEnumerable<T> FindList<T>(string strSql, object param) where T : class, new()
        {
            using (IDbConnection conn = Connection)
            {
                // Buffered mode (true) reads all rows into memory before the using block disposes
                // the connection, so the returned sequence can still be enumerated.
                return conn.Query<T>(strSql, param, null, true, null, null);
            }
        }
        /// <summary>
        /// 查询-构建SQL
        /// </summary>
        /// <param name="sql">查询语句</param>
        /// <param name="sort">排序</param>
        /// <param name="index">索引</param>
        /// <param name="size">每页大小</param>
        /// <returns>构建后的SQL</returns>
        protected string BuildPageSQL(string sql, string sort, int index = 1, int size = 10)
        {
            //定义分页SQL语句
            string _pageSQLText = "SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY {1}) ROW_INDEX,{0}) AS  T0 WHERE ROW_INDEX BETWEEN {2} AND {3}";
            // Drops a leading SELECT keyword so the column list can follow ROW_INDEX inside the
            // template; this only applies when the input starts with SELECT.
            if (sql.StartsWith("SELECT", StringComparison.CurrentCultureIgnoreCase))
                sql = sql.Substring("SELECT".Length);
            if (index < 1)
                index = 1;
            // Pages are 1-based: index 3 with size 10 gives rows 21 to 30 of the ROW_NUMBER order,
            // with the sort text becoming its ORDER BY.
            int startIndex = (index - 1) * size + 1;//开始记录
            int endIndex = (index) * size;//结束记录

            return string.Format(_pageSQLText, sql, sort, startIndex, endIndex);
        }

        /// <summary>
        /// 查询-统计查询的记录数
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        protected string BuildTotalSQL(string sql)
        {
            //定义统计SQL语句
            StringBuilder result = new StringBuilder("SELECT COUNT(1) ");
            // Cuts everything before the first FROM, case-insensitively, so SELECT a, b FROM T
            // WHERE x=1 becomes SELECT COUNT(1) FROM T WHERE x=1; text with no FROM makes IndexOf
            // return -1 and Remove throw ArgumentOutOfRangeException.
            return result.Append(sql.Remove(0, sql.IndexOf("FROM", StringComparison.CurrentCultureIgnoreCase))).ToString();
        }

        /// <summary>
        /// Runs the count and the page query on the same connection with the same parameters and
        /// returns the total through count; both statements are derived from one query, so that
        /// query must suit both BuildTotalSQL and BuildPageSQL.
        /// </summary>
        protected IEnumerable<T> GetPagedList<T>(out int count, int index, int size, string sql, string sort, object param) where T : class, new()
        {
            using (IDbConnection conn = Connection)
            {
                //统计查询的记录数
                string totalSQL = BuildTotalSQL(sql);
                //分页查询
                string selectSQL = BuildPageSQL(sql, sort, index, size);
                //统计记录数
                count = conn.Query<int>(totalSQL, param, null, true, null, null).FirstOrDefault();

                //返回查询的记录
                return conn.Query<T>(selectSQL, param, null, true, null, null);
            }
        }
        /// <summary>
        /// 分页
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="total"></param>
        /// <param name="index"></param>
        /// <param name="size"></param>
        /// <param name="mainsql">主查询语句</param>
        /// <param name="sql">分页语句</param>
        /// <param name="sort"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        protected IEnumerable<T> GetPagedList<T>(out int total, int index, int size, string mainsql, string sql, string sort, object param) where T : class, new()
        {
            // mainsql is prepended unchanged to both the count and the page statements with no
            // separator, so it must be text that can precede each of them in one batch.
            using (IDbConnection conn = Connection)
            {
                //统计SQL语句
                string totalSQL = BuildTotalSQL(sql);
                //分页查询SQL
                string selectSQL = BuildPageSQL(sql, sort, index, size);
                //统计记录数
                total = conn.Query<int>(mainsql + totalSQL, param, null, true, null, null).FirstOrDefault();
                //返回查询的记录
                return conn.Query<T>(mainsql + selectSQL, param, null, true, null, null);
            }
        }
        #endregion

        protected T Query<T>(Func<IDbConnection, T> func) where T : class, new()
        {
            using (IDbConnection conn = Connection)
            {
                // The delegate runs while the connection is open and the connection is disposed
                // right after it returns, so the delegate must finish reading any results first.
                return func(conn);
            }
        }
        #region Dapper 对象化操作

        /// <summary>
        /// 新增对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entity"></param>
        /// <returns></returns>
        public long Insert<T>(T entity) where T : class
        {
            using (IDbConnection conn = Connection)
            {
                conn.Insert(entity);
                // The key is read on the same open connection straight after the insert and
                // returned; the providers' Insert and Bind wrappers discard it.
                return conn.GetKey<T>();
            }
        }
        /// <summary>
        /// 修改对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entity"></param>
        public void Update<T>(T entity) where T : class
        {
            using (IDbConnection conn = Connection)
            {
                conn.Update(entity);
            }
        }
        /// <summary>
        /// 删除对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="keyValue"></param>
        public void Delete<T>(Object keyValue) where T : class
        {
            using (IDbConnection conn = Connection)
            {
                conn.Delete<T>(keyValue);
            }
        }
        /// <summary>
        /// 获取指定条件的实体对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="condsSql"></param>
        /// <returns></returns>
        protected T Get<T>(string condsSql) where T : class
        {
            using (IDbConnection conn = Connection)
            {
                return conn.Get<T>(condsSql);
            }
        }
        /// <summary>
        /// 实体对象的总条数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="condsSql"></param>
        /// <returns></returns>
        public int GetCount<T>(string condsSql) where T : class
        {
            using (IDbConnection conn = Connection)
            {
                // The mapper's count is converted with ToInt so callers get a plain int, as the
                // Exists checks do when they test for > 0.
                return conn.GetCount<T>(condsSql).ToInt();
            }
        }
        /// <summary>
        /// 查询列表
        /// </summary>
        /// <param name="condsSql"></param>
        /// <param name="orderbySql"></param>
        /// <returns></returns>
        protected IEnumerable<T> GetList<T>(string condsSql, string orderbySql) where T : class
        {
            using (IDbConnection conn = Connection)
            {
                return conn.GetList<T>(condsSql, orderbySql);
            }
        }

        /// <summary>
        /// 分页列表查询
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="pageIndex">索引</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="condsSql">条件Sql</param>
        /// <param name="orderbySql">排序Sql</param>
        /// <returns></returns>
        public PageListEntity<T> GetPageList<T>(int pageIndex, int pageSize, string condsSql, string orderbySql) where T : class
        {
            using (IDbConnection conn = Connection)
            {
                long total;
                // pageIndex and pageSize go straight to the mapper's GetPage, which also reports
                // the total number of matching rows through total; the total and the rows are
                // packed into one PageListEntity.
                var rows = conn.GetPage<T>(condsSql, orderbySql, pageIndex, pageSize, out total);
                PageListEntity<T> pageEntity = new PageListEntity<T>();
                pageEntity.total = total;
                pageEntity.list = rows;
                return pageEntity;
            }
        }
        #endregion

        #region SQL操作

        /// <summary>
        /// 获取总数的sql
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        protected string GetTotalSql(string sql)
        {
            // Wraps any query as a derived table, so SELECT a FROM T WHERE x=1 becomes SELECT
            // COUNT(1) FROM (SELECT a FROM T WHERE x=1) t; SQL Server requires the alias t.
            return string.Format("SELECT COUNT(1) FROM ({0}) t", sql);
        }
        /// <summary>
        /// 执行Sql语句，返回DataTable
        /// </summary>
        /// <param name="strSql"></param>
        /// <returns></returns>
        protected DataTable GetDataTable(string strSql)
        {
            using (IDbConnection conn = Connection)
            {
                using (var rdr = conn.ExecuteReader(strSql))
                {
                    var dataTable = new DataTable();
                    // Load consumes every row from the reader before the reader and connection are
                    // disposed, so the returned DataTable stays usable.
                    dataTable.Load(rdr);
                    return dataTable;
                }
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected static string EscapeSql(string value)
        {
            // Doubles single quotes so a value such as it's becomes it''s inside a quoted literal;
            // null stays null, which string.Format writes as empty text, so MOBILE='{0}' then
            // compares against ''.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion


    }



}
