/*
 * Runs ClsSqlQuerys, ClsCollapsibleList and ClsTableStruct against a real PostgreSQL database
 * built once per test run by TestDatabase's static constructor. Each test first calls Use to write
 * the provider file and settings the code under test reads, then builds its own tables through
 * Table or Loans and checks results with Execute, which goes straight to the database. All tests
 * share one database, so each works on a table named for it and drops and recreates it before use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using CommonClass;
using Npgsql;
using Xunit;

namespace Program.Tests
{
    // The test database for every database test: a fresh database on the PostgreSQL server that .ci/run starts
    // (PGTEST_HOST, PGTEST_PORT; user postgres), holding the Oracle dictionary views of
    // stubs/PostgresClients/OracleDictionary.sql. Use(type) writes XML_Providers.xml with the project's own
    // Encrypt (provider 1 active, provider 2 inactive) and sets DBConnProviderID, DatabaseType and DbType.
    public static class TestDatabase
    {
        /// <summary>
        /// Pooling=false makes every Close end the server session, which the session count in the
        /// conditional test relies on.
        /// </summary>
        public static readonly string Server = "Host=" + (Environment.GetEnvironmentVariable("PGTEST_HOST") ?? "127.0.0.1") +
            ";Port=" + (Environment.GetEnvironmentVariable("PGTEST_PORT") ?? "54329") + ";Username=postgres;Pooling=false";
        public static readonly string ConnectionString = Server + ";Database=programtests";
        /// <summary>
        /// Runs once, on first use of TestDatabase, after the field initializers above, so Server
        /// and ConnectionString are already set.
        /// </summary>
        static TestDatabase()
        {
            using (var conn = new NpgsqlConnection(Server + ";Database=postgres"))
            {
                conn.Open();
                // With (force) ends sessions still attached from an earlier run, which would
                // otherwise block the drop.
                new NpgsqlCommand("drop database if exists programtests with (force)", conn).ExecuteNonQuery();
                new NpgsqlCommand("create database programtests", conn).ExecuteNonQuery();
            }
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder, one parent per pass, until the folder holding
            // stubs is found.
            while (!File.Exists(Path.Combine(folder, "stubs/PostgresClients/OracleDictionary.sql")))
            {
                folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            }
            // Runs the whole script in one command on the new database, creating the dictionary
            // views the schema tests query.
            Execute(File.ReadAllText(Path.Combine(folder, "stubs/PostgresClients/OracleDictionary.sql")));
        }

        // Returns the repository folder that RepositoryPath names; XmlDataBasePath is "Xml/".
        public static string Use(string databaseType, string connectionString = null)
        {
            string repository = TestSettings.NewFolder();
            Directory.CreateDirectory(repository + "Xml");
            // Both rows carry the same encrypted string and differ only in IsActive, so provider 2
            // exists but is inactive.
            string row = "<Row ProviderId='{0}' ProviderType='{1}' IsActive='{2}'><ConnectionString>{3}</ConnectionString></Row>";
            string encrypted = EncryptDecrypt.Encrypt(connectionString ?? ConnectionString, "<ConnectionStringKey>");
            File.WriteAllText(repository + "Xml/XML_Providers.xml", "<Rows>" + string.Format(row, 1, databaseType, "true", encrypted) +
                string.Format(row, 2, databaseType, "false", encrypted) + "</Rows>");
            // DatabaseType and DbType both get the type, so the code under test sees it whichever
            // key it reads.
            TestSettings.Set("RepositoryPath", repository, "XmlDataBasePath", "Xml/", "DBConnProviderID", "1",
                "DatabaseType", databaseType, "DbType", databaseType);
            return repository;
        }

        // Runs SQL on the test database with values as parameters @p0, @p1, ...; returns the first value.
        public static object Execute(string sql, params object[] values)
        {
            using (var conn = new NpgsqlConnection(ConnectionString))
            using (var cmd = new NpgsqlCommand(sql, conn))
            {
                conn.Open();
                for (int i = 0; i < values.Length; i++)
                {
                    // Names are p0, p1 and so on, matching the @p0 markers in the SQL.
                    cmd.Parameters.AddWithValue("p" + i, values[i]);
                }
                // Gives the first column of the first row, or null when the statement returns no
                // rows, as DDL does.
                return cmd.ExecuteScalar();
            }
        }
    }

    public class DatabaseTests
    {
        private readonly ClsSqlQuerys queries = new ClsSqlQuerys();

        // A fresh table t_<name> (id integer, name varchar, amount numeric) with the given rows.
        private static string Table(string name, params (int id, string name, decimal? amount)[] rows)
        {
            string table = "t_" + name;
            // Both statements go in one command; dropping first lets a test run again on a
            // leftover table.
            TestDatabase.Execute($"drop table if exists {table}; create table {table} (id integer, name varchar(40), amount numeric(10,2))");
            foreach (var row in rows)
            {
                // A C# null is sent as DBNull.Value so the column gets SQL NULL.
                TestDatabase.Execute($"insert into {table} values (@p0, @p1, @p2)", row.id, (object)row.name ?? DBNull.Value, (object)row.amount ?? DBNull.Value);
            }
            return table;
        }

        // Sessions open under the given application name.
        private static long Sessions(string application) => (long)TestDatabase.Execute("select count(*) from pg_stat_activity where application_name = @p0", application);

        [Fact]
        public void ReturnDataSetFillsOneTablePerQueryThroughTheOracleType()
        {
            TestDatabase.Use("Oracle");
            string table = Table("dataset", (1, "alpha", 10.5m), (2, "beta", null));

            // Result tables are named by query position, "0" and "1"; count(*) comes back as a
            // long.
            DataSet ds = queries.FunPubStaReturnDataSet(new[] { $"select name from {table} order by id", $"select count(*) from {table}" });

            Assert.Equal(new[] { "alpha", "beta" }, ds.Tables["0"].Rows.Cast<DataRow>().Select(r => r["name"]));
            Assert.Equal(2L, ds.Tables["1"].Rows[0][0]);
        }

        [Fact]
        public void AccessTypeRunsOverOdbcWithTheSqliteDriver()
        {
            string conn = "Driver=SQLite3;Database=" + TestSettings.NewFolder() + "access.db";
            TestDatabase.Use("Access", conn);

            // Through ODBC the create table reports 0 rows and the insert 1, giving {0, 1}.
            Assert.Equal(new List<int> { 0, 1 }, queries.FunPubStaReturnExecuteNonQuery(new[] { "create table access_master (id integer, name varchar(20))", "insert into access_master values (1, 'alpha')" }));
            Assert.Equal(1, queries.FunPubStaReturnExecuteNonQuery("insert into access_master values (2, 'beta')"));
            DataSet ds = queries.FunPubStaReturnDataSet(new[] { "select name from access_master order by id" });

            Assert.Equal(new[] { "alpha", "beta" }, ds.Tables["0"].Rows.Cast<DataRow>().Select(r => r["name"]));
            // Compared as text because the driver decides the scalar's type.
            Assert.Equal("2", queries.FunPubStaReturnExecuteScalar("select max(id) from access_master").ToString());
        }

        [Fact]
        public void ExecuteNonQueryAndScalarWriteAndReadTheConfiguredDatabase()
        {
            TestDatabase.Use("Oracle");
            string table = Table("single", (1, "alpha", 1.5m));

            Assert.Equal(1, queries.FunPubStaReturnExecuteNonQuery($"insert into {table} values (2, 'beta', 2)"));
            // Both rows change; the sum then is 1.5*2 + 2*2 = 7.
            Assert.Equal(2, queries.FunPubStaReturnExecuteNonQuery($"update {table} set amount = amount * 2"));

            Assert.Equal(7m, queries.FunPubStaReturnExecuteScalar($"select sum(amount) from {table}"));
            Assert.Equal("beta", queries.FunPubStaReturnDataSet($"select name from {table} where id = 2").Tables[0].Rows[0][0]);
        }

        [Fact]
        public void ProviderIdOverloadsUseTheProviderRowAndRefuseAnInactiveOne()
        {
            TestDatabase.Use("Oracle");
            // The settings now name Excel, so the provider-id calls must take the type from
            // provider row 1.
            TestSettings.Set("DatabaseType", "Excel", "DbType", "Excel");
            string table = Table("provider", (1, "alpha", 1m));

            Assert.Equal(1, queries.FunPubStaReturnExecuteNonQuery(1, $"insert into {table} values (2, 'beta', 2)"));
            // After this the table holds ids 2 and 3, so the count is 2 and the sum is 2 + 3 = 5.
            Assert.Equal(new List<int> { 1, 1 }, queries.FunPubStaReturnExecuteNonQuery(1, new[] { $"insert into {table} values (3, 'gamma', 3)", $"delete from {table} where id = 1" }));
            Assert.Equal(2L, queries.FunPubStaReturnExecuteScalar(1, $"select count(*) from {table}"));
            Assert.Equal(new[] { "beta", "gamma" }, queries.FunPubStaReturnDataSet(1, $"select name from {table} order by id").Tables[0].Rows.Cast<DataRow>().Select(r => r[0]));
            Assert.Equal(5m, queries.FunPubStaReturnDataSet(1, new[] { $"select sum(amount) from {table}" }).Tables["0"].Rows[0][0]);
            // A missing table throws rather than returning an empty set.
            Assert.ThrowsAny<Exception>(() => queries.FunPubStaReturnDataSet(1, "select name from t_missing"));

            Assert.Equal("Provider is In-Active", Assert.Throws<Exception>(() => queries.FunPubStaReturnExecuteScalar(2, "select 1")).Message);
            Assert.Equal("Provider is In-Active", Assert.Throws<Exception>(() => queries.FunPubStaReturnDataSet(2, "select 1")).Message);
        }

        [Fact]
        public void BatchedExecuteNonQueryCommitsEveryStatementOrRollsAllBack()
        {
            TestDatabase.Use("Oracle");
            string table = Table("batch");

            // The second statement inserts two rows, so each statement reports its own count: {1,
            // 2}.
            Assert.Equal(new List<int> { 1, 2 }, queries.FunPubStaReturnExecuteNonQuery(new[] { $"insert into {table} values (1, 'a', 1)", $"insert into {table} values (2, 'b', 2), (3, 'c', 3)" }));
            Exception failed = Assert.Throws<Exception>(() => queries.FunPubStaReturnExecuteNonQuery(new[] { $"delete from {table}", "insert into t_missing values (1)" }));

            Assert.Contains("t_missing", failed.Message);
            // Still 3 rows: the delete that ran before the failing insert was rolled back with it.
            Assert.Equal(3L, TestDatabase.Execute($"select count(*) from {table}"));
        }

        [Fact]
        public void ConditionalExecuteNonQueryRunsOnlyWhenTheConditionFindsNoRow()
        {
            TestDatabase.Use("Oracle", TestDatabase.ConnectionString + ";Application Name=conditional");
            string table = Table("conditional", (1, "alpha", 1m));

            // The condition finds id 1, so nothing runs and the result is the single key -1 with a
            // null list.
            Dictionary<int, List<int>> blocked = queries.FunPubConditionalExecuteNonQuery($"select 1 from {table} where id = 1", new List<string> { $"insert into {table} values (1, 'again', 1)" });
            // Waits up to 20 times 100 ms for the connection opened under the application name to
            // close, then requires it closed.
            for (int wait = 0; wait < 20 && Sessions("conditional") > 0; wait++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(0L, Sessions("conditional"));
            // No row has id 2, so both statements run: the insert gives 1 and the update 2, under
            // key 1; each amount becomes 9, summing to 18.
            Dictionary<int, List<int>> run = queries.FunPubConditionalExecuteNonQuery($"select 1 from {table} where id = 2", new List<string> { $"insert into {table} values (2, 'beta', 2)", $"update {table} set amount = 9" });

            Assert.Equal(new[] { -1 }, blocked.Keys);
            Assert.Null(blocked[-1]);
            Assert.Equal(new List<int> { 1, 2 }, run[1]);
            Assert.Equal(18m, TestDatabase.Execute($"select sum(amount) from {table}"));
        }

        [Fact]
        public void ConditionalQueryListRunsAllQueriesOnlyWhenNoConditionFindsARow()
        {
            TestDatabase.Use("Oracle");
            string table = Table("conditions", (1, "alpha", 1m));
            var free = new ClsConditionalQuery { PropPubStrQueryId = "free", PropPubStrCondQuery = $"select 1 from {table} where id = 5", PropPubStrExeQuery = new List<string> { $"insert into {table} values (5, 'e', 5)" } };
            var plain = new ClsConditionalQuery { PropPubStrQueryId = "plain", PropPubStrExeQuery = new List<string> { $"insert into {table} values (6, 'f', 6)", $"insert into {table} values (7, 'g', 7)" } };
            var taken = new ClsConditionalQuery { PropPubStrQueryId = "taken", PropPubStrCondQuery = $"select 1 from {table} where id = 1", PropPubStrExeQuery = new List<string> { $"insert into {table} values (1, 'a', 1)" } };

            // With false, one condition that finds a row (taken) stops the whole list: the others
            // report 0, taken reports -1, and no insert runs.
            List<ClsConditionalReturn> refused = queries.FunPubConditionalExecuteNonQuery(new List<ClsConditionalQuery> { free, plain, taken }, false);
            Assert.Equal(1L, TestDatabase.Execute($"select count(*) from {table}"));
            // Without taken, every query runs and reports 1 with its row counts; plain has no
            // condition and two inserts, leaving four rows.
            List<ClsConditionalReturn> done = queries.FunPubConditionalExecuteNonQuery(new List<ClsConditionalQuery> { free, plain }, false);
            var later = new ClsConditionalQuery { PropPubStrQueryId = "later", PropPubStrCondQuery = $"select 1 from {table} where id = 8", PropPubStrExeQuery = new List<string> { $"insert into {table} values (8, 'h', 8)" } };
            // With true, later still runs although taken's condition finds a row, so one more row
            // makes five.
            List<ClsConditionalReturn> satisfied = queries.FunPubConditionalExecuteNonQuery(new List<ClsConditionalQuery> { later, taken }, true);

            Assert.Equal(new[] { "free:0", "plain:0", "taken:-1" }, refused.Select(r => r.PropPubStrQueryId + ":" + r.PropPubIntQueryStatus));
            Assert.Equal(new[] { "free:1:1", "plain:1:1,1" }, done.Select(r => r.PropPubStrQueryId + ":" + r.PropPubIntQueryStatus + ":" + string.Join(",", r.PropPubIntNoOfRowsAffected)));
            Assert.Equal(new[] { "later:1", "taken:-1" }, satisfied.Select(r => r.PropPubStrQueryId + ":" + r.PropPubIntQueryStatus));
            Assert.Equal(new List<int> { 1 }, satisfied[0].PropPubIntNoOfRowsAffected);
            Assert.Equal(5L, TestDatabase.Execute($"select count(*) from {table}"));
        }

        [Fact]
        public void NextIdRowCountAndDeleteTableWorkOnTheNamedTable()
        {
            TestDatabase.Use("Oracle");
            string table = Table("feed", (1, "alpha", 1m), (7, "beta", 2m));
            // A function taking the table name, as DeleteTable's first argument names the function
            // it calls.
            TestDatabase.Execute("create or replace function truncate_feed(datatablename text) returns void language plpgsql as $$ begin execute format('truncate table %I', datatablename); end $$");

            // Next id is the column's maximum plus one: 7 + 1 = 8.
            Assert.Equal(8, queries.FunPubGetNextId(table, "id"));
            Assert.Equal("2", queries.GetRowCount(table));
            queries.DeleteTable("truncate_feed", table);

            Assert.Equal("0", queries.GetRowCount(table));
            // The database error comes through unwrapped as a PostgresException.
            Assert.Throws<Npgsql.PostgresException>(() => queries.DeleteTable("truncate_feed", "t_missing"));
        }

        [Fact]
        public void CheckConnectionOpensTheDatabaseAndEveryJobReportsAFailedConnection()
        {
            string missing = TestDatabase.Server + ";Database=programtests_missing";
            // The provider row points at a database that does not exist, so every call that reads
            // the provider fails to connect.
            TestDatabase.Use("Oracle", missing);

            // The connection string given is checked directly, for either type, not the provider
            // row.
            Assert.True(queries.FunPubBoolCheckConnection(TestDatabase.ConnectionString, "Oracle"));
            Assert.True(queries.FunPubBoolCheckConnection(TestDatabase.ConnectionString, "DB2"));
            Assert.Contains("programtests_missing", Assert.Throws<Exception>(() => queries.FunPubBoolCheckConnection(missing, "Oracle")).Message);
            Assert.StartsWith("Connection Failed (", Assert.Throws<Exception>(() => queries.FunPubStaReturnDataSet("select 1")).Message);
            Assert.StartsWith("Connection Failed (", Assert.Throws<Exception>(() => queries.FunPubStaReturnExecuteNonQuery(new[] { "select 1" })).Message);
            Assert.StartsWith("Connection Failed (", Assert.Throws<Exception>(() => queries.GetRowCount("t_feed")).Message);
        }

        [Theory]
        [InlineData("Oracle")]
        [InlineData("DB2")]
        public void SchemaQueriesListTablesAndColumnsThroughTheOracleDictionaryNames(string type)
        {
            TestDatabase.Use(type);
            string table = Table("schema");
            string[] columns = { "amount", "id", "name" };

            // Both types list the tables through the Oracle dictionary views; PostgreSQL keeps the
            // table names in lower case.
            Assert.Contains(table, queries.FunPubReturnDataSetTableName().Select(r => r["table_name"]));
            Assert.Contains(table, queries.FunPubReturnDataSetTableName(1).Select(r => r["table_name"]));
            // The upper-cased name still finds the lower-case table's columns; the order is sorted
            // here, so the query's own order is not tested.
            Assert.Equal(columns, queries.FunPubReturnDataSetAllColumn(table.ToUpper()).Select(r => (string)r["column_name"]).OrderBy(c => c));
            Assert.Equal(columns, queries.FunPubReturnDataSetAllColumn(1, table).Select(r => (string)r["column_name"]).OrderBy(c => c));
            Assert.Equal(columns, queries.FunPubReturnDataSetTableDetails().Where(r => (string)r["table_name"] == table).Select(r => (string)r["column_name"]).OrderBy(c => c));
            Assert.Equal(columns, queries.FunPubReturnDataSetTableDetails(1).Where(r => (string)r["table_name"] == table).Select(r => (string)r["column_name"]).OrderBy(c => c));
            // The dictionary view tabs is itself not listed among the tables.
            Assert.DoesNotContain("tabs", queries.FunPubReturnDataSetTableDetails(1).Select(r => r["table_name"]));
            Assert.Equal("Provider is In-Active", Assert.Throws<Exception>(() => queries.FunPubReturnDataSetTableDetails(2)).Message);
        }

        [Fact]
        public void CollapsibleListBuildsOneNodePerTableWithItsColumns()
        {
            TestDatabase.Use("Oracle");
            string table = Table("tree");

            // One node per table, each with its columns as child nodes.
            List<ClsCollapsibleList> tree = new ClsCollapsibleList().FunAllT("1");

            Assert.Equal(new[] { "amount", "id", "name" }, tree.Single(n => n.Id == table).LstT.Select(c => c.Id).OrderBy(c => c));
            // No table appears twice, and every node has at least one column.
            Assert.Equal(tree.Count, tree.Select(n => n.Id).Distinct().Count());
            Assert.All(tree, n => Assert.NotEmpty(n.LstT));
        }

        // Table t_loans and the functions the report tests call, written as their stored procedures would be.
        private static void Loans()
        {
            // Two rows share one report date and one has a negative amount, so the date filters,
            // the code and flag filter and the error check each pick a known subset.
            TestDatabase.Execute(@"drop table if exists t_loans cascade;
                create table t_loans (rpt_date date, state text, code integer, flag text, amount numeric);
                insert into t_loans values ('2026-12-31', 'Kerala', 7, 'A', 10), ('2026-12-31', 'Goa', 8, 'A', -5), ('2026-11-30', 'Assam', 7, 'A', 1);
                create or replace function loans_by_date(p_date date) returns table(state text, amount numeric) language sql
                    as $$ select state, amount from t_loans where rpt_date = p_date order by state $$;
                create or replace function loans_by_code(p_date date, p_code integer, p_flag text) returns table(state text) language sql
                    as $$ select state from t_loans where rpt_date = p_date and code = p_code and flag = p_flag order by state $$;
                create or replace function loans_for_fip(p_date timestamp) returns table(state text) language sql
                    as $$ select state from t_loans where rpt_date = p_date order by state $$;
                create or replace function loans_for_state(p_date timestamp, p_state text) returns table(state text, amount numeric) language sql
                    as $$ select state, amount from t_loans where state = p_state and rpt_date = p_date $$;
                create or replace function loan_errors(p_date timestamp) returns table(state text, error text) language sql
                    as $$ select state, 'amount below zero' from t_loans where rpt_date = p_date and amount < 0 $$;
                create or replace function applicable_sp(ddlformid integer) returns varchar language sql
                    as $$ select case when ddlformid = 5 then 'loan_errors' end $$;");
        }

        private static IEnumerable<object> States(DataTable table) => table.Rows.Cast<DataRow>().Select(r => r["state"]);

        [Fact]
        public void GetTableFillsTheFunctionRowsForOracleAndDb2()
        {
            Loans();
            TestDatabase.Use("Oracle");

            // A leading "1" gives the same rows as the call without it on the next line.
            Assert.Equal(new[] { "Goa", "Kerala" }, States(queries.GetTable("loans_by_date", "1", "2026-12-31")));
            Assert.Equal(new[] { "Kerala" }, States(queries.GetTable("loans_by_code", "2026-12-31", 7, "A")));
            Assert.Equal(new[] { "Goa", "Kerala" }, States(queries.GetTable("loans_by_date", "2026-12-31")));
            // Rows come ordered by state, so Goa's amount of -5 is first.
            Assert.Equal(-5m, queries.GetTable("loans_by_date", "2026-12-31").Rows[0]["amount"]);
            Assert.Throws<Npgsql.PostgresException>(() => queries.GetTable("loans_missing", "2026-12-31"));
            TestDatabase.Use("DB2");
            // DB2 goes through the same functions, with code 8 picking only Goa.
            Assert.Equal(new[] { "Goa" }, States(queries.GetTable("loans_by_code", "2026-12-31", 8, "A")));
            Assert.Equal(new[] { "Assam" }, States(queries.GetTable("loans_by_date", "2026-11-30")));
        }

        [Fact]
        public void FipReportsValidationErrorsAndApplicableSpNameCallTheirFunctions()
        {
            Loans();
            TestDatabase.Use("Oracle");
            var date = new DateTime(2026, 12, 31);

            Assert.Equal(new[] { "Goa", "Kerala" }, States(queries.GetDataForNXFIP("loans_for_fip", date, 1)));
            Assert.Equal(new[] { "Kerala" }, States(queries.GetDataForNXFIP("loans_for_state", date, "Kerala", 1)));
            Assert.Equal(new[] { "Goa", "Kerala" }, States(queries.StateListMasterForFIP("loans_for_fip", date, 1)));
            // The function maps form 5 to loan_errors and anything else to null, which
            // getApplicableSPName turns into an empty string.
            string sp = queries.getApplicableSPName(5, "applicable_sp");
            DataTable errors = queries.ValidationErrors(sp, date);

            Assert.Equal("loan_errors", sp);
            Assert.Equal("", queries.getApplicableSPName(6, "applicable_sp"));
            // Only Goa has an amount below zero on that date.
            Assert.Equal(new[] { "Goa: amount below zero" }, errors.Rows.Cast<DataRow>().Select(r => r["state"] + ": " + r["error"]));
        }

        [Theory]
        [InlineData("Oracle")]
        [InlineData("DB2")]
        public void InsertMasterDBBulkCopiesTheRowsByPosition(string type)
        {
            TestDatabase.Use(type);
            string table = Table("master_" + type);
            // Column names differ from the table's, so the copy maps by position: Code to id,
            // Description to name, Value to amount.
            var source = new DataTable();
            source.Columns.Add("Code");
            source.Columns.Add("Description");
            source.Columns.Add("Value");
            source.Rows.Add("1", "alpha", "12.50");
            source.Rows.Add("2", null, null);

            queries.InsertMasterDB(source, table);

            // The text values arrive as integer and numeric, and the null cells as SQL NULL.
            Assert.Equal("1|alpha|12.50;2|null|null", TestDatabase.Execute($"select string_agg(concat_ws('|', id, coalesce(name, 'null'), coalesce(amount::text, 'null')), ';' order by id) from {table}"));
            // A missing target table throws a PostgresException.
            Assert.Throws<Npgsql.PostgresException>(() => queries.InsertMasterDB(source, "t_missing"));
        }

        [Fact]
        public void TableStructTurnsAQueryResultIntoHeadersAndTextRows()
        {
            TestDatabase.Use("Oracle");
            string table = Table("grid", (1, "alpha", 10.5m), (2, null, null));
            DataTable result = queries.FunPubStaReturnDataSet($"select id, name, amount from {table} order by id").Tables[0];

            ClsTableStruct grid = new ClsTableStruct().FunPubAllGetTblStructData(result);

            Assert.Equal(new[] { "id", "name", "amount" }, grid.ObjPubLstStrClmnNames);
            // Values become text: amount numeric(10,2) holding 10.5 prints as 10.50.
            Assert.Equal(new[] { "1", "alpha", "10.50" }, grid.ObjPubLstLstStrData[0]);
            // Null cells become empty strings.
            Assert.Equal(new[] { "2", "", "" }, grid.ObjPubLstLstStrData[1]);
        }
    }
}
