/*
 * Renders four sections of a CRILC return as HTML tables, one method per section, each returning a
 * StringBuilder of table markup. Every method writes a fixed header and then walks contexts whose
 * ID starts with asof_; section 4 also walks fromto_ contexts that have three dimensions. Each
 * row's cells come from a reused string array that is reset per row. Dimension domains fill the
 * identity cells, and element values from matching contexts fill the rest. A context matches the
 * row when its ID ends with the row's ID minus asof_ (tested by IsEndsWith), or, for Total rows,
 * when its ID contains it. Amounts are passed through ValueAfterDivision with the class-level
 * divider, and text is HTML-encoded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace WelmeTro
{
    public partial class ClsCustomRendering
    {
        /// <summary>
        /// CRILC HTML Rendering - SECTION 1
        /// </summary>
        /// <param name="sec1Collection">Section 1 Collection</param>
        /// <returns>HTML Output String</returns>
        private StringBuilder CRILCHtmlRenderingSection1(List<KeyValuePair<String, ClsCollection>> sec1Collection)
        {
            // Collects the whole Section 1 table, header and rows, and is returned to the caller
            // unclosed by nothing else: the closing table tag is appended at the end of this
            // method.
            StringBuilder stringBuilder = new StringBuilder();

            // The title spans 76 columns: one Sr No column plus the 75 data cells that each row
            // fills from the tds array.
            stringBuilder.Append("<Table><tr><th colspan=\'76\'><div style=\'float:left;display:inline-block;\'>Section 1 - Exposure to Large Borrowers (Global Operations, i.e., Domestic Operations and/or Overseas Operations of Indian Banks, if any)</div><div style=\'float:right;display:inline-block;\'>(Amount in Rs. Lakh)</div></th></tr>");
            stringBuilder.Append("<tr><th rowspan=\'2\'>Sr No</th>");
            stringBuilder.Append("<th rowspan=\'2\'>PAN Number*</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Customer Name*</th>");
            stringBuilder.Append("<th rowspan=\'2\'>LEI</th>");
            stringBuilder.Append("<th rowspan=\'2\'>CIN</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Group Code*</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Group Name*</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Industry Code*</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Industry Name*</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Sector Code</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Banking Arrangement*</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Lead Bank Name*</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Internal Rating</th>");
            stringBuilder.Append("<th rowspan=\'2\'>External Rating</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Assets Classification*</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Date of NPA Classification</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Date from which Restructuring Scheme became effective, if any of the facility is restructured</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Borrower Classified as Wilful Default*</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Date of Classification as Wilful Default </th>");
            stringBuilder.Append("<th rowspan=\'2\'>Whether classified as Fraud</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Date of classification as Fraud</th>");
            stringBuilder.Append("<th rowspan=\'2\'>NPA due to foreign country regulation (Yes/No)</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Special Mention Accounts(SMA)*</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Date of SMA Classification</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Resolution Plan Status*</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Date of filing with NCLT</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Date of addmission in NCLT</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Loan Buyout/Takeover Status</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Date of Buyout/Takeover</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Whether having CC/OD facility</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Aggregate Fund based Working Capital Limit</th>");
            stringBuilder.Append("<th rowspan=\'2\'>of which, intra-day credit limit</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Limit Sanctioned - Funded</th>");
            // This header spans nine sub-columns whose titles come in the second header row, from
            // Cash Credit/Overdraft to Total Funded - Outstanding.
            stringBuilder.Append("<th colspan=\'9\'>Amount Outstanding - Funded</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Amount Eligible for netting from Funded Exposure</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Funded Credit Exposure</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Secured Funded Amount</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Limit Sanctioned - Non Funded</th>");
            // This header spans seven sub-columns, Letter of Credit through Total Non Funded -
            // Outstanding, which are also listed in the second header row.
            stringBuilder.Append("<th colspan=\'7\'>Amount Outstanding - Non Funded</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Amount Eligible for netting from Non Funded Exposure</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Non Funded Credit Exposure</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Total Limit Sanctioned to the Borrower</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Total Amount Outstanding (Funded + Non Funded)</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Of Which Additional Finance Which are Classified as Standard</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Total Credit Exposure (TCE)</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Total Credit Exposures (Post CRM and post CCF)</th>");
            stringBuilder.Append("<th rowspan=\'2\'>TCE as % of Capital Funds</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Total Investment Exposure</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Total Exposure (TE)</th>");
            stringBuilder.Append("<th rowspan=\'2\'>of TE, Foreign currency Exposure (in INR)</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Total Exposure (Post CRM and post CCF)</th>");
            stringBuilder.Append("<th rowspan=\'2\'>TE as % of Capital Funds</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Of TE, Exposure through Overseas' Branches of Indian Banks</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Total Provisions Held For NPAs</th>");
            stringBuilder.Append("<th rowspan=\'2\'>DICGC / ECGC / CGMTMSE / Other claims</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Of the Total Amount Outstanding (Funded and Non-Funded), Unsecured Amount Outstanding</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Balance in Current Account</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Amount technically/prudentially Written Off - Outstanding in memo/shadow heads, etc</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Date When Prudentially / Technically Written Off</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Write offs through settlement12</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Other Write offs13</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Total Written off </th></tr>");
            // Second header row: only the sub-columns of the two grouped headers appear here,
            // because every other header cell above has rowspan 2.
            stringBuilder.Append("<tr><th>Cash Credit/ Overdraft</th>");
            stringBuilder.Append("<th>Working Capital Demand Loan (including CPs)</th>");
            stringBuilder.Append("<th>Inland Bills</th>");
            stringBuilder.Append("<th>Packing Credit</th>");
            stringBuilder.Append("<th>Export Bills</th>");
            stringBuilder.Append("<th>Term Loan</th>");
            stringBuilder.Append("<th>Bills discounted in respect of sales on deferred payment basis</th>");
            stringBuilder.Append("<th>Other Funded Outstanding</th>");
            stringBuilder.Append("<th>Total Funded - Outstanding</th>");
            stringBuilder.Append("<th>Letter of Credit</th>");
            stringBuilder.Append("<th>Guarantees</th>");
            stringBuilder.Append("<th>Acceptances</th>");
            stringBuilder.Append("<th>Foreign Exchange Contracts</th>");
            stringBuilder.Append("<th>Interest Rate Derivatives (incl FX Interest Rate Derivatives)</th>");
            stringBuilder.Append("<th>Other Non-Funded Outstanding</th>");
            stringBuilder.AppendLine("<th>Total Non Funded - Outstanding</th></tr>");

            // Serial number shown in the first cell of borrower rows. Total rows print the word
            // Total and do not advance it, so borrowers are numbered 1, 2, 3 in the order they are
            // met.
            int sno = 0;
            // One cell per column after Sr No. Cell k is filled by a dimension or element code of
            // 1001 + k, so the header order and the code numbering must stay aligned. For example,
            // a code of 1001 fills cell 0 (PAN Number) and 1075 fills cell 74 (Total Written off).
            int headersCount = 75;
            // One array shared by all rows. It is cleared at the start of each row, so no value
            // carries over from the previous borrower.
            string[] tds = new string[headersCount];

            // Only asof_ contexts start a row, and rows appear in list order. Contexts with other
            // prefixes can still add values to a row through the matching below, but never produce
            // a row of their own.
            foreach (var x in sec1Collection.Select(e => e.Value).Where(ee => ee.Context.PropPubStrContextID.StartsWith("asof_")))
            {
                // Replace removes every asof_ occurrence, not only the prefix. For asof_A this
                // leaves A, the key used to find the contexts belonging to this row.
                var desiredContext = x.Context.PropPubStrContextID.Replace("asof_", "");
                // Resets every cell to an empty td. Without this, a cell that the current borrower
                // does not report would show the previous borrower's value.
                for (int i = 0; i < headersCount; i++)
                {
                    tds[i] = "<td></td>";
                }

                string rowTag = string.Empty;
                IEnumerable<ClsCollection> rowItems;
                // More than five typed dimensions marks a borrower row. Zero dimensions marks a
                // Total row, and any count from one to five is skipped below.
                if (x.Context.PropPubLstTypedDimDom.Count > 5)
                {
                    // The serial number is stored in rowTag rather than appended now, because the
                    // row is written only after all of its cells are filled.
                    rowTag = "<tr><td>" + (++sno) + "</td>";

                    foreach (var dim in x.Context.PropPubLstTypedDimDom)
                    {
                        // Dimensions are read in list order, and the loop stops at the first code
                        // below 1001 or above 1075. Any dimension after that one is not rendered,
                        // even if its code is in range.
                        if (dim.PropPubStrDimensionHashCode < 1001)
                        {
                            break;
                        }
                        if (dim.PropPubStrDimensionHashCode > 1075)
                        {
                            break;
                        }

                        // The domain text of a dimension becomes the cell content, encoded for
                        // HTML. For instance, a dimension code of 1003 lands in tds[2], the LEI
                        // column.
                        tds[dim.PropPubStrDimensionHashCode - 1001] = "<td>" + WebUtility.HtmlEncode(dim.PropPubStrDomain) + "</td>";
                    }

                    // This is a suffix test, not equality. Any context whose ID ends with this
                    // suffix and has more than five dimensions feeds this row, with or without the
                    // asof_ prefix, so asof_X_B1 does not read asof_X_B12. When several contexts
                    // carry the same element code, the last one read wins.
                    rowItems = sec1Collection.Select(e => e.Value).Where(ee => 5 < ee.Context.PropPubLstTypedDimDom.Count && IsEndsWith(ee.Context.PropPubStrContextID, desiredContext));
                }
                else
                {
                    // Contexts with one to five dimensions produce no row of their own in this
                    // section.
                    if (x.Context.PropPubLstTypedDimDom.Count != 0)
                    {
                        continue;
                    }

                    // An aggregate row. It has no dimensions, so it gets no serial number and no
                    // identity cells.
                    rowTag = "<tr><td> Total </td>";

                    // This is a substring test, not a suffix test, and it does not require the
                    // asof_ prefix. Every zero-dimension context whose ID contains the key adds
                    // values to this Total row.
                    rowItems = sec1Collection.Select(e => e.Value).Where(ee => 0 == ee.Context.PropPubLstTypedDimDom.Count && ee.Context.PropPubStrContextID.Contains(desiredContext));
                }

                // rowItems includes the current context itself, because asof_A ends with A and
                // also contains A. The row therefore always shows the row context's own values as
                // well as those of its companions.
                foreach (var item in rowItems)
                {
                    // Values are written in collection order and then in ContextRefList order.
                    // When two references carry the same element code, the later one overwrites
                    // the cell.
                    foreach (var ctx in item.ContextRefList)
                    {
                        // Each case label must be a distinct constant for the switch to compile,
                        // so one element code reaches at most one branch. Codes that are not
                        // listed are ignored, and their cells stay as they were.
                        switch (ctx.PropPubStrPrimaryElementHashCode)
                        {
                            // Text and date elements: the raw value is HTML-encoded and placed at
                            // cell code minus 1001, the same offset the dimension loop uses.
                            case constLegalEntityIdentifier:
                            case constCorporateIdentityNumber:
                            case constSectorCodeMaster:
                            case constBankingArrangementMaster:
                            case constInternalRating:
                            case constExternalRating:
                            case constAssetClassificationRLCMaster:
                            case constDateOfNPAClassifiaction:
                            case constDateFromWhichRestructuringSchemeBecameEfectiveIfAnyOfTheFacilityIsRestructured:
                            case constBorrowerClassificationMaster:
                            case constDateOfClassificationAsWilfulDefault:
                            case constWhetherClassifiedAsRFAOrFraud:
                            case constDateOfClassificationAsRFAOrFraud:
                            case constNPADueToForeignCountryRegulation:
                            case constTypeOfSMAMaster:
                            case constDateOfSMAClassifiaction:
                            case constResolutionPlanStatusMaster:
                            case constDateOfFilingWithNCLT:
                            case constDateOfAdmissionInNCLT:
                            case constLoanBuyoutOrTakeoverStatusMaster:
                            case constDateOfBuyoutOrTakeover:
                            case constWhetherHavingCCOrODFacility:
                            case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                                // The index is the element code minus 1001, so these constants
                                // must lie in 1001 to 1075. A code outside that range would index
                                // past the array and throw.
                                tds[ctx.PropPubStrPrimaryElementHashCode - 1001] = "<td>" + WebUtility.HtmlEncode(ctx.PropPubStrValue) + "</td>";
                                break;

                            // Amount elements: each is scaled through ValueAfterDivision by the
                            // class-level divider before display, while keeping the same
                            // code-minus-1001 cell position.
                            case constAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                            case constIntradayCreditLimitOfAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                            case constAggregateLimitSanctionedForFundedExposure:
                            case constAmountOutstandingForFundedExposureForCashAndCreditOverdraft:
                            case constAmountOutstandingForFundedExposureForWorkingCapitalDemandLoan:
                            case constAmountOutstandingForFundedExposureForInlandBills:
                            case constAmountOutstandingForFundedExposureForPackingCredit:
                            case constAmountOutstandingForFundedExposureForExportBills:
                            case constAmountOutstandingForFundedExposureForTermLoan:
                            case constAmountOutstandingForFundedExposureForBillsDiscountedInRespectOfSalesOnDeferredPaymentBasis:
                            case constAmountOutstandingForFundedExposureForOtherFundedExposures:
                            case constAggregateAmountOutstandingForFundedExposure:
                            case constAmountEligibleForNettingFromFundedExposure:
                            case constFundedCreditExposure:
                            case constAggregateAmountOutstandingForSecuredFundedExposure:
                            case constAggregateLimitSanctionedForNonFundedExposure:
                            case constAmountOutstandingForNonFundedExposureForLetterOfCredit:
                            case constAmountOutstandingForNonFundedExposureForGuarantees:
                            case constAmountOutstandingForNonFundedExposureForAcceptances:
                            case constAmountOfForeignExchangeContracts:
                            case constAmountOfInterestRateDerivativesIncludingForeignInterestRateDerivatives:
                            case constAmountOutstandingForFundedExposureForOtherNonFundedExposures:
                            case constAggregateAmountOutstandingForNonFundedExposure:
                            case constAmountEligibleForNettingFromNonFundedExposure:
                            case constNonFundedCreditExposure:
                            case constAggregateLimitSanctioned:
                            case constAggregateAmountOutstanding:
                            case constTotalAmountOutstandingOfWhichAdditionalFinanceClassifiedAsStandard:
                            case constAggregateCreditExposure:
                            case constAggregateCreditExposurePostCRMAndPostCCF:
                            case constAggregateInvestmentExposure:
                            case constAggregateExposure:
                            case constOfTotalExposureForeignCurrencyExposure:
                            case constAggregateExposurePostCRMAndPostCCF:
                            case constExposureThroughOverseasBranchesOfIndianBanksOutOfTotalExposure:
                            case constAmountOfAggregateProvisionsHeldForNPAs:
                            case constDICGCAndOtherClaims:
                            case constAmountOfUnsecuredAmountOutstandingOfTotalAmountOutstanding:
                            case constBalanceInCurrentAccounts:
                            case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                            case constWriteOffThroughSettlement:
                            case constOtherWriteOffs:
                            case constAggregateWriteOffs:
                                // Amounts are not HTML-encoded. Only the numeric result of
                                // ValueAfterDivision reaches the markup.
                                tds[ctx.PropPubStrPrimaryElementHashCode - 1001] = "<td>" + ValueAfterDivision(ctx.PropPubStrValue, divider).ToString() + "</td>";
                                break;

                            //these two are percentages
                            case constAggregateCreditExposureAsPercentageOfCapitalFunds:
                            case constAggregateExposureAsPercentageOfCapitalFunds:
                                tds[ctx.PropPubStrPrimaryElementHashCode - 1001] = "<td>" + (Convert.ToDouble(ctx.PropPubStrValue) * 100).ToString() + "</td>";
                                break;
                        }
                    }
                }

                // The row opener, holding either the serial number or the word Total, is written
                // only now that all cells are filled.
                stringBuilder.Append(rowTag);
                // The cells are joined with line breaks. HTML ignores whitespace between cells, so
                // this only affects how the source reads.
                stringBuilder.Append(string.Join(Environment.NewLine, tds));
                stringBuilder.AppendLine("</tr>");
            }

            // Closes the table and adds spacing before whatever section is appended next.
            stringBuilder.AppendLine("</table></br></br>");
            return stringBuilder;
        }

        /// <summary>
        /// CRILC HTML Rendering - SECTION 2
        /// </summary>
        /// <param name="sec2Collection">Section 2 Collection</param>
        /// <returns>HTML Output String</returns>
        private StringBuilder CRILCHtmlRenderingSection2(List<KeyValuePair<String, ClsCollection>> sec2Collection)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // The title spans 16 columns: Sr No plus 15 data cells.
            stringBuilder.Append("<Table><tr><th colspan=\'16\'><div style=\'float:left;display:inline-block;\'>Section 2 - Reporting of Technically/Prudentially Written-off Accounts</div><div style=\'float:right;display:inline-block;\'>(Amount in Rs. Lakh)</div></th></tr>");
            stringBuilder.Append("<tr><th>Sr No</th>");
            stringBuilder.Append("<th>PAN Number</th>");
            stringBuilder.Append("<th>Customer Name</th>");
            stringBuilder.Append("<th>Group Code</th>");
            stringBuilder.Append("<th>Group Name</th>");
            stringBuilder.Append("<th>Industry Code</th>");
            stringBuilder.Append("<th>Industry Name</th>");
            stringBuilder.Append("<th>Borrower Classified as Wilful Default</th>");
            stringBuilder.Append("<th>Date of Classification as Wilful Default</th>");
            stringBuilder.Append("<th>Whether classified as Fraud</th>");
            stringBuilder.Append("<th>Date of classification as Fraud</th>");
            stringBuilder.Append("<th>Amount technically/prudentially Written Off - Outstanding in memo/shadow heads, etc</th>");
            stringBuilder.Append("<th>Date When Prudentially / Technically Written Off </th>");
            stringBuilder.Append("<th>Write offs through settlement2</th>");
            stringBuilder.Append("<th>Other Write offs3</th>");
            stringBuilder.Append("<th>Total Write off</th>");
            stringBuilder.Append("</tr>");

            int sno = 0;
            // Fifteen cells, one for each header after Sr No. Unlike Section 1, the cell index is
            // not always code minus 1001, so each case below picks its own offset.
            int headersCount = 15;
            string[] tds = new string[headersCount];

            // Same row selection as Section 1: only asof_ contexts start a row, and the asof_ text
            // is stripped to form the matching key.
            foreach (var x in sec2Collection.Select(e => e.Value).Where(ee => ee.Context.PropPubStrContextID.StartsWith("asof_")))
            {
                var desiredContext = x.Context.PropPubStrContextID.Replace("asof_", "");
                // Clears the shared array so that a borrower without a given value shows an empty
                // cell rather than the previous row's.
                for (int i = 0; i < headersCount; i++)
                {
                    tds[i] = "<td></td>";
                }

                string rowTag = string.Empty;
                IEnumerable<ClsCollection> rowItems;
                // Borrower rows need more than five dimensions. Zero dimensions gives a Total row,
                // and any count from one to five is skipped.
                if (x.Context.PropPubLstTypedDimDom.Count > 5)
                {
                    rowTag = "<tr><td>" + (++sno) + "</td>";

                    foreach (var dim in x.Context.PropPubLstTypedDimDom)
                    {
                        // Only the six listed dimension codes are used. Any other dimension is
                        // ignored, with no range check and no early stop as in Section 1.
                        switch (dim.PropPubStrDimensionHashCode)
                        {
                            case constCustomerPermanentAccountNumberAxis:
                            case constCustomerNameAxis:
                                // PAN and customer name keep the code-minus-1001 offset, so a code
                                // of 1001 lands in cell 0 and 1002 in cell 1.
                                tds[dim.PropPubStrDimensionHashCode - 1001] = "<td>" + WebUtility.HtmlEncode(dim.PropPubStrDomain) + "</td>";
                                break;

                            case constGroupBorrowerCode:
                            case constGroupAxis:
                            case constIndustryCodeAxis:
                            case constIndustryNameAxis:
                                // Subtracting 1003 pulls these codes down next to the name cells.
                                // A code of 1005 lands in cell 2 (Group Code) and 1008 in cell 5
                                // (Industry Name), so these four constants must lie in 1005 to
                                // 1008.
                                tds[dim.PropPubStrDimensionHashCode - 1003] = "<td>" + WebUtility.HtmlEncode(dim.PropPubStrDomain) + "</td>";
                                break;
                        }
                    }

                    // Suffix matching as in Section 1. The row gathers values from every context
                    // with more than five dimensions whose ID ends with the key, including the row
                    // context itself.
                    rowItems = sec2Collection.Select(e => e.Value).Where(ee => 5 < ee.Context.PropPubLstTypedDimDom.Count && IsEndsWith(ee.Context.PropPubStrContextID, desiredContext));
                }
                else
                {
                    if (x.Context.PropPubLstTypedDimDom.Count != 0)
                    {
                        continue;
                    }

                    rowTag = "<tr><td> Total </td>";

                    // Unlike Section 1, a Total row here only gathers zero-dimension contexts that
                    // both start with asof_ and contain the key.
                    rowItems = sec2Collection.Select(e => e.Value).Where(ee => 0 == ee.Context.PropPubLstTypedDimDom.Count && ee.Context.PropPubStrContextID.StartsWith("asof_") && ee.Context.PropPubStrContextID.Contains(desiredContext));
                }

                foreach (var item in rowItems)
                {
                    foreach (var ctx in item.ContextRefList)
                    {
                        switch (ctx.PropPubStrPrimaryElementHashCode)
                        {
                            // Borrower status and fraud flags and their dates go to code minus
                            // 1011. For example, a code of 1017 lands in cell 6, the wilful
                            // default column, so these constants must map into cells 6 to 9.
                            case constBorrowerClassificationMaster:
                            case constDateOfClassificationAsWilfulDefault:
                            case constWhetherClassifiedAsRFAOrFraud:
                            case constDateOfClassificationAsRFAOrFraud:
                                tds[ctx.PropPubStrPrimaryElementHashCode - 1011] = "<td>" + WebUtility.HtmlEncode(ctx.PropPubStrValue) + "</td>";
                                break;
                            case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                                // The write-off date is placed at fixed cell 11, the column
                                // between the written-off amount and the settlement write-offs,
                                // rather than by offset.
                                tds[11] = "<td>" + WebUtility.HtmlEncode(ctx.PropPubStrValue) + "</td>";
                                break;
                            case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                            case constWriteOffThroughSettlement:
                            case constOtherWriteOffs:
                            case constAggregateWriteOffs:
                                // Write-off amounts use an offset of 1061 and are scaled by
                                // divider. A code of 1071 lands in cell 10 and 1075 in cell 14
                                // (Total Write off).
                                tds[ctx.PropPubStrPrimaryElementHashCode - 1061] = "<td>" + ValueAfterDivision(ctx.PropPubStrValue, divider).ToString() + "</td>";
                                break;
                        }
                    }
                }

                stringBuilder.Append(rowTag);
                // Cells are joined with no separator, and the closing tag ends the row line.
                stringBuilder.Append(string.Join("", tds));
                stringBuilder.AppendLine("</tr>");
            }

            stringBuilder.Append("</table></br></br>");
            return stringBuilder;
        }

        /// <summary>
        /// CRILC HTML Rendering - SECTION 3
        /// </summary>
        /// <param name="sec3Collection">Section 3 Collection</param>
        /// <returns>HTML Output String</returns>
        private StringBuilder CRILCHtmlRenderingSection3(List<KeyValuePair<String, ClsCollection>> sec3Collection)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // The title spans eight columns: Sr No plus the seven cells held in tds.
            stringBuilder.Append("<Table><tr><th colspan=\'8\'><div style=\'float:left;display:inline-block;\'>Section 3 - Reporting of Balance in Current Account</div><div style=\'float:right;display:inline-block;\'>(Amount in Rs. Lakh)</div></th></tr>");
            stringBuilder.Append("<tr><th rowspan=\'2\'>Sr No</th>");
            stringBuilder.Append("<th rowspan=\'2\'>PAN Number*</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Customer Name*</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Total Credit Summation (Sum of all credit entries) during the month</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Total Debit Summation (Sum of all debit entries) during the month</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Balance in Current Account</th>");
            stringBuilder.Append("<th rowspan=\'2\'>Whether having CC/OD facility</th>");
            // Every header cell has rowspan 2, so an empty second row is added to complete the
            // two-row header.
            stringBuilder.Append("<th rowspan=\'2\'>Whether maintaining Only Current Account</th></tr><tr></tr>");

            int sno = 0;
            // Seven cells: two identity cells from dimensions (0 and 1), then fixed cells 2 to 6
            // for the five values listed in the switch below.
            int headersCount = 7;
            string[] tds = new string[headersCount];

            foreach (var x in sec3Collection.Select(e => e.Value).Where(ee => ee.Context.PropPubStrContextID.StartsWith("asof_")))
            {
                var desiredContext = x.Context.PropPubStrContextID.Replace("asof_", "");
                IEnumerable<ClsCollection> rowItems = sec3Collection.Select(e => e.Value).Where(ee => ee.Context.PropPubStrContextID.Contains(desiredContext));

                for (int i = 0; i < headersCount; i++)
                {
                    tds[i] = "<td></td>";
                }

                // Here a borrower row needs exactly two dimensions. Unlike Sections 1 and 2, the
                // row opener and serial number are written at once, before the cells.
                if (x.Context.PropPubLstTypedDimDom.Count == 2)
                {
                    stringBuilder.Append("<tr>");
                    stringBuilder.Append("<td>" + (++sno) + "</td>");

                    foreach (var dim in x.Context.PropPubLstTypedDimDom)
                    {
                        // Every dimension is written at code minus 1001 with no filter. For a
                        // borrower row, both codes must therefore lie in 1001 to 1007, or the
                        // array index throws.
                        tds[dim.PropPubStrDimensionHashCode - 1001] = "<td>" + WebUtility.HtmlEncode(dim.PropPubStrDomain) + "</td>";
                    }

                    // Companion contexts must also have exactly two dimensions, and their IDs must
                    // end with the key.
                    rowItems = sec3Collection.Select(e => e.Value).Where(ee => 2 == ee.Context.PropPubLstTypedDimDom.Count && IsEndsWith(ee.Context.PropPubStrContextID, desiredContext));
                }
                else
                {
                    // Any context with a dimension count other than 0 or 2 is skipped, so it gets
                    // no row at all.
                    if (x.Context.PropPubLstTypedDimDom.Count != 0)
                    {
                        continue;
                    }

                    stringBuilder.Append("<tr>");
                    stringBuilder.Append("<td>Total</td>");
                    // The Total row gathers zero-dimension contexts that start with asof_ and
                    // contain the key, as in Section 2.
                    rowItems = sec3Collection.Select(e => e.Value).Where(ee => 0 == ee.Context.PropPubLstTypedDimDom.Count && ee.Context.PropPubStrContextID.StartsWith("asof_") && ee.Context.PropPubStrContextID.Contains(desiredContext));
                }

                foreach (var item in rowItems)
                {
                    foreach (var ctx in item.ContextRefList)
                    {
                        switch (ctx.PropPubStrPrimaryElementHashCode)
                        {
                            // These cells are chosen by fixed index, not by code offset.
                            // Reordering the header columns means changing these indexes too.
                            case constTotalCreditSummationDuringTheReportingPeriod:
                                tds[2] = "<td>" + ValueAfterDivision(ctx.PropPubStrValue, divider).ToString() + "</td>";
                                break;
                            case constTotalDebitSummationDuringTheReportingPeriod:
                                tds[3] = "<td>" + ValueAfterDivision(ctx.PropPubStrValue, divider).ToString() + "</td>";
                                break;
                            case constBalanceInCurrentAccounts:
                                tds[4] = "<td>" + ValueAfterDivision(ctx.PropPubStrValue, divider).ToString() + "</td>";
                                break;
                            case constWhetherHavingCCOrODFacility:
                                // The facility flag is text, so it is HTML-encoded rather than
                                // scaled like the three amounts above.
                                tds[5] = "<td>" + WebUtility.HtmlEncode(ctx.PropPubStrValue) + "</td>";
                                break;
                            case constOnlyCurrentAccount:
                                tds[6] = "<td>" + WebUtility.HtmlEncode(ctx.PropPubStrValue) + "</td>";
                                break;
                        }
                    }
                }

                // The row opener was already written before the cells were filled, so only the
                // cells and the closing tag remain.
                stringBuilder.Append(string.Join("", tds));
                stringBuilder.AppendLine("</tr>");
            }

            stringBuilder.AppendLine("</table></br></br>");
            return stringBuilder;
        }

        /// <summary>
        /// CRILC HTML Rendering - SECTION 4
        /// </summary>
        /// <param name="sec4Collection">Section 4 Collection</param>
        /// <returns>HTML Output String</returns>
        private StringBuilder CRILCHtmlRenderingSection4(List<KeyValuePair<String, ClsCollection>> sec4Collection)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // The title spans nine columns: Sr No plus the eight cells in tds.
            stringBuilder.Append("<Table><tr><th colspan=\'9\'><div style=\'float:left;display:inline-block;\'>Section 4: Reporting of Non co-operative Borrowers</div><div style=\'float:right;display:inline-block;\'>(Rs. Lakh)</div></th></tr>");
            stringBuilder.Append("<tr><th>Sr No</th>");
            stringBuilder.Append("<th>PAN Borrower</th>");
            stringBuilder.Append("<th>Borrower Name</th>");
            stringBuilder.Append("<th>Total Exposure</th>");
            stringBuilder.Append("<th>Total Amount Outstanding (Funded + Non Funded)</th>");
            stringBuilder.Append("<th>Reasons for Categorising as Non - Cooperative Borrower **</th>");
            stringBuilder.Append("<th>Full Name of Directors/ Partners/ Sole Proprietor</th>");
            stringBuilder.Append("<th>Director Identification Number</th>");
            stringBuilder.Append("<th>Status ***</th></tr>");

            int sno = 0;
            // Eight cells: the PAN, name and director-name cells come from dimensions (0, 1 and
            // 5), and the other five come from element values.
            int headersCount = 8;
            string[] tds = new string[headersCount];

            // && binds tighter than ||, so this takes every asof_ context whatever its dimension
            // count, plus fromto_ contexts that have exactly three dimensions. Each of these gets
            // its own numbered row, and there is no Total row in this section.
            foreach (var x in sec4Collection.Select(e => e.Value).Where(ee => ee.Context.PropPubStrContextID.StartsWith("asof_") || ee.Context.PropPubStrContextID.StartsWith("fromto_") && 3 == ee.Context.PropPubLstTypedDimDom.Count))
            {
                // For a fromto_ context nothing is removed, so the key is the whole ID, and the
                // row only gathers contexts whose IDs end with that full fromto_ ID.
                var desiredContext = x.Context.PropPubStrContextID.Replace("asof_", "");
                // Matching here is by suffix, as in the borrower rows of the other sections. For
                // example, a row for asof_X gathers values from both asof_X and fromto_X.
                List<ClsCollection> rowItems = sec4Collection.Select(e => e.Value).Where(ee => IsEndsWith(ee.Context.PropPubStrContextID, desiredContext)).ToList();

                for (int i = 0; i < headersCount; i++)
                {
                    tds[i] = "<td></td>";
                }

                // Every selected context advances the serial number. Unlike the other sections, no
                // dimension count is checked before the row starts.
                stringBuilder.AppendLine("<tr><td>" + (++sno) + "</td>");

                // Only the three listed dimension codes fill cells, and each goes to a fixed
                // index. Any other dimension is ignored.
                foreach (var dim in x.Context.PropPubLstTypedDimDom)
                {
                    switch (dim.PropPubStrDimensionHashCode)
                    {
                        case constCustomerPermanentAccountNumberAxis:
                            tds[0] = "<td>" + WebUtility.HtmlEncode(dim.PropPubStrDomain) + "</td>";
                            break;

                        case constCustomerNameAxis:
                            tds[1] = "<td>" + WebUtility.HtmlEncode(dim.PropPubStrDomain) + "</td>";
                            break;

                        case constNameOfDirectorAxis:
                            tds[5] = "<td>" + WebUtility.HtmlEncode(dim.PropPubStrDomain) + "</td>";
                            break;
                    }
                }

                // Values are written in order, so when several matching contexts carry the same
                // element, the last one read fills the cell.
                foreach (var item in rowItems)
                {
                    foreach (var ctx in item.ContextRefList)
                    {
                        switch (ctx.PropPubStrPrimaryElementHashCode)
                        {
                            // Both exposure figures are scaled through ValueAfterDivision by
                            // divider. The reasons, director identification number and status
                            // below are shown as encoded text.
                            case constAggregateExposure:
                                tds[2] = "<td>" + ValueAfterDivision(ctx.PropPubStrValue, divider).ToString() + "</td>";
                                break;

                            case constAggregateAmountOutstanding:
                                tds[3] = "<td>" + ValueAfterDivision(ctx.PropPubStrValue, divider).ToString() + "</td>";
                                break;

                            case constReasonsForCategorisingAsNonCooperativeBorrower:
                                tds[4] = "<td>" + WebUtility.HtmlEncode(ctx.PropPubStrValue) + "</td>";
                                break;

                            case constDirectorIdentificationNumber:
                                tds[6] = "<td>" + WebUtility.HtmlEncode(ctx.PropPubStrValue) + "</td>";
                                break;

                            case constStatusOfDirectorMaster:
                                tds[7] = "<td>" + WebUtility.HtmlEncode(ctx.PropPubStrValue) + "</td>";
                                break;
                        }
                    }
                }

                // AppendLine puts the cells on their own source line. This does not change how the
                // table renders.
                stringBuilder.AppendLine(string.Join("", tds));
                stringBuilder.AppendLine("</tr>");
            }

            stringBuilder.AppendLine("</table></br></br>");
            return stringBuilder;
        }

        /// <summary>
        /// Suffix test that compares characters one by one from the end, with no culture rules.
        /// This differs from string.EndsWith(string), which is culture-sensitive by default. For
        /// example, asof_A_B against A_B compares B, _ and A in turn and returns true.
        /// </summary>
        private static bool IsEndsWith(string content, string matchWith)
        {
            // Both lengths are read directly, so a null argument throws a NullReferenceException
            // here.
            int contentLength = content.Length;
            int matchWithLength = matchWith.Length;

            // Boundary condition
            if (contentLength < matchWithLength)
            {
                // A pattern longer than the content cannot be its suffix. For example, X against
                // XY returns false without comparing any characters.
                return false;
            }

            // The two indexes start at the last character of each string and move left together.
            int matchWithIndex = matchWithLength - 1;
            int contentIndex = contentLength - 1;

            // The loop runs once for each character of matchWith. An empty matchWith skips the
            // loop, so the method returns true for any content.
            while (0 <= matchWithIndex)
            {
                // The first mismatching character ends the test. Characters are compared with
                // Equals, so case counts: a and A differ.
                if (!content.ElementAt(contentIndex).Equals(matchWith.ElementAt(matchWithIndex)))
                { 
                    return false; 
                }

                // Downcount
                matchWithIndex--;
                contentIndex--;
            }

            // Every character of matchWith matched the end of content.
            return true;
        }
    }
}
