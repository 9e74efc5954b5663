/*
 * Checks staged return data, held as XML rows, against validation rules of ValType "20" for one
 * form. For each failure it appends an Error element to xmlRecordError and increments the shared
 * iErrCount. FnAuthorisedSignatoryGE goes through each rule and, based on its TypeVal, reports
 * blank mandatory values, values not shaped yyyy-mm-dd, or codes missing from a master list.
 * Depending on MastersSource, that master list comes from a database table or an XML master file.
 * FnGEAuditedUnaudited pairs an audit status row with an audit date row and requires the date for
 * Audited and forbids it for Un-Audited. Both methods number errors through iErrCount, so calling
 * them in turn on the same error document keeps ErrorNo values consecutive.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Configuration;
using System.Text.RegularExpressions;
using Serilog;

namespace CommonClass
{
    public partial class ClsValidateStaging
    {
        /// <summary>
        /// Each config Row with ValType "20" and this FormId is one rule. Its FieldPID and Code
        /// pick the staged rows it applies to (matched on PreLnkBaseId and trimmed Code), TypeVal
        /// chooses the check, and SheetID names the sheet in reported errors. Errors are appended
        /// in rule order, then in staged-row document order. Each is numbered by incrementing
        /// iErrCount before it is written, so a caller passing 0 gets ErrorNo values starting at 1.
        /// </summary>
        public void FnAuthorisedSignatoryGE(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            // Per-rule values, overwritten on every pass of the loop below. StrDesc holds the
            // rule's Desc, which the MAST checks use as the master table name or master element
            // name.
            string strSheetCode = "";
            string strTypevalCode = "";
            string strTypeVal = "";
            string strFieldpid = "";
            string StrDesc = "";
           // The query is deferred, so it runs only when the foreach inside the try starts. A
           // config Row lacking ValType or FormId makes .Value throw NullReferenceException, which
           // the catch then logs.
           var typeNoVal = from q in ObjXDocValConfig.Descendants("Row")
                            where q.Attribute("ValType").Value == "20" && q.Attribute("FormId").Value == FormId.ToString()
                            select q;
            try
            {

                foreach (XElement rule in typeNoVal)
                {
                    // Every rule needs all five attributes. SheetID must be an integer string
                    // because Convert.ToInt32 turns it into a SheetDetail value for the Sheet
                    // attribute, so "3" becomes the name of the member whose value is 3.
                    strSheetCode = rule.Attribute("SheetID").Value;
                    strTypevalCode = rule.Attribute("Code").Value;
                    strTypeVal = rule.Attribute("TypeVal").Value;
                    strFieldpid = rule.Attribute("FieldPID").Value;
                    StrDesc = rule.Attribute("Desc").Value;
                    // The DB and Excel blocks are separate ifs that differ only in where MAST
                    // master codes come from. A MastersSource with any other value runs no check
                    // for any rule.
                    if (MastersSource == "DB")
                    {
                        // TypeVal is upper-cased, so "man", "Man" and "MAN" all select the
                        // mandatory check. An unrecognised TypeVal falls through all three
                        // branches and reports nothing.
                        if (strTypeVal.ToUpper() == "MAN")
                        {
                            // Trimming before the empty test means a value made only of spaces
                            // counts as missing and is reported.
                            var NoRecord = from q in ObjXDocStagging.Descendants("Row")
                                           where q.Attribute("PreLnkBaseId").Value == strFieldpid
                                           where q.Attribute("Code").Value.ToString().Trim() == strTypevalCode && q.Attribute("Value").Value.ToString().Trim() == ""
                                           select new
                                           {
                                               Desc = q.Attribute("CodeDescription").Value,
                                               ReportedValue = q.Attribute("Value").Value
                                           };
                            // NoRecord is a deferred query, so it is evaluated once for this count
                            // and again by the foreach.
                            if (NoRecord.ToArray().Count() > 0)
                            {

                                foreach (var rec in NoRecord)
                                {

                                    // The counter is incremented before the element is built, so
                                    // ErrorNo carries the new running total.
                                    iErrCount = iErrCount + 1;
                                    // ExpectedValue is always empty here. ColumnName and
                                    // Description both come from the staged row's CodeDescription.
                                    xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                       new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheetCode))),
                                        new XAttribute("ColumnName", rec.Desc),
                                        new XAttribute("ReportedValue", rec.ReportedValue),
                                        new XAttribute("ExpectedValue", ""),
                                       new XAttribute("Description", rec.Desc + " Is Mandatory."))
                                        );

                                }
                            }
                        }
                        else if (strTypeVal.ToUpper() == "DAT")
                        {
                            // Only non-blank values are tested, so a blank date is not reported by
                            // this check. A value fails when IsDate rejects it, or when its '-'
                            // separated parts are not exactly 4, 2 and 2 characters long. For
                            // example, a value shaped yyyy-m-dd splits into lengths 4, 1 and 2 and
                            // is reported even if IsDate accepts it. The || chain stops at the
                            // first true test, so the Split length tests run only for values
                            // IsDate accepts.
                            var NoRecord = from q in ObjXDocStagging.Descendants("Row")
                                           where q.Attribute("PreLnkBaseId").Value == strFieldpid
                                           where q.Attribute("Value").Value.ToString().Trim() != "" && q.Attribute("Code").Value.ToString().Trim() == strTypevalCode && (!IsDate(q.Attribute("Value").Value.ToString()) || q.Attribute("Value").Value.ToString().Split('-')[0].Length > 4 || q.Attribute("Value").Value.ToString().Split('-')[0].Length < 4 ||
                                              q.Attribute("Value").Value.ToString().Split('-')[1].Length > 2 || q.Attribute("Value").Value.ToString().Split('-')[1].Length < 2 || q.Attribute("Value").Value.ToString().Split('-')[2].Length > 2 || q.Attribute("Value").Value.ToString().Split('-')[2].Length < 2)
                                           select new
                                           {
                                               Desc = q.Attribute("CodeDescription").Value,
                                               ReportedValue = q.Attribute("Value").Value
                                           };
                            if (NoRecord.ToArray().Count() > 0)
                            {
                                foreach (var rec in NoRecord)
                                {
                                    iErrCount = iErrCount + 1;
                                    // Same error shape as the mandatory check; only the
                                    // Description text differs.
                                    xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                               new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheetCode))),
                                                new XAttribute("ColumnName", rec.Desc),
                                                new XAttribute("ReportedValue", rec.ReportedValue),
                                                new XAttribute("ExpectedValue", ""),
                                       new XAttribute("Description", rec.Desc + "Should be in the format (yyyy-mm-dd)."))
                                        );
                                }
                            }
                        }
                        else if (strTypeVal.ToUpper() == "MAST")
                        {
                            // The master folder is the RepositoryPath and XmlDataBasePath app
                            // settings joined by plain concatenation, with no separator added
                            // between them or before the file name.
                            string masterfilepath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"];
                            GetReturnAttributeValue(masterfilepath + "Returns.xml", FormId.ToString(), "IsCims");
                            // StrDesc must be non-empty and contain only letters, digits,
                            // underscores, dots and square brackets, anchored at both ends by \A
                            // and \z. Anything else, including null, stops the whole method with
                            // InvalidOperationException, which the catch logs and rethrows.
                            if (!Regex.IsMatch(StrDesc ?? "", @"\A[A-Za-z0-9_\.\[\]]+\z"))
                            {
                                throw new InvalidOperationException("Invalid master table name.");
                            }
                            // StrDesc is placed into the query text as a table name, and the first
                            // table of the returned DataSet holds every row of that table.
                            DataTable masterrc = new ClsSqlQuerys().FunPubStaReturnDataSet("Select * from " + StrDesc).Tables[0];
                            // Field<string> reads the CODE column, so the master table needs a
                            // string column named CODE. Master codes are not trimmed while staged
                            // values are, so a padded master code never matches.
                            List<string> lstMasterFile = masterrc.AsEnumerable().Select(row => row.Field<string>("CODE")).ToList();
                            // Unlike the date check, blank values are not skipped, so a blank
                            // staged value is reported unless the master list holds an empty code.
                            // List.Contains compares ordinally and case-sensitively, scanning the
                            // whole list once per staged row.
                            var NoRecord = from q in ObjXDocStagging.Descendants("Row")
                                           where q.Attribute("PreLnkBaseId").Value == strFieldpid
                                           where q.Attribute("Code").Value.ToString().Trim() == strTypevalCode && !lstMasterFile.Contains(q.Attribute("Value").Value.ToString().Trim())
                                           select new
                                           {
                                               Desc = q.Attribute("CodeDescription").Value,
                                               ReportedValue = q.Attribute("Value").Value
                                           };
                            if (NoRecord.ToArray().Count() > 0)
                            {
                                foreach (var rec in NoRecord)
                                {
                                    iErrCount = iErrCount + 1;
                                    xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                               new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheetCode))),
                                                new XAttribute("ColumnName", rec.Desc),
                                                new XAttribute("ReportedValue", rec.ReportedValue),
                                                new XAttribute("ExpectedValue", ""),
                                                new XAttribute("Description", rec.Desc + " Doesnt Match with Master.,"))
                                        );
                                }
                            }
                        }
                    }
                    // Same three checks as the DB block; only MAST differs, taking master codes
                    // from an XML file instead of a database table.
                    if (MastersSource == "Excel")
                    {
                        if (strTypeVal.ToUpper() == "MAN")
                        {
                            // Same trimmed-blank rule as the DB mandatory check, producing an
                            // identical error element.
                            var NoRecord = from q in ObjXDocStagging.Descendants("Row")
                                           where q.Attribute("PreLnkBaseId").Value == strFieldpid
                                           where q.Attribute("Code").Value.ToString().Trim() == strTypevalCode && q.Attribute("Value").Value.ToString().Trim() == ""
                                           select new
                                           {
                                               Desc = q.Attribute("CodeDescription").Value,
                                               ReportedValue = q.Attribute("Value").Value
                                           };
                            if (NoRecord.ToArray().Count() > 0)
                            {

                                foreach (var rec in NoRecord)
                                {

                                    iErrCount = iErrCount + 1;
                                    xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                   new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheetCode))),
                                        new XAttribute("ColumnName", rec.Desc),
                                        new XAttribute("ReportedValue", rec.ReportedValue),
                                        new XAttribute("ExpectedValue", ""),
                                       new XAttribute("Description", rec.Desc + " Is Mandatory.")
                                       ));
                                }
                            }
                        }
                        else if (strTypeVal.ToUpper() == "DAT")
                        {
                            // Same date shape rules as the DB branch: non-blank values only,
                            // IsDate first, then part lengths of 4, 2 and 2.
                            var NoRecord = from q in ObjXDocStagging.Descendants("Row")
                                           where q.Attribute("PreLnkBaseId").Value == strFieldpid
                                           where q.Attribute("Value").Value.ToString().Trim() != "" && q.Attribute("Code").Value.ToString().Trim() == strTypevalCode && (!IsDate(q.Attribute("Value").Value.ToString()) || q.Attribute("Value").Value.ToString().Split('-')[0].Length > 4 || q.Attribute("Value").Value.ToString().Split('-')[0].Length < 4 ||
                                              q.Attribute("Value").Value.ToString().Split('-')[1].Length > 2 || q.Attribute("Value").Value.ToString().Split('-')[1].Length < 2 || q.Attribute("Value").Value.ToString().Split('-')[2].Length > 2 || q.Attribute("Value").Value.ToString().Split('-')[2].Length < 2)
                                           select new
                                           {
                                               Desc = q.Attribute("CodeDescription").Value,
                                               ReportedValue = q.Attribute("Value").Value
                                           };
                            if (NoRecord.ToArray().Count() > 0)
                            {
                                foreach (var rec in NoRecord)
                                {
                                    iErrCount = iErrCount + 1;
                                    xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                               new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheetCode))),
                                                new XAttribute("ColumnName", rec.Desc),
                                                new XAttribute("ReportedValue", rec.ReportedValue),
                                                new XAttribute("ExpectedValue", ""),
                                       new XAttribute("Description", rec.Desc + "Should be in the format (yyyy-mm-dd)."))
                                        );
                                }
                            }
                        }
                        else if (strTypeVal.ToUpper() == "MAST")
                        {
                            string masterfilepath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"];
                            bool check;
                            // IsCims is read from Returns.xml for this FormId. Any returned text
                            // that bool.TryParse cannot read leaves check false and selects
                            // MasterFile.xml. TryParse accepts "true" or "false" in any letter
                            // case.
                            if (!bool.TryParse(GetReturnAttributeValue(masterfilepath + "Returns.xml", FormId.ToString(), "IsCims"), out check))
                            {
                                check = false;
                            }
                            XDocument XMasterData;
                            // True selects MasterFile_Cims.xml, otherwise MasterFile.xml, both
                            // taken from the same master folder. XDocument.Load throws if the
                            // chosen file is absent.
                            if (check == true)
                            {
                                XMasterData = XDocument.Load(masterfilepath + "MasterFile_Cims.xml");
                            }
                            else
                            {
                                XMasterData = XDocument.Load(masterfilepath + "MasterFile.xml");
                            }
                            // Master codes are the Code attributes of every Row below any element
                            // named by StrDesc, so here StrDesc is an XML element name, not a
                            // table name. If no such element exists the list is empty, and every
                            // staged row for this rule is reported.
                            List<string> lstMasterFile = (XMasterData.Descendants(StrDesc).Descendants("Row").Select(q => q.Attribute("Code").Value)).ToList();
                            // Same matching as the DB MAST check, including reporting blanks, but
                            // against the file-based list.
                            var NoRecord = from q in ObjXDocStagging.Descendants("Row")
                                           where q.Attribute("PreLnkBaseId").Value == strFieldpid
                                           where q.Attribute("Code").Value.ToString().Trim() == strTypevalCode && !lstMasterFile.Contains(q.Attribute("Value").Value.ToString().Trim())
                                           select new
                                           {
                                               Desc = q.Attribute("CodeDescription").Value,
                                               ReportedValue = q.Attribute("Value").Value
                                           };
                            if (NoRecord.ToArray().Count() > 0)
                            {
                                foreach (var rec in NoRecord)
                                {
                                    iErrCount = iErrCount + 1;
                                    xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                                               new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheetCode))),
                                                new XAttribute("ColumnName", rec.Desc),
                                                new XAttribute("ReportedValue", rec.ReportedValue),
                                                new XAttribute("ExpectedValue", ""),
                                                new XAttribute("Description", rec.Desc
                                                + " Doesnt Match with Master.,")
                                                )
                                        );
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Logs and rethrows with the original stack. Errors already appended and iErrCount
                // increments made before the failure stay in place for the caller.
                logger.Error(ex, "Error in  clsvalidateStaging/FnAuthorisedSignatoryGE method");
                throw;
            }
        }
        /// <summary>
        /// Reads the audit status and audit date from the staged rows of one form and reports at
        /// most one error: a missing date when the status is Audited, or a supplied date when it is
        /// Un-Audited. It has no catch, so any exception reaches the caller unlogged.
        /// </summary>
        public void FnGEAuditedUnaudited(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string strSheetCode = "";
            string strAuditCode = "";
            string strAuditDtCode = "";
            string strAuditFieldpid = "";
            string strAuditDtFieldpid = "";
            // Only rules with codes 1004, 1005 or 1006 are kept. Which code means status and which
            // means date depends on FormId below.
            var typeNoVal = from q in ObjXDocValConfig.Descendants("Row")
                            where q.Attribute("ValType").Value == "20" && q.Attribute("FormId").Value == FormId.ToString() && (q.Attribute("Code").Value == "1005" || q.Attribute("Code").Value == "1004"
                            || q.Attribute("Code").Value == "1006")
                            select q;
            // For form 1039 the status rule is code 1005 and the date rule is code 1006. First
            // throws InvalidOperationException if either rule is absent from the config.
            if (FormId == 1039)
            {
                var auditStatusRule = (from x in typeNoVal where x.Attribute("Code").Value == "1005" select x).First();
                strAuditFieldpid = auditStatusRule.Attribute("FieldPID").Value;
                var auditDateRule = (from x in typeNoVal where x.Attribute("Code").Value == "1006" select x).First();
                strAuditDtFieldpid = auditDateRule.Attribute("FieldPID").Value;
                strAuditCode = auditStatusRule.Attribute("Code").Value;
                strAuditDtCode = auditDateRule.Attribute("Code").Value;
                // The sheet named in either error comes from the status rule's SheetID.
                strSheetCode = auditStatusRule.Attribute("SheetID").Value;
            }
            // For these five forms the codes shift down by one: status is 1004 and date is 1005.
            // For any other FormId neither block runs and the PID and code strings stay empty. The
            // lookups below then need staged rows whose PreLnkBaseId and Code are empty, or First
            // throws.
            if (FormId == 2039 || FormId == 2066 || FormId == 2067 || FormId == 2068 || FormId == 2098)
            {
                var auditStatusRule = (from x in typeNoVal where x.Attribute("Code").Value == "1004" select x).First();
                strAuditFieldpid = auditStatusRule.Attribute("FieldPID").Value;
                var auditDateRule = (from x in typeNoVal where x.Attribute("Code").Value == "1005" select x).First();
                strAuditDtFieldpid = auditDateRule.Attribute("FieldPID").Value;
                strAuditCode = auditStatusRule.Attribute("Code").Value;
                strAuditDtCode = auditDateRule.Attribute("Code").Value;
                strSheetCode = auditStatusRule.Attribute("SheetID").Value;
            }
            // Only the first staged row matching each PID and code is used; further matching rows
            // are ignored.
            var auditStatusRow = (from q in ObjXDocStagging.Descendants("Row")
                                 where q.Attribute("PreLnkBaseId").Value == strAuditFieldpid && q.Attribute("Code").Value.ToString().Trim() == strAuditCode
                                 select q).First();
            var auditDateRow = (from q in ObjXDocStagging.Descendants("Row")
                                   where q.Attribute("PreLnkBaseId").Value == strAuditDtFieldpid && q.Attribute("Code").Value.ToString().Trim() == strAuditDtCode
                                   select q).First();
            // Status is compared upper-cased, so "Audited" and "AUDITED" both match, and any other
            // status, including blank, skips both checks. The date test uses IsNullOrEmpty without
            // trimming, so a date of only spaces counts as supplied. For example, status "Audited"
            // with an empty date and iErrCount 4 adds error 5, whose Description is the date's
            // CodeDescription followed by " Is Mandatory.".
            if (auditStatusRow.Attribute("Value").Value.ToUpper() == "AUDITED" && string.IsNullOrEmpty(auditDateRow.Attribute("Value").Value))
            {
                iErrCount = iErrCount + 1;
                string strDateDescription = auditDateRow.Attribute("CodeDescription").Value;
                string strDateValue = auditDateRow.Attribute("Value").Value;
                xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheetCode))),
                new XAttribute("ColumnName", strDateDescription),
                new XAttribute("ReportedValue", strDateValue),
                new XAttribute("ExpectedValue", ""),
                new XAttribute("Description", strDateDescription + " Is Mandatory.")));
            }
            // The two status strings differ, so at most one of these two blocks adds an error per
            // call.
            if (auditStatusRow.Attribute("Value").Value.ToUpper() == "UN-AUDITED" && !string.IsNullOrEmpty(auditDateRow.Attribute("Value").Value))
            {
                iErrCount = iErrCount + 1;
                string strDateDescription = auditDateRow.Attribute("CodeDescription").Value;
                string strDateValue = auditDateRow.Attribute("Value").Value;
                xmlRecordError.Root.Add(new XElement("Error", new XAttribute("ErrorNo", iErrCount.ToString()),
                new XAttribute("Sheet", Enum.GetName(typeof(SheetDetail), Convert.ToInt32(strSheetCode))),
                new XAttribute("ColumnName", strDateDescription),
                new XAttribute("ReportedValue", strDateValue),
                new XAttribute("ExpectedValue", ""),
                new XAttribute("Description", "When Report status is Un-Audited " + strDateDescription + " Must not be reported.")));
            }
        }
    }
}
