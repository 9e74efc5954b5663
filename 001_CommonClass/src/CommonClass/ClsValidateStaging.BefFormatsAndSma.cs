/*
 * Checks staged spreadsheet rows against rules held in a configuration XDocument, and adds an
 * Error element to the shared error document for each row that fails. Each method picks the config
 * Rows of one ValType for the given FormId and reads column names and limits from each. It then
 * tests only the staged Rows whose PreLnkBaseId equals that config row's FieldPID. The checks
 * cover dates in yyyy-mm-dd form that must not be in the future, a fixed text length, and a column
 * that must be blank or filled depending on another column. iErrCount is passed by reference, so
 * ErrorNo keeps counting across every method the caller runs against the same error document.
 */
using ICSharpCode.SharpZipLib.Zip;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security.Cryptography;
using Serilog;
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Linq;
using System.Xml.Linq;
using System.Data;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using System.Diagnostics.Eventing.Reader;


namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        #region Validations In Excel File

        //This Function Check Date Format
        public void FnDateFormatForBEF(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            // Declared before the try with empty defaults so the catch can always build its
            // message; if the failure comes before the first config row is read, the sheet and
            // field parts of that message are empty.
            string FieldName = "", FieldPID = "", PrimaryField = "", SheetID = "";

            // This query is deferred. It runs when the foreach below enumerates it, inside the
            // try, so a config Row with no ValType or FormId attribute fails through the catch and
            // not here. ValType "19" selects the date rules.
            var results = ObjXDocValConfig.Descendants("Row").Where(q => q.Attribute("ValType").Value == "19" && q.Attribute("FormId").Value == FormId.ToString());

            // Holds every staged Row of every sheet; each rule narrows it to its own rows by
            // PreLnkBaseId.
            var StaggingExcelData = ObjXDocStagging.Descendants("Row");

            try
            {
                // Each config row names one date column. Its three queries report each nonblank
                // value at most once, because their conditions do not overlap: a value either has
                // no hyphen, or has a hyphen but fails the date or 4-2-2 test, or passes both and
                // may lie in the future. Blank or all-space cells are never reported here.
                foreach (var vrow in results)
                {
                    FieldName = vrow.Attribute("FieldName").Value;
                    FieldPID = vrow.Attribute("FieldPID").Value;
                    PrimaryField = vrow.Attribute("PrimaryField").Value;
                    SheetID = vrow.Attribute("SheetID").Value;

                    // The date test and the Split length test come first so the [1] and [2] indexes
                    // are only read when there are exactly three parts. For example, "2023-1-05" has
                    // three parts but a middle part of length 1, so it is reported, and so is an
                    // impossible date such as "2023-02-30".
                    var ErrList = (from x in StaggingExcelData.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                                   where x.Attribute(FieldName).Value.ToString().Trim() != ""
                                   && x.Attribute(FieldName).Value.Contains('-')
                                   && (!IsDate(x.Attribute(FieldName).Value.ToString()) || x.Attribute(FieldName).Value.ToString().Split('-').Length != 3 ||
                                   x.Attribute(FieldName).Value.ToString().Split('-')[0].Length > 4 || x.Attribute(FieldName).Value.ToString().Split('-')[0].Length < 4 ||
                                   x.Attribute(FieldName).Value.ToString().Split('-')[1].Length > 2 || x.Attribute(FieldName).Value.ToString().Split('-')[1].Length < 2 ||
                                   x.Attribute(FieldName).Value.ToString().Split('-')[2].Length > 2 || x.Attribute(FieldName).Value.ToString().Split('-')[2].Length < 2)
                                   select new
                                   {
                                       // PanNo holds the value of whatever column PrimaryField
                                       // names and only labels the row in the message. The blank
                                       // test trims but the shape tests do not, so " 2023-01-05"
                                       // is reported: its first part " 2023" has five characters.
                                       PanNo = x.Attribute(PrimaryField).Value,
                                       ReportedValue = x.Attribute(FieldName).Value
                                   }).ToArray();

                    if (ErrList.Count() > 0)
                    {
                        foreach (var item in ErrList)
                        {
                            // Numbering continues from the caller's count. Within one config row,
                            // shape errors are numbered first, then values without a hyphen, then
                            // future dates, so ErrorNo does not follow staged row order.
                            iErrCount = iErrCount + 1;
                            // SheetID must convert to an int that SheetDetail defines. Otherwise
                            // Enum.GetName returns null, the XAttribute constructor throws
                            // ArgumentNullException when the first error is written, and the catch
                            // wraps it. ExpectedValue stays empty; the expected form is given only
                            // in Description.
                            xmlRecordError.Root.Add(new XElement("Error",
                                        new XAttribute("ErrorNo", iErrCount.ToString()),
                                        new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                        new XAttribute("ColumnName", FieldName),
                                        new XAttribute("ReportedValue", item.ReportedValue),
                                        new XAttribute("ExpectedValue", ""),
                                        new XAttribute("Description", FieldName + " Should be in the format (yyyy-mm-dd)," + PrimaryField + ":" + item.PanNo)));
                        }
                    }

                    // Catches values with no hyphen at all, such as "05/01/2023" or "20230105".
                    // The first query skips these because it requires a hyphen. They get the same
                    // format message.
                    var ErrList1 = (from x in StaggingExcelData.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                                    where (x.Attribute(FieldName).Value.ToString().Trim() != "") && !(x.Attribute(FieldName).Value.Contains('-'))
                                    select new
                                    {
                                        PanNo = x.Attribute(PrimaryField).Value,
                                        ReportedValue = x.Attribute(FieldName).Value
                                    }).ToArray();

                    if (ErrList1.Count() > 0)
                    {
                        foreach (var item in ErrList1)
                        {
                            iErrCount = iErrCount + 1;
                            xmlRecordError.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", iErrCount.ToString()),
                                    new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                    new XAttribute("ColumnName", FieldName),
                                    new XAttribute("ReportedValue", item.ReportedValue),
                                    new XAttribute("ExpectedValue", ""),
                                    new XAttribute("Description", FieldName + " Should be in the format (yyyy-mm-dd)," + PrimaryField + ":" + item.PanNo)));
                        }
                    }

                    // Only real dates that passed the 4-2-2 shape test reach Convert.ToDateTime. An
                    // impossible day or month is left to the format error above.
                    var ErrList2 = (from x in StaggingExcelData.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                                    where (x.Attribute(FieldName).Value.ToString().Trim() != "") &&
                                    x.Attribute(FieldName).Value.Contains('-') &&
                                    x.Attribute(FieldName).Value.ToString().Split('-').Length == 3 &&
                                    x.Attribute(FieldName).Value.ToString().Split('-')[0].Length == 4 &&
                                    x.Attribute(FieldName).Value.ToString().Split('-')[1].Length == 2 &&
                                    x.Attribute(FieldName).Value.ToString().Split('-')[2].Length == 2 &&
                                    IsDate(x.Attribute(FieldName).Value.ToString()) &&
                                    Convert.ToDateTime(x.Attribute(FieldName).Value) > DateTime.Now
                                    select new
                                    {
                                        // Convert.ToDateTime gives midnight of the stated day and
                                        // DateTime.Now includes the time of day. So a value equal
                                        // to today's date is not later and passes, while
                                        // tomorrow's date is reported.
                                        PanNo = x.Attribute(PrimaryField).Value,
                                        ReportedValue = x.Attribute(FieldName).Value
                                    }).ToArray();

                    if (ErrList2.Count() > 0)
                    {
                        foreach (var item in ErrList2)
                        {
                            iErrCount = iErrCount + 1;
                            xmlRecordError.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", iErrCount.ToString()),
                                    new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                    new XAttribute("ColumnName", FieldName),
                                    new XAttribute("ReportedValue", item.ReportedValue),
                                    new XAttribute("ExpectedValue", ""),
                                    new XAttribute("Description", FieldName + " Should not be greater then todays date," + PrimaryField + ":" + item.PanNo)));
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                // The message names the sheet through GetSheetName and the column of the config
                // row being processed at failure, then the full exception text; the original
                // exception is kept as InnerException. A missing attribute on a config or staged
                // row ends here as a NullReferenceException from .Value.
                throw new SystemException("Sheet:-" + GetSheetName(SheetID) + "|" + FieldName + "|" + ex.ToString(), ex);
            }
        }
        //End

        //This Function Check Length
        public void FnLengthBEF(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "", FieldPID = "", PrimaryField = "", SheetID = "", CompareLength = "";

            // ValType "18" selects these length rules, and each one supplies a CompareLength
            // attribute.
            var results = ObjXDocValConfig.Descendants("Row").Where(q => q.Attribute("ValType").Value == "18" && q.Attribute("FormId").Value == FormId.ToString());

            var StaggingExcelData = ObjXDocStagging.Descendants("Row");

            try
            {
                foreach (var vrow in results)
                {
                    FieldName = vrow.Attribute("FieldName").Value;
                    FieldPID = vrow.Attribute("FieldPID").Value;
                    PrimaryField = vrow.Attribute("PrimaryField").Value;
                    SheetID = vrow.Attribute("SheetID").Value;
                    // The expected length is the character count of CompareLength, not a number
                    // parsed from it. A CompareLength of "XXXXXXXXXX" requires exactly ten
                    // characters.
                    CompareLength = vrow.Attribute("CompareLength").Value;

                    // There is no blank test here, unlike FnLengthForCrilcDirectors, so an empty
                    // cell is reported whenever CompareLength is not empty. The raw value is
                    // measured, so leading or trailing spaces count toward its length.
                    var ErrList = (from x in StaggingExcelData.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                                   where x.Attribute(FieldName).Value.ToString().Length != CompareLength.Length
                                   select new
                                   {
                                       PanNo = x.Attribute(PrimaryField).Value,
                                       ReportedValue = x.Attribute(FieldName).Value
                                   }).ToArray();
                    if (ErrList.Count() > 0)
                    {
                        foreach (var item in ErrList)
                        {
                            iErrCount = iErrCount + 1;
                            xmlRecordError.Root.Add(new XElement("Error",
                                   new XAttribute("ErrorNo", iErrCount.ToString()),
                                   new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                        new XAttribute("ColumnName", FieldName),
                                        new XAttribute("ReportedValue", item.ReportedValue),
                                        new XAttribute("ExpectedValue", ""),
                                        new XAttribute("Description", FieldName + " Value should be of size (" + CompareLength + ")," + PrimaryField + ":" + item.PanNo)));
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                throw new System.SystemException("Sheet:-" + GetSheetName(SheetID) + "|" + FieldName + "|" + ex.ToString(), ex);
            }
        }
        //End    

        //This Function Check Length
        public void FnLengthForCrilcDirectors(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "", CompareLength = "", FieldPID = "", PrimaryField = "", SheetID = "";

            // ValType "50" selects these rules. They use the same config attributes as
            // FnLengthBEF.
            var results = ObjXDocValConfig.Descendants("Row").Where(q => q.Attribute("ValType").Value == "50" && q.Attribute("FormId").Value == FormId.ToString());

            var StaggingExcelData = ObjXDocStagging.Descendants("Row");
            int ValLegth = 0;

            try
            {
                foreach (var vrow in results)
                {
                    FieldName = vrow.Attribute("FieldName").Value;
                    CompareLength = vrow.Attribute("CompareLength").Value;
                    FieldPID = vrow.Attribute("FieldPID").Value;
                    PrimaryField = vrow.Attribute("PrimaryField").Value;
                    SheetID = vrow.Attribute("SheetID").Value;
                    // Recomputed for each config row from the character count of CompareLength, so
                    // a CompareLength of "XXXXXX" sets ValLegth to 6.
                    ValLegth = CompareLength.Length;

                    // An empty value is skipped, but the test does not trim. A cell of three
                    // spaces is still measured and, against a ValLegth of 6, is reported.
                    var ErrList = (from x in StaggingExcelData.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                                   where x.Attribute(FieldName).Value.ToString().Length != ValLegth && x.Attribute(FieldName).Value.ToString() != ""
                                   select new
                                   {
                                       PanNo = x.Attribute(PrimaryField).Value,
                                       ReportedValue = x.Attribute(FieldName).Value
                                   }).ToArray();

                    if (ErrList.Count() > 0)
                    {
                        foreach (var item in ErrList)
                        {
                            iErrCount = iErrCount + 1;
                            xmlRecordError.Root.Add(new XElement("Error",
                                   new XAttribute("ErrorNo", iErrCount.ToString()),
                                   new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                        new XAttribute("ColumnName", FieldName),
                                        new XAttribute("ReportedValue", item.ReportedValue),
                                        new XAttribute("ExpectedValue", ""),
                                        new XAttribute("Description", FieldName + " Value should be non-negative and of size (" + CompareLength + ")," + PrimaryField + ":" + item.PanNo)));
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                throw new System.SystemException("Sheet:-" + GetSheetName(SheetID) + "|" + FieldName + "|" + ex.ToString(), ex);
            }
        }
        //End    

        //This Function Enable Disable Date SMA
        public void FnEnableDisableForDateSMA(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "", FieldPID = "", CompareField = "", CompareValue = "", Mandatory = "", PrimaryField = "", SheetID = "";

            // Starts as a one-element array and is replaced for each config row by the split
            // CompareValue before any query reads it.
            string[] FieldValue = { "" };

            // ValType "112" selects rules that tie one column's blank or filled state to the value
            // of another column.
            var results = ObjXDocValConfig.Descendants("Row").Where(q => q.Attribute("ValType").Value == "112" && q.Attribute("FormId").Value == FormId.ToString());

            var StaggingExcelData = ObjXDocStagging.Descendants("Row");

            try
            {
                foreach (var vrow in results)
                {
                    FieldName = vrow.Attribute("FieldName").Value;
                    FieldPID = vrow.Attribute("FieldPID").Value;
                    CompareField = vrow.Attribute("CompareField").Value;
                    CompareValue = vrow.Attribute("CompareValue").Value;
                    Mandatory = vrow.Attribute("Mandatory").Value;
                    PrimaryField = vrow.Attribute("PrimaryField").Value;
                    SheetID = vrow.Attribute("SheetID").Value;
                    // CompareValue lists trigger values separated by '|'. "A|B" gives two, and a
                    // staged row matches only when its CompareField value equals one of them
                    // exactly, untrimmed and case-sensitive.
                    FieldValue = CompareValue.Split('|');

                    // Mandatory "0" means FieldName must stay blank while a trigger value applies.
                    // Any other Mandatory value, not only "1", takes the required branch.
                    if (Mandatory == "0")//NA
                    {
                        // Like the required branch, this accepts either the mixed-case or the
                        // all-upper-case SMA attribute name.
                        var ErrList = (from x in StaggingExcelData.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                                       where FieldValue.Contains(x.Attribute(CompareField).Value.ToString()) &&
                                       x.Attribute(FieldName).Value.ToString().Trim() != "" &&
                                       (x.Attribute("SpecialMentionAccountsSMA") != null ? x.Attribute("SpecialMentionAccountsSMA").Value.ToString().Trim() : x.Attribute("SPECIALMENTIONACCOUNTSSMA").Value.ToString().Trim()) != "NA"
                                       select new
                                       {
                                           PanNo = x.Attribute(PrimaryField).Value,
                                           ReportedValue = x.Attribute(FieldName).Value,
                                           CompareFldVal = x.Attribute(CompareField).Value
                                       }).ToArray();
                        if (ErrList.Count() > 0)
                        {
                            foreach (var item in ErrList)
                            {
                                // Each blank-rule breach adds one Error whose Description quotes
                                // the row's actual CompareField value, so each message shows which
                                // trigger value applied.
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
                    else
                    {
                        // Reports rows where a trigger value matches but FieldName is blank or
                        // only spaces. In both branches a row whose SMA column trims to "NA" is
                        // exempt. A staged row with neither spelling of that attribute throws, and
                        // the catch logs it and rethrows it.
                        var ErrList = (from x in StaggingExcelData.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                                       where FieldValue.Contains(x.Attribute(CompareField).Value.ToString()) &&
                                       x.Attribute(FieldName).Value.ToString().Trim() == "" &&
                                       (x.Attribute("SpecialMentionAccountsSMA") != null ? x.Attribute("SpecialMentionAccountsSMA").Value.ToString().Trim() : x.Attribute("SPECIALMENTIONACCOUNTSSMA").Value.ToString().Trim()) != "NA"
                                       select new
                                       {
                                           PanNo = x.Attribute(PrimaryField).Value,
                                           ReportedValue = x.Attribute(FieldName).Value,
                                           CompareFldVal = x.Attribute(CompareField).Value
                                       }).ToArray();

                        if (ErrList.Count() > 0)
                        {
                            foreach (var item in ErrList)
                            {
                                iErrCount = iErrCount + 1;
                                xmlRecordError.Root.Add(new XElement("Error",
                                       new XAttribute("ErrorNo", iErrCount.ToString()),
                                       new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetID))),
                                            new XAttribute("ColumnName", FieldName),
                                       new XAttribute("ReportedValue", item.ReportedValue),
                                            new XAttribute("ExpectedValue", ""),
                                            new XAttribute("Description", FieldName + " Is Mandatory When " + CompareField + " is Equal To '" + item.CompareFldVal + "'," + PrimaryField + ":" + item.PanNo)));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other checks, this one writes to logger and rethrows the same
                // exception, without adding the sheet or column to its message.
                logger.Error(ex, "Error in  clsvalidateStaging/FnEnableDisableForDateSMA method");
                throw ex;
            }
        }
        //End

        public void FnDuplicatePanWithSameDate(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName1 = string.Empty, FieldName2 = string.Empty, FieldPID = string.Empty, SheetID = string.Empty;

            // ValType "62" selects the duplicate rules for this FormId.
            var results = ObjXDocValConfig.Descendants("Row").Where(q => q.Attribute("ValType").Value == "62" && q.Attribute("FormId").Value == FormId.ToString());

            var StaggingExcelData = ObjXDocStagging.Descendants("Row");

            try
            {

                foreach (var vrow in results)
                {
                    // These rules carry FieldName1 and FieldName2 instead of FieldName. A config
                    // row without either attribute makes .Value throw, and the catch then reports
                    // FieldName1 in the field slot.
                    FieldName1 = vrow.Attribute("FieldName1").Value;
                    FieldName2 = vrow.Attribute("FieldName2").Value;
                    FieldPID = vrow.Attribute("FieldPID").Value;
                    string PrimaryField = vrow.Attribute("PrimaryField").Value;
                    // Staged rows of the sheet are grouped by the PAN and DateofDefault values
                    // joined into one string, so rows sharing both values fall into one group.
                    // With Skip(1), a group of three rows with the same pair yields the second and
                    // third rows. Those two attribute names are fixed in the query, not taken from
                    // the config row.
                    SheetID = vrow.Attribute("SheetID").Value;

                    // Skip the first item in each group, which is the original
                    var duplicates = (from x in StaggingExcelData.Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID)
                                      group x by (x.Attribute("PAN").Value + x.Attribute("DateofDefault").Value))
                                      .SelectMany(group => group.Skip(1));
                }
            }
            catch (Exception ex)
            {
                throw new System.SystemException("Sheet:-" + GetSheetName(SheetID) + "|" + FieldName1 + "|" + ex.ToString(), ex);
            }
        }

    }   

}

#endregion
