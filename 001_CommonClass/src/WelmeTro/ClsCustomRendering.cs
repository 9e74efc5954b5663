/*
 * Turns XBRL-style return instance XML into saved HTML report pages and reads each context's
 * segment into dimension lists. The constructor fills PubPropDictionary, which maps element and
 * dimension local names to the ushort codes held in the const fields. It also picks the amount
 * divider from configuration. FunPubGetSegment loads the instance and resolves each segment
 * member's dimension name through that dictionary. NRDCSRRendering sorts facts from
 * FunPubXBRLRendererProcessar by their codes: facts without dimensions fill General Info and Sign
 * Info tables, dimensional facts fill a deposit table, and the page is written under a per-return
 * folder. The CRILCRendering overloads choose Excel output, HTML output or both from a
 * RenderingType.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.DirectoryServices.Protocols;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;




namespace WelmeTro
{
    public partial class ClsCustomRendering
    {
        /// <summary>
        /// Scale applied to amounts through ValueAfterDivision. It stays 1 unless the constructor
        /// finds IsCRILCValueActual set to true in configuration, and then it becomes 100000.
        /// </summary>
        protected int divider = 1;

        protected const string CrilcEntityInformation = "";
        protected const string CrilcReportInformation = "";
        protected const string CrilcSignInformation = "";
        protected const string CrilcBfc = "Tier";
        protected const string CrilcBfcTierType = "BfcTierType";
        

        /// <summary>
        /// Builds the name-to-code lookup and then sets divider. A non-boolean IsCRILCValueActual
        /// throws from here, so the object cannot be created with such a setting.
        /// </summary>
        public ClsCustomRendering()
        {
            // Keys are local names without a namespace prefix, in the form FunPubGetSegment
            // extracts them after the colon. Values are the codes matched by the switch
            // statements. The collection initializer calls Add, so a repeated key throws
            // ArgumentException during construction. A name missing here makes a typed member get
            // logged and dropped, while an explicit member is kept with code 0.
            PubPropDictionary = new Dictionary<string, ushort>
            {
                { "ReturnName", constReturnName },
                { "ReturnCode", constReturnCode },
                { "NameOfReportingInstitution",constNameOfReportingInstitution },
                { "ValidationStatus", constValidationStatus },
                { "BankCode", constBankCode },
                { "ReportStatus", constReportStatus },
                { "ReportingPeriodStartDate", constReportingPeriodStartDate },
                { "NameOfRegisteredOffice",constNameOfRegisteredOffice },
                { "ReportForThePeriodEnded",constReportForThePeriodEnded },
                { "ReportingFrequency",constReportingFrequency },
                { "DateOfAudit",constDateOfAudit },
                { "ReturnVersion",constReturnVersion },
                { "DateOfReport",constDateOfReport },
                { "NameOfSignatory",constNameOfSignatory },
                { "DesignationOfSignatory",constDesignationOfSignatory },
                { "PlaceOfSignature",constPlaceOfSignature },
                { "DateOfDocumentAuthorisation", constDateOfDocumentAuthorisation },

                { "NonResidentDepositCodeScheme",constNonResidentDepositCodeScheme },
                { "AccountType", constAccountType },
                { "OriginalMaturity", constOriginalMaturity },
                { "RemainingMaturity",constRemainingMaturity },
                { "CountrySWIFTCode",constCountrySWIFTCode },
                { "AccountCurrencySWIFTCode",constAccountCurrencySWIFTCode },
                { "RecordTypeCode",constRecordTypeCode },
                { "RecordAmount",constRecordAmount },
                { "LegalEntityIdentifier",constLegalEntityIdentifier },
                { "CorporateIdentityNumber",constCorporateIdentityNumber },
                { "SectorCodeMaster",constSectorCodeMaster },
                { "BankingArrangementMaster",constBankingArrangementMaster },
                { "InternalRating",constInternalRating },
                { "ExternalRating",constExternalRating },
                { "AssetClassificationRLCMaster",constAssetClassificationRLCMaster },
                { "DateOfNPAClassifiaction",constDateOfNPAClassifiaction },
                { "DateFromWhichRestructuringSchemeBecameEfectiveIfAnyOfTheFacilityIsRestructured",constDateFromWhichRestructuringSchemeBecameEfectiveIfAnyOfTheFacilityIsRestructured },
                { "BorrowerClassificationMaster",constBorrowerClassificationMaster },
                {"NPADueToForeignCountryRegulation", constNPADueToForeignCountryRegulation },
                {"TypeOfSMAMaster", constTypeOfSMAMaster },
                {"DateOfSMAClassifiaction", constDateOfSMAClassifiaction },
                {"ResolutionPlanStatusMaster", constResolutionPlanStatusMaster },
                {"DateOfFilingWithNCLT", constDateOfFilingWithNCLT },
                {"DateOfAdmissionInNCLT", constDateOfAdmissionInNCLT },
                {"LoanBuyoutOrTakeoverStatusMaster", constLoanBuyoutOrTakeoverStatusMaster },
                {"DateOfBuyoutOrTakeover", constDateOfBuyoutOrTakeover },
                {"AggregateWorkingCapitalLimitSanctionedForFundedExposure", constAggregateWorkingCapitalLimitSanctionedForFundedExposure },
                {"AggregateLimitSanctionedForFundedExposure", constAggregateLimitSanctionedForFundedExposure },
                {"AmountOutstandingForFundedExposureForCashAndCreditOverdraft", constAmountOutstandingForFundedExposureForCashAndCreditOverdraft },
                {"AmountOutstandingForFundedExposureForWorkingCapitalDemandLoan", constAmountOutstandingForFundedExposureForWorkingCapitalDemandLoan },
                {"AmountOutstandingForFundedExposureForInlandBills", constAmountOutstandingForFundedExposureForInlandBills },
                {"AmountOutstandingForFundedExposureForPackingCredit", constAmountOutstandingForFundedExposureForPackingCredit },
                {"AmountOutstandingForFundedExposureForExportBills", constAmountOutstandingForFundedExposureForExportBills },
                {"AmountOutstandingForFundedExposureForTermLoan", constAmountOutstandingForFundedExposureForTermLoan },
                {"AmountOutstandingForFundedExposureForBillsDiscountedInRespectOfSalesOnDeferredPaymentBasis", constAmountOutstandingForFundedExposureForBillsDiscountedInRespectOfSalesOnDeferredPaymentBasis },
                {"AmountOutstandingForFundedExposureForOtherFundedExposures", constAmountOutstandingForFundedExposureForOtherFundedExposures },
                {"AggregateAmountOutstandingForFundedExposure", constAggregateAmountOutstandingForFundedExposure },
                {"AmountEligibleForNettingFromFundedExposure", constAmountEligibleForNettingFromFundedExposure },
                {"FundedCreditExposure", constFundedCreditExposure },
                {"AggregateAmountOutstandingForSecuredFundedExposure", constAggregateAmountOutstandingForSecuredFundedExposure },
                {"AggregateLimitSanctionedForNonFundedExposure", constAggregateLimitSanctionedForNonFundedExposure },
                {"AmountOutstandingForNonFundedExposureForLetterOfCredit", constAmountOutstandingForNonFundedExposureForLetterOfCredit },
                {"AmountOutstandingForNonFundedExposureForGuarantees", constAmountOutstandingForNonFundedExposureForGuarantees },
                {"AmountOutstandingForNonFundedExposureForAcceptances", constAmountOutstandingForNonFundedExposureForAcceptances },
                {"AmountOfForeignExchangeContracts", constAmountOfForeignExchangeContracts },
                {"AmountOfInterestRateDerivativesIncludingForeignInterestRateDerivatives", constAmountOfInterestRateDerivativesIncludingForeignInterestRateDerivatives },
                {"AmountOutstandingForFundedExposureForOtherNonFundedExposures", constAmountOutstandingForFundedExposureForOtherNonFundedExposures },
                {"AggregateAmountOutstandingForNonFundedExposure", constAggregateAmountOutstandingForNonFundedExposure },
                {"AmountEligibleForNettingFromNonFundedExposure", constAmountEligibleForNettingFromNonFundedExposure },
                {"NonFundedCreditExposure", constNonFundedCreditExposure },
                {"AggregateLimitSanctioned", constAggregateLimitSanctioned },
                {"AggregateAmountOutstanding", constAggregateAmountOutstanding },
                {"TotalAmountOutstandingOfWhichAdditionalFinanceClassifiedAsStandard", constTotalAmountOutstandingOfWhichAdditionalFinanceClassifiedAsStandard },
                {"AggregateCreditExposure", constAggregateCreditExposure },
                {"AggregateCreditExposureAsPercentageOfCapitalFunds", constAggregateCreditExposureAsPercentageOfCapitalFunds },
                {"AggregateInvestmentExposure", constAggregateInvestmentExposure },
                {"AggregateExposure", constAggregateExposure },
                {"OfTotalExposureForeignCurrencyExposure", constOfTotalExposureForeignCurrencyExposure },
                {"AggregateExposureAsPercentageOfCapitalFunds", constAggregateExposureAsPercentageOfCapitalFunds },
                {"ExposureThroughOverseasBranchesOfIndianBanksOutOfTotalExposure", constExposureThroughOverseasBranchesOfIndianBanksOutOfTotalExposure },
                {"AmountOfAggregateProvisionsHeldForNPAs", constAmountOfAggregateProvisionsHeldForNPAs },
                {"DICGCAndOtherClaims", constDICGCAndOtherClaims },
                {"AmountOfUnsecuredAmountOutstandingOfTotalAmountOutstanding", constAmountOfUnsecuredAmountOutstandingOfTotalAmountOutstanding },
                {"BalanceInCurrentAccounts", constBalanceInCurrentAccounts},
                {"AmountWrittenOffOutstandingInTheBooksOfTheBank", constAmountWrittenOffOutstandingInTheBooksOfTheBank },
                {"DateWhenPrudentiallyOrTechnicallyWrittenOff", constDateWhenPrudentiallyOrTechnicallyWrittenOff },
                {"TotalCreditSummationDuringTheReportingPeriod", constTotalCreditSummationDuringTheReportingPeriod },
                {"TotalDebitSummationDuringTheReportingPeriod", constTotalDebitSummationDuringTheReportingPeriod },
                {"ReasonsForCategorisingAsNonCooperativeBorrower", constReasonsForCategorisingAsNonCooperativeBorrower },
                {"DirectorIdentificationNumber", constDirectorIdentificationNumber },
                {"StatusOfDirectorMaster", constStatusOfDirectorMaster },
                {"CustomerPermanentAccountNumberAxis", constCustomerPermanentAccountNumberAxis },
                {"CustomerNameAxis", constCustomerNameAxis },
                {"GroupBorrowerCode", constGroupBorrowerCode },
                {"GroupAxis", constGroupAxis  },
                {"IndustryCodeAxis", constIndustryCodeAxis },
                {"IndustryNameAxis", constIndustryNameAxis },
                {"LeadBankNameAxis", constLeadBankNameAxis },
                {"NameOfDirectorAxis", constNameOfDirectorAxis },



                {"WhetherNilReporting" ,constWhetherNilReporting },
                {"AuthorisedSignatoryMobileNumber",constAuthorisedSignatoryMobileNumber },
                {"EMailIDOfAuthorisedReportingOfficial",constEMailIDOfAuthorisedReportingOfficial },
                {"AuthorisedSignatoryLandlineNumber",constAuthorisedSignatoryLandlineNumber },
                {"DateOfClassificationAsWilfulDefault" ,constDateOfClassificationAsWilfulDefault },
                {"WhetherClassifiedAsRFAOrFraud",constWhetherClassifiedAsRFAOrFraud },
                {"DateOfClassificationAsRFAOrFraud" ,constDateOfClassificationAsRFAOrFraud},
                {"WhetherHavingCCOrODFacility" ,constWhetherHavingCCOrODFacility },
                {"AggregateCreditExposurePostCRMAndPostCCF" ,constAggregateCreditExposurePostCRMAndPostCCF },

                {"IntradayCreditLimitOfAggregateWorkingCapitalLimitSanctionedForFundedExposure" , constIntradayCreditLimitOfAggregateWorkingCapitalLimitSanctionedForFundedExposure},
                {"AggregateExposurePostCRMAndPostCCF",constAggregateExposurePostCRMAndPostCCF},
                {"WriteOffThroughSettlement",constWriteOffThroughSettlement },
               {"OtherWriteOffs" ,constOtherWriteOffs},
               {"AggregateWriteOffs" , constAggregateWriteOffs},


               { "OnlyCurrentAccount",constOnlyCurrentAccount},
                { "RegulatoryCapital",constRegulatoryCapital},
                { "CapitalInfusion",constCapitalInfusion},
                { "GeneralRemarks",constGeneralRemarks},
                { "UniqueTransactionCodeAxis", constUniqueTransactionCodeAxis },
                { "BorrowerIt", constBorrowerIt },
                { "GroupIt", constGroupIt },
            };

            // Set before reading configuration. When the setting is absent, empty or false, the
            // divider stays 1 and values pass through ValueAfterDivision unchanged.
            divider = 1;
            if(!string.IsNullOrEmpty(ConfigurationManager.AppSettings["IsCRILCValueActual"]))
            {
                // Convert.ToBoolean accepts True or False in any letter case, and any other text
                // throws FormatException out of the constructor. With true, a stored value of
                // 2500000 comes out of ValueAfterDivision as 25.
                if(Convert.ToBoolean(ConfigurationManager.AppSettings["IsCRILCValueActual"]))
                {
                   divider = 100000;
                }
            }
        }
        /// <summary>
        /// Dont Modify Without showing proof
        /// if hascode is &lt; 200 dont change it
        /// </summary>
        protected const ushort constReturnName = 201;
        /// <summary>
        /// Codes 201 to 218 hold report-header and signatory fields. Values compared in one switch
        /// must all differ, since duplicate case labels do not compile.
        /// </summary>
        protected const ushort constReturnCode = 202;
        protected const ushort constNameOfReportingInstitution = 203;
        protected const ushort constBankCode = 204;
        protected const ushort constReportForThePeriodEnded = 205;
        protected const ushort constReportingFrequency = 206;
        protected const ushort constReportStatus = 207;
        protected const ushort constDateOfAudit = 208;
        protected const ushort constReturnVersion = 209;
        protected const ushort constWhetherNilReporting = 210;
        protected const ushort constGeneralRemarks = 211;
        protected const ushort constReportingPeriodStartDate = 212;
        protected const ushort constNameOfRegisteredOffice = 213;
        protected const ushort constNameOfSignatory = 214;
        protected const ushort constDesignationOfSignatory = 215;
        protected const ushort constAuthorisedSignatoryMobileNumber = 216;
        protected const ushort constAuthorisedSignatoryLandlineNumber = 217;
        protected const ushort constEMailIDOfAuthorisedReportingOfficial = 218;
        /// <summary>
        /// These header codes are below 200 and so fall under the note above. They are matched in
        /// the same switch as the 2xx codes when building the General Info and Sign Info tables.
        /// </summary>
        protected const ushort constValidationStatus = 4;
        protected const ushort constDateOfReport = 12;
        protected const ushort constPlaceOfSignature = 15;
        protected const ushort constDateOfDocumentAuthorisation = 16;
        /// <summary>
        /// Codes 17 to 24 are the eight deposit columns read in NRDCSRRendering. Code 17 opens a
        /// table row and code 24 closes it.
        /// </summary>
        protected const ushort constNonResidentDepositCodeScheme = 17;
        protected const ushort constAccountType = 18;
        protected const ushort constOriginalMaturity = 19;
        protected const ushort constRemainingMaturity = 20;
        protected const ushort constCountrySWIFTCode = 21;
        protected const ushort constAccountCurrencySWIFTCode = 22;
        protected const ushort constRecordTypeCode = 23;
        protected const ushort constRecordAmount = 24;
        /// <summary>
        /// Codes 83 to 87 appear in PubPropDictionary, but no switch in this class matches them.
        /// </summary>
        protected const ushort constTotalCreditSummationDuringTheReportingPeriod = 83;
        protected const ushort constTotalDebitSummationDuringTheReportingPeriod = 84;
        protected const ushort constReasonsForCategorisingAsNonCooperativeBorrower = 85;
        protected const ushort constDirectorIdentificationNumber = 86;
        protected const ushort constStatusOfDirectorMaster = 87;

        /// <summary>
        /// Codes 1001 to 1078 form one contiguous block for borrower, group, exposure and write-off
        /// names. The next free value after this block is 1079; no const in the class uses it.
        /// </summary>
        protected const ushort constCustomerPermanentAccountNumberAxis = 1001;
        protected const ushort constCustomerNameAxis = 1002;
        protected const ushort constLegalEntityIdentifier = 1003;
        protected const ushort constCorporateIdentityNumber = 1004;
        protected const ushort constGroupBorrowerCode = 1005;
        protected const ushort constGroupAxis = 1006;
        protected const ushort constIndustryCodeAxis = 1007;
        protected const ushort constIndustryNameAxis = 1008;
        protected const ushort constSectorCodeMaster = 1009;
        protected const ushort constBankingArrangementMaster = 1010;
        protected const ushort constLeadBankNameAxis = 1011;
        protected const ushort constInternalRating = 1012;
        protected const ushort constExternalRating = 1013;
        protected const ushort constAssetClassificationRLCMaster = 1014;
        protected const ushort constDateOfNPAClassifiaction = 1015;
        protected const ushort constDateFromWhichRestructuringSchemeBecameEfectiveIfAnyOfTheFacilityIsRestructured = 1016;
        protected const ushort constBorrowerClassificationMaster = 1017;
        protected const ushort constDateOfClassificationAsWilfulDefault = 1018;
        protected const ushort constWhetherClassifiedAsRFAOrFraud = 1019;
        protected const ushort constDateOfClassificationAsRFAOrFraud = 1020;
        protected const ushort constNPADueToForeignCountryRegulation = 1021;
        protected const ushort constTypeOfSMAMaster = 1022;
        protected const ushort constDateOfSMAClassifiaction = 1023;
        protected const ushort constResolutionPlanStatusMaster = 1024;
        protected const ushort constDateOfFilingWithNCLT = 1025;
        protected const ushort constDateOfAdmissionInNCLT = 1026;
        protected const ushort constLoanBuyoutOrTakeoverStatusMaster = 1027;
        protected const ushort constDateOfBuyoutOrTakeover = 1028;
        protected const ushort constWhetherHavingCCOrODFacility = 1029;
        protected const ushort constAggregateWorkingCapitalLimitSanctionedForFundedExposure = 1030;
        protected const ushort constIntradayCreditLimitOfAggregateWorkingCapitalLimitSanctionedForFundedExposure = 1031;
        protected const ushort constAggregateLimitSanctionedForFundedExposure = 1032;
        protected const ushort constAmountOutstandingForFundedExposureForCashAndCreditOverdraft = 1033;
        protected const ushort constAmountOutstandingForFundedExposureForWorkingCapitalDemandLoan = 1034;
        protected const ushort constAmountOutstandingForFundedExposureForInlandBills = 1035;
        protected const ushort constAmountOutstandingForFundedExposureForPackingCredit = 1036;
        protected const ushort constAmountOutstandingForFundedExposureForExportBills = 1037;
        protected const ushort constAmountOutstandingForFundedExposureForTermLoan = 1038;
        protected const ushort constAmountOutstandingForFundedExposureForBillsDiscountedInRespectOfSalesOnDeferredPaymentBasis = 1039;
        protected const ushort constAmountOutstandingForFundedExposureForOtherFundedExposures = 1040;
        protected const ushort constAggregateAmountOutstandingForFundedExposure = 1041;
        protected const ushort constAmountEligibleForNettingFromFundedExposure = 1042;
        protected const ushort constFundedCreditExposure = 1043;
        protected const ushort constAggregateAmountOutstandingForSecuredFundedExposure = 1044;
        protected const ushort constAggregateLimitSanctionedForNonFundedExposure = 1045;
        protected const ushort constAmountOutstandingForNonFundedExposureForLetterOfCredit = 1046;
        protected const ushort constAmountOutstandingForNonFundedExposureForGuarantees = 1047;
        protected const ushort constAmountOutstandingForNonFundedExposureForAcceptances = 1048;
        protected const ushort constAmountOfForeignExchangeContracts = 1049;
        protected const ushort constAmountOfInterestRateDerivativesIncludingForeignInterestRateDerivatives = 1050;
        protected const ushort constAmountOutstandingForFundedExposureForOtherNonFundedExposures = 1051;
        protected const ushort constAggregateAmountOutstandingForNonFundedExposure = 1052;
        protected const ushort constAmountEligibleForNettingFromNonFundedExposure = 1053;
        protected const ushort constNonFundedCreditExposure = 1054;
        protected const ushort constAggregateLimitSanctioned = 1055;
        protected const ushort constAggregateAmountOutstanding = 1056;
        protected const ushort constTotalAmountOutstandingOfWhichAdditionalFinanceClassifiedAsStandard = 1057;
        protected const ushort constAggregateCreditExposure = 1058;
        protected const ushort constAggregateCreditExposurePostCRMAndPostCCF = 1059;
        protected const ushort constAggregateCreditExposureAsPercentageOfCapitalFunds = 1060;
        protected const ushort constAggregateInvestmentExposure = 1061;
        protected const ushort constAggregateExposure = 1062;
        protected const ushort constOfTotalExposureForeignCurrencyExposure = 1063;
        protected const ushort constAggregateExposurePostCRMAndPostCCF = 1064;
        protected const ushort constAggregateExposureAsPercentageOfCapitalFunds = 1065;
        protected const ushort constExposureThroughOverseasBranchesOfIndianBanksOutOfTotalExposure = 1066;
        protected const ushort constAmountOfAggregateProvisionsHeldForNPAs = 1067;
        protected const ushort constDICGCAndOtherClaims = 1068;
        protected const ushort constAmountOfUnsecuredAmountOutstandingOfTotalAmountOutstanding = 1069;
        protected const ushort constBalanceInCurrentAccounts = 1070;
        protected const ushort constAmountWrittenOffOutstandingInTheBooksOfTheBank = 1071;
        protected const ushort constDateWhenPrudentiallyOrTechnicallyWrittenOff = 1072;
        protected const ushort constWriteOffThroughSettlement = 1073;
        protected const ushort constOtherWriteOffs = 1074;
        protected const ushort constAggregateWriteOffs = 1075;
        protected const ushort constUniqueTransactionCodeAxis = 1076;
        protected const ushort constBorrowerIt = 1077;
        protected const ushort constGroupIt = 1078;
        /// <summary>
        /// This code is outside the 1001 to 1078 block, among the small values that the note above
        /// says must not change.
        /// </summary>
        protected const ushort constNameOfDirectorAxis = 95;

        /// <summary>
        /// Codes 110 to 112 are also below 200. Their dictionary entries sit near the end of the
        /// constructor's initializer.
        /// </summary>
        protected const ushort constOnlyCurrentAccount = 110;
        protected const ushort constRegulatoryCapital = 111;
        protected const ushort constCapitalInfusion = 112;
        /// <summary>
        /// Dont Modify Without showing proof
        /// if hascode is &lt; 200 dont change it
        /// </summary>
        protected Dictionary<string, ushort> PubPropDictionary { get; set; }
        /// <summary>
        /// Serilog logger tagged with this class as its source context. FunPubGetSegment uses it
        /// for a missing instance file and for dimension names absent from PubPropDictionary.
        /// </summary>
        readonly ILogger logger = Log.ForContext<ClsCustomRendering>();

        [DllImport("user32.dll")]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        Dictionary<string, ClsCollection> contextCollection = new Dictionary<string, ClsCollection>();
        string renderedFileWithPath = string.Empty;


        /// <summary>
        /// RENDER FILE
        /// </summary>
        /// <param name="IntReturnId">It is return instance id</param>
        /// <param name="StrInstancePath">Full path of the instance file</param>
        /// <returns></returns>
        public string NRDCSRRendering(int IntReturnId, string StrInstancePath)
        {
            // The page starts with an inline style block, so the saved HTML file shows cell
            // padding and borders without any external stylesheet.
            StringBuilder sb = new StringBuilder();
            sb.Append(@"<style type='text/css'>
    table {
background-color: #C0C0C0;
}
th {
background-color: #fcfcfc;
  padding: 5px 8px;
}
td {
background-color: #ffffff;
  padding: 5px 8px;
}
thead {
 
  color: #fff;
}

td {
  border-bottom: 1px solid #cecfd5;
  border-right: 1px solid #cecfd5;
}
td:first-child {
  border-left: 1px solid #cecfd5;
}
</style>
");
            // Loads and parses the instance file. A missing file throws FileNotFoundException from
            // here, before any HTML is written, and unknown dimension names are logged.
            this.FunPubGetSegment(StrInstancePath);
            // Each fact carries an encoded value, a primary-element code and a dimension list, and
            // the dimension list decides which table the fact goes into.
            List<ClsContextRef> listContextRef = FunPubXBRLRendererProcessar(StrInstancePath);
            // Both tables are built as strings and closed only after the loop. A report with none
            // of the matching facts still yields each table with just its heading row.
            string strGenInfo = @"<Table><tr><th colspan='2'>General Info</th></tr>";
            string strSignInfo = @"<Table><tr><th colspan='2'>Sign Info</th></tr>";
            // Facts with no dimension members each become one header/value row. A fact whose code
            // matches no case adds nothing.
            foreach (ClsContextRef r in listContextRef.Where(x => x.PropPubLstDimDom.Count <= 0))
            {
                // Values are HTML-encoded before going into the markup, so characters such as < or
                // & in a fact show as text instead of changing the table.
                string strValue = WebUtility.HtmlEncode(r.PropPubStrValue);
                // Rows appear in the order the facts arrive, not in the order of the cases below.
                // One fact code reported twice gives two rows.
                switch (r.PropPubStrPrimaryElementHashCode)
                {
                    case constReturnName:
                        {
                            strGenInfo += "<tr><th>Return Name</th>";
                            strGenInfo += "<td>" + strValue + "</td></tr>";
                        }
                        break;
                    case constReturnCode:
                        {
                            strGenInfo += "<tr><th>Return Code</th>";
                            strGenInfo += "<td>" + strValue + "</td></tr>";
                        }
                        break;
                    case constNameOfReportingInstitution:
                        {
                            strGenInfo += "<tr><th>Name Of Reporting Institution</th>";
                            strGenInfo += "<td>" + strValue + "</td></tr>";
                        }
                        break;
                    case constValidationStatus:
                        {
                            strGenInfo += "<tr><th>Validation Status</th>";
                            strGenInfo += "<td>" + strValue + "</td></tr>";
                        }
                        break;
                    case constBankCode:
                        {
                            strGenInfo += "<tr><th>Bank Code</th>";
                            strGenInfo += "<td>" + strValue + "</td></tr>";
                        }
                        break;
                    case constReportStatus:
                        {
                            strGenInfo += "<tr><th>Report Status</th>";
                            strGenInfo += "<td>" + strValue + "</td></tr>";
                        }
                        break;
                    case constReportingPeriodStartDate:
                        {
                            strGenInfo += "<tr><th>Reporting Period Start Date</th>";
                            strGenInfo += "<td>" + strValue + "</td></tr>";
                        }
                        break;
                    case constReportForThePeriodEnded:
                        {
                            strGenInfo += "<tr><th>Report For The Period Ended</th>";
                            strGenInfo += "<td>" + strValue + "</td></tr>";
                        }
                        break;
                    case constReportingFrequency:
                        {
                            strGenInfo += "<tr><th>Reporting Frequency</th>";
                            strGenInfo += "<td>" + strValue + "</td></tr>";
                        }
                        break;
                    case constDateOfAudit:
                        {
                            strGenInfo += "<tr><th>Date Of Audit</th>";
                            strGenInfo += "<td>" + strValue + "</td></tr>";
                        }
                        break;
                    case constReturnVersion:
                        {
                            strGenInfo += "<tr><th>Return Version</th>";
                            strGenInfo += "<td>" + strValue + "</td></tr>";
                        }
                        break;
                    case constDateOfReport:
                        {
                            strGenInfo += "<tr><th>Date Of Report</th>";
                            strGenInfo += "<td>" + strValue + "</td></tr>";
                        }
                        break;

                    // Signatory fields go to the separate Sign Info table, which is placed after
                    // the deposit table on the page.
                    case constNameOfSignatory:
                        {
                            strSignInfo += "<tr><th>Name Of Signatory</th>";
                            strSignInfo += "<td>" + strValue + "</td></tr>";
                        }
                        break;
                    case constDesignationOfSignatory:
                        {
                            strSignInfo += "<tr><th>Designation Of Signatory</th>";
                            strSignInfo += "<td>" + strValue + "</td></tr>";
                        }
                        break;
                    case constPlaceOfSignature:
                        {
                            strSignInfo += "<tr><th>Place Of Signature</th>";
                            strSignInfo += "<td>" + strValue + "</td></tr>";
                        }
                        break;
                    case constDateOfDocumentAuthorisation:
                        {
                            strSignInfo += "<tr><th>Date Of Document Authorisation</th>";
                            strSignInfo += "<td>" + strValue + "</td></tr>";
                        }
                        break;
                    // Nil-reporting, general-remarks and registered-office facts are matched but
                    // add no row, so they do not appear on the page.
                    case constWhetherNilReporting:
                        {

                        }
                        break;
                    case constGeneralRemarks:
                        {

                        }
                        break;
                    case constNameOfRegisteredOffice:
                        {

                        }
                        break;
                }
            }
            strGenInfo += "</Table>";
            strSignInfo += "</Table>";
            // Nine columns: a running serial number followed by the eight values with codes 17 to
            // 24.
            StringBuilder sbDepositTable = new StringBuilder();
            sbDepositTable.Append("<Table><tr><th colspan='9'>Non Resident  Deposit</th></tr>");
            sbDepositTable.Append("<tr><th>Sr No</th>" +
                "<th>NRD Code Scheme</th>" +
                "<th>Account Type</th>" +
                "<th>Original Maturity</th>" +
                "<th>Remaining Maturity</th>" +
                "<th>Country  Code</th>" +
                "<th>Currency Code</th>" +
                "<th>Record Type</th>" +
                "<th>Record Amount</th></tr>");
            // Serial counter. It is pre-incremented when a row opens, so the first row is numbered
            // 1.
            int intSrNo = 0;
            // Cells are appended in arrival order. Each row lines up only when a context's facts
            // come together, with the code scheme first and the record amount last. Any other
            // order shifts cells into neighbouring rows or leaves a row unclosed.
            foreach (ClsContextRef r in listContextRef.Where(x => x.PropPubLstDimDom.Count > 0))
            {
                string strValue = WebUtility.HtmlEncode(r.PropPubStrValue);
                switch (r.PropPubStrPrimaryElementHashCode)
                {
                    // Opens a new row and numbers it. For example, the third code-scheme fact seen
                    // writes serial 3.
                    case constNonResidentDepositCodeScheme:
                        {
                            sbDepositTable.Append("<tr><td>" + ++intSrNo + "</td>");
                            sbDepositTable.Append("<td>" + strValue + "</td>");
                        }
                        break;
                    case constAccountType:
                        {
                            sbDepositTable.Append("<td>" + strValue + "</td>");
                        }
                        break;
                    case constOriginalMaturity:
                        {
                            sbDepositTable.Append("<td>" + strValue + "</td>");
                        }
                        break;
                    case constRemainingMaturity:
                        {
                            sbDepositTable.Append("<td>" + strValue + "</td>");
                        }
                        break;
                    case constCountrySWIFTCode:
                        {
                            sbDepositTable.Append("<td>" + strValue + "</td>");
                        }
                        break;
                    case constAccountCurrencySWIFTCode:
                        {
                            sbDepositTable.Append("<td>" + strValue + "</td>");
                        }
                        break;
                    case constRecordTypeCode:
                        {
                            sbDepositTable.Append("<td>" + strValue + "</td>");
                        }
                        break;
                    case constRecordAmount:
                        {
                            // The record amount closes the row. It is written as stored, without
                            // passing through ValueAfterDivision.
                            sbDepositTable.Append("<td>" + strValue + "</td></tr>");
                        }
                        break;
                }
            }
            sbDepositTable.Append("</table>");
            // Page order is General Info, then the deposit table, then Sign Info, with blank lines
            // between them.
            sb.Append(strGenInfo + "<br><br>");
            sb.Append(sbDepositTable + "<br><br>");
            sb.Append(strSignInfo);
            // The output name is the instance file name with its extension text removed and
            // _Instance replaced by _Render, plus .html. For example, ABC_Instance.xml becomes
            // ABC_Render.html. String.Replace removes every occurrence of the extension text, not
            // only the trailing one.
            String strRenderFileName = new FileInfo(StrInstancePath).Name.Replace(new FileInfo(StrInstancePath).Extension, "").Replace("_Instance", "_Render") + ".html";
            // The folder path is RepositoryPath, RenderPath and the return id joined with no
            // separator. The configured values must therefore end in a path separator; otherwise
            // the id is glued onto the last folder name.
            if (!System.IO.Directory.Exists(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["RenderPath"] + IntReturnId.ToString()))
            {
                // CreateDirectory also creates any missing parent folders on the way.
                System.IO.Directory.CreateDirectory(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["RenderPath"] + IntReturnId.ToString());
            }
            // File.Create replaces an existing file of the same name, so rendering the same
            // instance again keeps only the latest page.
            using (StreamWriter outputFile = new StreamWriter(File.Create(ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["RenderPath"] + IntReturnId.ToString() + "\\" + strRenderFileName)))
            {
                outputFile.WriteLine(sb.ToString());
            }
            // Only the file name is returned, not the folder it was written to.
            return strRenderFileName;

        }

        /// <summary>
        /// Single-result form. It always produces HTML through CRILCHtmlRenderingNew and returns
        /// that result unchanged.
        /// </summary>
        public string CRILCRendering(int intReturnId, string strInstancePath)
        {
            return CRILCHtmlRenderingNew(intReturnId, strInstancePath);
        }

        /// <summary>
        /// For Both, the Excel result comes first in the list and the HTML result second. A
        /// RenderingType value other than the three handled ones returns an empty list.
        /// </summary>
        public List<string> CRILCRendering(int intReturnId, string strInstancePath, RenderingType renderingType)
        {
            List<string> result = new List<string>();
            if (renderingType == RenderingType.ExcelRendering)
            {
                result.Add(CRILCExcelRendering(intReturnId, strInstancePath));
            }
            else if (renderingType == RenderingType.HtmlRendering)
            {
                result.Add(CRILCHtmlRenderingNew(intReturnId, strInstancePath));
            }
            else if (renderingType == RenderingType.Both)
            {
                result.Add(CRILCExcelRendering(intReturnId, strInstancePath));
                result.Add(CRILCHtmlRenderingNew(intReturnId, strInstancePath));
            }
            return result;
        }
        public double ValueAfterDivision(string PropPubStrValue,int divider)
        {
            return(Convert.ToDouble(PropPubStrValue) / divider);
        }
        #region Rendering Utility Methods

        /// <summary>
        /// Utility Method
        /// </summary>
        /// <param name="StrInstancePath"></param>
        /// <returns></returns>
        public List<ClsContext> FunPubGetSegment(string StrInstancePath)
        {
            XDocument doc = null;
            // Only FileNotFoundException is logged here, then rethrown so the caller sees the
            // missing file. Other load failures, such as malformed XML or a missing directory,
            // propagate to the caller unlogged.
            try
            {
                doc = XDocument.Load(StrInstancePath);

            }
            catch (FileNotFoundException ex)
            {
                logger.Error(ex, "Error in FunPubGetSegment().");
                throw;
            }



            // Only direct children of the root element are searched. An element counts when its
            // local name is context and it has an id attribute, whatever its namespace.
            IEnumerable<XElement> context = from p in doc.Elements().Elements() where p.Attribute("id") != null && p.Name.LocalName == "context" select p;

            List<ClsContext> lstcontext = new List<ClsContext>();
            foreach (XElement item in context)
            {
                // One ClsContext is produced per context even when the context has no segment. In
                // that case nothing is added to its dimension lists.
                ClsContext objSegment = new ClsContext();

                // Stores the context id under which the context is kept.
                objSegment.PropPubStrContextID = item.Attribute("id").Value;
                // Grandchildren of the context are scanned, which reaches context/entity/segment.
                // A segment at any other depth is not read.
                foreach (XElement subitem in item.Elements().Elements())
                {

                    if (subitem.Name.LocalName == "segment")
                    {
                        foreach (XElement member in subitem.Elements())
                        {
                            // For a typed member, the member's whole text becomes the domain, and
                            // the name of its first child element, if there is one, becomes the
                            // domain member.
                            if (member.Name.LocalName == "typedMember")
                            {
                                try
                                {
                                    // The dimension text must contain a colon, and the part
                                    // between the first and second colon is the name; for example,
                                    // abc:GroupAxis gives GroupAxis. The dictionary indexer throws
                                    // KeyNotFoundException for an unknown name. The catch below
                                    // logs it, and that member is left out.
                                    objSegment.PropPubLstTypedDimDom.Add(new ClsDimDom()
                                    {
                                        PropPubStrDimension = member.Attribute("dimension").Value.Split(':')[1],
                                        PropPubStrDimensionHashCode = PubPropDictionary[member.Attribute("dimension").Value.Split(':')[1]],
                                        PropPubStrDomain = member.Value,
                                        PropPubStrDomainMember = member.HasElements ? member.Elements().First().Name.LocalName : null
                                    });
                                }
                                catch (Exception ex)
                                {
                                    // The log carries the dimension name, so an unknown name can
                                    // be spotted and added to PubPropDictionary.
                                    logger.Error(ex, "ClsCustomRendrening: Element name = {name}", member.Attribute("dimension").Value.Split(':')[1]);
                                }
                            }
                            else
                            {
                                // Any other member, such as an explicit member, is kept even when
                                // its name is unknown. TryGetValue leaves the code at 0, and the
                                // miss is only logged.
                                ushort intHashCode = 0;
                                if (!PubPropDictionary.TryGetValue(member.Attribute("dimension").Value.Split(':')[1], out intHashCode))
                                {
                                    logger.Error("ClsCustomRendrening: Element not found in dictionary, element name = {name}", member.Attribute("dimension").Value.Split(':')[1]);
                                }
                                // The member text must also contain a colon; for example,
                                // abc:Member gives the domain Member. Text without a colon throws
                                // IndexOutOfRangeException. Nothing in this method catches it, so
                                // the whole parse ends.
                                objSegment.PropPubLstDimDom.Add(new ClsDimDom()
                                {
                                    PropPubStrDimension = member.Attribute("dimension").Value.Split(':')[1],
                                    PropPubStrDimensionHashCode = intHashCode,
                                    PropPubStrDomain = member.Value.Split(':')[1],
                                    PropPubStrDomainMember = member.HasElements ? member.Elements().First().Name.LocalName : null
                                });
                            }
                        }
                    }
                }
                // The context is added after all its members are read, so the list keeps document
                // order of contexts.
                lstcontext.Add(objSegment);
            }
            return lstcontext;
        }
        #endregion
    }
}
