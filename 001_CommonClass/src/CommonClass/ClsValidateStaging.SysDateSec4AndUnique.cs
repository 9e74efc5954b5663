/*
 * Runs three rule-driven checks over staging rows: dates must not be later than the system date or
 * the reporting date, listed fields must be filled for each key, and listed values must not
 * repeat. Each method picks rule rows from the configuration document by ValType and FormId. Each
 * rule names a field attribute, a PreLnkBaseId (FieldPID) that selects the staging rows it covers,
 * and a sheet ID. Each finding is appended as an Error element under xmlRecordError's root. The
 * ref counter iErrCount gives ErrorNo and carries over between calls, so numbering continues in
 * whatever order the caller runs the checks.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Linq;
using Renci.SshNet;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Serilog;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Applies ValType "26" rules by flagging dates later than a comparison date. Unlike the
        /// other two checks, it has no catch block, so any exception reaches the caller without
        /// being logged here.
        /// </summary>
        public void FnCompareDateWithSysForCrilc(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string FieldName = "", FieldPID = "", PrimaryField = "";
            String SheetId;
            var objval = from q in ObjXDocValConfig.Descendants("Row")
                         where q.Attribute("ValType").Value == "26" && q.Attribute("FormId").Value == FormId.ToString()
                         select q;


            var objRow = ObjXDocStagging.Descendants("Row");
            string ErrMesString;
            ErrMesString = "should not be greater than system date, ";
            // Declared outside the rule loop. A rule with SysDate "0" that finds no ReportingDate
            // keeps whatever date the previous rule left here, or the start-up time for the first
            // rule.
            DateTime dtPeriodEndedDate = DateTime.Now;

            foreach (var rule in objval)
            {
                FieldName = rule.Attribute("FieldName").Value;
                FieldPID = rule.Attribute("FieldPID").Value;
                PrimaryField = rule.Attribute("PrimaryField").Value;
                SheetId = rule.Attribute("SheetID").Value;

                // When SysDate is "0", the comparison date comes from the report itself. Only
                // forms 1009, 1039, 2039 and 2098 read it. For other forms only the message
                // changes.
                if (rule.Attribute("SysDate").Value == "0")
                {
                    ErrMesString = "should not be greater than Report ended date, ";
                    if (FormId.ToString() == "1009")
                    {
                        // The ReportingDate value is taken from the first row with PreLnkBaseId
                        // "1" and Code "ReportingDate".
                        dtPeriodEndedDate = Convert.ToDateTime(objRow.Where(q => q.Attribute("PreLnkBaseId").Value == "1" && q.Attribute("Code").Value == "ReportingDate").Select(q => q.Attribute("Value").Value).FirstOrDefault());
                    }
                    if (FormId.ToString() == "1039" || FormId.ToString() == "2039" || FormId.ToString() == "2098")
                    {

                        // If no ReportingDate value is found, the message is replaced but the
                        // comparison date is not, so matching rows are still checked against the
                        // earlier date.
                        if (objRow.Where(q => q.Attribute("PreLnkBaseId").Value == "1" && q.Attribute("Code").Value == "ReportingDate").Select(q => q.Attribute("Value").Value).FirstOrDefault() != null)
                        {
                            dtPeriodEndedDate = Convert.ToDateTime(objRow.Where(q => q.Attribute("PreLnkBaseId").Value == "1" && q.Attribute("Code").Value == "ReportingDate").Select(q => q.Attribute("Value").Value).FirstOrDefault());
                        }
                        else
                        {
                            ErrMesString = "Report ended date Can't be null, ";
                        }
                    }

                }
                else
                {
                    // Reset on every rule so that a report date picked up by an earlier rule is
                    // not reused for a system-date rule.
                    dtPeriodEndedDate = DateTime.Now;
                    ErrMesString = "should not be greater than system date, ";
                }

                // Every row with this PreLnkBaseId must carry the FieldName and PrimaryField
                // attributes, or reading Value throws. Values that are not real yyyy-mm-dd dates
                // are left to the date format check.
                var results = from x in ObjXDocStagging.Descendants("Row")
                              where x.Attribute("PreLnkBaseId").Value == FieldPID
                              where x.Attribute(FieldName).Value.ToString().Trim() != ""
                              where x.Attribute(FieldName).Value.ToString().Contains('-')
                              where IsDate(x.Attribute(FieldName).Value.ToString())
                              where x.Attribute(FieldName).Value.ToString().Split('-')[0].Length == 4 && x.Attribute(FieldName).Value.ToString().Split('-')[1].Length == 2 && x.Attribute(FieldName).Value.ToString().Split('-')[2].Length == 2
                              where Convert.ToDateTime(x.Attribute(FieldName).Value.ToString()) > dtPeriodEndedDate
                              select new { PanNo = x.Attribute(PrimaryField).Value, ReportedValue = x.Attribute(FieldName).Value };
                // The query is deferred, so Count() and the foreach each run it. dtPeriodEndedDate
                // is captured by the lambdas and does not change between the two runs.
                if (results.Count() > 0)
                {
                    foreach (var j in results)
                    {
                        iErrCount = iErrCount + 1;

                        // SheetID must parse as an integer that is a defined SheetDetail value.
                        // Otherwise Enum.GetName gives null and the XAttribute constructor throws.
                        // The message is joined without a space. For example, FieldName "DOB" with
                        // key "X1" under PrimaryField "PAN" gives "DOBshould not be greater than
                        // system date, PAN:X1".
                        xmlRecordError.Root.Add(
                        new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()), new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                     new XAttribute("ColumnName", FieldName), new XAttribute("ReportedValue", j.ReportedValue), new XAttribute("ExpectedValue", ""),
                                     new XAttribute("Description", FieldName + ErrMesString + PrimaryField + ":" + j.PanNo)));
                    }
                }

            }





        }
        /// <summary>
        /// Applies ValType "27" rules. A field counts as missing for a key only when every row of
        /// that key leaves it blank. One filled row for the key is enough to pass.
        /// </summary>
        public void FnValidateSec4(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string SheetId = "";
            string FieldName = "", FieldPID = "", PrimaryField = "";
            try
            {
                var objval = from q in ObjXDocValConfig.Descendants("Row")
                             where q.Attribute("ValType").Value == "27" && q.Attribute("FormId").Value == FormId.ToString()
                             select q;


                var objRow = ObjXDocStagging.Descendants("Row");

                foreach (var rule in objval)
                {
                    FieldName = rule.Attribute("FieldName").Value;
                    FieldPID = rule.Attribute("FieldPID").Value;
                    PrimaryField = rule.Attribute("PrimaryField").Value;
                    SheetId = rule.Attribute("SheetID").Value;


                    // Whitespace-only values count as blank because of Trim. Each selected row
                    // must carry both the FieldName and PrimaryField attributes, or reading Value
                    // throws.
                    var firstNot = from x in ObjXDocStagging.Descendants("Row")
                                   where x.Attribute("PreLnkBaseId").Value == FieldPID
                                   where x.Attribute(FieldName).Value.ToString().Trim() == ""
                                   select new
                                   {
                                       PanNo = x.Attribute(PrimaryField).Value,
                                       ReportedValue = x.Attribute(FieldName).Value.Trim()
                                   };



                    // The blank rows are materialized once, so the join and the Except below work
                    // over the same fixed list.
                    var blankRows = firstNot.ToArray();


                    // The join uses a cast on the key attribute, so a row without PrimaryField
                    // gives null and matches no blank entry. For example, with key K rows ("",
                    // "2020") and key M rows ("", ""), only K is matched here, so only M is
                    // reported.
                    var blankRowsFilledElsewhere = from X in blankRows
                               join Y in ObjXDocStagging.Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == FieldPID) on X.PanNo equals (string)Y.Attribute(PrimaryField)
                               where Y.Attribute(FieldName).Value.Trim() != ""
                               select new
                               {
                                   PanNo = X.PanNo,
                                   ReportedValue = ""
                               };
                    // Anonymous types compare by value, so Except drops each blank entry whose key
                    // has a value in another row and collapses repeats. Only keys with no filled
                    // row are reported, once each.
                    var missingRows = blankRows.ToList().Except(blankRowsFilledElsewhere);

                    // Each reported entry has ReportedValue "" because only blank values reach
                    // this point.
                    if (missingRows.Count() > 0)
                    {
                        foreach (var j in missingRows)
                        {
                            iErrCount = iErrCount + 1;

                            xmlRecordError.Root.Add(
                            new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()), new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                         new XAttribute("ColumnName", FieldName), new XAttribute("ReportedValue", j.ReportedValue), new XAttribute("ExpectedValue", ""),
                                         new XAttribute("Description", FieldName + " should be mandatory," + PrimaryField + ":" + j.PanNo)));
                        }
                    }



                }
            }
            catch (Exception ex)
            {

                // The exception is logged with its method name and then thrown again, so the
                // caller still sees the failure.
                logger.Error(ex, "Error in  clsvalidateStaging/FnValidateSec4 method");
                throw ex;
            }



        }

        /// <summary>
        /// Applies ValType "28" rules by reporting every repeated value of FieldName among the rows
        /// selected by FieldPID. Equality is the default case-sensitive string comparison.
        /// </summary>
        public void FnCheckUnique(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string SheetId = "";
            string FieldName = "", FieldPID = "";



            var objval = from q in ObjXDocValConfig.Descendants("Row")
                         where q.Attribute("ValType").Value == "28" && q.Attribute("FormId").Value == FormId.ToString()
                         select q;

            var objRow = ObjXDocStagging.Descendants("Row");

            try
            {
                foreach (var rule in objval)
                {
                    SheetId = rule.Attribute("SheetID").Value;
                    FieldName = rule.Attribute("FieldName").Value;
                    FieldPID = rule.Attribute("FieldPID").Value;


                    // Every selected row must carry the FieldName attribute, or reading Value
                    // throws.
                    var fieldValues = objRow.Where(dr => dr.Attribute("PreLnkBaseId").Value == FieldPID).Select(q => q.Attribute(FieldName).Value).ToList();

                    // Only exactly empty strings are dropped. Whitespace-only values stay and can
                    // be reported as duplicates of each other.
                    fieldValues.RemoveAll(x => x == "");

                    // Skip(1) keeps every occurrence after the first in each group. For example,
                    // values A, B, A, A give [A, A], so two errors are written for A.
                    var dupe = fieldValues.GroupBy(s => s).SelectMany(grp => grp.Skip(1)).ToList();

                    if (dupe.Count() > 0)
                    {
                        foreach (var j in dupe)
                        {
                            iErrCount = iErrCount + 1;

                            // Rows are identified by the repeated value itself, not by a key
                            // field. For example, FieldName "Ref" and value "A" give "Ref should
                            // be Unique,Ref:A".
                            xmlRecordError.Root.Add(
                            new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()), new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(SheetId))),
                                         new XAttribute("ColumnName", FieldName), new XAttribute("ReportedValue", j), new XAttribute("ExpectedValue", ""),
                                         new XAttribute("Description", FieldName + " should be Unique," + FieldName + ":" + j)));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with its method name and then thrown again, so the
                // caller still sees the failure.
                logger.Error(ex, "Error in  clsvalidateStaging/FnCheckUnique method");
                throw ex;
            }



        }
    }
}
