/*
 * Runs ad-hoc SQL, stored procedures, catalog lookups and bulk inserts against Oracle, SQL Server,
 * DB2, Access or Excel sources. The connection string comes from a Row in XML_Providers.xml:
 * either the single active provider named by the DBConnProviderID setting, or a row picked by a
 * caller-supplied provider id, whose ProviderType and IsActive attributes then choose the engine
 * and gate the call. Most public methods first open and close a connection as a probe, turning any
 * failure into a "Connection Failed" exception. They then build the command through ClsDataFactory
 * and let a data adapter, or an explicit Open and Close, drive the real call. Nothing is cached
 * between calls, so every method re-reads configuration and the provider file.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Xml.Linq;
using System.IO;
using System.Data.OleDb;
using Oracle.ManagedDataAccess.Client;
using IBM.Data.DB2;
using System.Data.SqlClient;
using Serilog;

namespace CommonClass
{
    /// <summary>
    /// Holds no state besides the logger. Every call re-reads app settings and XML_Providers.xml,
    /// so edits to either take effect on the next call, and instances can be created freely.
    /// </summary>
    public class ClsSqlQuerys
    {
        /// <summary>
        /// Serilog logger tagged with this class as source context. Only GetConnString, the
        /// provider-id single-query DataSet overload and the two sheet-name readers write to it.
        /// </summary>
        private readonly Serilog.ILogger logger = Log.ForContext<ClsSqlQuerys>();

        /// <summary>
        /// Indirection over GetConnString. Every overload without a provider id therefore works on
        /// the one active provider named by DBConnProviderID.
        /// </summary>
        string FunPriStaGetConnectionString()
        {
            return GetConnString();
        }

        /// <summary>
        /// Reads the DatabaseType app setting. Enum.Parse is case-sensitive: it throws
        /// ArgumentNullException when the key is missing and ArgumentException when the text is not
        /// a member name. FunPriStaGetDbType reads a different key, DbType, and the methods below
        /// are split between the two, so both settings must name the same engine.
        /// </summary>
        DatabaseType FunPriStaGetDatabaseType()
        {
            return (DatabaseType)Enum.Parse(typeof(DatabaseType), ConfigurationManager.AppSettings["DatabaseType"]);

        }

        /// <summary>
        /// Same parsing from the DbType key. The GetTable overloads, the single-query DataSet
        /// overload and InsertMasterDB call it; GetRowCount and DeleteTable parse the same key
        /// inline.
        /// </summary>
        DatabaseType FunPriStaGetDbType()
        {
            return (DatabaseType)Enum.Parse(typeof(DatabaseType), ConfigurationManager.AppSettings["DbType"]);
        }

        public string GetConnString()
        {
            try
            {
                // The three parts are joined by plain concatenation, so the path settings must end
                // with a separator. For example "Repo\" plus "Xml\" gives
                // "Repo\Xml\XML_Providers.xml".
                string FilePath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "XML_Providers.xml";
                string ProvidID = ConfigurationManager.AppSettings["DBConnProviderID"];
                string Conn = "";
                // A missing file is not an error here: Conn stays empty and callers receive an
                // empty connection string.
                if (File.Exists(FilePath))
                {
                    XDocument xmldoc = XDocument.Load(FilePath);
                    // Takes the first Row whose ProviderId equals DBConnProviderID and whose
                    // IsActive is exactly the lowercase text "true"; later duplicates are ignored.
                    // If no row matches, xml is null and the next line throws
                    // NullReferenceException, which the catch logs and rewraps. A Row missing
                    // either attribute also throws, inside the Where.
                    var xml = xmldoc.Descendants("Row").Where(e1 => e1.Attribute("ProviderId").Value == ProvidID && e1.Attribute("IsActive").Value == "true").FirstOrDefault();
                    // The ConnectionString element holds encrypted text. It is decrypted on every
                    // call; nothing is cached.
                    Conn = EncryptDecrypt.Decrypt(xml.Element("ConnectionString").Value, "<ConnectionStringKey>");
                }

                return Conn;
            }
            catch (Exception ex)
            {
                // Logs the original exception with its stack before it is rewrapped, so the log
                // keeps the real exception type.
                logger.Error(ex, "Connection Fail: Exception in Connection String ");

                // The new exception carries the original message and stack trace only as text, not
                // as InnerException. Callers can inspect it only by message.
                throw new Exception("Connection Failed" + " (" + ex.Message + ex.StackTrace + ")");
            }

        }
        /// <summary>
        /// Returns three slots: [0] the decrypted connection string, [1] the ProviderType text, [2]
        /// the IsActive text. Unlike GetConnString it does not filter on IsActive, and
        /// XDocument.Load throws if the file is missing. Each caller decides whether to honour the
        /// flag; several Oracle-only methods below do not check it.
        /// </summary>
        string[] FunPriStaGetProviderDetails(int ProviderId)
        {
            string[] arr = new string[3];

            try
            {
                string FilePath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "XML_Providers.xml";
                XDocument xmldoc = XDocument.Load(FilePath);
                // The id is compared as decimal text: 7 matches ProviderId="7" but not "07". No
                // match leaves providerRow null, so the next line throws and the catch rewraps it
                // with the message and stack text.
                var providerRow = xmldoc.Descendants("Row").Where(row => row.Attribute("ProviderId").Value == ProviderId.ToString()).FirstOrDefault();

                arr[0] = EncryptDecrypt.Decrypt(providerRow.Element("ConnectionString").Value, "<ConnectionStringKey>");
                arr[1] = providerRow.Attribute("ProviderType").Value;
                arr[2] = providerRow.Attribute("IsActive").Value;
                return arr;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs each query in order against the active provider and stores each result as a
        /// DataTable named by its index: two queries give tables "0" and "1". An empty array
        /// returns an empty DataSet. A failing query throws unwrapped, and the tables filled so far
        /// are discarded with the DataSet.
        /// </summary>
        public DataSet FunPubStaReturnDataSet(string[] ParamStrQuery)
        {
            DataSet ds = new DataSet();
            // An empty string comes back when XML_Providers.xml is absent, and the probe below
            // then fails inside the try.
            string Str = FunPriStaGetConnectionString();
            // The engine comes from the DatabaseType setting, whereas the single-query overload
            // further down uses DbType.
            DatabaseType dbtype = FunPriStaGetDatabaseType();

            IDbConnection cnn;
            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                // Open then Close only proves that the connection string works, and leaves the
                // connection closed. DbDataAdapter.Fill opens a closed connection itself and
                // closes it again after each fill.
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }

            // The factory creates the command unconnected. It is bound to the probed, still-closed
            // connection.
            IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);
            cmd.Connection = cnn;

            // One command object is reused and only CommandText changes. A fresh adapter per query
            // makes each Fill run the current text.
            for (int index = 0; index < ParamStrQuery.Count(); index++)
            {
                cmd.CommandText = ParamStrQuery[index];
                DbDataAdapter adapter = ClsDataFactory.CreateAdapter(cmd, dbtype);
                // Passing the index as the source table name makes Fill create a table of that
                // name. Distinct indices give exactly one table per query.
                adapter.Fill(ds, index.ToString());
            }

            return ds;
        }
        /// <summary>
        /// Executes stored procedure to get data for NXFIP
        /// </summary>
        /// <returns>Returns data</returns>
        public System.Data.DataTable GetTable(string SpName, string ProviderId, string ReportingDate)           
        {
            // The connection string comes from the given provider id, which must be numeric text;
            // Convert.ToInt32 throws FormatException otherwise. The provider's type and IsActive
            // flag are not consulted: this overload always uses the Oracle client.
            string Str = FunPriStaGetProviderDetails(Convert.ToInt32(ProviderId))[0];
            System.Data.DataTable dtgrid = new System.Data.DataTable();

            OracleConnection oConn;
            OracleCommand cmd = new OracleCommand();
            oConn = new OracleConnection(Str);
            try
            {
                oConn.Open();
                cmd.CommandText = SpName;
                cmd.Connection = oConn;
                cmd.CommandType = CommandType.StoredProcedure;
                // ODP.NET binds parameters by position unless BindByName is set, and it is not set
                // here. The order (date, then cursor) must therefore match the procedure's
                // signature; the names are not matched. The date is sent as a string, and any
                // conversion is left to the procedure.
                cmd.Parameters.Add("RptDate", ReportingDate);
                // The adapter reads the ref-cursor output, so dtgrid receives the cursor's result
                // set with its column names.
                cmd.Parameters.Add("TableData", OracleDbType.RefCursor).Direction = ParameterDirection.Output;
                OracleDataAdapter odpt = new OracleDataAdapter(cmd);
                odpt.Fill(dtgrid);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on success and on failure, so the Oracle connection is closed whether or
                // not the procedure throws.
                oConn.Close();
            }

            return dtgrid;
        }
        /// <summary>
        /// Executes stored procedure to get data for NXFIP
        /// </summary>
        /// <returns>Returns datatable</returns>
        public System.Data.DataTable GetTable(string SpName, string ReportingDate,int RetrunCode, string RptFlag)
        {
            // Uses the active provider's connection string and the DbType setting to choose the
            // client. SpName must accept a date, a return code and a flag.
            string Str = FunPriStaGetConnectionString();
            System.Data.DataTable dtgrid = new System.Data.DataTable();

            DatabaseType dbtype = FunPriStaGetDbType();

            switch (dbtype)
            {
                case DatabaseType.Oracle:
                    OracleCommand cmd_Oracle = new OracleCommand();
                    OracleConnection oConn_Oracle = new OracleConnection(Str);
                    try
                    {
                        oConn_Oracle.Open();
                        cmd_Oracle.CommandText = SpName;
                        cmd_Oracle.Connection = oConn_Oracle;
                        cmd_Oracle.CommandType = CommandType.StoredProcedure;
                        // Four positional parameters in this order: date string, integer return
                        // code, flag string, and the output ref cursor. Binding is by position, so
                        // this order is what the procedure sees.
                        cmd_Oracle.Parameters.Add("RPTDATE", ReportingDate);
                        cmd_Oracle.Parameters.Add("RETURN_CODE", RetrunCode);
                        cmd_Oracle.Parameters.Add("RPT_FLAG", RptFlag);
                        cmd_Oracle.Parameters.Add("TableData", OracleDbType.RefCursor).Direction = ParameterDirection.Output;
                        OracleDataAdapter odpt = new OracleDataAdapter(cmd_Oracle);
                        odpt.Fill(dtgrid);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        oConn_Oracle.Close();
                    }
                    break;
                case DatabaseType.DB2:

                    // The DB2 branch declares no cursor parameter. The adapter fills dtgrid from
                    // the result set the procedure returns directly.
                    DB2Command cmd_DB2 = new DB2Command();
                   
                    DB2Connection oConn_DB2 = new DB2Connection(Str);
                    try
                    {
                        oConn_DB2.Open();
                        cmd_DB2.CommandText = SpName;
                        cmd_DB2.Connection = oConn_DB2;
                        cmd_DB2.CommandType = CommandType.StoredProcedure;
                        // The date is sent as a VarChar of at most 30 characters, with input
                        // direction set explicitly.
                        DB2Parameter RptDate = new DB2Parameter("RptDate", DB2Type.VarChar, 30);
                        RptDate.Direction = ParameterDirection.Input;
                        RptDate.Value = ReportingDate;
                        cmd_DB2.Parameters.Add(RptDate);
                        cmd_DB2.Parameters.Add(new DB2Parameter("RETURN_CODE", RetrunCode));
                        cmd_DB2.Parameters.Add(new DB2Parameter("RPT_FLAG", RptFlag));
                        DB2DataAdapter odpt = new DB2DataAdapter(cmd_DB2);
                        odpt.Fill(dtgrid);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        oConn_DB2.Close();
                    }
                    break;
                default:
                    // Any other DbType value, SQLServer included, still uses the Oracle client and
                    // binds only the date and the cursor.
                    OracleCommand cmd_Oracle1 = new OracleCommand();
                    OracleConnection oConn_Oracle1 = new OracleConnection(Str);
                    try
                    {
                        oConn_Oracle1.Open();
                        cmd_Oracle1.CommandText = SpName;
                        cmd_Oracle1.Connection = oConn_Oracle1;
                        cmd_Oracle1.CommandType = CommandType.StoredProcedure;
                        cmd_Oracle1.Parameters.Add("RptDate", ReportingDate);
                        cmd_Oracle1.Parameters.Add("TableData", OracleDbType.RefCursor).Direction = ParameterDirection.Output;
                        OracleDataAdapter odpt = new OracleDataAdapter(cmd_Oracle1);
                        odpt.Fill(dtgrid);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        oConn_Oracle1.Close();
                    }
                    break;
            }
            return dtgrid;
        }

        /// <summary>
        /// Executes stored procedure to get data for NXFIP
        /// </summary>
        /// <returns>Returns datatable</returns>
        public System.Data.DataTable GetTable(string SpName, string ReportingDate)
        {
            // Same dispatch as the four-argument overload, but only the reporting date is passed.
            // The Oracle and fallback branches add the ref-cursor output; DB2 reads the returned
            // result set.
            string Str = FunPriStaGetConnectionString();
            System.Data.DataTable dtgrid = new System.Data.DataTable();

            DatabaseType dbtype = FunPriStaGetDbType();

            switch (dbtype)
            {
                case DatabaseType.Oracle:
                    OracleCommand cmd_Oracle = new OracleCommand();
                    OracleConnection oConn_Oracle = new OracleConnection(Str);
                    try
                    {
                        oConn_Oracle.Open();
                        cmd_Oracle.CommandText = SpName;
                        cmd_Oracle.Connection = oConn_Oracle;
                        cmd_Oracle.CommandType = CommandType.StoredProcedure;
                        // The parameter name differs in case between branches (RPTDATE here,
                        // RptDate in the others). Under positional binding only the order matters.
                        cmd_Oracle.Parameters.Add("RPTDATE", ReportingDate);
                        cmd_Oracle.Parameters.Add("TableData", OracleDbType.RefCursor).Direction = ParameterDirection.Output;
                        OracleDataAdapter odpt = new OracleDataAdapter(cmd_Oracle);
                        odpt.Fill(dtgrid);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        oConn_Oracle.Close();
                    }
                    break;
                case DatabaseType.DB2:

                    // The DB2 command gets one typed input parameter and no output, so the
                    // procedure must return its rows as an open result set.
                    DB2Command cmd_DB2 = new DB2Command();

                    DB2Connection oConn_DB2 = new DB2Connection(Str);
                    try
                    {
                        oConn_DB2.Open();
                        cmd_DB2.CommandText = SpName;
                        cmd_DB2.Connection = oConn_DB2;
                        cmd_DB2.CommandType = CommandType.StoredProcedure;
                        DB2Parameter RptDate = new DB2Parameter("RptDate", DB2Type.VarChar, 30);
                        RptDate.Direction = ParameterDirection.Input;
                        RptDate.Value = ReportingDate;
                        cmd_DB2.Parameters.Add(RptDate);
                        DB2DataAdapter odpt = new DB2DataAdapter(cmd_DB2);
                        odpt.Fill(dtgrid);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        oConn_DB2.Close();
                    }
                    break;
                default:
                    OracleCommand cmd_Oracle1 = new OracleCommand();
                    OracleConnection oConn_Oracle1 = new OracleConnection(Str);
                    try
                    {
                        oConn_Oracle1.Open();
                        cmd_Oracle1.CommandText = SpName;
                        cmd_Oracle1.Connection = oConn_Oracle1;
                        cmd_Oracle1.CommandType = CommandType.StoredProcedure;
                        cmd_Oracle1.Parameters.Add("RptDate", ReportingDate);                        
                        cmd_Oracle1.Parameters.Add("TableData", OracleDbType.RefCursor).Direction = ParameterDirection.Output;
                        OracleDataAdapter odpt = new OracleDataAdapter(cmd_Oracle1);
                        odpt.Fill(dtgrid);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        oConn_Oracle1.Close();
                    }
                    break;
            }
            return dtgrid;
        }

        /// <summary>
        /// Purpose: To get row count from feed table
        /// </summary>
        /// <param name="tablename">Table Name</param>
        /// <Returns>string</Returns>
        public string GetRowCount(string tablename)
        {
            string Strrowcount = string.Empty;

            // The engine comes from the DbType setting, parsed the same way as in
            // FunPriStaGetDbType.
            DatabaseType dbtype = (DatabaseType)Enum.Parse(typeof(DatabaseType), ConfigurationManager.AppSettings["DbType"]);
            IDbConnection cnn;

            try
            {
                cnn = ClsDataFactory.CreateConnection(FunPriStaGetConnectionString(), dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }
            IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);
            cmd.Connection = cnn;
            // The table name is inserted as written, so it may carry a schema prefix and must be a
            // valid identifier for the engine.
            cmd.CommandText = "select count(*) from " + tablename;

            try
            {
                cnn.Open();
                // count(*) always yields one row, so ExecuteScalar returns a number that is turned
                // into its text; 1250 rows give "1250".
                Strrowcount = cmd.ExecuteScalar().ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The connection is closed here even when the count query throws.
                cnn.Close();
            }

            return Strrowcount;
        }

        /// <summary>
        /// Purpose: To truncate feed table
        /// </summary>
        /// <param name="SpName">Stord Procedure Name</param>
        /// <param name="DataTable">Data Table Name</param>
        public void DeleteTable(string SpName, string DataTable)
        {
            // Runs SpName as a stored procedure with one parameter, DATATABLEName, holding the
            // table name. What gets removed is decided inside the procedure.
            DatabaseType dbtype = (DatabaseType)Enum.Parse(typeof(DatabaseType), ConfigurationManager.AppSettings["DbType"]);
            IDbConnection cnn;

            try
            {
                cnn = ClsDataFactory.CreateConnection(FunPriStaGetConnectionString(), dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }
            IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);
            cmd.Connection = cnn;
            // ClsDataFactory.CreateParam builds the engine-specific parameter type, which the
            // engine-specific command requires.
            IDbDataParameter p1 = ClsDataFactory.CreateParam(dbtype, "DATATABLEName", DataTable);

            try
            {
                // Open must come before ExecuteNonQuery. The order of the property setters after
                // it does not matter.
                cnn.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = SpName;
                cmd.Parameters.Add(p1);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                cnn.Close();
            }
        }

        /// <summary>
        /// Purpose: check connection to Database
        /// </summary>
        /// <returns>If successfully opened connection, true is returned</returns>
        public bool FunPubBoolCheckConnection(string ParamConnectionString, string ParamDatabasetype)
        {
            try
            {
                // Parsing happens inside the try, so an unknown type name is reported through the
                // same wrapped exception as a connection failure.
                DatabaseType dbtype = (DatabaseType)Enum.Parse(typeof(DatabaseType), ParamDatabasetype);

                IDbConnection cnn = ClsDataFactory.CreateConnection(ParamConnectionString, dbtype);
                cnn.Open();
                cnn.Close();

                // Only true is ever returned. A bad type name, a bad connection string or an
                // unreachable server all throw, with the message and stack text folded into a new
                // Exception.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Provider-id variant of the multi-query overload; tables are again named "0", "1" and so
        /// on. The provider must be active, and its ProviderType must be a DatabaseType member
        /// name.
        /// </summary>
        public DataSet FunPubStaReturnDataSet(int ProviderId, string[] ParamStrQuery)
        {
            DataSet ds = new DataSet();
            string[] ProviderSettings = FunPriStaGetProviderDetails(ProviderId);
            // bool.Parse accepts "true" or "false" in any letter case with surrounding whitespace,
            // so "TRUE" passes here although GetConnString requires exactly "true". Any other text
            // throws FormatException before a connection is attempted.
            if (!bool.Parse(ProviderSettings[2]))
            {
                throw new Exception("Provider is In-Active");
            }
            string Str = ProviderSettings[0];
            DatabaseType dbtype = (DatabaseType)Enum.Parse(typeof(DatabaseType), ProviderSettings[1]);

            IDbConnection cnn;
            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }

            IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);
            cmd.Connection = cnn;

            for (int index = 0; index < ParamStrQuery.Count(); index++)
            {
                cmd.CommandText = ParamStrQuery[index];
                DbDataAdapter adapter = ClsDataFactory.CreateAdapter(cmd, dbtype);
                adapter.Fill(ds, index.ToString());
            }
            return ds;
        }

        /// <summary>
        /// Single-query variant for the active provider, with the engine taken from DbType. Fill
        /// without a table name puts the rows in a table named "Table", reachable as ds.Tables[0].
        /// </summary>
        public DataSet FunPubStaReturnDataSet(string ParamStrQuery)
        {
            DataSet ds = new DataSet();
            string Str = FunPriStaGetConnectionString();
            DatabaseType dbtype = FunPriStaGetDbType();
            IDbConnection cnn;
            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }

            IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);
            cmd.CommandText = ParamStrQuery;
            cmd.Connection = cnn;
            DbDataAdapter adapter = ClsDataFactory.CreateAdapter(cmd, dbtype);
            adapter.Fill(ds);

            return ds;
        }

        /// <summary>
        /// Purpose: To get data from the DataBase
        /// </summary>
        /// <param name="ParamStrQuery">A Query string</param>
        /// <returns>DataSet object</returns>
        public DataSet FunPubStaReturnDataSet(int ProviderId, string ParamStrQuery)
        {
            // The query text is logged at debug level before any lookup, so it appears even when
            // the provider is inactive or unreachable.
            logger.Debug("FunPubStaReturnDataSet(): ProviderId={id} Query={query}", ProviderId, ParamStrQuery);
            DataSet ds = new DataSet();
            string[] ProviderSettings = FunPriStaGetProviderDetails(ProviderId);

            string Str = ProviderSettings[0];
            if (!bool.Parse(ProviderSettings[2]))
            {
                throw new Exception("Provider is In-Active");
            }

            // ProviderType must match a DatabaseType member exactly, e.g. "Oracle"; Enum.Parse is
            // case-sensitive.
            DatabaseType dbtype = (DatabaseType)Enum.Parse(typeof(DatabaseType), ProviderSettings[1]);
            IDbConnection cnn;
            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }
            try
            {
                IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);
                cmd.CommandText = ParamStrQuery;
                cmd.Connection = cnn;
                DbDataAdapter adapter = ClsDataFactory.CreateAdapter(cmd, dbtype);
                // The connection is opened explicitly before Fill. Fill then leaves it open, and
                // the finally block closes it.
                cnn.Open();
                adapter.Fill(ds);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "FunPubStaReturnDataSet(): Error while fetching data through query.ProviderId={id} Query={query}", ProviderId, ParamStrQuery);
                // A bare throw keeps the original exception and stack, unlike the rewrapping in
                // most methods of this class.
                throw;
            }
            finally
            {
                cnn.Close();
            }
            logger.Debug("FunPubStaReturnDataSet(): returning from function.");
            return ds;

        }
        /// <summary>
        /// Returns the first column of the first row: null when the query yields no rows,
        /// DBNull.Value when that cell is NULL. The engine comes from DatabaseType.
        /// </summary>
        public object FunPubStaReturnExecuteScalar(string ParamStrQuery)
        {
            string Str = FunPriStaGetConnectionString();
            DatabaseType dbtype = FunPriStaGetDatabaseType();
            IDbConnection cnn;

            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }

            IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);
            cmd.CommandText = ParamStrQuery;
            cmd.Connection = cnn;

            // Right after the probe the connection is closed, so it is opened here for
            // ExecuteScalar.
            if (cnn.State == ConnectionState.Closed && cnn != null)
            {
                cnn.Open();
            }

            object objvalue;
            try
            {
                objvalue = cmd.ExecuteScalar();
            }
            finally
            {
                // Closing in finally releases the connection even when ExecuteScalar throws; that
                // exception propagates unwrapped.
                if (cnn.State == ConnectionState.Open)
                {
                    cnn.Close();
                }
            }

            return objvalue;
        }

        /// <summary>
        /// Provider-id variant of the scalar query. After the IsActive check and the type lookup,
        /// it follows the same probe, open, execute and close sequence.
        /// </summary>
        public object FunPubStaReturnExecuteScalar(int ProviderId, string ParamStrQuery)
        {
            string[] ProviderSettings = FunPriStaGetProviderDetails(ProviderId);
            if (!bool.Parse(ProviderSettings[2]))
            {
                throw new Exception("Provider is In-Active");
            }
            string Str = ProviderSettings[0];
            DatabaseType dbtype = (DatabaseType)Enum.Parse(typeof(DatabaseType), ProviderSettings[1]);
            IDbConnection cnn;
            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }

            IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);
            cmd.CommandText = ParamStrQuery;
            cmd.Connection = cnn;

            if (cnn.State == ConnectionState.Closed && cnn != null)
            {
                cnn.Open();
            }

            object objvalue;
            try
            {
                objvalue = cmd.ExecuteScalar();
            }
            finally
            {
                if (cnn.State == ConnectionState.Open)
                {
                    cnn.Close();
                }
            }

            return objvalue;
        }

        /// <summary>
        /// Runs one statement on the active provider and returns the count the driver reports for
        /// it. No explicit transaction is used, so the statement commits under the driver's default
        /// behaviour.
        /// </summary>
        public int FunPubStaReturnExecuteNonQuery(string ParamStrQuery)
        {
            string Str = FunPriStaGetConnectionString();
            DatabaseType dbtype = FunPriStaGetDatabaseType();
            IDbConnection cnn;

            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }

            IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);
            cmd.CommandText = ParamStrQuery;
            cmd.Connection = cnn;

            if (cnn.State == ConnectionState.Closed && cnn != null)
            {
                cnn.Open();
            }

            int objvalue;
            try
            {
                objvalue = cmd.ExecuteNonQuery();
            }
            finally
            {
                if (cnn.State == ConnectionState.Open)
                {
                    cnn.Close();
                }
            }

            return objvalue;
        }
        /// <summary>
        /// Provider-id variant of the single-statement ExecuteNonQuery, gated by the provider's
        /// IsActive flag.
        /// </summary>
        public int FunPubStaReturnExecuteNonQuery(int ProviderId, string ParamStrQuery)
        {
            string[] ProviderSettings = FunPriStaGetProviderDetails(ProviderId);
            if (!bool.Parse(ProviderSettings[2]))
            {
                throw new Exception("Provider is In-Active");
            }
            string Str = ProviderSettings[0];
            DatabaseType dbtype = (DatabaseType)Enum.Parse(typeof(DatabaseType), ProviderSettings[1]);
            IDbConnection cnn;
            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }

            IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);
            cmd.CommandText = ParamStrQuery;
            cmd.Connection = cnn;

            if (cnn.State == ConnectionState.Closed && cnn != null)
            {
                cnn.Open();
            }

            int objvalue;
            try
            {
                objvalue = cmd.ExecuteNonQuery();
            }
            finally
            {
                if (cnn.State == ConnectionState.Open)
                {
                    cnn.Close();
                }
            }

            return objvalue;
        }

        /// <summary>
        /// Runs all statements inside one transaction: either all of them commit or, if any throws,
        /// the rollback undoes the earlier ones and no list is returned. The list holds one count
        /// per statement in input order, so three statements give three counts. An empty array
        /// commits an empty transaction and returns an empty list.
        /// </summary>
        public List<int> FunPubStaReturnExecuteNonQuery(string[] ParamStrQuery)
        {
            List<int> ObjLstIntAffectedRows = new List<int>();
            string Str = FunPriStaGetConnectionString();
            DatabaseType dbtype = FunPriStaGetDatabaseType();

            IDbConnection cnn;
            IDbCommand cmd;
            IDbTransaction tra;

            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                // Unlike the probing methods, the connection is opened and kept open, because the
                // transaction belongs to this open connection.
                if (cnn.State == ConnectionState.Closed && cnn != null)
                {
                    cnn.Open();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }
            cmd = cnn.CreateCommand();
            // BeginTransaction needs the open connection from the block above.
            tra = cnn.BeginTransaction();

            cmd = ClsDataFactory.CreateCommand(dbtype);
            cmd.Connection = cnn;
            // Every statement runs under this transaction. SqlClient, for one, rejects commands on
            // a connection with a pending transaction unless Transaction is set.
            cmd.Transaction = tra;
            try
            {
                for (int index = 0; index < ParamStrQuery.Count(); index++)
                {
                    cmd.CommandText = ParamStrQuery[index];
                    ObjLstIntAffectedRows.Add(cmd.ExecuteNonQuery());
                }
                // Commit is reached only after every statement succeeded.
                tra.Commit();
            }
            catch (Exception ex)
            {
                try
                {
                    // If the rollback itself fails, the rollback error is thrown in place of the
                    // statement error.
                    tra.Rollback();
                }
                catch (Exception exRollback)
                {
                    throw new Exception(exRollback.Message + exRollback.StackTrace);
                }
                // After a successful rollback, the statement error's message and stack text are
                // rethrown as a plain Exception.
                throw new Exception(ex.Message + ex.StackTrace);
            }
            finally
            {
                // Runs after commit, after rollback and when either rethrow happens, so the
                // connection is always released.
                if (cnn.State == ConnectionState.Open)
                {
                    cnn.Close();
                }
            }
            return ObjLstIntAffectedRows;
        }

        /// <summary>
        /// Provider-id variant of the transactional batch. The provider must be active, and its
        /// ProviderType chooses the factory types.
        /// </summary>
        public List<int> FunPubStaReturnExecuteNonQuery(int ProviderId, string[] ParamStrQuery)
        {
            List<int> ObjLstIntAffectedRows = new List<int>();
            string[] ProviderSettings = FunPriStaGetProviderDetails(ProviderId);
            if (!bool.Parse(ProviderSettings[2]))
            {
                throw new Exception("Provider is In-Active");
            }
            string Str = ProviderSettings[0];
            DatabaseType dbtype = (DatabaseType)Enum.Parse(typeof(DatabaseType), ProviderSettings[1]);
            IDbConnection cnn;
            IDbCommand cmd;
            IDbTransaction tra;

            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                if (cnn.State == ConnectionState.Closed && cnn != null)
                {
                    cnn.Open();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }
            cmd = cnn.CreateCommand();
            tra = cnn.BeginTransaction();

            cmd = ClsDataFactory.CreateCommand(dbtype);
            cmd.Connection = cnn;
            cmd.Transaction = tra;
            try
            {
                for (int index = 0; index < ParamStrQuery.Count(); index++)
                {
                    cmd.CommandText = ParamStrQuery[index];
                    ObjLstIntAffectedRows.Add(cmd.ExecuteNonQuery());
                }
                tra.Commit();
            }
            catch (Exception ex)
            {
                try
                {
                    tra.Rollback();
                }
                catch (Exception exRollback)
                {
                    throw new Exception(exRollback.Message + exRollback.StackTrace);
                }
                throw new Exception(ex.Message + ex.StackTrace);
            }
            finally
            {
                if (cnn.State == ConnectionState.Open)
                {
                    cnn.Close();
                }
            }
            return ObjLstIntAffectedRows;
        }

        /// <summary>
        /// Lists table names for the engine given by DatabaseType. For Oracle, "tabs" is a synonym
        /// of USER_TABLES, so only tables owned by the connected user appear. SQL Server's
        /// INFORMATION_SCHEMA.TABLES lists views as well as tables. The rows of the first result
        /// table are returned.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetTableName()
        {
            DataSet ds = new DataSet();
            string Str = FunPriStaGetConnectionString();
            DatabaseType dbtype = FunPriStaGetDatabaseType();

            IDbConnection cnn;
            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }

            IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);
            if (dbtype == DatabaseType.Oracle)
            {
                cmd.CommandText = "select table_name from tabs";
            }
            else if (dbtype == DatabaseType.SQLServer)
            {
                cmd.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES";
            }
            else if (dbtype == DatabaseType.DB2)
            {
                cmd.CommandText = "select table_name from tabs";
            }
            cmd.Connection = cnn;

            DbDataAdapter adapter = ClsDataFactory.CreateAdapter(cmd, dbtype);
            adapter.Fill(ds);

            // AsEnumerable wraps the table that is already filled, so the rows are in memory and
            // the connection is closed by now.
            return ds.Tables[0].AsEnumerable();
        }

        /// <summary>
        /// Provider-id variant using the same catalog queries, keyed on the provider's
        /// ProviderType.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetTableName(int ProviderId)
        {
            DataSet ds = new DataSet();
            string[] ProviderSettings = FunPriStaGetProviderDetails(ProviderId);
            if (!bool.Parse(ProviderSettings[2]))
            {
                throw new Exception("Provider is In-Active");
            }
            string Str = ProviderSettings[0];
            DatabaseType dbtype = (DatabaseType)Enum.Parse(typeof(DatabaseType), ProviderSettings[1]);
            IDbConnection cnn;
            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }

            IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);
            if (dbtype == DatabaseType.Oracle)
            {
                cmd.CommandText = "select table_name from tabs";
            }
            else if (dbtype == DatabaseType.SQLServer)
            {
                cmd.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES";
            }
            else if (dbtype == DatabaseType.DB2)
            {
                cmd.CommandText = "select table_name from tabs";
            }
            cmd.Connection = cnn;

            DbDataAdapter adapter = ClsDataFactory.CreateAdapter(cmd, dbtype);
            adapter.Fill(ds);

            return ds.Tables[0].AsEnumerable();
        }
        /// <summary>
        /// Returns one row per column of the named table. Both sides are upper-cased, so the match
        /// ignores case: "orders" finds a table stored as ORDERS.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetAllColumn(string ParamTableName)
        {
            DataSet ds = new DataSet();
            string Str = FunPriStaGetConnectionString();
            DatabaseType dbtype = FunPriStaGetDatabaseType();

            IDbConnection cnn;
            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }

            IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);
            if (dbtype == DatabaseType.Oracle)
            {
                // The name is embedded as a quoted literal after FunPriStrEscapeLiteral doubles
                // its single quotes; O'Hara becomes 'O''Hara'. all_tab_columns covers every table
                // visible to the user, so the same name in two schemas returns both column sets.
                cmd.CommandText = "select column_name from all_tab_columns where upper(table_name) =upper('" + FunPriStrEscapeLiteral(ParamTableName) + "')";
            }
            else if (dbtype == DatabaseType.SQLServer)
            {
                cmd.CommandText = "select column_name from information_schema.columns where Upper(table_name) = Upper('" + FunPriStrEscapeLiteral(ParamTableName) + "')";
            }
            else if (dbtype == DatabaseType.DB2)
            {
                // The DB2 branch binds the name as a parameter instead of embedding a literal.
                cmd.CommandText = "select column_name from all_tab_columns where upper(table_name) =upper(@TableName)";
                cmd.Parameters.Add(new DB2Parameter("TableName", ParamTableName));
            }
            cmd.Connection = cnn;

            DbDataAdapter adapter = ClsDataFactory.CreateAdapter(cmd, dbtype);
            adapter.Fill(ds);

            return ds.Tables[0].AsEnumerable();
        }
        /// <summary>
        /// Provider-id variant with the same per-engine queries. It is gated by IsActive, and the
        /// engine comes from ProviderType.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetAllColumn(int ProviderId, string ParamTableName)
        {
            DataSet ds = new DataSet();
            string[] ProviderSettings = FunPriStaGetProviderDetails(ProviderId);
            if (!bool.Parse(ProviderSettings[2]))
            {
                throw new Exception("Provider is In-Active");
            }
            string Str = ProviderSettings[0];
            DatabaseType dbtype = (DatabaseType)Enum.Parse(typeof(DatabaseType), ProviderSettings[1]);
            IDbConnection cnn;
            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }

            IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);
            if (dbtype == DatabaseType.Oracle)
            {
                cmd.CommandText = "select column_name from all_tab_columns where upper(table_name) =upper('" + FunPriStrEscapeLiteral(ParamTableName) + "')";
            }
            else if (dbtype == DatabaseType.SQLServer)
            {
                cmd.CommandText = "select column_name from information_schema.columns where Upper(table_name) = Upper('" + FunPriStrEscapeLiteral(ParamTableName) + "')";
            }
            else if (dbtype == DatabaseType.DB2)
            {
                cmd.CommandText = "select column_name from all_tab_columns where upper(table_name) =upper(@TableName)";
                cmd.Parameters.Add(new DB2Parameter("TableName", ParamTableName));
            }
            cmd.Connection = cnn;

            DbDataAdapter adapter = ClsDataFactory.CreateAdapter(cmd, dbtype);
            adapter.Fill(ds);

            return ds.Tables[0].AsEnumerable();
        }

        /// <summary>
        /// Doubles each single quote so that the value can sit inside a SQL string literal. Null
        /// passes through, and concatenating null yields the empty literal ''.
        /// </summary>
        private string FunPriStrEscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns table and column pairs for the active provider, one row per column. Oracle and
        /// DB2 join tabs to all_tab_columns by table name; SQL Server joins sys.tables to
        /// information_schema.columns by name.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetTableDetails()
        {
            DataSet ds = new DataSet();
            string Str = FunPriStaGetConnectionString();
            DatabaseType dbtype = FunPriStaGetDatabaseType();

            IDbConnection cnn;
            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }
            IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);

            switch (dbtype)
            {
                // Oracle and DB2 share one query because the empty case label falls through.
                case DatabaseType.Oracle:
                case DatabaseType.DB2:
                    cmd.CommandText = "select tabs.table_name, all_tab_columns.column_name " +
                              "from all_tab_columns join tabs ON tabs.table_name = all_tab_columns.table_name";
                    break;
                case DatabaseType.SQLServer:
                    cmd.CommandText = "select t.name, c.Column_Name from sys.tables t " +
                              "INNER JOIN information_schema.columns c ON c.Table_Name = t.Name";
                    break;
                case DatabaseType.Access:

                    break;
            }

            cmd.Connection = cnn;

            DbDataAdapter adapter = ClsDataFactory.CreateAdapter(cmd, dbtype);
            adapter.Fill(ds);

            return ds.Tables[0].AsEnumerable();
        }

        /// <summary>
        /// Provider-id variant that also covers file sources. Access goes through the ODBC sheet
        /// listing and Excel through OleDb, both reshaped to the same two columns with an empty
        /// column_name. Unknown types return an empty table with no columns, so callers must not
        /// assume the columns exist.
        /// </summary>
        public IEnumerable<DataRow> FunPubReturnDataSetTableDetails(int ProviderId)
        {
            DataSet ds = new DataSet();
            string[] ProviderSettings = FunPriStaGetProviderDetails(ProviderId);
            if (!bool.Parse(ProviderSettings[2]))
            {
                throw new Exception("Provider is In-Active");
            }
            string Str = ProviderSettings[0];
            DatabaseType dbtype = (DatabaseType)Enum.Parse(typeof(DatabaseType), ProviderSettings[1]);
            switch (dbtype)
            {
                case DatabaseType.Oracle:
                    // Locals declared in different switch sections share one scope, hence the
                    // distinct names cnn, cnn1 and cnn3.
                    IDbConnection cnn;
                    try
                    {
                        cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                        cnn.Open();
                        cnn.Close();
                    }
                    catch
                    {
                        // This catch drops the underlying error, so the message here is only
                        // "Connection Failed".
                        throw new Exception("Connection Failed");
                    }
                    IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);
                    cmd.CommandText = "select tabs.table_name, all_tab_columns.column_name " +
                              "from all_tab_columns join tabs ON tabs.table_name = all_tab_columns.table_name";
                    cmd.Connection = cnn;
                    DbDataAdapter adapter = ClsDataFactory.CreateAdapter(cmd, dbtype);
                    adapter.Fill(ds);

                    return ds.Tables[0].AsEnumerable();
                case DatabaseType.SQLServer:
                    IDbConnection cnn1;
                    try
                    {
                        cnn1 = ClsDataFactory.CreateConnection(Str, dbtype);
                        cnn1.Open();
                        cnn1.Close();
                    }
                    catch
                    {
                        throw new Exception("Connection Failed");
                    }
                    IDbCommand cmd1 = ClsDataFactory.CreateCommand(dbtype);
                    // The SQL Server branch reads information_schema.columns directly, which also
                    // includes view columns.
                    cmd1.CommandText = "SELECT TABLE_NAME,COLUMN_NAME FROM information_schema.columns";
                    cmd1.Connection = cnn1;

                    DbDataAdapter adapter1 = ClsDataFactory.CreateAdapter(cmd1, dbtype);
                    adapter1.Fill(ds);

                    return ds.Tables[0].AsEnumerable();
                case DatabaseType.Access:
                    // For Access, the provider's connection string is handed to the ODBC reader,
                    // so it must be an ODBC connection string.
                    DataTable dt_Access = ConvertStrArrToDT(GetExcelSheetNamesOdbc(Str));
                    return dt_Access.AsEnumerable();
                case DatabaseType.Excel:
                    // For Excel, the string is handed to the OleDb reader and must be an OleDb
                    // connection string.
                    DataTable dt_Excel = ConvertStrArrToDT(GetExcelSheetNames(Str));
                    return dt_Excel.AsEnumerable();
                case DatabaseType.DB2:
                    IDbConnection cnn3;
                    try
                    {
                        cnn3 = ClsDataFactory.CreateConnection(Str, dbtype);
                        cnn3.Open();
                        cnn3.Close();
                    }
                    catch
                    {
                        throw new Exception("Connection Failed");
                    }
                    IDbCommand cmd3 = ClsDataFactory.CreateCommand(dbtype);
                    cmd3.CommandText = "select tabs.table_name, all_tab_columns.column_name " +
                              "from all_tab_columns join tabs ON tabs.table_name = all_tab_columns.table_name";
                    cmd3.Connection = cnn3;
                    DbDataAdapter adapter3 = ClsDataFactory.CreateAdapter(cmd3, dbtype);
                    adapter3.Fill(ds);

                    return ds.Tables[0].AsEnumerable();

                default:
                    // A DataTable with no columns yields an empty sequence.
                    DataTable dt_default = new DataTable();
                    return dt_default.AsEnumerable();
            }
        }

        /// <summary>
        /// Shapes sheet names into the same table_name and column_name layout the database catalog
        /// queries return: one row per name, with column_name left empty. A null array, which the
        /// sheet readers return when no schema table comes back, throws NullReferenceException in
        /// the foreach.
        /// </summary>
        private DataTable ConvertStrArrToDT(string[] sheetNames)
        {
            DataTable dt = new DataTable();
            DataColumn col = new DataColumn("table_name", typeof(System.String));
            DataColumn col1 = new DataColumn("column_name", typeof(System.String));
            dt.Columns.Add(col);
            dt.Columns.Add(col1);
            foreach (string sheetname in sheetNames)
            {
                DataRow dr = dt.NewRow();
                dr["table_name"] = sheetname;
                dr["column_name"] = null;
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Opens an ODBC connection, reads the "Tables" schema collection and keeps only the names
        /// that pass the filter below. The finally block closes and disposes the connection and the
        /// schema table on every path, including the early null return.
        /// </summary>
        public string[] GetExcelSheetNamesOdbc(string connString)
        {
            OdbcConnection connection = null;
            DataTable schema = null;

            try
            {
                connection = new OdbcConnection(connString);
                connection.Open();
                schema = connection.GetSchema("Tables");

                if (schema == null)
                    return null;

                var excelSheets = new List<string>();
                foreach (DataRow row in schema.Rows)
                {
                    string currentSheet = row["TABLE_NAME"].ToString();
                    logger.Debug("GetExcelSheetNames(): processing sheet, name = {name}", currentSheet);

                    // Keeps names that contain "$" and drops the rest: "Sheet1$" is kept, "Totals"
                    // is dropped. Names containing "$'_" or ending in "$'FilterDatabase" are also
                    // dropped; "'Q1$'_x" goes because it contains "$'_".
                    if (currentSheet.Contains("$") && !currentSheet.Contains("$'_") && !currentSheet.EndsWith(@"$'FilterDatabase"))
                    {
                        excelSheets.Add(currentSheet);
                    }
                }

                return excelSheets.ToArray();
            }
            catch (Exception ex)
            {
                // Rewraps any failure, including Open errors, with the original message and stack
                // text.
                throw new Exception(ex.Message + ex.StackTrace);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }

                if (schema != null)
                {
                    schema.Dispose();
                }
            }
        }

        /// <summary>
        /// OleDb variant of the sheet listing. It reads the Tables schema rowset with no
        /// restrictions and applies the same filter and the same cleanup.
        /// </summary>
        public string[] GetExcelSheetNames(string connString)
        {
            OleDbConnection connection = null;
            DataTable schema = null;

            try
            {
                connection = new OleDbConnection(connString);
                connection.Open();
                schema = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                if (schema == null)
                    return null;

                // The array is sized for every schema row and filled from the front with matching
                // names only; i counts the matches. With 5 rows and 3 matches it holds three names
                // followed by two nulls.
                string[] strsheetnames = new string[schema.Rows.Count];
                int i = 0;
                foreach (DataRow row in schema.Rows)
                {
                    logger.Debug("GetExcelSheetNames(): processing sheet, name = {name}", row["TABLE_NAME"].ToString());
                    if (row["TABLE_NAME"].ToString().Contains("$") && !row["TABLE_NAME"].ToString().Contains("$'_") && !row["TABLE_NAME"].ToString().EndsWith(@"$'FilterDatabase"))
                    {
                        strsheetnames[i] = row["TABLE_NAME"].ToString();
                        i = i + 1;
                    }
                }
                List<string> lst = new List<string>();
                // Compaction drops the unused null slots, leaving exactly the matches in schema
                // order.
                foreach (string s in strsheetnames)
                {
                    if (!string.IsNullOrEmpty(s))
                    {
                        lst.Add(s);
                    }
                }
                strsheetnames = lst.ToArray();
                return strsheetnames;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ex.StackTrace);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }

                if (schema != null)
                {
                    schema.Dispose();
                }
            }
        }

        /// <summary>
        /// Computes max(ColumnName) + 1 over the whole table; a highest id of 41 gives 42. On an
        /// empty table max() yields DBNull, and Convert.ToInt32 throws InvalidCastException for
        /// DBNull.
        /// </summary>
        public int FunPubGetNextId(string TableName, string ColumnName)
        {
            string Str = FunPriStaGetConnectionString();
            DatabaseType dbtype = FunPriStaGetDatabaseType();
            IDbConnection cnn;
            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }
            IDbCommand cmd = ClsDataFactory.CreateCommand(dbtype);
            // Table and column names are inserted as written, so they must be valid identifiers
            // for the engine.
            cmd.CommandText = "select max(" + ColumnName + ") AS Id FROM " + TableName;
            cmd.Connection = cnn;

            if (cnn.State == ConnectionState.Closed && cnn != null)
            {
                cnn.Open();
            }

            // Convert.ToInt32 accepts whichever numeric type the driver returns, such as decimal.
            int id = Convert.ToInt32(cmd.ExecuteScalar());

            if (cnn.State == ConnectionState.Open)
            {
                cnn.Close();
            }

            return id + 1;
        }

        /// <summary>
        /// Runs ObjStrLocCondQuery as a guard. If it returns any row, nothing is executed and the
        /// result is {-1: null}. If it returns none, each query in ObjLstStrLocQuery runs in order
        /// and the result is {1: counts}, one count per query. No transaction wraps the statements,
        /// so a failure partway leaves the earlier ones applied.
        /// </summary>
        public Dictionary<int, List<int>> FunPubConditionalExecuteNonQuery(string ObjStrLocCondQuery, List<string> ObjLstStrLocQuery)
        {
            Dictionary<int, List<int>> ObjDicLstIntQueryStatusLstIntAffectColumns = new Dictionary<int, List<int>>();
            string Str = FunPriStaGetConnectionString();
            DatabaseType dbtype = FunPriStaGetDatabaseType();
            IDbConnection cnn;
            IDbCommand cmd;
            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }
            cmd = ClsDataFactory.CreateCommand(dbtype);
            cmd.CommandText = ObjStrLocCondQuery;
            cmd.Connection = cnn;

            // Opened explicitly so that the connection stays open through Fill and the statements
            // that follow.
            if (cnn.State == ConnectionState.Closed && cnn != null)
            {
                cnn.Open();
            }
            DataSet ConQDS = new DataSet();
            DbDataAdapter adapter = ClsDataFactory.CreateAdapter(cmd, dbtype);
            adapter.Fill(ConQDS);
            // Tables[0] requires the guard to be a query that returns a result set.
            if (ConQDS.Tables[0].Rows.Count > 0)
            {
                ObjDicLstIntQueryStatusLstIntAffectColumns.Add(-1, null);
                // This early return closes the connection itself, because the shared close at the
                // end is skipped.
                cnn.Close();
                return ObjDicLstIntQueryStatusLstIntAffectColumns;

            }
            else
            {
                List<int> ObjLstIntAffectedRows = new List<int>();
                foreach (string query in ObjLstStrLocQuery)
                {
                    cmd.CommandText = query;
                    if (cnn.State == ConnectionState.Closed && cnn != null)
                    {
                        cnn.Open();
                    }
                    ObjLstIntAffectedRows.Add(cmd.ExecuteNonQuery());
                }
                ObjDicLstIntQueryStatusLstIntAffectColumns.Add(1, ObjLstIntAffectedRows);
            }
            if (cnn.State == ConnectionState.Open)
            {
                cnn.Close();
            }

            return ObjDicLstIntQueryStatusLstIntAffectColumns;
        }

        /// <summary>
        /// Evaluates each entry's optional condition and returns one ClsConditionalReturn per
        /// entry. Status -1 means the condition found a row and the entry's statements were
        /// skipped. Status 1 means the statements ran, with one count per statement. Status 0 means
        /// the entry was satisfied but not yet run. The flag chooses between running each satisfied
        /// entry at once and an all-or-nothing pass after the loop.
        /// </summary>
        public List<ClsConditionalReturn> FunPubConditionalExecuteNonQuery(List<ClsConditionalQuery> ObjDicStrStrLocQueries, bool ObjBoolInsertSatisfiedQueries)
        {
            List<ClsConditionalReturn> ObjLstIntQueryStatus = new List<ClsConditionalReturn>();
            string Str = FunPriStaGetConnectionString();
            DatabaseType dbtype = FunPriStaGetDatabaseType();
            IDbConnection cnn;
            IDbCommand cmd;
            try
            {
                cnn = ClsDataFactory.CreateConnection(Str, dbtype);
                cnn.Open();
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Connection Failed" + " (" + ex.Message + ")");
            }

            cmd = ClsDataFactory.CreateCommand(dbtype);
            // One command serves both conditions and statements. Its connection is reassigned on
            // every pass but is always the same object.
            foreach (ClsConditionalQuery q in ObjDicStrStrLocQueries)
            {
                cmd.Connection = cnn;
                // A null condition skips the check, so the entry counts as satisfied.
                if (q.PropPubStrCondQuery != null)
                {
                    cmd.CommandText = q.PropPubStrCondQuery;
                    if (cnn.State == ConnectionState.Closed && cnn != null)
                    {
                        cnn.Open();
                    }
                    DataSet ConQDS = new DataSet();
                    DbDataAdapter adapter = ClsDataFactory.CreateAdapter(cmd, dbtype);
                    adapter.Fill(ConQDS);
                    // A condition that returns any row marks the entry -1 with no counts and moves
                    // on to the next entry.
                    if (ConQDS.Tables[0].Rows.Count > 0)
                    {
                        ObjLstIntQueryStatus.Add(new ClsConditionalReturn { PropPubStrQueryId = q.PropPubStrQueryId, PropPubIntQueryStatus = -1, PropPubIntNoOfRowsAffected = null });
                        continue;
                    }
                }
                // No condition, or one that found no row: the query is satisfied.
                List<int> ObjLstIntAffectedRows1 = new List<int>();
                // With the flag true, a satisfied entry's statements run at once and it gets
                // status 1. With false it gets status 0 and an empty list, and it runs later only
                // if every entry qualifies.
                if (ObjBoolInsertSatisfiedQueries)
                {
                    foreach (string query in q.PropPubStrExeQuery)
                    {
                        cmd.CommandText = query;
                        if (cnn.State == ConnectionState.Closed && cnn != null)
                        {
                            cnn.Open();
                        }
                        ObjLstIntAffectedRows1.Add(cmd.ExecuteNonQuery());
                    }
                    ObjLstIntQueryStatus.Add(new ClsConditionalReturn { PropPubStrQueryId = q.PropPubStrQueryId, PropPubIntQueryStatus = 1, PropPubIntNoOfRowsAffected = ObjLstIntAffectedRows1 });
                }
                else
                {
                    ObjLstIntQueryStatus.Add(new ClsConditionalReturn { PropPubStrQueryId = q.PropPubStrQueryId, PropPubIntQueryStatus = 0, PropPubIntNoOfRowsAffected = ObjLstIntAffectedRows1 });
                }
            }
            if (!ObjBoolInsertSatisfiedQueries)
            {
                List<ClsConditionalReturn> ObjLstIntQueryStatus1 = new List<ClsConditionalReturn>();
                // All-or-nothing mode runs statements only when every entry has status 0. Three
                // entries with statuses [0,-1,0] run nothing and return that list. [0,0,0] runs
                // all three entries' statements in order and returns a new list with status 1 and
                // counts. An empty input also passes this test and returns an empty list.
                if (ObjLstIntQueryStatus.Where(dr => dr.PropPubIntQueryStatus == 0).Count() == ObjLstIntQueryStatus.Count)
                {
                    // Entries are re-run from the input list in input order, so the returned ids
                    // line up with ObjDicStrStrLocQueries.
                    foreach (ClsConditionalQuery q in ObjDicStrStrLocQueries)
                    {
                        List<int> ObjLstIntAffectedRows = new List<int>();
                        foreach (string query in q.PropPubStrExeQuery)
                        {
                            cmd.CommandText = query;
                            if (cnn.State == ConnectionState.Closed && cnn != null)
                            {
                                cnn.Open();
                            }
                            ObjLstIntAffectedRows.Add(cmd.ExecuteNonQuery());
                        }
                        ObjLstIntQueryStatus1.Add(new ClsConditionalReturn { PropPubStrQueryId = q.PropPubStrQueryId, PropPubIntQueryStatus = 1, PropPubIntNoOfRowsAffected = ObjLstIntAffectedRows });
                    }
                    if (cnn.State == ConnectionState.Open)
                    {
                        cnn.Close();
                    }
                    return ObjLstIntQueryStatus1;
                }
                if (cnn.State == ConnectionState.Open)
                {
                    cnn.Close();
                }
                return ObjLstIntQueryStatus;
            }
            // In immediate mode the returned statuses mix 1 and -1, and nothing runs after the
            // loop.
            if (cnn.State == ConnectionState.Open)
            {
                cnn.Close();
            }
            return ObjLstIntQueryStatus;
        }

        /// <summary>
        /// To insert into Destination Table.
        /// </summary>
        public void InsertMasterDB(DataTable dtSourceTable, string DestinationTable)
        {
            // Bulk-copies every row of dtSourceTable into DestinationTable, using the engine named
            // by DbType. Any other engine leaves the switch without copying and without an error.
            string ConnString = GetConnString();
            DatabaseType dbtype = FunPriStaGetDbType();
            try
            {
                switch (dbtype)
                {
                    case DatabaseType.DB2:
                        // DB2 uses the default options, so no internal transaction is requested
                        // for its batches.
                        using (DB2BulkCopy bulkCopy = new DB2BulkCopy(ConnString, DB2BulkCopyOptions.Default))
                        {
                            // The timeout is in seconds, so 2400 allows up to 40 minutes for the
                            // copy.
                            bulkCopy.BulkCopyTimeout = 2400;
                            bulkCopy.DestinationTableName = DestinationTable;
                            // An empty source table skips WriteToServer, so nothing is sent and no
                            // error arises.
                            if (dtSourceTable.Rows.Count > 0)
                            {
                                bulkCopy.WriteToServer(dtSourceTable);
                            }
                        }
                        break;
                    case DatabaseType.Oracle:
                        // UseInternalTransaction wraps each batch sent to the server in its own
                        // transaction.
                        using (OracleBulkCopy bulkCopy = new OracleBulkCopy(ConnString, OracleBulkCopyOptions.UseInternalTransaction))
                        {
                            bulkCopy.BulkCopyTimeout = 2400;
                            bulkCopy.DestinationTableName = DestinationTable;
                            if (dtSourceTable.Rows.Count > 0)
                            {
                                bulkCopy.WriteToServer(dtSourceTable);
                            }
                        }
                        break;
                    case DatabaseType.SQLServer:
                        using (System.Data.SqlClient.SqlBulkCopy bulkCopy = new System.Data.SqlClient.SqlBulkCopy(ConnString, System.Data.SqlClient.SqlBulkCopyOptions.UseInternalTransaction))
                        {
                            bulkCopy.BulkCopyTimeout = 2400;
                            // Without ColumnMappings, source columns map to destination columns by
                            // ordinal position, so dtSourceTable's column order must match the
                            // destination table.
                            bulkCopy.DestinationTableName = DestinationTable;
                            if (dtSourceTable.Rows.Count > 0)
                            {
                                bulkCopy.WriteToServer(dtSourceTable);
                            }
                        }
                        break;
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Executes stored procedure to get data for NXFIP
        /// </summary>
        /// <returns>Returns data</returns>
        public DataTable GetDataForNXFIP(string SpName, DateTime ReportingDate, int ProviderId)
        {
            // Always uses the Oracle client with the given provider's connection string, without
            // checking its type or IsActive flag. P_DATE is bound as a DateTime and the rows come
            // from P_OUT_REFCURSOR; binding is by position.
            string Str = FunPriStaGetProviderDetails(ProviderId)[0];
            DataTable dtgrid = new DataTable();
            OracleConnection oConn;
            OracleCommand cmd = new OracleCommand();

            oConn = new OracleConnection(Str);
            try
            {
                oConn.Open();
                cmd.CommandText = SpName;
                cmd.Connection = oConn;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("P_DATE", ReportingDate);
                cmd.Parameters.Add("P_OUT_REFCURSOR", OracleDbType.RefCursor).Direction = ParameterDirection.Output;
                OracleDataAdapter odpt = new OracleDataAdapter(cmd);
                odpt.Fill(dtgrid);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                oConn.Close();
            }

            return dtgrid;
        }

        /// <summary>
        /// Calls SP on the active provider's connection, passing the form id as text, and reads a
        /// VARCHAR2 output of up to 100 characters. A NULL output becomes an empty string.
        /// </summary>
        public string getApplicableSPName(int DDLFormId, string SP)
        {
            OracleConnection cnn;
            OracleCommand cmd = new OracleCommand();
            object ReturnObject;
            string returnString = string.Empty;

            cnn = new OracleConnection(GetConnString());
            try
            {
                cnn.Open();
                cmd.CommandText = SP;
                cmd.Connection = cnn;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("DDLFormId", DDLFormId.ToString());
                OracleParameter returnValue = cmd.CreateParameter();
                returnValue.ParameterName = "returnVal";
                returnValue.Direction = ParameterDirection.Output;
                // With OracleDbType set, ODP.NET returns the output as an OracleString, which is
                // why the value is cast to that type below.
                returnValue.OracleDbType = OracleDbType.Varchar2;
                returnValue.Size = 100;
                cmd.Parameters.Add(returnValue);
                cmd.ExecuteNonQuery();
                // The value is taken before finally closes the connection; the parameter object
                // keeps it after Close.
                ReturnObject = returnValue.Value;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                cnn.Close();
            }
            // IsNull tells a database NULL apart from text. A NULL output and empty text both end
            // up as string.Empty.
            if (((Oracle.ManagedDataAccess.Types.OracleString)ReturnObject).IsNull)
            {
                returnString = string.Empty;
            }
            else
            {
                returnString = ((Oracle.ManagedDataAccess.Types.OracleString)ReturnObject).Value.ToString();
            }
            return returnString;
        }

        /// <summary>
        /// Runs SpApplicable on the active provider's connection with a DateTime parameter, and
        /// reads the rows from the ref-cursor output bound after it.
        /// </summary>
        public DataTable ValidationErrors(string SpApplicable, DateTime dateTime)
        {
            string ConnString = GetConnString();
            DataTable dtgrid = new DataTable();
            OracleConnection oConn;
            OracleCommand cmd = new OracleCommand();

            oConn = new OracleConnection(ConnString);
            try
            {
                oConn.Open();
                cmd.CommandText = SpApplicable;
                cmd.Connection = oConn;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("P_DATE", dateTime);
                cmd.Parameters.Add("P_OUT_REFCURSOR", OracleDbType.RefCursor).Direction = ParameterDirection.Output;
                OracleDataAdapter odpt = new OracleDataAdapter(cmd);
                odpt.Fill(dtgrid);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                oConn.Close();
            }

            return dtgrid;

        }

        public DataTable StateListMasterForFIP(string SpName, DateTime ReportingDate, int ProviderId)
        {
            // The connection comes from the given provider id, again without checking the IsActive
            // flag.
            string Str = FunPriStaGetProviderDetails(ProviderId)[0];
            DataTable dtgrid = new DataTable();
            OracleConnection oConn;
            OracleCommand cmd = new OracleCommand();

            oConn = new OracleConnection(Str);
            try
            {
                oConn.Open();
                cmd.CommandText = SpName;
                cmd.Connection = oConn;
                cmd.CommandType = CommandType.StoredProcedure;
                // ReportingDate is bound as the first positional parameter and the cursor second.
                // With positional binding, only the order must match the procedure.
                cmd.Parameters.Add("P_STATE", ReportingDate);
                cmd.Parameters.Add("P_OUT_REFCURSOR", OracleDbType.RefCursor).Direction = ParameterDirection.Output;
                OracleDataAdapter odpt = new OracleDataAdapter(cmd);
                odpt.Fill(dtgrid);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                oConn.Close();
            }

            return dtgrid;

        }



        /// <summary>
        /// State-filtered variant of GetDataForNXFIP. The date, the state name and the cursor are
        /// bound by position, so the procedure's parameters must come in that order.
        /// </summary>
        public DataTable GetDataForNXFIP(string SpName, DateTime ReportingDate, string StateName, int ProviderId)
        {
            string Str = FunPriStaGetProviderDetails(ProviderId)[0];
            DataTable dtgrid = new DataTable();
            OracleConnection oConn;
            OracleCommand cmd = new OracleCommand();

            oConn = new OracleConnection(Str);
            try
            {
                oConn.Open();
                cmd.CommandText = SpName;
                cmd.Connection = oConn;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("P_DATE", ReportingDate);
                cmd.Parameters.Add("P_STATE", StateName);
                cmd.Parameters.Add("P_OUT_REFCURSOR", OracleDbType.RefCursor).Direction = ParameterDirection.Output;
                OracleDataAdapter odpt = new OracleDataAdapter(cmd);
                odpt.Fill(dtgrid);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                oConn.Close();
            }

            return dtgrid;
        }



    }
}
