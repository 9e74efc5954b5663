/*
 * Fills in attributes of rows in an XML staging file by looking up values in a master list, then
 * writes the staging file back in place. The commodity method matches one fixed section against a
 * commodity master XML file. The borrower, group and industry methods read their master from a
 * database table or an XML file, chosen by the DataSource app setting, and use a mapping config
 * whose Row elements, filtered by FormId, name the staging section, key attribute and target
 * attribute to fill. In those three methods the master rows are copied into a two-column string
 * array of key and value, both master and staging rows are sorted, and a forward scan with a
 * remembered start index pairs them up. Each method loads and saves its own files, so the methods
 * can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Configuration;
using System.Data;
using CommonClass;
namespace CommonClass
{
    /// <summary>
    /// The only state is the data-source setting; every method call loads, updates and saves its
    /// own files.
    /// </summary>
    public class ClsAutoPopulate
    {
        /// <summary>
        /// Read from the DataSource app setting when the instance is created. "DB" and "Excel"
        /// select a branch in the borrower, group and industry methods. Any other value, including
        /// null for a missing setting, makes those methods return without touching a file. The
        /// commodity method does not read this field.
        /// </summary>
        string MastersSource = System.Configuration.ConfigurationManager.AppSettings["DataSource"];

        /// <summary>
        /// Accepts only names made of ASCII letters, digits, underscore, dot, dollar and hash, so
        /// dbo.PanMaster passes while a name containing a space, quote or semicolon fails. A null
        /// name also passes.
        /// </summary>
        private static bool fn_isSafeTableName(string tableName)
        {
            return tableName == null || Regex.IsMatch(tableName, @"^[A-Za-z0-9_.$#]*$");
        }

        /// <summary>
        /// For each staging row in the commodity section, copies the unit name and unit id of the
        /// first master data element whose value equals the row's COMMODITY attribute. The staging
        /// file is rewritten only after every row is processed, so an exception leaves it unchanged
        /// and reaches the caller.
        /// </summary>
        public void fn_autoPopulateCommodityDetails(string returnID)
        {
            try
            {
                // Both paths are built by plain string concatenation of the app settings, so any
                // separators they need must come from the settings or from the literals shown
                // here.
                string sPath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"].ToString() + "\\" + returnID + @"\Staging.xml";
                string fPath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + @"CommodityMaster.xml";

                XElement xStage = XElement.Load(sPath);
                XElement xMaster = XElement.Load(fPath);

                // Only rows whose PreLnkBaseId equals this value are looked up.
                string plId = "3";// Fixed Commodity Details column
                // Every Row element in the staging file must carry PreLnkBaseId, and each selected
                // row must carry COMMODITY, because reading .Value of a missing attribute throws
                // NullReferenceException.
                IEnumerable<XElement> commodityRows = from r in xStage.Descendants("Row") where (r.Attribute("PreLnkBaseId").Value == plId) select r;

                foreach (XElement item in commodityRows.Select(r => r))
                {
                    //Stage
                    string stgValue = item.Attribute("COMMODITY").Value;
                    // Master
                    IEnumerable<XElement> details = from r in xMaster.Descendants("data") where (r.Attribute("value").Value == stgValue) select r;
                    // When nothing matches, the row keeps its existing attributes. When several
                    // master entries match, only the first in document order is used.
                    if (details.Count() > 0)
                    {
                        XElement Ritem = details.ElementAt(0);
                        // SetAttributeValue adds the attribute or replaces its value, so running
                        // this again on the same file gives the same result. The matched master
                        // element must have both unit and unit_Id.
                        item.SetAttributeValue("X010_MEASUREMENT_UNIT", Ritem.Attribute("unit").Value);
                        item.SetAttributeValue("MU", Ritem.Attribute("unit_Id").Value);
                    }
                }
                // Overwrites the staging file in place.
                xStage.Save(sPath);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Fills target attributes of staging rows from a key/value master. masterPath is read only
        /// in the Excel branch and masterName only in the DB branch. configPath is the mapping file
        /// filtered by returnID.
        /// </summary>
        public void fn_autoPopulateBorrowerName(string masterPath, string stagepath, string configPath, string returnID, string masterName)
        {
            if (MastersSource == "DB")
            {
                // The check comes before the name is concatenated into the SQL text, because a
                // table name cannot be passed as a query parameter.
                if (!fn_isSafeTableName(masterName))
                    throw new ArgumentException("Invalid master table name.", "masterName");
                DataTable masterDataTable = new DataTable();
                // Only the first table of the returned set is used.
                masterDataTable = new ClsSqlQuerys().FunPubStaReturnDataSet("Select * from " + masterName).Tables[0];
                XElement xfile = XElement.Load(stagepath);
                XElement xconfig = XElement.Load(configPath);

                // Sorts by PAN_NO so the scan below can move forward through the master. The scan
                // compares against the array's first column, so this order only helps when PAN_NO
                // is the table's first column.
                IOrderedEnumerable<DataRow> rowMaster = from s in masterDataTable.Select()
                                                        orderby s["PAN_NO"]
                                                        select s;

                // Source and Target mapping information.
                IEnumerable<XElement> mappingRows = from r in xconfig.Descendants("Row") where (r.Attribute("FormId").Value == returnID) select r;
                // One array row per master row. Index 0 holds the key compared with staging values
                // and index 1 holds the value written. Every table column is copied, so a master
                // table with more than two columns would index past the second dimension and throw
                // IndexOutOfRangeException.
                string[,] mapParamDt = new string[rowMaster.Count(), 2];
                int rowIndex = 0;
                int columnIndex = 0;

                foreach (DataRow rs in rowMaster)
                {
                    foreach (DataColumn dt in masterDataTable.Columns)
                    {
                        // ToString makes every cell text, so numeric keys are compared with the
                        // staging attribute as strings.
                        mapParamDt[rowIndex, columnIndex] = rs[dt].ToString();
                        columnIndex++;
                    }
                    columnIndex = 0;
                    rowIndex++;
                }
                // Each mapping entry is applied on its own. Field is the attribute written, PLID
                // selects the staging section, and MField is the staging attribute that holds the
                // lookup key.
                foreach (XElement tg in mappingRows)
                {
                    string tfF = tg.Attribute("Field").Value;
                    string plId = tg.Attribute("PLID").Value;
                    string Mfield = tg.Attribute("MField").Value;

                    // Staging rows of the section are sorted by their key as strings. A row
                    // without the MField attribute sorts first as null, but then throws when its
                    // value is read below, as does a row without the Field attribute.
                    var items = (from r in xfile.Descendants("Row") where (r.Attribute("PreLnkBaseId").Value == plId) orderby (string)r.Attribute(Mfield) select r).Select(r => r);

                    // Start index into the master array. It carries over between the staging rows
                    // of one mapping entry and resets for the next entry.
                    int counter = 0;
                    foreach (XElement item in items)
                    {
                        string sGet = item.Attribute(Mfield).Value;
                        string cValue = item.Attribute(tfF).Value;

                        // Master data
                        for (int q = counter; q < mapParamDt.Length / 2; q++)
                        {
                            // The scan starts at the last matched index. With master keys A1, B2,
                            // C3 and staging keys A1, B2, B2, Z9: A1 matches at 0; B2 scans from 0
                            // and matches at 1; the second B2 starts at 1 and matches again; Z9
                            // scans 1 to 2, finds nothing, keeps its attribute and leaves the
                            // start at 1. A master key that sorts before the start index is never
                            // reached, so both sequences must be sorted the same way.
                            if ((mapParamDt[q, 0].ToString()) == sGet)
                            {
                                item.SetAttributeValue(tfF, mapParamDt[q, 1]);
                                // The counter is set to the match, not past it, so duplicate
                                // staging keys all receive the same master value.
                                counter = q;
                                break;
                            }
                        }
                    }
                }

                // Saved after every mapping entry has run, even if nothing matched.
                xfile.Save(stagepath);
            } 
            // A separate if rather than else; because the two values are exclusive, at most one
            // branch runs per call.
            if(MastersSource == "Excel")
            {
                // The master file needs a PanMaster element directly under its root. Without it,
                // Element returns null and the Elements call below throws.
                XElement itemTable = XElement.Load(masterPath).Element("PanMaster");
                XElement xfile = XElement.Load(stagepath);
                XElement xconfig = XElement.Load(configPath);

                // Sorted by the PanNo attribute as a string, while the lookup uses each row's
                // first attribute in document order.
                IOrderedEnumerable<XElement> rowMaster = from s in itemTable.Elements("Row")
                                                         orderby (string)s.Attribute("PanNo")
                                                         select s;

                // Source and Target mapping information.
                IEnumerable<XElement> mappingRows = from r in xconfig.Descendants("Row") where (r.Attribute("FormId").Value == returnID) select r;
                // Attributes are copied in document order into two slots, so each master Row must
                // have at most two attributes: the key first, then the value.
                string[,] mapParamDt = new string[rowMaster.Count(), 2];
                int rowIndex = 0;
                int columnIndex = 0;

                foreach (XElement rs in rowMaster)
                {
                    foreach (XAttribute dt in rs.Attributes())
                    {
                        mapParamDt[rowIndex, columnIndex] = dt.Value.ToString();
                        columnIndex++;
                    }
                    columnIndex = 0;
                    rowIndex++;
                }
                foreach (XElement tg in mappingRows)
                {
                    string tfF = tg.Attribute("Field").Value;
                    string plId = tg.Attribute("PLID").Value;
                    string Mfield = tg.Attribute("MField").Value;

                    // The same key-sorted selection as the database branch; the scan below follows
                    // the same start-index rules.
                    var items = (from r in xfile.Descendants("Row") where (r.Attribute("PreLnkBaseId").Value == plId) orderby (string)r.Attribute(Mfield) select r).Select(r => r);

                    int counter = 0;
                    foreach (XElement item in items)
                    {
                        string sGet = item.Attribute(Mfield).Value;
                        string cValue = item.Attribute(tfF).Value;

                        // Master data
                        for (int q = counter; q < mapParamDt.Length / 2; q++)
                        {
                            if ((mapParamDt[q, 0].ToString()) == sGet)
                            {
                                item.SetAttributeValue(tfF, mapParamDt[q, 1]);
                                counter = q;
                                break;
                            }
                        }
                    }
                }

                // Written back in place once all mapping entries have run.
                xfile.Save(stagepath);
            }

        }
        /// <summary>
        /// Same lookup-and-fill as the borrower method, but the mapping config is a fixed file
        /// under the repository database folder. Staging rows are changed only for the forms tested
        /// below; for any other returnID the file is loaded and saved unchanged.
        /// </summary>
        public void fn_autoPopulateGroupName(string masterPath, string stagepath, string returnID, string masterName)
        {
            string defPath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + @"\AutoPopulateGrupName.xml";

            // Only "DB" and "Excel" do any work, as in the borrower method.
            if (MastersSource == "DB")
            {
                if (!fn_isSafeTableName(masterName))
                    throw new ArgumentException("Invalid master table name.", "masterName");
                DataTable masterDataTable = new DataTable();
                // The table name is checked just above before being concatenated into the query;
                // only the first result table is used.
                masterDataTable = new ClsSqlQuerys().FunPubStaReturnDataSet("Select * from " + masterName).Tables[0];
                XElement xfile = XElement.Load(stagepath);
                XElement xconfig = XElement.Load(defPath);

                //Data from the master xml
                IOrderedEnumerable<DataRow> rowMaster = from s in masterDataTable.Select()
                                                        orderby s["CODE"]
                                                        select s;

                // Mapping entries for this form. Each supplies a staging section, a key attribute
                // and a target attribute.
                IEnumerable<XElement> mappingRows = from r in xconfig.Descendants("Row") where (r.Attribute("FormId").Value == returnID) select r;
                // Same two-column key/value layout as the borrower method, so the group master
                // table may have at most two columns, with the key first.
                string[,] mapParamDt = new string[rowMaster.Count(), 2];
                int rowIndex = 0;
                int columnIndex = 0;

                foreach (DataRow rs in rowMaster)
                {
                    foreach (DataColumn dt in masterDataTable.Columns)
                    {
                        mapParamDt[rowIndex, columnIndex] = rs[dt].ToString();
                        columnIndex++;
                    }
                    columnIndex = 0;
                    rowIndex++;
                }
                foreach (XElement tg in mappingRows)
                {
                    string tfF = tg.Attribute("Field").Value;
                    string plId = tg.Attribute("PLID").Value;
                    string Mfield = tg.Attribute("MField").Value;


                    //1009 is newly added Case from sanction to enchiment - From 1009 to 2009
                    if (returnID == "1009" || returnID == "2009")
                    {
                        // For forms 1009 and 2009, staging rows are sorted by the same attribute
                        // that is looked up, matching the key-sorted master for the forward scan.
                        var items = (from r in xfile.Descendants("Row") where (r.Attribute("PreLnkBaseId").Value == plId) orderby (string)r.Attribute(Mfield) select r).Select(r => r);

                        int counter = 0;
                        foreach (XElement item in items)
                        {
                            if (returnID == "1009" || returnID == "2009")
                            {
                                string sGet = item.Attribute(Mfield).Value;
                                string cValue = item.Attribute(tfF).Value;
                                for (int q = counter; q < mapParamDt.Length / 2; q++)
                                {
                                    if ((mapParamDt[q, 0].ToString()) == sGet)
                                    {
                                        item.SetAttributeValue(tfF, mapParamDt[q, 1]);
                                        counter = q;
                                        break;
                                    }
                                }
                            }

                        }
                    }


                    //For other forms
                    if (returnID == "1039" || returnID == "2039" || returnID == "2098" || returnID == "2093")
                    {
                        // For these forms, rows are sorted by BorrowerGroupCode but the key read
                        // is the MField attribute. The forward scan finds every match only when
                        // the two orders agree, for example when MField is BorrowerGroupCode
                        // itself.
                        var items = (from r in xfile.Descendants("Row") where (r.Attribute("PreLnkBaseId").Value == plId) orderby (string)r.Attribute("BorrowerGroupCode") select r).Select(r => r);
                        int counter = 0;
                        foreach (XElement item in items)
                        {
                            string sGet = item.Attribute(Mfield).Value;
                            string cValue = item.Attribute(tfF).Value;
                            for (int q = counter; q < mapParamDt.Length / 2; q++)
                            {
                                if ((mapParamDt[q, 0].ToString()) == sGet)
                                {
                                    item.SetAttributeValue(tfF, mapParamDt[q, 1]);
                                    // As in the other scans, staying on the matched index lets
                                    // repeated keys reuse it.
                                    counter = q;
                                    break;
                                }
                            }
                        }
                    }

                }
                // Saved even when returnID matched none of the listed forms.
                xfile.Save(stagepath);
            }

            if (MastersSource == "Excel")
            {
                // The master file needs a GroupMaster element under its root; its rows are sorted
                // by the Code attribute below.
                XElement itemTable = XElement.Load(masterPath).Element("GroupMaster");
                XElement xfile = XElement.Load(stagepath);
                XElement xconfig = XElement.Load(defPath);

                //Data from the master xml
                IOrderedEnumerable<XElement> rowMaster = from s in itemTable.Elements("Row")
                                                         orderby (string)s.Attribute("Code")
                                                         select s;

                // Mapping entries come from the fixed group config file, filtered by this form.
                IEnumerable<XElement> mappingRows = from r in xconfig.Descendants("Row") where (r.Attribute("FormId").Value == returnID) select r;
                // Each GroupMaster Row must have at most two attributes, the key first and the
                // value second.
                string[,] mapParamDt = new string[rowMaster.Count(), 2];
                int rowIndex = 0;
                int columnIndex = 0;

                foreach (XElement rs in rowMaster)
                {
                    foreach (XAttribute dt in rs.Attributes())
                    {
                        mapParamDt[rowIndex, columnIndex] = dt.Value.ToString();
                        columnIndex++;
                    }
                    columnIndex = 0;
                    rowIndex++;
                }
                foreach (XElement tg in mappingRows)
                {
                    string tfF = tg.Attribute("Field").Value;
                    string plId = tg.Attribute("PLID").Value;
                    string Mfield = tg.Attribute("MField").Value;


                    //1009 is newly added Case from sanction to enchiment - From 1009 to 2009
                    if (returnID == "1009" || returnID == "2009")
                    {
                        // The Excel branch keeps the same per-form split as the database branch:
                        // key-sorted rows for 1009 and 2009.
                        var items = (from r in xfile.Descendants("Row") where (r.Attribute("PreLnkBaseId").Value == plId) orderby (string)r.Attribute(Mfield) select r).Select(r => r);

                        int counter = 0;
                        foreach (XElement item in items)
                        {
                            if (returnID == "1009" || returnID == "2009")
                            {
                                string sGet = item.Attribute(Mfield).Value;
                                string cValue = item.Attribute(tfF).Value;
                                for (int q = counter; q < mapParamDt.Length / 2; q++)
                                {
                                    if ((mapParamDt[q, 0].ToString()) == sGet)
                                    {
                                        item.SetAttributeValue(tfF, mapParamDt[q, 1]);
                                        counter = q;
                                        break;
                                    }
                                }
                            }

                        }
                    }


                    //For other forms
                    if (returnID == "1039" || returnID == "2039" || returnID == "2098" || returnID == "2093")
                    {
                        // As in the database branch, sorting by BorrowerGroupCode must agree with
                        // the order of the MField values for the scan to find every match.
                        var items = (from r in xfile.Descendants("Row") where (r.Attribute("PreLnkBaseId").Value == plId) orderby (string)r.Attribute("BorrowerGroupCode") select r).Select(r => r);
                        int counter = 0;
                        foreach (XElement item in items)
                        {
                            string sGet = item.Attribute(Mfield).Value;
                            string cValue = item.Attribute(tfF).Value;
                            for (int q = counter; q < mapParamDt.Length / 2; q++)
                            {
                                if ((mapParamDt[q, 0].ToString()) == sGet)
                                {
                                    item.SetAttributeValue(tfF, mapParamDt[q, 1]);
                                    counter = q;
                                    break;
                                }
                            }
                        }
                    }

                }
                // Written back in place after all mapping entries for the form have run.
                xfile.Save(stagepath);
            }


        }
        /// <summary>
        /// Same lookup-and-fill as the borrower method, keyed on industry codes and driven by a
        /// fixed industry mapping config. Unlike the group method, every mapping entry for the form
        /// is processed, whatever returnID is.
        /// </summary>
        public void fn_autoPopulateIndustryName(string masterPath, string stagepath, string returnID, string masterName)
        {
            string defPath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + @"\AutoPopulateIndustryConfig.xml";

            // Only "DB" and "Excel" do any work.
            if (MastersSource == "DB")
            {
                if (!fn_isSafeTableName(masterName))
                    throw new ArgumentException("Invalid master table name.", "masterName");
                DataTable masterDataTable = new DataTable();
                // Only the first result table is used, after the table-name check above.
                masterDataTable = new ClsSqlQuerys().FunPubStaReturnDataSet("Select * from " + masterName).Tables[0];
                XElement xfile = XElement.Load(stagepath);
                XElement xconfig = XElement.Load(defPath);

                //Data from the master xml
                IOrderedEnumerable<DataRow> rowMaster = from s in masterDataTable.Select()
                                                        orderby s["INDUSTRY_CODE"]
                                                        select s;

                IEnumerable<XElement> mappingRows = from r in xconfig.Descendants("Row") where (r.Attribute("FormId").Value == returnID) select r;
                // At most two table columns are allowed: the key first, then the name to write.
                string[,] mapParamDt = new string[rowMaster.Count(), 2];
                int rowIndex = 0;
                int columnIndex = 0;

                foreach (DataRow rs in rowMaster)
                {
                    foreach (DataColumn dt in masterDataTable.Columns)
                    {
                        mapParamDt[rowIndex, columnIndex] = rs[dt].ToString();
                        columnIndex++;
                    }
                    columnIndex = 0;
                    rowIndex++;
                }
                foreach (XElement tg in mappingRows)
                {
                    string tfF = tg.Attribute("Field").Value;
                    string plId = tg.Attribute("PLID").Value;
                    string Mfield = tg.Attribute("MField").Value;

                    // Rows without the PreLnkBaseId attribute throw here. The key sort must match
                    // the master order for the forward scan below.
                    var items = (from r in xfile.Descendants("Row") where (r.Attribute("PreLnkBaseId").Value == plId) orderby (string)r.Attribute(Mfield) select r).Select(r => r);

                    int counter = 0;
                    foreach (XElement item in items)
                    {
                        string sGet = item.Attribute(Mfield).Value;
                        string cValue = item.Attribute(tfF).Value;

                        // Master data
                        for (int q = counter; q < mapParamDt.Length / 2; q++)
                        {
                            if ((mapParamDt[q, 0].ToString()) == sGet)
                            {
                                item.SetAttributeValue(tfF, mapParamDt[q, 1]);
                                counter = q;
                                break;
                            }
                        }


                    }
                }
                // Saved after all mapping entries are applied.
                xfile.Save(stagepath);
            }

            if (MastersSource == "Excel")
            {

                // The master file needs an IndustryNameMaster element under its root, or the
                // Elements call below throws.
                XElement itemTable = XElement.Load(masterPath).Element("IndustryNameMaster");
                XElement xfile = XElement.Load(stagepath);
                XElement xconfig = XElement.Load(defPath);

                //Data from the master xml
                IOrderedEnumerable<XElement> rowMaster = from s in itemTable.Elements("Row")
                                                         orderby (string)s.Attribute("IndustryCode")
                                                         select s;

                IEnumerable<XElement> mappingRows = from r in xconfig.Descendants("Row") where (r.Attribute("FormId").Value == returnID) select r;
                // Each IndustryNameMaster Row must have at most two attributes, the code first and
                // the name second.
                string[,] mapParamDt = new string[rowMaster.Count(), 2];
                int rowIndex = 0;
                int columnIndex = 0;

                foreach (XElement rs in rowMaster)
                {
                    foreach (XAttribute dt in rs.Attributes())
                    {
                        mapParamDt[rowIndex, columnIndex] = dt.Value.ToString();
                        columnIndex++;
                    }
                    columnIndex = 0;
                    rowIndex++;
                }
                foreach (XElement tg in mappingRows)
                {
                    string tfF = tg.Attribute("Field").Value;
                    string plId = tg.Attribute("PLID").Value;
                    string Mfield = tg.Attribute("MField").Value;

                    // Same sorted selection and forward scan as the database branch.
                    var items = (from r in xfile.Descendants("Row") where (r.Attribute("PreLnkBaseId").Value == plId) orderby (string)r.Attribute(Mfield) select r).Select(r => r);

                    int counter = 0;
                    foreach (XElement item in items)
                    {
                        string sGet = item.Attribute(Mfield).Value;
                        string cValue = item.Attribute(tfF).Value;

                        // Master data
                        for (int q = counter; q < mapParamDt.Length / 2; q++)
                        {
                            if ((mapParamDt[q, 0].ToString()) == sGet)
                            {
                                item.SetAttributeValue(tfF, mapParamDt[q, 1]);
                                counter = q;
                                break;
                            }
                        }


                    }
                }
                // Overwrites the staging file with the filled attributes.
                xfile.Save(stagepath);
            }
        }
    }
}
