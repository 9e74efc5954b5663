/*
 * Cross-checks two sections of one staged XML file against each other. Rows tagged PreLnkBaseId
 * "3" form Section A and rows tagged "4" form Section B. The two sections are paired by equal PAN.
 * For each pair, every column mapping from a per-return-code StagingValidation.xml is run against
 * a fixed set of column-name rules. Each rule that applies compares the two attribute strings
 * exactly and, on a mismatch, appends a numbered Error element to an in-memory document. That
 * document is written to disk only when at least one mismatch was found, and the boolean result
 * reports whether one was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Data;
using System.Configuration;
using Serilog;
using System.IO;
using System.IO.Compression;
using CommonClass;
using System.Security.Cryptography;


namespace CommonClass
{
    public partial class ClsValidateStaging
    {

        /// <summary>
        /// Returns true when at least one Section A/Section B mismatch was recorded and the error
        /// file saved, so true means the validation failed. Returns false when every compared value
        /// matched or no PAN pairs exist. ReturnCode selects both the folder of the mapping file
        /// and the error output folder, and ErrorFileName is appended to that output folder
        /// unchanged.
        /// </summary>
        public bool FnValidateRLCSectionASectionB(string StagingFilePath,string ReturnCode, string ErrorFileName)
        {
            // Running count of mismatches across all PAN pairs and mappings. It numbers each Error
            // element starting at 1, and at the end it decides whether the error file is written
            // at all.
            int ErrCnt = 0;
            // Both settings are read from the app config on every call; a missing key yields null,
            // which the string concatenation below treats as empty.
            string RepositoryPath = ConfigurationManager.AppSettings["RepositoryPath"];
            string InstancePath = ConfigurationManager.AppSettings["InstancePath"];
            // The output folder is built by plain concatenation, so RepositoryPath and
            // InstancePath must carry their own trailing separators. For example, "Repo/" +
            // "Inst/" + "R7" plus the separator appended here gives "Repo/Inst/R7/".
            string ErrFile = RepositoryPath + InstancePath + ReturnCode + Path.DirectorySeparatorChar;

            // Each Row of the mapping file names one Section A attribute (SecA) and its Section B
            // counterpart (SecB). This load and the staging load below run before the try block,
            // so a missing or malformed file throws without passing through the logging in the
            // catch. The folder separator used in this path is a literal backslash.
            List<XElement> ColMapping = XDocument.Load(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + ReturnCode + "\\" + "StagingValidation.xml").Descendants("Row").ToList();
            // The whole staging file is held in memory, and the rows for both sections are read
            // from this one document.
            XDocument StagingData = XDocument.Load(StagingFilePath);

            
            // These are deferred queries: the filters run only when the join is enumerated inside
            // the try. A Row without a PreLnkBaseId attribute therefore throws
            // NullReferenceException there and gets logged. Section A is the rows whose attribute
            // is exactly "3", and the comparison is case- and whitespace-sensitive.
            var SecA = StagingData.Descendants("Row").Where(x => x.Attribute("PreLnkBaseId").Value == "3");
            // Section B rows are those tagged exactly "4". Rows with any other value belong to
            // neither section and are never checked.
            var SecB = StagingData.Descendants("Row").Where(x => x.Attribute("PreLnkBaseId").Value == "4");

            // Error report under a single Document root, built up in memory and saved only if
            // errors exist.
            XDocument xdoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XElement("Document"));
            try
            {
                // Inner join on the PAN attribute string. A PAN present in only one section yields
                // no pair and so no check. A PAN repeated in both sections yields every
                // combination: two A rows and three B rows for one PAN give six pairs, each
                // checked separately.
                var joinResult = from X in SecA
                                 join Y in SecB
                                 on (string)X.Attribute("PAN") equals (string)Y.Attribute("PAN")
                                 select new { SecA = X, SecB = Y };
                // Each pair is checked against every mapping row, so the work grows as pairs times
                // mappings.
                foreach (var item in joinResult)
                {
                    // The ifs below are independent, not else-if. A mapping row can satisfy
                    // several conditions and then produce one Error per matching rule for the same
                    // pair. A mapping that satisfies none of them is skipped silently.
                    for (int i = 0; i < ColMapping.Count; i++)
                    {
                        // Both attributes must exist on every mapping Row, or this line throws.
                        // The names are then used as attribute names on the staging rows, where
                        // XML lookup is case-sensitive, so they must match those rows exactly.
                        string SectionA = ColMapping[i].Attribute("SecA").Value.ToString();
                        string SectionB = ColMapping[i].Attribute("SecB").Value.ToString();

                        // Matches on the upper-cased Section A name, so "FundedLimitSanctioned" in
                        // any letter case qualifies. The comparison below is ordinal string
                        // equality, so "100" and "100.00" count as a mismatch.
                        if (SectionA.ToUpper() == "FUNDEDLIMITSANCTIONED")
                        {
                            // Both staging rows must carry the mapped attributes. If either is
                            // absent, the .Value access throws and the whole validation fails
                            // through the catch rather than recording an error.
                            if (item.SecA.Attribute(SectionA).Value != item.SecB.Attribute(SectionB).Value)
                            {
                                ErrCnt++;
                                // The reported value comes from Section B and the expected value
                                // from Section A, so Section A is the reference side. ColumnName
                                // joins both attribute names with a pipe, for example "ColA|ColB".
                                // Description names both columns and the PAN shared by the pair.
                                xdoc.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", ErrCnt.ToString()),
                                    new XAttribute("Sheet", "SectionB"),
                                    new XAttribute("ColumnName", item.SecA.Attribute(SectionA).Name?.ToString() + "|" + item.SecB.Attribute(SectionB).Name?.ToString()),
                                    new XAttribute("ReportedValue", item.SecB.Attribute(SectionB).Value),
                                    new XAttribute("ExpectedValue", item.SecA.Attribute(SectionA).Value),
                                    new XAttribute("Description", @"Data Reported in Section B for Column " + SectionB + @" Does not Match with Section A column " + SectionA + @" for Common reported PanNo : " + item.SecA.Attribute("PAN").Value + "")
                                    )
                                );
                            }
                        }
                        // Same exact-name test on the Section A side. Every branch below builds an
                        // identical Error element and differs only in which name it tests and how.
                        if (SectionA.ToUpper() == "FUNDEDAMOUNTOUTSTANDING")
                        {
                            if (item.SecA.Attribute(SectionA).Value != item.SecB.Attribute(SectionB).Value)
                            {
                                ErrCnt++;
                                xdoc.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", ErrCnt.ToString()),
                                    new XAttribute("Sheet", "SectionB"),
                                    new XAttribute("ColumnName", item.SecA.Attribute(SectionA).Name?.ToString() + "|" + item.SecB.Attribute(SectionB).Name?.ToString()),
                                    new XAttribute("ReportedValue", item.SecB.Attribute(SectionB).Value),
                                    new XAttribute("ExpectedValue", item.SecA.Attribute(SectionA).Value),
                                    new XAttribute("Description", @"Data Reported in Section B for Column " + SectionB + " Does not Match with Section A column " + SectionA + " for Common reported PanNo : " + item.SecA.Attribute("PAN").Value + "")
                                    )
                                );
                            }
                        }
                        // This rule tests the Section B name instead of the Section A name, still
                        // by exact upper-cased equality.
                        if (SectionB.ToUpper() == "AMOUNTELEGIBLEFUNDEDEXPOSURE")
                        {
                            if (item.SecA.Attribute(SectionA).Value != item.SecB.Attribute(SectionB).Value)
                            {
                                ErrCnt++;
                                xdoc.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", ErrCnt.ToString()),
                                    new XAttribute("Sheet", "SectionB"),
                                    new XAttribute("ColumnName", item.SecA.Attribute(SectionA).Name?.ToString() + "|" + item.SecB.Attribute(SectionB).Name?.ToString()),
                                    new XAttribute("ReportedValue", item.SecB.Attribute(SectionB).Value),
                                    new XAttribute("ExpectedValue", item.SecA.Attribute(SectionA).Value),
                                    new XAttribute("Description", @"Data Reported in Section B for Column " + SectionB + @" Does not Match with Section A column " + SectionA + @" for Common reported PanNo : " + item.SecA.Attribute("PAN").Value + "")
                                    )
                                );
                            }
                        }
                        // Exact equality, not Contains, so "NonFundedCreditExposure" does not
                        // trigger this rule; it is caught by its own rule further down.
                        if (SectionA.ToUpper() == "FUNDEDCREDITEXPOSURE")
                        {
                            if (item.SecA.Attribute(SectionA).Value != item.SecB.Attribute(SectionB).Value)
                            {
                                ErrCnt++;
                                xdoc.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", ErrCnt.ToString()),
                                    new XAttribute("Sheet", "SectionB"),
                                    new XAttribute("ColumnName", item.SecA.Attribute(SectionA).Name?.ToString() + "|" + item.SecB.Attribute(SectionB)?.Name?.ToString()),
                                    new XAttribute("ReportedValue", item.SecB.Attribute(SectionB).Value),
                                    new XAttribute("ExpectedValue", item.SecA.Attribute(SectionA).Value),
                                    new XAttribute("Description", @"Data Reported in Section B for Column " + SectionB + @" Does not Match with Section A column " + SectionA + @" for Common reported PanNo : " + item.SecA.Attribute("PAN").Value + "")
                                    )
                                );
                            }
                        }
                        // Exact upper-cased match on the Section A name; a name with extra prefix
                        // or suffix text does not qualify.
                        if (SectionA.ToUpper() == "NONFUNDEDLIMITSANCTIONED")
                        {
                            if (item.SecA.Attribute(SectionA).Value != item.SecB.Attribute(SectionB).Value)
                            {
                                ErrCnt++;
                                xdoc.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", ErrCnt.ToString()),
                                    new XAttribute("Sheet", "SectionB"),
                                    new XAttribute("ColumnName", item.SecA.Attribute(SectionA).Name?.ToString() + "|" + item.SecB.Attribute(SectionB).Name?.ToString()),
                                    new XAttribute("ReportedValue", item.SecB.Attribute(SectionB).Value),
                                    new XAttribute("ExpectedValue", item.SecA.Attribute(SectionA).Value),
                                    new XAttribute("Description", @"Data Reported in Section B for Column " + SectionB + @" Does not Match with Section A column " + SectionA + @" for Common reported PanNo : " + item.SecA.Attribute("PAN").Value + "")
                                    )
                                );
                            }
                        }
                        // Exact upper-cased match on the Section A name, independent of the funded
                        // outstanding rule above because the names are compared whole.
                        if (SectionA.ToUpper() == "NONFUNDEDAMOUNTOUTSTANDING")
                        {
                            if (item.SecA.Attribute(SectionA).Value != item.SecB.Attribute(SectionB).Value)
                            {
                                ErrCnt++;
                                xdoc.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", ErrCnt.ToString()),
                                    new XAttribute("Sheet", "SectionB"),
                                    new XAttribute("ColumnName", item.SecA.Attribute(SectionA).Name?.ToString() + "|" + item.SecB.Attribute(SectionB).Name?.ToString()),
                                    new XAttribute("ReportedValue", item.SecB.Attribute(SectionB).Value),
                                    new XAttribute("ExpectedValue", item.SecA.Attribute(SectionA).Value),
                                    new XAttribute("Description", @"Data Reported in Section B for Column " + SectionB + @" Does not Match with Section A column " + SectionA + @" for Common reported PanNo : " + item.SecA.Attribute("PAN").Value + "")
                                    )
                                );
                            }
                        }
                        // There are two ways to qualify. Either the upper-cased Section A name
                        // equals "AMT_ELIGIBLE_NETNG_NONFUNDED", or the unconverted name contains
                        // "AmountElegibleForNettingFromNonFundedExposure" with the case as
                        // written, because this Contains is case-sensitive. For example, an
                        // all-lowercase form of the long name matches neither test.
                        if (SectionA.ToUpper() == "AMT_ELIGIBLE_NETNG_NONFUNDED" || SectionA.Contains("AmountElegibleForNettingFromNonFundedExposure"))
                        {
                            if (item.SecA.Attribute(SectionA).Value != item.SecB.Attribute(SectionB).Value)
                            {
                                ErrCnt++;
                                xdoc.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", ErrCnt.ToString()),
                                    new XAttribute("Sheet", "SectionB"),
                                    new XAttribute("ColumnName", item.SecA.Attribute(SectionA).Name?.ToString() + "|" + item.SecB.Attribute(SectionB).Name?.ToString()),
                                    new XAttribute("ReportedValue", item.SecB.Attribute(SectionB).Value),
                                    new XAttribute("ExpectedValue", item.SecA.Attribute(SectionA).Value),
                                    new XAttribute("Description", @"Data Reported in Section B for Column " + SectionB + @" Does not Match with Section A column " + SectionA + @" for Common reported PanNo : " + item.SecA.Attribute("PAN").Value + "")
                                    )
                                );
                            }
                        }
                        // Exact upper-cased match on the Section A name.
                        if (SectionA.ToUpper() == "NONFUNDEDCREDITEXPOSURE")
                        {
                            if (item.SecA.Attribute(SectionA).Value != item.SecB.Attribute(SectionB).Value)
                            {
                                ErrCnt++;
                                xdoc.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", ErrCnt.ToString()),
                                    new XAttribute("Sheet", "SectionB"),
                                    new XAttribute("ColumnName", item.SecA.Attribute(SectionA).Name?.ToString() + "|" + item.SecB.Attribute(SectionB).Name?.ToString()),
                                    new XAttribute("ReportedValue", item.SecB.Attribute(SectionB).Value),
                                    new XAttribute("ExpectedValue", item.SecA.Attribute(SectionA).Value),
                                    new XAttribute("Description", @"Data Reported in Section B for Column " + SectionB + @" Does not Match with Section A column " + SectionA + @" for Common reported PanNo : " + item.SecA.Attribute("PAN").Value + "")
                                    )
                                );
                            }
                        }
                        // From here on, the rules use Contains on an upper-cased name, so any name
                        // that includes the phrase qualifies. For example, a Section B name
                        // "XTotalLimitBorrower2" triggers this rule.
                        if (SectionB.ToUpper().Contains("TOTALLIMITBORROWER"))
                        {
                            if (item.SecA.Attribute(SectionA).Value != item.SecB.Attribute(SectionB).Value)
                            {
                                ErrCnt++;
                                xdoc.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", ErrCnt.ToString()),
                                    new XAttribute("Sheet", "SectionB"),
                                    new XAttribute("ColumnName", item.SecA.Attribute(SectionA).Name?.ToString() + "|" + item.SecB.Attribute(SectionB).Name?.ToString()),
                                    new XAttribute("ReportedValue", item.SecB.Attribute(SectionB).Value),
                                    new XAttribute("ExpectedValue", item.SecA.Attribute(SectionA).Value),
                                    new XAttribute("Description", @"Data Reported in Section B for Column " + SectionB + @" Does not Match with Section A column " + SectionA + @" for Common reported PanNo : " + item.SecA.Attribute("PAN").Value + "")
                                    )
                                );
                            }
                        }
                        // Substring test on the upper-cased Section B name.
                        if (SectionB.ToUpper().Contains("TOTALAMOUNTOUTSTANDING"))
                        {
                            if (item.SecA.Attribute(SectionA).Value != item.SecB.Attribute(SectionB).Value)
                            {
                                ErrCnt++;
                                xdoc.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", ErrCnt.ToString()),
                                    new XAttribute("Sheet", "SectionB"),
                                    new XAttribute("ColumnName", item.SecA.Attribute(SectionA).Name?.ToString() + "|" + item.SecB.Attribute(SectionB).Name?.ToString()),
                                    new XAttribute("ReportedValue", item.SecB.Attribute(SectionB).Value),
                                    new XAttribute("ExpectedValue", item.SecA.Attribute(SectionA).Value),
                                    new XAttribute("Description", @"Data Reported in Section B for Column " + SectionB + @" Does not Match with Section A column " + SectionA + @" for Common reported PanNo : " + item.SecA.Attribute("PAN").Value + "")
                                    )
                                );
                            }
                        }
                        // Substring test on the Section A name. "TOTALCREDITEXPOSURE" does not
                        // contain "TOTALEXPOSURE", so this mapping does not also fall into the
                        // later TotalExposure rule.
                        if (SectionA.ToUpper().Contains("TOTALCREDITEXPOSURE"))
                        {
                            if (item.SecA.Attribute(SectionA).Value != item.SecB.Attribute(SectionB).Value)
                            {
                                ErrCnt++;
                                xdoc.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", ErrCnt.ToString()),
                                    new XAttribute("Sheet", "SectionB"),
                                    new XAttribute("ColumnName", item.SecA.Attribute(SectionA).Name?.ToString() + "|" + item.SecB.Attribute(SectionB).Name?.ToString()),
                                    new XAttribute("ReportedValue", item.SecB.Attribute(SectionB).Value),
                                    new XAttribute("ExpectedValue", item.SecA.Attribute(SectionA).Value),
                                    new XAttribute("Description", @"Data Reported in Section B for Column " + SectionB + @" Does not Match with Section A column " + SectionA + @" for Common reported PanNo : " + item.SecA.Attribute("PAN").Value + "")
                                    )
                                );
                            }
                        }
                        // Substring test on the upper-cased Section B name.
                        if (SectionB.ToUpper().Contains("TCEPER"))
                        {
                            if (item.SecA.Attribute(SectionA).Value != item.SecB.Attribute(SectionB).Value)
                            {
                                ErrCnt++;
                                xdoc.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", ErrCnt.ToString()),
                                    new XAttribute("Sheet", "SectionB"),
                                    new XAttribute("ColumnName", item.SecA.Attribute(SectionA).Name?.ToString() + "|" + item.SecB.Attribute(SectionB).Name?.ToString()),
                                    new XAttribute("ReportedValue", item.SecB.Attribute(SectionB).Value),
                                    new XAttribute("ExpectedValue", item.SecA.Attribute(SectionA).Value),
                                    new XAttribute("Description", @"Data Reported in Section B for Column " + SectionB + @" Does not Match with Section A column " + SectionA + @" for Common reported PanNo : " + item.SecA.Attribute("PAN").Value + "")
                                    )
                                );
                            }
                        }
                        // Substring test on the upper-cased Section A name.
                        if (SectionA.ToUpper().Contains("TOTALINVESTMENTEXPOSURE"))
                        {
                            if (item.SecA.Attribute(SectionA).Value != item.SecB.Attribute(SectionB).Value)
                            {
                                ErrCnt++;
                                xdoc.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", ErrCnt.ToString()),
                                    new XAttribute("Sheet", "SectionB"),
                                    new XAttribute("ColumnName", item.SecA.Attribute(SectionA).Name?.ToString() + "|" + item.SecB.Attribute(SectionB).Name?.ToString()),
                                    new XAttribute("ReportedValue", item.SecB.Attribute(SectionB).Value),
                                    new XAttribute("ExpectedValue", item.SecA.Attribute(SectionA).Value),
                                    new XAttribute("Description", @"Data Reported in Section B for Column " + SectionB + @" Does not Match with Section A column " + SectionA + @" for Common reported PanNo : " + item.SecA.Attribute("PAN").Value + "")
                                    )
                                );
                            }
                        }
                        // "TOTALINVESTMENTEXPOSURE" and "TOTALCREDITEXPOSURE" do not contain this
                        // phrase, so those mappings hit only their own rules, unless their Section
                        // B name also matches a B-side rule.
                        if (SectionA.ToUpper().Contains("TOTALEXPOSURE"))
                        {
                            if (item.SecA.Attribute(SectionA).Value != item.SecB.Attribute(SectionB).Value)
                            {
                                ErrCnt++;
                                xdoc.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", ErrCnt.ToString()),
                                    new XAttribute("Sheet", "SectionB"),
                                    new XAttribute("ColumnName", item.SecA.Attribute(SectionA).Name?.ToString() + "|" + item.SecB.Attribute(SectionB).Name?.ToString()),
                                    new XAttribute("ReportedValue", item.SecB.Attribute(SectionB).Value),
                                    new XAttribute("ExpectedValue", item.SecA.Attribute(SectionA).Value),
                                    new XAttribute("Description", @"Data Reported in Section B for Column " + SectionB + @" Does not Match with Section A column " + SectionA + @" for Common reported PanNo : " + item.SecA.Attribute("PAN").Value + "")
                                    )
                                );
                            }
                        }
                        // "TCEPER" does not contain "TEPER", so a mapping whose Section B name
                        // holds TCEPER is not counted twice by these two rules.
                        if (SectionB.ToUpper().Contains("TEPER"))
                        {
                            if (item.SecA.Attribute(SectionA).Value != item.SecB.Attribute(SectionB).Value)
                            {
                                ErrCnt++;
                                xdoc.Root.Add(new XElement("Error",
                                    new XAttribute("ErrorNo", ErrCnt.ToString()),
                                    new XAttribute("Sheet", "SectionB"),
                                    new XAttribute("ColumnName", item.SecA.Attribute(SectionA).Name?.ToString() + "|" + item.SecB.Attribute(SectionB).Name?.ToString()),
                                    new XAttribute("ReportedValue", item.SecB.Attribute(SectionB).Value),
                                    new XAttribute("ExpectedValue", item.SecA.Attribute(SectionA).Value),
                                    new XAttribute("Description", @"Data Reported in Section B for Column " + SectionB + @" Does not Match with Section A column " + SectionA + @" for Common reported PanNo : " + item.SecA.Attribute("PAN").Value + "")
                                    )
                                );
                            }
                        }
                    }
                }
                // Decides the outcome after all pairs are checked. When there is no mismatch, no
                // file is written at all, so a caller cannot rely on the file existing after a
                // false return.
                if (ErrCnt > 0)
                {
                    // Save overwrites any existing file of that name and does not create missing
                    // directories. The folder must already exist; if it does not, the failure is
                    // logged by the catch.
                    xdoc.Save(ErrFile + ErrorFileName);
                    return true;
                }
                else
                {
                    // False also covers the case where the two sections share no PAN, so nothing
                    // was compared.
                    return false;
                }
            }
            catch (Exception ee)
            {
                // Logs the exception with the method name and rethrows it, so callers see the
                // failure instead of a false result. Errors already gathered in xdoc are not
                // saved.
                logger.Error(ee, "Error in  clsvalidateStaging/FnValidateRLCSectionASectionB method");
                throw ee;
            }
        }
    }

}
