/*
 * Checks staged XML rows against rules held in a validation-config XML, with one rule kind per
 * method: ratio fields (ValType 4), a field equal to the sum of two others (ValType 5) and minimum
 * values (ValType 6). Each method picks the config Row elements matching its ValType and the given
 * FormId. For each rule it finds the staged Row elements whose PreLnkBaseId matches the rule's
 * keys and appends one Error element per failing row to the root of xmlRecordError. The methods
 * share only that error document and the ref counter iErrCount, so they can run in any order and
 * ErrorNo keeps rising across them. Any exception is rethrown as a SystemException naming the
 * sheet and field in progress.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Security.Cryptography;
using System.Management.Automation.Runspaces;
using System.Management.Automation;
using System.Data.SqlClient;
using Serilog;
using System.Linq.Expressions;
using System.IO.Compression;

namespace CommonClass
{
    #region Structure Validatation

    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Checks ratio fields (ValType 4) for forms 1009, 1039, 2039 and 2098 and appends one
        /// Error element per mismatching staged row. Other form ids get no checks here.
        /// </summary>
        public void FnTEAndTCEValidate(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount
           , string ErrorFile, int FormId)
        {
            string FieldName = ""; string FieldPID = ""; string SumFieldPID = ""; string CalField = ""; string PrimaryField = ""; string ErrMessage = "";
            // Starts as a single empty name and is replaced by the split of each rule's SumField
            // before any read uses it.
            string[] SumField = new string[] { "" };
            string SheetId = "";
            // Each config row with ValType 4 for this form names a ratio field (FieldName) on
            // staged rows keyed FieldPID, the numerator CalField, and its denominator parts
            // (SumField, pipe-separated) read from the single staged row keyed SumFieldPID.
            var ColumnRow = from row in ObjXDocValConfig.Descendants("Row")
                            where row.Attribute("ValType").Value == "4" && row.Attribute("FormId").Value == FormId.ToString()
                            select row;

            // This query is deferred, so it is re-run against the staging document on every use
            // below. Every staged Row needs PreLnkBaseId and each named field; a missing attribute
            // throws NullReferenceException, which the catch rethrows as SystemException.
            var StagRow = from row in ObjXDocStagging.Descendants("Row")
                          select row;
            // The config query is deferred too, so a config Row lacking ValType or FormId throws
            // while the loop below enumerates it, which is inside this try and is wrapped the same
            // way.
            try
            {
                foreach (var dr in ColumnRow)
                {
                    // Every attribute read here is required on each ValType 4 rule, and an absent
                    // one throws NullReferenceException. OtherFieldPID is the only optional
                    // attribute.
                    FieldName = dr.Attribute("FieldName").Value;
                    FieldPID = dr.Attribute("FieldPID").Value;
                    string OtherField = dr.Attribute("SumField").Value;
                    SumFieldPID = dr.Attribute("SumFieldPID").Value;
                    CalField = dr.Attribute("CalField").Value;
                    PrimaryField = dr.Attribute("PrimaryField").Value;
                    ErrMessage = dr.Attribute("ErrorMsg").Value;
                    SheetId = dr.Attribute("SheetID").Value;
                    SumField = OtherField.Split('|');

                    // Both start empty but are always overwritten by the reads below before use.
                    string sRegCap = "";
                    string sCapNCCSD = "";

                    // Both parts are read for every form, so SumField must list at least two names
                    // and the SumFieldPID row must exist. A blank value counts as 0, but a missing
                    // row or attribute throws.
                    sRegCap = StagRow.Where(x => x.Attribute("PreLnkBaseId").Value == SumFieldPID).Attributes(SumField[0]).FirstOrDefault().Value;
                    // Where then Attributes(...).FirstOrDefault() takes the first matching row
                    // that has the attribute. If the first row keyed SumFieldPID lacks it but a
                    // later one has it, the later value is used.
                    sCapNCCSD = StagRow.Where(x => x.Attribute("PreLnkBaseId").Value == SumFieldPID).Attributes(SumField[1]).FirstOrDefault().Value;

                    // Only blank or whitespace values become "0". Any other text that is not a
                    // number makes the Convert.ToDecimal calls below throw FormatException under
                    // the current culture.
                    sRegCap = sRegCap.Trim() == "" ? "0" : sRegCap;
                    sCapNCCSD = sCapNCCSD.Trim() == "" ? "0" : sCapNCCSD;

                    // Form 1009 uses only the first two SumField parts. For example, parts "100"
                    // and "" give a denominator of 100.
                    if (FormId == 1009)
                    {
                        // A zero total sends this case to the zero-expected check, so the division
                        // below never divides by zero.
                        if (Convert.ToDecimal(sRegCap) + Convert.ToDecimal(sCapNCCSD) == 0)
                        {
                            // ToArray runs the query once, before any Error is added. A ratio that
                            // is non-zero or not a number is reported, while a blank ratio counts
                            // as 0 and passes.
                            var objResult = (from row in StagRow
                                            where row.Attribute("PreLnkBaseId").Value == FieldPID
                                            where !decimal.TryParse(!string.IsNullOrEmpty(row.Attribute(FieldName).Value) ? row.Attribute(FieldName).Value : "0", out decimal dRatio) || dRatio != 0
                                            select new { PanNo1 = row.Attribute(PrimaryField).Value, ReportedValue = row.Attribute(FieldName).Value }).ToArray();
                            if (objResult.Count() > 0)
                            {
                                foreach (var row in objResult)
                                {
                                    // iErrCount is passed by ref, so error numbers keep increasing
                                    // across every validator that shares it.
                                    iErrCount = iErrCount + 1;
                                    // The sheet label comes from the SheetDetail enum via SheetID.
                                    // A non-numeric SheetID throws FormatException. A number with
                                    // no enum member gives a null name, and the XAttribute
                                    // constructor throws ArgumentNullException on that null.
                                    xmlRecordError.Root.Add(
                                         new XElement("Error",
                                     new XAttribute("ErrorNo", iErrCount.ToString()),
                                     new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                     new XAttribute("ColumnName", FieldName),
                                     new XAttribute("ReportedValue", row.ReportedValue),
                                     new XAttribute("ExpectedValue", "0"),
                                        new XAttribute("Description", ErrMessage + ": Field:-" + FieldName + "," + PrimaryField + ":" + row.PanNo1)));
                                }
                            }
                        }
                        else
                        {
                            // Only the final ratio is rounded, not its inputs. Example: CalField
                            // 25 with parts 60 and 40 gives 25/100 = 0.25. A reported "0.25" or
                            // "0.2500" passes, because decimal equality ignores scale, but "25" is
                            // reported. A non-numeric ratio or CalField throws instead of being
                            // reported.
                            var objResult = (from row in StagRow
                                            where row.Attribute("PreLnkBaseId").Value == FieldPID
                                            where Math.Round(Convert.ToDecimal(!string.IsNullOrEmpty(row.Attribute(FieldName).Value) ? row.Attribute(FieldName).Value : "0"), 4) !=
                                            Math.Round(Convert.ToDecimal(!string.IsNullOrEmpty(row.Attribute(CalField).Value) ? row.Attribute(CalField).Value : "0") / (Convert.ToDecimal(sRegCap) + Convert.ToDecimal(sCapNCCSD)), 4)
                                            select new { PanNo1 = row.Attribute(PrimaryField).Value, ReportedValue = row.Attribute(FieldName).Value }).ToArray();
                            if (objResult.Count() > 0)
                            {
                                foreach (var row in objResult)
                                {
                                    iErrCount = iErrCount + 1;
                                    // Unlike the zero-total branch, ExpectedValue is written empty
                                    // here, so the computed ratio does not appear in the error.
                                    xmlRecordError.Root.Add(
                                         new XElement("Error",
                                     new XAttribute("ErrorNo", iErrCount.ToString()),
                                     new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                     new XAttribute("ColumnName", FieldName),
                                     new XAttribute("ReportedValue", row.ReportedValue),
                                     new XAttribute("ExpectedValue", ""),
                                        new XAttribute("Description", ErrMessage + ": Field:-" + FieldName + "," + PrimaryField + ":" + row.PanNo1)));
                                }
                            }
                        }
                    }

                    // For these forms the denominator is the sum of every OtherFieldName part on
                    // the OtherFieldPID row plus every SumField part on the SumFieldPID row. The
                    // OtherFieldPID parts are skipped when that attribute is absent or empty.
                    if (FormId == 1039 || FormId == 2039 || FormId == 2098)
                    {
                        // Restarts at zero for every rule, so totals never carry over between
                        // config rows.
                        decimal sRegCapNCCSD = 0;
                        // A missing OtherFieldPID attribute is treated the same as an empty one.
                        var OtherFieldPID = dr.Attribute("OtherFieldPID") != null ? dr.Attribute("OtherFieldPID").Value : "";

                        if (OtherFieldPID != "")
                        {
                            // OtherFieldName is required only when OtherFieldPID is non-empty, and
                            // every pipe-separated name in it must exist on the OtherFieldPID row.
                            foreach (var partField in dr.Attribute("OtherFieldName").Value.Split('|'))
                            {
                                // Each part rescans the whole staging document through the
                                // deferred StagRow query, so the cost grows with parts times
                                // staged rows.
                                string sPart = StagRow.Where(x => x.Attribute("PreLnkBaseId").Value == OtherFieldPID).Attributes(partField).FirstOrDefault().Value;
                                // Example: parts "10", " " and "5" add up to 15, because the blank
                                // part counts as 0.
                                sRegCapNCCSD = Convert.ToDecimal(sPart.Trim() == "" ? "0" : sPart) + sRegCapNCCSD;
                            }
                        }

                        // Unlike form 1009, every SumField name is added here, not just the first
                        // two.
                        foreach (var partField in SumField)
                        {
                            string sPart = StagRow.Where(x => x.Attribute("PreLnkBaseId").Value == SumFieldPID).Attributes(partField).FirstOrDefault().Value;
                            sRegCapNCCSD = Convert.ToDecimal(sPart.Trim() == "" ? "0" : sPart) + sRegCapNCCSD;
                        }

                        // A total of zero or less, at the two places the division below rounds
                        // it to, expects the ratio field to be zero (blank counts as 0), which
                        // also avoids dividing by zero or by a negative total.
                        if (Math.Round(sRegCapNCCSD, 2) <= 0)
                        {
                            // Same zero-expected rule as the 1009 branch. A blank ratio passes,
                            // and a non-zero or non-numeric ratio is reported with ExpectedValue
                            // "0".
                            var objResult = (from row in StagRow
                                            where row.Attribute("PreLnkBaseId").Value == FieldPID
                                            where !decimal.TryParse(!string.IsNullOrEmpty(row.Attribute(FieldName).Value) ? row.Attribute(FieldName).Value : "0", out decimal dRatio) || dRatio != 0
                                            select new { PanNo1 = row.Attribute(PrimaryField).Value, ReportedValue = row.Attribute(FieldName).Value }).ToArray();
                            if (objResult.Count() > 0)
                            {
                                foreach (var row in objResult)
                                {
                                    iErrCount = iErrCount + 1;
                                    xmlRecordError.Root.Add(
                                         new XElement("Error",
                                     new XAttribute("ErrorNo", iErrCount.ToString()),
                                     new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                     new XAttribute("ColumnName", FieldName),
                                     new XAttribute("ReportedValue", row.ReportedValue),
                                     new XAttribute("ExpectedValue", "0"),
                                        new XAttribute("Description", ErrMessage + ": Field:-" + FieldName + "," + PrimaryField + ":" + row.PanNo1)));
                                }
                            }
                        }
                        else
                        {
                            // Numerator and denominator are each rounded to two places, using the
                            // default to-even midpoint rule, before dividing. Example: CalField
                            // 12.345 becomes 12.34 and a total of 49.996 becomes 50.00. The
                            // expected ratio is 12.34/50 = 0.2468, so a reported 0.2468 passes and
                            // 0.247 is reported.
                            var objResult = (from row in StagRow
                                            where row.Attribute("PreLnkBaseId").Value == FieldPID
                                            where Math.Round(Convert.ToDecimal(!string.IsNullOrEmpty(row.Attribute(FieldName).Value) ? row.Attribute(FieldName).Value : "0"), 4) !=
                                            Math.Round(Math.Round(Convert.ToDecimal(!string.IsNullOrEmpty(row.Attribute(CalField).Value) ? row.Attribute(CalField).Value : "0"), 2) / Math.Round(sRegCapNCCSD, 2), 4)
                                            select new { PanNo1 = row.Attribute(PrimaryField).Value, ReportedValue = row.Attribute(FieldName).Value, ExpectedValue = Math.Round(Math.Round(Convert.ToDecimal(!string.IsNullOrEmpty(row.Attribute(CalField).Value) ? row.Attribute(CalField).Value : "0"), 2) / Math.Round(sRegCapNCCSD, 2), 4) }).ToArray();
                            if (objResult.Count() > 0)
                            {
                                foreach (var row in objResult)
                                {
                                    iErrCount = iErrCount + 1;
                                    // ExpectedValue carries the rounded ratio computed in the
                                    // query, so the error shows the value the row should hold.
                                    xmlRecordError.Root.Add(
                                   new XElement("Error",
                                   new XAttribute("ErrorNo", iErrCount.ToString()),
                                   new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                   new XAttribute("ColumnName", FieldName),
                                   new XAttribute("ReportedValue", row.ReportedValue),
                                   new XAttribute("ExpectedValue", row.ExpectedValue),
                                      new XAttribute("Description", ErrMessage + ": Field:-" + FieldName + "," + PrimaryField + ":" + row.PanNo1)));
                                }
                            }
                        }

                    }
                }

            }
            catch (Exception eLoad)
            {
                // SheetId and FieldName hold whatever was last assigned, so the message points at
                // the config row in progress when the failure came.
                throw new SystemException("Sheet:-" + GetSheetName(SheetId) + "|" + FieldName + "|" + eLoad.ToString(), eLoad);
            }

        }

        /// <summary>
        /// Checks that a field equals the sum of two others on the same staged row (ValType 5) and
        /// appends one Error element per mismatch.
        /// </summary>
        public void FnAdditionAndSub(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount
          , string ErrorFile, int FormId)
        {
            // Declared outside the try so the catch can name the sheet and field of the rule being
            // processed when a failure occurs.
            string FieldName = ""; string FieldPID = ""; string OtherField = ""; string PrimaryField = ""; string ErrMessage = "";
            string[] Field = new string[] { "" };
            string SheetId = "";
            // Selects only sum rules (ValType 5) for this form. The comparison is evaluated lazily
            // when the loop enumerates it inside the try.
            var ColumnRow = from row in ObjXDocValConfig.Descendants("Row")
                            where row.Attribute("ValType").Value == "5" && row.Attribute("FormId").Value == FormId.ToString()
                            select row;
            // Deferred like the others: each rule's query below re-scans every staged Row, and
            // each of them must carry PreLnkBaseId.
            var StagRow = from row in ObjXDocStagging.Descendants("Row")
                          select row;
            try
            {
                foreach (var dr in ColumnRow)
                {
                    FieldName = dr.Attribute("FieldName").Value;
                    FieldPID = dr.Attribute("FieldPID").Value;
                    OtherField = dr.Attribute("OtherField").Value;
                    // OtherFieldPID and CalculationType must be present on each rule or these
                    // reads throw. The check below reads both addends from the same staged row as
                    // the total.
                    string OtherFieldPID = dr.Attribute("OtherFieldPID").Value;
                    string CalculationType = dr.Attribute("CalculationType").Value;
                    PrimaryField = dr.Attribute("PrimaryField").Value;
                    ErrMessage = dr.Attribute("ErrorMsg").Value;
                    SheetId = dr.Attribute("SheetID").Value;
                    // Only the first two pipe-separated names are used; fewer than two throws
                    // IndexOutOfRangeException.
                    Field = OtherField.Split('|');
                    // Exact decimal comparison with no rounding, and blanks count as 0. Example:
                    // FieldName 150 with parts 100 and blank gives 100 ≠ 150, which is reported.
                    // All three blank gives 0 = 0, which passes. A non-numeric value throws.
                    var objResult = (from row in StagRow
                                    where row.Attribute("PreLnkBaseId").Value == FieldPID
                                    where Convert.ToDecimal(!string.IsNullOrEmpty(row.Attribute(FieldName).Value) ? row.Attribute(FieldName).Value : "0") != Convert.ToDecimal(!string.IsNullOrEmpty(row.Attribute(Field[0]).Value) ? row.Attribute(Field[0]).Value : "0") + Convert.ToDecimal(!string.IsNullOrEmpty(row.Attribute(Field[1]).Value) ? row.Attribute(Field[1]).Value : "0")
                                    select new { PanNo = row.Attribute(PrimaryField).Value, ReportedValue = row.Attribute(FieldName).Value }).ToArray();
                    if (objResult.Count() > 0)
                    {
                        foreach (var row in objResult)
                        {
                            iErrCount = iErrCount + 1;
                            // ExpectedValue records the formula as the two field names joined by
                            // "+", not the computed sum.
                            xmlRecordError.Root.Add(
                                 new XElement("Error",
                                 new XAttribute("ErrorNo", iErrCount.ToString()),
                                 new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                 new XAttribute("ColumnName", FieldName),
                                 new XAttribute("ReportedValue", row.ReportedValue),
                                 new XAttribute("ExpectedValue", Field[0] + "+" + Field[1]),
                                    new XAttribute("Description", ErrMessage + ": Field:-" + FieldName + "," + PrimaryField + ":" + row.PanNo)));
                        }
                    }
                }
            }
            catch (Exception eLoad)
            {
                // The message includes the full inner exception text, and the original exception
                // is kept as InnerException.
                throw new SystemException("Sheet:-" + GetSheetName(SheetId) + "|" + FieldName + "|" + eLoad.ToString(), eLoad);
            }

        }

        /// <summary>
        /// Checks minimum values against CompareValue (ValType 6) and appends one Error element per
        /// failing staged row.
        /// </summary>
        public void FnCompareFields(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount
            , string ErrorFile, int FormId)
        {
            // Held outside the try so the catch can report the rule in progress.
            string FieldName = ""; string FieldPID = ""; string OtherField = ""; string CompareValue = ""; string PrimaryField = ""; string ErrMessage = "";
            string SheetId = "";
            // Selects minimum-value rules (ValType 6) for this form only.
            var ColumnRow = from row in ObjXDocValConfig.Descendants("Row")
                            where row.Attribute("ValType").Value == "6" && row.Attribute("FormId").Value == FormId.ToString()
                            select row;
            // Deferred staging query, re-run for each rule. Every staged Row needs PreLnkBaseId
            // and the named fields, or the query throws.
            var StagRow = from row in ObjXDocStagging.Descendants("Row")
                          select row;
            try
            {
                foreach (var dr in ColumnRow)
                {
                    // Every attribute read here must exist on each ValType 6 rule, including
                    // OtherFieldPID and CompareType, or the read throws NullReferenceException.
                    FieldName = dr.Attribute("FieldName").Value;
                    FieldPID = dr.Attribute("FieldPID").Value;
                    OtherField = dr.Attribute("OtherField").Value;
                    string OtherFieldPID = dr.Attribute("OtherFieldPID").Value;
                    string CompareType = dr.Attribute("CompareType").Value;
                    // CompareValue must parse as a decimal. It is converted again for each staged
                    // row the query tests, so a bad value throws on the first matching row.
                    CompareValue = dr.Attribute("CompareValue").Value;
                    PrimaryField = dr.Attribute("PrimaryField").Value;
                    ErrMessage = dr.Attribute("ErrorMsg").Value;
                    SheetId = dr.Attribute("SheetID").Value;
                    // Any casing of "NA" with surrounding spaces selects the unconditional check.
                    if (OtherField.Trim().ToUpper() != "NA")
                    {
                        // Conditional rule: only rows whose OtherField exceeds CompareValue must
                        // have FieldName strictly above it. Example with CompareValue 0:
                        // OtherField 500 and a blank FieldName gives 0 ≤ 0, which is reported.
                        // OtherField 0 skips the check.
                        var objResult = (from row in StagRow
                                        where row.Attribute("PreLnkBaseId").Value == FieldPID
                                        where Convert.ToDecimal(!string.IsNullOrEmpty(row.Attribute(OtherField).Value) ? row.Attribute(OtherField).Value : "0") > Convert.ToDecimal(CompareValue) && Convert.ToDecimal(!string.IsNullOrEmpty(row.Attribute(FieldName).Value) ? row.Attribute(FieldName).Value : "0") <= Convert.ToDecimal(CompareValue)
                                        select new { PanNo = row.Attribute(PrimaryField).Value, ReportedValue = row.Attribute(FieldName).Value }).ToArray();
                        if (objResult.Count() > 0)
                        {
                            foreach (var row in objResult)
                            {
                                iErrCount = iErrCount + 1;
                                // Unlike the other validators, the Description here is built from
                                // the field names and CompareValue instead of the rule's ErrorMsg.
                                xmlRecordError.Root.Add(
                                     new XElement("Error",
                                     new XAttribute("ErrorNo", iErrCount.ToString()),
                                     new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                     new XAttribute("ColumnName", FieldName),
                                     new XAttribute("ReportedValue", row.ReportedValue),
                                     new XAttribute("ExpectedValue", "Greater Then:- " + CompareValue),
                                        new XAttribute("Description", "If " + OtherField + " Greater Than: " + CompareValue + " Then " + FieldName + " Should Be Greater Than: " + CompareValue + " Field:" + FieldName + "," + PrimaryField + ":" + row.PanNo)));
                            }
                        }
                    }
                    else
                    {
                        // Unconditional rule: FieldName must be strictly greater than
                        // CompareValue. Example with CompareValue 10: a value of 10 is reported,
                        // and a blank counts as 0 and is reported too.
                        var objResult = (from row in StagRow
                                        where row.Attribute("PreLnkBaseId").Value == FieldPID
                                        where Convert.ToDecimal(!string.IsNullOrEmpty(row.Attribute(FieldName).Value) ? row.Attribute(FieldName).Value : "0") <= Convert.ToDecimal(CompareValue)
                                        select new { PanNo = row.Attribute(PrimaryField).Value, ReportedValue = row.Attribute(FieldName).Value }).ToArray();
                        if (objResult.Count() > 0)
                        {
                            foreach (var row in objResult)
                            {
                                iErrCount = iErrCount + 1;
                                // Same error shape as the conditional branch, but the Description
                                // omits the OtherField condition.
                                xmlRecordError.Root.Add(
                                     new XElement("Error",
                                     new XAttribute("ErrorNo", iErrCount.ToString()),
                                     new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                     new XAttribute("ColumnName", FieldName),
                                     new XAttribute("ReportedValue", row.ReportedValue),
                                     new XAttribute("ExpectedValue", "Greater Then:- " + CompareValue),
                                        new XAttribute("Description", FieldName + " Should Be Greater Than: " + CompareValue + " Field:" + FieldName + "," + PrimaryField + ":" + row.PanNo)));
                            }
                        }
                    }
                }
            }
            catch (Exception eLoad)
            {
                // FieldName and SheetId still hold the last rule read, so a failure in the config
                // query itself, before any rule is read, reports the empty initial values.
                throw new SystemException("Sheet:-" + GetSheetName(SheetId) + "|" + FieldName + "|" + eLoad.ToString(), eLoad);
            }

        }
    }
    #endregion
}
