/*
 * Checks staged XML rows against rules held in a validation-config XML document and appends Error
 * or Warning elements to a shared result document, raising a caller-owned counter passed by ref.
 * Each method picks config Rows by ValType (7, 8 or 9) and by FormId. For each rule it scans the
 * staging Rows whose PreLnkBaseId equals the rule's FieldPID and applies a numeric or text test to
 * each row. Every matching row gets one element, numbered from the incremented counter, with its
 * sheet name taken from the SheetDetail enum member for the rule's SheetID. Because the counters
 * are passed by ref, numbering continues across calls when the caller reuses the same variable.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Applies ValType 7 rules: a row is an error when its FieldName value is below the smaller
        /// of two differences built from the OtherField1 and OtherField2 columns. Rules are read
        /// lazily inside the try, so a missing attribute, a non-numeric value or an unknown SheetID
        /// surfaces as the wrapped exception below.
        /// </summary>
        public void FnCompareMINCalculation(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            // These are declared outside the try so the catch block can report the sheet and field
            // of the rule that was being processed when the failure happened.
            string FieldName = "";
            string FieldPID = "";
            string Field1 = "";
            string Field2 = "";
            string[] Ffields1 = { "" };
            string[] Ffields2 = { "" };
            string _PrimaryField = "";
            string IsTotal = "";
            string sheetid = "";
            // The query is deferred: attribute lookups on config rows run during the foreach
            // inside the try. A config Row without ValType or FormId makes .Value throw a
            // NullReferenceException.
            var ValConfigQuery = from q in ObjXDocValConfig.Descendants("Row")
                                 where
                 q.Attribute("ValType").Value == "7" &&
                 q.Attribute("FormId").Value == FormId.ToString()
                                 select q;
            // This sequence is re-enumerated for every rule, so each rule scans the whole staging
            // document.
            var StagingQuery = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (var rsValConfig in ValConfigQuery)
                {
                    FieldName = rsValConfig.Attribute("FieldName").Value;
                    FieldPID = rsValConfig.Attribute("FieldPID").Value;
                    Field1 = rsValConfig.Attribute("OtherField1").Value;
                    Field2 = rsValConfig.Attribute("OtherField2").Value;
                    _PrimaryField = rsValConfig.Attribute("PrimaryField").Value;
                    IsTotal = rsValConfig.Attribute("Istotal").Value;
                    sheetid = rsValConfig.Attribute("SheetID").Value;
                    // Each OtherField holds pipe-separated column names. The Istotal "0" path
                    // reads parts 0 and 1, and the other path reads parts 0 to 2. A list with
                    // fewer parts throws IndexOutOfRangeException, which is caught and wrapped.
                    Ffields1 = Field1.Split('|');
                    Ffields2 = Field2.Split('|');

                    // Only the exact string "0" selects the two-column formula. Any other Istotal
                    // value, including an empty one, takes the three-column branch.
                    if (IsTotal == "0")
                    {
                        #region Istotal=0
                        // Empty attributes count as 0, and Convert.ToDecimal parses with the
                        // current culture. Example: FieldName=50, Ffields1 columns 100 and 30 give
                        // 70, Ffields2 columns 80 and 20 give 60, the minimum is 60, and 50 < 60,
                        // so the row is flagged. Equality is not flagged.
                        var qryMinCalc = (from q in StagingQuery
                                          where
           q.Attribute("PreLnkBaseId").Value == FieldPID
           && Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(FieldName).Value) ? q.Attribute(FieldName).Value : "0") < (Math.Min(Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(Ffields1[0]).Value) ? q.Attribute(Ffields1[0]).Value : "0") - Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(Ffields1[1]).Value) ? q.Attribute(Ffields1[1]).Value : "0"), Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(Ffields2[0]).Value) ? q.Attribute(Ffields2[0]).Value : "0") - Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(Ffields2[1]).Value) ? q.Attribute(Ffields2[1]).Value : "0")))
                                          select new { ReportedValue = q.Attribute(FieldName).Value, PanNo = q.Attribute(_PrimaryField).Value }).ToArray();

                        if (qryMinCalc.Count() > 0)
                        {
                            foreach (var rs in qryMinCalc)
                            {
                                // Incremented before use, so the first error in a fresh run is
                                // numbered 1 when the caller starts at 0.
                                iErrCount = iErrCount + 1;

                                // Enum.GetName returns null when SheetID matches no SheetDetail
                                // member, and XAttribute then throws ArgumentNullException for the
                                // null value. That is caught and wrapped like any other failure.
                                xmlRecordError.Root.Add(new XElement("Error",
                                new XAttribute("ErrorNo", iErrCount.ToString()),
                                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(sheetid))),
                                new XAttribute("ColumnName", FieldName),
                                new XAttribute("ReportedValue", rs.ReportedValue),
                                new XAttribute("ExpectedValue", "Greater Than Or Equal To Minimum of(" + Ffields1[0] + " MINUS " + Ffields1[1] + "," + Ffields2[0] + " MINUS " + Ffields2[1] + ")"),
                                new XAttribute("Description", FieldName + " Should Greater Than Or Equal To Minimum of(" + Ffields1[0] + " MINUS " + Ffields1[1] + "," + Ffields2[0] + " MINUS " + Ffields2[1] + ")" + _PrimaryField + ":" + rs.PanNo)));
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        #region else
                        // In this case the second and third columns of each list are added
                        // together before subtracting. Example: 100-(20+10)=70 and 90-(15+5)=70
                        // give a minimum of 70, so a FieldName of 69.99 is flagged and 70 is not.
                        var qryMinCalc = (from q in StagingQuery
                                          where
           q.Attribute("PreLnkBaseId").Value == FieldPID &&
           Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(FieldName).Value) ? q.Attribute(FieldName).Value : "0") <
           (Math.Min(Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(Ffields1[0]).Value) ? q.Attribute(Ffields1[0]).Value : "0") -
           (Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(Ffields1[1]).Value) ? q.Attribute(Ffields1[1]).Value : "0") +
            Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(Ffields1[2]).Value) ? q.Attribute(Ffields1[2]).Value : "0")),
           Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(Ffields2[0]).Value) ? q.Attribute(Ffields2[0]).Value : "0") -
           (Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(Ffields2[1]).Value) ? q.Attribute(Ffields2[1]).Value : "0") +
            Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(Ffields2[2]).Value) ? q.Attribute(Ffields2[2]).Value : "0"))))
                                          select new { ReportedValue = q.Attribute(FieldName).Value, PanNo = q.Attribute(_PrimaryField).Value }).ToArray();
                        if (qryMinCalc.Count() > 0)
                        {
                            foreach (var rs in qryMinCalc)
                            {
                                iErrCount = iErrCount + 1;

                                xmlRecordError.Root.Add(new XElement("Error",
                                new XAttribute("ErrorNo", iErrCount.ToString()),
                                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(sheetid))),
                                new XAttribute("ColumnName", FieldName),
                                new XAttribute("ReportedValue", rs.ReportedValue),
                                new XAttribute("ExpectedValue", ""),
                                new XAttribute("Description", FieldName + " Should Greater Than Or Equal To Minimum of((" + Ffields1[0] + " - ( " + Ffields1[1] + "+" + Ffields1[2] + ")) , (" + Ffields2[0] + " - ( " + Ffields2[1] + "+" + Ffields2[2] + ")) )" + _PrimaryField + ":" + rs.PanNo)));
                            }
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is prefixed with the sheet name and field name of the current rule,
                // and the original exception is kept as InnerException.
                throw new System.SystemException("Sheet:-" + GetSheetName(sheetid) + "|" + FieldName + "|" + ex.ToString(), ex);
            }
        }

        /// <summary>
        /// Applies ValType 8 rules: reports any value with more digits after its first dot than the
        /// rule's DecimalCheck allows. The FieldName of a rule may list several pipe-separated
        /// columns, and each one is checked separately against the same FieldPID rows.
        /// </summary>
        public void FnCheckDecimal(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "", FieldPID = "", PrimaryField = "", DecimalCheck = "", sheetid = "";
            var ValConfigQuery = from q in ObjXDocValConfig.Descendants("Row")
                                 where
                 q.Attribute("ValType").Value == "8" &&
                 q.Attribute("FormId").Value == FormId.ToString()
                                 select q;
            var StagingQuery = ObjXDocStagging.Descendants("Row");
            try
            {
                foreach (var rsValConfig in ValConfigQuery)
                {
                    FieldName = rsValConfig.Attribute("FieldName").Value;
                    FieldPID = rsValConfig.Attribute("FieldPID").Value;
                    DecimalCheck = rsValConfig.Attribute("DecimalCheck").Value;
                    sheetid = rsValConfig.Attribute("SheetID").Value;
                    // A FieldName with no '|' yields a single-element array, so the loop below
                    // runs once.
                    string[] _FieldName = FieldName.Split('|');

                    for (int i = 0; i < _FieldName.Length; i++)
                    {

                        string _FieldValue = _FieldName[i];
                        // For these SheetID values the checked column itself is used as the
                        // identifying column in the report. Other sheets use the rule's
                        // PrimaryField.
                        if (new string[] { "9", "10", "11", "12", "13", "19", "20", "21" }.Contains(sheetid))
                        {
                            PrimaryField = _FieldValue;
                        }
                        else
                        {
                            PrimaryField = rsValConfig.Attribute("PrimaryField").Value;

                        }

                        // This test is text-based, not numeric. Example with DecimalCheck 2:
                        // "12.3456" splits to "3456" (length 4 > 2) and is flagged, while "12.30"
                        // and "12" are not. Trailing zeros count as digits, and for "1.2.3" only
                        // the segment between the first and second dots is measured.
                        var qryDecimalCheck = (from q in StagingQuery
                                               where
               q.Attribute("PreLnkBaseId").Value == FieldPID
               && (q.Attribute(_FieldValue).Value.ToString()).Contains('.') && (q.Attribute(_FieldValue).Value.ToString()).Split('.')[1].Length > Convert.ToInt32(DecimalCheck)
                                               select new { ReportedValue = q.Attribute(_FieldValue).Value, PanNo = q.Attribute(PrimaryField).Value }).ToArray();
                        if (qryDecimalCheck.Count() > 0)
                        {
                            foreach (var rs in qryDecimalCheck)
                            {
                                iErrCount = iErrCount + 1;
                                xmlRecordError.Root.Add(new XElement("Error",
                                new XAttribute("ErrorNo", iErrCount.ToString()),
                                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(sheetid))),
                                new XAttribute("ColumnName", _FieldValue),
                                new XAttribute("ReportedValue", rs.ReportedValue),
                                new XAttribute("ExpectedValue", ""),
                                new XAttribute("Description", _FieldValue + " Should Have Maximum Upto " + DecimalCheck + " Decimal Places ," + PrimaryField + ":" + rs.PanNo)
                                    ));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps the failure with the sheet name and field list of the rule being
                // processed, keeping the original exception as InnerException.
                throw new System.SystemException("Sheet:-" + GetSheetName(sheetid) + "|" + FieldName + "|" + ex.ToString(), ex);
            }
        }

         

        /// <summary>
        /// Emits Warning elements numbered from iWrnCount. Form 1009 first gets row-count warnings
        /// for five PreLnkBaseId groups. Then every ValType 9 rule for the form flags rows whose
        /// value exceeds CompareValue times a reference column.
        /// </summary>
        public void FnWarnings(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iWrnCount, string ErrorFile, int FormId)
        {
            try
            {
                var ValConfigQuery = from q in ObjXDocValConfig.Descendants("Row")
                                     where
                     q.Attribute("ValType").Value == "9" &&
                     q.Attribute("FormId").Value == FormId.ToString()
                                     select q;
                var StagingQuery = ObjXDocStagging.Descendants("Row");
                #region "2009"

                // Thresholds for form 1009: PreLnkBaseId 3 and 4 need at least 50 rows, and 5, 6
                // and 7 need at least 20. A group with no rows at all also gets a warning, since 0
                // is below either threshold.
                if (FormId == 1009)
                {
                    // Each count enumerates the full staging document. A staging Row without
                    // PreLnkBaseId throws NullReferenceException here.
                    if (StagingQuery.Where(x => x.Attribute("PreLnkBaseId").Value == "3").Count() < 50)
                    {
                        iWrnCount = iWrnCount + 1;
                        xmlRecordError.Root.Add(new XElement("Warning",
                        new XAttribute("No", iWrnCount.ToString()),
                        new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), SheetDetail.SectionA)),
                        new XAttribute("ColumnName", ""),
                        new XAttribute("ReportedValue", ""),
                        new XAttribute("ExpectedValue", ""),
                        new XAttribute("Description", "Total Number of records are less than 50.")
                        ));
                    }
                    if (StagingQuery.Where(x => x.Attribute("PreLnkBaseId").Value == "4").Count() < 50)
                    {
                        iWrnCount = iWrnCount + 1;
                        xmlRecordError.Root.Add(new XElement("Warning",
                        new XAttribute("No", iWrnCount.ToString()),
                        new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), SheetDetail.SectionB)),
                        new XAttribute("ColumnName", ""),
                        new XAttribute("ReportedValue", ""),
                        new XAttribute("ExpectedValue", ""),
                        new XAttribute("Description", "Total Number of records are less than 50.")
                        ));
                    }
                    if (StagingQuery.Where(x => x.Attribute("PreLnkBaseId").Value == "5").Count() < 20)
                    {
                        iWrnCount = iWrnCount + 1;
                        xmlRecordError.Root.Add(new XElement("Warning",
                        new XAttribute("No", iWrnCount.ToString()),
                        new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), SheetDetail.SectionCOverSea)),
                        new XAttribute("ColumnName", ""),
                        new XAttribute("ReportedValue", ""),
                        new XAttribute("ExpectedValue", ""),
                        new XAttribute("Description", "Total Number of records are less than 20.")
                        ));
                    }
                    if (StagingQuery.Where(x => x.Attribute("PreLnkBaseId").Value == "6").Count() < 20)
                    {
                        iWrnCount = iWrnCount + 1;
                        xmlRecordError.Root.Add(new XElement("Warning",
                        new XAttribute("No", iWrnCount.ToString()),
                        new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), SheetDetail.SectionCDomestic)),
                        new XAttribute("ColumnName", ""),
                        new XAttribute("ReportedValue", ""),
                        new XAttribute("ExpectedValue", ""),
                        new XAttribute("Description", "Total Number of records are less than 20.")
                        ));
                    }
                    if (StagingQuery.Where(x => x.Attribute("PreLnkBaseId").Value == "7").Count() < 20)
                    {
                        iWrnCount = iWrnCount + 1;
                        xmlRecordError.Root.Add(new XElement("Warning",
                        new XAttribute("No", iWrnCount.ToString()),
                        new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), SheetDetail.SectionCGlobal)),
                        new XAttribute("ColumnName", ""),
                        new XAttribute("ReportedValue", ""),
                        new XAttribute("ExpectedValue", ""),
                        new XAttribute("Description", "Total Number of records are less than 20.")
                        ));
                    }
                }
                #endregion

                string FieldName = "";
                string FieldPID = "";
                string OtherField = "";
                string CompareValue = "";
                string PrimaryField = "";

                string[] Field = { "" };

                // Config attributes are read per rule. CompareValue must parse as a decimal in the
                // current culture or Convert.ToDecimal throws inside the row query.
                foreach (var rsValConfig in ValConfigQuery)
                {
                    FieldName = rsValConfig.Attribute("FieldName").Value;
                    FieldPID = rsValConfig.Attribute("FieldPID").Value;
                    PrimaryField = rsValConfig.Attribute("PrimaryField").Value;
                    OtherField = rsValConfig.Attribute("OtherField").Value;
                    CompareValue = rsValConfig.Attribute("CompareValue").Value;
                    // Split is only relevant when the list holds a '|'; in that case only the
                    // first two names are used.
                    Field = OtherField.Split('|');
                    string SheetID = rsValConfig.Attribute("SheetID").Value;

                    #region Stage 2 Sheet1
                    // With two columns the limit is CompareValue times the larger of them.
                    // Example: CompareValue 3 and columns 10 and 25 give 75, so a FieldName of 80
                    // warns and 75 does not.
                    if (OtherField.Contains('|'))
                    {
                        // In this projection ReportedValue holds the row's PrimaryField value, so
                        // the warning identifies the row rather than showing the checked amount.
                        var qryOverLimit = (from q in StagingQuery
                                                      where
                                       q.Attribute("PreLnkBaseId").Value == FieldPID && Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(FieldName).Value) ? q.Attribute(FieldName).Value : "0") > Convert.ToDecimal(CompareValue) * (Math.Max(Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(Field[0]).Value) ? q.Attribute(Field[0]).Value : "0"), Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(Field[1]).Value) ? q.Attribute(Field[1]).Value : "0")))
                                                      select new { ReportedValue = q.Attribute(PrimaryField).Value, PanNo = q.Attribute(FieldName).Value }).ToArray();

                        if (qryOverLimit.Count() > 0)
                        {
                            foreach (var rs in qryOverLimit)
                            {
                                iWrnCount = iWrnCount + 1;
                                xmlRecordError.Root.Add(new XElement("Warning",
                                new XAttribute("No", iWrnCount.ToString()),
                                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                new XAttribute("ColumnName", ""),
                                new XAttribute("ReportedValue", rs.ReportedValue),
                                new XAttribute("ExpectedValue", ""),
                                new XAttribute("Description", FieldName + " IS " + CompareValue + "TIMES GREATER THAN  MAX OF (" + Field[0] + "," + Field[1] + ").")));
                            }
                        }
                    }
                    else
                    {
                        // Single-column case. Example: CompareValue 2 with OtherField 40 gives a
                        // limit of 80. An empty OtherField counts as 0, so any positive FieldName
                        // value warns.
                        var qryOverLimit = (from q in StagingQuery
                                                      where
                                      q.Attribute("PreLnkBaseId").Value == FieldPID && Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(FieldName).Value) ? q.Attribute(FieldName).Value : "0") > Convert.ToDecimal(CompareValue) * Convert.ToDecimal(!string.IsNullOrEmpty(q.Attribute(OtherField).Value) ? q.Attribute(OtherField).Value : "0")
                                                      select new { ReportedValue = q.Attribute(PrimaryField).Value, PanNo = q.Attribute(FieldName).Value }).ToArray();

                        if (qryOverLimit.Count() > 0)
                        {
                            foreach (var rs in qryOverLimit)
                            {
                                iWrnCount = iWrnCount + 1;
                                xmlRecordError.Root.Add(new XElement("Warning",
                                new XAttribute("No", iWrnCount.ToString()),
                                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                new XAttribute("ColumnName", ""),
                                new XAttribute("ReportedValue", rs.ReportedValue),
                                new XAttribute("ExpectedValue", ""),
                                new XAttribute("Description", FieldName + " IS " + CompareValue + " TIMES GREATER THAN " + OtherField)));
                            }
                        }
                    }
                    #endregion
                }
            }

            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
