/*
 * Wraps one DBEngine and opens its connection as soon as it is constructed. It exposes begin,
 * commit and rollback to callers. Statements run through the public dbunit field, and DBEngine
 * attaches the open transaction to every command it builds, so everything between BeginTransaction
 * and CommitTransaction or RollbackTransaction shares that transaction. The finalizer closes the
 * connection.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.Remoting.Messaging;
using TelreLio;
using System.Security.Cryptography.X509Certificates;
using System.Data.SQLite;
using System.Security.Cryptography;

namespace TelreLio.DAL
{
    public class DBControler
    {
        #region 属性字段
        /// <summary>
        /// 数据库访问对象
        /// </summary>
        public DBEngine dbunit = null;
        /// <summary>
        /// 锁
        /// </summary>
        private object lockobj = new object();
        #endregion

        #region 构造方法

        /// <summary>
        /// 构造方法
        /// </summary>
        public DBControler()
        {
            this.dbunit = new DBEngine();
            dbunit.Open();
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="file"></param>
        public DBControler(string file)
        {
            this.dbunit = new DBEngine(file);
            dbunit.Open();
        }

        /// <summary>
        /// 类折构器
        /// </summary>
        ~DBControler()
        {
            this.dbunit.Close();
        }

        #endregion

        #region 事务提交与回滚方法,供用户使用

        /// <summary>
        /// 事务开始
        /// </summary>
        public void BeginTransaction()
        {
            // Opens the connection again first, because the engine's BeginTransaction needs it
            // open and a Close on dbunit may have run since construction.
            dbunit.Open();
            dbunit.BeginTransaction();
        }

        /// <summary>
        /// 事务提交
        /// </summary>
        public void CommitTransaction()
        {
            try
            {
                dbunit.CommitTransaction();
                //连接打开,没关闭
            }
            catch (Exception ee)
            {
                // When Commit throws, the engine has not yet cleared its transaction field, so
                // this rollback still has a transaction to undo; the exception is then passed on
                // to the caller.
                dbunit.RollbackTransaction();


                throw ee;
            }

        }

        /// <summary>
        /// 事务回滚
        /// </summary>
        public void RollbackTransaction()
        {
            dbunit.RollbackTransaction();
            //连接打开,没关闭
        }

        #endregion
    }
}
