/*
 * Lists the supported database kinds; the explicit numbers keep stored or passed integer values
 * stable.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Data.OleDb;
using System.DirectoryServices.Protocols;

namespace CommonClass
{
    public enum DatabaseType
    {
        Access = 0,
        SQLServer = 1,
        Oracle = 2,
        Excel = 3,
        DB2 = 4
    };
}
