/*
 * Runs SQL against one SQLite connection, which is either a file given to the constructor or an
 * in-memory database, and keeps at most one current transaction. Each Execute method builds a
 * command through CreateCommand, which binds the Parameter items via BuilldParameter and attaches
 * the current transaction. It then runs the command and disposes it in CloseCommand. Any failure
 * is rethrown as a new Exception that carries the SQL text. The connection must be opened with
 * Open before commands or BeginTransaction. CreateDataBase creates a missing file, because the
 * connection string will not create one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.IO;
using System.Linq;

namespace TelreLio.DAL
{
    public class DBEngine
    {
        /// <summary>
        /// Database file path. Only the file constructor sets it, and it is read once in
        /// CreateConnection, so it must be assigned before that call.
        /// </summary>
        private string _file;

        #region 属性字段

        /// <summary>
        /// 数据库连接对象
        /// </summary>
        private SQLiteConnection db_conn = null;
        /// <summary>
        /// 事务对象
        /// </summary>
        private SQLiteTransaction transtion = null;
        #endregion

        #region 构造方法

        /// <summary>
        /// 构造方法
        /// </summary>
        public DBEngine()
        {
            this.CreateConnection();
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="file"></param>
        public DBEngine(string file)
        {
            _file = file;
            this.CreateConnection();
        }

        /// <summary>
        /// 类折构器
        /// </summary>
        ~DBEngine()
        {
            this.Close();
        }

        #endregion

        #region 连接资源管理方法

        /// <summary>
        /// 创建数据连接
        /// </summary>
        private void CreateConnection()
        {
            // FailIfMissing makes Open throw when the file does not exist instead of creating an
            // empty database; CreateDataBase creates it first. With the parameterless constructor
            // there is no file and the database is an in-memory one.
            string sqlConnectstr = string.Format("Data Source={0};Pooling=true;FailIfMissing=true", string.IsNullOrEmpty(_file) ? ":memory:" : _file);
            // The connection is only created here, not opened. With pooling on, closing it hands
            // the underlying handle back to the pool rather than releasing the file.
            db_conn = new SQLiteConnection(sqlConnectstr);
        }

        /// <summary>
        /// 打开数据连接
        /// </summary>
        public void Open()
        {
            // A connection that is already open is left as it is, so DBControler can call this
            // from both its constructor and BeginTransaction.
            if (db_conn.State == ConnectionState.Closed)
            {
                db_conn.Open();
            }
        }

        /// <summary>
        /// 关闭数据连接
        /// </summary>
        public void Close()
        {
            // The transaction is disposed and cleared before the connection closes, so it is never
            // committed here, and the next BeginTransaction stores a new one.
            if (transtion != null)
            {
                transtion.Dispose();
                transtion = null;
            }
            try
            {
                // Errors while closing are swallowed, so Close can run from the finalizer without
                // throwing.
                if ((db_conn != null) && (db_conn.State != ConnectionState.Closed))
                {
                    db_conn.Close();
                }
            }
            catch { }
        }
        #endregion

        #region 事务提交与回滚方法,供DBControl使用

        /// <summary>
        /// 事务开始
        /// </summary>
        public void BeginTransaction()
        {

            // Needs an open connection. The stored transaction is attached by CreateCommand to
            // every later command until commit or rollback clears the field.
            transtion = db_conn.BeginTransaction();
        }

        /// <summary>
        /// 事务提交
        /// </summary>
        public void CommitTransaction()
        {
            // Without a transaction these calls do nothing. The field is cleared after commit or
            // rollback, so later commands run outside the finished transaction.
            if (transtion != null)
            {
                transtion.Commit();
                transtion = null;
            }
        }

        /// <summary>
        /// 事务回滚
        /// </summary>
        public void RollbackTransaction()
        {
            if (transtion != null)
            {
                transtion.Rollback();
                transtion = null;
            }
        }

        #endregion

        #region 创建数据库
        /// <summary>
        /// Creates an empty SQLite file only when nothing exists at path, and returns true only in
        /// that case. It does not touch this engine's connection, which keeps the file given to the
        /// constructor.
        /// </summary>
        public bool CreateDataBase(string path)
        {
            bool isCreate = false;
            if (!File.Exists(path))
            {
                string lPath = System.IO.Path.Combine(path);
                SQLiteConnection.CreateFile(lPath);
                isCreate = true;
            }
            return isCreate;
        }
        //创建索引
        private void CreateIndex(string index_name, string tb_name, string filed_name)
        {
            
           
            // SQL parameters cannot stand for identifiers, so the names are placed into the text
            // directly: ("ix_code", "stock", "code") gives "create index ix_code on stock(code);".
            // It runs through ExecuteNonQuery and so joins any open transaction.
            string strSql = string.Format("create index {0} on {1}({2});", index_name, tb_name,filed_name);
            ExecuteNonQuery(strSql, null);
        }
        #endregion
        #region SQL命令执行方法

        /// <summary>
        /// 执行增加语句
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="Parameter"></param>
        /// <returns></returns>
        public int ExecuteInsert(string cmdText, Parameter parameter)
        {
            // Returns the rowid of the inserted row rather than a count of affected rows. A
            // negative count from ExecuteNonQuery skips the rowid lookup and is returned as it is.
            int ret = -1;            
            SQLiteCommand cmd = null;
            try
            {
                cmd = CreateCommand(cmdText, parameter);
                ret = cmd.ExecuteNonQuery();
                if (ret > -1)
                {
                    // The same command, which still holds its parameters and the transaction, is
                    // reused to read last_insert_rowid(). SQLite keeps that value per connection,
                    // so it reflects the statement just run on db_conn.
                    cmd.CommandText = "select last_insert_rowid()";
                    // The 64-bit rowid is converted to int. A rowid beyond int range throws
                    // OverflowException, which the catch below rewraps. If nothing was ever
                    // inserted on this connection, SQLite reports 0.
                    ret = Convert.ToInt32(cmd.ExecuteScalar());
                    // A negative rowid is reported as 1.
                    if (0 > ret) ret = 1;
                }
            }
            catch (Exception e)
            {                
                // Only the message survives, with the SQL appended, giving "<message>
                // SQL:<cmdText>". The original exception type is not passed on as an inner
                // exception. Every Execute method below wraps errors the same way.
                throw new Exception(e.Message + " SQL:" + cmdText);                
            }
            finally
            {
                // Runs on success and on failure. cmd is still null when CreateCommand threw,
                // which CloseCommand accepts.
                CloseCommand(cmd);             
            }
            return ret;
        }
        
        /// <summary>
        ///  执行更新与删除
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="Parameter"></param>
        /// <returns></returns>
        public int ExecuteNonQuery(string cmdText, Parameter parameter)
        {
            // Used for updates, deletes and other statements with no result set. The return value
            // is whatever SQLite reports through ExecuteNonQuery.
            int ret = -1;           
            SQLiteCommand cmd = null;
            try
            {
                cmd = CreateCommand(cmdText, parameter);
                ret = cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {              
                throw new Exception(e.Message + " SQL:" + cmdText);                
            }
            finally
            {
                CloseCommand(cmd);              
            }
            return ret;
        }

        /// <summary>
        /// 执行返回数据表
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="Parameter"></param>
        /// <returns></returns>
        public DataTable ExecuteDataTable(string cmdText, Parameter parameter)
        {
            // The table exists before the query runs, so a query with no matching rows returns an
            // empty table rather than null.
            DataTable retTable = new DataTable();
            SQLiteCommand cmd = null;
            SQLiteDataAdapter da = null;
            try
            {
                cmd = CreateCommand(cmdText, parameter);
                da = new SQLiteDataAdapter(cmd);
                da.Fill(retTable);
            }
            catch (Exception e)
            {                
                throw new Exception(e.Message + " SQL:" + cmdText);                
            }
            finally
            {
                // The adapter is disposed before the command. retTable is already filled, so the
                // caller still gets its rows.
                if (null != da)
                {
                    da.Dispose();
                }
                CloseCommand(cmd);            
            }
            return retTable;
        }

        /// <summary>
        /// 执行返回数据行,读查询结果的第一行
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="Parameter"></param>
        /// <returns></returns>
        public DataRow ExecuteDataRow(string cmdText, Parameter parameter)
        {
            // Loads the whole result into a table and keeps only the first row, or null when there
            // are no rows. The returned row still belongs to that table.
            DataRow retRow = null;            
            DataTable table = ExecuteDataTable(cmdText, parameter);
            if (table != null && 0 < table.Rows.Count)
                retRow = table.Rows[0];
            return retRow;
        }

        /// <summary>   
        /// 执行返回结果集中的第一行第一列，忽略其它行或列   
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="Parameter"></param>
        /// <returns></returns>
        public object ExecuteScalar(string cmdText, Parameter parameter)
        {
            // Null means the query returned no rows, while a SQL NULL in the first cell comes back
            // as DBNull.Value.
            object retObj = null;            
            SQLiteCommand cmd = null;
            try
            {
                cmd = CreateCommand(cmdText, parameter);
                retObj = cmd.ExecuteScalar();
            }
            catch (Exception e)
            {               
                throw new Exception(e.Message + " SQL:" + cmdText);                
            }
            finally
            {
                CloseCommand(cmd);                
            }
            return retObj;
        }        

        #endregion

        #region SQL命令私有方法

        /// <summary>
        /// 建立SQL命令对象
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="Parameter"></param>
        /// <returns></returns>
        private SQLiteCommand CreateCommand(string cmdText, Parameter parameter)
        {
            // The connection is set, parameters are bound, then the text is set. A transaction is
            // attached only while one is open, so outside BeginTransaction each statement commits
            // on its own under SQLite's autocommit.
            SQLiteCommand cmd = new SQLiteCommand();
            cmd.Connection = db_conn;
            BuilldParameter(cmd, parameter);
            cmd.CommandText = cmdText;
            //SQLiteConnection不支持动态事务,所以需要手动提交事务
            if (transtion != null)
                cmd.Transaction = transtion;
         
            return cmd;
        }
        
        /// <summary>
        /// 释放SQL命令对象资源
        /// </summary>
        /// <param name="cmd"></param>
        private void CloseCommand(SQLiteCommand cmd)
        {
            // Parameters are cleared before disposal. A null cmd, left when creation failed, is
            // ignored.
            if (null != cmd)
            {
                cmd.Parameters.Clear();
                cmd.Dispose();
            }
        }
        
        /// <summary>
        /// 设置SQL命令参数
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="Parameter"></param>
        public void BuilldParameter(SQLiteCommand cmd, Parameter Parameter)
        {
            // A null Parameter, or one with no items, binds nothing and the command runs with its
            // text alone.
            if (null != Parameter && Parameter.Items.Count > 0)
            {
                // 符合条件的参数
                foreach (ParameterData param in Parameter.Items)
                {
                    // Null entries in Items are skipped without error.
                    if (null == param) continue;                   
                   
                    SQLiteParameter p = new SQLiteParameter();
                    p.ParameterName = param.ParameterName;
                    p.Value = param.Value;
                    p.DbType = param.DbType;
                    p.Size = param.Size;
                    // PD is cast by its number, so its values must line up with
                    // ParameterDirection: 1 Input, 2 Output, 3 InputOutput, 6 ReturnValue.
                    p.Direction = (ParameterDirection)param.InOut;
                    cmd.Parameters.Add(p);
                    //In条件的每一项单独绑定,名称与Parameter.GetWhereSQL写入的一致
                    if (param.SqlOperator == SqlOperator.In)
                    {
                        // For an In condition the item is still bound under its own name, and one
                        // string parameter per list entry is added beside it. A Value of "3, 5"
                        // under "@code" adds "@code_0" = "3" and "@code_1" = "5".
                        foreach (KeyValuePair<string, string> item in param.GetInParameters())
                            cmd.Parameters.Add(new SQLiteParameter(item.Key, item.Value));
                    }

                }
            }
        }
        #endregion
        private static string dbname = string.Empty;
    }
}
