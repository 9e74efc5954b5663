// Build-only shell of the DB2 client types the code names (no registry serves the client for net48).
using System;
using System.Data;
using System.Data.Common;

namespace IBM.Data.DB2
{
    public enum DB2Type { VarChar }
    public enum DB2BulkCopyOptions { Default }

    public sealed class DB2Connection : DbConnection
    {
        public DB2Connection(string connectionString) { throw new NotImplementedException(); }
        public override string ConnectionString { get; set; }
        public override string Database => throw new NotImplementedException();
        public override string DataSource => throw new NotImplementedException();
        public override string ServerVersion => throw new NotImplementedException();
        public override ConnectionState State => throw new NotImplementedException();
        public override void ChangeDatabase(string databaseName) => throw new NotImplementedException();
        public override void Close() => throw new NotImplementedException();
        public override void Open() => throw new NotImplementedException();
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw new NotImplementedException();
        protected override DbCommand CreateDbCommand() => throw new NotImplementedException();
    }

    public sealed class DB2Command : DbCommand
    {
        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new DB2Connection Connection { get; set; }
        public new DB2ParameterCollection Parameters => throw new NotImplementedException();
        protected override DbConnection DbConnection { get; set; }
        protected override DbParameterCollection DbParameterCollection => throw new NotImplementedException();
        protected override DbTransaction DbTransaction { get; set; }
        public override void Cancel() => throw new NotImplementedException();
        public override int ExecuteNonQuery() => throw new NotImplementedException();
        public override object ExecuteScalar() => throw new NotImplementedException();
        public override void Prepare() => throw new NotImplementedException();
        protected override DbParameter CreateDbParameter() => throw new NotImplementedException();
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => throw new NotImplementedException();
    }

    public sealed class DB2Parameter : DbParameter
    {
        public DB2Parameter(string parameterName, object value) { throw new NotImplementedException(); }
        public DB2Parameter(string parameterName, DB2Type dbType, int size) { throw new NotImplementedException(); }
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() => throw new NotImplementedException();
    }

    public sealed class DB2ParameterCollection : System.Collections.ObjectModel.Collection<DB2Parameter>
    {
    }

    public sealed class DB2DataAdapter : DbDataAdapter
    {
        public DB2DataAdapter(DB2Command selectCommand) { throw new NotImplementedException(); }
    }

    public sealed class DB2BulkCopy : IDisposable
    {
        public DB2BulkCopy(string connectionString, DB2BulkCopyOptions options) { throw new NotImplementedException(); }
        public int BulkCopyTimeout { get; set; }
        public string DestinationTableName { get; set; }
        public void WriteToServer(DataTable table) => throw new NotImplementedException();
        public void Dispose() { }
    }
}
