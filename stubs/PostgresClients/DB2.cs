// Replacement of the DB2 client types the code names (no registry serves the client for net48): they hand the
// work on to PostgreSQL through Npgsql (PostgresClients.cs).
using System.Data.Common;
using Npgsql;
using PostgresClients;

namespace IBM.Data.DB2
{
    public enum DB2Type { VarChar }
    public enum DB2BulkCopyOptions { Default }

    public sealed class DB2Connection : PgConnection
    {
        public DB2Connection(string connectionString) : base(connectionString) { }
        protected override DbCommand CreateDbCommand() => new DB2Command { Connection = this };
    }

    public sealed class DB2Command : PgCommand
    {
        public DB2Command() : base(new DB2ParameterCollection()) { }
        public new DB2ParameterCollection Parameters => (DB2ParameterCollection)DbParameterCollection;
        protected override DbParameter CreateDbParameter() => new DB2Parameter();
        protected override bool IsCursor(NpgsqlParameter parameter) => false;
    }

    public sealed class DB2Parameter : NpgsqlParameter
    {
        public DB2Parameter() { }
        public DB2Parameter(string parameterName, object value) : base(parameterName, value) { }
        /// <summary>
        /// The DB2Type argument is ignored in this stub, so Npgsql infers the type from the value,
        /// whereas IBM's DB2Parameter sets DB2Type from it.
        /// </summary>
        public DB2Parameter(string parameterName, DB2Type dbType, int size)
        {
            ParameterName = parameterName;
            Size = size;
        }
    }

    public sealed class DB2ParameterCollection : PgParameterCollection
    {
    }

    public sealed class DB2DataAdapter : DbDataAdapter
    {
        public DB2DataAdapter(DB2Command selectCommand)
        {
            SelectCommand = selectCommand;
        }
    }

    public sealed class DB2BulkCopy : PgBulkCopy
    {
        /// <summary>
        /// The options argument is ignored in this stub.
        /// </summary>
        public DB2BulkCopy(string connectionString, DB2BulkCopyOptions options) : base(connectionString) { }
    }
}
