/*
 * Validates one form's staging XML against rules read from a validation configuration XML and
 * records any findings in an error XML file. FnValidateStagging is the entry point. It asks
 * ExtractNilReportingValue whether the staging file declares nil reporting, and if it does,
 * FilterAndModifyRows narrows the rule set to the rules listed for nil reporting. It then runs a
 * sequence of check methods chosen by FormId. Each check picks its rules by ValType and FormId,
 * reads staging Rows by PreLnkBaseId, and appends Error elements to one shared error document
 * while raising a counter passed by reference. The counters decide the return code and whether the
 * error document is saved. Configuration files are located through the RepositoryPath and
 * XmlDataBasePath app settings.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Returns the staging Rows of one return whose PreLnkBaseId matches the given id. It
        /// returns null rather than an empty sequence when the staging file does not exist, so
        /// callers must test for null before enumerating.
        /// </summary>
        public IEnumerable<XElement> FunPubSelectByPreLnkBaseIdForValidate(int ParamIntReturnId, int ParamStrPreLnkBaseId )
        {
            // The parts are joined without separators between the two settings, so each setting
            // must end with one. For example, "root/" + "xml/" + 1021 gives
            // "root/xml/1021/Staging.xml".
            if (File.Exists(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + ParamIntReturnId + Path.DirectorySeparatorChar + "Staging.xml"))
            {
                // The file is loaded now, but the filter runs only when the result is enumerated.
                // It compares strings, so a stored "0042" does not match id 42.
                return
                   ((from b in XDocument.Load(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + ParamIntReturnId + Path.DirectorySeparatorChar + "Staging.xml").Descendants("Row")
                     where b.Attribute("PreLnkBaseId").Value == ParamStrPreLnkBaseId.ToString()
                     select b));
            }
            // A missing file is reported as null, not as an exception.
            return null;
        }

        /// <summary>
        /// Reads the staging file's nil-reporting flag, but only for forms that have a NILREPORTING
        /// entry with PreLnkBaseId "0" in elneNorConfig.xml. It returns false when the form has no
        /// such entry, when the staging file has no such row, when the value is not a boolean, or
        /// when anything throws.
        /// </summary>
        public bool ExtractNilReportingValue(string strStagingFile, int FormId)
        {
            try
            {
                // The nullable casts yield null for a missing attribute, so config rows without
                // ReturnId, PreLnkBaseId or Code simply do not match. A ReturnId that is present
                // but not an integer throws FormatException, which the catch turns into false.
                var nilRow = from e in ClsParallelFileOperations.GetXDocument(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "elneNorConfig.xml").Descendants("Row")
                             where
                               ((int?)e.Attribute("ReturnId")) == FormId

                               && ((string)e.Attribute("PreLnkBaseId")) == "0"

                             && ((string)e.Attribute("Code")) == "NILREPORTING"

                             select new
                             {
                                 returnId = ((int?)e.Attribute("ReturnId")).GetValueOrDefault(),
                                 preLnkBaseId = ((string)e.Attribute("PreLnkBaseId")),
                                 code = ((string)e.Attribute("Code")),
                             };

                // The where clause has already matched ReturnId, so the inner test passes for
                // every entry. The staging file is read once per matching config entry.
                foreach (var n in nilRow)
                {
                    if (n.returnId == FormId)
                    {
                        // Only direct children of the root are searched here, unlike the
                        // Descendants search used on the config file. A document without a root
                        // yields a null row.
                        var row = ClsParallelFileOperations.GetXDocument(strStagingFile).Root?.Elements("Row")
                            .FirstOrDefault(e => ((string)e.Attribute("PreLnkBaseId")) == "0" && ((string)e.Attribute("Code")) == "NILREPORTING");
                        if (row != null)
                        {
                            var nilReportingText = row.Attribute("Value")?.Value;

                            // bool.TryParse accepts "true" and "false" in any case, ignoring
                            // surrounding whitespace. Values such as "1" or "Yes" fail, and the
                            // loop moves on.
                            if (bool.TryParse(nilReportingText, out bool bolValue))
                            {
                                return bolValue;
                            }
                        }
                    }
                }
                // No matching config entry, no staging row or no parsable value all mean the form
                // is treated as not nil-reported.
                return false;
            }
            catch (Exception ex)
            {
                // Failures are logged and then reported as false, so the caller falls back to the
                // full validation configuration.
                this.logger.Error(ex, "Error in  ExtractNilReportingValue method");
                return false;
            }
        }
        /// <summary>
        /// Builds a reduced validation configuration that holds only the rules whose FieldPID is
        /// listed in the form's NilReporting entries of elneNorConfig.xml. The result has a
        /// "Document" root with the selected Row elements under it, so the check methods can query
        /// it the same way as the full configuration.
        /// </summary>
        public XDocument FilterAndModifyRows(string xmlFilePath, int FormId)
        {
            try
            {
                // Attributes are null-checked before .Value, so config rows without Name or
                // ReturnId are skipped instead of throwing.
                var nilRow = ClsParallelFileOperations.GetXDocument(ConfigurationManager.AppSettings["RepositoryPath"] +
                    ConfigurationManager.AppSettings["XmlDataBasePath"] + "elneNorConfig.xml").Descendants("Row")
                    .Where(e => e.Attribute("Name") != null && e.Attribute("Name").Value == "NilReporting"
                    && e.Attribute("ReturnId") != null && e.Attribute("ReturnId").Value == FormId.ToString());

                // Load the XML file into an XDocument
                var xDocument = ClsParallelFileOperations.GetXDocument(xmlFilePath);
                // Collects the selected rules across all NilReporting entries. If two entries list
                // the same FieldPID, that rule is added twice and its check runs twice.
                var fieldPidsToFilterList = new List<XElement>();

                // Iterate through pairs of ReturnId and FieldPID
                foreach (var pair in nilRow)
                {
                    string returnId = pair.Attribute("ReturnId")?.Value;
                    // If a NilReporting row has no FieldPID, the Split below throws. The catch
                    // logs it and passes it on to the caller.
                    string fieldPid = pair.Attribute("FieldPID")?.Value;

                    // Split FieldPID string by '|' to get multiple PIDs
                    string[] fieldPidsToFilter = fieldPid.Split('|');
                    // A rule is kept when its FormId equals the entry's ReturnId and its FieldPID
                    // is one of the listed values. For example, "101|205" keeps the rules with
                    // FieldPID 101 or 205 for that form. The comparison is exact, so a padded
                    // value such as " 205" does not match.
                    var filteredRows = xDocument.Descendants("Row")
                        .Where(row => row.Attribute("FormId")?.Value == returnId && fieldPidsToFilter.Contains(row.Attribute("FieldPID")?.Value));
                    // Because these elements already have a parent, the new XElement copies them
                    // when the document is built, and the loaded file's tree is left unchanged.
                    fieldPidsToFilterList.AddRange(filteredRows);

                }
                // Create a new XDocument with the filtered rows
                return new XDocument(new XElement("Document", fieldPidsToFilterList));
            }
            catch (Exception exp)
            {
                // The exception is logged and rethrown unchanged. FnValidateStagging does not
                // catch it, so validation stops.
                logger.Error(exp, "Error in FilterAndModifyRows Method");
                throw;
            }
        }
        /// <summary>
        /// Runs every check that applies to the form against the staging file. It returns 0 when
        /// nothing was found, 1 when at least one error was recorded, and 2 when there were only
        /// warnings. The error file is written only for 1 and 2.
        /// </summary>
        public int FnValidateStagging(int FormId, string ErrorFileName, string ErrorFilePath, string ReportingDate, string strStagingFile)
        {
            // Errors and warnings are counted separately, but both are recorded in the same
            // xmlRecordError document.
            int errCount = 0;
            int warnCount = 0;
            // The path is joined by plain concatenation, so ErrorFilePath must end with a
            // directory separator.
            string strErrFilePath = ErrorFilePath + ErrorFileName;
            int iRetValue = 0;
            // This document is shared by every check through ref, and each check appends its Error
            // elements under the Document root.
            var xmlRecordError = new XDocument(new XDeclaration("1.0", "utf-8", "yes")
                    , new XElement("Document"));
            XDocument ObjXDocValConfig = null;
            // This runs outside the try below. Any failure while loading the configuration or
            // narrowing it leaves this method before the staging file is opened.
            if (!ExtractNilReportingValue(strStagingFile, FormId))
            {
                // Without nil reporting, the full rule set applies to every form.
                ObjXDocValConfig = XDocument.Load(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "ValidationConfiguration.xml");
            }
            else
            {
                string filepath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "ValidationConfiguration.xml";
                // FilterAndModifyRows passes its failure on, so the validation stops with its cause.
                ObjXDocValConfig = FilterAndModifyRows(filepath, FormId);
            }
            // The staging file is read directly each time, not through ClsParallelFileOperations.
            var ObjXdocStagging = XDocument.Load(strStagingFile);
            try
            {
                // The order of calls fixes the ErrorNo sequence, because each check numbers its
                // errors from the shared count. For example, if FnMandatoryValidate records 2
                // errors, the first error from FnValidateMaster is numbered 3.
                if (FormId == 1021)//With return = 1021 
                {
                    FnMandatoryValidate(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnValidateMaster(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnDateFormatForBEF(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnLengthBEF(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);

                }
                else if (FormId == 2066 || FormId == 2067 || FormId == 2068)
                {
                    // These forms get no warning checks, so warnCount stays 0 and the result can
                    // only be 0 or 1.
                    FnAuthorisedSignatoryGE(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnGEAuditedUnaudited(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnValidateMaster(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnValidateTop1000Borrower(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                }
                else
                {
                    // Every other form runs the general checks in this order, then a form-specific
                    // block, then the warning checks.
                    FnAuthorisedSignatoryGE(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnTotalValidate(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnMandatoryValidate(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnRegulatoryValidate(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnTEAndTCEValidate(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnEnableDisable(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnAdditionAndSub(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnAdditionAndSubFor3(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnCompareFields(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnCompareMINCalculation(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnCheckDecimal(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);

                    FnValidateMaster(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnValidateCompare(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnValidateGroup(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnCheckUnique(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnCheckNegative(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                    FnDuplicatePanRDB(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);

                    //CRILC
                    switch (FormId)
                    {
                        // Forms 1039, 2039 and 2098 get the CRILC-specific checks. All other forms
                        // fall through to FnTCEValForRlc only.
                        case 1039:
                        case 2039:
                        case 2098:
                            FnGEAuditedUnaudited(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                            FnAdditionCrilc(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                            FnAdditionCrilc2(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                            FnCompareTwoFieldsForCrilc(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                            FnLengthForCrilc(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                            FnDateFormatForCrilc(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                            FnCompareDateWithSysForCrilc(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                            FnValidateSec4ForDirectors(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                            FnLengthForCrilcDirectors(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                            FnEnableDisableForDateSMA(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                            FnMatchRegExpForCrilc(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                            FnDateLessThan(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                            FnMantatoryWithCondition(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                            FnValidateTop1000Borrower(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                            break;
                        default:
                            // Runs only for the forms of this else branch that are not 1039, 2039
                            // or 2098.
                            FnTCEValForRlc(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                            break;
                    }
                    // Runs for every form of this branch, whichever case of the switch was taken.
                    FnCompareTwoSheetvalueForCRILC(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);

                    // The two warning checks advance warnCount instead of errCount, so on their
                    // own they cannot produce return code 1.
                    FnWarnings(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref warnCount, strErrFilePath, FormId);
                    FnWarningsForGreaterOrLessThan(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref warnCount, strErrFilePath, FormId);
                    // FnValidateSec4 runs after the warnings and counts errors again, so an error
                    // it finds still yields return code 1.
                    FnValidateSec4(ref ObjXdocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref errCount, strErrFilePath, FormId);
                }

                // When there are errors, the saved file also holds any warnings that were
                // recorded.
                if (errCount > 0)
                {
                    iRetValue = 1;
                    xmlRecordError.Save(strErrFilePath);
                }
                // The two conditions cannot both hold, so the file is saved at most once.
                if (errCount == 0 && warnCount > 0)
                {
                    iRetValue = 2;
                    xmlRecordError.Save(strErrFilePath);
                }
            }
            catch (Exception ex) { throw ex; }

            return iRetValue;
        }
        /// <summary>
        /// Checks ValType 1 rules: the reported total in the TotalPID row must equal the sum of the
        /// FieldName cells in the FieldPID rows. A mismatch adds one error that carries the
        /// reported total and the computed sum.
        /// </summary>
        public void FnTotalValidate(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "", TotalFieldName = "", FieldPID = "", TotalPID = "";
            decimal FieldValue = 0, TotalFieldValue = 0;
            string Decimal = "", ErrMessage = "", SheetID = "";
            // Every configuration Row must carry ValType and FormId, or the .Value calls throw
            // before the try below is entered.
            var totalConfig = ObjXDocValConfig.Descendants("Row").Where(
                 q => q.Attribute("ValType").Value == "1" && q.Attribute("FormId").Value == FormId.ToString());
            // This query is lazy and is run again by each of the queries below.
            var ddSourceRows = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (var x in totalConfig)
                {
                    var valType = x.Attribute("ValType").Value;
                    FieldName = x.Attribute("FieldName").Value;
                    TotalFieldName = x.Attribute("TotalFieldName").Value;
                    FieldPID = x.Attribute("FieldPID").Value;
                    TotalPID = x.Attribute("TotalPID").Value;
                    Decimal = x.Attribute("Decimal").Value;
                    ErrMessage = x.Attribute("ErrorMsg").Value;
                    SheetID = x.Attribute("SheetID").Value;
                    // The values are reset for each rule, so a rule with no detail values compares
                    // 0 with 0.
                    FieldValue = 0; TotalFieldValue = 0;
                    // When no FieldPID row has a value, the total is not read at all, and no error
                    // is raised even if a total was reported.
                    if ((from dr in ddSourceRows
                                 where dr.Attribute("PreLnkBaseId").Value == FieldPID
                                 && dr.Attribute(FieldName).Value != ""
                                 select dr
                                ).Count() > 0)
                    {
                        // If detail values exist but the total cell is empty, the total stays 0
                        // and any non-zero sum is reported.
                        if ((from dr in ddSourceRows
                                 where dr.Attribute("PreLnkBaseId").Value == TotalPID
                                 && dr.Attribute(TotalFieldName).Value != ""
                                 select dr
                                ).Count() > 0)
                        {
                            // The total comes from the first TotalPID row with a non-empty value.
                            // Convert.ToDecimal parses it with the invariant culture, as the
                            // detail cells below are read.
                            TotalFieldValue = Convert.ToDecimal((from dr in ddSourceRows
                                                                 where dr.Attribute("PreLnkBaseId").Value == TotalPID
                                                                 && dr.Attribute(TotalFieldName).Value != ""
                                                                 select dr
                                                    ).Attributes(TotalFieldName).FirstOrDefault().Value, CultureInfo.InvariantCulture);
                        }
                        // The XAttribute decimal cast reads plain XML decimals such as "1250.75".
                        // A value with grouping, such as "1,250", throws FormatException, which
                        // the catch below wraps.
                        FieldValue = (from dr in ddSourceRows
                                      where dr.Attribute("PreLnkBaseId").Value == FieldPID
                                      && dr.Attribute(FieldName).Value != ""
                                      select dr).Sum(row => (decimal)row.Attribute(FieldName));

                    }
                    // The decimals are compared exactly, and scale does not matter. For example,
                    // details 100 and 250.5 sum to 350.5, so a reported 350 is an error while
                    // 350.50 is not.
                    if (TotalFieldValue != FieldValue)
                    {
                        iErrCount++;
                        // SheetID must be the number of a defined SheetDetail member. Otherwise
                        // Enum.GetName returns null, the XAttribute constructor throws, and the
                        // exception is wrapped below.
                        xmlRecordError.Root.Add(new XElement("Error",
                                new XAttribute("ErrorNo", iErrCount.ToString()),
                                new XAttribute("Sheet", System.Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                new XAttribute("ColumnName", FieldName),
                                new XAttribute("ReportedValue", TotalFieldValue),
                                new XAttribute("ExpectedValue", FieldValue),
                                new XAttribute("Description", "Total Value of :" + FieldName + " Doesnot match with Summation of column total.")));

                    }
                }
            }
            catch (Exception ex)
            {
                // The rethrown exception names the sheet and field of the rule being processed
                // when the failure happened, and keeps the original exception as its inner
                // exception.
                throw new SystemException("Sheet:-" + GetSheetName(SheetID) + "|" + FieldName + "|" + ex.ToString(), ex);
            }
        }
        /// <summary>
        /// Checks ValType 2 rules: every listed field must be non-blank in each staging row of the
        /// rule's FieldPID. Each blank cell becomes one error, identified by the row's PrimaryField
        /// value.
        /// </summary>
        public void FnMandatoryValidate(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldPID = "", ErrMessage = "", PrimaryField = "";
            IEnumerable<XAttribute> ddSourceFields = null;
            string[] FieldNames = { "" };
            // These rules must carry FieldName, FieldPID, ErrorMsg, PrimaryField and SheetID,
            // because every attribute is read with .Value.
            var regConfig = ObjXDocValConfig.Descendants("Row").Where(
                 q => q.Attribute("ValType").Value == "2" && q.Attribute("FormId").Value == FormId.ToString());
            var ddSourceRows = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (var x in regConfig)
                {
                    var valType = x.Attribute("ValType").Value;
                    var FieldName = x.Attribute("FieldName").Value;
                    FieldPID = x.Attribute("FieldPID").Value;
                    ErrMessage = x.Attribute("ErrorMsg").Value;
                    PrimaryField = x.Attribute("PrimaryField").Value;
                    var SheetID = x.Attribute("SheetID").Value;
                    var formIdCheck = x.Attribute("FormId").Value;
                    // One rule can cover several columns. For example, "A|B" checks both, and a
                    // row blank in both gives two errors.
                    FieldNames = FieldName.Split('|');

                    for (int i = 0; i < FieldNames.Length; i++)
                    {
                        string strFieldName = FieldNames[i];
                        // A cell holding only spaces counts as blank because of the Trim. The
                        // PrimaryField attribute is selected so that its value can identify the
                        // row in the error message.
                        ddSourceFields = (from row in ddSourceRows
                                          where
                                          row.Attribute("PreLnkBaseId").Value == FieldPID
                                && row.Attribute(strFieldName).Value.Trim() == ""
                                          select row.Attribute(PrimaryField)).ToArray();

                        if (strFieldName == "AmounttechnicallyprudentiallyWrittenOff")
                        {
                            // formIdCheck comes from the rule row, which the filter above already
                            // matched to FormId, so this is the same as testing FormId.
                            if (formIdCheck == "2039" || formIdCheck == "1039" || formIdCheck == "2098")
                            {
                                var writtenOff = "DateWhenPrudentiallyTechnicallyWrittenOff";

                                // For these forms, a blank written-off amount is reported only
                                // when the written-off date in the same row is also empty. Both
                                // columns are compared here without trimming.
                                ddSourceFields = (from pan in ddSourceFields.Where(pan =>
                    pan.Parent.Attribute(strFieldName).Value == "" &&
                pan.Parent.Attribute(writtenOff).Value == "")
                                                  select pan).ToArray();
                            }

                        }

                        if (ddSourceFields.Count() > 0)
                        {
                            // Each blank row gets its own ErrorNo. Reported and expected values
                            // are left empty because the error concerns a missing value.
                            foreach (var blankRowKey in ddSourceFields)
                            {
                                iErrCount++;
                                xmlRecordError.Root.Add(new XElement("Error",
                                new XAttribute("ErrorNo", iErrCount.ToString()),
                                new XAttribute("Sheet", System.Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                new XAttribute("ColumnName", strFieldName),
                                new XAttribute("ReportedValue", ""),
                                new XAttribute("ExpectedValue", ""),
                                new XAttribute("Description", ErrMessage + ": Field:-" + strFieldName + "," + PrimaryField + ":" + blankRowKey.Value)));
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged here and passed on to FnValidateStagging.
                logger.Error(ex, "Error in  clsvalidateStaging/FnMandatoryValidate method");
                throw ex;
            }
        }
        /// <summary>
        /// Checks ValType 3 rules on a single value: the FieldName cell of the first staging row
        /// with the rule's FieldPID. Only forms 1009, 1039, 2039 and 2098 have checks, and only
        /// RestrictValue "1" or "0" is acted on. The error descriptions are fixed text, not the
        /// configured ErrorMsg.
        /// </summary>
        public void FnRegulatoryValidate(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "", FieldPID = "", ErrMessage = "";
            string[] FieldNames = { "" };
            string CompareValue = "", CompareType = "", RestrictValue = "", SheetID = "";
            var regConfig = ObjXDocValConfig.Descendants("Row").Where(
                 q => q.Attribute("ValType").Value == "3" && q.Attribute("FormId").Value == FormId.ToString());
            var ddSourceRows = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (var x in regConfig)
                {
                    var valType = x.Attribute("ValType").Value;
                    FieldName = x.Attribute("FieldName").Value;
                    FieldPID = x.Attribute("FieldPID").Value;
                    ErrMessage = x.Attribute("ErrorMsg").Value;
                    CompareValue = x.Attribute("CompareValue").Value;
                    CompareType = x.Attribute("CompareType").Value;
                    RestrictValue = x.Attribute("RestrictValue").Value;
                    SheetID = x.Attribute("SheetID").Value;
                    // If no staging row has this FieldPID, FirstOrDefault yields null, .Value
                    // throws, and the catch below wraps the exception.
                    var ddTrasactionValue = (from dr in ddSourceRows where dr.Attribute("PreLnkBaseId").Value == FieldPID select dr).Attributes(FieldName).FirstOrDefault().Value;
                    FieldNames = RestrictValue.Split('|');
                    // For form 1009, RestrictValue "1" requires a non-zero value, and "0" rejects
                    // only negative values. A blank value passes under "0".
                    if (FormId == 1009)
                    {
                        if (RestrictValue == "1")
                        {
                            // Any zero, such as "0", " 0 " or "0.00", is rejected. Negative values
                            // pass.
                            if ((decimal.TryParse(ddTrasactionValue, out decimal dCapital) && dCapital == 0) || ddTrasactionValue.Trim() == "")
                            {
                                iErrCount++;
                                xmlRecordError.Root.Add(new XElement("Error",
                new XAttribute("ErrorNo", iErrCount.ToString()),
                new XAttribute("Sheet", System.Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                new XAttribute("ColumnName", FieldName),
                new XAttribute("ReportedValue", ddTrasactionValue),
                new XAttribute("ExpectedValue", ""),
                new XAttribute("Description", "Regulatory Capital (Tier-I and Tier-II Capital) of previous March can be negative but not zero  AND is Mandatory")));
                            }
                        }
                        else if (RestrictValue == "0")
                        {
                            // Convert.ToDecimal parses with the current culture. A value that is
                            // not a number throws FormatException, which ends the whole check
                            // through the wrapping catch.
                            if (ddTrasactionValue.Trim() != "" && Convert.ToDecimal(ddTrasactionValue.Trim()) < 0)
                            {
                                iErrCount++;
                                xmlRecordError.Root.Add(new XElement("Error",
                new XAttribute("ErrorNo", iErrCount.ToString()),
                new XAttribute("Sheet", System.Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                new XAttribute("ColumnName", FieldName),
                new XAttribute("ReportedValue", ddTrasactionValue),
                new XAttribute("ExpectedValue", ""),
                new XAttribute("Description", "Capital Infusion during the period (April to date) cannot have negative values")));
                            }
                        }
                    }
                    // For the CRILC forms, both kinds of rule require a value, and "0" also
                    // rejects negative values. Unlike form 1009, a zero passes here.
                    if (FormId == 1039 || FormId == 2039 || FormId == 2098)
                    {
                        if (RestrictValue == "1")
                        {
                            if (ddTrasactionValue.Trim() == "")
                            {
                                iErrCount++;
                                xmlRecordError.Root.Add(new XElement("Error",
                new XAttribute("ErrorNo", iErrCount.ToString()),
                new XAttribute("Sheet", System.Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                new XAttribute("ColumnName", FieldName),
                new XAttribute("ReportedValue", ddTrasactionValue),
                new XAttribute("ExpectedValue", ""),
                new XAttribute("Description", "Regulatory Capital (Tier-I and Tier-II Capital) of previous March is Mandatory")));
                            }

                        }
                        else if (RestrictValue == "0")
                        {
                            // A blank value is tested first, so the decimal conversion below never
                            // sees an empty string.
                            if (ddTrasactionValue.Trim() == "")
                            {
                                iErrCount++;
                                xmlRecordError.Root.Add(new XElement("Error",
                		new XAttribute("ErrorNo", iErrCount.ToString()),
                		new XAttribute("Sheet", System.Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                		new XAttribute("ColumnName", FieldName),
                		new XAttribute("ReportedValue", ddTrasactionValue),
                		new XAttribute("ExpectedValue", ""),
                		new XAttribute("Description", "Capital Infusion during the period (April to date) is mandatory and should be greater than or equal to 0")));
                            }
                            else if (Convert.ToDecimal(ddTrasactionValue.Trim()) < 0)
                            {
                                iErrCount++;
                                xmlRecordError.Root.Add(new XElement("Error",
                		new XAttribute("ErrorNo", iErrCount.ToString()),
                		new XAttribute("Sheet", System.Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                		new XAttribute("ColumnName", FieldName),
                		new XAttribute("ReportedValue", ddTrasactionValue),
                		new XAttribute("ExpectedValue", ""),
                		new XAttribute("Description", "Capital Infusion during the period (April to date) is mandatory and should be greater than or equal to 0")));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps the failure with the sheet and field of the current rule, as
                // FnTotalValidate does.
                throw new SystemException("Sheet:-" + GetSheetName(SheetID) + "|" + FieldName + "|" + ex.ToString(), ex);
            }
        }
    }
}
