/*
 * Checks staging values against master data for three rule kinds, picked by ValType and FormId. A
 * value must appear in a master list, or must match the master row found through another staging
 * value, or must be blank or filled while a compare column holds one of the listed values.
 * MastersSource decides where master data comes from: a database table read through ClsSqlQuerys,
 * or an XML master file chosen by the form's IsCims flag in Returns.xml. Every failure appends a
 * numbered Error element to xmlRecordError and raises the shared iErrCount. An exception is logged
 * and rethrown.
 */
using IBM.Data.DB2;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using static IBM.Data.DB2.DB2Connection;


namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Applies every config row with ValType "10" for this form. A staging row is flagged when
        /// its PreLnkBaseId equals the config's FieldPID and its FieldName value is non-blank and
        /// missing from the master list. Blank values are never flagged here.
        /// </summary>
        public void FnValidateMaster(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            String FieldName = "";
            String FieldPID = "";
            string Master = "";
            string MasterField = "";
            string PrimaryField = "";
            string SheetID = "";
            // File names are appended directly to this path, so the two settings together must end
            // with a directory separator.
            var model_path = System.Configuration.ConfigurationManager.AppSettings["RepositoryPath"] + System.Configuration.ConfigurationManager.AppSettings["XmlDataBasePath"];
            // bool.TryParse ignores case, so "true" or "True" selects the Cims file. "1", "yes",
            // or the empty string from a failed lookup all leave false.
            bool isIndCims;
            // A missing or unparseable IsCims value leaves isIndCims false, which selects
            // MasterFile.xml rather than MasterFile_Cims.xml.
            if (!bool.TryParse(GetReturnAttributeValue(model_path + "Returns.xml", FormId.ToString(), "IsCims"), out isIndCims))
            {
                isIndCims = false;
            }

            // Every config Row must carry ValType and FormId attributes, because reading .Value on
            // an absent attribute throws. The query is lazy and is evaluated inside the try block
            // below.
            var ObjConf = ObjXDocValConfig.Descendants("Row").Where(q => (q.Attribute("ValType").Value == "10") && (q.Attribute("FormId").Value == FormId.ToString()));
            var ObjStg = ObjXDocStagging.Descendants("Row");
            try
            {
                // Config rows are taken in document order, so errors come out grouped by rule in
                // that order, and ErrorNo keeps counting across rules.
                foreach (var child in ObjConf)
                {
                    FieldName = child.Attribute("FieldName").Value;
                    FieldPID = child.Attribute("FieldPID").Value;
                    // Descd names the master source. It is the table queried in the DB branch, and
                    // the XML element whose Row children form the list in the Excel branch.
                    Master = child.Attribute("Descd").Value;
                    // MasterField names the master column or attribute that holds the allowed
                    // values. In the DB branch it must be a text column, because Field<string>
                    // throws InvalidCastException on, for example, an integer column.
                    MasterField = child.Attribute("MasterField").Value;
                    PrimaryField = child.Attribute("PrimaryField").Value;
                    // SheetID is used only to name the sheet on each error.
                    SheetID = child.Attribute("SheetID").Value;

                    // The "DB" and "Excel" branches are independent checks. Any other source value
                    // means no master check runs and no error is added.
                    if (MastersSource == "DB")
                    {
                        // The master table named by Descd is read in full for each config row,
                        // even when several rows name the same table.
                        DataTable ObjMasters = new ClsSqlQuerys().FunPubStaReturnDataSet("Select * from " + Master).Tables[0];
                        // Null cells become null entries, and these never match a staging
                        // attribute value.
                        List<string> lstMasterFile = ObjMasters.AsEnumerable().Select(row => row.Field<string>(MasterField)).ToList();
                        // The match is exact and case-sensitive, with no trimming. For example,
                        // "abc " or "ABC" is flagged when the master holds "abc".
                        var objrslt = ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID).Where(x => !lstMasterFile.Contains(x.Attribute(FieldName).Value) && x.Attribute(FieldName).Value != "")
                                        .Select(x => new
                                        {
                                            PanNo = x.Attribute(PrimaryField).Value,
                                            ReportedValue = x.Attribute(FieldName).Value
                                        }).ToArray();
                        if (objrslt.Count() > 0)
                        {
                            // There is one error per staging row, so the same unknown value on
                            // three rows gives three errors.
                            foreach (var item in objrslt)
                            {
                                iErrCount = iErrCount + 1;
                                // SheetID must be numeric and a defined SheetDetail value.
                                // Otherwise Convert.ToInt32 throws, or Enum.GetName returns null
                                // and the XAttribute constructor throws.
                                xmlRecordError.Root.Add(new XElement("Error",
                                                                     new XAttribute("ErrorNo", iErrCount.ToString()),
                                                                     new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                                                     new XAttribute("ColumnName", FieldName),
                                                                     new XAttribute("ReportedValue", item.ReportedValue),
                                                                     new XAttribute("ExpectedValue", ""),
                                                                     new XAttribute("Description", FieldName + " Doesnt Match with Master.," + PrimaryField + ":" + item.PanNo)));
                            }
                        }
                    }
                    // This is tested on its own rather than as an else. A string cannot equal both
                    // "DB" and "Excel", so at most one of the two branches runs for a rule.
                    if (MastersSource == "Excel")
                    {
                        XDocument ObjMasters;
                        // Both master files are read from model_path, the same folder as
                        // Returns.xml. A missing file makes XDocument.Load throw, which ends the
                        // method through the catch.
                        if (isIndCims)
                        {
                            // The master file is reloaded for each config row.
                            ObjMasters = XDocument.Load(model_path + "MasterFile_Cims.xml");
                        }
                        else
                        {
                            ObjMasters = XDocument.Load(model_path + "MasterFile.xml");
                        }

                        // Takes Row elements under every element named by Descd. Every such Row
                        // must carry MasterField, or .Value throws.
                        List<string> lstMasterFile = ObjMasters.Descendants(Master).Descendants("Row").Select(q => q.Attribute(MasterField).Value).ToList();
                        // Same filter as the DB branch: non-blank values in rows linked to
                        // FieldPID that are absent from the list, matched exactly with no
                        // trimming.
                        var objrslt = ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID).Where(x => !lstMasterFile.Contains(x.Attribute(FieldName).Value) && x.Attribute(FieldName).Value != "")
                                        .Select(x => new
                                        {
                                            PanNo = x.Attribute(PrimaryField).Value,
                                            ReportedValue = x.Attribute(FieldName).Value
                                        }).ToArray();
                        if (objrslt.Count() > 0)
                        {
                            foreach (var item in objrslt)
                            {
                                iErrCount = iErrCount + 1;

                                // Both branches write identical messages, so the error list does
                                // not show which master source was used.
                                xmlRecordError.Root.Add(new XElement("Error",
                                                                     new XAttribute("ErrorNo", iErrCount.ToString()),
                                                                     new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                                                     new XAttribute("ColumnName", FieldName),
                                                                     new XAttribute("ReportedValue", item.ReportedValue),
                                                                     new XAttribute("ExpectedValue", ""),
                                                                     new XAttribute("Description", FieldName + " Doesnt Match with Master.," + PrimaryField + ":" + item.PanNo)));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error in  clsvalidateStaging/FnValidateMaster method");
                // Errors added before the failure stay in xmlRecordError, and iErrCount keeps its
                // count when the exception reaches the caller.
                throw ex;
            }
        }

        /// <summary>
        /// Applies ValType "11" rows. The staging attribute named by MasterFieldCompare is the key
        /// looked up in the master's MasterField column. The staging FieldName value must then
        /// equal that master row's MasterFieldCompare value.
        /// </summary>
        public void FnValidateCompare(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            String FieldName = "";
            String CompareFieldName = "";
            String FieldPID = "";
            string Master = "";
            string MasterField = "";
            string MasterFieldCompare = "";
            string PrimaryField = "";
            string SheetID = "";
            try
            {
                var model_path = System.Configuration.ConfigurationManager.AppSettings["RepositoryPath"] + System.Configuration.ConfigurationManager.AppSettings["XmlDataBasePath"];
                bool isIndCims;

                // Returns.xml is read once per call of this method, not once per rule.
                if (!bool.TryParse(GetReturnAttributeValue(model_path + "Returns.xml", FormId.ToString(), "IsCims"), out isIndCims))
                {
                    isIndCims = false;
                }

                var ObjConf = ObjXDocValConfig.Descendants("Row").Where(q => ((q.Attribute("ValType").Value == "11") && (q.Attribute("FormId").Value == FormId.ToString())));
                // Both branches use this lazy query as the staging source, so each join walks the
                // staging document afresh.
                var ObjStg = ObjXDocStagging.Descendants("Row");

                // Worked example with MasterField Code, MasterFieldCompare Name and FieldName
                // Desc. A staging row with Name "K1" is joined to the master row whose Code is
                // "K1". The staging Desc must then equal that master row's Name.
                foreach (var child in ObjConf)
                {
                    FieldName = child.Attribute("FieldName").Value;
                    // CompareFieldName is used only in the message text.
                    CompareFieldName = child.Attribute("CompareFieldName").Value;
                    FieldPID = child.Attribute("FieldPID").Value;
                    // Unlike FnValidateMaster, the master name comes from DescdMaster, so ValType
                    // 11 rows need that attribute rather than Descd.
                    Master = child.Attribute("DescdMaster").Value;
                    MasterField = child.Attribute("MasterField").Value;
                    MasterFieldCompare = child.Attribute("MasterFieldCompare").Value;
                    PrimaryField = child.Attribute("PrimaryField").Value;
                    SheetID = child.Attribute("SheetID").Value;

                    if (MastersSource == "DB")
                    {
                        // The whole table named by DescdMaster is read again for every rule row.
                        DataTable ObjMasters = new ClsSqlQuerys().FunPubStaReturnDataSet("Select * from " + Master).Tables[0];
                        // Field<string> is also applied here, so MasterField must be a text column
                        // in this branch as well.
                        List<string> lstMasterFile = ObjMasters.AsEnumerable().Select(row => row.Field<string>(MasterField)).ToList();
                        // Null keys sort as empty strings. Because the join keeps inner order,
                        // duplicate-key errors come out in this sorted order.
                        var rows = ObjMasters.Select().OrderBy(row => row[MasterField] != DBNull.Value ? row[MasterField] : string.Empty);
                        // Null master keys are compared as "", so a staging row with a blank key
                        // attribute joins master rows whose key is null.
                        var objrslt = ((from xrow in ObjStg.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID).Where(q => q.Attribute(FieldName).Value != "")
                                        join drow in rows.AsEnumerable()
                                        on xrow.Attribute(MasterFieldCompare).Value equals (drow[MasterField] != DBNull.Value ? drow[MasterField] : string.Empty).ToString()
                                        where !(xrow.Attribute(FieldName).Value.ToString() == (drow[MasterFieldCompare] != DBNull.Value ? drow[MasterFieldCompare] : string.Empty).ToString())
                                        select new
                                        {
                                            PanNo = xrow.Attribute(PrimaryField).Value,
                                            ReportedValue = xrow.Attribute(FieldName).Value,
                                            ExpectedValue = (drow[MasterFieldCompare] != DBNull.Value ? drow[MasterFieldCompare] : string.Empty).ToString()
                                        }).ToArray());

                        // The join is an inner join, and there is one error per joined pair. A
                        // staging row whose key matches no master row is never reported. A row
                        // whose key matches two master rows is checked against each of them. With
                        // master values "A" and "B" and a staging value "A", one error results,
                        // expecting "B".
                        if (objrslt.Count() > 0)
                        {
                            foreach (var item in objrslt)
                            {
                                iErrCount = iErrCount + 1;

                                // ExpectedValue carries the master's value here, unlike the rules
                                // that leave it empty.
                                xmlRecordError.Root.Add(new XElement("Error",
                                                                     new XAttribute("ErrorNo", iErrCount.ToString()),
                                                                     new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                                                     new XAttribute("ColumnName", FieldName),
                                                                     new XAttribute("ReportedValue", item.ReportedValue),
                                                                     new XAttribute("ExpectedValue", item.ExpectedValue),
                                                                     new XAttribute("Description", FieldName + " Doesnot Match With The Corresponding " + CompareFieldName + " From Masters.," + PrimaryField + ":" + item.PanNo)));
                            }
                        }
                    }
                    if (MastersSource == "Excel")
                    {
                        XDocument ObjMasters;

                        if (isIndCims)
                        {
                            ObjMasters = XDocument.Load(model_path + "MasterFile_Cims.xml");
                        }
                        else
                        {
                            ObjMasters = XDocument.Load(model_path + "MasterFile.xml");
                        }

                        // Same rule as the DB branch, but without null-to-empty mapping. Every
                        // master Row under Descd must carry both MasterField and
                        // MasterFieldCompare, or .Value throws.
                        var objrslt = ObjStg.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID).Where(q => q.Attribute(FieldName).Value != "")
                                        .Join(ObjMasters.Descendants(Master).Descendants("Row"), x => x.Attribute(MasterFieldCompare).Value, y => y.Attribute(MasterField).Value, (x, y) => new { x, y })
                                        .Where(q => q.x.Attribute(FieldName).Value != q.y.Attribute(MasterFieldCompare).Value)
                                        .Select(x => new
                                        {
                                            PanNo = x.x.Attribute(PrimaryField).Value,
                                            ReportedValue = x.x.Attribute(FieldName).Value,
                                            ExpectedValue = x.y.Attribute(MasterFieldCompare).Value
                                        }).ToArray();
                        // Staging rows also need the MasterFieldCompare attribute, because the
                        // join reads it as the key. String keys compare exactly, so a trailing
                        // space prevents a match and that row goes unchecked.
                        if (objrslt.Count() > 0)
                        {
                            foreach (var item in objrslt)
                            {
                                iErrCount = iErrCount + 1;

                                xmlRecordError.Root.Add(new XElement("Error",
                                                                     new XAttribute("ErrorNo", iErrCount.ToString()),
                                                                     new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                                                     new XAttribute("ColumnName", FieldName),
                                                                     new XAttribute("ReportedValue", item.ReportedValue),
                                                                     new XAttribute("ExpectedValue", item.ExpectedValue),
                                                                     new XAttribute("Description", FieldName + " Doesnot Match With The Corresponding " + CompareFieldName + " From Masters.," + PrimaryField + ":" + item.PanNo)));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error in  clsvalidateStaging/FnValidateCompare method");
                throw ex;
            }
        }

        /// <summary>
        /// Applies ValType "12" rows. CompareValue is a '|' list, and each staging row's
        /// CompareField value must equal one entry exactly. For example, "Sub-standard|Doubtful"
        /// gives two entries, and neither is trimmed.
        /// </summary>
        public void FnEnableDisable(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            String FieldName = "";
            String FieldPID = "";
            String CompareField = "";
            string CompareValue = "";
            string Mandatory = "";
            string PrimaryField = "";
            string SheetID = "";
            string[] FieldValue = { "" };
            var ObjConf = ObjXDocValConfig.Descendants("Row").Where(q => (q.Attribute("ValType").Value == "12") && (q.Attribute("FormId").Value == FormId.ToString()));
            var ObjStg = ObjXDocStagging.Descendants("Row");
            try
            {
                // Each ValType 12 row must carry FieldName, FieldPID, CompareField, CompareValue,
                // Mandatory, PrimaryField and SheetID, or reading .Value throws.
                foreach (var child in ObjConf)
                {
                    // FieldName is the column checked for blank or filled. CompareField is the
                    // condition column, and CompareValue lists the values that trigger the rule.
                    FieldName = child.Attribute("FieldName").Value;
                    FieldPID = child.Attribute("FieldPID").Value;
                    CompareField = child.Attribute("CompareField").Value;
                    CompareValue = child.Attribute("CompareValue").Value;
                    Mandatory = child.Attribute("Mandatory").Value;
                    PrimaryField = child.Attribute("PrimaryField").Value;
                    SheetID = child.Attribute("SheetID").Value;

                    // Only FieldName is trimmed before the blank test. CompareField values are
                    // matched untrimmed.
                    FieldValue = CompareValue.Split('|');
                    // Mandatory "0" means FieldName must be blank when CompareField is in the
                    // list. Any other Mandatory value means it must be filled.
                    if (Mandatory == "0")
                    {
                        #region DisableElement
                        // Both spellings are accepted because staging attribute names may arrive
                        // in mixed or upper case.
                        if (FieldName == "ResolutionPlanStatus" || FieldName == "RESOLUTIONPLANSTATUS")
                        {
                            // When any of these three values is in the list, the extra SMA
                            // condition applies to every entry in the list. For example, with
                            // "Standard|Doubtful", a row whose value is "Doubtful" is flagged only
                            // if its SMA value is "NA".
                            if (FieldValue.Contains("Standard") || FieldValue.Contains("Non-CDR Standard Restructured") || FieldValue.Contains("Standard Restructured under CDR"))
                            {
                                // The mixed-case SMA attribute is preferred, with the upper-case
                                // one as fallback. A row carrying neither throws. Rows whose SMA
                                // is anything but "NA" after trimming are not flagged.
                                var objrslt = ObjStg.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID).Where(x => FieldValue.Contains(x.Attribute(CompareField).Value.ToString()) && x.Attribute(FieldName).Value.ToString().Trim() != "" && (x.Attribute("SpecialMentionAccountsSMA") != null ? x.Attribute("SpecialMentionAccountsSMA").Value.ToString().Trim() : x.Attribute("SPECIALMENTIONACCOUNTSSMA").Value.ToString().Trim()) == "NA")
                                .Select(x => new
                                {
                                    PanNo = x.Attribute(PrimaryField).Value,
                                    ReportedValue = x.Attribute(FieldName).Value,
                                    CompareFldVal = x.Attribute(CompareField).Value
                                }).ToArray();
                                // Matching is case-sensitive, so an SMA of "na" or a CompareField
                                // of "standard" is not flagged.
                                if (objrslt.Count() > 0)
                                {
                                    foreach (var item in objrslt)
                                    {
                                        iErrCount = iErrCount + 1;
                                        xmlRecordError.Root.Add(new XElement("Error",
                                                                             new XAttribute("ErrorNo", iErrCount.ToString()),
                                                                             new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                                                             new XAttribute("ColumnName", FieldName),
                                                                             new XAttribute("ReportedValue", item.ReportedValue),
                                                                             new XAttribute("ExpectedValue", ""),
                                                                             new XAttribute("Description", FieldName + " Should Be Blocked When " + CompareField + " is Equal To '" + item.CompareFldVal + "', and SpecialMentionAccountsSMA is 'NA'" + PrimaryField + ":" + item.PanNo)));
                                    }
                                }
                            }
                            else
                            {
                                // When none of the three values is listed, the SMA attribute is
                                // never read, so a row lacking it cannot throw here. The rule then
                                // behaves like the general blocked rule below.
                                var objrslt = ObjStg.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID).Where(x => FieldValue.Contains(x.Attribute(CompareField).Value.ToString()) && x.Attribute(FieldName).Value.ToString().Trim() != "")
                                .Select(x => new
                                {
                                    PanNo = x.Attribute(PrimaryField).Value,
                                    ReportedValue = x.Attribute(FieldName).Value,
                                    CompareFldVal = x.Attribute(CompareField).Value
                                }).ToArray();
                                if (objrslt.Count() > 0)
                                {
                                    foreach (var item in objrslt)
                                    {
                                        iErrCount = iErrCount + 1;
                                        xmlRecordError.Root.Add(new XElement("Error",
                                                                             new XAttribute("ErrorNo", iErrCount.ToString()),
                                                                             new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                                                             new XAttribute("ColumnName", FieldName),
                                                                             new XAttribute("ReportedValue", item.ReportedValue),
                                                                             new XAttribute("ExpectedValue", ""),
                                                                             new XAttribute("Description", FieldName + " Should Be Blocked When " + CompareField + " is Equal To '" + item.CompareFldVal + "'," + PrimaryField + ":" + item.PanNo)));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Blocked rule for every other field: a row whose CompareField value
                            // is in the list must leave FieldName blank or whitespace. With
                            // CompareValue "Loss", a row with CompareField "Loss" and FieldName
                            // "12" is reported, while FieldName "  " passes.
                            var objrslt = ObjStg.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID).Where(x => FieldValue.Contains(x.Attribute(CompareField).Value.ToString()) && x.Attribute(FieldName).Value.ToString().Trim() != "")
                                                                .Select(x => new
                                                                {
                                                                    PanNo = x.Attribute(PrimaryField).Value,
                                                                    ReportedValue = x.Attribute(FieldName).Value,
                                                                    CompareFldVal = x.Attribute(CompareField).Value
                                                                }).ToArray();
                            if (objrslt.Count() > 0)
                            {
                                foreach (var item in objrslt)
                                {
                                    iErrCount = iErrCount + 1;
                                    xmlRecordError.Root.Add(new XElement("Error",
                                                                         new XAttribute("ErrorNo", iErrCount.ToString()),
                                                                         new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                                                         new XAttribute("ColumnName", FieldName),
                                                                         new XAttribute("ReportedValue", item.ReportedValue),
                                                                         new XAttribute("ExpectedValue", ""),
                                                                         new XAttribute("Description", FieldName + " Should Be Blocked When " + CompareField + " is Equal To '" + item.CompareFldVal + "'," + PrimaryField + ":" + item.PanNo)));
                                }
                            }
                        }
                        #endregion DisableElement
                    }
                    else
                    {
                        #region MandatoryElement
                        // A whitespace-only value counts as blank and is reported as it stands.
                        var objrslt = ObjStg.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID).Where(x => FieldValue.Contains(x.Attribute(CompareField).Value.ToString()) && x.Attribute(FieldName).Value.ToString().Trim() == "")
                                                            .Select(x => new
                                                            {
                                                                PanNo = x.Attribute(PrimaryField).Value,
                                                                ReportedValue = x.Attribute(FieldName).Value,
                                                                CompareFldVal = x.Attribute(CompareField).Value
                                                            }).ToArray();
                        // Rows whose CompareField value is outside the list are never checked in
                        // either mode. With CompareValue "Loss", a row holding "Doubtful" passes
                        // whether FieldName is blank or not.
                        if (objrslt.Count() > 0)
                        {
                            foreach (var item in objrslt)
                            {
                                iErrCount = iErrCount + 1;
                                // The message quotes the row's own CompareField value, so a rule
                                // with several list entries shows which one triggered.
                                xmlRecordError.Root.Add(new XElement("Error",
                                                                     new XAttribute("ErrorNo", iErrCount.ToString()),
                                                                     new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                                                     new XAttribute("ColumnName", FieldName),
                                                                     new XAttribute("ReportedValue", item.ReportedValue),
                                                                     new XAttribute("ExpectedValue", ""),
                                                                     new XAttribute("Description", FieldName + " Is Mandatory When " + CompareField + " is Equal To '" + item.CompareFldVal + "'," + PrimaryField + ":" + item.PanNo)));
                            }
                        }
                        #endregion MandatoryElement
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error in  clsvalidateStaging/FnEnableDisable method");
                throw ex;
            }
        }
    }
}
