/*
 * Adds four validation checks to ClsValidateStaging. Each check selects rules from the
 * validation-config XML by ValType and FormId, then scans the staging Row elements whose
 * PreLnkBaseId equals the rule's FieldPID. For every failing row it appends an Error element to
 * xmlRecordError. iErrCount is passed by ref and increased before each append, so error numbers
 * continue across every check that shares the counter. The four checks are a conditional mandatory
 * check on ResolutionPlanStatus (ValType 62), a plain mandatory check over a pipe-separated field
 * list (ValType 2), and two sum-equality checks with eight and six addends (ValType 15 and 16).
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Reports staging rows whose ResolutionPlanStatus is blank while their compare field holds
        /// one of the rule's listed values and their SMA status is SMA-0, SMA-1 or SMA-2. A ValType
        /// 62 rule with any FieldName other than ResolutionPlanStatus produces no errors.
        /// </summary>
        public void FnMantatoryWithCondition(ref System.Xml.Linq.XDocument ObjXDocStagging, ref System.Xml.Linq.XDocument ObjXDocValConfig, ref System.Xml.Linq.XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string sField = "";
            string sFieldPID = "";
            string sCompareFld = "";
            string sCompareFldVal = "";
            string sStaggingPrimaryField = "";
            string[] sarrCompareFldVal = new string[1] { "" };
            string RecordID = string.Empty;
            string sSheetID;
            // The query is lazy and only runs in the foreach inside the try, so a config row
            // missing ValType or FormId throws there and is logged. FormId is compared as text, so
            // "07" in the config would not match form 7.
            IEnumerable<XElement> ValConfigRows = from x in ObjXDocValConfig.Descendants("Row") where x.Attribute("ValType").Value == "62" && x.Attribute("FormId").Value == FormId.ToString() select x;
            // Every Row element anywhere in the staging document is re-enumerated for each rule.
            // Rows from all sheets are then narrowed by PreLnkBaseId.
            IEnumerable<XElement> StaggingRows = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (XElement row_valconfig in ValConfigRows)
                {
                    // Each of these attributes must be present on the rule row. Attribute returns
                    // null for a missing one, and reading Value then throws
                    // NullReferenceException.
                    sField = row_valconfig.Attribute("FieldName").Value;
                    sFieldPID = row_valconfig.Attribute("FieldPID").Value;
                    sCompareFld = row_valconfig.Attribute("CompareField").Value;
                    sCompareFldVal = row_valconfig.Attribute("CompareValue").Value;
                    string Mandatory = row_valconfig.Attribute("Mandatory").Value;
                    sStaggingPrimaryField = row_valconfig.Attribute("PrimaryField").Value;
                    sSheetID = row_valconfig.Attribute("SheetID").Value;
                    // CompareValue is a pipe-separated list; for example, "Standard|Sub-Standard"
                    // becomes two entries. Matches against the list are exact and case-sensitive.
                    sarrCompareFldVal = sCompareFldVal.Split('|');

                    if (sField == "ResolutionPlanStatus")
                    {
                        // The rule runs only when its list names at least one of these three
                        // statuses. A list made up only of other values skips the rule entirely.
                        if (sarrCompareFldVal.Contains("Standard") || sarrCompareFldVal.Contains("Non-CDR Standard Restructured") || sarrCompareFldVal.Contains("Standard Restructured under CDR"))
                        {
                            // A row is reported only when all of these hold: PreLnkBaseId equals
                            // FieldPID, its untrimmed compare-field value is in the list,
                            // ResolutionPlanStatus is empty or whitespace, and the trimmed SMA
                            // value is SMA-0, SMA-1 or SMA-2. For example, compare value
                            // "Standard", status " " and SMA "SMA-1" gives one error, while
                            // "SMA-3" gives none. Every staging row needs PreLnkBaseId; the other
                            // attributes are read only on rows that pass the earlier conditions.
                            var IdentifyRecords = (from row_staging in StaggingRows
                                                   where row_staging.Attribute("PreLnkBaseId").Value == sFieldPID
                                                   where sarrCompareFldVal.Contains(row_staging.Attribute(sCompareFld).Value.ToString())
                                                   && row_staging.Attribute(sField).Value.ToString().Trim() == ""
                                                   && (row_staging.Attribute("SpecialMentionAccountsSMA").Value.ToString().Trim() == "SMA-0" || row_staging.Attribute("SpecialMentionAccountsSMA").Value.ToString().Trim() == "SMA-1" || row_staging.Attribute("SpecialMentionAccountsSMA").Value.ToString().Trim() == "SMA-2")
                                                   select new
                                                   {
                                                       // Here the key column comes from the rule's
                                                       // PrimaryField attribute.
                                                       PanNo = row_staging.Attribute(sStaggingPrimaryField).Value,
                                                       ReportedValue = row_staging.Attribute(sField).Value,
                                                       CompareFldVal = row_staging.Attribute(sCompareFld).Value,
                                                       SMAStatus = row_staging.Attribute("SpecialMentionAccountsSMA").Value
                                                   }).ToArray();


                            if (IdentifyRecords.Count() > 0)
                            {
                                foreach (var ErrorRows in IdentifyRecords)
                                {
                                    // The count is increased before the element is built, so
                                    // ErrorNo starts at the caller's count plus one and stays
                                    // unique across all checks sharing the counter.
                                    iErrCount = iErrCount + 1;

                                    // SheetID must parse as an integer naming a SheetDetail
                                    // member. Otherwise Convert.ToInt32 throws, or Enum.GetName
                                    // returns null, which the XAttribute constructor rejects.
                                    // ExpectedValue is left empty because any non-blank status
                                    // satisfies the rule.
                                    xmlRecordError.Root.Add(
                                                       new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                                       new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(sSheetID))),
                                                       new XAttribute("ColumnName", sField),
                                                       new XAttribute("ReportedValue", ErrorRows.ReportedValue),
                                                       new XAttribute("ExpectedValue", ""),
                                                       new XAttribute("Description", sField + " is Mandatory When '" + sCompareFld + "' is Equal To '" + ErrorRows.CompareFldVal + "', and SpecialMentionAccountsSMA is '" + ErrorRows.SMAStatus + "'  " + sStaggingPrimaryField + ":" + ErrorRows.PanNo))
                                                       );

                                }
                            }
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                // The exception is logged and rethrown. Errors already appended to xmlRecordError
                // and the advanced iErrCount remain when the caller receives the exception.
                logger.Error(exc, "Error in  clsvalidateStaging/FnMantatoryWithCondition method");
                throw exc;
            }
        }

        /// <summary>
        /// Check value in xml and save as error if mandatory fields are blank on basis of field reference code is given product if Check for Specific field Value.
        /// </summary>
        public void FnMandatoryWithCodeAndValue(ref System.Xml.Linq.XDocument ObjXDocStagging, ref System.Xml.Linq.XDocument ObjXDocValConfig, ref System.Xml.Linq.XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            // Rules are config rows with ValType 2 for the form. Each rule may name several
            // fields, and every blank one on every matching row is reported separately.
            string sFieldPID = "";
            string sPrimaryField = "";
            string sErrMsg = "";
            string sSheetID;
            // Holds the PrimaryField attribute of each offending row rather than the row itself,
            // so only the key value reaches the error text.
            XAttribute[] blankRowKeys = new XAttribute[] { };
            string[] strFields = new string[] { "" };
            IEnumerable<XElement> ValConfigRows = from x in ObjXDocValConfig.Descendants("Row")
                                                  where x.Attribute("ValType").Value == "2" && x.Attribute("FormId").Value == FormId.ToString()
                                                  select x;
            IEnumerable<XElement> StaggingRows = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (XElement row_valconfig in ValConfigRows)
                {
                    string strColType = row_valconfig.Attribute("ValType").Value;
                    string strfield = row_valconfig.Attribute("FieldName").Value;
                    sFieldPID = row_valconfig.Attribute("FieldPID").Value;
                    sErrMsg = row_valconfig.Attribute("ErrorMsg").Value;
                    sPrimaryField = row_valconfig.Attribute("PrimaryField").Value;
                    sSheetID = row_valconfig.Attribute("SheetID").Value;
                    // FieldName "A|B" checks A and B independently. A row blank in both yields two
                    // errors, ordered by field first and then by row.
                    strFields = strfield.Split('|');
                    for (int i = 0; i < strFields.Length; i++)
                    {
                        string strFld = strFields[i];

                        // Trim means a value of only spaces counts as blank. Every row with the
                        // matching PreLnkBaseId must carry strFld. A blank row lacking
                        // sPrimaryField contributes a null here, which then throws when
                        // ErrorRows.Value is read below.
                        blankRowKeys = (from row in StaggingRows
                                      where row.Attribute("PreLnkBaseId").Value == sFieldPID && row.Attribute(strFld).Value.Trim() == ""
                                      select row.Attribute(sPrimaryField)).ToArray();
                        if (blankRowKeys.Count() > 0)
                        {
                            foreach (var ErrorRows in blankRowKeys)
                            {
                                // The counter is shared with the other checks, so numbering
                                // continues from the count passed in by the caller.
                                iErrCount = iErrCount + 1;

                                // ReportedValue is written as empty even when the staging value
                                // held spaces. The description joins the rule's ErrorMsg, the
                                // field name and the PrimaryField name with the row's key value.
                                xmlRecordError.Root.Add(
                                                   new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                                   new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(sSheetID))),
                                                   new XAttribute("ColumnName", strFld),
                                                     new XAttribute("ReportedValue", ""),
                                                   new XAttribute("ExpectedValue", ""),
                                                   new XAttribute("Description", sErrMsg + ": Field:-" + strFld + "," + sPrimaryField + ":" + ErrorRows.Value))
                                                   );
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // As in the conditional check, the exception is logged and rethrown, leaving
                // earlier appended errors and the advanced counter in place.
                logger.Error(ex, "Error in  clsvalidateStaging/FnMandatoryWithCodeAndValue method");
                throw ex;
            }
        }

        /// <summary>
        /// Checks that a field equals the sum of exactly eight other fields on every staging row of
        /// the rule's FieldPID, for config rows with ValType 15. AddFieldName lists the addends
        /// separated by '|'. Fewer than eight entries throws IndexOutOfRangeException, and entries
        /// past the eighth are not summed. Mismatches become Error elements carrying both the
        /// reported and the computed value.
        /// </summary>
        public void FnAdditionCrilc(ref System.Xml.Linq.XDocument ObjXDocStagging, ref System.Xml.Linq.XDocument ObjXDocValConfig, ref System.Xml.Linq.XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {

            // These are declared outside the try so the catch can name the rule being processed
            // when the failure happened. Before the first rule is read, they still hold "".
            string sField = "";
            string sFieldPID = "";
            string sPrimaryField = "";
            string sCompareFld = "";
            string[] strArrAddFields = new string[1] { "" };
            string sSheetID = "";
            IEnumerable<XElement> ValConfigRows = from x in ObjXDocValConfig.Descendants("Row")
                                                  where x.Attribute("ValType").Value == "15" && x.Attribute("FormId").Value == FormId.ToString()
                                                  select x;
            IEnumerable<XElement> StaggingRows = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (XElement row_valconfig in ValConfigRows)
                {
                    sField = row_valconfig.Attribute("FieldName").Value;
                    sFieldPID = row_valconfig.Attribute("FieldPID").Value;
                    sCompareFld = row_valconfig.Attribute("AddFieldName").Value;
                    sPrimaryField = row_valconfig.Attribute("PrimaryField").Value;
                    sSheetID = row_valconfig.Attribute("SheetID").Value;
                    strArrAddFields = sCompareFld.Split('|');

                    // Empty values count as 0. Anything else goes through Convert.ToDecimal with
                    // the current culture, so a non-numeric or space-only value throws
                    // FormatException and aborts the whole check. Decimal comparison ignores
                    // trailing zeros, so "10.50" equals 10.5. Example: field 100 with addends 40,
                    // 30, 20, "" and four zeros sums to 90, so the row is reported with
                    // ExpectedValue 90; with 10 as the fourth addend it passes.
                    var IdentifyRecords = (from row_staging in StaggingRows
                                           where row_staging.Attribute("PreLnkBaseId").Value == sFieldPID && 
                                            (Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(sField).Value) ? row_staging.Attribute(sField).Value : "0")) !=
                                                (Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[0]).Value) ? row_staging.Attribute(strArrAddFields[0]).Value : "0") +
                                                Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[1]).Value) ? row_staging.Attribute(strArrAddFields[1]).Value : "0") +
                                                Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[2]).Value) ? row_staging.Attribute(strArrAddFields[2]).Value : "0") +
                                                Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[3]).Value) ? row_staging.Attribute(strArrAddFields[3]).Value : "0") +
                                                Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[4]).Value) ? row_staging.Attribute(strArrAddFields[4]).Value : "0") +
                                                Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[5]).Value) ? row_staging.Attribute(strArrAddFields[5]).Value : "0") +
                                                Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[6]).Value) ? row_staging.Attribute(strArrAddFields[6]).Value : "0") +
                                                Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[7]).Value) ? row_staging.Attribute(strArrAddFields[7]).Value : "0"))

                                           select new
                                           {
                                               // The sum is computed a second time for the error
                                               // row. Any change to the addends in the where clause
                                               // must be mirrored here, or the reported expected
                                               // value will disagree with the test.
                                               PanNo = row_staging.Attribute(sPrimaryField).Value,
                                               ReportedValue = row_staging.Attribute(sField).Value,
                                               ExpectedValue = Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[0]).Value) ? row_staging.Attribute(strArrAddFields[0]).Value : "0") +
                                                               Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[1]).Value) ? row_staging.Attribute(strArrAddFields[1]).Value : "0") +
                                                               Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[2]).Value) ? row_staging.Attribute(strArrAddFields[2]).Value : "0") +
                                                               Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[3]).Value) ? row_staging.Attribute(strArrAddFields[3]).Value : "0") +
                                                               Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[4]).Value) ? row_staging.Attribute(strArrAddFields[4]).Value : "0") +
                                                               Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[5]).Value) ? row_staging.Attribute(strArrAddFields[5]).Value : "0") +
                                                               Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[6]).Value) ? row_staging.Attribute(strArrAddFields[6]).Value : "0") +
                                                               Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[7]).Value) ? row_staging.Attribute(strArrAddFields[7]).Value : "0")
                                           }).ToArray();

                    if (IdentifyRecords.Count() > 0)
                    {
                        foreach (var ErrorRows in IdentifyRecords)
                        {
                            // The shared counter advances once per mismatched row, in
                            // staging-document order within each rule.
                            iErrCount = iErrCount + 1;

                            // ExpectedValue is a decimal that XAttribute turns into XML text
                            // independent of culture, keeping the scale of the inputs. For
                            // example, 40.00 plus 30 is written as 70.00.
                            xmlRecordError.Root.Add(
                                               new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                               new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(sSheetID))),
                                               new XAttribute("ColumnName", sField),
                                               new XAttribute("ReportedValue", ErrorRows.ReportedValue),
                                               new XAttribute("ExpectedValue", ErrorRows.ExpectedValue),
                                               new XAttribute("Description", "Value Of '" + sField + "' Should Be Equal To Addition of(" + strArrAddFields[0] + " + " + strArrAddFields[1] + " + " + strArrAddFields[2] + " + " + strArrAddFields[3] + " + " + strArrAddFields[4] + " + " + strArrAddFields[5] + " + " + strArrAddFields[6] + " + " + strArrAddFields[7] + ")"))
                                               );
                        }
                    }
                }


            }
            catch (Exception e)
            {
                // Any failure, including the index and format errors above, is wrapped in a
                // SystemException. Its message joins the sheet name from GetSheetName, the field
                // being checked and the full inner exception text with '|'. Unlike the mandatory
                // checks, nothing is logged here.
                throw new SystemException("Sheet:-" + GetSheetName(sSheetID) + "|" + sField + "|" + e.ToString(), e);
            }
        }

        /// <summary>
        /// Same as FnAdditionCrilc, but for ValType 16 rules and exactly six addends. AddFieldName
        /// needs at least six entries, and any beyond the sixth are ignored.
        /// </summary>
        public void FnAdditionCrilc2(ref System.Xml.Linq.XDocument ObjXDocStagging, ref System.Xml.Linq.XDocument ObjXDocValConfig, ref System.Xml.Linq.XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string sField = "";
            string sFieldPID = "";
            string sPrimaryField = "";
            string sCompareFld = "";
            string[] strArrAddFields = new string[1] { "" };
            string sSheetID = "";
            IEnumerable<XElement> ValConfigRows = from x in ObjXDocValConfig.Descendants("Row")
                                                  where x.Attribute("ValType").Value == "16" && x.Attribute("FormId").Value == FormId.ToString()
                                                  select x;
            IEnumerable<XElement> StaggingRows = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (XElement row_valconfig in ValConfigRows)
                {
                    sField = row_valconfig.Attribute("FieldName").Value;
                    sFieldPID = row_valconfig.Attribute("FieldPID").Value;
                    sCompareFld = row_valconfig.Attribute("AddFieldName").Value;
                    sPrimaryField = row_valconfig.Attribute("PrimaryField").Value;
                    sSheetID = row_valconfig.Attribute("SheetID").Value;
                    // AddFieldName "A|B|C|D|E|F" yields the six column names read below; a shorter
                    // list fails on the first staging row checked.
                    strArrAddFields = sCompareFld.Split('|');

                    // Example: field 50 with addends 10, 15, "", 25, 0 and 0 sums to 50, so the
                    // row passes; a field value of 49 would be reported with ExpectedValue 50.
                    // Blank addends count as 0, but a space-only one throws FormatException.
                    var IdentifyRecords = (from row_staging in StaggingRows
                                           where row_staging.Attribute("PreLnkBaseId").Value == sFieldPID && 
                                            (Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(sField).Value) ? row_staging.Attribute(sField).Value : "0")) !=
                                                (Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[0]).Value) ? row_staging.Attribute(strArrAddFields[0]).Value : "0") +
                                                Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[1]).Value) ? row_staging.Attribute(strArrAddFields[1]).Value : "0") +
                                                Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[2]).Value) ? row_staging.Attribute(strArrAddFields[2]).Value : "0") +
                                                Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[3]).Value) ? row_staging.Attribute(strArrAddFields[3]).Value : "0") +
                                                Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[4]).Value) ? row_staging.Attribute(strArrAddFields[4]).Value : "0") +
                                                Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[5]).Value) ? row_staging.Attribute(strArrAddFields[5]).Value : "0"))

                                           select new
                                           {
                                               // The expected sum repeats the six addends of the
                                               // where clause and must stay in step with it.
                                               PanNo = row_staging.Attribute(sPrimaryField).Value,
                                               ReportedValue = row_staging.Attribute(sField).Value,
                                               ExpectedValue = Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[0]).Value) ? row_staging.Attribute(strArrAddFields[0]).Value : "0") +
                                                               Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[1]).Value) ? row_staging.Attribute(strArrAddFields[1]).Value : "0") +
                                                               Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[2]).Value) ? row_staging.Attribute(strArrAddFields[2]).Value : "0") +
                                                               Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[3]).Value) ? row_staging.Attribute(strArrAddFields[3]).Value : "0") +
                                                               Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[4]).Value) ? row_staging.Attribute(strArrAddFields[4]).Value : "0") +
                                                               Convert.ToDecimal(!String.IsNullOrEmpty(row_staging.Attribute(strArrAddFields[5]).Value) ? row_staging.Attribute(strArrAddFields[5]).Value : "0")
                                           }).ToArray();

                    if (IdentifyRecords.Count() > 0)
                    {
                        foreach (var ErrorRows in IdentifyRecords)
                        {
                            // The counter increases once per mismatched row, continuing any
                            // numbering already in xmlRecordError.
                            iErrCount = iErrCount + 1;

                            xmlRecordError.Root.Add(
                                               new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                               new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(sSheetID))),
                                               new XAttribute("ColumnName", sField),
                                               new XAttribute("ReportedValue", ErrorRows.ReportedValue),
                                               new XAttribute("ExpectedValue", ErrorRows.ExpectedValue),
                                               new XAttribute("Description", "Value Of '" + sField + "' Should Be Equal To Addition of( " + strArrAddFields[0] + " + " + strArrAddFields[1] + " + " + strArrAddFields[2] + " + " + strArrAddFields[3] + " + " + strArrAddFields[4] + " + " + strArrAddFields[5] + ")"))
                                               );
                        }
                    }
                }


            }
            catch (Exception e)
            {
                // Failures are wrapped the same way as in FnAdditionCrilc, naming the sheet and
                // field of the rule in progress.
                throw new SystemException("Sheet:-" + GetSheetName(sSheetID) + "|" + sField + "|" + e.ToString(), e);
            }
        }

    }
}
