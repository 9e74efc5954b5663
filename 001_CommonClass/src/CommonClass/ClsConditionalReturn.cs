/*
 * Result holder pairing a query id with an integer status and a list of integer row counts; it has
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
    public class ClsConditionalReturn
    {
        public string PropPubStrQueryId { get; set; }
        public int PropPubIntQueryStatus { get; set; }
        public List<int> PropPubIntNoOfRowsAffected { get; set; }
    }
}
