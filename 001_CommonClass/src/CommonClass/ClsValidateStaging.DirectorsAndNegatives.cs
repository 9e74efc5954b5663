/*
 * Checks staging rows against validation config rows picked by ValType and FormId, and records
 * each failure as an Error element under the root of the shared error document. A config row names
 * the staging attributes to read, and PreLnkBaseId on a staging row ties it to a rule's FieldPID
 * or OtherFieldPID. Both methods take the documents and the running error count by ref. They raise
 * the count once per failure and write it as ErrorNo, so methods called one after another number
 * their errors in one sequence. A failure is logged and rethrown, and errors already added stay in
 * place.
 */
using Serilog;
using System;
using System.Linq;
using System.Xml.Linq;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Runs the ValType 35 and ValType 31 rules for FormId against the staging rows. Each
        /// failure is appended as an Error element under xmlRecordError's root, and iErrCount moves
        /// on by one per failure.
        /// </summary>
        public void FnValidateSec4ForDirectors(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            try
            {
                string strSheetId = "";
                string fieldName = "", fieldPID = "", otherFieldPID = "", otherFieldName = "", primaryField = "", depField = "";

                // Attribute(...).Value throws NullReferenceException when a config row lacks one
                // of these attributes. That is caught below, logged and rethrown.
                var ValRows = ObjXDocValConfig.Descendants("Row").Where(q => q.Attribute("ValType").Value == "35" && q.Attribute("FormId").Value == FormId.ToString());
                // StagRows is a lazy query over the staging document, so each use below walks
                // every staging Row again, including rows that belong to unrelated sheets.
                var StagRows = ObjXDocStagging.Descendants("Row");
                // First pass, for each ValType 35 rule: a value in the OtherFieldName column of
                // rows linked to OtherFieldPID must also appear in the FieldName column of rows
                // linked to FieldPID. For example, if the FieldPID rows hold A and B and the
                // OtherFieldPID rows hold A, C and an empty cell, only C is reported.
                foreach (var row in ValRows)
                {
                    // All seven attributes must be present on every ValType 35 row. Reading .Value
                    // on an absent one throws and ends the whole method, including the later
                    // passes.
                    strSheetId = row.Attribute("SheetID").Value;
                    fieldName = row.Attribute("FieldName").Value;
                    fieldPID = row.Attribute("FieldPID").Value;
                    otherFieldPID = row.Attribute("OtherFieldPID").Value;
                    otherFieldName = row.Attribute("OtherFieldName").Value;
                    primaryField = row.Attribute("PrimaryField").Value;
                    depField = row.Attribute("DepField").Value;

                    // This list is built once per rule so the Contains test below does not requery
                    // the staging rows. Each lookup is still a linear scan.
                    var lstPan = StagRows.Where(q => q.Attribute("PreLnkBaseId").Value == fieldPID).Select(s => s.Attribute(fieldName).Value).ToList();
                    // Rows whose linked value is empty are skipped, so a blank cell is never
                    // reported as missing.
                    var arrPanInDir = (from x in StagRows
                                       where x.Attribute("PreLnkBaseId").Value == otherFieldPID &&
                        !lstPan.Contains(x.Attribute(otherFieldName).Value) && x.Attribute(otherFieldName).Value != ""
                                       select new
                                       {
                                           // PanNo comes from the PrimaryField of the linked
                                           // OtherFieldPID row, so the message points at the row
                                           // that holds the unmatched value.
                                           PanNo = x.Attribute(primaryField).Value,
                                           ReportedValue = x.Attribute(otherFieldName).Value
                                       }).ToArray();

                    if (arrPanInDir.Count() > 0)
                    {
                        foreach (var item in arrPanInDir)
                        {
                            // The count is raised before use, so ErrorNo runs on from the caller's
                            // count. With iErrCount = 4 on entry, the first entry here is 5.
                            iErrCount++;
                            // ColumnName names FieldName, the column that lacks the value, while
                            // ReportedValue holds the value found under OtherFieldName. Sheet is
                            // the SheetDetail name for the rule's SheetID, so SheetID must parse
                            // as an int.
                            xmlRecordError.Root.Add(new XElement("Error",
                                                   new XAttribute("ErrorNo", iErrCount.ToString()),
                                                    new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheetId))),
                                                   new XAttribute("ColumnName", fieldName),
                                                   new XAttribute("ReportedValue", item.ReportedValue),
                                                   new XAttribute("ExpectedValue", ""),
                                                   new XAttribute("Description", fieldName + " Is Missing For The " + otherFieldName + "," + primaryField + ":" + item.PanNo)
                                                   ));
                        }
                    }
                }

                // Second pass over the same rules, with the roles swapped: a FieldName value on
                // rows linked to FieldPID must also appear under OtherFieldName on rows linked to
                // OtherFieldPID. ValRows is lazy, so the config document is queried again here.
                foreach (var row in ValRows)
                {
                    strSheetId = row.Attribute("SheetID").Value;
                    fieldName = row.Attribute("FieldName").Value;
                    fieldPID = row.Attribute("FieldPID").Value;
                    otherFieldPID = row.Attribute("OtherFieldPID").Value;
                    otherFieldName = row.Attribute("OtherFieldName").Value;
                    primaryField = row.Attribute("PrimaryField").Value;
                    depField = row.Attribute("DepField").Value;
                    // The list is built from the OtherFieldPID rows this time. The comparison is
                    // exact, so a difference in case or a trailing space makes two values differ.
                    var lstPan = StagRows.Where(q => q.Attribute("PreLnkBaseId").Value == otherFieldPID).Select(s => s.Attribute(otherFieldName).Value).ToList();
                    var arrPanInDir = (from x in StagRows
                                       where x.Attribute("PreLnkBaseId").Value == fieldPID
                                      && !lstPan.Contains(x.Attribute(fieldName).Value) && x.Attribute(fieldName).Value != ""
                                       select new
                                       {
                                           PanNo = x.Attribute(primaryField).Value,
                                           ReportedValue = x.Attribute(fieldName).Value
                                       }).ToArray();

                    if (arrPanInDir.Count() > 0)
                    {
                        foreach (var item in arrPanInDir)
                        {
                            iErrCount++;
                            // Here ColumnName and ReportedValue both refer to FieldName, because
                            // the unmatched value sits in that column.
                            xmlRecordError.Root.Add(new XElement("Error",
                                                   new XAttribute("ErrorNo", iErrCount.ToString()),
                                                    new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheetId))),
                                                   new XAttribute("ColumnName", fieldName),
                                                   new XAttribute("ReportedValue", item.ReportedValue),
                                                   new XAttribute("ExpectedValue", ""),
                                                   new XAttribute("Description", fieldName + "Is Missing For The " + otherFieldName + " , " + primaryField + ":-" + item.PanNo)
                                                   ));
                        }
                    }
                    // Each ValType 35 rule checks its own linked sheet for duplicates, and its sheet
                    // name goes on every entry.
                    var ObjPanInDirSrNo = StagRows.Where(q => q.Attribute("PreLnkBaseId").Value == otherFieldPID).ToList().Select(q => q.Attribute(otherFieldName).Value + "-" + q.Attribute(depField).Value).Select(s => s).GroupBy(s => s).SelectMany(grp => grp.Skip(1)).ToList();
                    // GroupBy followed by Skip(1) keeps every occurrence of a key after its first,
                    // so a key seen three times gives two errors and a key seen once gives none.
                    // The key joins the OtherFieldName and DepField values with '-', so A and 1
                    // give "A-1". Empty cells are not skipped, so two rows that are blank in both
                    // columns share the key "-" and are reported.
                    if (ObjPanInDirSrNo.Count() > 0)
                    {
                        foreach (var item in ObjPanInDirSrNo)
                        {
                            iErrCount++;
                            // Split('-') rebuilds the two key parts for the message. With the key
                            // "A-1" the description ends "Pan:-A-" followed by the configured
                            // DepField attribute name, "-1".
                            xmlRecordError.Root.Add(new XElement("Error",
                                new XAttribute("ErrorNo", iErrCount.ToString()),
                                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheetId))),
                                                      new XAttribute("ColumnName", otherFieldName),
                                                      new XAttribute("ReportedValue", item),
                                                      new XAttribute("ExpectedValue", ""),
                                                      new XAttribute("Description", "Combination of " + otherFieldName + "," + depField + " should be Unique,Pan:-" + item.Split('-')[0] + "-" + depField + "-" + item.Split('-')[1])
                                                      ));
                        }
                    }
                }

                // Third pass: each ValType 31 rule names two staging columns that must be filled
                // together. ValRows is reassigned here, so the loop below reads the new rule set.
                ValRows = ObjXDocValConfig.Descendants("Row").Where(q => q.Attribute("ValType").Value == "31" && q.Attribute("FormId").Value == FormId.ToString());
                StagRows = ObjXDocStagging.Descendants("Row");

                foreach (var row in ValRows)
                {
                    // formId is read from the rule row and always equals FormId as text, because
                    // the query above filters on it. It selects the special cases below.
                    string formId = row.Attribute("FormId").Value;
                    strSheetId = row.Attribute("SheetID").Value;
                    fieldName = row.Attribute("FieldName").Value;
                    fieldPID = row.Attribute("FieldPID").Value;
                    primaryField = row.Attribute("PrimaryField").Value;
                    string[] Field = { "" };
                    // The rule's FieldName must hold at least two names joined by '|'. With no '|'
                    // the Field[1] lookups throw IndexOutOfRangeException. Names after the second
                    // are ignored.
                    Field = fieldName.Split('|');
                    // Each branch below replaces this empty array with its own result.
                    ErrorItem[] arrPan = { };
                    // For these two forms a "0" amount with no date is allowed. A="0", B=""
                    // passes, A="5", B="" fails, A="", B="2020" fails, and both empty passes.
                    if ((fieldName == "Amounttechnicallyprudentially|DateWhenPrudentiallyTechnicallyWrittenOff") && (formId == "2039" || formId == "2098"))
                    {
                        arrPan = (from x in StagRows
                                  where
                                  x.Attribute("PreLnkBaseId").Value == fieldPID &&
                                  ((x.Attribute(Field[0]).Value == "" &&
                                  x.Attribute(Field[1]).Value != "" ||
                                  x.Attribute(Field[0]).Value != "0" &&
                                  x.Attribute(Field[1]).Value == "") &&
                                  (x.Attribute(Field[0]).Value != "" ||
                                  x.Attribute(Field[1]).Value != ""))
                                  select new ErrorItem()
                                  {
                                      // ReportedValue is always Field[0]'s value, so it is empty
                                      // for a row where only the second field is filled.
                                      PanNo = x.Attribute(primaryField).Value,
                                      ReportedValue = x.Attribute(Field[0]).Value
                                  }).ToArray();
                    }
                    else if (fieldName == "AmounttechnicallyprudentiallyWrittenOff|DateWhenPrudentiallyTechnicallyWrittenOff" && (formId == "2039" || formId == "2098"))
                    {
                        // The condition is grouped differently from the branch above but gives the
                        // same outcomes. A row with Field[0] empty and Field[1] filled already has
                        // a filled field, so it meets the last test anyway. A="0" with B empty
                        // passes, and A="5" with B empty fails.
                        arrPan = (from x in StagRows
                                  where
                                  x.Attribute("PreLnkBaseId").Value == fieldPID &&
                                  (x.Attribute(Field[0]).Value == "" &&
                                  x.Attribute(Field[1]).Value != "" ||
                                  x.Attribute(Field[0]).Value != "0" &&
                                  x.Attribute(Field[1]).Value == "" &&
                                  (x.Attribute(Field[0]).Value != "" ||
                                  x.Attribute(Field[1]).Value != ""))
                                  select new ErrorItem()
                                  {
                                      PanNo = x.Attribute(primaryField).Value,
                                      ReportedValue = x.Attribute(Field[0]).Value
                                  }).ToArray();
                    }
                    else
                    {
                        // Any other pair must be both filled or both empty. Exactly one filled is
                        // an error, and "0" counts as filled.
                        arrPan = (from x in StagRows
                                  where
                                  x.Attribute("PreLnkBaseId").Value == fieldPID &&
                                  ((x.Attribute(Field[0]).Value == "" &&
                                  x.Attribute(Field[1]).Value != "") ||
                                  (x.Attribute(Field[0]).Value != "" &&
                                  x.Attribute(Field[1]).Value == ""))
                                  select new ErrorItem()
                                  {
                                      PanNo = x.Attribute(primaryField).Value,
                                      ReportedValue = x.Attribute(Field[0]).Value
                                  }).ToArray();
                    }
                    if (arrPan.Count() > 0)
                    {
                        foreach (var item in arrPan)
                        {
                            iErrCount++;
                            // Description names both fields and the row's PrimaryField value.
                            // ColumnName keeps the raw '|' joined FieldName.
                            xmlRecordError.Root.Add(new XElement("Error",
                                                  new XAttribute("ErrorNo", iErrCount.ToString()),
                                                  new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheetId))),
                                                  new XAttribute("ColumnName", fieldName),
                                                  new XAttribute("ReportedValue", item.ReportedValue),
                                                  new XAttribute("ExpectedValue", ""),
                                                  new XAttribute("Description", Field[0] + " And " + Field[1] + " Are Interdependent. , " + primaryField + ":-" + item.PanNo)
                                                  ));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Error elements already added stay in xmlRecordError when a later rule throws, so
                // the caller gets a partial list along with the exception.
                logger.Error(ex, "Error in  clsvalidateStaging/FnValidateSec4ForDirectors method");
                throw ex;
            }
        }

        /// <summary>
        /// Reports every non-empty, negative value in the '|' separated fields of each ValType 30
        /// rule for FormId. There is one error per field and row.
        /// </summary>
        public void FnCheckNegative(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string fieldPID = "";
            string primaryField = "";
            string isTotal = "";
            string[] Field = { "" };
            // Both queries are lazy. Although they are built outside the try block, a config row
            // that lacks ValType or FormId throws during the foreach inside it, and the catch logs
            // it.
            var ValRows = ObjXDocValConfig.Descendants("Row").Where(q => q.Attribute("ValType").Value == "30" && q.Attribute("FormId").Value == FormId.ToString());
            var StagRows = ObjXDocStagging.Descendants("Row");
            try
            {
                // Each ValType 30 rule row must carry FieldName, FieldPID, SheetID and IsTotal.
                // PrimaryField is read only when IsTotal is "0".
                foreach (var row in ValRows)
                {
                    string fieldName = row.Attribute("FieldName").Value;
                    fieldPID = row.Attribute("FieldPID").Value;
                    string strSheetId = row.Attribute("SheetID").Value;
                    isTotal = row.Attribute("IsTotal").Value;
                   
                     // A FieldName with no '|' gives a one-element array, so a rule can check a
                     // single column.
                     Field = fieldName.Split('|');
                    if (isTotal == "0")
                    {
                         primaryField = row.Attribute("PrimaryField").Value;
                    }
                    foreach (var item in Field)
                    {
                        // With IsTotal "0" the configured PrimaryField identifies the row.
                        // Otherwise the field's own value is shown as the identifier, so the
                        // message reads, for example, "Amt:-5".
                        if (isTotal == "0")
                        {
                             primaryField = row.Attribute("PrimaryField").Value;
                        }
                        else
                        {
                             primaryField = item;
                        }
                        // A staging row that lacks the item attribute throws
                        // NullReferenceException here, even when its PreLnkBaseId does not match.
                        // The whole condition is evaluated per row only after the first test
                        // passes, so only matching rows need the attribute.
                        var arrPan = (from x in StagRows
                                      where x.Attribute("PreLnkBaseId").Value == fieldPID &&
                                      x.Attribute(item).Value.ToString() != "" && Convert.ToDecimal(x.Attribute(item).Value) < 0
                                      select new
                                      {
                                          PanNo = x.Attribute(primaryField).Value,
                                          ReportedValue = x.Attribute(item).Value
                                      }).ToArray();
                        // A row is in this array only if Convert.ToDecimal, using the current
                        // culture, parsed its value to below zero. "-5" is reported, and "0" and
                        // "12.5" are not. Text such as "abc" throws FormatException, which the
                        // catch logs and rethrows.
                        if (arrPan.Count() > 0)
                        {
                            foreach (var itm in arrPan)
                            {
                                iErrCount++;
                                // Each negative cell gives its own error, so a row that is
                                // negative in two configured fields adds two errors with
                                // consecutive ErrorNo values.
                                xmlRecordError.Root.Add(new XElement("Error",
                                                           new XAttribute("ErrorNo", iErrCount.ToString()),
                                                          new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheetId))),
                                                          new XAttribute("ColumnName", item),
                                                          new XAttribute("ReportedValue", itm.ReportedValue),
                                                          new XAttribute("ExpectedValue", ""),
                                                          new XAttribute("Description", item + " Should Be 0 or Greater Than 0., " + primaryField + ":" + itm.PanNo)
                                                          ));
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error in  clsvalidateStaging/FnCheckNegative method");
                throw ex;
            }
        }
    }
}
