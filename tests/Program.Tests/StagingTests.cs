/*
 * Runs the staging validator end to end. Validate writes the rule configuration, masters, return
 * list, nil-reporting config and staging document into a fresh repository, points the settings
 * there, calls FnValidateStagging and reads the error file back as one pipe-joined string per
 * entry. A rule reads the rows whose PreLnkBaseId equals its FieldPID. SheetID chooses the sheet
 * name in the report: 15 gives Sec_1_Exp_LargeBorr, 14 gives CRILC_GeneralInformation and 8 gives
 * RegulatoryCapital. The result is 0 for a clean return, 1 when errors exist and 2 when only
 * warnings do. Entries follow the validator's own order of checks.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CommonClass;
using Xunit;

namespace Program.Tests
{
    // J11: FnValidateStagging as a caller runs it, on a CRILC return (2039) unless a test says otherwise.
    public class StagingTests
    {
        // The audit status and date rows every CRILC run needs (FnGEAuditedUnaudited takes them with First()).
        const string HeadRules =
            "<Row ValType='20' FormId='2039' SheetID='14' FieldPID='1' Code='1004' TypeVal='MAN' Desc=''/>" +
            "<Row ValType='20' FormId='2039' SheetID='14' FieldPID='1' Code='1005' TypeVal='DAT' Desc=''/>";
        /// <summary>
        /// The head rows sit under PreLnkBaseId 1. They hold the reporting date that the date rules
        /// compare against, plus the audit status and audit date that HeadRules need.
        /// </summary>
        const string HeadRows =
            "<Row PreLnkBaseId='1' Code='ReportingDate' Value='2024-03-31' CodeDescription='Report for the period ended'/>" +
            "<Row PreLnkBaseId='1' Code='1004' Value='Audited' CodeDescription='Report status'/>" +
            "<Row PreLnkBaseId='1' Code='1005' Value='2024-04-20' CodeDescription='Date of audit'/>";
        /// <summary>
        /// These XML masters are read when DataSource is Excel. They hold two industry codes, two
        /// groups, one top-1000 borrower and one bank code, so any other code fails the master
        /// rules.
        /// </summary>
        internal const string Masters =
            "<Masters><IndustryMaster><Row Code='IND01'/><Row Code='IND02'/></IndustryMaster>" +
            "<GROUP_MASTER><Row PAN='AAAPA1111A' GroupName='Alpha Group'/><Row PAN='BBBPB2222B' GroupName='Beta Group'/></GROUP_MASTER>" +
            "<Top1000Borrower><Row PanNo='AAAPA1111A' BorrowerName='Alpha Ltd'/></Top1000Borrower>" +
            "<BankMaster><Row Code='BANK01'/></BankMaster></Masters>";

        /// <summary>
        /// Each Validate call sets this, and tests read it afterwards to find the error file of the
        /// last run.
        /// </summary>
        internal static string Repo;

        // Writes the caller's files under a new RepositoryPath, validates and returns the code; report holds
        // "Sheet|Column|Reported|Expected|Description" per entry of the error file (warnings prefixed "W:").
        internal static int Validate(string rules, string rows, out string[] report, int formId = 2039, string head = HeadRows,
            string dataSource = "Excel", string masters = Masters, string isCims = "false", string nil = "", string repo = null)
        {
            // A caller such as the database test can pass a prepared folder. Otherwise each run
            // gets a new one.
            Repo = repo ?? TestSettings.NewFolder();
            Directory.CreateDirectory(Repo + "Xml");
            string rf = formId.ToString();
            // HeadRules is retargeted from 2039 to the chosen form id, so the audit rules are
            // keyed to whichever return is validated.
            File.WriteAllText(Repo + "Xml/ValidationConfiguration.xml", "<Document>" + HeadRules.Replace("2039", rf) + rules + "</Document>");
            // CIMS returns read their masters from MasterFile_Cims.xml instead of MasterFile.xml.
            File.WriteAllText(Repo + "Xml/MasterFile" + (isCims == "true" ? "_Cims" : "") + ".xml", masters);
            File.WriteAllText(Repo + "Xml/Returns.xml", $"<Returns><Return Id='{rf}' IsCims='{isCims}'/></Returns>");
            // Declares the NILREPORTING code for this return and a NilReporting row naming
            // FieldPID 1.
            File.WriteAllText(Repo + "Xml/elneNorConfig.xml", $"<Rows><Row ReturnId='{rf}' PreLnkBaseId='0' Code='NILREPORTING'/><Row Name='NilReporting' ReturnId='{rf}' FieldPID='1'/></Rows>");
            // The nil flag row comes first, then the head rows, then the caller's rows.
            File.WriteAllText(Repo + "Staging.xml", "<Document>" + nil + head + rows + "</Document>");
            TestSettings.Set("RepositoryPath", Repo, "XmlDataBasePath", "Xml/", "DataSource", dataSource, "IsCRILCValueActual", "false");

            // The error file name is relative to Repo. The date argument is the report ended date
            // in dd-MM-yyyy form.
            int result = new ClsValidateStaging().FnValidateStagging(formId, "Errors.xml", Repo, "31-03-2024", Repo + "Staging.xml");

            // A missing file means no entries. Skip(1) drops each entry's first attribute, and
            // warnings get a W: prefix. A value that itself contains '|' shows as extra parts in
            // the joined string.
            report = !File.Exists(Repo + "Errors.xml") ? new string[0] : XDocument.Load(Repo + "Errors.xml").Root.Elements()
                .Select(e => (e.Name == "Warning" ? "W:" : "") + string.Join("|", e.Attributes().Skip(1).Select(a => a.Value))).ToArray();
            return result;
        }

        /// <summary>
        /// Builds one Section 1 borrower row; PreLnkBaseId 2 is what rules with FieldPID 2 read.
        /// </summary>
        static string Borrower(string pan, string name, string industry) =>
            $"<Row PreLnkBaseId='2' PAN='{pan}' BorrowerName='{name}' IndustryCode='{industry}'/>";

        /// <summary>
        /// The rules are a mandatory name, a PAN format by regular expression, and a unique PAN.
        /// PrimaryField names the column that identifies the row in each message, which is why the
        /// format error ends with the borrower name rather than the PAN.
        /// </summary>
        const string MainRules =
            "<Row ValType='2' FormId='2039' FieldName='BorrowerName' FieldPID='2' ErrorMsg='Mandatory' PrimaryField='PAN' SheetID='15'/>" +
            "<Row ValType='55' FormId='2039' FieldName='PAN' RegExp='^[A-Z]{5}[0-9]{4}[A-Z]$' FieldPID='2' PrimaryField='BorrowerName' SheetID='15'/>" +
            "<Row ValType='28' FormId='2039' FieldName='PAN' FieldPID='2' SheetID='15'/>";

        /// <summary>
        /// No master rule is listed, so the industry codes are not checked. A clean return gives 0
        /// and writes no error file at all.
        /// </summary>
        [Fact]
        public void CleanReturnGivesZeroAndWritesNoErrorFile()
        {
            int result = Validate(MainRules, Borrower("AAAPA1111A", "Alpha Ltd", "IND01") + Borrower("BBBPB2222B", "Beta Ltd", "IND02"), out _);

            Assert.Equal(0, result);
            Assert.False(File.Exists(Repo + "Errors.xml"));
        }

        /// <summary>
        /// The four rows each trigger one rule. The second row's blank-space name counts as
        /// missing, AAAPA1111A appears twice and is reported once, and abc fails the pattern. The
        /// unknown industry IND09 passes because no master rule is listed. The uniqueness entry
        /// precedes the format entry although the format rule comes first in the file.
        /// </summary>
        [Fact]
        public void FaultyReturnGivesOneAndListsEachFailure()
        {
            string rows = Borrower("AAAPA1111A", "Alpha Ltd", "IND01") + Borrower("BBBPB2222B", " ", "IND09") +
                Borrower("AAAPA1111A", "Gamma Ltd", "") + Borrower("abc", "Delta Ltd", "IND02");

            int result = Validate(MainRules, rows, out string[] report);

            Assert.Equal(1, result);
            Assert.Equal(new[]
            {
                "Sec_1_Exp_LargeBorr|BorrowerName|||Mandatory: Field:-BorrowerName,PAN:BBBPB2222B",
                "Sec_1_Exp_LargeBorr|PAN|AAAPA1111A||PAN should be Unique,PAN:AAAPA1111A",
                "Sec_1_Exp_LargeBorr|PAN|abc||PAN Invalid Format, BorrowerName:Delta Ltd",
            }, report);
        }

        /// <summary>
        /// Shorthand for a rule row of return 2039 with the given attributes.
        /// </summary>
        static string R(string attrs) => $"<Row FormId='2039' {attrs}/>";

        /// <summary>
        /// Column total: 100.50 + 200.25, with the two blanks counted as 0, gives 300.75 against
        /// the PreLnkBaseId 7 total of 300.70, reported on sheet 19, the _total sheet. TE ratio:
        /// Tier1 + Tier2 = 500, so 100 / 500 = 0.2 against the second row's 0.25. Sum rule: 60 + 30
        /// = 90, not 100. Rule 6 flags Limit 0 with Outstanding 10, and rule 30 flags Funded -5.
        /// Rule 17 flags Outstanding above Limit (90 &gt; 80 and 10 &gt; 0), while the equal values
        /// 0 and 0 pass.
        /// </summary>
        [Fact]
        public void TotalsAndArithmeticRulesReportWrongFigures()
        {
            string rules =
                R("ValType='1' FieldName='Amount' TotalFieldName='Amount' FieldPID='2' TotalPID='7' Decimal='2' ErrorMsg='' SheetID='19'") +
                // Section 2 reports nothing: its total rule must not inherit the figures of the rule before it.
                R("ValType='1' FieldName='Penalty' TotalFieldName='Penalty' FieldPID='3' TotalPID='9' Decimal='2' ErrorMsg='' SheetID='20'") +
                R("ValType='4' FieldName='TEasPerofCapitalFunds' FieldPID='2' SumField='Tier1|Tier2' SumFieldPID='8' CalField='TotalExposure' PrimaryField='PAN' ErrorMsg='TE ratio' SheetID='15'") +
                R("ValType='5' FieldName='TotalExposure' FieldPID='2' OtherField='Funded|NonFunded' OtherFieldPID='2' CalculationType='+' PrimaryField='PAN' ErrorMsg='Exposure' SheetID='15'") +
                R("ValType='6' FieldName='Limit' FieldPID='2' OtherField='Outstanding' OtherFieldPID='2' CompareType='' CompareValue='0' PrimaryField='PAN' ErrorMsg='' SheetID='15'") +
                R("ValType='30' FieldName='Funded|NonFunded' FieldPID='2' IsTotal='0' PrimaryField='PAN' SheetID='15'") +
                R("ValType='17' FieldName='Outstanding' OtherFieldName='Limit' FieldPID='2' PrimaryField='PAN' SheetID='15'");
            string rows =
                "<Row PreLnkBaseId='2' PAN='AAAPA1111A' Funded='60' NonFunded='40' TotalExposure='100' Limit='150' Outstanding='120' Amount='100.50' TEasPerofCapitalFunds='0.2'/>" +
                "<Row PreLnkBaseId='2' PAN='BBBPB2222B' Funded='60' NonFunded='30' TotalExposure='100' Limit='80' Outstanding='90' Amount='200.25' TEasPerofCapitalFunds='0.25'/>" +
                "<Row PreLnkBaseId='2' PAN='CCCPC3333C' Funded='-5' NonFunded='5' TotalExposure='0' Limit='0' Outstanding='0' Amount='' TEasPerofCapitalFunds='0'/>" +
                "<Row PreLnkBaseId='2' PAN='DDDPD4444D' Funded='10' NonFunded='0' TotalExposure='10' Limit='0' Outstanding='10' Amount='' TEasPerofCapitalFunds='0.02'/>" +
                "<Row PreLnkBaseId='7' Amount='300.70'/><Row PreLnkBaseId='8' Tier1='400' Tier2='100'/>";

            Assert.Equal(1, Validate(rules, rows, out string[] report));
            Assert.Equal(new[]
            {
                "Sec_1_Exp_LargeBorr_total|Amount|300.70|300.75|Total Value of :Amount Doesnot match with Summation of column total.",
                "Sec_1_Exp_LargeBorr|TEasPerofCapitalFunds|0.25|0.2|TE ratio: Field:-TEasPerofCapitalFunds,PAN:BBBPB2222B",
                "Sec_1_Exp_LargeBorr|TotalExposure|100|Funded+NonFunded|Exposure: Field:-TotalExposure,PAN:BBBPB2222B",
                "Sec_1_Exp_LargeBorr|Limit|0|Greater Then:- 0|If Outstanding Greater Than: 0 Then Limit Should Be Greater Than: 0 Field:Limit,PAN:DDDPD4444D",
                "Sec_1_Exp_LargeBorr|Funded|-5||Funded Should Be 0 or Greater Than 0., PAN:CCCPC3333C",
                "Sec_1_Exp_LargeBorr|Outstanding|90|Less Than or equal to :-Limit|Outstanding Should be less than or equal to Limit :- PAN:BBBPB2222B",
                "Sec_1_Exp_LargeBorr|Outstanding|10|Less Than or equal to :-Limit|Outstanding Should be less than or equal to Limit :- PAN:DDDPD4444D",
            }, report);
        }

        /// <summary>
        /// The head is switched to Un-Audited while the audit date stays, so that date is reported.
        /// A blank-space bank name fails the MAN rule for Code 1001 under its CodeDescription.
        /// RestrictValue 1 makes Tier1 mandatory, and 0 requires Infusion to be at least 0. Rule 12
        /// with Mandatory 0 forbids DateOfResolution on Standard rows, and with Mandatory 1
        /// requires DateOfNPA when AssetClass is one of the pipe-separated values. Rule 31 wants
        /// both write-off columns or neither, 62 flags the Standard SMA-1 row lacking a resolution
        /// status, and 27 checks plain presence.
        /// </summary>
        [Fact]
        public void MandatoryAndConditionalRulesReportMissingAndForbiddenValues()
        {
            string head = HeadRows.Replace("'Audited'", "'Un-Audited'") + "<Row PreLnkBaseId='1' Code='1001' Value=' ' CodeDescription='Bank name'/>";
            string rules =
                R("ValType='20' SheetID='14' FieldPID='1' Code='1001' TypeVal='MAN' Desc=''") +
                R("ValType='3' FieldName='Tier1' FieldPID='8' ErrorMsg='' CompareValue='' CompareType='' RestrictValue='1' SheetID='8'") +
                R("ValType='3' FieldName='Infusion' FieldPID='8' ErrorMsg='' CompareValue='' CompareType='' RestrictValue='0' SheetID='8'") +
                R("ValType='12' FieldName='DateOfResolution' FieldPID='2' CompareField='AssetClass' CompareValue='Standard' Mandatory='0' PrimaryField='PAN' SheetID='15'") +
                R("ValType='12' FieldName='DateOfNPA' FieldPID='2' CompareField='AssetClass' CompareValue='Sub-standard|Doubtful' Mandatory='1' PrimaryField='PAN' SheetID='15'") +
                R("ValType='31' FieldName='AmountWrittenOff|DateWrittenOff' FieldPID='2' PrimaryField='PAN' SheetID='15'") +
                R("ValType='112' FieldName='DateOfSMA' FieldPID='2' CompareField='AssetClass' CompareValue='Standard' Mandatory='1' PrimaryField='PAN' SheetID='15'") +
                R("ValType='62' FieldName='ResolutionPlanStatus' FieldPID='2' CompareField='AssetClass' CompareValue='Standard' Mandatory='1' PrimaryField='PAN' SheetID='15'") +
                R("ValType='27' FieldName='ContactPerson' FieldPID='2' PrimaryField='PAN' SheetID='15'");
            string rows =
                "<Row PreLnkBaseId='2' PAN='AAAPA1111A' AssetClass='Standard' DateOfResolution='2024-01-10' DateOfNPA='' ResolutionPlanStatus='' SpecialMentionAccountsSMA='SMA-1' DateOfSMA='2024-02-01' AmountWrittenOff='' DateWrittenOff='' ContactPerson='Ravi'/>" +
                "<Row PreLnkBaseId='2' PAN='BBBPB2222B' AssetClass='Doubtful' DateOfResolution='' DateOfNPA='' ResolutionPlanStatus='' SpecialMentionAccountsSMA='NA' DateOfSMA='' AmountWrittenOff='500' DateWrittenOff='' ContactPerson=''/>" +
                "<Row PreLnkBaseId='2' PAN='CCCPC3333C' AssetClass='Standard' DateOfResolution='' DateOfNPA='' ResolutionPlanStatus='Implemented' SpecialMentionAccountsSMA='SMA-0' DateOfSMA='' AmountWrittenOff='' DateWrittenOff='' ContactPerson='Meena'/>" +
                "<Row PreLnkBaseId='8' Tier1='' Infusion='-5'/>";

            Assert.Equal(1, Validate(rules, rows, out string[] report, head: head));
            Assert.Equal(new[]
            {
                "CRILC_GeneralInformation|Bank name| ||Bank name Is Mandatory.",
                "RegulatoryCapital|Tier1|||Regulatory Capital (Tier-I and Tier-II Capital) of previous March is Mandatory",
                "RegulatoryCapital|Infusion|-5||Capital Infusion during the period (April to date) is mandatory and should be greater than or equal to 0",
                "Sec_1_Exp_LargeBorr|DateOfResolution|2024-01-10||DateOfResolution Should Be Blocked When AssetClass is Equal To 'Standard',PAN:AAAPA1111A",
                "Sec_1_Exp_LargeBorr|DateOfNPA|||DateOfNPA Is Mandatory When AssetClass is Equal To 'Doubtful',PAN:BBBPB2222B",
                "CRILC_GeneralInformation|Date of audit|2024-04-20||When Report status is Un-Audited Date of audit Must not be reported.",
                "Sec_1_Exp_LargeBorr|AmountWrittenOff|DateWrittenOff|500||AmountWrittenOff And DateWrittenOff Are Interdependent. , PAN:-BBBPB2222B",
                "Sec_1_Exp_LargeBorr|DateOfSMA|||DateOfSMA Is Mandatory When AssetClass is Equal To 'Standard',PAN:CCCPC3333C",
                "Sec_1_Exp_LargeBorr|ResolutionPlanStatus|||ResolutionPlanStatus is Mandatory When 'AssetClass' is Equal To 'Standard', and SpecialMentionAccountsSMA is 'SMA-1'  PAN:AAAPA1111A",
                "Sec_1_Exp_LargeBorr|ContactPerson|||ContactPerson should be mandatory,PAN:BBBPB2222B",
            }, report);
        }

        /// <summary>
        /// Rule 8 caps decimals at two, so 12.345 fails. Rule 18 compares against a length pattern:
        /// 1234567890123.5 has thirteen integer digits against twelve in the pattern, -10 is
        /// negative, and CCC is shorter than the ten-character PAN pattern. Rule 19 wants
        /// yyyy-mm-dd, and rule 50 wants the eight digits of its pattern, so 1234567 fails. Blank
        /// values draw no entry from these rules in return 2039.
        /// </summary>
        [Fact]
        public void FormatAndLengthRulesReportMisshapenValues()
        {
            string rules =
                R("ValType='8' FieldName='Funded' FieldPID='2' DecimalCheck='2' PrimaryField='PAN' SheetID='15'") +
                R("ValType='18' FieldName='Limit' CompareLength='999999999999.99' FieldPID='2' PrimaryField='PAN' SheetID='15'") +
                R("ValType='18' FieldName='PAN' CompareLength='AAAAA9999A' FieldPID='2' PrimaryField='PAN' SheetID='15'") +
                R("ValType='19' FieldName='DateOfNPA' FieldPID='2' PrimaryField='PAN' SheetID='15'") +
                R("ValType='50' FieldName='DIN' CompareLength='99999999' FieldPID='6' PrimaryField='DIN' SheetID='18'");
            string rows =
                "<Row PreLnkBaseId='2' PAN='AAAPA1111A' Funded='12.34' Limit='1234567890123.5' DateOfNPA='2023-1-05'/>" +
                "<Row PreLnkBaseId='2' PAN='BBBPB2222B' Funded='12.345' Limit='-10' DateOfNPA='05/01/2023'/>" +
                "<Row PreLnkBaseId='2' PAN='CCC' Funded='7' Limit='150.25' DateOfNPA=''/>" +
                "<Row PreLnkBaseId='6' DIN='1234567'/><Row PreLnkBaseId='6' DIN=''/><Row PreLnkBaseId='6' DIN='12345678'/>";

            Assert.Equal(1, Validate(rules, rows, out string[] report));
            Assert.Equal(new[]
            {
                "Sec_1_Exp_LargeBorr|Funded|12.345||Funded Should Have Maximum Upto 2 Decimal Places ,PAN:BBBPB2222B",
                "Sec_1_Exp_LargeBorr|Limit|1234567890123.5||Limit Value should be non-negative and of size (999999999999.99),PAN:AAAPA1111A",
                "Sec_1_Exp_LargeBorr|Limit|-10||Limit Value should be non-negative and of size (999999999999.99),PAN:BBBPB2222B",
                "Sec_1_Exp_LargeBorr|PAN|CCC||PAN Value should be non-negative and of size (AAAAA9999A),PAN:CCC",
                "Sec_1_Exp_LargeBorr|DateOfNPA|2023-1-05||DateOfNPA Should be in the format (yyyy-mm-dd),PAN:AAAPA1111A",
                "Sec_1_Exp_LargeBorr|DateOfNPA|05/01/2023||DateOfNPA Should be in the format (yyyy-mm-dd),PAN:BBBPB2222B",
                "Sec_4_NonCo_op_Borr|DIN|1234567||DIN Value should be non-negative and of size (99999999),DIN:1234567",
            }, report);

            // Return 1021 takes its own rule set: mandatory, master, date format and exact length.
            rules = "<Row ValType='2' FormId='1021' FieldName='IFSC' FieldPID='2' ErrorMsg='Mandatory' PrimaryField='Ref' SheetID='23'/>" +
                "<Row ValType='10' FormId='1021' FieldName='Bank' FieldPID='2' Descd='BankMaster' MasterField='Code' PrimaryField='Ref' SheetID='23'/>" +
                "<Row ValType='19' FormId='1021' FieldName='ValueDate' FieldPID='2' PrimaryField='Ref' SheetID='23'/>" +
                "<Row ValType='18' FormId='1021' FieldName='IFSC' CompareLength='XXXX0XXXXXX' FieldPID='2' PrimaryField='Ref' SheetID='23'/>";
            // The three rows cover one valid reference, one breaking four rules, and one with a
            // short IFSC and a far-future value date.
            rows = "<Row PreLnkBaseId='2' Ref='R1' IFSC='ABCD0123456' Bank='BANK01' ValueDate='2024-03-28'/>" +
                "<Row PreLnkBaseId='2' Ref='R2' IFSC='' Bank='BANK09' ValueDate='2024-3-28'/>" +
                "<Row PreLnkBaseId='2' Ref='R3' IFSC='ABC' Bank='BANK01' ValueDate='2999-01-01'/>";

            // An empty head leaves return 1021 with no general-information rows, and no entry
            // about them appears. Here the length rule reports the blank IFSC too, unlike the
            // blanks of return 2039. The date rule also rejects a value later than today.
            Assert.Equal(1, Validate(rules, rows, out report, 1021, ""));
            Assert.Equal(new[]
            {
                "RBI137BEFReport|IFSC|||Mandatory: Field:-IFSC,Ref:R2",
                "RBI137BEFReport|Bank|BANK09||Bank Doesnt Match with Master.,Ref:R2",
                "RBI137BEFReport|ValueDate|2024-3-28||ValueDate Should be in the format (yyyy-mm-dd),Ref:R2",
                "RBI137BEFReport|ValueDate|2999-01-01||ValueDate Should not be greater then todays date,Ref:R3",
                "RBI137BEFReport|IFSC|||IFSC Value should be of size (XXXX0XXXXXX),Ref:R2",
                "RBI137BEFReport|IFSC|ABC||IFSC Value should be of size (XXXX0XXXXXX),Ref:R3",
            }, report);
        }

        /// <summary>
        /// Rule 26 compares against the report ended date when SysDate is 0 and against today when
        /// it is 1. A value equal to the report date passes. Rule 60 reports an incorporation date
        /// below its lower limit, a filing date later than the admission date, and filing or
        /// admission dates past the reporting date, each separately. Rule 58 turns an incorporation
        /// date below its higher limit into a warning. The value that already failed the lower
        /// limit gets no warning as well.
        /// </summary>
        [Fact]
        public void DateRulesReportDatesPastTheReportOrOutOfOrder()
        {
            string rules =
                R("ValType='26' FieldName='DateOfNPA' FieldPID='2' PrimaryField='PAN' SysDate='0' SheetID='15'") +
                R("ValType='26' FieldName='DateOfClassification' FieldPID='2' PrimaryField='PAN' SysDate='1' SheetID='15'") +
                R("ValType='60' FieldName='DateOfIncorporation' FieldPID='2' PrimaryField='PAN' CompareType='Date' SheetID='15'") +
                R("ValType='60' FieldName='DateOfFilingWithNCLT' FieldPID='2' PrimaryField='PAN' CompareType='Date' SheetID='15'") +
                R("ValType='60' FieldName='DateOfAddmissionInNCLT' FieldPID='2' PrimaryField='PAN' CompareType='Date' SheetID='15'") +
                R("ValType='58' FieldName='DateOfIncorporation' FieldPID='2' PrimaryField='PAN' CompareType='Date' SheetID='15'");
            string rows =
                "<Row PreLnkBaseId='2' PAN='AAAPA1111A' DateOfNPA='2024-04-30' DateOfClassification='2024-01-01' DateOfFilingWithNCLT='2024-02-10' DateOfAddmissionInNCLT='2024-02-01' DateOfIncorporation='1899-12-31'/>" +
                "<Row PreLnkBaseId='2' PAN='BBBPB2222B' DateOfNPA='2024-03-31' DateOfClassification='2999-01-01' DateOfFilingWithNCLT='2024-04-05' DateOfAddmissionInNCLT='2024-04-10' DateOfIncorporation='1950-05-05'/>";

            Assert.Equal(1, Validate(rules, rows, out string[] report));
            Assert.Equal(new[]
            {
                "Sec_1_Exp_LargeBorr|DateOfNPA|2024-04-30||DateOfNPAshould not be greater than Report ended date, PAN:AAAPA1111A",
                "Sec_1_Exp_LargeBorr|DateOfClassification|2999-01-01||DateOfClassificationshould not be greater than system date, PAN:BBBPB2222B",
                "Sec_1_Exp_LargeBorr|DateOfIncorporation|1899-12-31||Date should not be less than 01-01-1900. PAN:AAAPA1111A",
                "Sec_1_Exp_LargeBorr|DateOfFilingWithNCLT|2024-02-10||\u00A0'Date of filing with NCLT' should not be Greater than 'Date of admission in NCLT' ,PAN:AAAPA1111A",
                "Sec_1_Exp_LargeBorr|DateOfFilingWithNCLT|2024-04-05||'DateOfFilingWithNCLT' should not greater than 'Report for the period ended' ,PAN:BBBPB2222B",
                "Sec_1_Exp_LargeBorr|DateOfAddmissionInNCLT|2024-04-10||'DateOfAddmissionInNCLT' should not greater than 'Report for the period ended' ,PAN:BBBPB2222B",
                "W:Sec_1_Exp_LargeBorr|DateOfIncorporation|1950-05-05||Date should not be less than 01-01-2000. PAN:BBBPB2222B",
            }, report);
        }

        /// <summary>
        /// Repeated blank account numbers are not reported, and the repeated X1 gives one entry.
        /// Rule 64 checks the pair of FieldName1 and FieldName2. Three rows share PAN and default
        /// date and give one entry, while a different date or a different PAN forms a new pair.
        /// Sheet 25 maps to DefaultBorrowers.
        /// </summary>
        [Fact]
        public void UniquenessRulesReportRepeatedValues()
        {
            string rules =
                R("ValType='28' FieldName='AccountNo' FieldPID='2' SheetID='15'") +
                R("ValType='64' FieldName1='PAN' FieldName2='DateofDefault' FieldPID='2' PrimaryField='PAN' SheetID='25'");
            string rows =
                "<Row PreLnkBaseId='2' PAN='AAAPA1111A' DateofDefault='2024-01-01' AccountNo=''/>" +
                "<Row PreLnkBaseId='2' PAN='AAAPA1111A' DateofDefault='2024-01-01' AccountNo=''/>" +
                "<Row PreLnkBaseId='2' PAN='AAAPA1111A' DateofDefault='2024-01-01' AccountNo='X1'/>" +
                "<Row PreLnkBaseId='2' PAN='AAAPA1111A' DateofDefault='2024-02-01' AccountNo='X1'/>" +
                "<Row PreLnkBaseId='2' PAN='BBBPB2222B' DateofDefault='2024-01-01' AccountNo='x1'/>";

            Assert.Equal(1, Validate(rules, rows, out string[] report));
            Assert.Equal(new[]
            {
                "Sec_1_Exp_LargeBorr|AccountNo|X1||AccountNo should be Unique,AccountNo:X1",
                "DefaultBorrowers|DateofDefault|2024-01-01||DateofDefault should be Unique for same PAN , PAN: AAAPA1111A",
            }, report);
        }

        /// <summary>
        /// TypeVal MAST checks the head value of Code 1001 against the master named in Desc. Rule
        /// 10 looks a column up in a master list, rule 11 compares GroupName with the master row of
        /// the same PAN, and rule 65 compares BorrowerName with the top-1000 master by PAN.
        /// </summary>
        internal const string MasterRules =
            "<Row ValType='20' FormId='2039' SheetID='14' FieldPID='1' Code='1001' TypeVal='MAST' Desc='BankMaster'/>" +
            "<Row ValType='10' FormId='2039' FieldName='IndustryCode' FieldPID='2' Descd='IndustryMaster' MasterField='Code' PrimaryField='PAN' SheetID='15'/>" +
            "<Row ValType='11' FormId='2039' FieldName='GroupName' CompareFieldName='PAN' FieldPID='2' DescdMaster='GROUP_MASTER' MasterField='GroupName' MasterFieldCompare='PAN' PrimaryField='PAN' SheetID='15'/>" +
            "<Row ValType='65' FormId='2039' FieldName='BorrowerName' FieldPID='2' Descd='Top1000Borrower' MasterField='BorrowerName' PrimaryField='PAN' SheetID='15'/>";
        /// <summary>
        /// Adds a bank code that BankMaster does not contain.
        /// </summary>
        internal const string MasterHead = HeadRows + "<Row PreLnkBaseId='1' Code='1001' Value='BANK02' CodeDescription='Bank code'/>";
        /// <summary>
        /// The first row's name differs from the top-1000 master, and the second has an unknown
        /// industry and another group's name. The third has blanks and a PAN absent from every
        /// master, so it draws no entry.
        /// </summary>
        internal const string MasterRows =
            "<Row PreLnkBaseId='2' PAN='AAAPA1111A' BorrowerName='Alpha Limited' GroupName='Alpha Group' IndustryCode='IND01'/>" +
            "<Row PreLnkBaseId='2' PAN='BBBPB2222B' BorrowerName='Beta Ltd' GroupName='Gamma Group' IndustryCode='IND07'/>" +
            "<Row PreLnkBaseId='2' PAN='CCCPC3333C' BorrowerName='Gamma Ltd' GroupName='' IndustryCode=''/>";
        /// <summary>
        /// Expected entries for both XML master files. The head entry ends in a bare comma because
        /// head rows carry no primary value.
        /// </summary>
        internal static readonly string[] MasterErrors =
        {
            "CRILC_GeneralInformation|Bank code|BANK02||Bank code Doesnt Match with Master.,",
            "Sec_1_Exp_LargeBorr|IndustryCode|IND07||IndustryCode Doesnt Match with Master.,PAN:BBBPB2222B",
            "Sec_1_Exp_LargeBorr|GroupName|Gamma Group|Beta Group|GroupName Doesnot Match With The Corresponding PAN From Masters.,PAN:BBBPB2222B",
            "Sec_1_Exp_LargeBorr|BorrowerName|Alpha Limited|Alpha Ltd|BorrowerName Doesnt Match with Top 1000 Borrower Master.,PAN:AAAPA1111A",
        };

        /// <summary>
        /// The CIMS pass reads MasterFile_Cims.xml, which holds the same masters, so its entries
        /// must match the plain pass.
        /// </summary>
        [Fact]
        public void MasterRulesReportCodesTheXmlMastersLack()
        {
            foreach (string isCims in new[] { "false", "true" })
            {
                Assert.Equal(1, Validate(MasterRules, MasterRows, out string[] report, head: MasterHead, isCims: isCims));
                Assert.Equal(MasterErrors, report);
            }
            // Returns 2066 to 2068 run the signatory, audit, master and top-1000 rules only.
            Assert.Equal(1, Validate(MasterRules.Replace("2039", "2066"), MasterRows, out string[] ge, 2066, MasterHead));
            // Of the shared entries, only the GroupName one is absent for this return.
            Assert.Equal(MasterErrors.Where(e => !e.Contains("GroupName")), ge);
        }

        // A master table in the test database; each row is "value|value|...", inserted as parameters.
        internal static void MasterTable(string name, string columns, params string[] rows)
        {
            // Dropping the table first lets every run start from an empty table of the given
            // shape.
            TestDatabase.Execute($"drop table if exists {name}; create table {name} ({columns})");
            foreach (string[] values in rows.Select(r => r.Split('|')))
            {
                // Values are bound as parameters @p0, @p1 and so on, one per pipe-separated part.
                // The table name itself is placed in the text.
                TestDatabase.Execute($"insert into {name} values ({string.Join(",", values.Select((v, i) => "@p" + i))})", values);
            }
        }

        /// <summary>
        /// DataSource DB and an empty XML master document mean the entries can only come from these
        /// tables. The top-1000 table uses BORROWER_PAN and INDUSTRY_CODE columns, and BankMaster
        /// an upper-case CODE. The borrower-name entry is worded differently in this mode, so only
        /// the first three shared entries are reused.
        /// </summary>
        [Fact]
        public void MasterRulesReportCodesTheDatabaseMastersLack()
        {
            MasterTable("IndustryMaster", "Code varchar(10)", "IND01", "IND02");
            MasterTable("GROUP_MASTER", "PAN varchar(10), GroupName varchar(40)", "AAAPA1111A|Alpha Group", "BBBPB2222B|Beta Group");
            MasterTable("Top1000Borrower", "BORROWER_PAN varchar(10), INDUSTRY_CODE varchar(10), BorrowerName varchar(40)", "AAAPA1111A|IND01|Alpha Ltd");
            MasterTable("BankMaster", "CODE varchar(10)", "BANK01");

            // TestDatabase.Use supplies the repository folder for this run.
            Assert.Equal(1, Validate(MasterRules, MasterRows, out string[] report, head: MasterHead, dataSource: "DB", masters: "<Masters/>", repo: TestDatabase.Use("Oracle")));
            Assert.Equal(MasterErrors.Take(3).Concat(new[]
            {
                "Sec_1_Exp_LargeBorr|BorrowerName|Alpha Limited|Alpha Ltd|BorrowerName doesn't match with Top 1000 Borrower Master. PAN: AAAPA1111A",
            }), report);
        }

        /// <summary>
        /// Rule 21 with TypeVal PAN forbids a Section 1 PAN in sheet 3, so BBBPB2222B is reported
        /// on Sec_2_WriteOff while a new or blank PAN passes. TypeVal VAL compares BorrowerName
        /// with NameOfBorrower for PANs present in both sheets and gives the reported value, then
        /// the Section 1 value. Rule 35 reports a sheet 6 PAN missing from sheet 5, and a repeated
        /// PAN and SrNo pair once.
        /// </summary>
        [Fact]
        public void CrossSheetRulesReportConflictsBetweenSections()
        {
            string rules =
                R("ValType='21' FieldName='PAN' FieldPID='2' OtherFieldPID='3' OtherFieldName='PAN' TypeVal='PAN' PrimaryField='PAN' SheetID='16'") +
                R("ValType='21' FieldName='BorrowerName' FieldPID='2' OtherFieldPID='5' OtherFieldName='NameOfBorrower' TypeVal='VAL' PrimaryField='PAN' SheetID='18'") +
                R("ValType='35' FieldName='PAN' FieldPID='5' OtherFieldPID='6' OtherFieldName='PAN' DepField='SrNo' PrimaryField='PAN' SheetID='18'");
            string rows =
                "<Row PreLnkBaseId='2' PAN='AAAPA1111A' BorrowerName='Alpha Ltd'/><Row PreLnkBaseId='2' PAN='BBBPB2222B' BorrowerName='Beta Ltd'/>" +
                "<Row PreLnkBaseId='3' PAN='BBBPB2222B'/><Row PreLnkBaseId='3' PAN='DDDPD4444D'/><Row PreLnkBaseId='3' PAN=''/>" +
                "<Row PreLnkBaseId='5' PAN='AAAPA1111A' NameOfBorrower='Alpha Ltd'/><Row PreLnkBaseId='5' PAN='BBBPB2222B' NameOfBorrower='Beta Traders'/>" +
                "<Row PreLnkBaseId='6' PAN='AAAPA1111A' SrNo='1'/><Row PreLnkBaseId='6' PAN='BBBPB2222B' SrNo='1'/>" +
                "<Row PreLnkBaseId='6' PAN='BBBPB2222B' SrNo='1'/><Row PreLnkBaseId='6' PAN='ZZZPZ9999Z' SrNo='1'/>";

            Assert.Equal(1, Validate(rules, rows, out string[] report));
            Assert.Equal(new[]
            {
                "Sec_4_NonCo_op_Borr|PAN|ZZZPZ9999Z||PAN Is Missing For The PAN,PAN:ZZZPZ9999Z",
                "Sec_4_NonCo_op_Borr|PAN|BBBPB2222B-1||Combination of PAN,SrNo should be Unique,Pan:-BBBPB2222B-SrNo-1",
                "Sec_2_WriteOff|PAN|BBBPB2222B||If the PAN is reported in Sec 1 it should not be repeated in Sec_2_WriteOff",
                "Sec_4_NonCo_op_Borr|BorrowerName|NameOfBorrower|Beta Traders|Beta Ltd|Data Reported in Section 1 for Column BorrowerName Does not Match with Sec_4_NonCo_op_Borr Column NameOfBorrower for Common reported PanNo : BBBPB2222B",
            }, report);
        }

        /// <summary>
        /// Blank Tier1 is reported yet counts as 0 in the ratio: 50 / (0 + 100) = 0.5 against 0.4.
        /// Rule 7 with Istotal 0 takes min(100 - 30, 80 - 5) = 70. With Istotal 1 it subtracts the
        /// summed Cover columns, min(100 - 10, 80 - 10) = 70, and Provision 60 is below both. The
        /// malformed date gets its format entry and nothing from the system-date rule. Rule 35
        /// reports a sheet 5 PAN absent from sheet 6 in slightly different wording.
        /// </summary>
        [Fact]
        public void MistakesAreReportedWithTheirOwnValuesAndTheRunGoesOn()
        {
            string rules =
                R("ValType='3' FieldName='Tier1' FieldPID='8' ErrorMsg='' CompareValue='' CompareType='' RestrictValue='1' SheetID='8'") +
                R("ValType='4' FieldName='TEasPerofCapitalFunds' FieldPID='2' SumField='Tier1|Tier2' SumFieldPID='8' CalField='TotalExposure' PrimaryField='PAN' ErrorMsg='TE ratio' SheetID='15'") +
                R("ValType='7' FieldName='Provision' FieldPID='2' OtherField1='Limit|Paid' OtherField2='Exposure|Cover' PrimaryField='PAN' Istotal='0' SheetID='15'") +
                R("ValType='7' FieldName='Provision' FieldPID='2' OtherField1='Limit|Cover|Cover' OtherField2='Exposure|Cover|Cover' PrimaryField='PAN' Istotal='1' SheetID='15'") +
                R("ValType='19' FieldName='DateOfNPA' FieldPID='2' PrimaryField='PAN' SheetID='15'") +
                R("ValType='26' FieldName='DateOfNPA' FieldPID='2' PrimaryField='PAN' SysDate='1' SheetID='15'") +
                R("ValType='35' FieldName='PAN' FieldPID='5' OtherFieldPID='6' OtherFieldName='PAN' DepField='SrNo' PrimaryField='PAN' SheetID='18'") +
                R("ValType='21' FieldName='PAN' FieldPID='2' OtherFieldPID='3' OtherFieldName='PanNo' TypeVal='PAN' PrimaryField='PanNo' SheetID='16'");
            string rows =
                "<Row PreLnkBaseId='2' PAN='AAAPA1111A' TotalExposure='50' TEasPerofCapitalFunds='0.4' Provision='60' Limit='100' Paid='30' Exposure='80' Cover='5' DateOfNPA='03-2024'/>" +
                "<Row PreLnkBaseId='8' Tier1='' Tier2='100'/><Row PreLnkBaseId='3' PanNo='AAAPA1111A'/>" +
                "<Row PreLnkBaseId='5' PAN='AAAPA1111A'/><Row PreLnkBaseId='5' PAN='CCCPC3333C'/><Row PreLnkBaseId='6' PAN='AAAPA1111A' SrNo='1'/>";

            Assert.Equal(1, Validate(rules, rows, out string[] report));
            Assert.Equal(new[]
            {
                "RegulatoryCapital|Tier1|||Regulatory Capital (Tier-I and Tier-II Capital) of previous March is Mandatory",
                "Sec_1_Exp_LargeBorr|TEasPerofCapitalFunds|0.4|0.5|TE ratio: Field:-TEasPerofCapitalFunds,PAN:AAAPA1111A",
                "Sec_1_Exp_LargeBorr|Provision|60|Greater Than Or Equal To Minimum of(Limit MINUS Paid,Exposure MINUS Cover)|Provision Should Greater Than Or Equal To Minimum of(Limit MINUS Paid,Exposure MINUS Cover)PAN:AAAPA1111A",
                "Sec_1_Exp_LargeBorr|Provision|60||Provision Should Greater Than Or Equal To Minimum of((Limit - ( Cover+Cover)) , (Exposure - ( Cover+Cover)) )PAN:AAAPA1111A",
                "Sec_1_Exp_LargeBorr|DateOfNPA|03-2024||DateOfNPA Should be in the format (yyyy-mm-dd),PAN:AAAPA1111A",
                "Sec_4_NonCo_op_Borr|PAN|CCCPC3333C||PANIs Missing For The PAN , PAN:-CCCPC3333C",
                "Sec_2_WriteOff|PAN|AAAPA1111A||If the PAN is reported in Sec 1 it should not be repeated in Sec_2_WriteOff",
            }, report);
        }

        /// <summary>
        /// Rule 9 warns when the field exceeds CompareValue times the other field or the largest of
        /// several: 130 &gt; 2 x 40 and 130 &gt; 3 x max(40, 25) = 120. The second row's 120 equals
        /// both limits and passes. Its entries carry the PAN where others carry the value. Rule 58
        /// shows the ratio times 100, so 0.25 appears as 25 against 20, while 0.2 passes. In sheet
        /// 17, -600 and 2000000 are flagged, the latter with thousands separators.
        /// </summary>
        [Fact]
        public void WarningsAloneGiveTwoUnlessActualValuesRaiseTheLimits()
        {
            string rules =
                R("ValType='9' FieldName='Outstanding' FieldPID='2' OtherField='Limit' CompareValue='2' PrimaryField='PAN' SheetID='15'") +
                R("ValType='9' FieldName='Outstanding' FieldPID='2' OtherField='Funded|NonFunded' CompareValue='3' PrimaryField='PAN' SheetID='15'") +
                R("ValType='58' FieldName='TEasPerofCapitalFunds' FieldPID='2' PrimaryField='PAN' CompareType='Number' SheetID='15'") +
                R("ValType='58' FieldName='BalanceInCurrentAccount' FieldPID='4' PrimaryField='PAN' CompareType='Number' SheetID='17'");
            string rows =
                "<Row PreLnkBaseId='2' PAN='AAAPA1111A' Outstanding='130' Limit='40' Funded='40' NonFunded='25' TEasPerofCapitalFunds='0.25'/>" +
                "<Row PreLnkBaseId='2' PAN='BBBPB2222B' Outstanding='120' Limit='60' Funded='40' NonFunded='25' TEasPerofCapitalFunds='0.2'/>" +
                "<Row PreLnkBaseId='4' PAN='CCCPC3333C' BalanceInCurrentAccount='-600'/><Row PreLnkBaseId='4' PAN='DDDPD4444D' BalanceInCurrentAccount='2000000'/>";

            Assert.Equal(2, Validate(rules, rows, out string[] report));
            Assert.Equal(new[]
            {
                "W:Sec_1_Exp_LargeBorr||AAAPA1111A||Outstanding IS 2 TIMES GREATER THAN Limit",
                "W:Sec_1_Exp_LargeBorr||AAAPA1111A||Outstanding IS 3TIMES GREATER THAN  MAX OF (Funded,NonFunded).",
                "W:Sec_1_Exp_LargeBorr|TEasPerofCapitalFunds|25||TE as % of Capital Funds should be less than 20. PAN:AAAPA1111A",
                "W:Sec_3_CurrAcc|BalanceInCurrentAccount|-600||Current Account Balance less than -5 crore is considerably large. PAN:CCCPC3333C",
                "W:Sec_3_CurrAcc|BalanceInCurrentAccount|2,000,000||Field Value should not be greater than 1,000,000 lakhs. PAN:DDDPD4444D",
            }, report);
        }

        /// <summary>
        /// With the nil flag false the return runs normally, and the blank name is its one entry.
        /// With it true the borrower rules are skipped and the result is 0. The head rules still
        /// run, so an audit date in dd-MM-yyyy form is still reported.
        /// </summary>
        [Fact]
        public void NilReturnAppliesOnlyTheRulesListedForIt()
        {
            string nil = "<Row PreLnkBaseId='0' Code='NILREPORTING' Value='true'/>";
            string rows = Borrower("AAAPA1111A", "", "IND09");

            Assert.Equal(1, Validate(MainRules, rows, out string[] report, nil: nil.Replace("true", "false")));
            Assert.Single(report);
            Assert.Equal(0, Validate(MainRules, rows, out report, nil: nil));
            Assert.Equal(1, Validate(MainRules, rows, out report, head: HeadRows.Replace("2024-04-20", "20-04-2024"), nil: nil));
            Assert.Equal(new[] { "CRILC_GeneralInformation|Date of audit|20-04-2024||Date of auditShould be in the format (yyyy-mm-dd)." }, report);
        }

        /// <summary>
        /// Section A rows are PreLnkBaseId 3 and Section B rows are 4. StagingValidation.xml pairs
        /// a Section A column with its Section B column, matched by PAN. 200.00 against 200 is
        /// reported, so that comparison is on text and not on numbers. The PAN present only in
        /// Section B draws no entry.
        /// </summary>
        [Fact]
        public void SectionBMustRepeatTheFiguresOfSectionA()
        {
            string repo = TestSettings.NewFolder();
            Directory.CreateDirectory(repo + "Xml/RLC1");
            Directory.CreateDirectory(repo + "Instance/RLC1");
            File.WriteAllText(repo + "Xml/RLC1/StagingValidation.xml", "<Rows><Row SecA='FundedLimitSanctioned' SecB='FundedLimitSanctioned'/>" +
                "<Row SecA='TotalExposure' SecB='TotalExposureB'/><Row SecA='Remarks' SecB='Remarks'/></Rows>");
            File.WriteAllText(repo + "Staging.xml", "<Document>" +
                "<Row PreLnkBaseId='3' PAN='AAAPA1111A' FundedLimitSanctioned='100' TotalExposure='150' Remarks='a'/>" +
                "<Row PreLnkBaseId='3' PAN='BBBPB2222B' FundedLimitSanctioned='200' TotalExposure='250' Remarks='b'/>" +
                "<Row PreLnkBaseId='4' PAN='AAAPA1111A' FundedLimitSanctioned='100' TotalExposureB='150' Remarks='x'/>" +
                "<Row PreLnkBaseId='4' PAN='BBBPB2222B' FundedLimitSanctioned='200.00' TotalExposureB='260' Remarks='b'/>" +
                "<Row PreLnkBaseId='4' PAN='CCCPC3333C' FundedLimitSanctioned='1' TotalExposureB='1' Remarks='c'/></Document>");
            TestSettings.Set("RepositoryPath", repo, "XmlDataBasePath", "Xml/", "InstancePath", "Instance/");

            // True means mismatches were found and written to SecAB.xml in the RLC1 folder under
            // InstancePath.
            Assert.True(new ClsValidateStaging().FnValidateRLCSectionASectionB(repo + "Staging.xml", "RLC1", "SecAB.xml"));
            Assert.Equal(new[]
            {
                "SectionB|FundedLimitSanctioned|FundedLimitSanctioned|200.00|200|Data Reported in Section B for Column FundedLimitSanctioned Does not Match with Section A column FundedLimitSanctioned for Common reported PanNo : BBBPB2222B",
                "SectionB|TotalExposure|TotalExposureB|260|250|Data Reported in Section B for Column TotalExposureB Does not Match with Section A column TotalExposure for Common reported PanNo : BBBPB2222B",
            }, XDocument.Load(repo + "Instance/RLC1/SecAB.xml").Root.Elements().Select(e => string.Join("|", e.Attributes().Skip(1).Select(a => a.Value))));

            // With every mapped value equal, the call returns false and leaves no file behind.
            File.WriteAllText(repo + "Xml/RLC1/StagingValidation.xml", "<Rows><Row SecA='TotalExposure' SecB='TotalExposureB'/></Rows>");
            File.Delete(repo + "Instance/RLC1/SecAB.xml");
            File.WriteAllText(repo + "Staging.xml", "<Document><Row PreLnkBaseId='3' PAN='A' TotalExposure='1'/><Row PreLnkBaseId='4' PAN='A' TotalExposureB='1'/></Document>");
            Assert.False(new ClsValidateStaging().FnValidateRLCSectionASectionB(repo + "Staging.xml", "RLC1", "SecAB.xml"));
            Assert.False(File.Exists(repo + "Instance/RLC1/SecAB.xml"));
        }

        // Denominator parts of the CRILC TE ratio (FnTEAndTCEValidate).
        [Fact]
        public void RatioDenominatorPartsLeftBlankCountAsZero()
        {
            string rules = R("ValType='4' FieldName='TEasPerofCapitalFunds' FieldPID='2' SumField='Tier1|Tier2' SumFieldPID='8' OtherFieldPID='9' OtherFieldName='Reserves|Infusion' CalField='TotalExposure' PrimaryField='PAN' ErrorMsg='TE ratio' SheetID='15'");
            // The denominator is 300 + 100 + 100, with the blank Infusion counted as 0, giving
            // 500. So 50 / 500 = 0.1 matches, and 100 / 500 = 0.2 does not match the reported
            // 0.25.
            string rows =
                "<Row PreLnkBaseId='2' PAN='AAAPA1111A' TotalExposure='50' TEasPerofCapitalFunds='0.1'/>" +
                "<Row PreLnkBaseId='2' PAN='BBBPB2222B' TotalExposure='100' TEasPerofCapitalFunds='0.25'/>" +
                "<Row PreLnkBaseId='8' Tier1='300' Tier2='100'/><Row PreLnkBaseId='9' Reserves='100' Infusion=''/>";

            Assert.Equal(1, Validate(rules, rows, out string[] report));
            Assert.Equal(new[] { "Sec_1_Exp_LargeBorr|TEasPerofCapitalFunds|0.25|0.2|TE ratio: Field:-TEasPerofCapitalFunds,PAN:BBBPB2222B" }, report);
        }

        // Dates of any shape are reported, not thrown, and each rule reaches its own rows.
        [Fact]
        public void DatesOfAnyShapeAreReportedAndTheRunGoesOn()
        {
            string rules =
                R("ValType='19' FieldName='DateOfNPA' FieldPID='2' PrimaryField='PAN' SheetID='15'") +
                R("ValType='26' FieldName='DateOfNPA' FieldPID='2' PrimaryField='PAN' SysDate='0' SheetID='15'");
            // A value lacking its day and one naming a day its month lacks both fail the format
            // rule instead of throwing. The third value parses but falls after the report date.
            string rows =
                "<Row PreLnkBaseId='2' PAN='AAAPA1111A' DateOfNPA='2024-03'/><Row PreLnkBaseId='2' PAN='BBBPB2222B' DateOfNPA='2024-02-30'/>" +
                "<Row PreLnkBaseId='2' PAN='CCCPC3333C' DateOfNPA='2024-04-30'/>";
            // An audit date without its day produces the head format entry.
            string head = HeadRows.Replace("2024-04-20", "2024-04");

            Assert.Equal(1, Validate(rules, rows, out string[] report, head: head));
            Assert.Equal(new[]
            {
                "CRILC_GeneralInformation|Date of audit|2024-04||Date of auditShould be in the format (yyyy-mm-dd).",
                "Sec_1_Exp_LargeBorr|DateOfNPA|2024-03||DateOfNPA Should be in the format (yyyy-mm-dd),PAN:AAAPA1111A",
                "Sec_1_Exp_LargeBorr|DateOfNPA|2024-02-30||DateOfNPA Should be in the format (yyyy-mm-dd),PAN:BBBPB2222B",
                "Sec_1_Exp_LargeBorr|DateOfNPA|2024-04-30||DateOfNPAshould not be greater than Report ended date, PAN:CCCPC3333C",
            }, report);
            // With no rules or rows and DataSource DB, the head check still runs and reports the
            // same audit date.
            Assert.Equal(1, Validate("", "", out report, head: head, dataSource: "DB"));
            Assert.Equal(new[] { "CRILC_GeneralInformation|Date of audit|2024-04||Date of auditShould be in the format (yyyy-mm-dd)." }, report);
            // A return without its reporting date row is checked against today, and says the date is missing.
            Assert.Equal(1, Validate(rules, "<Row PreLnkBaseId='2' PAN='CCCPC3333C' DateOfNPA='2024-04-30'/><Row PreLnkBaseId='2' PAN='DDDPD4444D' DateOfNPA='2999-01-01'/>",
                out report, head: HeadRows.Substring(HeadRows.IndexOf("<Row", 1))));
            // The head above starts at its second <Row, dropping the ReportingDate row. The date
            // rule then compares with today, so only the far-future value is reported, with the
            // missing-date wording.
            Assert.Equal(new[] { "Sec_1_Exp_LargeBorr|DateOfNPA|2999-01-01||DateOfNPAReport ended date Can't be null, PAN:DDDPD4444D" }, report);

            rules = "<Row ValType='19' FormId='1021' FieldName='ValueDate' FieldPID='2' PrimaryField='Ref' SheetID='23'/>";
            // Return 1021 also reports an impossible day and a thirteenth month as format errors.
            Assert.Equal(1, Validate(rules, "<Row PreLnkBaseId='2' Ref='R1' ValueDate='2024-02-30'/><Row PreLnkBaseId='2' Ref='R2' ValueDate='2024-13-01'/>", out report, 1021, ""));
            Assert.Equal(new[]
            {
                "RBI137BEFReport|ValueDate|2024-02-30||ValueDate Should be in the format (yyyy-mm-dd),Ref:R1",
                "RBI137BEFReport|ValueDate|2024-13-01||ValueDate Should be in the format (yyyy-mm-dd),Ref:R2",
            }, report);
        }

        /// <summary>
        /// Four independent runs, each rewriting the repository through Validate, check that a rule
        /// reads the rows and columns it names rather than those of another rule.
        /// </summary>
        [Fact]
        public void EachRuleIsCheckedOnItsOwnRows()
        {
            // Each Section 4 link rule checks its own linked sheet for repeated combinations.
            string rules =
                R("ValType='35' FieldName='PAN' FieldPID='5' OtherFieldPID='6' OtherFieldName='PAN' DepField='SrNo' PrimaryField='PAN' SheetID='18'") +
                R("ValType='35' FieldName='PAN' FieldPID='2' OtherFieldPID='3' OtherFieldName='PAN' DepField='AccountNo' PrimaryField='PAN' SheetID='16'");
            string rows =
                "<Row PreLnkBaseId='5' PAN='AAAPA1111A'/><Row PreLnkBaseId='6' PAN='AAAPA1111A' SrNo='1'/><Row PreLnkBaseId='6' PAN='AAAPA1111A' SrNo='1'/>" +
                "<Row PreLnkBaseId='2' PAN='BBBPB2222B'/><Row PreLnkBaseId='3' PAN='BBBPB2222B' AccountNo='7'/><Row PreLnkBaseId='3' PAN='BBBPB2222B' AccountNo='7'/>";
            // Each link rule reports only the duplicate in its own sheet pair, under the sheet its
            // SheetID names.
            Assert.Equal(1, Validate(rules, rows, out string[] report));
            Assert.Equal(new[]
            {
                "Sec_4_NonCo_op_Borr|PAN|AAAPA1111A-1||Combination of PAN,SrNo should be Unique,Pan:-AAAPA1111A-SrNo-1",
                "Sec_2_WriteOff|PAN|BBBPB2222B-7||Combination of PAN,AccountNo should be Unique,Pan:-BBBPB2222B-AccountNo-7",
            }, report);

            // A group rule whose rows are named by another column than the one it looks up.
            rules = R("ValType='11' FieldName='GroupName' CompareFieldName='PAN' FieldPID='2' DescdMaster='GROUP_MASTER' MasterField='GroupName' MasterFieldCompare='PAN' PrimaryField='BorrowerName' SheetID='15'");
            // The lookup still goes by PAN through CompareFieldName. PrimaryField only changes how
            // the message identifies the row.
            Assert.Equal(1, Validate(rules, "<Row PreLnkBaseId='2' PAN='AAAPA1111A' BorrowerName='Alpha Ltd' GroupName='Beta Group'/>", out report));
            Assert.Equal(new[] { "Sec_1_Exp_LargeBorr|GroupName|Beta Group|Alpha Group|GroupName Doesnot Match With The Corresponding PAN From Masters.,BorrowerName:Alpha Ltd" }, report);

            // A blank overseas-branch exposure counts as 0, as blanks do in the comparison.
            rules = R("ValType='17' FieldName='OfTEExposurethroughOverseasBranchesofIndianBanks' OtherFieldName='TotalExposure' FieldPID='2' PrimaryField='PAN' SheetID='15'");
            rows = "<Row PreLnkBaseId='2' PAN='AAAPA1111A' OfTEExposurethroughOverseasBranchesofIndianBanks='' TotalExposure='10' NPADueToForeignCountryRegulation='true'/>" +
                "<Row PreLnkBaseId='2' PAN='BBBPB2222B' OfTEExposurethroughOverseasBranchesofIndianBanks='' TotalExposure='10' NPADueToForeignCountryRegulation='false'/>";
            // Only the row whose NPADueToForeignCountryRegulation is true is reported, with its
            // blank shown as 0.
            Assert.Equal(1, Validate(rules, rows, out report));
            Assert.Equal(new[] { "Sec_1_Exp_LargeBorr|OfTEExposurethroughOverseasBranchesofIndianBanks|0||NPA due to foreign country regulations\u201D is true then \u201COf TE, Exposure through Overseas' Branches of Indian Banks\u201D cannot be 0.00 PAN:AAAPA1111A" }, report);

            // Rows that carry the SMA status under its upper-case name.
            rules = R("ValType='112' FieldName='DateOfResolution' FieldPID='2' CompareField='AssetClass' CompareValue='Standard' Mandatory='0' PrimaryField='PAN' SheetID='15'");
            rows = "<Row PreLnkBaseId='2' PAN='AAAPA1111A' AssetClass='Standard' DateOfResolution='2024-01-10' SPECIALMENTIONACCOUNTSSMA='SMA-1'/>" +
                "<Row PreLnkBaseId='2' PAN='BBBPB2222B' AssetClass='Standard' DateOfResolution='2024-01-10' SPECIALMENTIONACCOUNTSSMA='NA'/>";
            // Only the SMA-1 row is reported, so the upper-case column is read as the SMA status.
            Assert.Equal(1, Validate(rules, rows, out report));
            Assert.Equal(new[] { "Sec_1_Exp_LargeBorr|DateOfResolution|2024-01-10||DateOfResolution Should Be Blocked When AssetClass is Equal To 'Standard',PAN:AAAPA1111A" }, report);
        }
    }
}
