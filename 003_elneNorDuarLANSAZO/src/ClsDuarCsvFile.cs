/*
 * Exports two comma-separated files from XML data stores: an account file listing every active
 * user with its role name and last login day, and a group file listing audit entries from the last
 * 24 hours with the role name of the acting user. Both files are overwritten in the configured CSV
 * folder and then copied into a backup folder for the current day. Role names are found by
 * matching user rows to role rows on RoleId. The public properties are scratch state that each row
 * overwrites before its line is written, so after a run they hold only the last row's values.
 */
using Serilog;
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace elneNorDuar_LANSAZO
{
    public class ClsDuarCsvFile
    {
        private readonly ILogger logger = Log.ForContext<ClsDuarCsvFile>();
        /// <summary>
        /// Folder that receives both CSV files; GenerateCsvFiles creates it if it is missing.
        /// </summary>
        private string csvFolder = ConfigurationManager.AppSettings["CsvFolderPath"];
        private string CsvBackupFolderName = ConfigurationManager.AppSettings["CsvBackupFolderName"];
        private string accountFileName = ConfigurationManager.AppSettings["AccountFileName"];
        private string groupFileName = ConfigurationManager.AppSettings["GroupFileName"];

        /// <summary>
        /// These paths are joined by plain concatenation, so RepositoryPath and XmlDataBasePath
        /// need their own trailing separators.
        /// </summary>
        private readonly string userXmlFileWithPath = ConfigurationManager.AppSettings["RepositoryPath"] +
        ConfigurationManager.AppSettings["XmlDataBasePath"] + "XML_User.xml";
        private readonly string roleXmlFileWithPath = ConfigurationManager.AppSettings["RepositoryPath"] +
        ConfigurationManager.AppSettings["XmlDataBasePath"] + "XML_Role.xml";
        private readonly string auditXmlFileWithPath = ConfigurationManager.AppSettings["RepositoryPath"] +
        ConfigurationManager.AppSettings["XmlDataBasePath"] + "XML_Audit.xml";

        /// <summary>
        /// Written as the first column of every row in both files.
        /// </summary>
        public string PropPubStrAPType = ConfigurationManager.AppSettings["APType"];
        public string PropPubStrUserId { get; set; }
        public string PropPubStrRGroup { get; set; }
        public string PropPubStrLastLoginDt { get; set; }
        public string PropPubStrFun1Id { get; set; }
        public string PropPubStrFun1Name { get; set; }
        public string PropPubStrFun2Id { get; set; }
        public string PropPubStrFun2Name { get; set; }



        /// <summary>
        /// Runs the whole export. Any failure outside the two copy steps is caught by the outer
        /// handler and logged, and everything after the failing step is skipped, so an error while
        /// writing the account file leaves the group file unwritten.
        /// </summary>
        public void GenerateCsvFiles()
        {
            try
            {
                // Both documents are loaded once and reused for every lookup below; the audit
                // document is loaded only after the account file is finished.
                var userDoc = CommonClass.ClsParallelFileOperations.GetXDocument(userXmlFileWithPath);
                var roleDoc = CommonClass.ClsParallelFileOperations.GetXDocument(roleXmlFileWithPath);

                if (!Directory.Exists(csvFolder))
                {
                    Directory.CreateDirectory(csvFolder);
                }
                // Create folder with current date if it doesn't exist
                var currentDateFolderPath = Path.Combine(csvFolder + CsvBackupFolderName + "_" + DateTime.Now.ToString("yyyyMMdd"));
                // The path above is built by plain concatenation, so csvFolder needs a trailing
                // separator for the dated folder to sit inside it; all runs on the same day share
                // one folder.
                if (!Directory.Exists(currentDateFolderPath))
                {
                    Directory.CreateDirectory(currentDateFolderPath);
                }
                var acctCsvFilePath = Path.Combine(csvFolder, accountFileName + ".csv");

                // Computed once here and used as the lower bound of the audit window; the upper
                // bound reads the clock again for each audit row.
                DateTime twentyFourHoursAgo = DateTime.Now.AddHours(-24);
                // With append set to false any previous file is replaced; Encoding.UTF8 makes the
                // writer emit a byte order mark. No header row is written.
                using (var sw = new StreamWriter(acctCsvFilePath, false, Encoding.UTF8))
                {
                    // Write data rows for active users
                    foreach (var userRow in userDoc.Descendants("Row")
                        .Where(e => e.Attribute("Status")?.Value == "true"))
                    {
                        // A row without a LoginId still produces a line, with empty id columns.
                        PropPubStrUserId = userRow.Attribute("LoginId")?.Value ?? "";
                        string lastLoginDtString = userRow.Attribute("LastLoginDT")?.Value ?? "";
                        string formattedLastLoginDt = "";

                        // The stored value must match the 12-hour pattern with AM/PM exactly in
                        // the invariant culture; any other shape leaves the date column empty
                        // instead of failing the row.
                        if (DateTime.TryParseExact(lastLoginDtString, "dd-MMM-yyyy hh:mm:ss tt", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lastLoginDt))
                        {
                            formattedLastLoginDt = lastLoginDt.ToString("yyyyMMdd");
                        }
                        PropPubStrLastLoginDt = formattedLastLoginDt;

                        var roleId = userRow.Attribute("RoleId")?.Value ?? "";
                        // Takes the Name of the first role row whose RoleId matches; if none
                        // matches, the group is empty.
                        PropPubStrRGroup = roleDoc.Descendants("Row")
                                               .Where(e => e.Attribute("RoleId")?.Value == roleId)
                                               .Select(e => e.Attribute("Name")?.Value)
                                               .FirstOrDefault() ?? "";

                        // Account line columns: APType, LoginId twice, role name, last login as
                        // yyyyMMdd; fields are joined with commas and not quoted.
                        sw.WriteLine($"{PropPubStrAPType}," +
                            $"{PropPubStrUserId}," +
                            $"{PropPubStrUserId}," +
                            $"{PropPubStrRGroup}," +
                            $"{PropPubStrLastLoginDt}");
                    }
                }
                // Copy the file to the current date folder
                var csvBackupFilePath = Path.Combine(currentDateFolderPath + "\\" + accountFileName + ".csv");
                try
                {
                    // Overwrite is allowed because a second run on the same day targets the same
                    // backup file; a failed copy is only logged and the group export still runs.
                    File.Copy(acctCsvFilePath, csvBackupFilePath, true);
                    logger.Information("File '{acctCsvFilePath}' copied and renamed successfully to '{acctCsvBackupFilePath}'!",
                        acctCsvFilePath, csvBackupFilePath);
                }
                catch (Exception copyEx)
                {
                    logger.Error(copyEx, "Error copying file from '{acctCsvFilePath}' to '{acctCsvBackupFilePath}'.",
                        acctCsvFilePath, csvBackupFilePath);
                }
                logger.Information(acctCsvFilePath + " csv file generated succsefully");


                var groupCsvFilePath = Path.Combine(csvFolder, groupFileName + ".csv");
                var auditDoc = CommonClass.ClsParallelFileOperations.GetXDocument(auditXmlFileWithPath);
                // A row is kept only when AuditDateTime parses under the current culture and lies
                // between twentyFourHoursAgo and the current moment; rows with missing or
                // unparseable times are dropped.
                using (var sw = new StreamWriter(groupCsvFilePath, false, Encoding.UTF8))
                {
                    // Write data rows

                    foreach (var transRow in auditDoc.Descendants("Row")
                        .Where(e => DateTime.TryParse(e.Attribute("AuditDateTime")?.Value, out DateTime auditDateTime) && auditDateTime >= twentyFourHoursAgo && auditDateTime <= DateTime.Now))
                    {
                        PropPubStrFun1Id = transRow.Attribute("OptionId")?.Value ?? "";
                        PropPubStrFun2Id = transRow.Attribute("Remark")?.Value ?? "";
                        PropPubStrUserId = transRow.Attribute("UserId")?.Value ?? "";

                        // Looks up the RoleId of the active user whose LoginId equals the audit
                        // UserId; when no active user matches, roleId is null.
                        var roleId = userDoc.Descendants("Row")
                            .Where(e => e.Attribute("Status")?.Value == "true" && e.Attribute("LoginId")?.Value == PropPubStrUserId)
                            .Select(e => e.Attribute("RoleId")?.Value ?? "")
                            .FirstOrDefault();

                        // With a null roleId only a role row that has no RoleId attribute could
                        // match, so an inactive or unknown user normally gets an empty group.
                        PropPubStrRGroup = roleDoc.Descendants("Row")
                                               .Where(e => e.Attribute("RoleId")?.Value == roleId)
                                               .Select(e => e.Attribute("Name")?.Value)
                                               .FirstOrDefault() ?? "";

                        // Group line columns: APType, role name twice, OptionId twice, Remark
                        // twice.
                        sw.WriteLine($"{PropPubStrAPType}," +
                            $"{PropPubStrRGroup}," +
                            $"{PropPubStrRGroup}," +
                            $"{PropPubStrFun1Id}," +
                            $"{PropPubStrFun1Id}," +
                            $"{PropPubStrFun2Id}," +
                            $"{PropPubStrFun2Id}");
                    }
                }
                // Copy the file to the current date folder
                var csvGroupBackupFilePath = Path.Combine(currentDateFolderPath, groupFileName + ".csv");
                try
                {
                    // Same overwrite rule as the account copy; a failure here is logged and does
                    // not stop the final log line.
                    File.Copy(groupCsvFilePath, csvGroupBackupFilePath, true);
                    logger.Information("File '{groupCsvFilePath}' copied and renamed successfully to '{groupCsvBackupFilePath}'!",
                        groupCsvFilePath, csvGroupBackupFilePath);
                }
                catch (Exception copyEx)
                {
                    logger.Error(copyEx, "Error copying file from '{groupCsvFilePath}' to '{groupCsvBackupFilePath}'.",
                        groupCsvFilePath, csvGroupBackupFilePath);
                }
                logger.Information(groupCsvFilePath + " csv file generated succsefully");
            }
            catch (Exception e)
            {
                logger.Error(e, $"GenerateAcctCsvFiles: Error in  ClsDuarCsvFile/GenerateCsvFiles ");
            }
        }
    }
}
