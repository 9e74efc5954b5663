/*
 * Tests ClsAutoPopulate by writing a staging file, mapping configs and masters into a fresh
 * repository folder, pointing the settings at it and reading back one attribute per staging row.
 * Setup has to run first in each test, since it sets the static Repo that Column and the file
 * paths read. The same staging rows serve every name column, so each test's expected array lines
 * up with the five rows in document order.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CommonClass;
using Xunit;

namespace Program.Tests
{
    // J10: ClsAutoPopulate fills staging rows from the masters and rewrites the staging file.
    public class AutoPopulateTests
    {
        /// <summary>
        /// Five rows, each for a case: a match by key, a second match, a key in no master (row
        /// three keeps its values), an existing value that a match replaces (row four's 'Old'), and
        /// a PreLnkBaseId of 4 that form 2039 does not map (row five stays empty).
        /// </summary>
        internal const string Staging = "<Document>" +
            "<Row PreLnkBaseId='2' PAN='CCCPC3333C' BorrowerName='' BorrowerGroupCode='G1' GroupName='' IndustryCode='IND02' IndustryName=''/>" +
            "<Row PreLnkBaseId='2' PAN='AAAPA1111A' BorrowerName='' BorrowerGroupCode='G2' GroupName='' IndustryCode='IND01' IndustryName=''/>" +
            "<Row PreLnkBaseId='2' PAN='ZZZPZ9999Z' BorrowerName='Kept' BorrowerGroupCode='G9' GroupName='Kept' IndustryCode='IND09' IndustryName='Kept'/>" +
            "<Row PreLnkBaseId='2' PAN='AAAPA1111A' BorrowerName='Old' BorrowerGroupCode='G1' GroupName='Old' IndustryCode='IND01' IndustryName='Old'/>" +
            "<Row PreLnkBaseId='4' PAN='BBBPB2222B' BorrowerName='' GroupCode='G2' GroupName='' IndustryCode='IND01' IndustryName=''/></Document>";
        /// <summary>
        /// Each mapping row ties a form and a target Field to a PreLnkBaseId (PLID) and the staging
        /// attribute (MField) holding the master key; form 1009 maps PLID 4 through GroupCode,
        /// which only row five carries.
        /// </summary>
        internal const string Config = "<Rows><Row FormId='2039' Field='BorrowerName' PLID='2' MField='PAN'/>" +
            "<Row FormId='2039' Field='GroupName' PLID='2' MField='BorrowerGroupCode'/><Row FormId='1009' Field='GroupName' PLID='4' MField='GroupCode'/>" +
            "<Row FormId='2039' Field='IndustryName' PLID='2' MField='IndustryCode'/></Rows>";

        /// <summary>
        /// Shared by Setup and Column, so tests in this class depend on Setup having run in the
        /// same test.
        /// </summary>
        internal static string Repo;

        // The caller's files: staging, the mapping config (passed in for borrowers, fixed names for groups and
        // industries) and an XML master holding all three lists.
        internal static ClsAutoPopulate Setup(string dataSource, string repo = null)
        {
            // A repository passed in, as the database test does, is reused so its provider file
            // stays beside the staging files.
            Repo = repo ?? TestSettings.NewFolder();
            Directory.CreateDirectory(Repo + "Xml");
            File.WriteAllText(Repo + "Staging.xml", Staging);
            File.WriteAllText(Repo + "Config.xml", Config);
            // The group and industry configs are copies of the same mapping, under the fixed names
            // that the group and industry calls take no argument for.
            File.WriteAllText(Repo + "Xml/AutoPopulateGrupName.xml", Config);
            File.WriteAllText(Repo + "Xml/AutoPopulateIndustryConfig.xml", Config);
            File.WriteAllText(Repo + "Masters.xml", "<Masters>" +
                "<PanMaster><Row PanNo='CCCPC3333C' Name='Gamma Ltd'/><Row PanNo='AAAPA1111A' Name='Alpha Ltd'/><Row PanNo='BBBPB2222B' Name='Beta Ltd'/></PanMaster>" +
                "<GroupMaster><Row Code='G2' Name='Beta Group'/><Row Code='G1' Name='Alpha Group'/></GroupMaster>" +
                "<IndustryNameMaster><Row IndustryCode='IND02' Name='Steel'/><Row IndustryCode='IND01' Name='Textiles'/></IndustryNameMaster></Masters>");
            // Runs after any TestDatabase.Use call, so RepositoryPath and DataSource here win over
            // what Use set.
            TestSettings.Set("RepositoryPath", Repo, "XmlDataBasePath", "Xml/", "DataSource", dataSource);
            return new ClsAutoPopulate();
        }

        /// <summary>
        /// A row without the attribute gives null through the string cast on a missing XAttribute.
        /// </summary>
        internal static string[] Column(string field) =>
            XDocument.Load(Repo + "Staging.xml").Root.Elements().Select(r => (string)r.Attribute(field)).ToArray();

        [Fact]
        public void BorrowerNamesComeFromThePanMaster()
        {
            Setup("Excel").fn_autoPopulateBorrowerName(Repo + "Masters.xml", Repo + "Staging.xml", Repo + "Config.xml", "2039", "PanMaster");

            // Row four shows a found name overwrites 'Old'; row three keeps 'Kept' because
            // ZZZPZ9999Z is in no master.
            Assert.Equal(new[] { "Gamma Ltd", "Alpha Ltd", "Kept", "Alpha Ltd", "" }, Column("BorrowerName"));
        }

        [Fact]
        public void GroupNamesComeFromTheGroupMasterForCrilcAndRlcReturns()
        {
            ClsAutoPopulate populate = Setup("Excel");
            populate.fn_autoPopulateGroupName(Repo + "Masters.xml", Repo + "Staging.xml", "2039", "GroupMaster");
            Assert.Equal(new[] { "Alpha Group", "Beta Group", "Kept", "Alpha Group", "" }, Column("GroupName"));

            // A second run for form 1009 fills row five through GroupCode (G2 gives Beta Group),
            // the row form 2039 left empty.
            populate.fn_autoPopulateGroupName(Repo + "Masters.xml", Repo + "Staging.xml", "1009", "GroupMaster");
            Assert.Equal("Beta Group", Column("GroupName")[4]);
        }

        [Fact]
        public void IndustryNamesComeFromTheIndustryMaster()
        {
            Setup("Excel").fn_autoPopulateIndustryName(Repo + "Masters.xml", Repo + "Staging.xml", "2039", "IndustryNameMaster");

            Assert.Equal(new[] { "Steel", "Textiles", "Kept", "Textiles", "" }, Column("IndustryName"));
        }

        [Fact]
        public void NamesComeFromDatabaseMastersWhenDataSourceIsDB()
        {
            // The tables hold the same code and name pairs as Masters.xml, so the XML tests'
            // expected arrays hold unchanged.
            StagingTests.MasterTable("PanMaster", "PAN_NO varchar(10), NAME varchar(40)", "CCCPC3333C|Gamma Ltd", "AAAPA1111A|Alpha Ltd", "BBBPB2222B|Beta Ltd");
            StagingTests.MasterTable("GroupNameMaster", "CODE varchar(10), NAME varchar(40)", "G2|Beta Group", "G1|Alpha Group");
            StagingTests.MasterTable("IndustryNameMaster", "INDUSTRY_CODE varchar(10), NAME varchar(40)", "IND02|Steel", "IND01|Textiles");
            // Use writes the provider file into the folder that Setup then reuses, so both sets of
            // files share one repository.
            ClsAutoPopulate populate = Setup("DB", TestDatabase.Use("Oracle"));

            // The masters file argument is empty because DataSource DB reads the tables; the group
            // table name here differs from the XML GroupMaster element.
            populate.fn_autoPopulateBorrowerName("", Repo + "Staging.xml", Repo + "Config.xml", "2039", "PanMaster");
            populate.fn_autoPopulateGroupName("", Repo + "Staging.xml", "2039", "GroupNameMaster");
            populate.fn_autoPopulateIndustryName("", Repo + "Staging.xml", "2039", "IndustryNameMaster");

            Assert.Equal(new[] { "Gamma Ltd", "Alpha Ltd", "Kept", "Alpha Ltd", "" }, Column("BorrowerName"));
            Assert.Equal(new[] { "Alpha Group", "Beta Group", "Kept", "Alpha Group", "" }, Column("GroupName"));
            Assert.Equal(new[] { "Steel", "Textiles", "Kept", "Textiles", "" }, Column("IndustryName"));
        }

        [Fact]
        public void CommodityUnitsComeFromTheCommodityMaster()
        {
            ClsAutoPopulate populate = Setup("");
            Directory.CreateDirectory(Repo + "Xml/2039");
            // Only PreLnkBaseId 3 rows are expected to change: Wheat has empty unit attributes to
            // fill, Gold has no master entry and Rice is under PreLnkBaseId 2.
            File.WriteAllText(Repo + "Xml/2039/Staging.xml", "<Document><Row PreLnkBaseId='3' COMMODITY='Wheat' X010_MEASUREMENT_UNIT='' MU=''/>" +
                "<Row PreLnkBaseId='3' COMMODITY='Gold'/><Row PreLnkBaseId='2' COMMODITY='Rice'/></Document>");
            // Wheat appears twice; the assertion expects the first entry, Quintal with Q1, to be
            // used.
            File.WriteAllText(Repo + "Xml/CommodityMaster.xml", "<Commodities><data value='Wheat' unit='Quintal' unit_Id='Q1'/>" +
                "<data value='Wheat' unit='Tonne' unit_Id='T1'/><data value='Rice' unit='Kg' unit_Id='K1'/></Commodities>");

            populate.fn_autoPopulateCommodityDetails("2039");

            // Compares whole elements, so the Gold and Rice rows must gain no attributes at all.
            Assert.Equal(new[] { "<Row PreLnkBaseId=\"3\" COMMODITY=\"Wheat\" X010_MEASUREMENT_UNIT=\"Quintal\" MU=\"Q1\" />",
                "<Row PreLnkBaseId=\"3\" COMMODITY=\"Gold\" />", "<Row PreLnkBaseId=\"2\" COMMODITY=\"Rice\" />" },
                XDocument.Load(Repo + "Xml/2039/Staging.xml").Root.Elements().Select(e => e.ToString()));
        }
    }
}
