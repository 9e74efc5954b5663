// Replacement of the Oracle client types the code names (no registry serves the client for net48): they hand the
// work on to PostgreSQL through Npgsql (PostgresClients.cs). A RefCursor output parameter stands for the rows the
// function returns; a scalar output parameter gets the function's value as an OracleString.
using System.Data;
using System.Data.Common;
using Npgsql;
using Oracle.ManagedDataAccess.Types;
using PostgresClients;

namespace Oracle.ManagedDataAccess.Types
{
    public struct OracleString
    {
        public OracleString(string value)
        {
            Value = value;
        }

        public bool IsNull => Value == null;
        /// <summary>
        /// Value reads as null on a null string in this stub, whereas ODP.NET's OracleString throws
        /// when Value is read while IsNull is true.
        /// </summary>
        public string Value { get; }
    }
}

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType { RefCursor, Varchar2 }
    public enum OracleBulkCopyOptions { Default, UseInternalTransaction }

    public sealed class OracleConnection : PgConnection
    {
        public OracleConnection(string connectionString) : base(connectionString) { }
        protected override DbCommand CreateDbCommand() => new OracleCommand { Connection = this };
    }

    public sealed class OracleCommand : PgCommand
    {
        public OracleCommand() : base(new OracleParameterCollection()) { }
        public new OracleParameterCollection Parameters => (OracleParameterCollection)DbParameterCollection;
        public new OracleParameter CreateParameter() => new OracleParameter();
        protected override DbParameter CreateDbParameter() => CreateParameter();
        protected override bool IsCursor(NpgsqlParameter parameter) => ((OracleParameter)parameter).OracleDbType == OracleDbType.RefCursor;
        protected override object FunOutputValue(NpgsqlParameter parameter, object value) => new OracleString(value is System.DBNull ? null : value.ToString());
    }

    public sealed class OracleParameter : NpgsqlParameter
    {
        public OracleParameter() { }
        public OracleParameter(string parameterName, object value) : base(parameterName, value) { }
        public OracleDbType OracleDbType { get; set; } = OracleDbType.Varchar2;
    }

    public sealed class OracleParameterCollection : PgParameterCollection
    {
        public OracleParameter Add(string parameterName, object value)
        {
            var parameter = new OracleParameter(parameterName, value);
            Add(parameter);
            return parameter;
        }

        public OracleParameter Add(string parameterName, OracleDbType dbType)
        {
            var parameter = new OracleParameter { ParameterName = parameterName, OracleDbType = dbType };
            Add(parameter);
            return parameter;
        }
    }

    public sealed class OracleDataAdapter : DbDataAdapter
    {
        public OracleDataAdapter(OracleCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }
    }

    public sealed class OracleBulkCopy : PgBulkCopy
    {
        /// <summary>
        /// The options argument is ignored in this stub, whereas ODP.NET applies it, for example by
        /// running the copy in an internal transaction.
        /// </summary>
        public OracleBulkCopy(string connectionString, OracleBulkCopyOptions options) : base(connectionString) { }
    }
}
