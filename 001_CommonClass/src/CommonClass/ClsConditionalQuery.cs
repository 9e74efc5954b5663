/*
 * Data holder pairing a query id with a condition query string and a list of query strings; it has
 * no behavior.
 */
using System.Collections.Generic;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using Oracle.ManagedDataAccess.Client;
using IBM.Data.DB2;

namespace CommonClass
{
    public class ClsConditionalQuery
    {
        public string PropPubStrQueryId { get; set; }
        public string PropPubStrCondQuery { get; set; }
        public List<string> PropPubStrExeQuery { get; set; }
    }
}
