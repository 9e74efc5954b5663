/*
 * Checks rendering of XBRL return instances into HTML and Excel, the renaming of instance
 * contexts, and the ClsValidateData rules. Instances are built as strings. Context writes an
 * xbrli:context with optional explicit and typed dimension members, Fact writes one fact bound to
 * a context id, and WriteInstance wraps them in a single root element inside the repository.
 * Settings points RepositoryPath at a fresh folder, and rendering writes to Render/<id>/ beneath
 * it. The tests read that output back, flatten it with Squeeze where needed, and match exact row
 * markup.
 */
using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using WelmeTro;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Each test gets its own repository from Settings or TestSettings.NewFolder, so render output
    /// from one test never overwrites another's.
    /// </summary>
    public class RenderingTests
    {
        /// <summary>
        /// Used in every context id and as each context's instant, so all facts share one reporting
        /// date.
        /// </summary>
        private const string Date = "2024-03-31";
        /// <summary>
        /// Section row ids follow asof_&lt;date&gt;_&lt;section member&gt;_&lt;row id&gt;; S1 to S3
        /// are the first rows of Sections 1 to 3.
        /// </summary>
        private const string S1 = "asof_" + Date + "_LargeBorrowalAccountsMember_B1";
        private const string S2 = "asof_" + Date + "_ReportingOfTechnicallyOrPrudentiallyWrittenOffAccountsMember_B2";
        private const string S3 = "asof_" + Date + "_ReportingOfBalanceInCurrentAccountMember_B3";
        /// <summary>
        /// Capital facts are split across these two tier contexts, one per tier.
        /// </summary>
        private const string Tier1 = "asof_" + Date + "_TierIMember";
        private const string Tier2 = "asof_" + Date + "_TierIIMember";

        /// <summary>
        /// Each member is given as "Dimension=Value". An explicit member becomes a qualified member
        /// name, e.g. "BfcTierType=TierIMember" gives dimension 'c:BfcTierType' with content
        /// c:TierIMember. A typed member wraps its value in c:Value. Split('=')[1] keeps only the
        /// text up to any second '=', so values must not contain '='.
        /// </summary>
        private static string Context(string id, string[] explicitMembers, params string[] typedMembers)
        {
            string segment = string.Concat(explicitMembers.Select(m => $"<xbrldi:explicitMember dimension='c:{m.Split('=')[0]}'>c:{m.Split('=')[1]}</xbrldi:explicitMember>"))
                + string.Concat(typedMembers.Select(m => $"<xbrldi:typedMember dimension='c:{m.Split('=')[0]}'><c:Value>{m.Split('=')[1]}</c:Value></xbrldi:typedMember>"));
            // The segment is left out when there are no members, as in the general context.
            return $"<xbrli:context id='{id}'><xbrli:entity><xbrli:identifier scheme='http://example.org/bank'>B001</xbrli:identifier>"
                + (segment == "" ? "" : "<xbrli:segment>" + segment + "</xbrli:segment>")
                + $"</xbrli:entity><xbrli:period><xbrli:instant>{Date}</xbrli:instant></xbrli:period></xbrli:context>";
        }

        /// <summary>
        /// The value goes in unescaped, so any markup in it must already be escaped (the NRDCSR
        /// test passes "&amp;amp;").
        /// </summary>
        private static string Fact(string element, string context, string value) => $"<c:{element} contextRef='{context}'>{value}</c:{element}>";

        // Written without whitespace between elements, as generated instances are.
        private static string WriteInstance(string folder, string name, params string[] parts)
        {
            // Renderers are given a path of the form <name>_Instance.xml in the repository.
            string path = folder + name + "_Instance.xml";
            File.WriteAllText(path, "<xbrli:xbrl xmlns:xbrli='http://www.xbrl.org/2003/instance' xmlns:xbrldi='http://xbrl.org/2006/xbrldi' xmlns:c='http://example.org/return'>"
                + string.Concat(parts) + "</xbrli:xbrl>");
            return path;
        }

        /// <summary>
        /// Seven typed members in this order. Take(6) drops UniqueTransactionCodeAxis for Section 2
        /// rows, and Take(2) keeps only the account number and name for Section 3.
        /// </summary>
        private static string[] Borrower(string pan) => new[] { "CustomerPermanentAccountNumberAxis=" + pan, "CustomerNameAxis=Acme " + pan,
            "GroupBorrowerCode=G01", "GroupAxis=Acme Group", "IndustryCodeAxis=27", "IndustryNameAxis=Steel", "UniqueTransactionCodeAxis=U9" };

        /// <summary>
        /// A full CRILC instance: a general context whose id the caller chooses, the two tier
        /// contexts, one row per Sections 1 to 3 with its facts, and extra raw XML appended at the
        /// end for test-specific contexts and facts.
        /// </summary>
        private static string WriteCrilcInstance(string folder, string general, string extra = "")
        {
            string[] none = new string[0];
            return WriteInstance(folder, "CRILC",
                Context(general, none),
                Context(Tier1, new[] { "BfcTierType=TierIMember" }),
                Context(Tier2, new[] { "BfcTierType=TierIIMember" }),
                Context(S1, new[] { "ReportingSectionAxis=LargeBorrowalAccountsMember", "OperationsAxis=GlobalMember" }, Borrower("PANB1")),
                Context(S2, new[] { "ReportingSectionAxis=WrittenOffAccountsMember" }, Borrower("PANB2").Take(6).ToArray()),
                Context(S3, new[] { "ReportingSectionAxis=CurrentAccountMember" }, Borrower("PANB3").Take(2).ToArray()),
                Fact("ReturnName", general, "CRILC"), Fact("ReturnCode", general, "RLC"),
                Fact("NameOfReportingInstitution", general, "Example Bank"), Fact("BankCode", general, "B001"), Fact("ValidationStatus", general, "Valid"),
                Fact("NameOfSignatory", general, "R. Rao"), Fact("EMailIDOfAuthorisedReportingOfficial", general, "rao@example.org"),
                Fact("RegulatoryCapital", Tier1, "250000000"), Fact("CapitalInfusion", Tier1, "1000000"), Fact("RegulatoryCapital", Tier2, "50000000"),
                Fact("LegalEntityIdentifier", S1, "LEI1"), Fact("AggregateExposure", S1, "2500000"), Fact("AggregateExposureAsPercentageOfCapitalFunds", S1, "0.125"),
                Fact("WhetherClassifiedAsRFAOrFraud", S2, "No"), Fact("AmountWrittenOffOutstandingInTheBooksOfTheBank", S2, "700000"),
                Fact("TotalCreditSummationDuringTheReportingPeriod", S3, "300000"), Fact("BalanceInCurrentAccounts", S3, "120000"), Fact("OnlyCurrentAccount", S3, "Yes"), extra);
        }

        /// <summary>
        /// actualValues is stored as IsCRILCValueActual; the tests below show "true" giving scaled
        /// amounts and "false" giving amounts as written.
        /// </summary>
        private static string Settings(string actualValues)
        {
            string repository = TestSettings.NewFolder();
            TestSettings.Set("RepositoryPath", repository, "RenderPath", "Render\\", "BaseRenderer", "BaseRenderer\\", "IsCRILCValueActual", actualValues);
            return repository;
        }

        /// <summary>
        /// Removing line breaks and empty cells lets one expected string match a whole row. It also
        /// means expected rows simply leave out columns that have no value, e.g. the PANB2 row has
        /// no LEI cell.
        /// </summary>
        private static string Squeeze(string html) => html.Replace("\r", "").Replace("\n", "").Replace("<td></td>", "");

        [Fact]
        public void CrilcHtmlShowsGeneralInfoCapitalFundsAndSectionRows()
        {
            // "true": amounts in the new CRILC layout are shown divided by 100000.
            string repository = Settings("true");
            string s4 = "asof_" + Date + "_NonCooperativeBorrowersMember_N1";
            // B12, B22 and B32 end with the ids of B1, B2 and B3, whose rows must not take their values.
            string b12 = S1 + "2", b22 = S2 + "2", b32 = S3 + "2";
            // The extra part adds three things: a BORROWERINFORMATION_B4 context that only the
            // older renderer shows, a non-cooperative borrower N1 with director facts, and second
            // rows for Sections 1 to 3.
            string instance = WriteCrilcInstance(repository, "asof_" + Date + "_General", Context("asof_BORROWERINFORMATION_B4", new string[0], "BorrowerIt=B4", "CustomerPermanentAccountNumberAxis=PANB4", "CustomerNameAxis=Acme PANB4")
                + Context(s4, new[] { "ReportingSectionAxis=NonCooperativeBorrowersMember" }, "CustomerPermanentAccountNumberAxis=PANN1", "CustomerNameAxis=Acme PANN1", "NameOfDirectorAxis=D. Director")
                + Fact("AggregateExposure", s4, "400000") + Fact("AggregateAmountOutstanding", s4, "300000") + Fact("ReasonsForCategorisingAsNonCooperativeBorrower", s4, "Wilful non-disclosure")
                + Fact("DirectorIdentificationNumber", s4, "01234567") + Fact("StatusOfDirectorMaster", s4, "Active")
                + Context(b12, new[] { "ReportingSectionAxis=LargeBorrowalAccountsMember", "OperationsAxis=GlobalMember" }, Borrower("PANB12"))
                + Context(b22, new[] { "ReportingSectionAxis=WrittenOffAccountsMember" }, Borrower("PANB22").Take(6).ToArray())
                + Context(b32, new[] { "ReportingSectionAxis=CurrentAccountMember" }, Borrower("PANB32").Take(2).ToArray())
                + Fact("LegalEntityIdentifier", b12, "LEI12") + Fact("AggregateExposure", b12, "9000000") + Fact("AggregateExposureAsPercentageOfCapitalFunds", b12, "0.5")
                + Fact("WhetherClassifiedAsRFAOrFraud", b22, "Yes") + Fact("AmountWrittenOffOutstandingInTheBooksOfTheBank", b22, "800000")
                + Fact("TotalCreditSummationDuringTheReportingPeriod", b32, "500000") + Fact("BalanceInCurrentAccounts", b32, "200000") + Fact("OnlyCurrentAccount", b32, "No"));

            // Returns the file name it wrote under Render/5/.
            Assert.Equal("CRILC_Render.html", new ClsCustomRendering().CRILCRendering(5, instance));

            string html = Squeeze(File.ReadAllText(repository + "Render/5/CRILC_Render.html"));
            Assert.Contains("<tr><th>Name of the Reporting Institution</th><td>Example Bank</td></tr><tr><th>Bank Code</th><td>B001</td></tr>", html);
            // Scaling worked through: 250000000 / 100000 = 2500, 1000000 gives 10, and 50000000
            // gives 500.
            Assert.Contains("<tr><th>Regulatory Tier-I Capital of previous March</th><td>2500</td></tr><tr><th>Tier-I Capital Infusion during the period (April to date)</th><td>10</td></tr><tr><th>Regulatory Tier-II Capital of previous March</th><td>500</td></tr>", html);
            // 2500000 becomes 25, and the share 0.125 is shown as the percentage 12.5.
            Assert.Contains("<tr><td>1</td><td>PANB1</td><td>Acme PANB1</td><td>LEI1</td><td>G01</td><td>Acme Group</td><td>27</td><td>Steel</td><td>25</td><td>12.5</td></tr>", html);
            Assert.Contains("<tr><td>1</td><td>PANB2</td><td>Acme PANB2</td><td>G01</td><td>Acme Group</td><td>27</td><td>Steel</td><td>No</td><td>7</td></tr>", html);
            // 300000 becomes 3 and 120000 becomes 1.2.
            Assert.Contains("<tr><td>1</td><td>PANB3</td><td>Acme PANB3</td><td>3</td><td>1.2</td><td>Yes</td></tr>", html);
            // Second rows are numbered 2 and carry only their own context's values: 9000000
            // becomes 90 and 0.5 becomes 50.
            Assert.Contains("<tr><td>2</td><td>PANB12</td><td>Acme PANB12</td><td>LEI12</td><td>G01</td><td>Acme Group</td><td>27</td><td>Steel</td><td>90</td><td>50</td></tr>", html);
            Assert.Contains("<tr><td>2</td><td>PANB22</td><td>Acme PANB22</td><td>G01</td><td>Acme Group</td><td>27</td><td>Steel</td><td>Yes</td><td>8</td></tr>", html);
            Assert.Contains("<tr><td>2</td><td>PANB32</td><td>Acme PANB32</td><td>5</td><td>2</td><td>No</td></tr>", html);
            // 400000 becomes 4 and 300000 becomes 3; the director columns come from N1's typed
            // member and facts.
            Assert.Contains("<tr><td>1</td><td>PANN1</td><td>Acme PANN1</td><td>4</td><td>3</td><td>Wilful non-disclosure</td><td>D. Director</td><td>01234567</td><td>Active</td></tr>", html);
            Assert.Contains("<tr><th>Name</th><td>R. Rao</td></tr>", html);

            // Passing a RenderingType returns an array of names, and the HTML must match the
            // default call exactly.
            Assert.Equal(new[] { "CRILC_Render.html" }, new ClsCustomRendering().CRILCRendering(5, instance, RenderingType.HtmlRendering));
            Assert.Equal(html, Squeeze(File.ReadAllText(repository + "Render/5/CRILC_Render.html")));
            // A missing instance file gives an empty name instead of an exception.
            Assert.Equal("", new ClsCustomRendering().CRILCRendering(5, repository + "Missing_Instance.xml"));

            // The older renderer writes to Render/6/ with its own labels, e.g. "Name Of Reporting
            // Institution", and adds a validation status row.
            Assert.Equal("CRILC_Render.html", new ClsCustomRendering().CRILCHtmlRendering(6, instance));
            string older = File.ReadAllText(repository + "Render/6/CRILC_Render.html");
            Assert.Contains("<tr><th>Name Of Reporting Institution</th><td>Example Bank</td></tr><tr><th>Bank Code</th><td>B001</td></tr><tr><th>Validation Status</th><td>Valid</td></tr>", older);
            // The older layout scales amounts under the same setting: 50000000 becomes 500.
            Assert.Contains("<tr><th>Regulatory Tier-II Capital of previous March</th><td>500</td></tr>", older);
            Assert.Contains("<tr><th>Email Id Of Signatory</th><td>rao@example.org</td></tr>", older);
            // Only this check is squeezed; the B4 borrower row follows directly after the
            // outstanding-total heading.
            Assert.Contains("<th>Total Non Funded - Outstanding</th></tr><tr><td>1</td><td>PANB4</td><td>Acme PANB4</td></tr>", Squeeze(older));
        }

        [Fact]
        public void OlderCrilcHtmlFillsEachRowFromItsOwnContext()
        {
            // "false": amounts appear as written, e.g. 250000000 below.
            string repository = Settings("false");
            // Ids in the older naming form asof_<SECTION>_<row>. The fromto_ id carries two dates
            // before the section name.
            string plain = "asof_" + Date, b5 = "asof_BORROWERINFORMATION_B5", g1 = "asof_GROUPINFORMATION_G1", g2 = "asof_GROUPINFORMATION_G2";
            string c1 = "asof_CURRENTACCOUNTINFORMATION_C1", n2 = "fromto_" + Date + "_2024-03-01_NONCOOPERATIVEBORROWERREPORTINGDETAILS_N2";
            string instance = WriteInstance(repository, "CRILC",
                Context(plain, new string[0]), Context(Tier1, new[] { "BfcTierType=TierIMember" }),
                Context(b5, new string[0], "BorrowerIt=B5", "CustomerPermanentAccountNumberAxis=PANB5", "CustomerNameAxis=Acme PANB5"),
                Context(g1, new string[0], "GroupIt=G1", "GroupBorrowerCode=G01", "GroupAxis=Group One"),
                Context(g2, new string[0], "GroupIt=G2", "GroupBorrowerCode=G02"),
                Context(c1, new string[0], "CustomerPermanentAccountNumberAxis=PANC1", "CustomerNameAxis=Acme PANC1"),
                Context("asof_CURRENTACCOUNTINFORMATION_C2", new string[0], "CustomerPermanentAccountNumberAxis=PANC2", "CustomerNameAxis=Acme PANC2"),
                Context(n2, new string[0], "CustomerPermanentAccountNumberAxis=PANN2", "CustomerNameAxis=Acme PANN2", "NameOfDirectorAxis=D. Two"),
                Fact("ReturnName", plain, "CRILC"), Fact("RegulatoryCapital", Tier1, "250000000"),
                Fact("LegalEntityIdentifier", b5, "LEI5"), Fact("AggregateExposure", b5, "700000"), Fact("AmountWrittenOffOutstandingInTheBooksOfTheBank", g1, "500000"),
                Fact("BalanceInCurrentAccounts", g2, "900000"), Fact("TotalCreditSummationDuringTheReportingPeriod", c1, "300000"),
                Fact("ReasonsForCategorisingAsNonCooperativeBorrower", n2, "Wilful non-disclosure"));

            Assert.Equal("CRILC_Render.html", new ClsCustomRendering().CRILCHtmlRendering(4, instance));

            string html = Squeeze(File.ReadAllText(repository + "Render/4/CRILC_Render.html"));
            // Cuts the HTML from one heading up to the next. If a heading is missing, IndexOf
            // gives -1 and Substring throws.
            Func<string, string, string> section = (from, to) => html.Substring(html.IndexOf(from), html.IndexOf(to) - html.IndexOf(from));
            string sec1 = section("Section 1 -", "Section 2 -"), sec2 = section("Section 2 -", "Section 3 -"), sec3 = section("Section 3 -", "Section 4:"), sec4 = section("Section 4:", "Sign Info");
            Assert.Contains("<tr><th>Return Name</th><td>CRILC</td></tr>", html);
            Assert.Contains("<tr><th>Regulatory Tier-I Capital of previous March</th><td>250000000</td></tr>", html);
            Assert.Contains("<tr><td>1</td><td>PANB5</td><td>Acme PANB5</td><td>LEI5</td><td>700000</td></tr>", sec1);
            // Each group row shows only its own context's facts: G01 has its name and written-off
            // amount, while G02 has no name, so its empty cell is squeezed away and only its
            // balance shows.
            Assert.Contains("<tr><td>Total</td><td>G01</td><td>Group One</td><td>500000</td></tr><tr><td>Total</td><td>G02</td><td>900000</td></tr>", sec1);
            // In Section 2 the G02 row has no value, because its context carries no fact for that
            // column.
            Assert.Contains("<tr><td>Total</td><td>G01</td><td>Group One</td><td>500000</td></tr><tr><td>Total</td><td>G02</td></tr>", sec2);
            // Rows here are separated by <br>. C2 has no facts, so only its account number and
            // name appear; the trailing totals rows come from the group contexts.
            Assert.Contains("<br><tr><td>1</td><td>PANC1</td><td>Acme PANC1</td><td>300000</td></tr><br><tr><td>2</td><td>PANC2</td><td>Acme PANC2</td></tr><br><tr><td>Total</td></tr><br><tr><td>Total</td><td>900000</td></tr></table>", sec3);
            // The fromto_ context id still lands in Section 4.
            Assert.Contains("<tr><td>1</td><td>PANN2</td><td>Acme PANN2</td><td>Wilful non-disclosure</td><td>D. Two</td></tr>", sec4);
        }

        [Fact]
        public void CrilcBothFillsACopyOfTheTemplateAndWritesTheHtml()
        {
            string repository = Settings("false");
            // The totals of Sections 1 and 3 sit in non-typed asof_ contexts after the two tier
            // contexts; the fromto_ borrower has no asof_ twin.
            string total1 = "asof_" + Date + "_LargeBorrowalAccountsMember", total3 = "asof_" + Date + "_ReportingOfBalanceInCurrentAccountMember";
            string fromto = "fromto_" + Date + "_2024-03-01_NonCooperativeBorrowersMember_N1";
            string instance = WriteCrilcInstance(repository, "ctxt", Context(total1, new[] { "ReportingSectionAxis=LargeBorrowalAccountsMember", "OperationsAxis=GlobalMember" })
                + Context(total3, new[] { "ReportingSectionAxis=CurrentAccountMember" })
                + Context(fromto, new[] { "ReportingSectionAxis=NonCooperativeBorrowersMember" }, "CustomerPermanentAccountNumberAxis=PANN1", "CustomerNameAxis=Acme PANN1", "NameOfDirectorAxis=D. Director")
                + Fact("AggregateExposure", total1, "2500000") + Fact("TotalCreditSummationDuringTheReportingPeriod", total3, "300000") + Fact("BalanceInCurrentAccounts", total3, "120000")
                + Fact("AggregateExposure", fromto, "400000") + Fact("ReasonsForCategorisingAsNonCooperativeBorrower", fromto, "Wilful non-disclosure"));
            // The template is copied from the test output directory into BaseRenderer/9/, where
            // the renderer looks for it.
            string template = repository + "BaseRenderer/9/RenderingTemp.xlsx";
            Directory.CreateDirectory(Path.GetDirectoryName(template));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RenderingTemp.xlsx"), template);

            // Both returns the workbook name first, then the HTML name.
            Assert.Equal(new[] { "CRILC_Render.xlsx", "CRILC_Render.html" }, new ClsCustomRendering().CRILCRendering(9, instance, RenderingType.Both));

            using (var book = new XLWorkbook(repository + "Render/9/CRILC_Render.xlsx"))
            {
                // GetString returns the cell's text, or an empty string for a blank cell.
                Func<string, string, string> cell = (sheet, address) => book.Worksheet(sheet).Cell(address).GetString();
                Assert.Equal(new[] { "CRILC", "RLC", "Example Bank", "B001" }, new[] { "B4", "B5", "B6", "B7" }.Select(a => cell("General Information", a)));
                Assert.Equal("R. Rao", cell("Authorised Signatory", "B4"));
                Assert.Equal("rao@example.org", cell("Authorised Signatory", "B7"));
                // Row 20 of the Section 1 sheet holds the first borrower; columns BK and BN take
                // exposure and percentage unscaled under "false".
                Assert.Equal(new[] { "1", "PANB1", "Acme PANB1", "LEI1", "G01", "2500000", "12.5" }, new[] { "A20", "B20", "C20", "D20", "F20", "BK20", "BN20" }.Select(a => cell("Sec-1 Exp_LargeBorr", a)));
                Assert.Equal(new[] { "2", "PANB2", "No", "700000" }, new[] { "A13", "B13", "J13", "L13" }.Select(a => cell("Sec-2 WriteOff", a)));
                Assert.Equal(new[] { "PANB3", "300000", "120000", "Yes" }, new[] { "B31", "D31", "F31", "H31" }.Select(a => cell("Sec-3_CurrAcc", a)));
                Assert.Equal(new[] { "PANB1", "Acme PANB1", "2500000" }, new[] { "A7", "B7", "C7" }.Select(a => cell("Sec-4 NonCo-op Borr", a)));
                // Row 19 holds the Section 1 totals taken from total1.
                Assert.Equal(new[] { "2500000", "120000" }, new[] { "BK19", "BS19" }.Select(a => cell("Sec-1 Exp_LargeBorr", a)));
                // Row 27 of the Section 3 sheet holds the totals taken from total3.
                Assert.Equal(new[] { "300000", "120000" }, new[] { "D27", "F27" }.Select(a => cell("Sec-3_CurrAcc", a)));
                // The fromto_ borrower fills row 10 of the Section 4 sheet.
                Assert.Equal(new[] { "PANN1", "Acme PANN1", "400000", "Wilful non-disclosure", "D. Director" }, new[] { "A10", "B10", "C10", "E10", "F10" }.Select(a => cell("Sec-4 NonCo-op Borr", a)));
            }
            // The template stays blank, so the renderer filled a copy and not the file in
            // BaseRenderer.
            using (var original = new XLWorkbook(template))
            {
                Assert.Equal("", original.Worksheet("General Information").Cell("B4").GetString());
            }
            // The HTML is written alongside the workbook.
            Assert.Contains("<td>PANB2</td>", File.ReadAllText(repository + "Render/9/CRILC_Render.html"));
        }

        [Fact]
        public void NrdcsrRendersGeneralInfoDepositRowsAndSignatory()
        {
            string repository = Settings("false");
            // Rows are told apart only by the _R1 and _R2 suffixes on the context id.
            string plain = "asof_" + Date, r1 = plain + "_R1", r2 = plain + "_R2";
            // The instance has facts but no context elements, so this renderer works from the
            // contextRef strings alone.
            string instance = WriteInstance(repository, "NRDCSR",
                Fact("ReturnName", plain, "NRDCSR"), Fact("NameOfReportingInstitution", plain, "A &amp; B Bank"), Fact("PlaceOfSignature", plain, "Mumbai"),
                Fact("NonResidentDepositCodeScheme", r1, "NRE01"), Fact("AccountType", r1, "SB"), Fact("OriginalMaturity", r1, "12"),
                Fact("RemainingMaturity", r1, "6"), Fact("CountrySWIFTCode", r1, "AE"), Fact("AccountCurrencySWIFTCode", r1, "AED"),
                Fact("RecordTypeCode", r1, "OB"), Fact("RecordAmount", r1, "1500"),
                Fact("NonResidentDepositCodeScheme", r2, "FCNR02"), Fact("RecordAmount", r2, "900"));

            Assert.Equal("NRDCSR_Render.html", new ClsCustomRendering().NRDCSRRendering(3, instance));

            string html = File.ReadAllText(repository + "Render/3/NRDCSR_Render.html");
            // The already-escaped "&amp;" passes through unchanged.
            Assert.Contains("<tr><th>Return Name</th><td>NRDCSR</td></tr><tr><th>Name Of Reporting Institution</th><td>A &amp; B Bank</td></tr></Table>", html);
            // R2 has only a scheme and an amount; Squeeze is not applied, so this also checks that
            // R2 produces no empty cells.
            Assert.Contains("<tr><td>1</td><td>NRE01</td><td>SB</td><td>12</td><td>6</td><td>AE</td><td>AED</td><td>OB</td><td>1500</td></tr><tr><td>2</td><td>FCNR02</td><td>900</td></tr></table>", html);
            Assert.Contains("<tr><th>Place Of Signature</th><td>Mumbai</td></tr></Table>", html);
        }

        [Fact]
        public void ChangeContextNameRenamesContextsAndTheirReferences()
        {
            string folder = TestSettings.NewFolder();
            // Ids are quoted with both double and single quotes, and the facts refer to them in
            // the same mixed styles.
            File.WriteAllText(folder + "in.xml", "<xbrli:xbrl xmlns:xbrli='http://www.xbrl.org/2003/instance' xmlns:c='http://example.org/return'>"
                + "<xbrli:context id=\"asof_2024-03-31\"/><xbrli:context id='fromto_2024-03-31_2024-03-01'/>"
                + "<c:A contextRef=\"asof_2024-03-31\">1</c:A><c:B contextRef='fromto_2024-03-31_2024-03-01'>2</c:B></xbrli:xbrl>");
            // An earlier output is present so the test can show it gets replaced.
            File.WriteAllText(folder + "out.xml", "an earlier output");

            bool isSuccess;
            new ClsInstanceContextNameChange().ChangeContextName(folder, "in.xml", "out.xml", out isSuccess);

            Assert.True(isSuccess);
            // Contexts are renamed Ctx_1, Ctx_2 in document order, references follow their
            // contexts, and every attribute comes out in single quotes.
            Assert.Equal("<xbrli:xbrl xmlns:xbrli='http://www.xbrl.org/2003/instance' xmlns:c='http://example.org/return'>"
                + "<xbrli:context id='Ctx_1'/><xbrli:context id='Ctx_2'/><c:A contextRef='Ctx_1'>1</c:A><c:B contextRef='Ctx_2'>2</c:B></xbrli:xbrl>",
                File.ReadAllText(folder + "out.xml"));
            // The input file is left unchanged.
            Assert.Contains("id=\"asof_2024-03-31\"", File.ReadAllText(folder + "in.xml"));
        }

        /// <summary>
        /// Each case gives a rule type, a length argument, one value the rule accepts and one it
        /// rejects.
        /// </summary>
        [Theory]
        [InlineData(1, 0, "A1", "0")]
        [InlineData(2, 0, "Ab12", "Ab 12")]
        [InlineData(3, 0, "Abc", "Ab1")]
        [InlineData(4, 5, "12345", "123456")]
        [InlineData(5, 0, "a.b@ex-ample.org", "a@b.museum")]
        [InlineData(6, 3, "abc", "ab")]
        [InlineData(7, 0, "123", "12a")]
        [InlineData(8, 0, "Ab c", "Ab1")]
        [InlineData(9, 0, "Abcdef1$", "Abcdefg1")]
        [InlineData(10, 0, "r.rao_1 x-y", "<script>")]
        [InlineData(11, 0, "Ab 1", "Ab-1")]
        [InlineData(12, 0, "12.5", "12,5")]
        [InlineData(13, 0, "x", null)]
        [InlineData(14, 0, "a@b.org", "user name")]
        [InlineData(15, 0, "31-03-2024 10.00", "a|b")]
        [InlineData(15, 0, "r_rao 31.03.2024", "a<b>")]
        [InlineData(-10, 0, "ab|cd|0123456789", "ab|cd|12345")]
        public void ValidateAcceptsAndRejectsByRuleType(int type, int length, string valid, string invalid)
        {
            // A negative type runs the rule with IsDelimiterUserName set.
            TestSettings.Set("IsDelimiterUserName", type < 0 ? "true" : "false");
            var validator = new ClsValidateData();

            // Math.Abs turns -10 into rule 10 while the delimiter setting stays true.
            Assert.True(validator.fn_Validate(valid, Math.Abs(type), length));
            Assert.False(validator.fn_Validate(invalid, Math.Abs(type), length));
            // The default branch, checked once: an unknown type accepts any value.
            if (type == 1) Assert.True(validator.fn_Validate("anything", 99, 0));
        }
    }
}
