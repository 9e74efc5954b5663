/*
 * Turns an XBRL-style instance file into one HTML report for a return. CRILCHtmlRenderingNew
 * derives the output path into the renderedFileWithPath field, calls FunPubGetContext to stream
 * the instance into the shared contextCollection dictionary keyed by context id, writes the style
 * block, and then calls ParallelHtmlRendering. ParallelHtmlRendering filters contextCollection
 * into sections, builds four tables on worker tasks and the general info and capital funds tables
 * on the calling thread, then appends them all to the file. The call order matters:
 * contextCollection and renderedFileWithPath must be filled before rendering starts.
 * SaveLargeRenderData is a separate helper that appends text to a file.
 */
using Renci.SshNet;
using Serilog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace WelmeTro
{
    public partial class ClsCustomRendering
    {
        /// <summary>
        /// Appends the text to FilePath as ASCII bytes. Characters outside ASCII are written as '?'
        /// by the ASCII encoder.
        /// </summary>
        void SaveLargeRenderData(string strForWrite, string FilePath)
        {
            try
            {
                byte[] buffer = System.Text.Encoding.ASCII.GetBytes(strForWrite);
                MemoryStream write = new MemoryStream(buffer);

               // FileMode.Append creates the file when it is missing and otherwise writes after
               // the existing content, so earlier text is kept.
               FileStream outStream = new FileStream(FilePath, FileMode.Append, FileAccess.Write);

                write.WriteTo(outStream);

                outStream.Close();
                write.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #region CRILC Rendering
        /// <summary>
        /// Builds the HTML report for one return and returns only the file name. The full path is
        /// kept in renderedFileWithPath. Both are left empty when any step fails.
        /// </summary>
        public string CRILCHtmlRenderingNew(int intReturnId, string strInstancePath)
        {
            string renderedFileName = String.Empty;
            try
            {
                // The name is the instance file name without its extension, with "_Instance"
                // changed to "_Render" and ".html" added; for example "R1_Instance.xml" becomes
                // "R1_Render.html".
                renderedFileName = new FileInfo(strInstancePath).Name.Replace(new FileInfo(strInstancePath).Extension, "").Replace("_Instance", "_Render") + ".html";
                // The folder is RepositoryPath, then RenderPath, then the return id, all read from
                // appSettings, so each return id gets its own folder.
                string path = Path.Combine(System.Configuration.ConfigurationManager.AppSettings["RepositoryPath"], System.Configuration.ConfigurationManager.AppSettings["RenderPath"], intReturnId.ToString());
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // ParallelHtmlRendering reads this field, so it must be set before that call.
                renderedFileWithPath = Path.Combine(path, renderedFileName);

                string style = "<style type='text/css'>\r\n        table {\r\n    border:1px;\r\n    }\r\n    th {\r\n    background-color:  #C0C0C0;\r\n      padding: 5px 8px;\r\n    }\r\n    td {\r\n    background-color: #ffffff;\r\n      padding: 5px 8px;\r\n    }\r\n    thead {\r\n \r\n      color: #fff;\r\n    }\r\n\r\n    td {\r\n      border-bottom: 1px solid #cecfd5;\r\n      border-right: 1px solid #cecfd5;\r\n    }\r\n    td:first-child {\r\n      border-left: 1px solid #cecfd5;\r\n    }\r\n    </style>\r\n    "; ;

                // This fills contextCollection, which every section filter in
                // ParallelHtmlRendering reads, so it has to run before the rendering step.
                FunPubGetContext(strInstancePath);

                // WriteAllText replaces any file of the same name, so a rerun starts from the
                // style block alone. The sections are then appended after it.
                File.WriteAllText(renderedFileWithPath, style);
                ParallelHtmlRendering(intReturnId);
            }
            catch (Exception ex)
            {
                // Failures from parsing, dictionary lookups, a duplicate context id or a faulted
                // section task all end up here.
                logger.Error(ex, "Error while generating html rendering");
                // An empty name is returned after a failure, so callers can tell it from success.
                renderedFileName = String.Empty;
                renderedFileWithPath = String.Empty;
            }

            return renderedFileName;

        }
        /// <summary>
        /// Makes one forward pass over the XML. Elements named "context" become ClsCollection
        /// entries, and any other element with a contextRef attribute is a fact added to its
        /// context's ContextRefList. Because the pass is single, a fact is kept only if its context
        /// appeared earlier in the file.
        /// </summary>
        private void FunPubGetContext(string filePath)
        {
            string contextId; UInt32 count = 0;
            using (XmlReader reader = XmlReader.Create(filePath))
            {
                while (reader.Read())
                {
                    if (reader.IsStartElement())
                    {
                        if (reader.LocalName.Equals("context"))
                        {
                            // ReadSubtree limits the load to this element, and the outer reader
                            // then carries on after it.
                            XElement xe = XElement.Load(reader.ReadSubtree());
                            ClsCollection LocalCls = new ClsCollection { Context = new ClsContext() };

                            ClsContext c = LocalCls.Context;

                            // The id attribute is required here. A context without one throws,
                            // which aborts the whole rendering.
                            contextId = c.PropPubStrContextID = xe.Attribute("id").Value;

                            // This looks two levels down, for example context/entity/segment. Only
                            // "segment" elements at that depth are read.
                            foreach (XElement element in xe.Elements().Elements())
                            {

                                if (element.Name.LocalName == "segment")
                                {
                                    foreach (XElement element1 in element.Elements())
                                    {

                                        if (element1.Name.LocalName == "typedMember")
                                        {
                                            // Dimension names are split on ':' and the part after
                                            // the prefix is kept, so "ab:SomeAxis" gives
                                            // "SomeAxis". Here the dictionary indexer throws for
                                            // an unknown dimension, while the explicit branch
                                            // below only warns. The domain is the element's whole
                                            // text, and the member is the local name of its first
                                            // child.
                                            c.PropPubLstTypedDimDom.Add(new ClsDimDom
                                            {
                                                PropPubStrDimension = element1.Attribute("dimension").Value.Split(':')[1],
                                                PropPubStrDimensionHashCode = PubPropDictionary[element1.Attribute("dimension").Value.Split(':')[1]],
                                                PropPubStrDomain = element1.Value,
                                                PropPubStrDomainMember = element1.HasElements ? element1.Elements().First().Name.LocalName : null

                                            });
                                        }
                                        else
                                        {
                                            ushort dimensionHashCode = 0;

                                            // An explicit dimension missing from PubPropDictionary
                                            // keeps hash code 0 but is still added.
                                            if (!PubPropDictionary.TryGetValue(element1.Attribute("dimension").Value.Split(':')[1], out dimensionHashCode))
                                            {
                                                logger.Warning("Not present in Dictionary:{value}", element1.Attribute("dimension").Value.Split(':')[1]);
                                            }


                                            // The explicit member text must contain ':'. Only the
                                            // part after the first colon is stored as the domain.
                                            c.PropPubLstDimDom.Add(new ClsDimDom
                                            {
                                                PropPubStrDimension = element1.Attribute("dimension").Value.Split(':')[1],
                                                PropPubStrDimensionHashCode = dimensionHashCode,
                                                PropPubStrDomain = element1.Value.Split(':')[1],
                                                PropPubStrDomainMember = element1.HasElements ? element1.Elements().First().Name.LocalName : null
                                            });


                                        }




                                    }


                                }
                            }


                            //Considering no duplication
                            contextCollection.Add(contextId, LocalCls);
                        }
                        else if (!string.IsNullOrEmpty(contextId = reader.GetAttribute("contextRef")))
                        {

                            // Any other start element carrying a contextRef attribute is a fact.
                            // It is loaded whole so its attributes and text can be read.
                            XElement xe = XElement.Load(reader.ReadSubtree());
                            ClsCollection currCollection;

                            // A fact whose context id is not yet in contextCollection is dropped
                            // with a warning.
                            if (!contextCollection.TryGetValue(xe.Attribute("contextRef").Value, out currCollection))
                            {
                                logger.Warning("Unable to find key in Dictionary, key = '{keyname}'", xe.Attribute("contextRef").Value);
                                continue;
                            }
                            else
                            {
                                List<ClsDimDom> ldimdom = new List<ClsDimDom>();

                                ClsContextRef ccr = new ClsContextRef();

                                // The contextRef text is read by position after splitting on '_'.
                                // For example "fromto_A_B_XMember" gives ToDate "A", FromDate "B"
                                // and one domain "XMember". A prefix other than "asof" or "fromto"
                                // leaves both dates unset and the domain list empty.
                                string[] contextRefParts = xe.Attribute("contextRef").Value.Split('_');

                                if (contextRefParts[0] == "asof")
                                {
                                    ccr.PropPubStrToDate = contextRefParts[1];

                                    for (int i = 2; i < contextRefParts.Length; i++)
                                    {
                                        // Parts containing "OOOOOOOO" are skipped. The kept
                                        // domains carry only the part text, with an empty
                                        // dimension and hash code 0.
                                        if (!contextRefParts[i].Contains("OOOOOOOO"))
                                            ldimdom.Add(new ClsDimDom
                                            {
                                                PropPubStrDimension = "",
                                                PropPubStrDimensionHashCode = 0,
                                                PropPubStrDomain = contextRefParts[i],
                                                PropPubStrDomainMember = ""
                                            });
                                    }
                                }
                                else if (contextRefParts[0] == "fromto")
                                {
                                    ccr.PropPubStrToDate = contextRefParts[1];
                                    ccr.PropPubStrFromDate = contextRefParts[2];

                                    for (int i = 3; i < contextRefParts.Length; i++)
                                    {
                                        if (!xe.Attribute("contextRef").Value.Split('_')[i].Contains("OOOOOOOO"))
                                            ldimdom.Add(new ClsDimDom
                                            {
                                                PropPubStrDimension = "",
                                                PropPubStrDimensionHashCode = 0,
                                                PropPubStrDomain = xe.Attribute("contextRef").Value.Split('_')[i],
                                                PropPubStrDomainMember = ""
                                            });
                                    }

                                }



                                // A missing unit or decimals attribute becomes an empty string
                                // rather than null.
                                ccr.PropPubUnit = (xe.Attribute("unitRef") != null) ? xe.Attribute("unitRef").Value : "";
                                ccr.PropPubDecimals = (xe.Attribute("decimals") != null) ? xe.Attribute("decimals").Value : "";
                                ccr.PropPubStrPrimaryElement = xe.Name.LocalName;

                                ushort elementHashCode = 0;

                                // A fact whose element name is unknown to PubPropDictionary is
                                // dropped entirely, because the section builders pick rows by this
                                // hash code.
                                if (!PubPropDictionary.TryGetValue(xe.Name.LocalName, out elementHashCode))
                                {


                                    logger.Warning("Not present in Dictionary: {name}", xe.Name.LocalName);
                                    continue;

                                }
                                else
                                {
                                    ccr.PropPubStrPrimaryElementHashCode = elementHashCode;

                                    ccr.PropPubStrContextRef = xe.Attribute("contextRef").Value;
                                    ccr.PropPubStrValue = xe.Value;
                                    // The fact's own id attribute is kept as the footnote id. It
                                    // is null when absent.
                                    ccr.PropPubStrFootNoteId = (xe.Attribute("id") != null) ? xe.Attribute("id").Value : null;
                                    ccr.PropPubLstDimDom = ldimdom;
                                    count++;
                                    // Facts are appended in document order, which is the order the
                                    // section builders see them in.
                                    currCollection.ContextRefList.Add(ccr);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// The four table sections are built on worker tasks while the general info and capital
        /// funds are built here. Each task gets its own list, taken with ToList before it starts.
        /// The file is written only after every task has finished.
        /// </summary>
        private void ParallelHtmlRendering(int intReturnId)
        {
            string generalInfo;
            string signInfo;
            List<Task<StringBuilder>> taskList = new List<Task<StringBuilder>>();

            // Each section is chosen by text in the context id plus the number of explicit
            // dimensions. For example, a context whose id contains "_LargeBorrowalAccountsMember"
            // and has exactly two explicit dimensions goes to section 1.
            var sec1Collection = contextCollection.Where(e => e.Value.Context.PropPubLstDimDom.Count == 2
            && e.Key.Contains("_LargeBorrowalAccountsMember")).ToList();

            var task1 = Task.Run(() => { return CRILCHtmlRenderingSection1(sec1Collection); });
            taskList.Add(task1);

            var sec2Collection = contextCollection.Where(e => e.Value.Context.PropPubLstDimDom.Count == 1
            && e.Key.Contains("_ReportingOfTechnicallyOr")).ToList();

            var task2 = Task.Run(() => { return CRILCHtmlRenderingSection2(sec2Collection); });
            taskList.Add(task2);

            List<KeyValuePair<string, ClsCollection>> sec3Collection = new List<KeyValuePair<string, ClsCollection>>();
            // For return 2098 the list stays empty. Its task still runs, but its result is never
            // written.
            if (intReturnId != 2098) //NBFC
            {
                sec3Collection = contextCollection.Where(e => e.Value.Context.PropPubLstDimDom.Count == 1
            && e.Key.Contains("_ReportingOfBalanceInCurrentAccountMember")).ToList();
            }

            var task3 = Task.Run(() => { return CRILCHtmlRenderingSection3(sec3Collection); });
            taskList.Add(task3);

            var sec4Collection = contextCollection.Where(e => e.Value.Context.PropPubLstDimDom.Count == 1
            && e.Key.Contains("NonCooperativeBorrower")).ToList();

            var task4 = Task.Run(() => { return CRILCHtmlRenderingSection4(sec4Collection); });
            taskList.Add(task4);

            // General info takes only contexts with no explicit and no typed dimensions.
            var generalInfoCollection = contextCollection.Select(ele => ele.Value)
                .Where(e => e.Context.PropPubLstDimDom.Count == 0 && e.Context.PropPubLstTypedDimDom.Count == 0).ToList();
            if (intReturnId == 2098)
            {
                CRILCHtmlRenderingGeneralInfo_NBFC(generalInfoCollection, out generalInfo, out signInfo);
            }
            else {

                CRILCHtmlRenderingGeneralInfo(generalInfoCollection, out generalInfo, out signInfo);
            }

            // Capital funds takes contexts with exactly one explicit dimension, no typed ones, and
            // an id containing "TierIMember" or "TierIIMember".
            var capitalFundsCollection = contextCollection.Select(e => e.Value)
               .Where(ee => ee.Context.PropPubLstTypedDimDom.Count == 0 && ee.Context.PropPubLstDimDom.Count == 1 && (ee.Context.PropPubStrContextID.Contains("TierIMember") || ee.Context.PropPubStrContextID.Contains("TierIIMember"))).ToList();

            string sCapitalFund = CRILCHtmlRenderingBankCapitalFunds(capitalFundsCollection);
            // Waiting on all tasks means a faulted task rethrows here as an AggregateException
            // into the caller's catch. The Result reads below then never block.
            Task.WhenAll(taskList).Wait();
            Task.Delay(50).Wait();
            // The append writer fixes the section order: general info, capital funds, large
            // borrowers, fraud accounts, current accounts (non-NBFC only), non co-operative
            // borrowers, then the signatory.
            using (StreamWriter writer = new StreamWriter(renderedFileWithPath, true))
            {
                // Both general info builders always assign generalInfo and signInfo through their
                // out parameters, so both strings are set here.
                writer.WriteLine(generalInfo);
                writer.WriteLine(sCapitalFund);
                writer.WriteLine(task1.Result.ToString());
                writer.WriteLine(task2.Result.ToString());
                if (intReturnId != 2098)
                {
                    writer.WriteLine(task3.Result.ToString());
                }
                writer.WriteLine(task4.Result.ToString());
                writer.WriteLine(signInfo);
            }

        }
        /// <summary>
        /// Fills a fixed set of labelled rows from facts whose element hash code falls in known
        /// ranges, then splits the rows into a general information table and an authorised
        /// signatory table.
        /// </summary>
        private void CRILCHtmlRenderingGeneralInfo(List<ClsCollection> relevantCollection, out string sGeneralInfo, out string sSignInfo)
        {

            // Slots 0 to 11 form the general information table and slots 12 to 16 form the
            // signatory table.
            string[] str = new string[] {"<tr><th>Return Name</th><td></td></tr>", "<tr><th>Return Code</th><td></td></tr>",
            "<tr><th>Name of the Reporting Institution</th><td></td></tr>","<tr><th>Bank Code</th><td></td></tr>",
            "<tr><th>Report for the period ended</th><td></td></tr>", "<tr><th>Reporting Frequency</th><td></td></tr>",
            "<tr><th>Report Status</th><td></td></tr>","<tr><th>Date of Audit</th><td></td></tr>",
            "<tr><th>Return Version</th><td></td></tr>","<tr><th>Nil Reporting</th><td></td></tr>",
            "<tr><th>General Remarks</th><td></td></tr>",
            "<tr><th>Start Date</th><td></td></tr>",
            "<tr><th>Name</th><td></td></tr>", "<tr><th>Designation</th><td></td></tr>","<tr><th>Mobile No.</th><td></td></tr>",
            "<tr><th>Landline No.</th><td></td></tr>","<tr><th>E-mail Id</th><td></td></tr>"};

            foreach (ClsCollection clsElement in relevantCollection)
            {
                foreach (ClsContextRef clsCtxRefelement in clsElement.ContextRefList)
                {
                    // Hash codes 201 to 212 map to slots 0 to 11. Code 213 has no slot here. Codes
                    // 214 to 218 map to slots 12 to 16 by subtracting 202; for example, 216
                    // becomes 14, "Mobile No.".
                    if (clsCtxRefelement.PropPubStrPrimaryElementHashCode >= 201
                        && clsCtxRefelement.PropPubStrPrimaryElementHashCode <= 212)
                    {

                        // Replace only matches while the cell is still empty, so when two facts
                        // share a slot the first value wins. Values are HTML-encoded before
                        // insertion.
                        str[clsCtxRefelement.PropPubStrPrimaryElementHashCode - 201] =
                            str[clsCtxRefelement.PropPubStrPrimaryElementHashCode - 201].
                            Replace("<td></td>", "<td>" + System.Net.WebUtility.HtmlEncode(clsCtxRefelement.PropPubStrValue) + "</td>");
                    }
                    else if (clsCtxRefelement.PropPubStrPrimaryElementHashCode >= 214
                        && clsCtxRefelement.PropPubStrPrimaryElementHashCode <= 218)
                    {

                        str[clsCtxRefelement.PropPubStrPrimaryElementHashCode - 202] =
                             str[clsCtxRefelement.PropPubStrPrimaryElementHashCode - 202].
                             Replace("<td></td>", "<td>" + System.Net.WebUtility.HtmlEncode(clsCtxRefelement.PropPubStrValue) + "</td>");
                    }
                }


            }

            // The first 12 slots form the general table and the next 5 form the signatory table,
            // with rows kept in array order whatever the fact order was.
            sGeneralInfo = "<Table><tr><th colspan='2'>General Information</th></tr>" + string.Join("", str, 0, 12) + "</Table></br></br>";
            sSignInfo = "<Table><tr><th colspan='2'>Authorised Signatory</th></tr>" + string.Join("", str, 12, 5) + "</Table></br></br>";


        }
        /// <summary>
        /// Same as the general info builder but with 18 slots. Code 213 fills "Name of Registered
        /// RBI Office", so the whole range 201 to 218 maps directly to slots 0 to 17.
        /// </summary>
        private void CRILCHtmlRenderingGeneralInfo_NBFC(List<ClsCollection> relevantCollection, out string sGeneralInfo, out string sSignInfo)
        {

            string[] str = new string[] {"<tr><th>Return Name</th><td></td></tr>", "<tr><th>Return Code</th><td></td></tr>",
            "<tr><th>Name of the Reporting Institution</th><td></td></tr>","<tr><th>Bank Code</th><td></td></tr>",
            "<tr><th>Report for the period ended</th><td></td></tr>", "<tr><th>Reporting Frequency</th><td></td></tr>",
            "<tr><th>Report Status</th><td></td></tr>","<tr><th>Date of Audit</th><td></td></tr>",
            "<tr><th>Return Version</th><td></td></tr>","<tr><th>Nil Reporting</th><td></td></tr>",
            "<tr><th>General Remarks</th><td></td></tr>",
            "<tr><th>Start Date</th><td></td></tr>",
            "<tr><th>Name of Registered RBI Office</th><td></td></tr>",
            "<tr><th>Name</th><td></td></tr>", "<tr><th>Designation</th><td></td></tr>","<tr><th>Mobile No.</th><td></td></tr>",
            "<tr><th>Landline No.</th><td></td></tr>","<tr><th>E-mail Id</th><td></td></tr>"};

            foreach (ClsCollection clsElement in relevantCollection)
            {
                foreach (ClsContextRef clsCtxRefelement in clsElement.ContextRefList)
                {
                    if (clsCtxRefelement.PropPubStrPrimaryElementHashCode > 200
                        && clsCtxRefelement.PropPubStrPrimaryElementHashCode < 219)
                    {

                        // The first value wins per slot here as well, because a filled cell no
                        // longer contains "<td></td>".
                        str[clsCtxRefelement.PropPubStrPrimaryElementHashCode - 201] =
                            str[clsCtxRefelement.PropPubStrPrimaryElementHashCode - 201].
                            Replace("<td></td>", "<td>" + System.Net.WebUtility.HtmlEncode(clsCtxRefelement.PropPubStrValue) + "</td>");
                    }
                    
                }


            }

            // The split point moves to 13 because of the extra RBI office row, leaving 5 signatory
            // rows.
            sGeneralInfo = "<Table><tr><th colspan='2'>General Information</th></tr>" + string.Join("", str, 0, 13) + "</Table></br></br>";
            sSignInfo = "<Table><tr><th colspan='2'>Authorised Signatory</th></tr>" + string.Join("", str, 13, 5) + "</Table></br></br>";


        }
        /// <summary>
        /// Builds the capital funds table, adding one row per matching fact in collection and fact
        /// order rather than a fixed row order.
        /// </summary>
        private string CRILCHtmlRenderingBankCapitalFunds(List<ClsCollection> desiredList)
        {
            string capitalFundsHtml = "<Table><tr><th colspan='2'>Capital Funds of the Bank</th></tr>";
            foreach (ClsCollection dr in desiredList)
            {
                foreach (ClsContextRef element in dr.ContextRefList)
                {
                    // The tier is read from the first domain parsed from the fact's contextRef.
                    // Only an exact "TierIMember" counts as Tier-I, and anything else is shown as
                    // Tier-II. The index requires at least one such domain on every fact in these
                    // contexts.
                    if (element.PropPubLstDimDom[0].PropPubStrDomain.Equals("TierIMember"))
                    {
                        // The element name is tested by substring. A fact matching neither
                        // "CapitalInfusion" nor "RegulatoryCapital" adds no row.
                        if (element.PropPubStrPrimaryElement.Contains("CapitalInfusion"))
                        {
                            capitalFundsHtml += "<tr><th>Tier-I Capital Infusion during the period (April to date)</th>";
                            // The value is passed through ValueAfterDivision with the divider
                            // field before being HTML-encoded.
                            capitalFundsHtml += "<td>" + System.Net.WebUtility.HtmlEncode((ValueAfterDivision(element.PropPubStrValue, divider)).ToString()) + "</td></tr>";
                        }
                        if (element.PropPubStrPrimaryElement.Contains("RegulatoryCapital"))
                        {
                            capitalFundsHtml += "<tr><th>Regulatory Tier-I Capital of previous March</th>";
                            capitalFundsHtml += "<td>" + System.Net.WebUtility.HtmlEncode((ValueAfterDivision(element.PropPubStrValue, divider)).ToString()) + "</td></tr>";
                        }
                    }
                    else
                    {
                        if (element.PropPubStrPrimaryElement.Contains("CapitalInfusion"))
                        {
                            capitalFundsHtml += "<tr><th>Tier-II Capital Infusion during the period (April to date)</th>";
                            capitalFundsHtml += "<td>" + System.Net.WebUtility.HtmlEncode((ValueAfterDivision(element.PropPubStrValue, divider)).ToString()) + "</td></tr>";
                        }
                        if (element.PropPubStrPrimaryElement.Contains("RegulatoryCapital"))
                        {
                            capitalFundsHtml += "<tr><th>Regulatory Tier-II Capital of previous March</th>";
                            capitalFundsHtml += "<td>" + System.Net.WebUtility.HtmlEncode((ValueAfterDivision(element.PropPubStrValue, divider)).ToString()) + "</td></tr>";
                        }
                    }


                }
            }
            // The note row and closing tag are always added, so a return with no matching facts
            // still gets a table with just the heading and the note.
            capitalFundsHtml += "<tr><td colspan='2'>Note: The regulatory capital as per extant guidelines on capital adequacy</td></tr> ";
            capitalFundsHtml += "</Table></br></br>";
            return capitalFundsHtml;
        }
        #endregion
    }
}
