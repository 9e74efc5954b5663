/*
 * Builds a two-level tree from the table details for one provider. Each distinct table_name
 * becomes a top node, and that node's LstT holds one leaf per row, carrying the row's column_name.
 * FunAllT does the grouping, and the leaves keep a null LstT.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CommonClass
{
    public class ClsCollapsibleList
    {
        public string Id { get; set; }
        public List<ClsCollapsibleList> LstT { get; set; }

        /// <summary>
        /// ProviderId must parse as an int, or int.Parse throws. Example: rows (A,x), (A,y), (B,z)
        /// give [A:{x,y}, B:{z}], with tables in first-seen order. The rows are scanned once for
        /// each distinct table.
        /// </summary>
        public List<ClsCollapsibleList> FunAllT( string ProviderId )
        {
            var lstTables = new ClsSqlQuerys().FunPubReturnDataSetTableDetails(int.Parse(ProviderId)).AsEnumerable();
            var distinctTables = lstTables.Select(dr => dr["table_name"].ToString()).Distinct();
            var lstCollapListFinal = new List<ClsCollapsibleList>();
            foreach (var TableName in distinctTables)
            {
                var objToAdd = new ClsCollapsibleList
                {
                    Id = TableName,
                    LstT = lstTables.Where(dr => dr["table_name"].ToString() == TableName)
                            .Select(dr => new ClsCollapsibleList() { Id = dr["column_name"].ToString() }).ToList()
                };
                lstCollapListFinal.Add(objToAdd);
            }
            return lstCollapListFinal;
        }
    }
}
