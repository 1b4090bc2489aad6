/*
 * Tests the data layer against a fresh database file for each test. The constructor creates the
 * file, opens it and adds a news table, and Dispose closes and deletes it. Parameter builds
 * insert, update, delete and where statements and binds their values, and each test checks what
 * DBEngine returns for them. Further tests cover DBControler transactions and missing files, the
 * process lookup in NetDll4Exports and the ini file helpers.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using TelreLio.Common;
using TelreLio.DAL;
using Xunit;

namespace Tests
{
    public class DalTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for every test, so the GUID gives each test its
        /// own file and no test sees another test's rows.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "dal-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly DBEngine db;

        public DalTests()
        {
            db = new DBEngine(file);
            // This returns true only because the file does not exist yet; the first test checks
            // that a second call on the same file returns false.
            Assert.True(db.CreateDataBase(file));
            db.Open();
            // The autoincrement key numbers rows 1, 2, 3 and so on, and the insert asserts below
            // depend on that.
            db.ExecuteNonQuery("create table news (id integer primary key autoincrement, title text, hits integer, created datetime)", null);
        }

        public void Dispose()
        {
            db.Close();
            File.Delete(file);
        }

        /// <summary>
        /// Binds title as text and hits as Int32 and inserts them through GetInsertValue.
        /// ExecuteInsert's result is compared with the new row's id in the tests.
        /// </summary>
        private int Insert(string title, int hits)
        {
            Parameter p = new Parameter();
            p.Add("title", title);
            p.Add("hits", hits, DbType.Int32);
            return db.ExecuteInsert(p.GetInsertValue("news"), p);
        }

        [Fact]
        public void EngineRunsStatementsOnNewFile()
        {
            Assert.False(db.CreateDataBase(file));
            Assert.Equal(1, Insert("a", 1));
            Assert.Equal(2, Insert("b", 5));
            Assert.Equal(3, Insert("c", 9));
            Parameter ins = new Parameter();
            ins.Add("title", "d");
            Assert.Equal("d", ins["title"]);
            // GetInsertSQL also yields a working insert: "d" becomes row 4, and its hits stays
            // empty.
            Assert.Equal(4, db.ExecuteInsert(ins.GetInsertSQL("news"), ins));

            Parameter up = new Parameter();
            up.Add("title", "big");
            // The update sets title where hits > 4. That matches b (5) and c (9) but not a (1) or
            // d (no hits), so 2 rows change.
            up.AddW("hits", 4, DbType.Int32, SqlOperator.MoreThan);
            Assert.Equal(2, db.ExecuteNonQuery(up.GetUpdateSQL("news"), up));

            Assert.Equal(4, db.ExecuteDataTable("select * from news", null).Rows.Count);
            Assert.Equal("a", db.ExecuteDataRow("select title from news order by id", null)["title"]);
            // A query that finds no row gives null rather than an exception.
            Assert.Null(db.ExecuteDataRow("select title from news where id = 99", null));
            // count(*) comes back as a long, so the expected value is 2L and not the int 2.
            Assert.Equal(2L, db.ExecuteScalar("select count(*) from news where title = 'big'", null));

            Parameter none = new Parameter();
            none.AddW("title", "");
            // The only condition has an empty value and is dropped. The delete then affects 0
            // rows, so it does not remove the whole table.
            Assert.Equal(0, db.ExecuteNonQuery(none.GetDeleteSQL("news"), none));
            Parameter del = new Parameter();
            del.AddW("title", "big");
            Assert.Equal(2, db.ExecuteNonQuery(del.GetDeleteSQL("news"), del));
            Assert.Equal(2L, db.ExecuteScalar("select count(*) from news", null));
        }

        [Fact]
        public void ErrorsCarryTheSql()
        {
            // A failing statement raises a plain Exception whose message holds "SQL:" followed by
            // the statement text.
            Exception e = Assert.Throws<Exception>(() => db.ExecuteScalar("select nothing from nowhere", null));
            Assert.Contains("SQL:select nothing from nowhere", e.Message);
        }

        [Fact]
        public void MissingFileIsNotCreated()
        {
            string missing = Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid().ToString("N") + ".db");
            // Opening a path that does not exist throws and leaves no file behind. The
            // parameterless constructor still gives a connection that can run "select 1".
            Assert.ThrowsAny<Exception>(() => new DBControler(missing));
            Assert.False(File.Exists(missing));
            Assert.Equal(1L, new DBControler().dbunit.ExecuteScalar("select 1", null));
        }

        [Fact]
        public void ControlerCommitsAndRollsBack()
        {
            // The test's own connection is closed first, so the controller is the only one working
            // on the file.
            db.Close();
            DBControler control = new DBControler(file);
            control.BeginTransaction();
            control.dbunit.ExecuteInsert("insert into news (title) values ('kept')", null);
            control.CommitTransaction();
            control.BeginTransaction();
            control.dbunit.ExecuteInsert("insert into news (title) values ('dropped')", null);
            control.RollbackTransaction();

            // After the rollback only the committed 'kept' row is left.
            DataTable rows = control.dbunit.ExecuteDataTable("select title from news", null);
            Assert.Single(rows.Rows);
            Assert.Equal("kept", rows.Rows[0]["title"]);
            control.dbunit.Close();
        }

        [Fact]
        public void WhereTextsBindTheirValues()
        {
            // Hits 1 to 4, in order, on titles that put "apple" at the start, alone, at the end
            // and nowhere.
            Insert("apple pie", 1);
            Insert("apple", 2);
            Insert("crab apple", 3);
            Insert("pear", 4);

            // Like matches the three titles that contain "apple". LLike and RLike each match two
            // of them, each anchored on one side.
            Assert.Equal(3, Count(p => p.AddW("title", "apple", SqlOperator.Like)));
            Assert.Equal(2, Count(p => p.AddW("title", "apple", SqlOperator.LLike)));
            Assert.Equal(2, Count(p => p.AddW("title", "apple", SqlOperator.RLike)));
            Assert.Equal(3, Count(p => p.AddW("title", "pear", SqlOperator.NotEqual)));
            // With hits 1..4 and a bound of 2: > gives 3 and 4, < gives 1, >= gives 2 to 4, and <=
            // gives 1 and 2.
            Assert.Equal(2, Count(p => p.AddW("hits", 2, DbType.Int32, SqlOperator.MoreThan)));
            Assert.Equal(1, Count(p => p.AddW("hits", 2, DbType.Int32, SqlOperator.LessThan)));
            Assert.Equal(3, Count(p => p.AddW("hits", 2, DbType.Int32, SqlOperator.MoreThanOrEqual)));
            Assert.Equal(2, Count(p => p.AddW("hits", 2, DbType.Int32, SqlOperator.LessThanOrEqual)));
            // A comma list works for In on numbers and on text, both under the column's own name
            // and under another parameter name. In that form the third argument names the group
            // and the fourth the column.
            Assert.Equal(2, Count(p => p.AddW("hits", "1,4", SqlOperator.In)));
            Assert.Equal(2, Count(p => p.AddW("ids", "1,4", "pick", "hits", SqlOperator.In)));
            Assert.Equal(2, Count(p => p.AddW("title", "pear,apple", SqlOperator.In)));
            Assert.Equal(2, Count(p => p.AddW("names", "pear,apple", "pick", "title", SqlOperator.In)));
            // one group is OR'ed inside and AND'ed with the rest
            Assert.Equal(2, Count(p =>
            {
                p.AddW("t1", "pear", "g", "title");
                p.AddW("t2", "apple", "g", "title");
                // The group matches pear (hits 4) and apple (hits 2), and both have hits > 1, so
                // the count is 2.
                p.AddW("hits", 1, DbType.Int32, SqlOperator.MoreThan);
            }));
            // an empty value drops its condition unless excludeIfEmpty is off
            Assert.Equal(4, Count(p => p.AddW("title", "", SqlOperator.Equal, true)));
            Assert.Equal(0, Count(p => p.AddW("title", "", SqlOperator.Equal, false)));
            // DateTime.MinValue counts as empty, so the condition is dropped and all 4 rows come
            // back.
            Assert.Equal(4, Count(p => p.AddW("created", DateTime.MinValue, DbType.DateTime)));
        }

        /// <summary>
        /// Appends the built where clause to a select over news and binds the same Parameter, so
        /// both use the same names.
        /// </summary>
        private int Count(Action<Parameter> where)
        {
            Parameter p = new Parameter();
            where(p);
            return db.ExecuteDataTable("select * from news " + p.GetWhereSQL(), p).Rows.Count;
        }

        [Fact]
        public void IsRunningFindsProcessByName()
        {
            // The current process's name must be found, and a random name must not be.
            Assert.True(NetDll4Exports.NetDll4Exports.IsRunning(Process.GetCurrentProcess().ProcessName));
            Assert.False(NetDll4Exports.NetDll4Exports.IsRunning("no-such-process-" + Guid.NewGuid().ToString("N")));
        }

        [Fact]
        public void IniValueWrittenIsReadBack()
        {
            // Creates the settings folder first so the ini file can be written in it.
            Directory.CreateDirectory(Constants.APPDATA_PATH);
            IniFile ini = new IniFile(Constants.INI_CONFIG_PATH);
            // The second write replaces the first, non-ASCII value under the same key. A key that
            // was never written reads back as an empty string.
            ini.IniWriteValue("DalTests", "Greeting", "你好 world");
            ini.IniWriteValue("DalTests", "Greeting", "again");
            Assert.Equal("again", CommonFunction.GetIniConfigValue("DalTests", "Greeting"));
            Assert.Equal(string.Empty, CommonFunction.GetIniConfigValue("DalTests", "Missing"));
        }
    }
}
