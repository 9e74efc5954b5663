/*
 * Cross-checks staging rows against each other and against group master data. Staging rows are XML
 * "Row" elements grouped by PreLnkBaseId, and the checks are driven by rule rows in the
 * validation-config document, filtered by ValType and FormId. Each finding appends an "Error"
 * element to xmlRecordError's root and first increments iErrCount, which is passed by reference,
 * so ErrorNo keeps counting across calls that share the counter. FnCompareTwoSheetvalueForCRILC
 * compares two staging groups, and FnValidateGroup compares one staging group with master rows
 * taken from a database table or a master XML file.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Applies each ValType "21" rule for FormId. A "PAN" rule reports values from the other
        /// group that repeat a value of the first group, and any other rule reports two groups that
        /// disagree on rows sharing the same PrimaryField value.
        /// </summary>
        public void FnCompareTwoSheetvalueForCRILC(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile,
            int FormId)
        {
            // These hold the current rule's attributes and are overwritten on each loop pass.
            // Every matching rule row must carry all of them, or reading .Value throws
            // NullReferenceException.
            string SheetID = "";
            string FieldName = "";
            string FieldPID = "";
            string OtherFieldPID = "";
            string OtherFieldName = "";
            string PrimaryField = "";

            IEnumerable<XElement> RowCollRule = from q in ObjXDocValConfig.Descendants("Row")
                                                where q.Attribute("ValType").Value == "21" && q.Attribute("FormId").Value == FormId.ToString()
                                                select q;

            // This query is deferred and runs again on each use. Every staging Row must have a
            // PreLnkBaseId attribute, because the filters read .Value directly.
            IEnumerable<XElement> StagingDoc = ObjXDocStagging.Descendants("Row");

            foreach (XElement RowCollValConfig in RowCollRule)
            {
                SheetID = RowCollValConfig.Attribute("SheetID").Value;
                FieldName = RowCollValConfig.Attribute("FieldName").Value;
                string TypeVal = RowCollValConfig.Attribute("TypeVal").Value;
                FieldPID = RowCollValConfig.Attribute("FieldPID").Value;
                OtherFieldPID = RowCollValConfig.Attribute("OtherFieldPID").Value;
                OtherFieldName = RowCollValConfig.Attribute("OtherFieldName").Value;
                PrimaryField = RowCollValConfig.Attribute("PrimaryField").Value;

                // TypeVal is upper-cased, so "pan" and "Pan" also take this branch.
                if (TypeVal.ToUpper() == "PAN")
                {
                    // Collects the FieldName values of the first group, for example ["A1","B2"]
                    // when that group has two rows.
                    var lstPan = (from q in StagingDoc
                                  where q.Attribute("PreLnkBaseId").Value == FieldPID
                                  select q).Select(s => s.Attribute(FieldName).Value).ToList();
                    // Keeps rows of the OtherFieldPID group whose OtherFieldName value is
                    // non-empty and appears in lstPan. With lstPan ["A1","B2"] and other rows "B2"
                    // and "", only the "B2" row is kept, and its ReportedValue is "B2".
                    var CompareDt = (from q in ObjXDocStagging.Descendants("Row")
                                     where q.Attribute("PreLnkBaseId").Value == OtherFieldPID
                                     select q)
                       .Where(x => lstPan.Contains(x.Attribute(OtherFieldName).Value)
                       && x.Attribute(OtherFieldName).Value != "")
                       .Select(x => new { PanNo = x.Attribute(PrimaryField).Value, ReportedValue = x.Attribute(OtherFieldName).Value })
                       .ToArray();

                    // Each kept row yields one error, so a value repeated in three other-group
                    // rows gives three errors, with the expected value left empty.
                    if (CompareDt.Count() > 0)
                    {
                        foreach (var row in CompareDt)
                        {
                            iErrCount = iErrCount + 1;
                            // SheetID must parse as an integer for Convert.ToInt32. If SheetDetail
                            // has no member with that value, Enum.GetName returns null and the
                            // XAttribute constructor throws.
                            xmlRecordError.Root.Add(
                            new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                           new XAttribute("ColumnName", FieldName),
                           new XAttribute("ReportedValue", row.ReportedValue),
                           new XAttribute("ExpectedValue", ""),
                           new XAttribute("Description", "If the " + FieldName + " is reported in Sec 1 it should not be repeated in " + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID)))));
                        }
                    }
                }
                else
                {
                    // Rows of the two compared groups, picked by PreLnkBaseId.
                    var row1 = (from q in ObjXDocStagging.Descendants("Row")
                                where q.Attribute("PreLnkBaseId").Value == FieldPID
                                select q);

                    var row2 = (from q in ObjXDocStagging.Descendants("Row")
                                where q.Attribute("PreLnkBaseId").Value == OtherFieldPID
                                select q);

                    // Each pair of rows with equal PrimaryField values is compared, so duplicate
                    // keys in either group give one comparison per pairing. For example, X has
                    // PrimaryField "P1" and FieldName "10", and Y has "P1" and OtherFieldName
                    // "12". They differ and neither is empty, so the result is PanNo "P1",
                    // ReportedValue "12" and ReportedValue1 "10".
                    var CompareDt1 =
                        row1.Join(row2, X => (string)X.Attribute(PrimaryField), (Y => (string)Y.Attribute(PrimaryField)), (X, Y) => new { X, Y })
                        .Where(b => (string)b.X.Attribute(FieldName) != (string)b.Y.Attribute(OtherFieldName) && (string)b.Y.Attribute(OtherFieldName) != "" && (string)b.X.Attribute(FieldName) != "")
                        .Select(b => new { PanNo = b.X.Attribute(PrimaryField).Value, ReportedValue = b.Y.Attribute(OtherFieldName).Value, ReportedValue1 = b.X.Attribute(FieldName).Value }
                        );

                    // CompareDt1 is a deferred query, so Count() runs the join once and the
                    // foreach runs it again.
                    if (CompareDt1.Count() > 0)
                    {
                        foreach (var row in CompareDt1)
                        {
                            iErrCount = iErrCount + 1;
                            // ColumnName names both columns as "FieldName|OtherFieldName". The
                            // other group's value is reported, and the first group's value is
                            // shown as expected.
                            xmlRecordError.Root.Add(
                            new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                           new XAttribute("ColumnName", FieldName + "|" + OtherFieldName),
                           new XAttribute("ReportedValue", row.ReportedValue),
                           new XAttribute("ExpectedValue", row.ReportedValue1),
                           new XAttribute("Description", "Data Reported in Section 1 for Column " + FieldName + " Does not Match with " + Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID)) + " Column " + OtherFieldName + " for Common reported PanNo : " + row.PanNo)));
                        }
                    }
                }

            }
        }

        public void FnTCEValForRlc(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile,
          int FormId)
        {
        }


        /// <summary>
        /// Checks reported values against group master data for ValType "11" rules of this form.
        /// The master source is chosen by MastersSource ("DB" or "Excel"), and the variant
        /// by the form's IsCims setting in Returns.xml. Any exception is logged and rethrown.
        /// </summary>
        public void FnValidateGroup(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile,
                                   int FormId)
        {

            // These are reloaded from each rule row in both the DB and the Excel loops.
            string FieldName = "";
            string CompareFieldName = "";
            string FieldPID = "";
            string DescdMaster = "";
            string MasterField = "";
            string MasterFieldCompare = "";
            string PrimaryField = "";
            string SheetID = "";


            try
            {
                // The two settings are joined with no separator, and file names are then appended
                // directly. The combined value therefore has to end with a path separator for the
                // files to resolve.
                string RepositoryPath = System.Configuration.ConfigurationManager.AppSettings["RepositoryPath"] +
                           System.Configuration.ConfigurationManager.AppSettings["XmlDataBasePath"];

                bool IsCimsConfig = false;
                // A missing or non-boolean IsCims value leaves IsCimsConfig false, which selects
                // the non-CIMS master.
                if (!bool.TryParse(GetReturnAttributeValue(RepositoryPath + "Returns.xml", FormId.ToString(), "IsCims"),out IsCimsConfig))
                {
                    IsCimsConfig = false;
                }

            IEnumerable<XElement> rulenodes;


            // With "DB", this block runs and the later check then returns, so the Excel loop does
            // not run. A source that is neither "DB" nor "Excel" produces no checks.
            if (MastersSource == "DB")
            {
                if(IsCimsConfig)
                {
                    // DescdMaster is compared upper-cased, so only rules naming the CIMS group
                    // master table, in any case, are used here.
                    rulenodes= from q in ObjXDocValConfig.Descendants("Row")
                             where q.Attribute("ValType").Value == "11" && q.Attribute("FormId").Value == FormId.ToString()
                                    && q.Attribute("DescdMaster").Value.ToUpper() == "GROUP_MASTER_CIMS"
                             select q;
                }
                else
                {
                    rulenodes= from q in ObjXDocValConfig.Descendants("Row")
                             where q.Attribute("ValType").Value == "11" && q.Attribute("FormId").Value == FormId.ToString()
                                    && q.Attribute("DescdMaster").Value.ToUpper() == "GROUP_MASTER"
                             select q;
                }

                foreach (XElement RowColl in rulenodes)
                {
                    FieldName = RowColl.Attribute("FieldName").Value;
                    CompareFieldName = RowColl.Attribute("CompareFieldName").Value;
                    FieldPID = RowColl.Attribute("FieldPID").Value;
                    DescdMaster = RowColl.Attribute("DescdMaster").Value;
                    MasterField = RowColl.Attribute("MasterField").Value;
                    MasterFieldCompare = RowColl.Attribute("MasterFieldCompare").Value;
                    PrimaryField = RowColl.Attribute("PrimaryField").Value;
                    SheetID = RowColl.Attribute("SheetID").Value;


                    // The table name comes from the rule's DescdMaster. The whole table is read
                    // once for each rule.
                    var selectStatement = "Select * from " + DescdMaster;
                    System.Data.DataTable dtPanDB = new ClsSqlQuerys().FunPubStaReturnDataSet(selectStatement).Tables[0];

                    List<string> PanAssignedBranchs = dtPanDB.AsEnumerable().Select(row => row.Field<string>(MasterField)).ToList();
                    // Join keeps inner order for each outer row, so this ordering sets the order
                    // of errors when one staging row matches several master rows.
                    var masterRows = dtPanDB.Select().OrderBy(row => row[MasterField]);


                    // Only staging rows of the rule's group, where PreLnkBaseId equals FieldPID,
                    // are checked.
                    IEnumerable<XElement> CollRowStagging = ObjXDocStagging.Descendants("Row").
                                                          Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID);

                    // Matches the staging CompareFieldName attribute with the master
                    // MasterFieldCompare column, then keeps pairs whose FieldName differs from
                    // MasterField. Staging CompareFieldName "PAN1" with FieldName "G01" against
                    // master "PAN1" with MasterField "G02" gives ReportedValue "G01" and
                    // ExpectedValue "G02". PanNo is read from PrimaryField, not from the join key.
                    // The (string) casts need string or null column values, since a DBNull or
                    // non-string value throws InvalidCastException.
                    var GrpMasterReported = CollRowStagging.Join(masterRows.AsEnumerable(),
                                                   X => (string)X.Attribute(CompareFieldName),
                                                   Y => (string)Y[MasterFieldCompare],
                                                   (X, Y) => new { X, Y })
                                                    .Where(b => (string)b.X.Attribute(FieldName) != (string)b.Y[MasterField]).Select(b => new { PanNo = b.X.Attribute(PrimaryField).Value, ReportedValue = b.X.Attribute(FieldName).Value, ExpectedValue = b.Y[MasterField].ToString() });

                    var GrpMasterMismatch = GrpMasterReported.Join(masterRows.AsEnumerable(),
                                                   X => X.PanNo,
                                                   Y => (string)Y[MasterFieldCompare],
                                                   (X, Y) => new { X, Y })
                                                    .Where(b => b.X.ReportedValue != (string)b.Y[MasterField]).Select(b => new { PanNo = b.X.PanNo, ReportedValue = b.X.ReportedValue, ExpectedValue = b.Y[MasterField].ToString() });

                    // The query is evaluated by Count() and again by the foreach. Each mismatching
                    // pair adds one error whose description ends with "PrimaryField:value".
                    if (GrpMasterReported.Count() > 0)
                    {
                        foreach (var row in GrpMasterReported)
                        {
                            iErrCount = iErrCount + 1;
                            xmlRecordError.Root.Add(
                            new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                            new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                           new XAttribute("ColumnName", FieldName),
                           new XAttribute("ReportedValue", row.ReportedValue),
                           new XAttribute("ExpectedValue", row.ExpectedValue),
                           new XAttribute("Description", FieldName + " Doesnot Match With The Corresponding " + CompareFieldName + " From Masters.," + PrimaryField + ":" + row.PanNo)));
                        }
                    }
                }
            }

                // Excel rules are not filtered by DescdMaster, because DescdMaster here names the
                // element in the master file that holds the rows.
                if (MastersSource == "Excel")
                {
                    rulenodes =  from q in ObjXDocValConfig.Descendants("Row")
                                 where q.Attribute("ValType").Value == "11" && q.Attribute("FormId").Value == FormId.ToString()
                            select q;
                }
                else
                {
                    return ;
                }

            foreach (XElement RowColl in rulenodes)
            {
                FieldName = RowColl.Attribute("FieldName").Value;
                CompareFieldName = RowColl.Attribute("CompareFieldName").Value;
                FieldPID = RowColl.Attribute("FieldPID").Value;
                DescdMaster = RowColl.Attribute("DescdMaster").Value;
                MasterField = RowColl.Attribute("MasterField").Value;
                MasterFieldCompare = RowColl.Attribute("MasterFieldCompare").Value;
                PrimaryField = RowColl.Attribute("PrimaryField").Value;
                SheetID = RowColl.Attribute("SheetID").Value;


                // The master file is chosen by IsCimsConfig and loaded again for each rule, so a
                // missing file fails on the first rule. The exception is then logged and rethrown
                // by the catch below.
                XDocument xmlDoc;
                if (IsCimsConfig)
                {
                    xmlDoc = XDocument.Load(RepositoryPath + @"MasterFile_Cims.xml");
                }
                else
                {
                    xmlDoc = XDocument.Load(RepositoryPath + @"MasterFile.xml");
                }

                // Takes the Row elements under every element named after DescdMaster, so master
                // data for one rule may be spread over several such elements.
                var masterRows = xmlDoc.Descendants(DescdMaster).Descendants("Row");
                IEnumerable<XElement> CollRowStagging = ObjXDocStagging.Descendants("Row").
                                                        Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID);

                // This is the same comparison as the DB path, with master values read from the
                // MasterFieldCompare and MasterField attributes instead of table columns. A
                // staging row with no CompareFieldName attribute has a null key and is not
                // matched.
                var GrpMasterReported = CollRowStagging.Join(masterRows,
                                           X => (string)X.Attribute(CompareFieldName),
                                           Y => (string)Y.Attribute(MasterFieldCompare),
                                           (X, Y) => new { X, Y }).
                                            Where(b => (string)b.X.Attribute(FieldName) != (string)b.Y.Attribute(MasterField)).Select(b => new { PanNo = b.X.Attribute(PrimaryField).Value, ReportedValue = b.X.Attribute(FieldName).Value, ExpectedValue = b.Y.Attribute(MasterField).Value });

                var GrpMasterMismatch = GrpMasterReported.Join(masterRows,
                                           X => X.PanNo,
                                           Y => (string)Y.Attribute(MasterFieldCompare),
                                           (X, Y) => new { X, Y }).
                                            Where(b => b.X.ReportedValue != (string)b.Y.Attribute(MasterField)).Select(b => new { PanNo = b.X.PanNo, ReportedValue = b.X.ReportedValue, ExpectedValue = b.Y.Attribute(MasterField).Value });

                // Errors use the same layout and description as the DB path, so results from
                // either master source look alike in the error document.
                if (GrpMasterReported.Count() > 0)
                {
                    foreach (var row in GrpMasterReported)
                    {
                        iErrCount = iErrCount + 1;
                        xmlRecordError.Root.Add(
                        new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                        new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                       new XAttribute("ColumnName", FieldName),
                       new XAttribute("ReportedValue", row.ReportedValue),
                       new XAttribute("ExpectedValue", row.ExpectedValue),
                       new XAttribute("Description", FieldName + " Doesnot Match With The Corresponding " + CompareFieldName + " From Masters.," + PrimaryField + ":" + row.PanNo)));
                    }
                }
            }
        }
        catch (Exception ex)
        {
                logger.Error(ex, "Error in  clsvalidateStaging/FnValidateGroup method");
            throw ex;
        }
    }

    }



}
