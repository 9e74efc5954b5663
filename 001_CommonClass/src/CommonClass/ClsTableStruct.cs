/*
 * Flattens a DataTable into strings: column names in table order, plus one list of cell texts per
 * row whose positions match those names. The method packs these into a new instance instead of
 * filling the one it is called on.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommonClass;

namespace CommonClass
{
  /// <summary>
  /// DataTable correlative data
  /// </summary>
  public class ClsTableStruct
  {
    //::Public properties
    public List<string> ObjPubLstStrClmnNames { get; set; } //..headers columns
    public List<List<string>> ObjPubLstLstStrData { get; set; } //..values columns

    /// <summary>
    /// Not set by the method below, so it is null on the instance that method returns.
    /// </summary>
    public IEnumerable<MapTablesIsGroup> PropPubMapGroups { get; set; }

    #region Public methods
    public ClsTableStruct FunPubAllGetTblStructData(DataTable ObjLocDtTblData)
    {
      ClsTableStruct ObjLocTblStructData = new ClsTableStruct(); //..create the instance for packing

      ObjLocTblStructData.ObjPubLstStrClmnNames = ObjLocDtTblData.Columns
                                                                 .Cast<DataColumn>()
                                                                 .Select(dr => dr.ColumnName).ToList(); //..to get all columns

      List<List<string>> ObjLocLstLstStrData = new List<List<string>>();
      // A table with no rows yields an empty outer list, not null.
      foreach (DataRow ObjLocRowData in ObjLocDtTblData.Rows)
      {
        List<string> ObjLocLstStrType = new List<string>();
        foreach (string ObjLocStrObj in ObjLocTblStructData.ObjPubLstStrClmnNames)
        {
          // Cells are read by column name and turned into text with ToString, so a DBNull cell
          // becomes an empty string.
          ObjLocLstStrType.Add(ObjLocRowData[ObjLocStrObj].ToString());
        }

        ObjLocLstLstStrData.Add(ObjLocLstStrType);
      }

      ObjLocTblStructData.ObjPubLstLstStrData = ObjLocLstLstStrData;

      return ObjLocTblStructData;
    }
    #endregion Public methods
  }
}
