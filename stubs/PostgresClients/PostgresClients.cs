// Shared core of the Oracle and DB2 client replacements (Oracle.cs, DB2.cs): connection, command, parameters,
// adapter and bulk copy that hand their work on to PostgreSQL through Npgsql. Connection strings are Npgsql ones.
// A stored procedure runs the PostgreSQL function of that name with the input parameters in the order added.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Npgsql;
using NpgsqlTypes;

namespace PostgresClients
{
    public abstract class PgConnection : DbConnection
    {
        internal readonly NpgsqlConnection Inner;

        protected PgConnection(string connectionString)
        {
            Inner = new NpgsqlConnection(connectionString);
        }

        public override string ConnectionString { get => Inner.ConnectionString; set => Inner.ConnectionString = value; }
        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner.State;
        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName);
        public override void Close() => Inner.Close();
        public override void Open() => Inner.Open();
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => Inner.BeginTransaction(isolationLevel);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public abstract class PgParameterCollection : DbParameterCollection
    {
        internal readonly List<NpgsqlParameter> Items = new List<NpgsqlParameter>();

        public override int Count => Items.Count;
        public override object SyncRoot => Items;
        public override int Add(object value) { Items.Add((NpgsqlParameter)value); return Items.Count - 1; }
        public override void AddRange(Array values) { foreach (object value in values) Add(value); }
        public override void Clear() => Items.Clear();
        public override bool Contains(object value) => Items.Contains(value as NpgsqlParameter);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)Items).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => Items.GetEnumerator();
        public override int IndexOf(object value) => Items.IndexOf(value as NpgsqlParameter);
        public override int IndexOf(string parameterName) => Items.FindIndex(p => p.ParameterName == parameterName);
        public override void Insert(int index, object value) => Items.Insert(index, (NpgsqlParameter)value);
        public override void Remove(object value) => Items.Remove((NpgsqlParameter)value);
        public override void RemoveAt(int index) => Items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => Items.RemoveAt(IndexOf(parameterName));
        protected override DbParameter GetParameter(int index) => Items[index];
        protected override DbParameter GetParameter(string parameterName) => Items[IndexOf(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => Items[index] = (NpgsqlParameter)value;
        protected override void SetParameter(string parameterName, DbParameter value) => Items[IndexOf(parameterName)] = (NpgsqlParameter)value;
    }

    public abstract class PgCommand : DbCommand
    {
        private readonly PgParameterCollection parameters;

        protected PgCommand(PgParameterCollection parameters)
        {
            this.parameters = parameters;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbParameterCollection DbParameterCollection => parameters;
        protected override DbTransaction DbTransaction { get; set; }
        /// <summary>
        /// Cancel does nothing in this stub, while the Oracle and DB2 commands try to stop the
        /// command running on the server.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }

        // The value a scalar output parameter of a stored procedure gets from the function's result.
        protected virtual object FunOutputValue(NpgsqlParameter parameter, object value) => value;

        public override int ExecuteNonQuery()
        {
            if (CommandType != CommandType.StoredProcedure)
            {
                using (NpgsqlCommand cmd = FunBuild())
                {
                    return cmd.ExecuteNonQuery();
                }
            }
            // Output values are matched to output parameters by position, not by name as in Oracle
            // and DB2: the first non-cursor output parameter takes the first column of the first
            // row the function returns, the second takes the second column, and so on; with no
            // row, or fewer columns than outputs, the rest get DBNull.
            var outputs = parameters.Items.Where(p => p.Direction != ParameterDirection.Input && !IsCursor(p)).ToList();
            using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default))
            {
                bool read = reader.Read();
                for (int i = 0; i < outputs.Count; i++)
                {
                    outputs[i].Value = FunOutputValue(outputs[i], read && i < reader.FieldCount ? reader.GetValue(i) : DBNull.Value);
                }
            }
            return -1;
        }

        public override object ExecuteScalar()
        {
            using (NpgsqlCommand cmd = FunBuild())
            {
                return cmd.ExecuteScalar();
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            NpgsqlCommand cmd = FunBuild();
            return cmd.ExecuteReader(behavior);
        }

        protected abstract bool IsCursor(NpgsqlParameter parameter);

        private NpgsqlCommand FunBuild()
        {
            var cmd = new NpgsqlCommand
            {
                Connection = ((PgConnection)DbConnection).Inner,
                Transaction = (NpgsqlTransaction)DbTransaction,
                CommandTimeout = CommandTimeout,
                CommandText = CommandText
            };
            if (CommandType != CommandType.StoredProcedure)
            {
                cmd.Parameters.AddRange(parameters.Items.Select(p => p.Clone()).ToArray());
                return cmd;
            }
            // Input values go in the order added; a string is sent untyped so PostgreSQL fits it to the
            // function's argument, as Oracle and DB2 convert it.
            var inputs = parameters.Items.Where(p => p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput).ToList();
            // An InputOutput parameter is sent here as a plain input and, because its direction is
            // not Input, still gets a value back by position in ExecuteNonQuery.
            for (int i = 0; i < inputs.Count; i++)
            {
                NpgsqlParameter input = inputs[i].Clone();
                input.ParameterName = "p" + i;
                input.Direction = ParameterDirection.Input;
                if (input.Value is string)
                {
                    input.NpgsqlDbType = NpgsqlDbType.Unknown;
                }
                cmd.Parameters.Add(input);
            }
            cmd.CommandText = "select * from " + CommandText + "(" + string.Join(", ", inputs.Select((p, i) => "@p" + i)) + ")";
            return cmd;
        }
    }

    public abstract class PgBulkCopy : IDisposable
    {
        private readonly string connectionString;

        protected PgBulkCopy(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public int BulkCopyTimeout { get; set; }
        public string DestinationTableName { get; set; }

        // Copies the table's columns, by position, into the destination table's leading columns in one binary COPY.
        public void WriteToServer(DataTable table)
        {
            using (var conn = new NpgsqlConnection(connectionString))
            {
                conn.Open();
                var names = new List<string>();
                var types = new List<Type>();
                var typeNames = new List<string>();
                using (var cmd = new NpgsqlCommand("select * from " + DestinationTableName + " where false", conn))
                using (NpgsqlDataReader reader = cmd.ExecuteReader())
                {
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        names.Add("\"" + reader.GetName(i).Replace("\"", "\"\"") + "\"");
                        types.Add(reader.GetFieldType(i));
                        typeNames.Add(reader.GetPostgresType(i).Name);
                    }
                }
                using (NpgsqlBinaryImporter writer = conn.BeginBinaryImport("copy " + DestinationTableName + " (" + string.Join(", ", names) + ") from stdin (format binary)"))
                {
                    if (BulkCopyTimeout > 0)
                    {
                        writer.Timeout = TimeSpan.FromSeconds(BulkCopyTimeout);
                    }
                    foreach (DataRow row in table.Rows)
                    {
                        writer.StartRow();
                        for (int i = 0; i < names.Count; i++)
                        {
                            if (row.IsNull(i))
                            {
                                writer.WriteNull();
                            }
                            else
                            {
                                // Each value is changed with Convert.ChangeType, in the invariant
                                // culture, to the CLR type Npgsql reports for the destination
                                // column; a value that does not convert throws before Complete
                                // runs, so that COPY is not completed.
                                writer.Write(Convert.ChangeType(row[i], types[i], CultureInfo.InvariantCulture), typeNames[i]);
                            }
                        }
                    }
                    writer.Complete();
                }
            }
        }

        /// <summary>
        /// Dispose does nothing in this stub, since each WriteToServer call opens and closes its
        /// own connection.
        /// </summary>
        public void Dispose() { }
    }
}
