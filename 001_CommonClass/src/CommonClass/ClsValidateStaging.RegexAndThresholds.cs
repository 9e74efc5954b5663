/*
 * Applies three configuration-driven checks to staged records held as XML: regular-expression
 * format checks, numeric and date range warnings, and date-ordering errors. Each method selects
 * the rows of the configuration document whose ValType and FormId match its own code and the given
 * form, then finds the staging rows whose PreLnkBaseId equals that configuration row's FieldPID.
 * It tests the configured attribute of each one and appends an Error or Warning element to the
 * root of xmlRecordError. The counters are passed by reference, so numbering continues across
 * calls that share the same counter and the caller sees the new total. Any failure is rethrown as
 * a SystemException naming the sheet and field being processed.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Serilog;
using System.Configuration;
using System.Linq;
using System.Data;
using System.Xml.Linq;

    namespace CommonClass
    {
        public partial class ClsValidateStaging
        {

            // validation Code:55

            public void FnMatchRegExpForCrilc(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
            {
            // Checks configured fields against a regular expression. These locals are declared
            // outside the try block so the catch handler can report which sheet and field was
            // being processed when a failure occurred.
            string FieldName = "";
            string RegularExp = "";
            string FieldPID = "";
            string PrimaryExcelColumn = "";
            string SheetId = "";

            // The query is lazy, so its filter runs during the foreach inside the try block, and a
            // configuration row missing ValType or FormId fails there and gets wrapped. FormId is
            // compared as text, so a stored value of "07" does not match a FormId of 7.
            IEnumerable<XElement> rows =
            from el in ObjXDocValConfig.Descendants("Row")
            where el.Attribute("ValType").Value == "55" && el.Attribute("FormId").Value == FormId.ToString()
            select el;

            try
            {
                foreach (XElement row in rows)
                {
                    FieldName = row.Attribute("FieldName").Value;
                    RegularExp = row.Attribute("RegExp").Value;
                    FieldPID = row.Attribute("FieldPID").Value;
                    PrimaryExcelColumn = row.Attribute("PrimaryField").Value;
                    SheetId = row.Attribute("SheetID").Value;

                    // Staging rows are linked to the rule by their PreLnkBaseId matching the
                    // rule's FieldPID. The whole staging document is scanned again for every
                    // configuration row.
                    var PLbIds =
                      from el in ObjXDocStagging.Descendants("Row")
                      where el.Attribute("PreLnkBaseId").Value == FieldPID
                      select el;

                    foreach (XElement PLId in PLbIds)
                        {
                            // Blank and whitespace-only values are skipped, so an empty cell never
                            // fails the format check. If the row lacks the attribute, Attribute
                            // returns null and reading Value throws, which ends the whole method
                            // through the catch.
                            if (PLId.Attribute(FieldName).Value.Trim() != "")
                            {
                            String sFieldValue = PLId.Attribute(FieldName).Value;

                            // The pattern comes from the RegExp attribute of the configuration
                            // row. IsMatch succeeds if the pattern matches anywhere in the value
                            // unless the pattern itself is anchored: \d{4} accepts "AB12345",
                            // while ^\d{4}$ does not. A malformed pattern throws when constructed.
                            Regex objRegex = new Regex(RegularExp);
                            if (!objRegex.IsMatch(sFieldValue))
                            {
                                string PrimaryField = PLId.Attribute(PrimaryExcelColumn).Value;
                                string ReportedValue = PLId.Attribute(FieldName).Value;
                                // The counter is incremented before it is written out, so with an
                                // incoming value of 3 the first new error gets ErrorNo 4.
                                iErrCount = iErrCount + 1;
                                // The Sheet attribute converts SheetID to an integer and names it
                                // through the SheetDetail enum. The Description appends the
                                // primary column and its value so the failing record can be
                                // located. ExpectedValue is left empty for format failures.
                                xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString())
                               , new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)))
                               , new XAttribute("ColumnName", FieldName)
                               , new XAttribute("ReportedValue", ReportedValue)
                               , new XAttribute("ExpectedValue", "")
                               , new XAttribute("Description", FieldName + " Invalid Format, " + PrimaryExcelColumn + ":" + PrimaryField)));
                            }
                            }                          
                        }
                }

            }
            catch (Exception ex)
            {
                // The message has the form "Sheet:-name|field|details" using the last
                // configuration row read. The original exception is kept as the inner exception.
                throw new SystemException("Sheet:-" + GetSheetName(SheetId) + "|" + FieldName + "|" + ex.ToString(), ex);
            }
        }

            // validation Code:58

            public void FnWarningsForGreaterOrLessThan(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iWrnCount, string ErrorFile, int FormId)
            {
                // Raises warnings for code 58 rules: numeric values above a ceiling, balances
                // below a floor, and dates falling inside the twentieth century. The counter
                // passed here numbers Warning elements, and each one uses the attribute No instead
                // of ErrorNo.
                string FieldName = "";
                string FieldPID = "";
                string PrimaryExcelColumn = "";
                string SheetId = "";

            IEnumerable<XElement> rows =
            from el in ObjXDocValConfig.Descendants("Row")
            where el.Attribute("ValType").Value == "58" && el.Attribute("FormId").Value == FormId.ToString()
            select el;

            try
            {
                foreach (XElement row in rows)
                {
                    // The Number and Date checks are two independent ifs on CompareType. A rule
                    // with any other CompareType produces nothing.
                    if (row.Attribute("CompareType").Value == "Number")
                    {
                        FieldName = row.Attribute("FieldName").Value;
                        FieldPID = row.Attribute("FieldPID").Value;
                        PrimaryExcelColumn = row.Attribute("PrimaryField").Value;
                        SheetId = row.Attribute("SheetID").Value;

                        var PLbIds =
                          from el in ObjXDocStagging.Descendants("Row")
                          where el.Attribute("PreLnkBaseId").Value == FieldPID
                          select el;

                        foreach (XElement PLId in PLbIds)
                        {
                            var FieldValue = PLId.Attribute(FieldName).Value;
                            // Blank values are skipped before any parsing, so an empty cell never
                            // reaches float.Parse.
                            if(PLId.Attribute(FieldName).Value.Trim()!="")
                            {
                                // This field is treated as a fraction and scaled to a percentage
                                // before comparison. For example, 0.25 becomes 25, which is above
                                // 20 and warns. The percentage, not the raw text, is what gets
                                // reported. float.Parse uses the current culture and throws on
                                // non-numeric text.
                                if (FieldName == "TCEasPerofCapitalFunds")
                                {
                                    float AsstVal = float.Parse(PLId.Attribute(FieldName).Value) * 100;
                                    if (AsstVal > 20)
                                    {
                                        string PrimaryField = PLId.Attribute(PrimaryExcelColumn).Value;
                                        string ReportedValue = PLId.Attribute(FieldName).Value;
                                        iWrnCount = iWrnCount + 1;
                                        xmlRecordError.Root.Add(new XElement("Warning", new XAttribute("No", iWrnCount.ToString())
                                       , new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)))
                                       , new XAttribute("ColumnName", FieldName)
                                       , new XAttribute("ReportedValue", AsstVal)
                                       , new XAttribute("ExpectedValue", "")
                                       , new XAttribute("Description", "TCE as % of Capital Funds should be less than 20. " + PrimaryExcelColumn + ":" + PrimaryField)));
                                    }
                                }
                                else if (FieldName == "TEasPerofCapitalFunds")
                                {
                                    // The same fraction-to-percentage rule as the branch above,
                                    // applied to a second field with its own message.
                                    float AsstVal = float.Parse(PLId.Attribute(FieldName).Value) * 100;
                                    if (AsstVal > 20)
                                    {
                                        string PrimaryField = PLId.Attribute(PrimaryExcelColumn).Value;
                                        string ReportedValue = PLId.Attribute(FieldName).Value;
                                        iWrnCount = iWrnCount + 1;
                                        xmlRecordError.Root.Add(new XElement("Warning", new XAttribute("No", iWrnCount.ToString())
                                       , new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)))
                                       , new XAttribute("ColumnName", FieldName)
                                       , new XAttribute("ReportedValue", AsstVal)
                                       , new XAttribute("ExpectedValue", "")
                                       , new XAttribute("Description", "TE as % of Capital Funds should be less than 20. " + PrimaryExcelColumn + ":" + PrimaryField)));
                                    }
                                }
                                 else if (FieldName == "AmounttechnicallyprudentiallyWrittenOff" || ((FieldName == "BalanceInCurrentAccount") && SheetId == "17"))
                                {
                                    // BalanceInCurrentAccount enters this branch only when SheetID
                                    // is exactly the text "17". On any other sheet it falls
                                    // through to the general ceiling in the final else and gets no
                                    // lower-bound check.
                                    float AsstVal = float.Parse(PLId.Attribute(FieldName).Value);
                                    // The default ceiling is expressed in lakhs. In actual-value
                                    // mode it becomes 100,000,000,000 rupees, the same amount,
                                    // because 1,000,000 lakhs × 100,000 rupees per lakh =
                                    // 100,000,000,000 rupees.
                                    float FieldThreshold = 1000000;
                                    string ThresholdUnit = " lakhs";
                                   
                                    // A missing IsCRILCValueActual setting gives null, which
                                    // Convert.ToBoolean turns into false, so lakh thresholds
                                    // apply. Text other than true or false throws a
                                    // FormatException.
                                    if (Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["IsCRILCValueActual"]))
                                    {
                                        FieldThreshold = 100000000000;
                                        ThresholdUnit = " rupees";
                                    }

                                       
                                    
                                        // The comparison is strictly greater than the ceiling, so
                                        // a value equal to it passes. Both the reported value and
                                        // the threshold are formatted with thousands separators
                                        // according to the current culture.
                                        if (AsstVal > FieldThreshold)
                                        {
                                            string PrimaryField = PLId.Attribute(PrimaryExcelColumn).Value;
                                            string ReportedValue = PLId.Attribute(FieldName).Value;
                                            iWrnCount = iWrnCount+1;
                                            xmlRecordError.Root.Add(new XElement("Warning", new XAttribute("No", iWrnCount.ToString())
                                           , new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)))
                                           , new XAttribute("ColumnName", FieldName)
                                           , new XAttribute("ReportedValue", AsstVal.ToString("#,##0"))
                                           , new XAttribute("ExpectedValue", "")
                                           , new XAttribute("Description", "Field Value should not be greater than " + FieldThreshold.ToString("#,##0") + ThresholdUnit + ". " +PrimaryExcelColumn + ":" + PrimaryField)));
                                        }

                                        // Current-account balances on sheet 17 also get a
                                        // lower-bound check after the ceiling check. The default
                                        // floor of -500 lakhs and the actual-mode floor of
                                        // -50,000,000 rupees both equal -5 crore, because 1 crore
                                        // = 100 lakhs = 10,000,000 rupees. For example, -600 in
                                        // lakh mode warns.
                                        if(FieldName== "BalanceInCurrentAccount")
                                        {
                                            AsstVal = float.Parse(PLId.Attribute(FieldName).Value);                                            
                                            float FieldlThreshold = -500;

                                            if (Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["IsCRILCValueActual"]))
                                            {
                                                FieldlThreshold = -50000000;
                                            }

                                            

                                            // The floor test is strict, so exactly -500 passes.
                                            // The value is reported unformatted here, unlike in
                                            // the ceiling warnings.
                                            if (AsstVal < FieldlThreshold)
                                            {
                                                string PrimaryField = PLId.Attribute(PrimaryExcelColumn).Value;
                                                string ReportedValue = PLId.Attribute(FieldName).Value;
                                                iWrnCount = iWrnCount+1;
                                                xmlRecordError.Root.Add(new XElement("Warning", new XAttribute("No", iWrnCount.ToString())
                                               , new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)))
                                               , new XAttribute("ColumnName", FieldName)
                                               , new XAttribute("ReportedValue", AsstVal)
                                               , new XAttribute("ExpectedValue", "")
                                               , new XAttribute("Description",  "Current Account Balance less than -5 crore is considerably large. " + PrimaryExcelColumn + ":" + PrimaryField)));
                                            }
                                        }
                                    
                                    
                                }


                                else
                                {
                                    
                                    // This is the ceiling for every other numeric field. It is
                                    // 100,000,000 lakhs by default, or 10,000,000,000,000 rupees
                                    // in actual mode, which is the same amount. For example,
                                    // 150,000,000 in lakh mode warns.
                                    float AsstVal = float.Parse(PLId.Attribute(FieldName).Value);
                                    float FieldTreshold = 100000000;
                                    string ThresholdUnit = " lakhs";

                                    if (Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["IsCRILCValueActual"]))
                                    {
                                        FieldTreshold = 10000000000000;
                                        ThresholdUnit = " rupees";
                                    }
                                  
                                    if (AsstVal > FieldTreshold)
                                    {
                                        string PrimaryField = PLId.Attribute(PrimaryExcelColumn).Value;
                                        string ReportedValue = PLId.Attribute(FieldName).Value;
                                        iWrnCount = iWrnCount+1;
                                        xmlRecordError.Root.Add(new XElement("Warning", new XAttribute("No", iWrnCount.ToString())
                                       , new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)))
                                       , new XAttribute("ColumnName", FieldName)
                                       , new XAttribute("ReportedValue", AsstVal.ToString("#,##0"))
                                       , new XAttribute("ExpectedValue", "")
                                       , new XAttribute("Description", "Field Value should not be greater than " + FieldTreshold.ToString("#,##0") + ThresholdUnit + ". " + PrimaryExcelColumn + ":" + PrimaryField)));
                                    }
                            }
                            }
                            
                        }
                    }
                    // For date rules, a warning marks values after 1900 but before 2000 as
                    // suspiciously old.
                    if (row.Attribute("CompareType").Value == "Date")
                    {
                        FieldName = row.Attribute("FieldName").Value;
                        FieldPID = row.Attribute("FieldPID").Value;
                        PrimaryExcelColumn = row.Attribute("PrimaryField").Value;
                        SheetId = row.Attribute("SheetID").Value;

                        var PLbIds =
                          from el in ObjXDocStagging.Descendants("Row")
                          where el.Attribute("PreLnkBaseId").Value == FieldPID
                          select el;

                        foreach (XElement PLId in PLbIds)
                        {
                            if (PLId.Attribute(FieldName).Value.Trim()!="")
                            {
                                String sFieldValue= PLId.Attribute(FieldName).Value;
                            // Convert.ToDateTime parses with the current culture, so the text must
                            // be in a format that culture accepts. Unparseable text throws and
                            // aborts the method.
                            DateTime AsstVal = Convert.ToDateTime(PLId.Attribute(FieldName).Value);
                            DateTime DateLThreshold = new DateTime(1900, 1, 1);
                            DateTime DateHThreshold = new DateTime(2000, 1, 01);

                            // Both bounds are exclusive. For example, 15-06-1995 warns, while
                            // 01-01-2000 and 01-01-1900 themselves do not. Dates before 1900 get
                            // no warning here; FnDateLessThan reports those as errors for fields
                            // configured under code 60.
                            if (AsstVal > DateLThreshold && AsstVal < DateHThreshold)
                            {
                                string PrimaryField = PLId.Attribute(PrimaryExcelColumn).Value;
                                string ReportedValue = PLId.Attribute(FieldName).Value;
                                iWrnCount = iWrnCount + 1;
                                // The raw text is reported rather than the parsed date, so the
                                // user sees the value exactly as they entered it.
                                xmlRecordError.Root.Add(new XElement("Warning", new XAttribute("No", iWrnCount.ToString())
                               , new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)))
                               , new XAttribute("ColumnName", FieldName)
                               , new XAttribute("ReportedValue", sFieldValue)
                               , new XAttribute("ExpectedValue", "")
                               , new XAttribute("Description", "Date should not be less than 01-01-2000. " + PrimaryExcelColumn + ":" + PrimaryField)));
                            }
                            }                            
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The wrapped message uses the sheet and field of the rule being processed,
                // whether it was a Number or a Date rule.
                throw new SystemException("Sheet:-" + GetSheetName(SheetId) + "|" + FieldName + "|" + ex.ToString(), ex);
            }
        }

            // validation Code:60

            public void FnDateLessThan(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
            {
                // Raises errors for code 60 date rules. It rejects dates before 1900, an NCLT
                // filing date later than the admission date, and NCLT dates later than the staging
                // document's reporting date.
                string FieldName = "";
                string FieldPID = "";
                string PrimaryExcelColumn = "";
                string SheetId = "";

            IEnumerable<XElement> rows =
            from el in ObjXDocValConfig.Descendants("Row")
            where el.Attribute("ValType").Value == "60" && el.Attribute("FormId").Value == FormId.ToString()
            select el;

            try
            {
                foreach (XElement row in rows)
                {
                    // Only rules with CompareType "Date" are processed here; all others are
                    // ignored.
                    if (row.Attribute("CompareType").Value == "Date")
                    {
                        FieldName = row.Attribute("FieldName").Value;
                        FieldPID = row.Attribute("FieldPID").Value;
                        PrimaryExcelColumn = row.Attribute("PrimaryField").Value;
                        SheetId = row.Attribute("SheetID").Value;

                        var PLbIds =
                          from el in ObjXDocStagging.Descendants("Row")
                          where el.Attribute("PreLnkBaseId").Value == FieldPID
                          select el;

                        foreach (XElement PLId in PLbIds)
                        {
                            // This lower-bound check applies to every configured date field. The
                            // test is strict, so 01-01-1900 itself passes, while 31-12-1899 is an
                            // error.
                            if(PLId.Attribute(FieldName).Value.Trim()!="")
                            {
                                String sFieldValue = PLId.Attribute(FieldName).Value;
                                DateTime AsstVal = Convert.ToDateTime(PLId.Attribute(FieldName).Value);
                                DateTime DateLThreshold = new DateTime(1900, 1, 1);

                                if (AsstVal < DateLThreshold)
                                {
                                    string ReportedValue = PLId.Attribute(FieldName).Value;
                                    string PrimaryField = PLId.Attribute(PrimaryExcelColumn).Value;                                    
                                    iErrCount = iErrCount + 1;
                                    xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString())
                                   , new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)))
                                   , new XAttribute("ColumnName", FieldName)
                                   , new XAttribute("ReportedValue", ReportedValue)
                                   , new XAttribute("ExpectedValue", "")
                                   , new XAttribute("Description", "Date should not be less than 01-01-1900. " + PrimaryExcelColumn + ":" + PrimaryField)));
                                }
                            }

                            // The filing date is compared with the admission date stored on the
                            // same staging row. A blank admission date skips the check, but a row
                            // without that attribute throws. For example, filing on 10-03-2020
                            // with admission on 01-03-2020 raises an error.
                            if (PLId.Attribute(FieldName).Value.Trim() !="" && FieldName == "DateOfFilingWithNCLT")
                            {
                                String sFieldValue = PLId.Attribute(FieldName).Value;
                                DateTime AsstVal = Convert.ToDateTime(PLId.Attribute(FieldName).Value);              

                                if (PLId.Attribute("DateOfAddmissionInNCLT").Value.Trim() != "")
                                {
                                    DateTime AdmDate = Convert.ToDateTime(PLId.Attribute("DateOfAddmissionInNCLT").Value);
                                    if (AsstVal > AdmDate)
                                    {
                                        string PrimaryField = PLId.Attribute(PrimaryExcelColumn).Value;                                       
                                        string ReportedValue = PLId.Attribute(FieldName).Value;
                                        iErrCount = iErrCount + 1;
                                        xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString())
                                       , new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)))
                                       , new XAttribute("ColumnName", FieldName)
                                       , new XAttribute("ReportedValue", ReportedValue)
                                       , new XAttribute("ExpectedValue", "")
                                       , new XAttribute("Description", "\u00A0'Date of filing with NCLT' should not be Greater than 'Date of admission in NCLT' ," + PrimaryExcelColumn + ":" + PrimaryField)));
                                    }
                                }
                            }

                           

                                // This repeats the filing-date condition as a separate block, so a
                                // single filing date can produce both an ordering error and a
                                // reporting-date error.
                                if (PLId.Attribute(FieldName).Value.Trim() !="" && FieldName == "DateOfFilingWithNCLT")
                            {
                                String sFieldValue = PLId.Attribute(FieldName).Value;
                                DateTime AsstVal = Convert.ToDateTime(PLId.Attribute(FieldName).Value);                             
                              
                                // The reporting date is read from the staging row with
                                // PreLnkBaseId "1" and Code "ReportingDate", and it is looked up
                                // again for every staging row. If no such row exists,
                                // FirstOrDefault yields null, and Convert.ToDateTime turns that
                                // into DateTime.MinValue, so any filing date compares as later.
                                DateTime reportingDate = Convert.ToDateTime(ObjXDocStagging.Descendants("Row").Where(d => d.Attribute("PreLnkBaseId").Value == "1" && d.Attribute("Code").Value == "ReportingDate").            
                                Select(c => c.Attribute("Value").Value).FirstOrDefault());

                                if (AsstVal > reportingDate)
                                {
                                    string PrimaryField = PLId.Attribute(PrimaryExcelColumn).Value;
                                    string ReportedValue = PLId.Attribute(FieldName).Value;
                                    iErrCount = iErrCount + 1;
                                    xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString())
                                   , new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)))
                                   , new XAttribute("ColumnName", FieldName)
                                   , new XAttribute("ReportedValue", ReportedValue)
                                   , new XAttribute("ExpectedValue", "")
                                   , new XAttribute("Description", "'" + FieldName + "' should not greater than 'Report for the period ended' ," + PrimaryExcelColumn + ":" + PrimaryField)));
                                }
                            }
                            // Admission dates get the same check: an admission date after the
                            // reporting period end is an error, and the same lookup and null
                            // behavior applies.
                            if (PLId.Attribute(FieldName).Value.Trim() != "" && FieldName == "DateOfAddmissionInNCLT")
                            {
                                String sFieldValue = PLId.Attribute(FieldName).Value;
                                // FieldName equals DateOfAddmissionInNCLT in this block, so
                                // reading that attribute directly gives the same value that passed
                                // the blank check.
                                DateTime AsstVal = Convert.ToDateTime(PLId.Attribute("DateOfAddmissionInNCLT").Value);

                                DateTime reportingDate = Convert.ToDateTime(ObjXDocStagging.Descendants("Row").Where(d => d.Attribute("PreLnkBaseId").Value == "1" && d.Attribute("Code").Value == "ReportingDate").
                                Select(c => c.Attribute("Value").Value).FirstOrDefault());

                                if (AsstVal > reportingDate)
                                {
                                    string PrimaryField = PLId.Attribute(PrimaryExcelColumn).Value;
                                    string ReportedValue = PLId.Attribute(FieldName).Value;
                                    iErrCount = iErrCount + 1;
                                    xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString())
                                   , new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId)))
                                   , new XAttribute("ColumnName", FieldName)
                                   , new XAttribute("ReportedValue", ReportedValue)
                                   , new XAttribute("ExpectedValue", "")
                                   , new XAttribute("Description", "'" + FieldName + "' should not greater than 'Report for the period ended' ," + PrimaryExcelColumn + ":" + PrimaryField)));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The rethrow carries the sheet and field of the current rule, with the original
                // exception kept as the inner exception.
                throw new SystemException("Sheet:-" + GetSheetName(SheetId) + "|" + FieldName + "|" + ex.ToString(), ex);
            }
        }

        
    }
    }
