/*
 * Runs three checks over the rows of a staging XML document, driven by rule rows in a
 * validation-config document. Each check picks the rules that match its ValType code ("18" for
 * length and sign, "17" for comparing two fields, "19" for dates) and the given FormId. Each rule
 * names a field, the PreLnkBaseId value of the staging rows it covers (FieldPID), a PrimaryField
 * used to identify a failing row, and a SheetID. Every violation is added as an Error element
 * under the root of xmlRecordError and numbered from the shared iErrCount, which is passed by ref
 * so numbering continues across calls. Any exception is rethrown as a SystemException that names
 * the sheet and field in use at the time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Data.OleDb;
using System.Collections;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Checks numbers against the digit pattern in a rule's CompareLength. If the pattern has a
        /// dot, it sets the widest integer part and the most decimal places, and values must also
        /// be non-negative. If it has no dot, it sets the exact length a value must have.
        /// </summary>
        public void FnLengthForCrilc(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string sComapreValue = "";
            string FieldPID = "";
            string PrimaryField = "";
            string SheetID = "";
            string[] sLength = new string[1] { "" };
            int DecimalLegth = 0;
            int ValLegth = 0;


            // The LINQ query is deferred, so it only runs when the foreach inside the try
            // enumerates it. A config row that lacks ValType or FormId therefore throws inside the
            // try and is wrapped by the catch.
            IEnumerable<XElement> AllneRow = from p in ObjXDocValConfig.Descendants("Row")
                                             where p.Attribute("ValType").Value == "18" && p.Attribute("FormId").Value == FormId.ToString()
                                             select p;
            IEnumerable<XElement> stagingRows = ObjXDocStagging.Descendants("Row");


            try
            {
                foreach (var a in AllneRow)
                {

                    FieldName = a.Attribute("FieldName").Value;
                    sComapreValue = a.Attribute("CompareLength").Value;
                    FieldPID = a.Attribute("FieldPID").Value;
                    PrimaryField = a.Attribute("PrimaryField").Value.ToString();
                    SheetID = a.Attribute("SheetID").Value.ToString();
                    // Only the text length of each part of the pattern matters, not its numeric
                    // value. For example, "12345.67" gives ValLegth 5 and DecimalLegth 2.
                    sLength = sComapreValue.Split(Convert.ToChar("."));

                    if (sComapreValue.Contains("."))
                    {
                        DecimalLegth = sLength[1].Length;
                        ValLegth = sLength[0].Length;

                        // Worked with pattern "12345.67": "123456.1" fails (integer part is 6
                        // characters), "12.345" fails (3 decimals), "-12.5" fails (negative), and
                        // a blank value passes (no dot, length 0, read as 0). A minus sign counts
                        // toward the integer length. A non-numeric value that passes the length
                        // tests makes Convert.ToDecimal throw. Because the PreLnkBaseId test comes
                        // first and && short-circuits, FieldName is only read on rows of this
                        // rule.
                        var ErrorDetails = from stagingRow in stagingRows
                                           where stagingRow.Attribute("PreLnkBaseId").Value == FieldPID && (stagingRow.Attribute(FieldName).Value.ToString().Contains(".") == true && ((stagingRow.Attribute(FieldName).Value.ToString().Split('.')[1].Length > DecimalLegth) || (stagingRow.Attribute(FieldName).Value.ToString().Split('.')[0].Length > ValLegth) || (Convert.ToDecimal(!string.IsNullOrEmpty(stagingRow.Attribute(FieldName).Value) ? stagingRow.Attribute(FieldName).Value : "0") < 0)) || (stagingRow.Attribute(FieldName).Value.ToString().Contains(".") == false && (stagingRow.Attribute(FieldName).Value.ToString().Length > ValLegth || Convert.ToDecimal(!string.IsNullOrEmpty(stagingRow.Attribute(FieldName).Value) ? stagingRow.Attribute(FieldName).Value : "0") < 0)))
                                           select new
                                           {
                                               PanNo = stagingRow.Attribute(PrimaryField).Value,
                                               ReportedValue = stagingRow.Attribute(FieldName).Value
                                           };


                        // Count() runs the query once and the foreach runs it again. Both passes
                        // read the same staging rows, so they yield the same matches.
                        if (ErrorDetails.Count() > 0)
                        {
                            foreach (var item in ErrorDetails)
                            {
                                iErrCount = iErrCount + 1;
                                // Enum.GetName gives null when SheetID is not a SheetDetail
                                // member, and XAttribute then throws on the null value, which
                                // reaches the catch. ExpectedValue is left blank and the rule is
                                // given only in Description.
                                XElement xElement = new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()), new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))), new XAttribute("ColumnName", FieldName), new XAttribute("ReportedValue", item.ReportedValue.ToString()), new XAttribute("ExpectedValue", ""), new XAttribute("Description", FieldName + " Value should be non-negative and of size (" + sComapreValue + ")," + PrimaryField + ":" + item.PanNo.ToString()));
                                xmlRecordError.Root.Add(xElement);
                            }
                        }




                    }
                    else
                    {
                        // Here the whole pattern's text length is the exact length required. For
                        // example, "12345" requires five characters.
                        ValLegth = sComapreValue.Length;

                        // With ValLegth 5, "1234" and "123456" fail and "12.34" fails for its dot.
                        // A blank value fails because 0 is not 5. No sign test is made, so
                        // "-1234", which has five characters, passes.
                        var ErrorDetails = from stagingRow in stagingRows
                                           where stagingRow.Attribute("PreLnkBaseId").Value == FieldPID && (stagingRow.Attribute(FieldName).Value.ToString().Contains(".") == true || stagingRow.Attribute(FieldName).Value.ToString().Split('.')[0].Length != ValLegth)
                                           select new
                                           {
                                               PanNo = stagingRow.Attribute(PrimaryField).Value,
                                               ReportedValue = stagingRow.Attribute(FieldName).Value
                                           };


                        if (ErrorDetails.Count() > 0)
                        {
                            foreach (var item in ErrorDetails)
                            {
                                iErrCount = iErrCount + 1;
                                XElement xElement = new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()), new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))), new XAttribute("ColumnName", FieldName), new XAttribute("ReportedValue", item.ReportedValue.ToString()), new XAttribute("ExpectedValue", ""), new XAttribute("Description", FieldName + " Value should be non-negative and of size (" + sComapreValue + ")," + PrimaryField + ":" + item.PanNo.ToString()));
                                xmlRecordError.Root.Add(xElement);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // SheetID and FieldName still hold the values of the rule being processed, or of
                // the last rule read, so the message points to where the check stopped. The
                // original exception is kept as the inner exception.
                throw new System.SystemException("Sheet:-" + GetSheetName(SheetID) + "|" + FieldName + "|" + ex.ToString(), ex);
            }




        }

        /// <summary>
        /// Reports rows where FieldName is numerically greater than OtherFieldName. For one named
        /// field, it also applies a rule that ties that field to the
        /// NPADueToForeignCountryRegulation flag.
        /// </summary>
        public void FnCompareTwoFieldsForCrilc(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string OtherFieldName = "";
            string FieldPID = "";
            string PrimaryField = "";
            string SheetID = "";



            // ValType "17" selects the comparison rules. The query is deferred like the one in
            // FnLengthForCrilc.
            IEnumerable<XElement> AllneRow = from p in ObjXDocValConfig.Descendants("Row")
                                             where p.Attribute("ValType").Value == "17" && p.Attribute("FormId").Value == FormId.ToString()
                                             select p;
            IEnumerable<XElement> stagingRows = ObjXDocStagging.Descendants("Row");


            try
            {
                foreach (var a in AllneRow)
                {

                    FieldName = a.Attribute("FieldName").Value;
                    OtherFieldName = a.Attribute("OtherFieldName").Value;
                    FieldPID = a.Attribute("FieldPID").Value;
                    PrimaryField = a.Attribute("PrimaryField").Value;
                    SheetID = a.Attribute("SheetID").Value;
                    // Blanks on either side count as 0. FieldName "150" against "100" is reported,
                    // and a blank FieldName against "100" is not, since 0 > 100 is false. Equal
                    // values pass. Non-numeric text makes Convert.ToDecimal throw into the catch.
                    var ErrorDetails = from stagingRow in stagingRows
                                       where stagingRow.Attribute("PreLnkBaseId").Value == FieldPID && (Convert.ToDecimal(!string.IsNullOrEmpty(stagingRow.Attribute(FieldName).Value) ? stagingRow.Attribute(FieldName).Value : "0") > Convert.ToDecimal(!string.IsNullOrEmpty(stagingRow.Attribute(OtherFieldName).Value) ? stagingRow.Attribute(OtherFieldName).Value : "0"))
                                       select new
                                       {
                                           PanNo = stagingRow.Attribute(PrimaryField).Value,
                                           ReportedValue = stagingRow.Attribute(FieldName).Value
                                       };


                    if (ErrorDetails.Count() > 0)
                    {
                        foreach (var item in ErrorDetails)
                        {
                            iErrCount = iErrCount + 1;
                            // Unlike the length check, ExpectedValue names the other field, so the
                            // report shows which bound was exceeded.
                            XElement xElement = new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()), new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))), new XAttribute("ColumnName", FieldName), new XAttribute("ReportedValue", item.ReportedValue.ToString()), new XAttribute("ExpectedValue", "Less Than or equal to :-" + OtherFieldName), new XAttribute("Description", FieldName + " Should be less than or equal to " + OtherFieldName + " :- " + PrimaryField + ":" + item.PanNo.ToString()));
                            xmlRecordError.Root.Add(xElement);
                        }
                    }

                    // This pass is independent of the comparison above. A row can be reported by
                    // both checks for the same rule.
                    var ErrorValue = from stagingRow in stagingRows
                                     where (stagingRow.Attribute("PreLnkBaseId").Value == FieldPID)
                                     select stagingRow;
                    // The extra check runs once for each rule whose FieldName matches. Two such
                    // rules for the same form would report the same rows twice.
                    if (FieldName == "OfTEExposurethroughOverseasBranchesofIndianBanks")
                    {
                        foreach (var itm in ErrorValue)
                        {
                            // A blank in this field counts as 0, as it does in the comparison above.
                            float value = float.Parse(!string.IsNullOrEmpty(itm.Attribute(FieldName).Value) ? itm.Attribute(FieldName).Value : "0");
                            // The flag must be exactly "true". "True" or "1" does not trigger the
                            // check. A missing flag attribute throws and is wrapped by the catch.
                            if (itm.Attribute("NPADueToForeignCountryRegulation").Value == "true" && value == 0)
                            {

                                string ref1 = itm.Attribute(PrimaryField).Value;
                                iErrCount = iErrCount + 1;

                                // ReportedValue is the parsed float, not the raw text, so a blank
                                // field is reported as 0.
                                XElement xElement = new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()), new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))), new XAttribute("ColumnName", FieldName), new XAttribute("ReportedValue", value), new XAttribute("ExpectedValue", ""), new XAttribute("Description", "NPA due to foreign country regulations” is true then “Of TE, Exposure through Overseas' Branches of Indian Banks” cannot be 0.00 " + PrimaryField + ":" + ref1));
                                xmlRecordError.Root.Add(xElement);

                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                throw new System.SystemException("Sheet:-" + GetSheetName(SheetID) + "|" + FieldName + "|" + ex.ToString(), ex);
            }



        }

        /// <summary>
        /// Checks that non-blank date fields use the yyyy-mm-dd shape. A value is reported by the
        /// first pass if it contains a dash, and by the second pass if it does not, so each bad
        /// value is reported at most once. Blank or whitespace-only values pass both passes.
        /// </summary>
        public void FnDateFormatForCrilc(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "";
            string FieldPID = "";
            string PrimaryField = "";
            string SheetID = "";


            // ValType "19" selects the date rules for this form.
            IEnumerable<XElement> AllneRow = from p in ObjXDocValConfig.Descendants("Row")
                                             where p.Attribute("ValType").Value == "19" && p.Attribute("FormId").Value == FormId.ToString()
                                             select p;
            IEnumerable<XElement> stagingRows = ObjXDocStagging.Descendants("Row");


            try
            {
                foreach (var a in AllneRow)
                {

                    FieldName = a.Attribute("FieldName").Value;
                    FieldPID = a.Attribute("FieldPID").Value;
                    PrimaryField = a.Attribute("PrimaryField").Value;
                    SheetID = a.Attribute("SheetID").Value;
                    // Values containing "-" must be real dates of the form yyyy-mm-dd, with segment
                    // lengths 4, 2 and 2. "2023-1-05" fails on the month, and a value with a single
                    // dash, such as "2023-01", or an impossible date such as "2023-02-30" is reported
                    // before its segments are read.
                    var ErrorDetails = from stagingRow in stagingRows
                                       where (stagingRow.Attribute("PreLnkBaseId").Value == FieldPID && stagingRow.Attribute(FieldName).Value.ToString().Trim() != "" && (stagingRow.Attribute(FieldName).Value.ToString().Contains("-") == true && (!IsDate(stagingRow.Attribute(FieldName).Value.ToString()) || stagingRow.Attribute(FieldName).Value.ToString().Split('-')[0].Length > 4 || stagingRow.Attribute(FieldName).Value.ToString().Split('-')[0].Length < 4 || stagingRow.Attribute(FieldName).Value.ToString().Split('-')[1].Length > 2 || stagingRow.Attribute(FieldName).Value.ToString().Split('-')[1].Length < 2 || stagingRow.Attribute(FieldName).Value.ToString().Split('-')[2].Length > 2 || stagingRow.Attribute(FieldName).Value.ToString().Split('-')[2].Length < 2)))
                                       select new
                                       {
                                           PanNo = stagingRow.Attribute(PrimaryField).Value,
                                           ReportedValue = stagingRow.Attribute(FieldName).Value
                                       };


                    // Trim is used only for the blank test. The segments are measured on the
                    // untrimmed text, so " 2023-01-05" has a 5-character first segment and is
                    // reported whether or not IsDate accepts it.
                    if (ErrorDetails.Count() > 0)
                    {
                        foreach (var item in ErrorDetails)
                        {
                            iErrCount = iErrCount + 1;
                            XElement xElement = new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()), new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))), new XAttribute("ColumnName", FieldName), new XAttribute("ReportedValue", item.ReportedValue.ToString()), new XAttribute("ExpectedValue", ""), new XAttribute("Description", FieldName + " Should be in the format (yyyy-mm-dd)," + PrimaryField + ":" + item.PanNo.ToString()));
                            xmlRecordError.Root.Add(xElement);
                        }
                    }


                    // Any non-blank value without a dash fails, whatever it holds. For example,
                    // "20230105" and "05/01/2023" are both reported.
                    var ErrorDetailsOther = from stagingRow in stagingRows
                                            where (stagingRow.Attribute("PreLnkBaseId").Value == FieldPID && stagingRow.Attribute(FieldName).Value.ToString().Trim() != "" && stagingRow.Attribute(FieldName).Value.ToString().Contains("-") == false)
                                            select new
                                            {
                                                PanNo = stagingRow.Attribute(PrimaryField).Value,
                                                ReportedValue = stagingRow.Attribute(FieldName).Value
                                            };


                    if (ErrorDetailsOther.Count() > 0)
                    {
                        foreach (var item in ErrorDetailsOther)
                        {
                            iErrCount = iErrCount + 1;
                            // Both passes use the same description, so the report does not say
                            // which test a value failed.
                            XElement xElement = new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()), new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))), new XAttribute("ColumnName", FieldName), new XAttribute("ReportedValue", item.ReportedValue.ToString()), new XAttribute("ExpectedValue", ""), new XAttribute("Description", FieldName + " Should be in the format (yyyy-mm-dd)," + PrimaryField + ":" + item.PanNo.ToString()));
                            xmlRecordError.Root.Add(xElement);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The same wrapping as in the other two checks, naming the sheet and the field
                // being checked.
                throw new System.SystemException("Sheet:-" + GetSheetName(SheetID) + "|" + FieldName + "|" + ex.ToString(), ex);
            }

        }
    }
}
