/*
 * Sends a prepared file to a remote place by SFTP, by FTP or by copying into a shared folder, in
 * the last case optionally after a PowerShell script. The constructor loads default hosts,
 * credentials and paths from appSettings into instance fields. Each FormId overload looks for a
 * Row in XML_SfmsConfiguration.xml whose ReturnCode list contains the FormId and whose
 * SFMSLocationIndex is 0, 1 or 2, overwrites those fields from it, and delegates to the overload
 * that takes explicit arguments. Upload methods return 1 on success and 0 after logging any
 * exception. Zip sources are extracted next to the zip, and their files are sent one by one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Minimod.Impersonator;
using Renci.SshNet;
using Serilog;
using System.Xml.Linq;
using System.Net;
using System.Management.Automation.Runspaces;
using System.Management.Automation;

namespace CommonClass
{
    public class ClsFileTransfer
    {
        private readonly ILogger logger;
        /// <summary>
        /// This is the path of elneNorConfig.xml under the repository's XML folder; only
        /// UploadToSharedFolderLocation reads it.
        /// </summary>
        string elnenorConfigFileWithPath;
        /// <summary>
        /// These fields start as appSettings defaults. The FormId overloads replace them when a
        /// config Row matches, and the replacement stays on the instance for later calls, even
        /// calls whose own lookup finds nothing.
        /// </summary>
        public string username;
        public string password;
        public string hostname;
        public string destinationFolder;
        public string domainName;
        public string destinationFolderpath;
        int port;
        bool isPasswordlessconnectivity;
        string privateKeyFileName;
        string passphrase;
        string sfmsConfigurationFileName;
        /// <summary>
        /// One config object is reused by every lookup, so any property a Row does not set keeps
        /// the value from an earlier call.
        /// </summary>
        ClsFileTransferConfig transferConfig;

        public ClsFileTransfer()
        {
            logger = Log.ForContext<ClsFileTransfer>();
            // The path pieces are concatenated as they are, so RepositoryPath and XmlDataBasePath
            // must carry their own trailing separators.
            elnenorConfigFileWithPath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "elneNorConfig.xml";
            username = ConfigurationManager.AppSettings["Username"];
            password = ConfigurationManager.AppSettings["Password"];
            hostname = ConfigurationManager.AppSettings["Hostname"];
            destinationFolder = ConfigurationManager.AppSettings["Server_Destination"];
            domainName = ConfigurationManager.AppSettings["DomainName"];
            destinationFolderpath = ConfigurationManager.AppSettings["MoveCimsFilesTo"];
            // A missing or non-numeric Port becomes 0. The SFTP branches read 0 as "use the
            // SSH default port".
            port = int.TryParse(ConfigurationManager.AppSettings["Port"], out int configuredPort) ? configuredPort : 0;
            // Convert.ToBoolean returns false for a missing setting and throws FormatException for
            // text other than true or false.
            isPasswordlessconnectivity = Convert.ToBoolean(ConfigurationManager.AppSettings["IsPasswordlessconnectivity"]);
            privateKeyFileName = ConfigurationManager.AppSettings["PrivateKeyFilePath"];
            passphrase = ConfigurationManager.AppSettings["Passphrase"].ToString();
            sfmsConfigurationFileName = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + "XML_SfmsConfiguration.xml";
            transferConfig = new ClsFileTransferConfig();
        }

        /// <summary>
        /// Picks the SFTP settings for FormId from the first Row whose pipe-separated ReturnCode
        /// contains FormId and whose SFMSLocationIndex is "0". Example: ReturnCode "F1|F2" matches
        /// FormId "F2" but not "F". With no file or no match, the current instance fields are used.
        /// </summary>
        public int SFtpUpload(string sourcefile, string loginId, string FormId)
        {
            if (File.Exists(sfmsConfigurationFileName))
            {
                // Every Row the predicate checks has its ReturnCode and SFMSLocationIndex Value
                // read directly.
                XElement matchingRow = ClsParallelFileOperations.GetXDocument(sfmsConfigurationFileName).Descendants("Row")
                    .FirstOrDefault(row =>
                        row.Attribute("ReturnCode").Value.Split('|').Contains(FormId) &&
                        row.Attribute("SFMSLocationIndex").Value == "0");

                if (matchingRow != null)
                {
                    transferConfig.DestinationPath = matchingRow.Attribute("DestinationPath").Value;
                    transferConfig.Username = matchingRow.Attribute("UserName")?.Value;
                    transferConfig.Password = matchingRow.Attribute("Password")?.Value;
                    transferConfig.HostName = matchingRow.Attribute("HostName")?.Value;
                    transferConfig.Port = int.TryParse(matchingRow.Attribute("Port")?.Value, out int parsedPort) ? parsedPort : 0;
                    // isPasswordLessConnectivity is optional and defaults to false; when present
                    // it must read true or false.
                    transferConfig.IsPasswordlessConnectivity = matchingRow.Attribute("isPasswordLessConnectivity") != null ? Convert.ToBoolean(matchingRow.Attribute("isPasswordLessConnectivity").Value) : false;
                    transferConfig.PrivateKeyFileName = matchingRow.Attribute("PrivateKeyFileName")?.Value;
                    transferConfig.Passphrase = matchingRow.Attribute("Passphrase")?.Value;

                    // These values are copied into the instance fields, which the delegating call
                    // below reads.
                    destinationFolder = transferConfig.DestinationPath;
                    username = transferConfig.Username;
                    password = transferConfig.Password;
                    hostname = transferConfig.HostName;
                    port = transferConfig.Port;
                    isPasswordlessconnectivity = transferConfig.IsPasswordlessConnectivity;
                    privateKeyFileName = transferConfig.PrivateKeyFileName;
                    passphrase = transferConfig.Passphrase;
                }
            }
            return SFtpUpload(sourcefile, destinationFolder, loginId, port, username, password, hostname, isPasswordlessconnectivity, privateKeyFileName, passphrase);
        }

        /// <summary>
        /// Uploads sourcefile, or each file inside it when it is a .zip, into destinationFolder on
        /// the SFTP server. Login is key-based when isPasswordlessconnectivity is true, with the
        /// passphrase used only if it is non-empty, and password-based otherwise. Returns 1 once
        /// the uploads finish, or 0 after logging any exception with loginId.
        /// </summary>
        public int SFtpUpload(string sourcefile, string destinationFolder, string loginId, int port, string username,
            string password, string hostname, bool isPasswordlessconnectivity, string privateKeyFilePath, string passphrase)
        {
            try
            {
                // The remote name is the local name cut at its first '_' plus the extension, so
                // "ABC_123.txt" uploads as "ABC.txt". A name with no '_' makes Remove(-1) throw,
                // and the catch turns that into 0, even for zips whose entries keep their own
                // names.
                string fileNameWithoutExtension = Path.GetFileName(sourcefile).Remove(Path.GetFileName(sourcefile).IndexOf("_"));

                string extension = Path.GetExtension(sourcefile);

                // The extension check ignores case, so ".ZIP" also takes the extraction path.
                if (extension.ToLower() == ".zip")
                {
                    logger.Information(extension);
                    // The extraction target is a folder beside the zip with the zip's name minus
                    // the extension: dir\ABC_1.zip extracts to dir\ABC_1. If that folder already
                    // exists, its current contents are uploaded without extracting again.
                    string extractedDir = Path.Combine(Path.GetDirectoryName(sourcefile), Path.GetFileNameWithoutExtension(sourcefile));
                    var allFilesIncludingSubfolders = new string[] { };
                    if (Directory.Exists(extractedDir))
                    {
                        allFilesIncludingSubfolders = Directory.GetFiles(extractedDir, "*.*", SearchOption.AllDirectories);
                    }
                    else
                    {
                        logger.Information("Extracting Files");
                        Directory.CreateDirectory(extractedDir);
                        ZipFile.ExtractToDirectory(sourcefile, extractedDir);
                        allFilesIncludingSubfolders = Directory.GetFiles(extractedDir, "*.*", SearchOption.AllDirectories);
                    }

                    // The key file is loaded once here and used by whichever client is built
                    // below.
                    if (isPasswordlessconnectivity)
                    {
                        PrivateKeyFile privateKeyFile;
                        if (!string.IsNullOrEmpty(passphrase))
                            privateKeyFile = new PrivateKeyFile(privateKeyFilePath, passphrase);
                        else
                            privateKeyFile = new PrivateKeyFile(privateKeyFilePath);

                        if (port != 0)
                        {
                            using (SftpClient sftp = new SftpClient(hostname, port, username, privateKeyFile))
                            {
                                sftp.Connect();
                                // ChangeDirectory lets the later UploadFile calls use bare file
                                // names relative to destinationFolder. A folder that does not
                                // exist throws, and the method returns 0.
                                sftp.ChangeDirectory(destinationFolder);

                                foreach (var file in allFilesIncludingSubfolders)
                                {
                                    logger.Information(file);
                                    // Only the file name is kept, so files from extracted
                                    // subfolders all land flat in destinationFolder.
                                    string fileName = Path.GetFileName(file);

                                    using (FileStream fileStream = new FileStream(file, FileMode.Open))
                                    {
                                        // The 4 KiB buffer size is set before each upload and
                                        // governs the size of each SFTP write.
                                        sftp.BufferSize = 4 * 1024;
                                        sftp.UploadFile(fileStream, fileName);
                                    }
                                }

                                sftp.Disconnect();
                            }
                        }
                        else
                        {
                            using (SftpClient sftp = new SftpClient(hostname, username, privateKeyFile))
                            {
                                sftp.Connect();
                                sftp.ChangeDirectory(destinationFolder);

                                foreach (var file in allFilesIncludingSubfolders)
                                {
                                    string fileName = Path.GetFileName(file);

                                    using (FileStream fileStream = new FileStream(file, FileMode.Open))
                                    {
                                        sftp.BufferSize = 4 * 1024;
                                        sftp.UploadFile(fileStream, fileName);
                                    }
                                }

                                sftp.Disconnect();
                            }
                        }
                    }
                    else
                    {
                        using (SftpClient sftp = new SftpClient(hostname, port != 0 ? port : 22, username, password))
                        {
                            sftp.Connect();
                            sftp.ChangeDirectory(destinationFolder);

                            foreach (var file in allFilesIncludingSubfolders)
                            {
                                string fileName = Path.GetFileName(file);

                                using (FileStream fileStream = new FileStream(file, FileMode.Open))
                                {
                                    sftp.BufferSize = 4 * 1024;
                                    sftp.UploadFile(fileStream, fileName);
                                }
                            }

                            sftp.Disconnect();
                        }
                    }

                    // The extracted folder stays on disk, so a later call for the same zip reuses
                    // its contents.
                    return 1;
                }
                else
                {
                    // A file that is not a zip goes up as a single stream under the trimmed name.
                    if (isPasswordlessconnectivity)
                    {
                        PrivateKeyFile privateKeyFile;
                        if (!string.IsNullOrEmpty(passphrase))
                            privateKeyFile = new PrivateKeyFile(privateKeyFilePath, passphrase);
                        else
                            privateKeyFile = new PrivateKeyFile(privateKeyFilePath);

                        if (port != 0)
                        {
                            using (SftpClient sftp = new SftpClient(hostname, port, username, privateKeyFile))
                            {
                                sftp.Connect();
                                sftp.ChangeDirectory(destinationFolder);

                                using (var fileStream = new FileStream(sourcefile, FileMode.Open))
                                {
                                    sftp.BufferSize = 4 * 1024;
                                    sftp.UploadFile(fileStream, fileNameWithoutExtension + extension);
                                }

                                sftp.Disconnect();
                            }
                        }
                        else
                        {
                            using (SftpClient sftp = new SftpClient(hostname, username, privateKeyFile))
                            {
                                sftp.Connect();
                                sftp.ChangeDirectory(destinationFolder);

                                using (var fileStream = new FileStream(sourcefile, FileMode.Open))
                                {
                                    sftp.BufferSize = 4 * 1024;
                                    sftp.UploadFile(fileStream, fileNameWithoutExtension + extension);
                                }

                                sftp.Disconnect();
                            }
                        }
                    }
                    else
                    {
                        using (SftpClient sftp = new SftpClient(hostname, port != 0 ? port : 22, username, password))
                        {
                            sftp.Connect();
                            sftp.ChangeDirectory(destinationFolder);

                            using (var fileStream = new FileStream(sourcefile, FileMode.Open))
                            {
                                sftp.BufferSize = 4 * 1024;
                                sftp.UploadFile(fileStream, fileNameWithoutExtension + extension);
                            }
                        }
                    }
                    return 1;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with loginId as a structured property and reduced to 0,
                // so callers see only the status code.
                logger.Error(ex, "SFtpUpload(): Error in Uploading File to SFTP server. {@loginId}", loginId);
                return 0;
            }
        }

        /// <summary>
        /// This is the FTP counterpart of the SFTP lookup. It uses the same ReturnCode matching but
        /// SFMSLocationIndex "1", and takes only the destination path, user name, password and host
        /// from the Row.
        /// </summary>
        public int FtpUpload(string sourcefile, string loginId, string FormId)
        {
            if (File.Exists(sfmsConfigurationFileName))
            {
                XElement matchingRow = ClsParallelFileOperations.GetXDocument(sfmsConfigurationFileName).Descendants("Row")
                    .FirstOrDefault(row =>
                        row.Attribute("ReturnCode").Value.Split('|').Contains(FormId) &&
                        row.Attribute("SFMSLocationIndex").Value == "1");

                if (matchingRow != null)
                {
                    transferConfig.DestinationPath = matchingRow.Attribute("DestinationPath").Value;
                    transferConfig.Username = matchingRow.Attribute("UserName")?.Value;
                    transferConfig.Password = matchingRow.Attribute("Password")?.Value;
                    transferConfig.HostName = matchingRow.Attribute("HostName")?.Value;

                    destinationFolder = transferConfig.DestinationPath;
                    username = transferConfig.Username;
                    password = transferConfig.Password;
                    hostname = transferConfig.HostName;
                }
            }
            return FtpUpload(sourcefile, destinationFolder, loginId, username, password, hostname);
        }

        /// <summary>
        /// Uploads with WebClient using the STOR method and the given credentials. Returns 1 on
        /// success, or 0 after logging any exception with loginId.
        /// </summary>
        public int FtpUpload(string sourcefile, string destinationFolder, string loginId, string username, string password, string hostname)
        {
            try
            {
                // The same trimming rule as the SFTP upload applies: a name with no '_' throws
                // here, and the call returns 0.
                string fileNameWithoutExtension = Path.GetFileName(sourcefile).Remove(Path.GetFileName(sourcefile).IndexOf("_"));
                string extension = Path.GetExtension(sourcefile);
                logger.Information(extension);

                string destinationURL = "ftp://" + hostname + destinationFolder + fileNameWithoutExtension + extension;

                // In the zip branch each extracted file keeps its full name and is flattened into
                // destinationFolder; destinationURL serves only the single-file branch.
                if (extension.ToLower() == ".zip")
                {
                    string extractedDir = Path.Combine(Path.GetDirectoryName(sourcefile), Path.GetFileNameWithoutExtension(sourcefile));
                    var allFilesIncludingSubfolders = new string[] { };
                    if (Directory.Exists(extractedDir))
                    {
                        allFilesIncludingSubfolders = Directory.GetFiles(extractedDir, "*.*", SearchOption.AllDirectories);
                    }
                    else
                    {
                        logger.Information("Extracting Files");

                        Directory.CreateDirectory(extractedDir);
                        ZipFile.ExtractToDirectory(sourcefile, extractedDir);

                        allFilesIncludingSubfolders = Directory.GetFiles(extractedDir, "*.*", SearchOption.AllDirectories);
                    }

                    // One WebClient with one credential set serves all uploads. The first failure
                    // leaves the loop, which returns 0, and files already sent stay on the server.
                    using (WebClient request = new WebClient())
                    {
                        request.Credentials = new NetworkCredential(username, password);
                        foreach (var file in allFilesIncludingSubfolders)
                        {
                            string fileName = Path.GetFileName(file);
                            string tempDestinationPath = "ftp://" + hostname + destinationFolder + fileName;
                            request.UploadFile(tempDestinationPath, "STOR", file);
                        }
                    }
                }
                else
                {
                    using (WebClient request = new WebClient())
                    {
                        request.Credentials = new NetworkCredential(username, password);
                        // The single file is stored at destinationURL, that is, under the trimmed
                        // name.
                        request.UploadFile(destinationURL, "STOR", sourcefile);
                    }
                }

                return 1;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error in Uploading File to FTP server. {@loginId}", loginId);
                return 0;
            }
        }

        /// <summary>
        /// Shared-folder lookup for SFMSLocationIndex "2". It takes the destination path, user
        /// name, password and domain from the Row, then copies through the overload with explicit
        /// arguments.
        /// </summary>
        public int UploadToSharedFolderLoc(string file, string loginId, string FormId)
        {
            if (File.Exists(sfmsConfigurationFileName))
            {
                XElement matchingRow = ClsParallelFileOperations.GetXDocument(sfmsConfigurationFileName).Descendants("Row")
                    .FirstOrDefault(row => row.Attribute("ReturnCode").Value.Split('|').Contains(FormId)
                    && row.Attribute("SFMSLocationIndex").Value == "2");

                if (matchingRow != null)
                {
                    transferConfig.DestinationPath = matchingRow.Attribute("DestinationPath").Value;
                    transferConfig.Username = matchingRow.Attribute("UserName")?.Value;
                    transferConfig.Password = matchingRow.Attribute("Password")?.Value;
                    transferConfig.DomainName = matchingRow.Attribute("DomainName")?.Value;

                    destinationFolder = transferConfig.DestinationPath;
                    username = transferConfig.Username;
                    password = transferConfig.Password;
                    domainName = transferConfig.DomainName;
                }
            }
            return UploadToSharedFolderLoc(file, loginId, username, password, destinationFolder, domainName);
        }

        /// <summary>
        /// Returns the SFMSLocationIndex of the first Row whose ReturnCode list contains FormId,
        /// whatever that index is. With no file or no match, it falls back to the SFMSLocationIndex
        /// appSetting. The values 0, 1 and 2 are the ones the SFTP, FTP and shared-folder lookups
        /// match.
        /// </summary>
        public int GetSFMSLocationIndex(string FormId)
        {
            // Each branch below overwrites this -1 or throws, so -1 is never returned.
            int SFMSLocationIndex = -1;
            try
            {
                if (File.Exists(sfmsConfigurationFileName))
                {
                    XElement matchingRow = ClsParallelFileOperations.GetXDocument(sfmsConfigurationFileName).Descendants("Row")
                        .FirstOrDefault(row => row.Attribute("ReturnCode").Value.Split('|').Contains(FormId));

                    if (matchingRow != null)
                    {
                        XAttribute sfmsLocationcode = matchingRow.Attribute("SFMSLocationIndex");

                        // Convert.ToInt32 throws FormatException for non-numeric text, and the
                        // catch passes the exception on to the caller.
                        transferConfig.SFMSLocationIndex = Convert.ToInt32(sfmsLocationcode.Value);

                        SFMSLocationIndex = transferConfig.SFMSLocationIndex;
                    }
                    else
                    {
                        // A missing appSetting gives 0, because Convert.ToInt32 returns 0 for
                        // null.
                        SFMSLocationIndex = Convert.ToInt32(ConfigurationManager.AppSettings["SFMSLocationIndex"]);
                    }
                }
                else
                {
                    SFMSLocationIndex = Convert.ToInt32(ConfigurationManager.AppSettings["SFMSLocationIndex"]);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return SFMSLocationIndex;
        }

        /// <summary>
        /// Copies sourcefile into destinationPath under the trimmed name, or copies the files of a
        /// .zip under their own names. Impersonation is used only when user name, password and
        /// domain are all non-empty; otherwise the process's own identity makes the copy.
        /// </summary>
        public int UploadToSharedFolderLoc(string sourcefile, string loginId, string username, string password, string destinationPath, string domainName)
        {
            try
            {
                string fileNameWithoutExtension = Path.GetFileName(sourcefile).Remove(Path.GetFileName(sourcefile).IndexOf("_"));
                string extension = Path.GetExtension(sourcefile);
                logger.Information(extension);
                // Example: "ABC_1.txt" is copied to destinationPath combined with "ABC.txt".
                string destinationFolderPath = Path.Combine(destinationPath, fileNameWithoutExtension + extension);
                if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(domainName))
                {
                    // The impersonation lasts only inside this using block; disposing it returns
                    // the thread to the process identity.
                    using (new Minimod.Impersonator.Impersonator(username, domainName, password))
                    {
                        if (extension.ToLower() == ".zip")
                        {
                            ExtractAndUploadZip(sourcefile, destinationPath, logger);
                        }
                        else
                        {
                            logger.Information("inside non-zip else");
                            // Without the overwrite flag, an existing file at the target throws
                            // and the method returns 0. The branch that runs without impersonation
                            // overwrites instead.
                            File.Copy(sourcefile, destinationFolderPath);
                        }
                    }
                }
                else
                {
                    if (extension.ToLower() == ".zip")
                    {
                        ExtractAndUploadZip(sourcefile, destinationPath, logger);
                    }
                    else
                    {
                        logger.Debug("sourcefile = {sourcefile} and DestinationFolderPath = {DestinationFolderPath}", sourcefile, destinationFolderPath);
                        File.Copy(sourcefile, destinationFolderPath, true);
                    }
                }
                return 1;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "UploadToSharedFolderLoc(): Error in Uploading File to given location. {@loginId}", loginId);
                return 0;
            }
        }

        /// <summary>
        /// Extracts a zip into a folder beside it, or reuses an existing folder of that name. It
        /// then copies every file, flattened, into destinationPath without overwriting, so a name
        /// clash throws to the caller. Log lines go to the logger passed in, not to the field.
        /// </summary>
        public void ExtractAndUploadZip(string sourceFilePath, string destinationPath, ILogger logger)
        {
            string extension = Path.GetExtension(sourceFilePath);

            logger.Information("Inside if for zip extraction.");

            string extractedDir = Path.Combine(Path.GetDirectoryName(sourceFilePath), Path.GetFileNameWithoutExtension(sourceFilePath));

            string[] allFilesIncludingSubfolders;

            if (Directory.Exists(extractedDir))
            {
                logger.Information("Temporary directory already exists.");

                allFilesIncludingSubfolders = Directory.GetFiles(extractedDir, "*.*", SearchOption.AllDirectories);

                logger.Information($"Number of extracted files: {allFilesIncludingSubfolders.Length}");
            }
            else
            {
                logger.Information("Extracting files.");

                Directory.CreateDirectory(extractedDir);

                ZipFile.ExtractToDirectory(sourceFilePath, extractedDir);

                allFilesIncludingSubfolders = Directory.GetFiles(extractedDir, "*.*", SearchOption.AllDirectories);
            }

            // Two files with the same name in different subfolders map to one target path, so the
            // second File.Copy throws.
            foreach (var extractedFile in allFilesIncludingSubfolders)
            {
                string destinationFilePath = Path.Combine(destinationPath, Path.GetFileName(extractedFile));

                File.Copy(extractedFile, destinationFilePath);

                logger.Information("Copied file: " + extractedFile + " to " + destinationFilePath);
            }
        }

        /// <summary>
        /// Passes the instance fields for credentials and domain, and destinationFolderpath from
        /// MoveCimsFilesTo as the target. The fields may carry values left by an earlier lookup on
        /// this instance.
        /// </summary>
        public int UploadToSharedFolderLocation(string file, string loginId, string FormId)
        {
            return UploadToSharedFolderLocation(file, loginId, username, password, destinationFolderpath, domainName);
        }

        /// <summary>
        /// Runs the PowerShell script for the file first and copies only when the script returns 1,
        /// so a script failure returns 0 and nothing is copied. The copy follows the same
        /// impersonation and overwrite rules as UploadToSharedFolderLoc.
        /// </summary>
        public int UploadToSharedFolderLocation(string sourcefile, string loginId, string username, string password, string destinationPath, string domainName)
        {
            try
            {
                // The script receives the full file name, while the copy target uses the name
                // trimmed at its first '_'.
                string fileName = Path.GetFileName(sourcefile);
                string fileNameWithoutExtension = Path.GetFileName(sourcefile).Remove(Path.GetFileName(sourcefile).IndexOf("_"));
                string extension = Path.GetExtension(sourcefile);
                string destinationFolderPath = Path.Combine(destinationPath, fileNameWithoutExtension + extension);
                // Uses the first Row with SubApplication "MUMIRIS" in elneNorConfig.xml. Without
                // one, transferConfig keeps the values from earlier calls, or null.
                XElement SettingsData = ClsParallelFileOperations.GetXDocument(elnenorConfigFileWithPath).Descendants("Row")
                .FirstOrDefault(e => e.Attribute("SubApplication")?.Value == "MUMIRIS");

                if (SettingsData != null)
                {
                    transferConfig.env = SettingsData.Attribute("Env")?.Value;
                    transferConfig.ingestionId = SettingsData.Attribute("IngestionId")?.Value;
                    transferConfig.calvivikToken = SettingsData.Attribute("CalviVikToken")?.Value;
                }
                // csvFolderPath is a plain concatenation of the two appSettings and becomes the
                // script's filePath argument.
                string csvFolderPath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["CsvFolderPath"];
                int result = ExecutePowerShellScript(transferConfig.env, transferConfig.ingestionId, transferConfig.calvivikToken, csvFolderPath, fileName);
                if (result == 1)
                {
                    // Only the copy runs under impersonation; the script above has already run as
                    // the process identity.
                    if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(domainName))
                    {
                        using (new Minimod.Impersonator.Impersonator(username, domainName, password))
                        {
                            File.Copy(sourcefile, destinationFolderPath);
                        }
                    }
                    else
                    {
                        logger.Debug("sourcefile = {sourcefile} and DestinationFolderPath = {DestinationFolderPath}", sourcefile, destinationFolderPath);
                        File.Copy(sourcefile, destinationFolderPath, true);
                    }
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "UploadToSharedFolderLoc(): Error in Uploading File to given location. {@loginId}", loginId);
                return 0;
            }
        }

        /// <summary>
        /// Opens a runspace, stores the arguments as runspace variables, and runs a script line
        /// that starts a separate powershell process on script.ps1 from the XML folder with
        /// -ExecutionPolicy Bypass. Returns 0 if the pipeline reports any error records or throws,
        /// and 1 otherwise.
        /// </summary>
        public int ExecutePowerShellScript(string env, string ingestionId, string calvivikToken, string filePath, string fileName)
        {
            string powershellScriptPath = ConfigurationManager.AppSettings["RepositoryPath"] +ConfigurationManager.AppSettings["XmlDataBasePath"]+ "script.ps1";
            try
            {
                // The runspace and pipeline are disposed after each call, so no variables carry
                // over between script runs.
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();

                    // The command string below names these variables, so PowerShell expands each
                    // one inside its own double quotes as a separate argument.
                    runspace.SessionStateProxy.SetVariable("scriptPath", powershellScriptPath);
                    runspace.SessionStateProxy.SetVariable("environmentName", env);
                    runspace.SessionStateProxy.SetVariable("ingestionId", ingestionId);
                    runspace.SessionStateProxy.SetVariable("calvivikToken", calvivikToken);
                    runspace.SessionStateProxy.SetVariable("filePath", filePath);
                    runspace.SessionStateProxy.SetVariable("fileName", fileName);

                    using (Pipeline pipeline = runspace.CreatePipeline())
                    {
                        string command = "powershell -ExecutionPolicy Bypass -File \"$scriptPath\" \"$environmentName\" \"$ingestionId\" \"$calvivikToken\" \"$filePath\" \"$fileName\"";

                        pipeline.Commands.AddScript(command);

                        Collection<PSObject> results = pipeline.Invoke();

                        // Only the error stream decides the result; output the script writes does
                        // not affect it.
                        if (pipeline.Error.Count > 0)
                        {
                            foreach (var error in pipeline.Error.ReadToEnd())
                            {
                                // Each error record is logged separately before the method returns
                                // 0.
                                logger.Error($"ERROR: {error}");
                            }

                            return 0;
                        }

                        return 1;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "ExecutePowerShellScript(): Error while running the script {scriptPath}.", powershellScriptPath);
                return 0;
            }
        }
    }
}
