/*
 * Copies one return's XBRL instance into a per-return Excel template through COM interop and saves
 * the result as a new workbook. FunPubGetSegment supplies the contexts and
 * FunPubXBRLRendererProcessar supplies the facts, and the method reads both lists many times over.
 * Values from the "ctxt" context and the code 500 and 250 totals are written cell by cell. Each
 * tabular section gathers its "asof_" contexts (and, for the last sheet, some "fromto_" ones),
 * fills a string array one row per context and writes the array to a sheet range in a single
 * assignment. The first three tabular sections each make one pass over typed contexts and a second
 * pass over non-typed contexts, which go to a separate row above. The workbook and the Excel
 * application are closed and released on the success path or, after a failure, in finally.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Configuration;


namespace WelmeTro
{
    public partial class ClsCustomRendering
    {
        /// <summary>
        /// Fills the large-credit return template for one return from an XBRL instance and saves it
        /// as a new workbook. The template is RepositoryPath + BaseRenderer + &lt;return
        /// id&gt;\RenderingTemp.xlsx. The output goes to RepositoryPath + RenderPath + &lt;return
        /// id&gt;, named after the instance with "_Instance" replaced by "_Render". Only the file
        /// name is returned, not the full path. Callers must rebuild the folder from the same
        /// settings.
        /// </summary>
        public string CRILCExcelRendering(int intReturnId, string strInstancePath)
        {
            
            // The Excel instance is created before the try. If creation fails there is nothing to
            // clean up, and any later failure goes through finally.
            Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
            // Starts as null so that finally can tell whether Open succeeded before closing the
            // workbook.
            Microsoft.Office.Interop.Excel.Workbook excelWorkBook = null;
            // Everything after the Excel instance is created runs inside this try, including both
            // instance parses. A missing template, an unreadable instance, a renamed sheet tab, an
            // unparsable number or a failed save therefore still reaches the finally block, which
            // closes the unsaved workbook and releases Excel.
            try
            {
                // Paths are built by plain concatenation, so RepositoryPath and BaseRenderer must
                // already end with a separator. The positional arguments are: no link updates,
                // opened writable, tab delimiter, not editable, no notify, added to the recent
                // list. The template file itself is never overwritten, because the result is
                // written with SaveAs under another name.
                excelWorkBook = excelApp.Workbooks.Open(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["BaseRenderer"] + intReturnId.ToString() + "\\" + "RenderingTemp.xlsx", 0, false, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, null, null);


                // All contexts of the instance. Each section below filters these by typed or
                // non-typed dimension and by ID prefix.
                List<ClsContext> lstVarPubAllConstructs = FunPubGetSegment(strInstancePath);

                // All facts of the instance. A fact is matched to its context through
                // PropPubStrContextRef and to a cell through PropPubStrPrimaryElementHashCode.
                List<ClsContextRef> lstVarPubClsContextRefs = FunPubXBRLRendererProcessar(strInstancePath);
               
                Worksheet varXLWorkSheet = new Worksheet();

                //Start Processing {General Information}

                foreach (ClsContextRef objVarPubClsContextRef in lstVarPubClsContextRefs.Where(u => u.PropPubStrContextRef.Equals("ctxt")))
                {
                    // Only facts in the "ctxt" context reach this switch. Codes 201–210 go to
                    // B4–B13 of "General Information" in order, and 212 goes to B15. Codes 214–218
                    // go to "Authorised Signatory". Any code without a case writes nothing.
                    // Renaming either sheet tab in the template makes the Sheets lookup fail.
                    switch (objVarPubClsContextRef.PropPubStrPrimaryElementHashCode)
                    {
                        // When several "ctxt" facts share one code, each is written in list order
                        // and the last one stays in the cell. Each case fetches its sheet by tab
                        // name before writing. Writing through a Worksheet's own Range addresses
                        // that sheet whichever tab is active, so the target cell does not depend
                        // on the Activate call.
                        case constReturnName:
                            Worksheet varXLGenWorkSheet1 = excelWorkBook.Sheets["General Information"] as Worksheet;
                            varXLGenWorkSheet1.Activate();
                            varXLGenWorkSheet1.Range["B4", "B4"].Value2 = objVarPubClsContextRef.PropPubStrValue;
                            break;
                        case constReturnCode:
                            Worksheet varXLGenWorkSheet2 = excelWorkBook.Sheets["General Information"] as Worksheet;
                            varXLGenWorkSheet2.Activate();
                            varXLGenWorkSheet2.Range["B5", "B5"].Value2 = objVarPubClsContextRef.PropPubStrValue;
                            break;
                        // The next two cases fill B6 and B7. After that the cells stop following
                        // case order, so check the cell address, not where a case sits in the
                        // switch, when moving a row in the template.
                        case constNameOfReportingInstitution:
                            Worksheet varXLGenWorkSheet3 = excelWorkBook.Sheets["General Information"] as Worksheet;
                            varXLGenWorkSheet3.Activate();
                            varXLGenWorkSheet3.Range["B6", "B6"].Value2 = objVarPubClsContextRef.PropPubStrValue;
                            break;
                        case constBankCode:
                            Worksheet varXLGenWorkSheet4 = excelWorkBook.Sheets["General Information"] as Worksheet;
                            varXLGenWorkSheet4.Activate();
                            varXLGenWorkSheet4.Range["B7", "B7"].Value2 = objVarPubClsContextRef.PropPubStrValue;
                            break;
                        // Reading the addresses in case order gives B4, B5, B6, B7, B10, B15, B8,
                        // B9, B11, B12 and B13. constReportStatus jumps to B10, and the cases for
                        // B8 and B9 come later in the switch.
                        case constReportStatus:
                            Worksheet varXLGenWorkSheet5 = excelWorkBook.Sheets["General Information"] as Worksheet;
                            varXLGenWorkSheet5.Activate();
                            varXLGenWorkSheet5.Range["B10", "B10"].Value2 = objVarPubClsContextRef.PropPubStrValue;
                            break;
                        // This is the only "General Information" value written below B13. No case
                        // writes B14, so whatever the template holds there is saved unchanged.
                        case constReportingPeriodStartDate:
                            Worksheet varXLGenWorkSheet6 = excelWorkBook.Sheets["General Information"] as Worksheet;
                            varXLGenWorkSheet6.Activate();
                            varXLGenWorkSheet6.Range["B15", "B15"].Value2 = objVarPubClsContextRef.PropPubStrValue;
                            break;
                        case constReportForThePeriodEnded:
                            Worksheet varXLGenWorkSheet7 = excelWorkBook.Sheets["General Information"] as Worksheet;
                            varXLGenWorkSheet7.Activate();
                            varXLGenWorkSheet7.Range["B8", "B8"].Value2 = objVarPubClsContextRef.PropPubStrValue;
                            break;
                        // constReportingFrequency fills B9, the row between
                        // constReportForThePeriodEnded in B8 and constReportStatus in B10.
                        case constReportingFrequency:
                            Worksheet varXLGenWorkSheet8 = excelWorkBook.Sheets["General Information"] as Worksheet;
                            varXLGenWorkSheet8.Activate();
                            varXLGenWorkSheet8.Range["B9", "B9"].Value2 = objVarPubClsContextRef.PropPubStrValue;
                            break;
                        case constDateOfAudit:
                            Worksheet varXLGenWorkSheet9 = excelWorkBook.Sheets["General Information"] as Worksheet;
                            varXLGenWorkSheet9.Activate();
                            varXLGenWorkSheet9.Range["B11", "B11"].Value2 = objVarPubClsContextRef.PropPubStrValue;
                            break;
                        // constReturnVersion fills B12. The last row of the block, B13, is filled
                        // by constWhetherNilReporting further down.
                        case constReturnVersion:
                            Worksheet varXLGenWorkSheet10 = excelWorkBook.Sheets["General Information"] as Worksheet;
                            varXLGenWorkSheet10.Activate();
                            varXLGenWorkSheet10.Range["B12", "B12"].Value2 = objVarPubClsContextRef.PropPubStrValue;
                            break;
                        // Code 12 only activates the sheet and writes no cell.
                        case constDateOfReport:
                            Worksheet varXLGenWorkSheet11 = excelWorkBook.Sheets["General Information"] as Worksheet;
                            varXLGenWorkSheet11.Activate();
                            break;
                        case constWhetherNilReporting:
                            Worksheet varXLGenWorkSheet12 = excelWorkBook.Sheets["General Information"] as Worksheet;
                            varXLGenWorkSheet12.Activate();
                            varXLGenWorkSheet12.Range["B13", "B13"].Value2 = objVarPubClsContextRef.PropPubStrValue;
                            break;
                        // The "Authorised Signatory" block also starts at B4, so the two sheets
                        // use the same top row. Only the sheet name fetched in each case tells the
                        // two blocks apart.
                        case constNameOfSignatory:
                            Worksheet varXLGenWorkSheet13 = excelWorkBook.Sheets["Authorised Signatory"] as Worksheet;
                            varXLGenWorkSheet13.Activate();
                            varXLGenWorkSheet13.Range["B4", "B4"].Value2 = objVarPubClsContextRef.PropPubStrValue;
                            break;
                        case constDesignationOfSignatory:
                            Worksheet varXLGenWorkSheet14 = excelWorkBook.Sheets["Authorised Signatory"] as Worksheet;
                            varXLGenWorkSheet14.Activate();
                            varXLGenWorkSheet14.Range["B5", "B5"].Value2 = objVarPubClsContextRef.PropPubStrValue;
                            break;
                        // The mobile number goes to B6 and sits between the designation in B5 and
                        // the e-mail case in B7.
                        case constAuthorisedSignatoryMobileNumber:
                            Worksheet varXLGenWorkSheet15 = excelWorkBook.Sheets["Authorised Signatory"] as Worksheet;
                            varXLGenWorkSheet15.Activate();
                            varXLGenWorkSheet15.Range["B6", "B6"].Value2 = objVarPubClsContextRef.PropPubStrValue;
                            break;
                        // 218 is written to B7 and 217 to B8, so the signatory rows do not follow
                        // code order.
                        case constEMailIDOfAuthorisedReportingOfficial:
                            Worksheet varXLGenWorkSheet16 = excelWorkBook.Sheets["Authorised Signatory"] as Worksheet;
                            varXLGenWorkSheet16.Activate();
                            varXLGenWorkSheet16.Range["B7", "B7"].Value2 = objVarPubClsContextRef.PropPubStrValue;
                            break;
                        case constAuthorisedSignatoryLandlineNumber:
                            Worksheet varXLGenWorkSheet17 = excelWorkBook.Sheets["Authorised Signatory"] as Worksheet;
                            varXLGenWorkSheet17.Activate();
                            varXLGenWorkSheet17.Range["B8", "B8"].Value2 = objVarPubClsContextRef.PropPubStrValue;
                            break;
                        // These codes are matched on purpose and write nothing. Codes missing from
                        // the switch behave the same way.
                        case constValidationStatus:
                            //not used
                            break;
                        // The literals 13 and 14 sit among named constants in the same switch. If
                        // any named constant used here ever took one of these values, the compiler
                        // would reject the duplicate case label.
                        case 13:
                            //not used
                            break;
                        case 14:
                            //not used
                            break;
                        case constPlaceOfSignature:
                            //not used
                            break;
                        case constDateOfDocumentAuthorisation:
                            //not used
                            break;
                        case constGeneralRemarks:
                            //not used
                            break;
                        case constNameOfRegisteredOffice:
                            //not used
                            break;
                    }
                }

                //Processing Section-1 Exp_LargeBorr
                List<ClsContextRef> lstVarPubClsContextRef_500L = lstVarPubClsContextRefs.Where(u => u.PropPubStrPrimaryElementHashCode.Equals(500)).ToList();
                // Facts with code 500 go to G7 when they have no dimensions and to G9 when they
                // have any. Code 250 does the same with G8 and G10. If several facts share a code
                // and dimension state, the last one in the list decides the cell.
                List<ClsContextRef> lstVarPubClsContextRef_250L = lstVarPubClsContextRefs.Where(u => u.PropPubStrPrimaryElementHashCode.Equals(250)).ToList();


                // Every code-500 fact is visited, although only two cells can receive one. With
                // three dimensionless 500 facts, G7 is written three times and keeps the third
                // value.
                foreach (ClsContextRef objVarPubClsContextRef in lstVarPubClsContextRef_500L)
                {
                    // PropPubLstDimDom must not be null, since its Count is read directly.
                    if (objVarPubClsContextRef.PropPubLstDimDom.Count == 0)
                    {
                        Worksheet varXLInfWorkSheet1 = excelWorkBook.Sheets["Sec-1 Exp_LargeBorr"] as Worksheet;
                        varXLInfWorkSheet1.Activate();
                        // Amounts are passed through ValueAfterDivision with divider, as are the
                        // amount columns in the sections below.
                        varXLInfWorkSheet1.Range["G7", "G7"].Value2 = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider);
                    }
                    else
                    {

                        Worksheet varXLInfWorkSheet1 = excelWorkBook.Sheets["Sec-1 Exp_LargeBorr"] as Worksheet;
                        varXLInfWorkSheet1.Activate();
                        varXLInfWorkSheet1.Range["G9", "G9"].Value2 = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider);
                    }
                }

                // This loop runs after the code-500 loop and writes only G8 and G10. The two loops
                // never share a cell, so swapping their order changes nothing on the sheet.
                foreach (ClsContextRef objVarPubClsContextRef in lstVarPubClsContextRef_250L)
                {
                    // A count of 0 means the fact has no dimensions. Any other count, whether one
                    // dimension or several, sends the value to the second cell, G10.
                    if (objVarPubClsContextRef.PropPubLstDimDom.Count == 0)
                    {
                        Worksheet varXLInfWorkSheet2 = excelWorkBook.Sheets["Sec-1 Exp_LargeBorr"] as Worksheet;
                        varXLInfWorkSheet2.Activate();
                        varXLInfWorkSheet2.Range["G8", "G8"].Value2 = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider);
                    }
                    else
                    {
                        Worksheet varXLInfWorkSheet2 = excelWorkBook.Sheets["Sec-1 Exp_LargeBorr"] as Worksheet;
                        varXLInfWorkSheet2.Activate();
                        varXLInfWorkSheet2.Range["G10", "G10"].Value2 = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider);
                    }
                }

                //End of Section-1 Exp_LargeBorr 



                //Processing Sec-2 WriteOff
                int intCountAsOf = 0;
                // Rows for the typed "asof_" contexts, written to "Sec-1 Exp_LargeBorr" from row
                // 20. The 5-character prefix is stripped, e.g. "asof_B1" gives "B1". intCountAsOf
                // always equals the list length and sizes the array.
                List<string> lstStr_Sec_2 = new List<string>();
                // Only the typed flag is tested here. The "asof_" check below then drops typed
                // contexts with other prefixes, so a typed "fromto_" context never gets a row in
                // this section, although the last section keeps some of them.
                List<ClsContext> lstContext = lstVarPubAllConstructs.Where(u => u.PropPubBlnIsContextTypedDim == true).ToList();

                // When no context is typed, the list is empty, intCountAsOf stays 0 and Sec_4 is
                // created with zero rows. The guard only avoids entering an empty loop.
                if (lstContext.Count() > 0)
                {
                    // The Where repeats the filter already applied to lstContext, so it yields the
                    // same contexts in the same order. That order comes from FunPubGetSegment's
                    // list and becomes the row order and the serial numbering on the sheet.
                    foreach (ClsContext objVarPubClsContext in lstContext.Where(u => u.PropPubBlnIsContextTypedDim == true))
                    {
                        if (objVarPubClsContext.PropPubStrContextID.StartsWith("asof_"))
                        {
                            // Remove(0, 5) cuts exactly the length of "asof_", which the
                            // StartsWith test has just confirmed. Every lookup below adds the same
                            // prefix back, so the full context ID is rebuilt unchanged.
                            lstStr_Sec_2.Add(objVarPubClsContext.PropPubStrContextID.Remove(0, 5));
                            intCountAsOf++;
                        }

                    }
                }


                // 76 columns match the sheet range A to BX (B is 2, X is 24, so BX is 2 × 26 + 24
                // = 76).
                string[,] Sec_4 = new string[intCountAsOf, 76];
                // irow is the array row being filled, and irow plus one is the serial number
                // written to column A. It advances once per suffix, at the end of the loop body.
                int irow = 0;

                foreach (string cText in lstStr_Sec_2)
                {
                    // This query is deferred and runs when the fact loop below enumerates it. It
                    // scans every fact of the instance once for each context, so the work grows
                    // with contexts times facts.
                    var ListClsContextRefSec4 = lstVarPubClsContextRefs.Where(u => u.PropPubStrContextRef.Equals("asof_" + cText));

                    // cText came from this same context list, so First always finds at least the
                    // context it was taken from. If several contexts share the ID, only the first
                    // one's typed members are used.
                    var varClsContextSec4 = lstVarPubAllConstructs.Where(u => u.PropPubStrContextID.Equals("asof_" + cText)).First();
                    // Column A holds a 1-based serial number.
                    Sec_4[irow, 0] = Convert.ToString(irow + 1);
                    // PropPubLstTypedDimDom is iterated directly, so it must be non-null for every
                    // context in the list. A dimension without a case falls into default and is
                    // ignored. If one context carries the same dimension twice, the later member
                    // overwrites the earlier one.
                    foreach (ClsDimDom varClsDimDom in varClsContextSec4.PropPubLstTypedDimDom)
                    {
                        switch (varClsDimDom.PropPubStrDimensionHashCode)
                        {
                            // Indices count from zero at column A, so 1 is B and 2 is C. Index 0
                            // was already taken by the serial number above.
                            case constCustomerPermanentAccountNumberAxis:
                                Sec_4[irow, 1] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constCustomerNameAxis:
                                Sec_4[irow, 2] = varClsDimDom.PropPubStrDomain;
                                break;
                            // The dimension columns skip indices 3 and 4. The fact loop below
                            // fills those two columns (D and E), so one row mixes dimension
                            // members and fact values.
                            case constGroupBorrowerCode:
                                Sec_4[irow, 5] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constGroupAxis:
                                Sec_4[irow, 6] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constIndustryCodeAxis:
                                Sec_4[irow, 7] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constIndustryNameAxis:
                                Sec_4[irow, 8] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constLeadBankNameAxis:
                                Sec_4[irow, 11] = varClsDimDom.PropPubStrDomain;
                                break;
                            default:
                                break;
                        }
                    }

                    foreach (ClsContextRef objVarPubClsContextRef in ListClsContextRefSec4)
                    {
                        // For facts the column index is the code minus 1000, e.g. 1030 goes to
                        // index 30, which is column AE. Codes 1003–1029 and 1072 are copied as
                        // text. Codes 1030–1075 go through ValueAfterDivision, except 1060 and
                        // 1065, which are multiplied by 100. A fact without a case leaves its cell
                        // empty.
                        switch (objVarPubClsContextRef.PropPubStrPrimaryElementHashCode)
                        {
                            // Index 3 is column D and index 4 is column E, the two gaps left by
                            // the dimension switch above.
                            case constLegalEntityIdentifier:
                                Sec_4[irow, 3] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constCorporateIdentityNumber:
                                Sec_4[irow, 4] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constSectorCodeMaster:
                                Sec_4[irow, 9] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constBankingArrangementMaster:
                                Sec_4[irow, 10] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            // Indices 12 and 13 are columns M and N, directly after the lead bank
                            // name in L.
                            case constInternalRating:
                                Sec_4[irow, 12] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constExternalRating:
                                Sec_4[irow, 13] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constAssetClassificationRLCMaster:
                                Sec_4[irow, 14] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            // Indices 15, 16 and 17 are columns P, Q and R. All three are copied
                            // as text, so dates reach the sheet exactly as the instance spells
                            // them.
                            case constDateOfNPAClassifiaction:
                                Sec_4[irow, 15] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constDateFromWhichRestructuringSchemeBecameEfectiveIfAnyOfTheFacilityIsRestructured:
                                Sec_4[irow, 16] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constBorrowerClassificationMaster:
                                Sec_4[irow, 17] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            // In the typed rows the next four codes keep code order: the
                            // wilful-default date goes to S (18), the RFA flag and its date go to
                            // T and U, and constNPADueToForeignCountryRegulation goes to V (21).
                            // The non-typed row reorders these four.
                            case constDateOfClassificationAsWilfulDefault:
                                Sec_4[irow, 18] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constWhetherClassifiedAsRFAOrFraud:
                                Sec_4[irow, 19] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constDateOfClassificationAsRFAOrFraud:
                                Sec_4[irow, 20] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constNPADueToForeignCountryRegulation:
                                Sec_4[irow, 21] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            // Indices 22, 23 and 24 are columns W, X and Y.
                            case constTypeOfSMAMaster:
                                Sec_4[irow, 22] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constDateOfSMAClassifiaction:
                                Sec_4[irow, 23] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constResolutionPlanStatusMaster:
                                Sec_4[irow, 24] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            // Indices 25, 26, 27 and 28 are columns Z, AA, AB and AC. Column 27 is
                            // AA, because Z is the 26th letter.
                            case constDateOfFilingWithNCLT:
                                Sec_4[irow, 25] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constDateOfAdmissionInNCLT:
                                Sec_4[irow, 26] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constLoanBuyoutOrTakeoverStatusMaster:
                                Sec_4[irow, 27] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constDateOfBuyoutOrTakeover:
                                Sec_4[irow, 28] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            // Index 29 is column AD, the last text column before the amount
                            // columns that begin at AE.
                            case constWhetherHavingCCOrODFacility:
                                Sec_4[irow, 29] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            // The array holds strings only, so the result of ValueAfterDivision is
                            // turned into text with ToString before it is stored. This holds for
                            // every amount column through BX.
                            case constAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                                Sec_4[irow, 30] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constIntradayCreditLimitOfAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                                Sec_4[irow, 31] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateLimitSanctionedForFundedExposure:
                                Sec_4[irow, 32] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForCashAndCreditOverdraft:
                                Sec_4[irow, 33] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForWorkingCapitalDemandLoan:
                                Sec_4[irow, 34] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForInlandBills:
                                Sec_4[irow, 35] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForPackingCredit:
                                Sec_4[irow, 36] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForExportBills:
                                Sec_4[irow, 37] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForTermLoan:
                                Sec_4[irow, 38] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForBillsDiscountedInRespectOfSalesOnDeferredPaymentBasis:
                                Sec_4[irow, 39] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForOtherFundedExposures:
                                Sec_4[irow, 40] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            // Index 41 is column AP, in the middle of the funded-exposure block of
                            // amounts.
                            case constAggregateAmountOutstandingForFundedExposure:
                                Sec_4[irow, 41] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountEligibleForNettingFromFundedExposure:
                                Sec_4[irow, 42] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constFundedCreditExposure:
                                Sec_4[irow, 43] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateAmountOutstandingForSecuredFundedExposure:
                                Sec_4[irow, 44] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            // Index 45 is column AT, where the non-funded amounts begin after the
                            // funded block ends at AS.
                            case constAggregateLimitSanctionedForNonFundedExposure:
                                Sec_4[irow, 45] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForNonFundedExposureForLetterOfCredit:
                                Sec_4[irow, 46] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForNonFundedExposureForGuarantees:
                                Sec_4[irow, 47] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForNonFundedExposureForAcceptances:
                                Sec_4[irow, 48] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOfForeignExchangeContracts:
                                Sec_4[irow, 49] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOfInterestRateDerivativesIncludingForeignInterestRateDerivatives:
                                Sec_4[irow, 50] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForOtherNonFundedExposures:
                                Sec_4[irow, 51] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            // Index 52 is column BA (53 = 2 × 26 + 1).
                            case constAggregateAmountOutstandingForNonFundedExposure:
                                Sec_4[irow, 52] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountEligibleForNettingFromNonFundedExposure:
                                Sec_4[irow, 53] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constNonFundedCreditExposure:
                                Sec_4[irow, 54] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            // Index 55 is column BD.
                            case constAggregateLimitSanctioned:
                                Sec_4[irow, 55] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateAmountOutstanding:
                                Sec_4[irow, 56] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constTotalAmountOutstandingOfWhichAdditionalFinanceClassifiedAsStandard:
                                Sec_4[irow, 57] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateCreditExposure:
                                Sec_4[irow, 58] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            // Index 59 is column BH, the amount column just before the first
                            // percentage column BI.
                            case constAggregateCreditExposurePostCRMAndPostCCF:
                                Sec_4[irow, 59] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateCreditExposureAsPercentageOfCapitalFunds:
                                Sec_4[irow, 60] = (Convert.ToDouble(objVarPubClsContextRef.PropPubStrValue) * 100).ToString();
                                break;
                            case constAggregateInvestmentExposure:
                                Sec_4[irow, 61] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            // Index 62 is column BK. The same fact code also feeds column C of
                            // "Sec-4 NonCo-op Borr" further down, because every section rescans
                            // the full fact list.
                            case constAggregateExposure:
                                Sec_4[irow, 62] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constOfTotalExposureForeignCurrencyExposure:
                                Sec_4[irow, 63] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateExposurePostCRMAndPostCCF:
                                Sec_4[irow, 64] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            // Index 65 is column BN. It is the second and last percentage column
                            // and is converted the same way as BI.
                            case constAggregateExposureAsPercentageOfCapitalFunds:
                                // Scaled by 100 in the same way as code 1060, not through
                                // ValueAfterDivision.
                                Sec_4[irow, 65] = (Convert.ToDouble(objVarPubClsContextRef.PropPubStrValue) * 100).ToString();
                                break;
                            case constExposureThroughOverseasBranchesOfIndianBanksOutOfTotalExposure:
                                Sec_4[irow, 66] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            // Index 67 is column BP.
                            case constAmountOfAggregateProvisionsHeldForNPAs:
                                Sec_4[irow, 67] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constDICGCAndOtherClaims:
                                Sec_4[irow, 68] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOfUnsecuredAmountOutstandingOfTotalAmountOutstanding:
                                Sec_4[irow, 69] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constBalanceInCurrentAccounts:
                                Sec_4[irow, 70] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            // Index 71 is column BT.
                            case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                                Sec_4[irow, 71] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            // Index 72 is column BU, so this date sits between the amount columns
                            // BT and BV.
                            case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                                Sec_4[irow, 72] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            // Index 73 is column BV.
                            case constWriteOffThroughSettlement:
                                Sec_4[irow, 73] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constOtherWriteOffs:
                                Sec_4[irow, 74] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            // Index 75 is column BX, the last of the 76 columns. The array width
                            // and the BX end of the range must change together.
                            case constAggregateWriteOffs:
                                Sec_4[irow, 75] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;

                        }

                    }
                    // After the loop irow equals the number of typed "asof_" contexts, which sets
                    // the last sheet row below.
                    irow++;
                }
                // The sheet is fetched again only after all rows are built, so one Value2
                // assignment of the 2-D array writes the whole block in a single COM call rather
                // than one call per cell.
                Worksheet varXLwob = excelWorkBook.Sheets["Sec-1 Exp_LargeBorr"] as Worksheet;
                varXLwob.Activate();
                // irow rows starting at row 20, e.g. three contexts fill A20:BX22. Row 19 is kept
                // for the single non-typed row written next.
                varXLwob.Range["A20", "BX" + (irow + 19).ToString()].Value2 = Sec_4;


                // Non-typed "asof_" contexts provide the one row written to row 19 of the same
                // sheet.
                List<ClsContext> lstContext1 = lstVarPubAllConstructs.Where(u => u.PropPubBlnIsContextTypedDim == false).ToList();
                List<string> lstStr_Sec_6 = new List<string>();
                int intCountAsOf1 = 0;

                // With no non-typed contexts the loop below never runs. Sec_6 keeps all its cells
                // null, and A19:BX19 is still assigned from that array.
                if (lstContext1.Count() > 0)
                {
                    foreach (ClsContext objVarPubClsContext in lstContext1.Where(u => u.PropPubBlnIsContextTypedDim == false))
                    {
                        // Any non-typed context whose ID lacks the prefix, such as "ctxt", is
                        // skipped, so the General Information facts never reach this row.
                        if (objVarPubClsContext.PropPubStrContextID.StartsWith("asof_"))
                        {
                            lstStr_Sec_6.Add(objVarPubClsContext.PropPubStrContextID.Remove(0, 5));
                            intCountAsOf1++;
                        }

                    }
                }



                // Only one row is kept for the non-typed "asof_" contexts. i is never advanced, so
                // every such context writes into this row, and a later one overwrites any cell an
                // earlier one filled. Column A stays empty in this row; unlike the rows below, it
                // gets no serial number.
                string[,] Sec_6 = new string[1, 76];
                // i indexes the single row of Sec_6 and is never changed.
                int i = 0;

                foreach (string cText in lstStr_Sec_6)
                {
                    // Deferred query, run by the fact loop below. It matches facts by the rebuilt
                    // full ID.
                    var ListClsContextRefSec6 = lstVarPubClsContextRefs.Where(u => u.PropPubStrContextRef.Equals("asof_" + cText));

                    // The suffix was taken from a context in this list, so First always finds a
                    // match. Dimension columns are filled only if the context carries typed
                    // members.
                    var varClsContextSec6 = lstVarPubAllConstructs.Where(u => u.PropPubStrContextID.Equals("asof_" + cText)).First();
                    foreach (ClsDimDom objVarPubClsDimDom in varClsContextSec6.PropPubLstTypedDimDom)
                    {
                        switch (objVarPubClsDimDom.PropPubStrDimensionHashCode)
                        {
                            case constCustomerPermanentAccountNumberAxis:
                                Sec_6[i, 1] = objVarPubClsDimDom.PropPubStrDomain;
                                break;
                            case constCustomerNameAxis:
                                Sec_6[i, 2] = objVarPubClsDimDom.PropPubStrDomain;
                                break;
                            case constGroupBorrowerCode:
                                Sec_6[i, 5] = objVarPubClsDimDom.PropPubStrDomain;
                                break;
                            case constGroupAxis:
                                Sec_6[i, 6] = objVarPubClsDimDom.PropPubStrDomain;
                                break;
                            case constIndustryCodeAxis:
                                Sec_6[i, 7] = objVarPubClsDimDom.PropPubStrDomain;
                                break;
                            case constIndustryNameAxis:
                                Sec_6[i, 8] = objVarPubClsDimDom.PropPubStrDomain;
                                break;
                            case constLeadBankNameAxis:
                                Sec_6[i, 11] = objVarPubClsDimDom.PropPubStrDomain;
                                break;
                            default:
                                break;
                        }
                    }

                    foreach (ClsContextRef objVarPubClsContextRef in ListClsContextRefSec6)
                    {
                        switch (objVarPubClsContextRef.PropPubStrPrimaryElementHashCode)
                        {
                            // Indices 3 and 4 (D and E) and 9 through 17 (J through R) match the
                            // typed rows. The two layouts differ only at indices 18 to 21.
                            case constLegalEntityIdentifier:
                                Sec_6[i, 3] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constCorporateIdentityNumber:
                                Sec_6[i, 4] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constSectorCodeMaster:
                                Sec_6[i, 9] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constBankingArrangementMaster:
                                Sec_6[i, 10] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constInternalRating:
                                Sec_6[i, 12] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constExternalRating:
                                Sec_6[i, 13] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constAssetClassificationRLCMaster:
                                Sec_6[i, 14] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constDateOfNPAClassifiaction:
                                Sec_6[i, 15] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constDateFromWhichRestructuringSchemeBecameEfectiveIfAnyOfTheFacilityIsRestructured:
                                Sec_6[i, 16] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constBorrowerClassificationMaster:
                                Sec_6[i, 17] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            // In this row codes 1018–1021 do not follow the code minus 1000 rule
                            // used by the typed rows. 1021 goes to index 18, and 1018, 1019 and
                            // 1020 move one place right to 19, 20 and 21. Keep this order if the
                            // template columns are rearranged.
                            case constNPADueToForeignCountryRegulation:
                                // For example, a constNPADueToForeignCountryRegulation fact lands
                                // in column S of row 19 but in column V of the typed rows from row
                                // 20.
                                Sec_6[i, 18] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constDateOfClassificationAsWilfulDefault:
                                Sec_6[i, 19] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constWhetherClassifiedAsRFAOrFraud:
                                Sec_6[i, 20] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constDateOfClassificationAsRFAOrFraud:
                                Sec_6[i, 21] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            // From index 22 (W) onward the text columns line up with the typed
                            // rows again.
                            case constTypeOfSMAMaster:
                                Sec_6[i, 22] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constDateOfSMAClassifiaction:
                                Sec_6[i, 23] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constResolutionPlanStatusMaster:
                                Sec_6[i, 24] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constDateOfFilingWithNCLT:
                                Sec_6[i, 25] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constDateOfAdmissionInNCLT:
                                Sec_6[i, 26] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constLoanBuyoutOrTakeoverStatusMaster:
                                Sec_6[i, 27] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constDateOfBuyoutOrTakeover:
                                Sec_6[i, 28] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constWhetherHavingCCOrODFacility:
                                Sec_6[i, 29] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            // From index 30 (AE) to index 75 (BX) the amount and percentage
                            // columns use the same indices and conversions as the typed rows.
                            case constAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                                Sec_6[i, 30] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constIntradayCreditLimitOfAggregateWorkingCapitalLimitSanctionedForFundedExposure:
                                Sec_6[i, 31] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateLimitSanctionedForFundedExposure:
                                Sec_6[i, 32] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForCashAndCreditOverdraft:
                                Sec_6[i, 33] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForWorkingCapitalDemandLoan:
                                Sec_6[i, 34] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForInlandBills:
                                Sec_6[i, 35] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForPackingCredit:
                                Sec_6[i, 36] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForExportBills:
                                Sec_6[i, 37] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForTermLoan:
                                Sec_6[i, 38] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForBillsDiscountedInRespectOfSalesOnDeferredPaymentBasis:
                                Sec_6[i, 39] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForOtherFundedExposures:
                                Sec_6[i, 40] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateAmountOutstandingForFundedExposure:
                                Sec_6[i, 41] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountEligibleForNettingFromFundedExposure:
                                Sec_6[i, 42] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constFundedCreditExposure:
                                Sec_6[i, 43] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateAmountOutstandingForSecuredFundedExposure:
                                Sec_6[i, 44] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateLimitSanctionedForNonFundedExposure:
                                Sec_6[i, 45] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForNonFundedExposureForLetterOfCredit:
                                Sec_6[i, 46] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForNonFundedExposureForGuarantees:
                                Sec_6[i, 47] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForNonFundedExposureForAcceptances:
                                Sec_6[i, 48] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOfForeignExchangeContracts:
                                Sec_6[i, 49] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOfInterestRateDerivativesIncludingForeignInterestRateDerivatives:
                                Sec_6[i, 50] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOutstandingForFundedExposureForOtherNonFundedExposures:
                                Sec_6[i, 51] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateAmountOutstandingForNonFundedExposure:
                                Sec_6[i, 52] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountEligibleForNettingFromNonFundedExposure:
                                Sec_6[i, 53] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constNonFundedCreditExposure:
                                Sec_6[i, 54] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateLimitSanctioned:
                                Sec_6[i, 55] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateAmountOutstanding:
                                Sec_6[i, 56] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constTotalAmountOutstandingOfWhichAdditionalFinanceClassifiedAsStandard:
                                Sec_6[i, 57] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateCreditExposure:
                                Sec_6[i, 58] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateCreditExposurePostCRMAndPostCCF:
                                Sec_6[i, 59] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateCreditExposureAsPercentageOfCapitalFunds:
                                // Scaled by 100 as in the typed rows, e.g. "0.125" becomes "12.5".
                                Sec_6[i, 60] = (Convert.ToDouble(objVarPubClsContextRef.PropPubStrValue) * 100).ToString();
                                break;
                            case constAggregateInvestmentExposure:
                                Sec_6[i, 61] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateExposure:
                                Sec_6[i, 62] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constOfTotalExposureForeignCurrencyExposure:
                                Sec_6[i, 63] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateExposurePostCRMAndPostCCF:
                                Sec_6[i, 64] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateExposureAsPercentageOfCapitalFunds:
                                // Scaled by 100 as in the typed rows.
                                Sec_6[i, 65] = (Convert.ToDouble(objVarPubClsContextRef.PropPubStrValue) * 100).ToString();
                                break;
                            case constExposureThroughOverseasBranchesOfIndianBanksOutOfTotalExposure:
                                Sec_6[i, 66] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOfAggregateProvisionsHeldForNPAs:
                                Sec_6[i, 67] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constDICGCAndOtherClaims:
                                Sec_6[i, 68] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountOfUnsecuredAmountOutstandingOfTotalAmountOutstanding:
                                Sec_6[i, 69] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constBalanceInCurrentAccounts:
                                Sec_6[i, 70] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                                Sec_6[i, 71] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            // Index 72 (BU) is again the only text column among the amounts from
                            // AE to BX.
                            case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                                Sec_6[i, 72] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constWriteOffThroughSettlement:
                                Sec_6[i, 73] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constOtherWriteOffs:
                                Sec_6[i, 74] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateWriteOffs:
                                Sec_6[i, 75] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;

                        }
                    }
                }
                // This block is written after rows from A20 on. The two ranges do not overlap, so
                // the order of the two writes does not affect the result.
                Worksheet varXLwob1 = excelWorkBook.Sheets["Sec-1 Exp_LargeBorr"] as Worksheet;
                varXLwob1.Activate();
                // One row only, A19:BX19, sized to match the 1 × 76 array.
                varXLwob1.Range["A19", "BX19"].Value2 = Sec_6;


                //For Sec-2_NWOB_RSD
                List<string> lstStr_Sec_7 = new List<string>();
                // Same filter as the Sec-1 rows, so this sheet gets the same contexts, the same
                // order and the same serial numbers.
                List<ClsContext> lstContext2 = lstVarPubAllConstructs.Where(u => u.PropPubBlnIsContextTypedDim == true).ToList();
                // intCountAsOf2 sizes Sec_7. Like the first section's count, it equals the number
                // of typed "asof_" contexts, so this sheet gets exactly as many rows as "Sec-1
                // Exp_LargeBorr".
                int intCountAsOf2 = 0;

                if (lstContext2.Count() > 0)
                {
                    foreach (ClsContext objVarPubClsContext in lstContext2.Where(u => u.PropPubBlnIsContextTypedDim == true))
                    {
                        if (objVarPubClsContext.PropPubStrContextID.StartsWith("asof_"))
                        {
                            // The prefix is stripped here as in the first section and added back
                            // in each lookup below.
                            lstStr_Sec_7.Add(objVarPubClsContext.PropPubStrContextID.Remove(0, 5));
                            intCountAsOf2++;
                        }

                    }
                }

                // 16 columns match A to P.
                string[,] Sec_7 = new string[intCountAsOf2, 16];
                // ii is the row index, and ii plus one is the serial number. Numbering starts at 1
                // as in the first section.
                int ii = 0;
               
                foreach (string cContext in lstStr_Sec_7)
                {
                    // The suffix came from this context list, so First always finds a match.
                    ClsContext varClsContextSec7 = lstVarPubAllConstructs.Where(u => u.PropPubStrContextID.Equals("asof_" + cContext)).First();
                    
                    // Deferred query, run by the fact loop below. It scans all facts once per
                    // context.
                    var ListClsContextRef7a = lstVarPubClsContextRefs.Where(u => u.PropPubStrContextRef.Equals("asof_" + cContext));
                    Sec_7[ii, 0] = Convert.ToString(ii+1); //appending sr_no

                    // Unlike the Sec-1 rows, the dimension columns here are packed. 1001 and 1002
                    // go to B and C, and 1005–1008 go to D–G.
                    foreach (ClsDimDom varClsDimDom in varClsContextSec7.PropPubLstTypedDimDom)
                    {
                        // This switch has no case for constLeadBankNameAxis, so that member, which
                        // goes to column L in the first section, is left off this sheet. Unmatched
                        // dimensions fall out of the switch without writing.
                        switch (varClsDimDom.PropPubStrDimensionHashCode)
                        {
                            case constCustomerPermanentAccountNumberAxis:
                                Sec_7[ii, 1] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constCustomerNameAxis:
                                Sec_7[ii, 2] = varClsDimDom.PropPubStrDomain;
                                break;
                            // For example, constGroupBorrowerCode goes to index 3 (D) here, to
                            // index 5 (F) in the first section, and to index 2 (C) in the
                            // non-typed row of this sheet.
                            case constGroupBorrowerCode:
                                Sec_7[ii, 3] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constGroupAxis:
                                Sec_7[ii, 4] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constIndustryCodeAxis:
                                Sec_7[ii, 5] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constIndustryNameAxis:
                                Sec_7[ii, 6] = varClsDimDom.PropPubStrDomain;
                                break;
                        }
                    }

                    // Only nine codes have cases here, and everything else reaches default and is
                    // skipped. The many exposure amounts of the same context therefore do not
                    // appear on this sheet.
                    foreach (ClsContextRef objVarPubClsContextRef in ListClsContextRef7a)
                    {
                        // Facts 1017–1020 go to H–K, 1071 to L, 1072 to M and 1073–1075 to N–P.
                        // Only 1071 and 1073–1075 go through ValueAfterDivision; 1072 is copied as
                        // text.
                        switch (objVarPubClsContextRef.PropPubStrPrimaryElementHashCode)
                        {
                            // Index 7 is column H, the first fact column after the six dimension
                            // columns B through G.
                            case constBorrowerClassificationMaster:
                                Sec_7[ii, 7] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            // Indices 8, 9 and 10 are columns I, J and K. These three keep code
                            // order here, unlike in row 19 of the first section.
                            case constDateOfClassificationAsWilfulDefault:
                                Sec_7[ii, 8] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constWhetherClassifiedAsRFAOrFraud:
                                Sec_7[ii, 9] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constDateOfClassificationAsRFAOrFraud:
                                Sec_7[ii, 10] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                                Sec_7[ii, 11] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            // Index 12 is column M, the one text column among the write-off
                            // amounts L, N, O and P.
                            case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                                Sec_7[ii, 12] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constWriteOffThroughSettlement:
                                Sec_7[ii, 13] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constOtherWriteOffs:
                                Sec_7[ii, 14] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            // Index 15 is column P, the last of the 16 columns. The array width
                            // and the P end of the range must change together.
                            case constAggregateWriteOffs:
                                Sec_7[ii, 15] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            default:

                                break;
                        }
                    }
                    // ii advances once per context, whether or not any fact matched. A context
                    // with no matching facts still produces a row holding only its serial number
                    // and dimension members.
                    ii++;


                }
                // The sheet is fetched once after all rows are built. One Value2 assignment then
                // writes the whole block.
                Worksheet varXLwob4 = excelWorkBook.Sheets["Sec-2 WriteOff"] as Worksheet;
                varXLwob4.Activate();
                // ii rows from row 12, e.g. two contexts fill A12:P13 of "Sec-2 WriteOff".
                varXLwob4.Range["A12", "P" + (ii + 11).ToString()].Value2 = Sec_7;



                //For Sec-2_NWOB_NRSD

                List<string> lstStr_Sec_8 = new List<string>();
                // This is the same non-typed filter as for row 19 of the first section, so the
                // same contexts feed row 10 here.
                List<ClsContext> lstContext3 = lstVarPubAllConstructs.Where(u => u.PropPubBlnIsContextTypedDim == false).ToList();
                int intCountAsOf3 = 0;


                if (lstContext3.Count() > 0)
                {
                    foreach (ClsContext objVarPubClsContext in lstContext3.Where(u => u.PropPubBlnIsContextTypedDim == false))
                    {
                        if (objVarPubClsContext.PropPubStrContextID.StartsWith("asof_"))
                        {
                            lstStr_Sec_8.Add(objVarPubClsContext.PropPubStrContextID.Remove(0, 5));
                            intCountAsOf3++;
                        }

                    }
                }


                // One row of 16 columns, written to A10:P10. It has no serial number: the
                // dimension members sit one column further left than in the typed rows (A–F), and
                // column G stays empty.
                string[,] Sec_8 = new string[1, 16];
                // iii indexes the single row of Sec_8 and is never changed.
                int iii = 0;
                
                // iii is never advanced in this loop. Every non-typed "asof_" context writes into
                // the same single row. A later context overwrites any cell an earlier one already
                // filled and leaves the other cells as they were.
                foreach (string cContext in lstStr_Sec_8)
                {
                    // The suffix came from this context list, so First always finds a match.
                    ClsContext varClsContextSec8 = lstVarPubAllConstructs.Where(u => u.PropPubStrContextID.Equals("asof_" + cContext)).First();
                    // Deferred query, run by the fact loop below.
                    var ListClsContextRef8a = lstVarPubClsContextRefs.Where(u => u.PropPubStrContextRef.Equals("asof_" + cContext));

                    // There are six dimension cases and no default. A lead bank member, like any
                    // other unmatched member, is ignored.
                    foreach (ClsDimDom varClsDimDom in varClsContextSec8.PropPubLstTypedDimDom)
                    {
                        switch (varClsDimDom.PropPubStrDimensionHashCode)
                        {
                            // For example, constCustomerPermanentAccountNumberAxis lands in column
                            // A here, the column that holds the serial number in the typed rows,
                            // and in column B of the typed rows.
                            case constCustomerPermanentAccountNumberAxis:
                                Sec_8[iii, 0] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constCustomerNameAxis:
                                Sec_8[iii, 1] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constGroupBorrowerCode:
                                Sec_8[iii, 2] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constGroupAxis:
                                Sec_8[iii, 3] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constIndustryCodeAxis:
                                Sec_8[iii, 4] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constIndustryNameAxis:
                                Sec_8[iii, 5] = varClsDimDom.PropPubStrDomain;
                                break;
                        }
                    }

                    // Fact columns match the typed rows (H–P), so only the dimension columns
                    // differ between the two layouts.
                    foreach (ClsContextRef objVarPubClsContextRef in ListClsContextRef8a)
                    {
                        switch (objVarPubClsContextRef.PropPubStrPrimaryElementHashCode)
                        {
                            // Indices 7 (H) through 15 (P) are the same as in Sec_7, so fact
                            // values in row 10 line up with the typed rows from column H
                            // rightward.
                            case constBorrowerClassificationMaster:
                                Sec_8[iii, 7] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constDateOfClassificationAsWilfulDefault:
                                Sec_8[iii, 8] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constWhetherClassifiedAsRFAOrFraud:
                                Sec_8[iii, 9] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constDateOfClassificationAsRFAOrFraud:
                                Sec_8[iii, 10] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constAmountWrittenOffOutstandingInTheBooksOfTheBank:
                                Sec_8[iii, 11] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constDateWhenPrudentiallyOrTechnicallyWrittenOff:
                                Sec_8[iii, 12] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constWriteOffThroughSettlement:
                                Sec_8[iii, 13] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constOtherWriteOffs:
                                Sec_8[iii, 14] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constAggregateWriteOffs:
                                Sec_8[iii, 15] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            default:
                                break;
                        }
                    }
                }

                // This row is written after the typed block that starts at A12. The two ranges do
                // not overlap, and row 11 is never written by this method.
                Worksheet varXLwob5 = excelWorkBook.Sheets["Sec-2 WriteOff"] as Worksheet;
                varXLwob5.Activate();
                // Row 10 is the single non-typed row, and the typed rows start at row 12.
                varXLwob5.Range["A10", "P10"].Value2 = Sec_8;


                //For Sec-3_CrrAcc

                List<string> lstStr_Sec_11 = new List<string>();
                // Same typed "asof_" filter as the earlier sections, so serial numbers line up
                // with the other sheets.
                List<ClsContext> lstContext6 = lstVarPubAllConstructs.Where(u => u.PropPubBlnIsContextTypedDim == true).ToList();
                // intCountAsOf6 sizes Sec_11 and again equals the number of typed "asof_"
                // contexts.
                int intCountAsOf6 = 0;

                if (lstContext6.Count() > 0)
                {
                    foreach (ClsContext objVarPubClsContext in lstContext6.Where(u => u.PropPubBlnIsContextTypedDim == true))
                    {
                        if (objVarPubClsContext.PropPubStrContextID.StartsWith("asof_"))
                        {
                            lstStr_Sec_11.Add(objVarPubClsContext.PropPubStrContextID.Remove(0, 5));
                            intCountAsOf6++;
                        }

                    }
                }


                // 8 columns match A to H.
                string[,] Sec_11 = new string[intCountAsOf6, 8];
                // l is the row index, and l plus one is the serial number in column A.
                int l = 0;
                
                foreach (string cContext in lstStr_Sec_11)
                {
                    // The suffix came from this context list, so First always finds a match.
                    ClsContext varClsContextSec11 = lstVarPubAllConstructs.Where(u => u.PropPubStrContextID.Equals("asof_" + cContext)).First();
                    // Deferred query, run by the fact loop below.
                    var ListClsContextRef11a = lstVarPubClsContextRefs.Where(u => u.PropPubStrContextRef.Equals("asof_" + cContext));


                    Sec_11[l, 0] = Convert.ToString(l + 1);//appending sr_no
                    // Only the PAN and name members are placed here. Group, industry and lead bank
                    // members, which other sections use, are ignored on this sheet.
                    foreach (ClsDimDom varClsDimDom in varClsContextSec11.PropPubLstTypedDimDom)
                    {
                        switch (varClsDimDom.PropPubStrDimensionHashCode)
                        {
                            case constCustomerPermanentAccountNumberAxis:
                                Sec_11[l, 1] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constCustomerNameAxis:
                                Sec_11[l, 2] = varClsDimDom.PropPubStrDomain;
                                break;
                        }
                    }

                    // Codes 83, 84 and 1070 go to D, E and F through ValueAfterDivision. 1029 and
                    // 110 go to G and H as text.
                    foreach (ClsContextRef objVarPubClsContextRef in ListClsContextRef11a)
                    {
                        switch (objVarPubClsContextRef.PropPubStrPrimaryElementHashCode)
                        {
                            case constTotalCreditSummationDuringTheReportingPeriod:
                                Sec_11[l, 3] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constTotalDebitSummationDuringTheReportingPeriod:
                                Sec_11[l, 4] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            // constBalanceInCurrentAccounts also fills index 70 (column BS) in the
                            // first section. Here the same converted value goes to column F.
                            case constBalanceInCurrentAccounts:
                                Sec_11[l, 5] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            // The same constWhetherHavingCCOrODFacility code fills column AD in
                            // the first section and column G here. One fact can appear on several
                            // sheets because every section rescans the full fact list.
                            case constWhetherHavingCCOrODFacility:
                                Sec_11[l, 6] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constOnlyCurrentAccount:
                                Sec_11[l, 7] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            default:
                                break;
                        }
                    }
                    // l advances once per context. A context with no matching facts still leaves a
                    // row with its serial number and members.
                    l++;
                }

                // The lookup needs the tab name with the underscore, "Sec-3_CurrAcc", while the
                // other section tabs use a space after the section number.
                Worksheet varXLwob7 = excelWorkBook.Sheets["Sec-3_CurrAcc"] as Worksheet;
                varXLwob7.Activate();
                // l rows from row 29, e.g. three contexts fill A29:H31 of "Sec-3_CurrAcc".
                varXLwob7.Range["A29", "H" + (l + 28).ToString()].Value2 = Sec_11;

                //For Sec-3_CrrAcc
                List<string> lstStr_Sec_12 = new List<string>();
                // This is the same non-typed filter used for the single rows of the two earlier
                // sections.
                List<ClsContext> lstContext7 = lstVarPubAllConstructs.Where(u => u.PropPubBlnIsContextTypedDim == false).ToList();
                int intCountAsOf7 = 0;


                if (lstContext7.Count() > 0)
                {
                    foreach (ClsContext objVarPubClsContext in lstContext7.Where(u => u.PropPubBlnIsContextTypedDim == false))
                    {
                        if (objVarPubClsContext.PropPubStrContextID.StartsWith("asof_"))
                        {
                            lstStr_Sec_12.Add(objVarPubClsContext.PropPubStrContextID.Remove(0, 5));
                            intCountAsOf7++;
                        }

                    }
                }


                // Only one row is kept for the non-typed "asof_" contexts. ll is never advanced,
                // so every such context writes into this row, and a later one overwrites any cell
                // an earlier one filled. Column A is left empty here, while the typed rows below
                // carry a serial number.
                string[,] Sec_12 = new string[1, 8];
                // ll indexes the single row of Sec_12 and is never changed.
                int ll = 0;
                

                foreach (string cContext in lstStr_Sec_12)
                {
                    // The suffix came from this context list, so First always finds a match.
                    ClsContext varClsContextSec12 = lstVarPubAllConstructs.Where(u => u.PropPubStrContextID.Equals("asof_" + cContext)).First();
                    // Deferred query, run by the fact loop below.
                    var ListClsContextRef12a = lstVarPubClsContextRefs.Where(u => u.PropPubStrContextRef.Equals("asof_" + cContext));


                    // As in the other non-typed passes, PropPubLstTypedDimDom must be a non-null
                    // list. Only PAN and name members are placed.
                    foreach (ClsDimDom varClsDimDom in varClsContextSec12.PropPubLstTypedDimDom)
                    {
                        switch (varClsDimDom.PropPubStrDimensionHashCode)
                        {
                            case constCustomerPermanentAccountNumberAxis:
                                Sec_12[ll, 1] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constCustomerNameAxis:
                                Sec_12[ll, 2] = varClsDimDom.PropPubStrDomain;
                                break;
                        }
                    }

                    // The same code-to-column mapping as the typed rows above, so both parts of
                    // the sheet line up.
                    foreach (ClsContextRef objVarPubClsContextRef in ListClsContextRef12a)
                    {
                        switch (objVarPubClsContextRef.PropPubStrPrimaryElementHashCode)
                        {
                            case constTotalCreditSummationDuringTheReportingPeriod:
                                Sec_12[ll, 3] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constTotalDebitSummationDuringTheReportingPeriod:
                                Sec_12[ll, 4] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constBalanceInCurrentAccounts:
                                Sec_12[ll, 5] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constWhetherHavingCCOrODFacility:
                                Sec_12[ll, 6] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constOnlyCurrentAccount:
                                Sec_12[ll, 7] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            default:
                                break;
                        }
                    }
                }

                // Row 28, between this row and the typed rows that start at row 29, is never
                // written.
                Worksheet varXLwob8 = excelWorkBook.Sheets["Sec-3_CurrAcc"] as Worksheet;
                varXLwob8.Activate();
                // Row 27 is the single non-typed row, above the typed rows starting at row 29.
                varXLwob8.Range["A27", "H27"].Value2 = Sec_12;

                //For Sec-6_Borr

                List<ClsContext> lstContext10 = lstVarPubAllConstructs.Where(u => u.PropPubBlnIsContextTypedDim == true).ToList();
                List<string> lstStr_Sec_15 = new List<string>();

                int intCountAsOf10 = 0;

                if (lstContext10.Count() > 0)
                {
                    // The Where repeats the typed filter, so the list order of
                    // lstVarPubAllConstructs again sets the row order.
                    foreach (ClsContext objVarPubClsContext in lstContext10.Where(u => u.PropPubBlnIsContextTypedDim == true))
                    {
                        if (objVarPubClsContext.PropPubStrContextID.StartsWith("asof_"))
                        {
                            // Nothing is stripped here, so this list holds full IDs with their
                            // "asof_" prefix, unlike the suffix lists of the earlier sections.
                            lstStr_Sec_15.Add(objVarPubClsContext.PropPubStrContextID);
                            intCountAsOf10++;
                        }
                        else if (objVarPubClsContext.PropPubStrContextID.StartsWith("fromto_") && objVarPubClsContext.PropPubLstTypedDimDom.Count() == 3)
                        {
                            // A typed "fromto_" context with exactly three typed members gets a
                            // row. One with two or four members is skipped, and so is any typed
                            // context with another prefix.
                            lstStr_Sec_15.Add(objVarPubClsContext.PropPubStrContextID);
                            // intCountAsOf10 counts both kinds, so Sec_15 has one row per kept
                            // "asof_" or "fromto_" context, in the order they appear in the list.
                            intCountAsOf10++;
                        }
                    }
                }



                // 8 columns match A to H. This sheet has no serial-number column.
                string[,] Sec_15 = new string[intCountAsOf10, 8];
                // i15 is the row index. This sheet has no serial number, so data starts at column
                // A.
                int i15 = 0;
                

                foreach (string cContext in lstStr_Sec_15)
                {

                    // The list keeps whole IDs, so a "fromto_" row takes its dimension members and
                    // facts from its own "fromto_" context, and First always finds a match.
                    ClsContext varClsContextSec15 = lstVarPubAllConstructs.Where(u => u.PropPubStrContextID.Equals(cContext)).First();
                    var ListClsContextRef15a = lstVarPubClsContextRefs.Where(u => u.PropPubStrContextRef.Equals(cContext));


                    // 1001 and 1002 go to A and B, and dimension 95 goes to F.
                    foreach (ClsDimDom varClsDimDom in varClsContextSec15.PropPubLstTypedDimDom)
                    {
                        // There are no cases for group, industry or lead bank members. Only the
                        // PAN (A), the name (B) and constNameOfDirectorAxis (F) are placed.
                        switch (varClsDimDom.PropPubStrDimensionHashCode)
                        {
                            case constCustomerPermanentAccountNumberAxis:
                                Sec_15[i15, 0] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constCustomerNameAxis:
                                Sec_15[i15, 1] = varClsDimDom.PropPubStrDomain;
                                break;
                            case constNameOfDirectorAxis:
                                Sec_15[i15, 5] = varClsDimDom.PropPubStrDomain;
                                break;
                        }
                    }

                    foreach (ClsContextRef objVarPubClsContextRef in ListClsContextRef15a)
                    {
                        // 1062 and 1056 go to C and D through ValueAfterDivision. 85, 86 and 87 go
                        // to E, G and H as text.
                        switch (objVarPubClsContextRef.PropPubStrPrimaryElementHashCode)
                        {
                            // Case order is not column order here. constAggregateAmountOutstanding
                            // is listed first but fills D (index 3), while constAggregateExposure
                            // is listed last and fills C (index 2).
                            case constAggregateAmountOutstanding:
                                Sec_15[i15, 3] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                            case constReasonsForCategorisingAsNonCooperativeBorrower:
                                Sec_15[i15, 4] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            // Index 6 is column G, beside the director name in F, and index 7 (H)
                            // follows for constStatusOfDirectorMaster.
                            case constDirectorIdentificationNumber:
                                Sec_15[i15, 6] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constStatusOfDirectorMaster:
                                Sec_15[i15, 7] = objVarPubClsContextRef.PropPubStrValue;
                                break;
                            case constAggregateExposure:
                                Sec_15[i15, 2] = ValueAfterDivision(objVarPubClsContextRef.PropPubStrValue, divider).ToString();
                                break;
                        }
                    }
                    // i15 advances once per context. A context whose facts match nothing still
                    // leaves a row with only its dimension members.
                    i15++;

                }
                Worksheet varXLwob13 = excelWorkBook.Sheets["Sec-4 NonCo-op Borr"] as Worksheet;
                // This is the last Activate before SaveAs, so "Sec-4 NonCo-op Borr" is the active
                // tab stored with the saved workbook.
                varXLwob13.Activate();
                // i15 rows from row 7, e.g. four contexts fill A7:H10 of "Sec-4 NonCo-op Borr".
                varXLwob13.Range["A7", "H" + (i15 + 6).ToString()].Value2 = Sec_15;


                //End of Sec-6_Borr

                //End of Processing Section-2 WriteOff




                string strPath = (new FileInfo(strInstancePath).Name.Replace(new FileInfo(strInstancePath).Extension, "").Replace("_Instance", "_Render")) + ".xlsx";

                // strPath is built just above from the instance file name. For example,
                // "ABC_Instance.xml" loses its extension, "_Instance" becomes "_Render", and
                // ".xlsx" is added, giving "ABC_Render.xlsx". Replace acts on every occurrence of
                // the extension text, not only the ending. A folder per return id is created on
                // the first render.
                if (!(System.IO.Directory.Exists(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["RenderPath"] + intReturnId.ToString())))
                {
                    // CreateDirectory also creates any missing parent folders on the way. The path
                    // is built by the same concatenation as in the Exists test, so RenderPath must
                    // end with a separator, like the other settings.
                    System.IO.Directory.CreateDirectory(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["RenderPath"] + intReturnId.ToString());
                }
                // The filled workbook is saved under the render name, so the template on disk
                // stays as it was. xlNoChange keeps the access mode unchanged.
                excelWorkBook.SaveAs(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["RenderPath"] + intReturnId.ToString() + "\\" + strPath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                    Type.Missing, false, Type.Missing, Type.Missing, Type.Missing);


                // On the success path the workbook and application are released here, Excel is
                // told to quit, and both references are set to null. That makes the null checks in
                // finally skip them, so nothing is closed or released twice, and ExcelKiller is not
                // needed after a successful save.
                if (excelWorkBook != null)
                {
                    // SaveAs has already written the file, so closing with false discards nothing.
                    // It only prevents a second write.
                    excelWorkBook.Close(false, Type.Missing, Type.Missing);
                    // ReleaseComObject drops this wrapper's hold on the workbook. Setting the
                    // local to null afterwards stops finally from touching the released object.
                    Marshal.ReleaseComObject(excelWorkBook);
                    excelWorkBook = null;
                }
                if (excelApp != null)
                {
                    // Quit is called while the application reference is still valid, before that
                    // reference is released on the next step.
                    excelApp.Quit();
                    Marshal.ReleaseComObject(excelApp);
                    excelApp = null;
                }
                // The worksheet and range wrappers taken while filling are never released one by
                // one. A collection is what lets them go before the method returns.
                GC.Collect();
                // Only the file name is returned. finally still runs after this return, finds both
                // references null and only calls GC.Collect a second time.
                return strPath;
                
            }
            catch (Exception ex)
            {
                // Any failure from Open, the two instance parses, a sheet lookup, a conversion or
                // SaveAs goes on to the caller after finally runs. The method never returns a
                // partial name.
                throw ex;
            }
            finally
            {
                // finally also runs after the rethrow in catch. On failure the workbook is closed
                // without saving (Close(false)), so a half-filled template is never written.
                if (excelWorkBook != null)
                {
                    // The workbook is still null here if Open itself failed, and this check covers
                    // that case.
                    excelWorkBook.Close(false, Type.Missing, Type.Missing);
                    Marshal.ReleaseComObject(excelWorkBook);
                    excelWorkBook = null;
                }
                if (excelApp != null)
                {
                    // This is reached only when an exception left excelApp set, because the
                    // success path has already nulled it. ExcelKiller is given the application
                    // object before it is released below.
                    ExcelKiller(excelApp);
                }
                // This check is separate from the ExcelKiller call, so the release and the nulling
                // run whenever excelApp is still set after that call returns.
                if (excelApp != null)
                {
                    Marshal.ReleaseComObject(excelApp);
                    excelApp = null;
                }
                // After a failure this is the only GC.Collect that runs, because the collection
                // inside try is skipped.
                GC.Collect();
            }
        }

    }

}
