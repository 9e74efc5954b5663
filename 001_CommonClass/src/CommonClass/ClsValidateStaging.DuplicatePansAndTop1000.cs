/*
 * Runs three staging validations, each driven by the config Rows of one ValType (64, 62 or 65) for
 * the given FormId, and reads field names and a link id (FieldPID) from every such config row.
 * Staging Rows are matched to a config row through their PreLnkBaseId attribute. Two of the
 * methods append Error elements to the root of xmlRecordError and increment the caller's
 * iErrCount, so error numbers keep running across calls that share the same document and counter.
 * FnValidateTop1000Borrower takes its master data from a database table or an XML master file, as
 * the class member MastersSource selects.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {

        /// <summary>
        /// ErrorNo is the count after each increment, so a caller that passes in 5 and has two
        /// repeated pairs gets errors 6 and 7 and holds 7 afterwards. Every staging row with a
        /// matching PreLnkBaseId must carry both named attributes, or .Value throws inside the try.
        /// </summary>
        public void FnDuplicatePanRDB(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            // These are declared outside the try so the catch can name the sheet and field. After
            // a failure they hold the values of the config row that was being processed.
            string FieldName1 = "";
            string FieldName2 = "a";
            string FieldPID = "";
            string SheetID = "";

            // Every config Row must carry ValType and FormId attributes. A missing one throws on
            // .Value before the try block, so it is not wrapped.
            IEnumerable<XElement> MyIDs = from Mydatas in ObjXDocValConfig.Descendants("Row") where (Mydatas.Attribute("ValType").Value == "64" && Mydatas.Attribute("FormId").Value == FormId.ToString() ) select Mydatas;

            // Descendants is a deferred query, so the staging document is walked again each time a
            // filter below is enumerated.
            var MyRows = ObjXDocStagging.Descendants("Row");

            try
            {
                foreach (XElement SingleID in MyIDs)
                {
                    FieldName1 = SingleID.Attribute("FieldName1").Value;
                    FieldName2 = SingleID.Attribute("FieldName2").Value.ToString();
                    FieldPID = SingleID.Attribute("FieldPID").Value;
                    string PrimaryField = SingleID.Attribute("PrimaryField").Value;
                    SheetID = SingleID.Attribute("SheetID").Value;

                    var fieldRows = MyRows.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID);
                    // Rows are grouped on the pair of field values, and Skip(1) keeps
                    // every repeat after the first. Three rows sharing a pair yield two entries
                    // here, which the Distinct below collapses back to one error.
                    var duplicates = MyRows
    .Where(x => x.Attribute("PreLnkBaseId").Value == FieldPID)
    .GroupBy(x => new { Field1 = x.Attribute(FieldName1).Value, Field2 = x.Attribute(FieldName2).Value })
    .SelectMany(g => g.Skip(1));

                    // A single string column holds the joined pair for each repeated row.
                    DataTable dt = new DataTable();
                    dt.Columns.Add("Temp");
                    foreach (XElement element in duplicates)
                    {
                        string CIN = element.Attribute(FieldName1).Value;
                        string Default = element.Attribute(FieldName2).Value;
                        // The pipe joins the pair so that Distinct works on one string. It is
                        // split apart again below.
                        dt.Rows.Add(CIN + "|" + Default);
                    }

                    // Distinct keeps the first occurrence, and GroupBy keeps the order in which
                    // keys first appear, so errors follow the order of the first duplicate of each
                    // pair in the staging document.
                    IEnumerable<string> AllValues = dt.AsEnumerable().Select(row => row.Field<string>("Temp")).Distinct();
                    if (AllValues.Count() > 0)
                    {
                        foreach (var item in AllValues)
                        {
                            string CIN = item.Split('|')[0];
                            string Default = item.Split('|')[1];

                            iErrCount += 1;
                            // ColumnName and ReportedValue describe the second field, and the
                            // description shows the first field's value as the PAN. A SheetID that
                            // is not numeric makes Convert.ToInt32 throw, and the catch below
                            // wraps that exception.
                            xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                                              new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                                              new XAttribute("ColumnName", FieldName2),
                                                              new XAttribute("ReportedValue", Default),
                                                              new XAttribute("ExpectedValue", ""),
                                                              new XAttribute("Description", FieldName2 + " should be Unique for same PAN , PAN: " + CIN)));

                        }

                    }



                }

            }

            catch (Exception Ex)
            {
                // The message has the form "Sheet:-" + sheet name + "|" + field + "|" + full
                // exception text, and the original exception is kept as the inner exception.
                throw new SystemException("Sheet:-" + GetSheetName(SheetID) + "|" + FieldName1 + "|" + Ex.ToString(), Ex);
            }
        }

        /// <summary>
        /// Selects the ValType 62 config rows for the form and builds grouping queries over the
        /// staging rows for each of them. Failures are wrapped in the same way as in
        /// FnDuplicatePanRDB.
        /// </summary>
        public void FnDuplicatePan(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName1 = "";
            string FieldName2 = "a";
            string FieldPID = "";
            string SheetID = "";
            Int32 Iseq = 1;

            string[,] sData = new string[Iseq, 2];
            string[,] Min = new string[Iseq, 2];

            IEnumerable<XElement> MyIDs = from Mydatas in ObjXDocValConfig.Descendants("Row") where ((Mydatas.Attribute("ValType").Value == "62") && (Mydatas.Attribute("FormId").Value == FormId.ToString())) select Mydatas;
            var MyRows = ObjXDocStagging.Descendants("Row");

            try
            {
                foreach (XElement SingleID in MyIDs)
                {
                    // Each config row must carry all five attributes. A missing one throws inside
                    // the try, and the wrapped message then names the sheet and field read last.
                    FieldName1 = SingleID.Attribute("FieldName1").Value;
                    FieldName2 = SingleID.Attribute("FieldName2").Value.ToString();
                    FieldPID = SingleID.Attribute("FieldPID").Value;
                    string PrimaryField = SingleID.Attribute("PrimaryField").Value;
                    SheetID = SingleID.Attribute("SheetID").Value;

                    var fieldRows = from row in MyRows where (row.Attribute("PreLnkBaseId").Value == FieldPID) select row;
                    var duplicates = MyRows
                                        .Where(x => x.Attribute("PreLnkBaseId").Value == "1")
                                        .GroupBy(x => x.Attribute("PAN").Value + x.Attribute("DateofDefault").Value)
                                        .SelectMany(g => g.Skip(1));
                    // The element selector keeps the FieldName2 values in groups keyed by the
                    // FieldName1 value, and Skip(1) leaves each value after the first in its
                    // group.
                    var dataList = fieldRows
                                        .GroupBy(S => S.Attribute(FieldName1).Value.ToString(), S => S.Attribute(FieldName2).Value.ToString())
                                        .SelectMany(grp => grp.Skip(1));
                }

            }

            catch (Exception Ex)
            {
                throw new SystemException("Sheet:-" + GetSheetName(SheetID) + "|" + FieldName1 + "|" + Ex.ToString(), Ex);
            }
        }

        /// <summary>
        /// Validation to check borrower data in LE and Et sheet is present in Top1000Borrower master
        /// </summary>
        public void FnValidateTop1000Borrower(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string FieldPID = "";
            string DataSource = "";
            string MasterField = "";
            string SheetID = "";
            string PrimaryField = "";

            // The two settings are joined without a separator, and file names are appended
            // directly, so the combined value must end with a path separator.
            string RepositoryPath = System.Configuration.ConfigurationManager.AppSettings["RepositoryPath"] + System.Configuration.ConfigurationManager.AppSettings["XmlDataBasePath"];


            // If the form has no IsCims value or it is not a boolean, the non-CIMS master file is
            // used.
            if (!bool.TryParse(GetReturnAttributeValue(RepositoryPath + "Returns.xml", FormId.ToString(), "IsCims"), out bool IsCims))
            {
                IsCims = false;
            }
            XDocument MSource;
            IEnumerable<XElement> MyIDs = from Mydatas in ObjXDocValConfig.Descendants("Row") where (Mydatas.Attribute("ValType").Value == "65" && Mydatas.Attribute("FormId").Value == FormId.ToString()) select Mydatas;
            var MyRows = ObjXDocStagging.Descendants("Row");

            try
            {
                foreach (XElement SingleID in MyIDs)
                {
                    FieldName = SingleID.Attribute("FieldName").Value;
                    FieldPID = SingleID.Attribute("FieldPID").Value;
                    DataSource = SingleID.Attribute("Descd").Value;
                    MasterField = SingleID.Attribute("MasterField").Value;
                    PrimaryField = SingleID.Attribute("PrimaryField").Value;
                    SheetID = SingleID.Attribute("SheetID").Value;

                    //For FI Part
                    if (MastersSource == "DB")
                    {
                        // The table name is placed into the SQL text as it stands, so it may
                        // contain only word characters, dots and brackets. "dbo.[Top1000]" passes,
                        // while a name containing a space or a semicolon throws before any query
                        // runs.
                        if (!Regex.IsMatch(DataSource, @"^[\w\.\[\]]+$"))
                        {
                            throw new ArgumentException("Invalid master table name: " + DataSource);
                        }
                        ClsSqlQuerys objMasterHandling = new ClsSqlQuerys();
                        // The whole master table is loaded again for every ValType 65 config row.
                        DataTable dtMaster = objMasterHandling.FunPubStaReturnDataSet($"Select * from {DataSource}").Tables[0];
                        List<string> listAMSIndustryCategory = dtMaster.AsEnumerable().Select(row => row.Field<string>(MasterField)).ToList();

                        // The table must have INDUSTRY_CODE and BORROWER_PAN columns, because the
                        // DataRow indexer throws on a column name that does not exist.
                        var ASData = dtMaster.Select().OrderBy(row => row["INDUSTRY_CODE"]);
                        var tabIndustryCategory = ASData.AsEnumerable();
                        // Example: a staging row with PAN "P1" and PreLnkBaseId "3", under a
                        // config row with FieldPID "3", builds the key "P13". That key matches a
                        // master row whose BORROWER_PAN is "P1". A staging row with no PAN
                        // attribute casts to null, so its key is just its PreLnkBaseId.
                        var ans = from X in MyRows
                                  join Y in tabIndustryCategory on (string)X.Attribute("PAN") + (string)X.Attribute("PreLnkBaseId") equals (string)Y["BORROWER_PAN"] + FieldPID
                                  orderby (string)Y["INDUSTRY_CODE"]
                                  select new { Staging = X, Master = Y };

                        foreach (var singlevalidation in ans)
                        {
                            // A missing staging attribute becomes "", and a DBNull cell prints as
                            // "", so an empty master cell matches an empty or missing staging
                            // field.
                            string SDValue = singlevalidation.Staging.Attribute(FieldName)?.Value ?? "";
                            string MasterValue = singlevalidation.Master[MasterField]?.ToString() ?? "";

                            if (SDValue != MasterValue)
                            {

                                iErrCount += 1;
                                xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                                                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                                                new XAttribute("ColumnName", FieldName),
                                                                new XAttribute("ReportedValue", SDValue),
                                                                new XAttribute("ExpectedValue", MasterValue),
                                                                new XAttribute("Description", FieldName + " doesn't match with Top 1000 Borrower Master. " + PrimaryField + ": " + singlevalidation.Staging.Attribute("PAN").Value)));
                            }

                        }
                    }
                    //For BT/CC
                    if (MastersSource == "Excel")
                    {
                        // The choice of master file follows the IsCims value read above, and an
                        // unparsable value selects MasterFile.xml.
                        if (IsCims)
                        {
                            MSource = XDocument.Load(RepositoryPath + "MasterFile_Cims.xml");
                        }
                        else
                        {
                            MSource = XDocument.Load(RepositoryPath + "MasterFile.xml");
                        }
                        // Only the rows under Top1000Borrower elements are joined, whatever
                        // DataSource the config row names.
                        IEnumerable<XElement> MData = from MyDataInner in MSource.Descendants("Top1000Borrower").Descendants("Row") select MyDataInner;
                        var MasterList = MSource.Descendants(DataSource).Descendants("Row").Select(q => q.Attribute(MasterField).Value).ToList();
                        //check taggited sheet all column macthes exaclty with row of masters value.
                        var ansBT = from X in MyRows join Y in MData on (string)X.Attribute("PAN") + (string)X.Attribute("PreLnkBaseId") equals (string)Y.Attribute("PanNo") + FieldPID select new { stagging = X, Master = Y };
                        foreach (var singlevalidation in ansBT)
                        {
                            // Unlike the database path, this path reads .Value directly, so a
                            // matched pair missing either attribute throws and ends the whole
                            // validation.
                            if (singlevalidation.Master.Attribute(MasterField).Value != singlevalidation.stagging.Attribute(FieldName).Value)
                            {

                                iErrCount += 1;
                                xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                                                  new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                                                  new XAttribute("ColumnName", FieldName),
                                                                  new XAttribute("ReportedValue", singlevalidation.stagging.Attribute(FieldName).Value),
                                                                  new XAttribute("ExpectedValue", singlevalidation.Master.Attribute(MasterField).Value),
                                                                  new XAttribute("Description", FieldName + " Doesnt Match with Top 1000 Borrower Master.," + PrimaryField + ":" +
                                                                                                                                              singlevalidation.stagging.Attribute("PAN").Value)));



                            }


                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown without wrapping, so callers receive the
                // original exception type rather than the SystemException the other two methods
                // raise.
                logger.Error(ex, "Error in  clsvalidateStaging/FnValidateTop1000Borrower method");
                throw ex;
            }
        }

    }
}
