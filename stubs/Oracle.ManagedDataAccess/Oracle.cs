// Build-only shell of the Oracle client types the code names (no registry serves the client for net48).
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Types
{
    public struct OracleString
    {
        public bool IsNull { get; }
        public string Value { get; }
    }
}

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType { RefCursor, Varchar2 }
    public enum OracleBulkCopyOptions { Default, UseInternalTransaction }

    public sealed class OracleConnection : DbConnection
    {
        public OracleConnection(string connectionString) { throw new NotImplementedException(); }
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

    public sealed class OracleCommand : DbCommand
    {
        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new OracleConnection Connection { get; set; }
        public new OracleParameterCollection Parameters => throw new NotImplementedException();
        public new OracleParameter CreateParameter() => throw new NotImplementedException();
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

    public sealed class OracleParameter : DbParameter
    {
        public OracleParameter(string parameterName, object value) { throw new NotImplementedException(); }
        public OracleDbType OracleDbType { get; set; }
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

    public sealed class OracleParameterCollection : System.Collections.ObjectModel.Collection<OracleParameter>
    {
        public OracleParameter Add(string parameterName, object value) => throw new NotImplementedException();
        public OracleParameter Add(string parameterName, OracleDbType dbType) => throw new NotImplementedException();
    }

    public sealed class OracleDataAdapter : DbDataAdapter
    {
        public OracleDataAdapter(OracleCommand selectCommand) { throw new NotImplementedException(); }
    }

    public sealed class OracleBulkCopy : IDisposable
    {
        public OracleBulkCopy(string connectionString, OracleBulkCopyOptions options) { throw new NotImplementedException(); }
        public int BulkCopyTimeout { get; set; }
        public string DestinationTableName { get; set; }
        public void WriteToServer(DataTable table) => throw new NotImplementedException();
        public void Dispose() { }
    }
}
