/*
 * Maps a DatabaseType to the matching ADO.NET provider objects. Excel goes to OLE DB, Access to
 * ODBC, and SQLServer, Oracle and DB2 to their own clients; any other value falls back to SQL
 * Server. Callers must build the connection, command, adapter and parameters with the same dbtype,
 * because CreateAdapter casts the command to that provider's concrete type. Every member is
 * static, and the private constructor blocks instances.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using Oracle.ManagedDataAccess.Client;
using IBM.Data.DB2;

namespace CommonClass
{
    internal class ClsDataFactory
    {
        private ClsDataFactory()
        { }
        public static IDbConnection CreateConnection(string ConnectionString, DatabaseType dbtype)
        {
            // For Excel the connection string is parsed and rebuilt without its Encrypt key, so
            // OLE DB never receives that key. The builder writes the remaining keys back into the
            // string.
            if (dbtype == DatabaseType.Excel)
            {
                var connectionStringBuilder = new System.Data.Common.DbConnectionStringBuilder();
                connectionStringBuilder.ConnectionString = ConnectionString;
                if (connectionStringBuilder.ContainsKey("Encrypt"))
                {
                    connectionStringBuilder.Remove("Encrypt");
                }
                ConnectionString = connectionStringBuilder.ConnectionString;
                return new OleDbConnection(ConnectionString);
            }

            // Condition 2: For creating a connection of MS-Access file
            if (dbtype == DatabaseType.Access)
            {
                return new OdbcConnection(ConnectionString);
            }

            // Condition 3: to create a connection of SQL Server
            if (dbtype == DatabaseType.SQLServer)
            {
                return new SqlConnection(ConnectionString);
            }

            if (dbtype == DatabaseType.Oracle)
            {
                return new OracleConnection(ConnectionString);
            }

            if (dbtype == DatabaseType.DB2)
            {
                return new DB2Connection(ConnectionString);
            }

            // Any DatabaseType not matched above, including a numeric value outside the named
            // ones, gets a SQL Server connection.
            return new SqlConnection(ConnectionString);
        }

        public static IDbCommand CreateCommand(DatabaseType dbtype)
        {
            if (dbtype == DatabaseType.Excel)
            {
                return new OleDbCommand();
            }
            if (dbtype == DatabaseType.Access)
            {
                return new OdbcCommand();
            }

            if (dbtype == DatabaseType.SQLServer)
            {
                return new SqlCommand();
            }
            if (dbtype == DatabaseType.Oracle)
            {
                return new OracleCommand();
            }
            if (dbtype == DatabaseType.DB2)
            {
                return new DB2Command();
            }
            // This is the same SQL Server fallback as CreateConnection, so an unlisted type still
            // gets a command that CreateAdapter's fallback can cast.
            return new SqlCommand();
        }

        /// <summary>
        /// cmdObj must be the command type that CreateCommand returns for the same dbtype, or the
        /// cast throws InvalidCastException. Example: an OracleCommand passed with DatabaseType.DB2
        /// fails at the DB2Command cast.
        /// </summary>
        public static DbDataAdapter CreateAdapter(IDbCommand cmdObj, DatabaseType dbtype)
        {
            if (dbtype == DatabaseType.Excel)
            {
                return new OleDbDataAdapter((OleDbCommand)cmdObj);
            }

            if (dbtype == DatabaseType.Access)
            {
                return new OdbcDataAdapter((OdbcCommand)cmdObj);
            }

            if (dbtype == DatabaseType.SQLServer)
            {
                return new SqlDataAdapter((SqlCommand)cmdObj);
            }
            if (dbtype == DatabaseType.Oracle)
            {
                return new OracleDataAdapter((OracleCommand)cmdObj);
            }
            if (dbtype == DatabaseType.DB2)
            {
                return new DB2DataAdapter((DB2Command)cmdObj);
            }
            return new SqlDataAdapter((SqlCommand)cmdObj);
        }

        /// <summary>
        /// The value is always bound as a string. For Excel and Access, which go through OLE DB and
        /// ODBC, parameters bind by position, so the order in which they are added counts more than
        /// paramName.
        /// </summary>
        public static IDbDataParameter CreateParam(DatabaseType dbtype, string paramName, string paramVal)
        {
            if (dbtype == DatabaseType.Excel)
            {
                return new OleDbParameter(paramName, paramVal);
            }

            if (dbtype == DatabaseType.Access)
            {
                return new OdbcParameter(paramName, paramVal);
            }

            if (dbtype == DatabaseType.SQLServer)
            {
                return new SqlParameter(paramName, paramVal);
            }

            if (dbtype == DatabaseType.Oracle)
            {
                return new OracleParameter(paramName, paramVal);
            }

            if (dbtype == DatabaseType.DB2)
            {
                return new DB2Parameter(paramName, paramVal);
            }

            return new SqlParameter(paramName, paramVal);
        }
    }
}
