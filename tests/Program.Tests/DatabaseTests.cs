using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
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
        public static readonly string Server = "Host=" + (Environment.GetEnvironmentVariable("PGTEST_HOST") ?? "127.0.0.1") +
            ";Port=" + (Environment.GetEnvironmentVariable("PGTEST_PORT") ?? "54329") + ";Username=postgres;Pooling=false";
        public static readonly string ConnectionString = Server + ";Database=programtests";
        static TestDatabase()
        {
            using (var conn = new NpgsqlConnection(Server + ";Database=postgres"))
            {
                conn.Open();
                new NpgsqlCommand("drop database if exists programtests with (force)", conn).ExecuteNonQuery();
                new NpgsqlCommand("create database programtests", conn).ExecuteNonQuery();
            }
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(folder, "stubs/PostgresClients/OracleDictionary.sql")))
            {
                folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            }
            Execute(File.ReadAllText(Path.Combine(folder, "stubs/PostgresClients/OracleDictionary.sql")));
        }

        // Returns the repository folder that RepositoryPath names; XmlDataBasePath is "Xml/".
        public static string Use(string databaseType, string connectionString = null)
        {
            string repository = TestSettings.NewFolder();
            Directory.CreateDirectory(repository + "Xml");
            string row = "<Row ProviderId='{0}' ProviderType='{1}' IsActive='{2}'><ConnectionString>{3}</ConnectionString></Row>";
            string encrypted = EncryptDecrypt.Encrypt(connectionString ?? ConnectionString, "<ConnectionStringKey>");
            File.WriteAllText(repository + "Xml/XML_Providers.xml", "<Rows>" + string.Format(row, 1, databaseType, "true", encrypted) +
                string.Format(row, 2, databaseType, "false", encrypted) + "</Rows>");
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
                    cmd.Parameters.AddWithValue("p" + i, values[i]);
                }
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
            TestDatabase.Execute($"drop table if exists {table}; create table {table} (id integer, name varchar(40), amount numeric(10,2))");
            foreach (var row in rows)
            {
                TestDatabase.Execute($"insert into {table} values (@p0, @p1, @p2)", row.id, row.name, (object)row.amount ?? DBNull.Value);
            }
            return table;
        }

        [Fact]
        public void ReturnDataSetFillsOneTablePerQueryThroughTheOracleType()
        {
            TestDatabase.Use("Oracle");
            string table = Table("dataset", (1, "alpha", 10.5m), (2, "beta", null));

            DataSet ds = queries.FunPubStaReturnDataSet(new[] { $"select name from {table} order by id", $"select count(*) from {table}" });

            Assert.Equal(new[] { "alpha", "beta" }, ds.Tables["0"].Rows.Cast<DataRow>().Select(r => r["name"]));
            Assert.Equal(2L, ds.Tables["1"].Rows[0][0]);
        }

        [Fact]
        public void AccessTypeRunsOverOdbcWithTheSqliteDriver()
        {
            string conn = "Driver=SQLite3;Database=" + TestSettings.NewFolder() + "access.db";
            TestDatabase.Use("Access", conn);

            Assert.Equal(new List<int> { 0, 1 }, queries.FunPubStaReturnExecuteNonQuery(new[] { "create table \"Sheet1$\" (id integer, name varchar(20))", "insert into \"Sheet1$\" values (1, 'alpha')" }));
            Assert.Equal(1, queries.FunPubStaReturnExecuteNonQuery("insert into \"Sheet1$\" values (2, 'beta')"));
            DataSet ds = queries.FunPubStaReturnDataSet(new[] { "select name from \"Sheet1$\" order by id" });

            Assert.Equal(new[] { "alpha", "beta" }, ds.Tables["0"].Rows.Cast<DataRow>().Select(r => r["name"]));
            Assert.Equal("2", queries.FunPubStaReturnExecuteScalar("select max(id) from \"Sheet1$\"").ToString());
        }
    }
}
