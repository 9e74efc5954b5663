/*
 * Turns one return's instance file into an HTML report. The file is read once into two
 * collections: contexts, with their IDs and dimensions, and facts, with their contextRef, element
 * hash code and value. A fixed series of tables is then built from those collections. Each table
 * is finished in memory and passed to SaveLargeRenderData for the same output file, in the order
 * it should appear, after the file is first emptied. Rows are keyed by context ID, and cells are
 * chosen by dimension or element hash code. Amounts are scaled through ValueAfterDivision with the
 * shared class-level divider, and every cell is HTML-encoded as it is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;
using System.Linq;
using Serilog;
using Renci.SshNet;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Data;
using System.Configuration;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;
using System.Text.RegularExpressions;
using Oracle.ManagedDataAccess.Client;


namespace WelmeTro
{
    public partial class ClsCustomRendering
    {

        #region CRILC HTML
        /// <summary>
        /// Builds the HTML render of one return from its instance file and writes it piece by piece
        /// under RepositoryPath/RenderPath/&lt;intReturnId&gt;/. Pieces are saved in this order:
        /// styles, general info, capital funds, sections 1 to 4, then the signatory table. Only the
        /// bare file name is returned, so callers must combine it with the same base path to reach
        /// the file.
        /// </summary>
        public string CRILCHtmlRendering(int intReturnId, string strInstancePath)
        {
            // Path.Combine throws ArgumentNullException if either app setting is missing, before
            // any file is touched. For return 42 the folder is <RepositoryPath>\<RenderPath>\42.
            string strResultBasePath = System.IO.Path.Combine(ConfigurationManager.AppSettings["RepositoryPath"], ConfigurationManager.AppSettings["RenderPath"], intReturnId.ToString());

            // FileInfo only parses the path here, so the file need not exist yet. Name keeps the
            // extension and drops the folders: "D:\in\CRILC_Instance.xml" gives
            // "CRILC_Instance.xml". A null path throws ArgumentNullException before any folder or
            // file is created.
            string strInstanceFileName = (new System.IO.FileInfo(strInstancePath)).Name;
            // Extension keeps its leading dot and is the text after the last dot of the name. So
            // "CRILC_Instance.v2.xml" gives ".xml", and the rewrite below produces
            // "CRILC_Render.v2.html", leaving the inner ".v2" alone.
            string strFileExt = (new System.IO.FileInfo(strInstancePath)).Extension;
            // "CRILC_Instance.xml" becomes "CRILC_Render.html". Replace strips every occurrence of
            // the extension text and of "_Instance", not only trailing ones. A path with no
            // extension gives an empty strFileExt, and Replace then throws ArgumentException.

            string strHtmlFileName = strInstanceFileName.Replace(strFileExt, "").Replace("_Instance", "_Render") + ".html";

            // The folder name is the return id, so with the same settings two returns never write
            // to one file. Rendering the same return again reuses both the folder and, through the
            // write below, the file.
            if (!Directory.Exists(strResultBasePath))
            {
                // CreateDirectory also creates any missing parent folders. Neither RepositoryPath
                // nor RenderPath has to exist beforehand, provided the process may create them;
                // otherwise the call throws and nothing is written.
                Directory.CreateDirectory(strResultBasePath);
            }

            // Writing empty text creates the file, or empties an earlier render of the same return
            // at this path. Every later piece goes to this same path through SaveLargeRenderData,
            // in the order of the calls.
            File.WriteAllText(Path.Combine(strResultBasePath, strHtmlFileName), "");

            // The style block is fixed text. This builder only carries it to SaveLargeRenderData
            // and is cleared straight after the save.
            StringBuilder strStyle = new StringBuilder();
            // The rules select elements (table, th, td, td:first-child) rather than classes, so
            // they apply to every table written after them. Header cells get a grey background and
            // data cells a white one with light bottom and right borders, and the first data cell
            // in a row also gets a left border.
            strStyle.Append("<style type='text/css'>\r\n    table {\r\nborder:1px;\r\n}\r\nth {\r\nbackground-color:  #C0C0C0;\r\n  padding: 5px 8px;\r\n}\r\ntd {\r\nbackground-color: #ffffff;\r\n  padding: 5px 8px;\r\n}\r\nthead {\r\n \r\n  color: #fff;\r\n}\r\n\r\ntd {\r\n  border-bottom: 1px solid #cecfd5;\r\n  border-right: 1px solid #cecfd5;\r\n}\r\ntd:first-child {\r\n  border-left: 1px solid #cecfd5;\r\n}\r\n</style>\r\n");
            // This is the first piece saved after the file was emptied, so the file begins with
            // the style element. No html or body wrapper is written anywhere, and later pieces
            // follow the style directly.
            SaveLargeRenderData(strStyle.ToString(), Path.Combine(strResultBasePath, strHtmlFileName));
            strStyle.Clear();

            //IL Check
            var objContxt_Il = FunPubGetSegment(strInstancePath);
            // From here on the method works only from these two collections. objContxt_Il gives
            // context IDs with their explicit and typed dimension lists. objContxtReflist_IL gives
            // facts with contextRef, primary element, its hash code, value and dimension list.
            // strInstancePath is not read again below, and nothing below changes either
            // collection.
            var objContxtReflist_IL = FunPubXBRLRendererProcessar(strInstancePath);


            // Both tables are filled by the same loop. This one is saved right after it, while the
            // sign table is kept in memory and saved last.
            string strCRILCHtml_IL = "<Table><tr><th colspan='2'>General Info</th></tr>";

            // This string gets its rows in the same loop as the general info table, but it is
            // closed only after the loop. Nothing between its closing and the final save touches
            // it, so its rows stay exactly as the loop left them.
            string strCRILCHtml_Sign = "<Table><tr><th colspan='2'>Sign Info</th></tr>";


            // The three Crilc constants are empty, since no name fragment is common to every
            // element the switch has a case for, so every fact passes and the switch picks the
            // rows. Row order in both tables follows the order of these facts, not the order
            // of the cases below.
            foreach (ClsContextRef objValue in objContxtReflist_IL.Where(x => x.PropPubStrPrimaryElement.Contains(CrilcEntityInformation)
                                                        || x.PropPubStrPrimaryElement.Contains(CrilcReportInformation)
                                                        || x.PropPubStrPrimaryElement.Contains(CrilcSignInformation)))
            {
                // The hash code picks both the row label and the table that receives it. A code
                // with no case, or with an empty case, gives no row, and a repeated code gives a
                // repeated row.
                switch (objValue.PropPubStrPrimaryElementHashCode)
                {
                    // The switch compares the fact's hash code, not its element name. A new
                    // general info row therefore needs both a constant here and facts whose hash
                    // code equals it. The label text is fixed in the code, and only the value cell
                    // comes from the instance.
                    case constReturnName:

                        // Each row is a header cell with the label followed by a data cell with
                        // the value. These are the two columns that the colspan='2' title spans.
                        strCRILCHtml_IL += "<tr><th>Return Name</th>";

                        // Values from the submitted file are HTML-encoded. A null value encodes to
                        // null and concatenates as an empty cell.
                        strCRILCHtml_IL += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;

                    // The pattern is the same for every row. HtmlEncode turns &, <, > and quotes
                    // into entities, so a value such as "A&B" is stored as "A&amp;B" and shows as
                    // text instead of being read as markup.
                    case constReturnCode:

                        strCRILCHtml_IL += "<tr><th>Return Code</th>";

                        strCRILCHtml_IL += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;

                    case constNameOfReportingInstitution:

                        strCRILCHtml_IL += "<tr><th>Name Of Reporting Institution</th>";

                        strCRILCHtml_IL += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;

                    case constValidationStatus:

                        strCRILCHtml_IL += "<tr><th>Validation Status</th>";

                        strCRILCHtml_IL += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;

                    case constBankCode:

                        strCRILCHtml_IL += "<tr><th>Bank Code</th>";

                        strCRILCHtml_IL += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;


                    // Status values appear exactly as submitted. No mapping from codes to
                    // descriptions is applied anywhere in this table.
                    case constReportStatus:

                        strCRILCHtml_IL += "<tr><th>Report Status</th>";

                        strCRILCHtml_IL += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;

                    // Dates in this table are the raw fact text. Nothing parses or reformats them,
                    // so whatever format the instance uses appears unchanged, and a malformed date
                    // cannot make this step throw.
                    case constReportingPeriodStartDate:

                        strCRILCHtml_IL += "<tr><th>Reporting Period Start Date</th>";

                        strCRILCHtml_IL += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;

                    case constReportForThePeriodEnded:

                        strCRILCHtml_IL += "<tr><th>Report For The Period Ended</th>";

                        strCRILCHtml_IL += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;

                    case constReportingFrequency:

                        strCRILCHtml_IL += "<tr><th>Reporting Frequency</th>";

                        strCRILCHtml_IL += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;

                    case constDateOfAudit:

                        strCRILCHtml_IL += "<tr><th>Date Of Audit</th>";

                        strCRILCHtml_IL += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;

                    // The version is copied as text, so leading zeros or a decimal point in the
                    // value are kept as submitted.
                    case constReturnVersion:

                        strCRILCHtml_IL += "<tr><th>Return Version</th>";

                        strCRILCHtml_IL += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;

                    case constDateOfReport:

                        strCRILCHtml_IL += "<tr><th>Date Of Report</th>";

                        strCRILCHtml_IL += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;

                    // The nil-reporting flag is shown as its raw text, for example "true" rather
                    // than "Yes". Nothing branches on it: the capital funds table and sections 1
                    // to 4 are built whether the flag is set or not.
                    case constWhetherNilReporting:

                        strCRILCHtml_IL += "<tr><th>Whether Nil Reporting</th>";

                        strCRILCHtml_IL += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;

                    // From here on the cases add to the sign table instead of the general info
                    // table. Moving a case from one group to the other moves its row to the other
                    // table; nothing else needs to change.
                    case constNameOfSignatory:

                        strCRILCHtml_Sign += "<tr><th>Name Of Signatory</th>";

                        strCRILCHtml_Sign += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;

                    case constDesignationOfSignatory:

                        strCRILCHtml_Sign += "<tr><th>Designation Of Signatory</th>";

                        strCRILCHtml_Sign += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;

                    case constPlaceOfSignature:

                        strCRILCHtml_Sign += "<tr><th>Place Of Signature</th>";

                        strCRILCHtml_Sign += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;

                    case constDateOfDocumentAuthorisation:

                        strCRILCHtml_Sign += "<tr><th>Date Of Document Authorisation</th>";

                        strCRILCHtml_Sign += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;


                    // The header text says Mobile No while the constant names the authorised
                    // signatory number. Searching the code by label text will not lead to the
                    // constant.
                    case constAuthorisedSignatoryMobileNumber:

                        strCRILCHtml_Sign += "<tr><th>Mobile No Of Signatory</th>";

                        strCRILCHtml_Sign += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;


                    case constEMailIDOfAuthorisedReportingOfficial:

                        strCRILCHtml_Sign += "<tr><th>Email Id Of Signatory</th>";

                        strCRILCHtml_Sign += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;


                    case constAuthorisedSignatoryLandlineNumber:

                        strCRILCHtml_Sign += "<tr><th>Landline No Of Signatory</th>";

                        strCRILCHtml_Sign += "<td>" + System.Net.WebUtility.HtmlEncode(objValue.PropPubStrValue) + "</td></tr>";
                        break;


                    // Codes 13, 14, 211 and 213 pass the filter above but are left out of both
                    // tables.
                    case 13:
                        break;
                    case 14:
                        break;


                    case constGeneralRemarks:
                        break;


                    case constNameOfRegisteredOffice:
                        break;


                    // Any code not listed here falls through and adds nothing to either table.
                    // That includes facts that belong to the capital funds table and to sections 1
                    // to 4, which also pass the filter above.
                    default:
                        break;
                }


            }
            // The sign table is closed below but written only after section 4.
            strCRILCHtml_IL += "</Table></br></br>";

            // The closed general info table is saved as the second piece, straight after the
            // style. A return with no matching facts still gets the title row, so this table
            // always appears in the file.
            SaveLargeRenderData(strCRILCHtml_IL, Path.Combine(strResultBasePath, strHtmlFileName));

            // The sign table ends with a single </br>, where the general info table uses two. This
            // is the last closing the report receives, since this table is saved at the very end.
            strCRILCHtml_Sign += "</Table></br>";

            // Like the general info table, this one is a plain string. Its rows come only from
            // facts whose first dimension domain is one of the tiers collected below.
            string strBfcTierI_II_Il = "<Table><tr><th colspan='2'>Capital Funds of the Bank</th></tr>";


            // Holds tier domain names in the order their contexts appear in objContxt_Il. That
            // order decides which tiers are shown and whether Tier-I or Tier-II rows come first.
            List<string> lstBfcTierTypeIL = new List<string>();


            // The context ID must contain CrilcBfc and carry a dimension literally named
            // "BfcTierType". The loop below also requires a dimension equal to CrilcBfcTierType,
            // so both tests must hold.
            var objBfc_Il = objContxt_Il.Where(x => x.PropPubStrContextID.Contains(CrilcBfc)
                                                 && x.PropPubLstDimDom.Any(y => y.PropPubStrDimension == "BfcTierType"));


            // Count() runs the query once only to test for a match, and the foreach below runs it
            // again with the tier-dimension test. If nothing matches, the list stays empty and the
            // table holds only its title and the note.
            if (objBfc_Il.Count() > 0)
            {
                foreach (ClsContext objContxtbfc in objBfc_Il.Where(x => x.PropPubLstDimDom.Any(y => y.PropPubStrDimension == CrilcBfcTierType)))
                {
                    // && binds tighter than ||, so this reads (asof and TierI) or (asof and
                    // TierII). "TierIIMember" does not contain "TierIMember", so a context matches
                    // at most one branch. "asof" may appear anywhere in the ID.
                    if (objContxtbfc.PropPubStrContextID.Contains("asof") && objContxtbfc.PropPubStrContextID.Contains("TierIMember")
                        || objContxtbfc.PropPubStrContextID.Contains("asof") && objContxtbfc.PropPubStrContextID.Contains("TierIIMember"))
                    {
                        // The tier is read from the first dimension entry, so that entry has to be
                        // the tier dimension. A domain added twice makes its rows appear twice.
                        lstBfcTierTypeIL.Add(objContxtbfc.PropPubLstDimDom[0].PropPubStrDomain);

                    }

                }
            }

            // Every tier in the list starts a new pass over the whole fact list. With N collected
            // tiers the facts are scanned N times, and the rows follow the list order.
            foreach (var tierMemberType in lstBfcTierTypeIL)
            {

                // A fact whose contextRef carries no member, such as asof_<date>, is passed over
                // before its first dimension entry is read.
                foreach (ClsContextRef objContextBfcFltrIL in objContxtReflist_IL.Where(x => x.PropPubLstDimDom.Count > 0 && x.PropPubLstDimDom[0].PropPubStrDomain == tierMemberType))
                {
                    // Only elements whose names contain "CapitalInfusion" or "RegulatoryCapital"
                    // give rows, one per matching fact and in fact order. Other facts in the tier
                    // are ignored.
                    switch (objContextBfcFltrIL.PropPubLstDimDom[0].PropPubStrDomain)
                    {
                        // The comparison is exact and case-sensitive. A domain whose text differs
                        // from "TierIMember" in any way, such as a prefix, reaches default and
                        // adds no row, even though its context ID passed the Contains test when
                        // the list was built.
                        case "TierIMember":
                            // The two tests are separate ifs, not if-else. An element name
                            // containing both "CapitalInfusion" and "RegulatoryCapital" would add
                            // two rows for one fact.
                            if (objContextBfcFltrIL.PropPubStrPrimaryElement.Contains("CapitalInfusion"))
                            {
                                strBfcTierI_II_Il += "<tr><th>Tier-I Capital Infusion during the period (April to date)</th>";
                                // Amounts go through ValueAfterDivision with the class-level
                                // divider. The same divider is used for every scaled amount in the
                                // report.
                                strBfcTierI_II_Il += "<td>" + System.Net.WebUtility.HtmlEncode(ValueAfterDivision(objContextBfcFltrIL.PropPubStrValue, divider).ToString()) + "</td></tr>";

                            }
                            if (objContextBfcFltrIL.PropPubStrPrimaryElement.Contains("RegulatoryCapital"))
                            {
                                strBfcTierI_II_Il += "<tr><th>Regulatory Tier-I Capital of previous March</th>";
                                strBfcTierI_II_Il += "<td>" + System.Net.WebUtility.HtmlEncode(ValueAfterDivision(objContextBfcFltrIL.PropPubStrValue, divider).ToString()) + "</td></tr>";

                            }



                            // Leaving the Tier-I case after both name tests. A Tier-I fact
                            // matching neither test adds nothing.
                            break;

                        // This case mirrors Tier-I with Tier-II labels. It uses the same two name
                        // tests and the same divider, so the two tiers always render in the same
                        // format.
                        case "TierIIMember":
                            if (objContextBfcFltrIL.PropPubStrPrimaryElement.Contains("CapitalInfusion"))
                            {
                                strBfcTierI_II_Il += "<tr><th>Tier-II Capital Infusion during the period (April to date)</th>";
                                strBfcTierI_II_Il += "<td>" + System.Net.WebUtility.HtmlEncode(ValueAfterDivision(objContextBfcFltrIL.PropPubStrValue, divider).ToString()) + "</td></tr>";

                            }
                            if (objContextBfcFltrIL.PropPubStrPrimaryElement.Contains("RegulatoryCapital"))
                            {
                                strBfcTierI_II_Il += "<tr><th>Regulatory Tier-II Capital of previous March</th>";
                                strBfcTierI_II_Il += "<td>" + System.Net.WebUtility.HtmlEncode(ValueAfterDivision(objContextBfcFltrIL.PropPubStrValue, divider).ToString()) + "</td></tr>";

                            }
                            break;

                        // Reached by any tier domain other than the two exact strings above. No
                        // row is added for it.
                        default:
                            break;
                    }



                }

            }
            // The note row is added even when no tier rows were found.
            strBfcTierI_II_Il += "<tr><td colspan='2'>Note: The regulatory capital as per extant guidelines on capital adequacy</td></tr> ";
            // Closed with two breaks, like the general info table, and then saved as the third
            // piece.
            strBfcTierI_II_Il += "</Table></br></br>";
            SaveLargeRenderData(strBfcTierI_II_Il, Path.Combine(strResultBasePath, strHtmlFileName));

            //IL1
            StringBuilder strCRILCHtml_IL1 = new StringBuilder();
            // 76 columns: Sr No plus the 75 data cells of each strIL1 row. Changing a column means
            // changing this header, the second header row, the array width and the indices in both
            // switches below.
            strCRILCHtml_IL1.Append("<Table><tr><th colspan='76'>Section 1 - Exposure to Large Borrowers (Global Operations, i.e., Domestic Operations and/or Overseas Operations of Indian Banks, if any)</th></tr>");
            // In the first header row every single column has rowspan='2', and only the two amount
            // groups use colspan. The second row therefore holds just the 16 sub-headers, and
            // their order must match the array indices they sit above.
            strCRILCHtml_IL1.Append("<tr><th rowspan='2'>Sr No</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>PAN Number*</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Customer Name*</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>LEI</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>CIN</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Group Code*</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Group Name*</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Industry Code*</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Industry Name*</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Sector Code</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Banking Arrangement*</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Lead Bank Name*</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Internal Rating</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>External Rating</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Assets Classification*</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Date of NPA Classification</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Date from which Restructuring Scheme became effective, if any of the facility is restructured</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Borrower Classified as Wilful Default*</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Date of Classification as Wilful Default </th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Whether classified as Fraud</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Date of classification as Fraud</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>NPA due to foreign country regulation (Yes/No)</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Special Mention Accounts(SMA)*</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Date of SMA Classification</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Resolution Plan Status*</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Date of filing with NCLT</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Date of addmission in NCLT</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Loan Buyout/Takeover Status</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Date of Buyout/Takeover</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Whether having CC/OD facility</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Aggregate Fund based Working Capital Limit</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>of which, intra-day credit limit</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Limit Sanctioned - Funded</th>");
            // Its nine sub-columns line up with array indices 32 to 40, from cash credit to total
            // funded. The 32 cells before this heading are Sr No plus indices 0 to 31.
            strCRILCHtml_IL1.Append("<th colspan='9'>Amount Outstanding - Funded</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Amount Eligible for netting from Funded Exposure</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Funded Credit Exposure</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Secured Funded Amount</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Limit Sanctioned - Non Funded</th>");
            // Its seven sub-columns line up with indices 45 to 51, from letter of credit to total
            // non funded. The single columns after this heading run from index 52 up to index 74.
            strCRILCHtml_IL1.Append("<th colspan='7'>Amount Outstanding - Non Funded</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Amount Eligible for netting from Non Funded Exposure</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Non Funded Credit Exposure</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Total Limit Sanctioned to the Borrower</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Total Amount Outstanding (Funded + Non Funded)</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Of Which Additional Finance Which are Classified as Standard</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Total Credit Exposure (TCE)</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Total Credit Exposures (Post CRM and post CCF)</th>");
            // This column and "TE as % of Capital Funds" sit over indices 59 and 64. These are the
            // two cells filled by multiplying by 100 rather than through the divider.
            strCRILCHtml_IL1.Append("<th rowspan='2'>TCE as % of Capital Funds</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Total Investment Exposure</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Total Exposure (TE)</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>of TE, Foreign currency Exposure (in INR)</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Total Exposure (Post CRM and post CCF)</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>TE as % of Capital Funds</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Of TE, Exposure through Overseas' Branches of Indian Banks</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Total Provisions Held For NPAs</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>DICGC / ECGC / CGMTMSE / Other claims</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Of the Total Amount Outstanding (Funded and Non-Funded), Unsecured Amount Outstanding</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Balance in Current Account</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Amount technically/prudentially Written Off - Outstanding in memo/shadow heads, etc</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Date When Prudentially / Technically Written Off</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Write offs through settlement12</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Other Write offs13</th>");
            strCRILCHtml_IL1.Append("<th rowspan='2'>Total Written off </th></tr>");
            //sections column headers
            strCRILCHtml_IL1.Append("<tr><th>Cash Credit/ Overdraft</th>");
            strCRILCHtml_IL1.Append("<th>Working Capital Demand Loan (including CPs)</th>");
            strCRILCHtml_IL1.Append("<th>Inland Bills</th>");
            strCRILCHtml_IL1.Append("<th>Packing Credit</th>");
            strCRILCHtml_IL1.Append("<th>Export Bills</th>");
            strCRILCHtml_IL1.Append("<th>Term Loan</th>");
            strCRILCHtml_IL1.Append("<th>Bills discounted in respect of sales on deferred payment basis</th>");
            strCRILCHtml_IL1.Append("<th>Other Funded Outstanding</th>");
            strCRILCHtml_IL1.Append("<th>Total Funded - Outstanding</th>");
            strCRILCHtml_IL1.Append("<th>Letter of Credit</th>");
            strCRILCHtml_IL1.Append("<th>Guarantees</th>");
            strCRILCHtml_IL1.Append("<th>Acceptances</th>");
            strCRILCHtml_IL1.Append("<th>Foreign Exchange Contracts</th>");
            strCRILCHtml_IL1.Append("<th>Interest Rate Derivatives (incl FX Interest Rate Derivatives)</th>");
            strCRILCHtml_IL1.Append("<th>Other Non-Funded Outstanding</th>");
            // The second header row ends after the 16th sub-header. The cells in it are placed,
            // left to right, under the colspan headings of the row above.
            strCRILCHtml_IL1.Append("<th>Total Non Funded - Outstanding</th></tr>");

            //data rows
            int nCount = 0;
            // Sections 1, 2 and 4 use this key list, and it is replaced with a fresh list before
            // each reuse. Keys found for one set of rows never carry over into the next.
            List<string> lstasof_str = new List<string>();
            // Borrower candidates are chosen only by text in the context ID. Any ID containing
            // "BORROWERINFORMATION" is taken here, and the loop below narrows the set further.
            List<ClsContext> lstIL1 = objContxt_Il.Where(x => x.PropPubStrContextID.Contains("BORROWERINFORMATION")).ToList();
            if (lstIL1.Count() > 0)
            {
                // Only contexts with a typed dimension named BorrowerIt become borrower rows.
                foreach (ClsContext item in lstIL1.Where(x => x.PropPubStrContextID.Contains("asof") && x.PropPubLstTypedDimDom.Any(y => y.PropPubStrDimension == "BorrowerIt")))
                {

                    // Contains("asof") admits IDs with "asof" anywhere, but only IDs starting with
                    // "asof_" become rows. Removing the five-character prefix leaves the key that
                    // facts are matched on: "asof_B001" gives "B001".
                    if (item.PropPubStrContextID.StartsWith("asof_"))
                    {
                        lstasof_str.Add(item.PropPubStrContextID.Remove(0, 5));
                        // nCount counts only the keys actually added. It always equals the list's
                        // length, which sizes the array exactly.
                        nCount++;
                    }
                }
            }
            // nCount and the key list grow together, so there is exactly one array row per key.
            // Cells never filled stay null and render as empty cells.
            string[,] strIL1 = new string[nCount, 75];
            // nRowCount moves on once per key, whether or not any fact matched. Row i therefore
            // always belongs to key i, and a key with no facts shows as a row of empty cells.
            int nRowCount = 0;
            // Keys are visited in the order their contexts were found, so the order of borrower
            // rows follows the order of contexts in objContxt_Il.
            foreach (string asof_str in lstasof_str)
            {
                // A fact belongs to this row when its contextRef is "asof_" plus the key. The
                // query is lazy and runs in the fact loop below.
                IEnumerable<ClsContextRef> ilAsOF = objContxtReflist_IL.Where(x => x.PropPubStrContextRef == "asof_" + asof_str);

                // First() finds a match because the key was cut from a context with this exact ID.
                // If two contexts share the ID, the typed dimensions come from the first one.
                foreach (var item in objContxt_Il.Where(x => x.PropPubStrContextID == "asof_" + asof_str).First().PropPubLstTypedDimDom)
                {
                    // Typed dimension codes fill the identifier columns, and throughout section 1
                    // a code's array index is the code minus 1001. For example, 1005 goes to index
                    // 4, the Group Code column.
                    switch (item.PropPubStrDimensionHashCode)
                    {
                        // Typed dimension domains carry identifying values, so the PAN and
                        // customer name come from the context, not from facts. A context without
                        // one of these dimensions leaves that cell empty.
                        case constCustomerPermanentAccountNumberAxis:
                            strIL1[nRowCount, 0] = item.PropPubStrDomain;
                            break;

                        case constCustomerNameAxis:
                            strIL1[nRowCount, 1] = item.PropPubStrDomain;
                            break;

                        // Group code and group name go to 4 and 5, between CIN at 3 and industry
                        // code at 6, which matches the header order.
                        case constGroupBorrowerCode:
                            strIL1[nRowCount, 4] = item.PropPubStrDomain;
                            break;

                        case constGroupAxis:
                            strIL1[nRowCount, 5] = item.PropPubStrDomain;
                            break;

                        case constIndustryCodeAxis:
                            strIL1[nRowCount, 6] = item.PropPubStrDomain;
                            break;

                        case constIndustryNameAxis:
                            strIL1[nRowCount, 7] = item.PropPubStrDomain;
                            break;

                        // Lead bank name also comes from the context, at index 10. It sits between
                        // the banking arrangement at 9 and the internal rating at 11, both of
                        // which come from facts.
                        case constLeadBankNameAxis:
                            strIL1[nRowCount, 10] = item.PropPubStrDomain;
                            break;

                        // Dimensions with other hash codes are ignored. Stored domain values stay
                        // raw and are encoded only when the row is written.
                        default:
                            break;
                    }

                }

                // Fact codes follow the same code-minus-1001 rule. Indices 2 to 28 are copied as
                // text. From 29 on, amounts are scaled, except 59 and 64, which are ratios shown
                // as percentages, and 71, a date. A later fact with the same code overwrites the
                // cell.
                foreach (var item in ilAsOF)
                {
                    // Each fact is tested once against the codes below. Codes this section does
                    // not list, such as those used only by section 3 or 4, are skipped.
                    switch (item.PropPubStrPrimaryElementHashCode)
                    {
                        // LEI and CIN come from facts at indices 2 and 3, while the PAN and name
                        // beside them come from the context.
                        case constLegalEntityIdentifier:
                            strIL1[nRowCount, 2] = item.PropPubStrValue;
                            break;


                        case constCorporateIdentityNumber:
                            strIL1[nRowCount, 3] = item.PropPubStrValue;
                            break;

                        case constSectorCodeMaster:
                            strIL1[nRowCount, 8] = item.PropPubStrValue;
                            break;

                        case constBankingArrangementMaster:
                            strIL1[nRowCount, 9] = item.PropPubStrValue;
                            break;

                        case constInternalRating:
                            strIL1[nRowCount, 11] = item.PropPubStrValue;
                            break;

                        case constExternalRating:
                            strIL1[nRowCount, 12] = item.PropPubStrValue;
                            break;

                        case constAssetClassificationRLCMaster:
                            strIL1[nRowCount, 13] = item.PropPubStrValue;
                            break;

                        // Dates are copied as raw text with no parsing. An unexpected format still
                        // renders, and the assignment itself cannot throw.
                        case constDateOfNPAClassifiaction:
                            strIL1[nRowCount, 14] = item.PropPubStrValue;
                            break;

                        case constDateFromWhichRestructuringSchemeBecameEfectiveIfAnyOfTheFacilityIsRestructured:
                            strIL1[nRowCount, 15] = item.PropPubStrValue;
                            break;

                        case constBorrowerClassificationMaster:
                            strIL1[nRowCount, 16] = item.PropPubStrValue;
                            break;

                        case constDateOfClassificationAsWilfulDefault:
                            strIL1[nRowCount, 17] = item.PropPubStrValue;
                            break;

                        case constWhetherClassifiedAsRFAOrFraud:
                            strIL1[nRowCount, 18] = item.PropPubStrValue;
                            break;

                        case constDateOfClassificationAsRFAOrFraud:
                            strIL1[nRowCount, 19] = item.PropPubStrValue;
                            break;

                        case constNPADueToForeignCountryRegulation:
                            strIL1[nRowCount, 20] = item.PropPubStrValue;
                            break;

                        case constTypeOfSMAMaster:
                            strIL1[nRowCount, 21] = item.PropPubStrValue;
                            break;

                        case constDateOfSMAClassifiaction:
                            strIL1[nRowCount, 22] = item.PropPubStrValue;
                            break;

                        case constResolutionPlanStatusMaster:
                            strIL1[nRowCount, 23] = item.PropPubStrValue;
                            break;

                        case constDateOfFilingWithNCLT:
                            strIL1[nRowCount, 24] = item.PropPubStrValue;
                            break;

                        case constDateOfAdmissionInNCLT:
                            strIL1[nRowCount, 25] = item.PropPubStrValue;
                            break;

                        case constLoanBuyoutOrTakeoverStatusMaster:
                            strIL1[nRowCount, 26] = item.PropPubStrValue;
                            break;

                        case constDateOfBuyoutOrTakeover:
                            strIL1[nRowCount, 27] = item.PropPubStrValue;
                            break;

                        // Index 28 is the CC/OD flag and is the last text column. Everything after
                        // it except 59, 64 and 71 is an amount.
                        case constWhetherHavingCCOrODFacility:
                            // This flag is stored as text, so it keeps the spelling used in the
                            // instance.
                            strIL1[nRowCount, 28] = item.PropPubStrValue;
                            break;

                        case constAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                            // Scaled cells store the ToString text of ValueAfterDivision's result.
                            // The cell shows the scaled figure, never the raw fact text.
                            strIL1[nRowCount, 29] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constIntradayCreditLimitOfAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                            strIL1[nRowCount, 30] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateLimitSanctionedForFundedExposure:
                            strIL1[nRowCount, 31] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForCashAndCreditOverdraft:
                            strIL1[nRowCount, 32] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForWorkingCapitalDemandLoan:
                            strIL1[nRowCount, 33] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForInlandBills:
                            strIL1[nRowCount, 34] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForPackingCredit:
                            strIL1[nRowCount, 35] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;


                        case constAmountOutstandingForFundedExposureForExportBills:
                            strIL1[nRowCount, 36] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForTermLoan:
                            strIL1[nRowCount, 37] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForBillsDiscountedInRespectOfSalesOnDeferredPaymentBasis:
                            strIL1[nRowCount, 38] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForOtherFundedExposures:
                            strIL1[nRowCount, 39] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateAmountOutstandingForFundedExposure:
                            strIL1[nRowCount, 40] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountEligibleForNettingFromFundedExposure:
                            strIL1[nRowCount, 41] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constFundedCreditExposure:
                            strIL1[nRowCount, 42] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateAmountOutstandingForSecuredFundedExposure:
                            strIL1[nRowCount, 43] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateLimitSanctionedForNonFundedExposure:
                            strIL1[nRowCount, 44] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForNonFundedExposureForLetterOfCredit:
                            strIL1[nRowCount, 45] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForNonFundedExposureForGuarantees:
                            strIL1[nRowCount, 46] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForNonFundedExposureForAcceptances:
                            strIL1[nRowCount, 47] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOfForeignExchangeContracts:
                            strIL1[nRowCount, 48] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOfInterestRateDerivativesIncludingForeignInterestRateDerivatives:
                            strIL1[nRowCount, 49] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForOtherNonFundedExposures:
                            strIL1[nRowCount, 50] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateAmountOutstandingForNonFundedExposure:
                            strIL1[nRowCount, 51] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountEligibleForNettingFromNonFundedExposure:
                            strIL1[nRowCount, 52] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constNonFundedCreditExposure:
                            strIL1[nRowCount, 53] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateLimitSanctioned:
                            strIL1[nRowCount, 54] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateAmountOutstanding:
                            strIL1[nRowCount, 55] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constTotalAmountOutstandingOfWhichAdditionalFinanceClassifiedAsStandard:
                            strIL1[nRowCount, 56] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateCreditExposure:
                            strIL1[nRowCount, 57] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateCreditExposurePostCRMAndPostCCF:
                            strIL1[nRowCount, 58] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;


                        case constAggregateCreditExposureAsPercentageOfCapitalFunds:
                            strIL1[nRowCount, 59] = (Convert.ToDouble(item.PropPubStrValue) * 100).ToString();
                            break;

                        case constAggregateInvestmentExposure:
                            strIL1[nRowCount, 60] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateExposure:
                            strIL1[nRowCount, 61] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constOfTotalExposureForeignCurrencyExposure:
                            strIL1[nRowCount, 62] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateExposurePostCRMAndPostCCF:
                            strIL1[nRowCount, 63] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateExposureAsPercentageOfCapitalFunds:
                            // This exposure ratio gets the same conversion and no divider, so
                            // "0.25" shows as "25". A null value here also shows "0".
                            strIL1[nRowCount, 64] = (Convert.ToDouble(item.PropPubStrValue) * 100).ToString();
                            break;

                        case constExposureThroughOverseasBranchesOfIndianBanksOutOfTotalExposure:
                            strIL1[nRowCount, 65] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOfAggregateProvisionsHeldForNPAs:
                            strIL1[nRowCount, 66] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constDICGCAndOtherClaims:
                            strIL1[nRowCount, 67] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOfUnsecuredAmountOutstandingOfTotalAmountOutstanding:
                            strIL1[nRowCount, 68] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constBalanceInCurrentAccounts:
                            strIL1[nRowCount, 69] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;


                        case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                            strIL1[nRowCount, 70] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                            // Index 71 is the write-off date, so it is copied without scaling.
                            strIL1[nRowCount, 71] = item.PropPubStrValue;
                            break;

                        case constWriteOffThroughSettlement:
                            strIL1[nRowCount, 72] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;


                        case constOtherWriteOffs:
                            strIL1[nRowCount, 73] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateWriteOffs:
                            strIL1[nRowCount, 74] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;




                        default:
                            break;
                    }

                }
                nRowCount++;
            }

            // The serial number is the array row plus one, not a value from the instance.
            for (int i = 0; i < strIL1.GetLength(0); i++)
            {
                // Each row writes 76 cells: the serial number, then every array column whether it
                // was filled or not. This keeps the cells aligned with the 76 header columns.
                strCRILCHtml_IL1.Append("<tr>");
                strCRILCHtml_IL1.Append("<td>" + (i + 1).ToString() + "</td>");
                for (int j = 0; j < strIL1.GetLength(1); j++)
                {
                    // Every cell is encoded on the way out, whether it came from a dimension
                    // domain or from a fact. Identifiers such as customer names are therefore
                    // shown as text as well.
                    strCRILCHtml_IL1.Append("<td>" + System.Net.WebUtility.HtmlEncode(strIL1[i, j]) + "</td>");
                }
                strCRILCHtml_IL1.Append("</tr>");
            }


            //group
            var Group_Info = objContxt_Il.Where(x => x.PropPubStrContextID.Contains("GROUPINFORMATION")).ToList();
            // A fresh list, so the group keys start empty. The borrower keys have already been
            // used for the rows above.
            lstasof_str = new List<string>();
            // Group contexts are chosen like borrowers, but they need a typed dimension named
            // "GroupIt" instead of "BorrowerIt". ToList fixes the set before it is counted and
            // looped.
            List<ClsContext> lstGroupContexts = Group_Info.Where(x => x.PropPubStrContextID.Contains("asof") && x.PropPubLstTypedDimDom.Any(y => y.PropPubStrDimension == "GroupIt")).ToList();
            nCount = 0;
            if (lstGroupContexts.Count > 0)
            {
                foreach (ClsContext item in lstGroupContexts)
                {
                    if (item.PropPubStrContextID.StartsWith("asof_"))
                    {
                        lstasof_str.Add(item.PropPubStrContextID.Remove(0, 5));
                        nCount++;
                    }
                }
            }
            // strIL1 can be replaced here because the borrower rows are already in the builder.
            strIL1 = new string[nCount, 75];
            nRowCount = 0;
            foreach (string item in lstasof_str)
            {
                // ToList runs the fact filter once here, while the borrower loop leaves it lazy.
                // Both give the same facts in the same order.
                List<ClsContextRef> ref_items = objContxtReflist_IL.Where(x => x.PropPubStrContextRef == "asof_" + item).ToList();
                // Group rows use the same dimension mapping as borrower rows. A group context
                // carrying a PAN, name, group or industry dimension fills those cells as well.
                foreach (var itemG in objContxt_Il.Where(x => x.PropPubStrContextID == "asof_" + item).First().PropPubLstTypedDimDom)
                {
                    switch (itemG.PropPubStrDimensionHashCode)
                    {
                        case constCustomerPermanentAccountNumberAxis:
                            strIL1[nRowCount, 0] = itemG.PropPubStrDomain;
                            break;

                        case constCustomerNameAxis:
                            strIL1[nRowCount, 1] = itemG.PropPubStrDomain;
                            break;

                        case constGroupBorrowerCode:
                            strIL1[nRowCount, 4] = itemG.PropPubStrDomain;
                            break;

                        case constGroupAxis:
                            strIL1[nRowCount, 5] = itemG.PropPubStrDomain;
                            break;

                        case constIndustryCodeAxis:
                            strIL1[nRowCount, 6] = itemG.PropPubStrDomain;
                            break;

                        case constIndustryNameAxis:
                            strIL1[nRowCount, 7] = itemG.PropPubStrDomain;
                            break;

                        case constLeadBankNameAxis:
                            strIL1[nRowCount, 10] = itemG.PropPubStrDomain;
                            break;

                        default:
                            break;
                    }

                }

                // Group facts use the same 75-column mapping as borrower facts, so group figures
                // line up under the same headers.
                foreach (var itemG in ref_items)
                {
                    switch (itemG.PropPubStrPrimaryElementHashCode)
                    {
                        case constLegalEntityIdentifier:
                            strIL1[nRowCount, 2] = itemG.PropPubStrValue;
                            break;


                        case constCorporateIdentityNumber:
                            strIL1[nRowCount, 3] = itemG.PropPubStrValue;
                            break;

                        case constSectorCodeMaster:
                            strIL1[nRowCount, 8] = itemG.PropPubStrValue;
                            break;

                        case constBankingArrangementMaster:
                            strIL1[nRowCount, 9] = itemG.PropPubStrValue;
                            break;

                        case constInternalRating:
                            strIL1[nRowCount, 11] = itemG.PropPubStrValue;
                            break;

                        case constExternalRating:
                            strIL1[nRowCount, 12] = itemG.PropPubStrValue;
                            break;

                        case constAssetClassificationRLCMaster:
                            strIL1[nRowCount, 13] = itemG.PropPubStrValue;
                            break;

                        case constDateOfNPAClassifiaction:
                            strIL1[nRowCount, 14] = itemG.PropPubStrValue;
                            break;

                        case constDateFromWhichRestructuringSchemeBecameEfectiveIfAnyOfTheFacilityIsRestructured:
                            strIL1[nRowCount, 15] = itemG.PropPubStrValue;
                            break;

                        case constBorrowerClassificationMaster:
                            strIL1[nRowCount, 16] = itemG.PropPubStrValue;
                            break;

                        case constDateOfClassificationAsWilfulDefault:
                            strIL1[nRowCount, 17] = itemG.PropPubStrValue;
                            break;

                        case constWhetherClassifiedAsRFAOrFraud:
                            strIL1[nRowCount, 18] = itemG.PropPubStrValue;
                            break;

                        case constDateOfClassificationAsRFAOrFraud:
                            strIL1[nRowCount, 19] = itemG.PropPubStrValue;
                            break;

                        case constNPADueToForeignCountryRegulation:
                            strIL1[nRowCount, 20] = itemG.PropPubStrValue;
                            break;

                        case constTypeOfSMAMaster:
                            strIL1[nRowCount, 21] = itemG.PropPubStrValue;
                            break;

                        case constDateOfSMAClassifiaction:
                            strIL1[nRowCount, 22] = itemG.PropPubStrValue;
                            break;

                        case constResolutionPlanStatusMaster:
                            strIL1[nRowCount, 23] = itemG.PropPubStrValue;
                            break;

                        case constDateOfFilingWithNCLT:
                            strIL1[nRowCount, 24] = itemG.PropPubStrValue;
                            break;

                        case constDateOfAdmissionInNCLT:
                            strIL1[nRowCount, 25] = itemG.PropPubStrValue;
                            break;

                        case constLoanBuyoutOrTakeoverStatusMaster:
                            strIL1[nRowCount, 26] = itemG.PropPubStrValue;
                            break;

                        case constDateOfBuyoutOrTakeover:
                            strIL1[nRowCount, 27] = itemG.PropPubStrValue;
                            break;

                        case constWhetherHavingCCOrODFacility:
                            strIL1[nRowCount, 28] = itemG.PropPubStrValue;
                            break;

                        case constAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                            strIL1[nRowCount, 29] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constIntradayCreditLimitOfAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                            strIL1[nRowCount, 30] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateLimitSanctionedForFundedExposure:
                            strIL1[nRowCount, 31] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForCashAndCreditOverdraft:
                            strIL1[nRowCount, 32] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForWorkingCapitalDemandLoan:
                            strIL1[nRowCount, 33] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForInlandBills:
                            strIL1[nRowCount, 34] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForPackingCredit:
                            strIL1[nRowCount, 35] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForExportBills:
                            strIL1[nRowCount, 36] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForTermLoan:
                            strIL1[nRowCount, 37] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForBillsDiscountedInRespectOfSalesOnDeferredPaymentBasis:
                            strIL1[nRowCount, 38] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForOtherFundedExposures:
                            strIL1[nRowCount, 39] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateAmountOutstandingForFundedExposure:
                            strIL1[nRowCount, 40] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountEligibleForNettingFromFundedExposure:
                            strIL1[nRowCount, 41] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constFundedCreditExposure:
                            strIL1[nRowCount, 42] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateAmountOutstandingForSecuredFundedExposure:
                            strIL1[nRowCount, 43] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateLimitSanctionedForNonFundedExposure:
                            strIL1[nRowCount, 44] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForNonFundedExposureForLetterOfCredit:
                            strIL1[nRowCount, 45] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForNonFundedExposureForGuarantees:
                            strIL1[nRowCount, 46] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForNonFundedExposureForAcceptances:
                            strIL1[nRowCount, 47] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOfForeignExchangeContracts:
                            strIL1[nRowCount, 48] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOfInterestRateDerivativesIncludingForeignInterestRateDerivatives:
                            strIL1[nRowCount, 49] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOutstandingForFundedExposureForOtherNonFundedExposures:
                            strIL1[nRowCount, 50] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateAmountOutstandingForNonFundedExposure:
                            strIL1[nRowCount, 51] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountEligibleForNettingFromNonFundedExposure:
                            strIL1[nRowCount, 52] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constNonFundedCreditExposure:
                            strIL1[nRowCount, 53] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateLimitSanctioned:
                            strIL1[nRowCount, 54] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateAmountOutstanding:
                            strIL1[nRowCount, 55] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constTotalAmountOutstandingOfWhichAdditionalFinanceClassifiedAsStandard:
                            strIL1[nRowCount, 56] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateCreditExposure:
                            strIL1[nRowCount, 57] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateCreditExposurePostCRMAndPostCCF:
                            strIL1[nRowCount, 58] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateCreditExposureAsPercentageOfCapitalFunds:
                            // This is the same ratio-to-percent conversion as for borrowers, with
                            // the same culture and parsing rules.
                            strIL1[nRowCount, 59] = (Convert.ToDouble(itemG.PropPubStrValue) * 100).ToString();
                            break;

                        case constAggregateInvestmentExposure:
                            strIL1[nRowCount, 60] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateExposure:
                            strIL1[nRowCount, 61] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constOfTotalExposureForeignCurrencyExposure:
                            strIL1[nRowCount, 62] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateExposurePostCRMAndPostCCF:
                            strIL1[nRowCount, 63] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateExposureAsPercentageOfCapitalFunds:
                            strIL1[nRowCount, 64] = (Convert.ToDouble(itemG.PropPubStrValue) * 100).ToString();
                            break;

                        case constExposureThroughOverseasBranchesOfIndianBanksOutOfTotalExposure:
                            strIL1[nRowCount, 65] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOfAggregateProvisionsHeldForNPAs:
                            strIL1[nRowCount, 66] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constDICGCAndOtherClaims:
                            strIL1[nRowCount, 67] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountOfUnsecuredAmountOutstandingOfTotalAmountOutstanding:
                            strIL1[nRowCount, 68] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constBalanceInCurrentAccounts:
                            strIL1[nRowCount, 69] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                            strIL1[nRowCount, 70] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                            strIL1[nRowCount, 71] = itemG.PropPubStrValue;
                            break;

                        case constWriteOffThroughSettlement:
                            strIL1[nRowCount, 72] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constOtherWriteOffs:
                            strIL1[nRowCount, 73] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateWriteOffs:
                            strIL1[nRowCount, 74] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        default:
                            break;
                    }

                }

                nRowCount++;
            }


            // Each group context gives one row, labelled "Total" in place of a serial number.
            for (int k = 0; k < strIL1.GetLength(0); k++)
            {
                strCRILCHtml_IL1.Append("<tr>");
                // Group rows come after all borrower rows in the same table, so they appear at its
                // foot. A return with several groups gets several rows, each labelled Total and
                // none numbered.
                strCRILCHtml_IL1.Append("<td>Total</td>");
                for (int j = 0; j < strIL1.GetLength(1); j++)
                {
                    strCRILCHtml_IL1.Append("<td>" + System.Net.WebUtility.HtmlEncode(strIL1[k, j]) + "</td>");
                }
                strCRILCHtml_IL1.Append("</tr>");
            }
            // The closing tag is lower-case while the opening one is "<Table>". HTML tag names are
            // case-insensitive, so the two still pair up.
            strCRILCHtml_IL1.Append("</table></br></br>");





            // Section 1 is saved as the fourth piece, after the capital funds table.
            SaveLargeRenderData(strCRILCHtml_IL1.ToString(), Path.Combine(strResultBasePath, strHtmlFileName));


            strCRILCHtml_IL1.Clear();


            //IL2
            StringBuilder strCRILCHtml_IL2 = new StringBuilder();
            // 16 columns: Sr No plus 15 data cells.
            strCRILCHtml_IL2.Append("<Table><tr><th colspan='16'>Section 2 - Reporting of Technically/Prudentially Written-off Accounts</th></tr>");
            // Section 2 has a single header row with no rowspan, so the columns are Sr No followed
            // by array indices 0 to 14 in order.
            strCRILCHtml_IL2.Append("<tr><th>Sr No</th>");
            strCRILCHtml_IL2.Append("<th>PAN Number</th>");
            strCRILCHtml_IL2.Append("<th>Customer Name</th>");
            strCRILCHtml_IL2.Append("<th>Group Code</th>");
            strCRILCHtml_IL2.Append("<th>Group Name</th>");
            strCRILCHtml_IL2.Append("<th>Industry Code</th>");
            strCRILCHtml_IL2.Append("<th>Industry Name</th>");
            strCRILCHtml_IL2.Append("<th>Borrower Classified as Wilful Default</th>");
            strCRILCHtml_IL2.Append("<th>Date of Classification as Wilful Default</th>");
            strCRILCHtml_IL2.Append("<th>Whether classified as Fraud</th>");
            strCRILCHtml_IL2.Append("<th>Date of classification as Fraud</th>");
            strCRILCHtml_IL2.Append("<th>Amount technically/prudentially Written Off - Outstanding in memo/shadow heads, etc</th>");
            strCRILCHtml_IL2.Append("<th>Date When Prudentially / Technically Written Off </th>");
            strCRILCHtml_IL2.Append("<th>Write offs through settlement2</th>");
            strCRILCHtml_IL2.Append("<th>Other Write offs3</th>");
            strCRILCHtml_IL2.Append("<th>Total Write off</th>");
            strCRILCHtml_IL2.Append("</tr>");


            //data
            lstasof_str = new List<string>();
            // Reset, so the count sizes only this section's borrower array.
            nCount = 0;
            // The same borrower filter as section 1 is used, so sections 1 and 2 list the same
            // borrowers in the same order.
            List<ClsContext> lstIL2 = objContxt_Il.Where(x => x.PropPubStrContextID.Contains("BORROWERINFORMATION")).ToList();
            // borrowerContexts is lazy and is evaluated by the loop below. The Count test checks
            // lstIL2, not borrowerContexts.
            var borrowerContexts = lstIL2.Where(x => x.PropPubStrContextID.Contains("asof") && x.PropPubLstTypedDimDom.Any(y => y.PropPubStrDimension == "BorrowerIt"));
            // Only lstIL2 is tested here. An empty list skips the loop, and any non-empty list
            // lets the loop apply the real filter.
            if (lstIL2.Count() > 0)
            {
                foreach (ClsContext item in borrowerContexts)
                {
                    if (item.PropPubStrContextID.StartsWith("asof_"))
                    {
                        lstasof_str.Add(item.PropPubStrContextID.Remove(0, 5));
                        nCount++;
                    }
                }
            }
            // The codes are the same as in section 1, but the indices differ. 1005–1008 go to 2–5,
            // 1017–1020 to 6–9, and 1071–1075 to 10–14.
            strIL1 = new string[nCount, 15];
            // Row index for section 2, restarted so the array is filled from its first row.
            nRowCount = 0;
            foreach (string asof_str in lstasof_str)
            {
                // Lazy again: the fact filter runs when the loop below enumerates it, once per
                // key. Each borrower therefore scans the whole fact list.
                IEnumerable<ClsContextRef> ilAsOF = objContxtReflist_IL.Where(x => x.PropPubStrContextRef == "asof_" + asof_str);

                // The first context with this exact ID gives the identifying dimensions, as in
                // section 1.
                foreach (var item in objContxt_Il.Where(x => x.PropPubStrContextID == "asof_" + asof_str).First().PropPubLstTypedDimDom)
                {
                    switch (item.PropPubStrDimensionHashCode)
                    {
                        case constCustomerPermanentAccountNumberAxis:
                            strIL1[nRowCount, 0] = item.PropPubStrDomain;
                            break;

                        case constCustomerNameAxis:
                            strIL1[nRowCount, 1] = item.PropPubStrDomain;
                            break;

                        // Group code and name move to 2 and 3 here because this table has no LEI
                        // or CIN columns.
                        case constGroupBorrowerCode:
                            strIL1[nRowCount, 2] = item.PropPubStrDomain;
                            break;

                        case constGroupAxis:
                            strIL1[nRowCount, 3] = item.PropPubStrDomain;
                            break;

                        case constIndustryCodeAxis:
                            strIL1[nRowCount, 4] = item.PropPubStrDomain;
                            break;

                        case constIndustryNameAxis:
                            strIL1[nRowCount, 5] = item.PropPubStrDomain;
                            break;

                        default:
                            break;
                    }

                }

                foreach (var item in ilAsOF)
                {

                    switch (item.PropPubStrPrimaryElementHashCode)
                    {
                        // Only the wilful-default, fraud and write-off facts are mapped. Every
                        // other fact for this borrower, including the exposure amounts used in
                        // section 1, is skipped.
                        case constBorrowerClassificationMaster:
                            strIL1[nRowCount, 6] = item.PropPubStrValue;
                            break;


                        case constDateOfClassificationAsWilfulDefault:
                            strIL1[nRowCount, 7] = item.PropPubStrValue;
                            break;

                        case constWhetherClassifiedAsRFAOrFraud:
                            strIL1[nRowCount, 8] = item.PropPubStrValue;
                            break;

                        case constDateOfClassificationAsRFAOrFraud:
                            strIL1[nRowCount, 9] = item.PropPubStrValue;
                            break;

                        // The outstanding written-off amount is scaled through ValueAfterDivision
                        // with the same divider as its section 1 cell.
                        case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                            strIL1[nRowCount, 10] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        // 1072 is the write-off date, copied without scaling.
                        case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                            strIL1[nRowCount, 11] = item.PropPubStrValue;
                            break;

                        case constWriteOffThroughSettlement:
                            strIL1[nRowCount, 12] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;


                        case constOtherWriteOffs:
                            strIL1[nRowCount, 13] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateWriteOffs:
                            strIL1[nRowCount, 14] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        default:
                            break;
                    }

                }
                nRowCount++;
            }

            // Serial numbers restart at 1 in each section because they come from this loop's
            // index.
            for (int i = 0; i < strIL1.GetLength(0); i++)
            {
                strCRILCHtml_IL2.Append("<tr>");
                strCRILCHtml_IL2.Append("<td>" + (i + 1).ToString() + "</td>");
                for (int j = 0; j < strIL1.GetLength(1); j++)
                {
                    strCRILCHtml_IL2.Append("<td>" + System.Net.WebUtility.HtmlEncode(strIL1[i, j]) + "</td>");
                }
                strCRILCHtml_IL2.Append("</tr>");
            }
            //group
            var Group_Info_IL2 = objContxt_Il.Where(x => x.PropPubStrContextID.Contains("GROUPINFORMATION"));
            // A fresh key list for section 2's group rows.
            lstasof_str = new List<string>();
            // Group keys for section 2 are found the same way as for section 1, so the same groups
            // get Total rows in both sections.
            List<ClsContext> lstIL2_2 = Group_Info_IL2.Where(x => x.PropPubStrContextID.Contains("asof") && x.PropPubLstTypedDimDom.Any(y => y.PropPubStrDimension == "GroupIt")).ToList();
            nCount = 0;
            if (lstIL2_2.Count > 0)
            {
                foreach (ClsContext item in lstIL2_2)
                {
                    if (item.PropPubStrContextID.StartsWith("asof_"))
                    {
                        lstasof_str.Add(item.PropPubStrContextID.Remove(0, 5));
                        nCount++;
                    }
                }

            }
            // Reassigning strIL1 to 15 columns drops the group grid from the borrower pass. That
            // grid has already been written into the builder.
            strIL1 = new string[nCount, 15];
            nRowCount = 0;
            foreach (string asof_str in lstasof_str)
            {
                IEnumerable<ClsContextRef> ilAsOF = objContxtReflist_IL.Where(x => x.PropPubStrContextRef == "asof_" + asof_str);

                foreach (var itemG in objContxt_Il.Where(x => x.PropPubStrContextID == "asof_" + asof_str).First().PropPubLstTypedDimDom)
                {
                    switch (itemG.PropPubStrDimensionHashCode)
                    {
                        case constCustomerPermanentAccountNumberAxis:
                            strIL1[nRowCount, 0] = itemG.PropPubStrDomain;
                            break;

                        case constCustomerNameAxis:
                            strIL1[nRowCount, 1] = itemG.PropPubStrDomain;
                            break;

                        case constGroupBorrowerCode:
                            strIL1[nRowCount, 2] = itemG.PropPubStrDomain;
                            break;

                        case constGroupAxis:
                            strIL1[nRowCount, 3] = itemG.PropPubStrDomain;
                            break;

                        case constIndustryCodeAxis:
                            strIL1[nRowCount, 4] = itemG.PropPubStrDomain;
                            break;

                        case constIndustryNameAxis:
                            strIL1[nRowCount, 5] = itemG.PropPubStrDomain;
                            break;

                        default:
                            break;
                    }

                }
                // Group facts use the same nine mappings as the borrower facts above.
                foreach (var itemG in ilAsOF)
                {
                    switch (itemG.PropPubStrPrimaryElementHashCode)
                    {
                        case constBorrowerClassificationMaster:
                            strIL1[nRowCount, 6] = itemG.PropPubStrValue;
                            break;


                        case constDateOfClassificationAsWilfulDefault:
                            strIL1[nRowCount, 7] = itemG.PropPubStrValue;
                            break;

                        case constWhetherClassifiedAsRFAOrFraud:
                            strIL1[nRowCount, 8] = itemG.PropPubStrValue;
                            break;

                        case constDateOfClassificationAsRFAOrFraud:
                            strIL1[nRowCount, 9] = itemG.PropPubStrValue;
                            break;

                        case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                            strIL1[nRowCount, 10] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                            strIL1[nRowCount, 11] = itemG.PropPubStrValue;
                            break;

                        case constWriteOffThroughSettlement:
                            strIL1[nRowCount, 12] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;


                        case constOtherWriteOffs:
                            strIL1[nRowCount, 13] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        case constAggregateWriteOffs:
                            strIL1[nRowCount, 14] = ValueAfterDivision(itemG.PropPubStrValue, divider).ToString();
                            break;

                        default:
                            break;
                    }

                }
                nRowCount++;
            }

            for (int k = 0; k < strIL1.GetLength(0); k++)
            {
                strCRILCHtml_IL2.Append("<tr>");
                // As in section 1, group rows carry "Total" in place of a serial number.
                strCRILCHtml_IL2.Append("<td>Total</td>");
                for (int j = 0; j < strIL1.GetLength(1); j++)
                {
                    strCRILCHtml_IL2.Append("<td>" + System.Net.WebUtility.HtmlEncode(strIL1[k, j]) + "</td>");
                }
                strCRILCHtml_IL2.Append("</tr>");
            }
            // Section 2 ends with a single </br>, one fewer than sections 1, 3 and 4.
            strCRILCHtml_IL2.Append("</table></br>");
            // Section 2 is saved as the fifth piece, after section 1.
            SaveLargeRenderData(strCRILCHtml_IL2.ToString(), Path.Combine(strResultBasePath, strHtmlFileName));


            strCRILCHtml_IL2.Clear();



            //IL3
            StringBuilder strCRILCHtml_IL3 = new StringBuilder();


            // 8 columns: Sr No plus 7 data cells. "(Amount in Rs. Lakh)" sits above its only
            // sub-header, "Balance in Current Account", in the second header row.
            strCRILCHtml_IL3.Append("<Table><tr><th colspan='8'>Section 3 - Reporting of Balance in Current Account</th></tr>");



            strCRILCHtml_IL3.Append("<tr><th rowspan='2'>Sr No</th>");
            strCRILCHtml_IL3.Append("<th rowspan='2'>PAN Number*</th>");
            strCRILCHtml_IL3.Append("<th rowspan='2'>Customer Name*</th>");
            strCRILCHtml_IL3.Append("<th rowspan='2'>Total Credit Summation (Sum of all credit entries) during the month</th>");
            strCRILCHtml_IL3.Append("<th rowspan='2'>Total Debit Summation (Sum of all debit entries) during the month</th>");
            strCRILCHtml_IL3.Append("<th>(Amount in Rs. Lakh)</th>");
            strCRILCHtml_IL3.Append("<th rowspan='2'>Whether having CC/OD facility</th>");
            strCRILCHtml_IL3.Append("<th rowspan='2'>Wheher maintaining Only Current Account</th></tr>");
            // The second header row holds a single cell. It sits under the only first-row header
            // without rowspan, the amount-unit cell.
            strCRILCHtml_IL3.Append("<tr><th>Balance in Current Account</th></tr>");
            //Section 1
            List<string> lstasof_str_IL3 = new List<string>();
            // A current-account row needs only an "asof_" ID containing CURRENTACCOUNTINFORMATION.
            // Unlike sections 1 and 2, no typed dimension is required.
            var currentAccountContexts = objContxt_Il.Where(x => x.PropPubStrContextID.Contains("CURRENTACCOUNTINFORMATION"));
            // Reset, so the count sizes only the current-account array.
            nCount = 0;
            // Count() enumerates the current-account query once just to test it, and the loop
            // enumerates it again with the "asof" filter.
            if (currentAccountContexts.Count() > 0)
            {
                foreach (ClsContext item in currentAccountContexts.Where(x => x.PropPubStrContextID.Contains("asof")))
                {
                    if (item.PropPubStrContextID.StartsWith("asof_"))
                    {
                        lstasof_str_IL3.Add(item.PropPubStrContextID.Remove(0, 5));
                        nCount++;
                    }
                }
            }
            // Seven data cells: PAN, customer name, credit summation, debit summation, balance,
            // the CC/OD flag and the only-current-account flag, in header order.
            string[,] str_IL3 = new string[nCount, 7];
            nRowCount = 0;
            foreach (string item in lstasof_str_IL3)
            {
                // The same key rule as section 1 applies: a fact's contextRef must equal "asof_"
                // plus the key.
                List<ClsContextRef> ilAsOF = objContxtReflist_IL.Where(x => x.PropPubStrContextRef == "asof_" + item).ToList();

                // Only PAN and customer name come from the context. Any other typed dimension on a
                // current-account context is ignored.
                foreach (var item1 in objContxt_Il.Where(x => x.PropPubStrContextID == "asof_" + item).First().PropPubLstTypedDimDom)
                {
                    switch (item1.PropPubStrDimensionHashCode)
                    {
                        case constCustomerPermanentAccountNumberAxis:
                            str_IL3[nRowCount, 0] = (item1.PropPubStrDomain);
                            break;

                        case constCustomerNameAxis:
                            str_IL3[nRowCount, 1] = (item1.PropPubStrDomain);
                            break;

                        default:
                            break;
                    }

                }

                foreach (var item1 in ilAsOF)
                {
                    // 83, 84 and 1070 are amounts and are scaled. 1029 and 110 are flags copied as
                    // text. 1070 and 1029 are the same codes that fill the current account balance
                    // and CC/OD columns of section 1.
                    switch (item1.PropPubStrPrimaryElementHashCode)
                    {
                        case constTotalCreditSummationDuringTheReportingPeriod:
                            // Credit and debit summations are scaled like every other amount, so
                            // they share the unit of the balance beside them.
                            str_IL3[nRowCount, 2] = ValueAfterDivision(item1.PropPubStrValue, divider).ToString();
                            break;

                        case constTotalDebitSummationDuringTheReportingPeriod:
                            str_IL3[nRowCount, 3] = ValueAfterDivision(item1.PropPubStrValue, divider).ToString();
                            break;

                        case constBalanceInCurrentAccounts:
                            str_IL3[nRowCount, 4] = ValueAfterDivision(item1.PropPubStrValue, divider).ToString();
                            break;

                        case constWhetherHavingCCOrODFacility:
                            str_IL3[nRowCount, 5] = (item1.PropPubStrValue);
                            break;

                        case constOnlyCurrentAccount:
                            str_IL3[nRowCount, 6] = (item1.PropPubStrValue);
                            break;

                        default:
                            break;
                    }

                }
                nRowCount++;
            }

            for (int i = 0; i < str_IL3.GetLength(0); i++)
            {
                strCRILCHtml_IL3.Append("<br>");
                strCRILCHtml_IL3.Append("<tr>");
                strCRILCHtml_IL3.Append("<td>" + (i + 1).ToString() + "</td>");
                for (int j = 0; j < str_IL3.GetLength(1); j++)
                {
                    strCRILCHtml_IL3.Append("<td>" + System.Net.WebUtility.HtmlEncode(str_IL3[i, j]) + "</td>");
                }
                strCRILCHtml_IL3.Append("</tr>");
            }
            //Group
            lstasof_str_IL3 = new List<string>();
            // Section 3 runs its own group search rather than reusing the keys found for sections
            // 1 and 2. It needs the same "GroupIt" dimension.
            var groupContexts = objContxt_Il.Where(x => x.PropPubStrContextID.Contains("GROUPINFORMATION"));
            nCount = 0;
            if (groupContexts.Count() > 0)
            {
                foreach (ClsContext item in groupContexts.Where(x => x.PropPubStrContextID.Contains("asof") && x.PropPubLstTypedDimDom.Any(y => y.PropPubStrDimension == "GroupIt")))
                {
                    if (item.PropPubStrContextID.StartsWith("asof_"))
                    {
                        lstasof_str_IL3.Add(item.PropPubStrContextID.Remove(0, 5));
                        nCount++;
                    }
                }
            }
            // A new 7-column grid for group rows. The current-account rows have already been
            // written into the builder.
            str_IL3 = new string[nCount, 7];
            nRowCount = 0;
            foreach (string item in lstasof_str_IL3)
            {
                List<ClsContextRef> ilAsOF = objContxtReflist_IL.Where(x => x.PropPubStrContextRef == "asof_" + item).ToList();

                foreach (var item1 in objContxt_Il.Where(x => x.PropPubStrContextID == "asof_" + item).First().PropPubLstTypedDimDom)
                {
                    switch (item1.PropPubStrDimensionHashCode)
                    {
                        case constCustomerPermanentAccountNumberAxis:
                            str_IL3[nRowCount, 0] = (item1.PropPubStrDomain);
                            break;

                        case constCustomerNameAxis:
                            str_IL3[nRowCount, 1] = (item1.PropPubStrDomain);
                            break;

                        default:
                            break;
                    }

                }

                foreach (var item1 in ilAsOF)
                {
                    // Group facts use the same five mappings as current accounts, so a group
                    // contributes only the summations, balance and flags.
                    switch (item1.PropPubStrPrimaryElementHashCode)
                    {
                        case constTotalCreditSummationDuringTheReportingPeriod:
                            str_IL3[nRowCount, 2] = ValueAfterDivision(item1.PropPubStrValue, divider).ToString();
                            break;

                        case constTotalDebitSummationDuringTheReportingPeriod:
                            str_IL3[nRowCount, 3] = ValueAfterDivision(item1.PropPubStrValue, divider).ToString();
                            break;

                        case constBalanceInCurrentAccounts:
                            str_IL3[nRowCount, 4] = ValueAfterDivision(item1.PropPubStrValue, divider).ToString();
                            break;

                        case constWhetherHavingCCOrODFacility:
                            str_IL3[nRowCount, 5] = (item1.PropPubStrValue);
                            break;

                        case constOnlyCurrentAccount:
                            str_IL3[nRowCount, 6] = (item1.PropPubStrValue);
                            break;

                        default:
                            break;
                    }

                }
                nRowCount++;
            }

            for (int i = 0; i < str_IL3.GetLength(0); i++)
            {
                strCRILCHtml_IL3.Append("<br>");
                strCRILCHtml_IL3.Append("<tr>");
                // Group rows in section 3 are labelled Total and follow the numbered
                // current-account rows.
                strCRILCHtml_IL3.Append("<td>Total</td>");
                for (int j = 0; j < str_IL3.GetLength(1); j++)
                {
                    strCRILCHtml_IL3.Append("<td>" + System.Net.WebUtility.HtmlEncode(str_IL3[i, j]) + "</td>");
                }
                strCRILCHtml_IL3.Append("</tr>");
            }

            strCRILCHtml_IL3.Append("</table></br></br>");

            // Section 3 is saved as the sixth piece.
            SaveLargeRenderData(strCRILCHtml_IL3.ToString(), Path.Combine(strResultBasePath, strHtmlFileName));


            strCRILCHtml_IL3.Clear();




            //IL4
            StringBuilder strCRILCHtml_IL4 = new StringBuilder();

            strCRILCHtml_IL4.Append("<Table><tr><th colspan='10'>Section 4: Reporting of Non co-operative Borrowers</th></tr>");
            strCRILCHtml_IL4.Append("<tr><th>Sr No</th>");
            strCRILCHtml_IL4.Append("<th>PAN Borrower</th>");
            strCRILCHtml_IL4.Append("<th>Borrower Name</th>");
            strCRILCHtml_IL4.Append("<th>Total Exposure</th>");
            strCRILCHtml_IL4.Append("<th>Total Amount Outstanding (Funded + Non Funded)</th>");
            strCRILCHtml_IL4.Append("<th>Reasons for Categorising as Non - Cooperative Borrower **</th>");
            strCRILCHtml_IL4.Append("<th>Full Name of Directors/ Partners/ Sole Proprietor</th>");
            strCRILCHtml_IL4.Append("<th>Director Identification Number</th>");
            // The last header cell holds the amount unit and the Status heading, separated by a
            // line break inside the cell.
            strCRILCHtml_IL4.Append("<th>(Rs. Lakh)<br>Status ***</th></tr>");

            lstasof_str = new List<string>();
            // Non-cooperative borrower rows come from contexts whose ID contains
            // NONCOOPERATIVEBORROWERREPORTINGDETAILS.
            List<ClsContext> lstIL4 = objContxt_Il.Where(x => x.PropPubStrContextID.Contains("NONCOOPERATIVEBORROWERREPORTINGDETAILS")).ToList();
            // Reset, so the count sizes only the non-cooperative borrower array.
            nCount = 0;
            if (lstIL4.Count() > 0)
            {
                // A context passes this filter if "asof" appears anywhere in its ID or the ID
                // starts with "fromto_". It becomes a row only if it also meets one of the prefix
                // tests below.
                foreach (ClsContext item in lstIL4.Where(x => x.PropPubStrContextID.Contains("asof") || x.PropPubStrContextID.StartsWith("fromto_")))
                {
                    // Both "asof_" and "fromto_" contexts become rows. A "fromto_" context counts
                    // only with exactly three typed dimensions. Its prefix is seven characters
                    // against five for "asof_", and both yield bare keys.
                    if (item.PropPubStrContextID.StartsWith("asof_"))
                    {
                        lstasof_str.Add(item.PropPubStrContextID.Remove(0, 5));
                        nCount++;
                    }
                    else if (item.PropPubStrContextID.StartsWith("fromto_") && item.PropPubLstTypedDimDom.Count() == 3)
                    {
                        // The ID "fromto_NCB1", for example, yields the key "NCB1". The lookups
                        // below then match facts and contexts under either prefix.
                        lstasof_str.Add(item.PropPubStrContextID.Remove(0, 7));
                        nCount++;
                    }
                }
            }
            // Eight data cells: PAN, borrower name, total exposure, total outstanding, reason,
            // director name, director identification number and status.
            string[,] strIL4 = new string[nCount, 8];
            // Section 4 has its own row counter, while sections 1 to 3 share nRowCount.
            int nRowCount_IL4 = 0;
            foreach (string asof_str_IL4 in lstasof_str)
            {
                // A fact for key X matches a contextRef of either "asof_X" or "fromto_X". Facts
                // under both prefixes can fill one row, and the later fact for a code overwrites
                // the earlier.
                IEnumerable<ClsContextRef> ilAsOF = objContxtReflist_IL.Where(x => x.PropPubStrContextRef == "asof_" + asof_str_IL4 || x.PropPubStrContextRef == "fromto_" + asof_str_IL4);
                // Either prefix matches, and First() takes whichever context comes first in the
                // list. If asof_X and fromto_X both qualify, key X is listed twice, and both rows
                // are filled from the same context and facts.
                foreach (var item in objContxt_Il.Where(x => x.PropPubStrContextID == "asof_" + asof_str_IL4 || x.PropPubStrContextID == "fromto_" + asof_str_IL4).First().PropPubLstTypedDimDom)
                {
                    switch (item.PropPubStrDimensionHashCode)
                    {
                        // PAN and borrower name come from the context, as in the other sections.
                        case constCustomerPermanentAccountNumberAxis:
                            strIL4[nRowCount_IL4, 0] = (item.PropPubStrDomain);
                            break;

                        case constCustomerNameAxis:
                            strIL4[nRowCount_IL4, 1] = (item.PropPubStrDomain);
                            break;

                        // The director's name at index 5 comes from the context, not from a fact.
                        case constNameOfDirectorAxis:
                            strIL4[nRowCount_IL4, 5] = (item.PropPubStrDomain);
                            break;

                        default:
                            break;
                    }

                }
                foreach (var item in ilAsOF)
                {
                    // The columns are set out of code order. 1062 (total exposure) goes to index 2
                    // and 1056 (total amount outstanding) to index 3, matching the header. These
                    // two are the same codes as TE and total outstanding in section 1 and are
                    // scaled. 85, 86 and 87 are copied as text.
                    switch (item.PropPubStrPrimaryElementHashCode)
                    {
                        // Total outstanding goes to index 3 and is scaled with the shared divider.
                        case constAggregateAmountOutstanding:
                            strIL4[nRowCount_IL4, 3] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        // The reason is copied as raw text and is encoded only when the cell is
                        // written, so any markup in it shows as text.
                        case constReasonsForCategorisingAsNonCooperativeBorrower:
                            strIL4[nRowCount_IL4, 4] = (item.PropPubStrValue);
                            break;

                        case constAggregateExposure:
                            // Total exposure goes to index 2, ahead of total outstanding, to match
                            // the header order rather than the order of the cases.
                            strIL4[nRowCount_IL4, 2] = ValueAfterDivision(item.PropPubStrValue, divider).ToString();
                            break;

                        // The director identification number and status come from facts, while the
                        // director's name comes from the context. All three director cells fill
                        // only when both sources exist for the key.
                        case constDirectorIdentificationNumber:
                            strIL4[nRowCount_IL4, 6] = (item.PropPubStrValue);
                            break;

                        case constStatusOfDirectorMaster:
                            strIL4[nRowCount_IL4, 7] = (item.PropPubStrValue);
                            break;

                        default:
                            break;
                    }

                }
                // Advances once per key, so rows stay aligned with the key list even for a key
                // with no facts.
                nRowCount_IL4++;
            }

            for (int i = 0; i < strIL4.GetLength(0); i++)
            {

                strCRILCHtml_IL4.Append("<tr>");
                // Every row here is numbered. Unlike sections 1 to 3, section 4 has no group Total
                // rows.
                strCRILCHtml_IL4.Append("<td>" + (i + 1).ToString() + "</td>");
                for (int j = 0; j < strIL4.GetLength(1); j++)
                {
                    // Cells are encoded as they are written. Unfilled cells render empty, so each
                    // row still has eight data cells after the number.
                    strCRILCHtml_IL4.Append("<td>" + System.Net.WebUtility.HtmlEncode(strIL4[i, j]) + "</td>");
                }
                strCRILCHtml_IL4.Append("</tr>");
            }


            // Section 4 closes with two breaks before the sign table follows.
            strCRILCHtml_IL4.Append("</table></br></br>");

            // Section 4 is saved as the seventh piece, just before the sign table.
            SaveLargeRenderData(strCRILCHtml_IL4.ToString(), Path.Combine(strResultBasePath, strHtmlFileName));


            strCRILCHtml_IL4.Clear();
            // The signatory table, built at the start, is written last so it closes the report.
            SaveLargeRenderData(strCRILCHtml_Sign, Path.Combine(strResultBasePath, strHtmlFileName));
            // Only the file name is returned; the directory is strResultBasePath.
            return strHtmlFileName;
        }
        #endregion
    }
}
