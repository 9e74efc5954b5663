/*
 * Runs ClsFileTransfer and SendMail against live SFTP, FTP and SMTP servers and checks what
 * arrives. Each test calls WriteSettings to get a fresh repository folder and a full set of app
 * settings. Some tests then write an SFMS routing XML into that repository. Each test builds a
 * report or zip in the repository and calls an upload method. Results are checked by reading the
 * servers' own storage folders (SftpFolder, FtpFolder, MailFolder) directly, so those paths must
 * be the local directories the servers write into. All static fields are filled once when the
 * class initialises, so the DELIVERY_* variables must already be set by then.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Configuration;
using CommonClass;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Program.Tests
{
    // Needs the SFTP, FTP and SMTP servers that .ci/run starts; DELIVERY_* variables override its values.
    public class DeliveryTests
    {
        /// <summary>
        /// Only an absent variable (null) takes the fallback; any other value, an empty one
        /// included, is used as given.
        /// </summary>
        private static string Env(string name, string fallback) => Environment.GetEnvironmentVariable(name) ?? fallback;

        /// <summary>
        /// Dir ends with a slash because the folder defaults below append to it by plain
        /// concatenation, e.g. Dir + "sftp/" gives /tmp/program-delivery/sftp/.
        /// </summary>
        private static readonly string Dir = Env("DELIVERY_DIR", "/tmp/program-delivery/");
        private static readonly string Host = Env("DELIVERY_HOST", "127.0.0.1");
        /// <summary>
        /// int.Parse runs during type initialisation, so a non-numeric DELIVERY_SFTP_PORT makes
        /// every test in the class fail before any test body runs.
        /// </summary>
        private static readonly int SftpPort = int.Parse(Env("DELIVERY_SFTP_PORT", "22022"));
        private static readonly string SftpUser = Env("DELIVERY_SFTP_USER", "deliverytest");
        private static readonly string SftpPassword = Env("DELIVERY_SFTP_PASSWORD", "Sftp#Pass1");
        /// <summary>
        /// The same string is sent to the server as the remote destination (Server_Destination,
        /// DestinationPath) and read locally by the asserts, so the server must store uploads at
        /// this same path on the test machine.
        /// </summary>
        private static readonly string SftpFolder = Env("DELIVERY_SFTP_FOLDER", Dir + "sftp/");
        private static readonly string Key = Env("DELIVERY_SFTP_KEY", Dir + "client_key");
        private static readonly string Passphrase = Env("DELIVERY_SFTP_PASSPHRASE", "passphrase");
        private static readonly string FtpHost = Host + ":" + Env("DELIVERY_FTP_PORT", "22021");
        private static readonly string FtpUser = Env("DELIVERY_FTP_USER", "deliveryftp");
        private static readonly string FtpPassword = Env("DELIVERY_FTP_PASSWORD", "Ftp#Pass1");
        /// <summary>
        /// Local directory behind the FTP root: a file uploaded to "/" is looked for here.
        /// </summary>
        private static readonly string FtpFolder = Env("DELIVERY_FTP_FOLDER", Dir + "ftp/");
        private static readonly int SmtpPort = int.Parse(Env("DELIVERY_SMTP_PORT", "22025"));
        /// <summary>
        /// Each delivered message is one file in this folder, and the mail test scans every file in
        /// it.
        /// </summary>
        private static readonly string MailFolder = Env("DELIVERY_MAIL_FOLDER", Dir + "mail/new/");

        // Every key ClsFileTransfer reads, pointing at the SFTP server with password login.
        private static string WriteSettings(params string[] overrides)
        {
            // The repository root is joined to relative names by concatenation below, so it must
            // end with a separator.
            string repository = TestSettings.NewFolder();
            // Created up front because WriteSfms and the ingestion test write straight into Xml/
            // without creating it.
            Directory.CreateDirectory(repository + "Xml");
            // Pairs are key, value, key, value. MoveCimsFilesTo gets its own empty folder.
            // SFMSLocationIndex 1 is the route used when no SFMS row matches the form, as the
            // GetSFMSLocationIndex test shows.
            TestSettings.Set("RepositoryPath", repository, "XmlDataBasePath", "Xml/", "CsvFolderPath", "Csv/",
                "Username", SftpUser, "Password", SftpPassword, "Hostname", Host, "Port", SftpPort.ToString(),
                "Server_Destination", SftpFolder, "IsPasswordlessconnectivity", "false", "PrivateKeyFilePath", Key,
                "Passphrase", Passphrase, "DomainName", "", "MoveCimsFilesTo", TestSettings.NewFolder(), "SFMSLocationIndex", "1");
            // Applied after the defaults, so a pair such as ("Password", "not the password")
            // replaces the default value.
            TestSettings.Set(overrides);
            return repository;
        }

        /// <summary>
        /// rows is raw &lt;Row&gt; markup. The file is overwritten on every call, so only the rows
        /// from the latest call are in effect.
        /// </summary>
        private static void WriteSfms(string repository, string rows)
        {
            File.WriteAllText(repository + "Xml/XML_SfmsConfiguration.xml", "<Rows>" + rows + "</Rows>");
        }

        // A report named like the program's ("RPT<token>_<date>.csv"); remoteName is the trimmed name it is sent under.
        private static string Report(string folder, out string remoteName)
        {
            // The random name with its dot removed gives a token that is new on every call. Server
            // folders keep files between tests and runs, so each upload gets a name no earlier run
            // has left behind.
            string form = "RPT" + Path.GetRandomFileName().Replace(".", "");
            remoteName = form + ".csv";
            // Only the part before the underscore survives in the uploaded name, which is why
            // remoteName is just form + ".csv".
            File.WriteAllText(folder + form + "_20261215.csv", "Form,Value\n" + form + ",1\n");
            return folder + form + "_20261215.csv";
        }

        // A zip holding two files, one in a subfolder; names are the names the files are sent under.
        private static string Zip(string folder, out string[] names)
        {
            // One token names both entries and the zip, so reruns never find stale files of the
            // same name on the server.
            string token = Path.GetRandomFileName().Replace(".", "");
            names = new[] { "A" + token + ".txt", "B" + token + ".txt" };
            string source = TestSettings.NewFolder();
            // The second entry sits in sub/, and AssertSent looks for it directly under the
            // destination, so nested entries are expected to arrive flat under their bare names.
            Directory.CreateDirectory(source + "sub");
            File.WriteAllText(source + names[0], names[0]);
            File.WriteAllText(source + "sub/" + names[1], names[1]);
            // recurse = true takes in sub/, and a null filter includes every file.
            new FastZip().CreateZip(folder + "ZIP_" + token + ".zip", source, true, null);
            return folder + "ZIP_" + token + ".zip";
        }

        /// <summary>
        /// Checks presence only; tests that need content compare it separately.
        /// </summary>
        private static void AssertSent(string folder, params string[] names)
        {
            foreach (string name in names)
            {
                Assert.True(File.Exists(folder + name), name + " not in " + folder);
            }
        }

        [Fact]
        public void SFtpUploadSendsAReportWithTheSettingsPassword()
        {
            // Default settings: password login to the SFTP server, with no SFMS file present.
            string repository = WriteSettings();
            string report = Report(repository, out string remoteName);

            // The three-argument overload takes its route and credentials from settings; 1 means
            // sent.
            Assert.Equal(1, new ClsFileTransfer().SFtpUpload(report, "maker1", "F1"));

            // Comparing contents proves the whole report arrived, not just an empty file.
            Assert.Equal(File.ReadAllText(report), File.ReadAllText(SftpFolder + remoteName));

            // With no Port the SSH default port is used.
            TestSettings.Set("Port", "");
            // A new report is needed because the first one's remote name already exists on the
            // server; a fresh token keeps the second existence check meaningful.
            report = Report(repository, out remoteName);
            Assert.Equal(1, new ClsFileTransfer().SFtpUpload(report, "maker1", "F1"));
            Assert.True(File.Exists(SftpFolder + remoteName));
        }

        [Fact]
        public void SFtpUploadUnpacksAZipAndSignsInWithTheFormsKey()
        {
            // The settings password is wrong on purpose, so a successful upload shows the login
            // came from the form's SFMS row and not from settings.
            string repository = WriteSettings("Password", "not the password");
            // 'F0|F9' is a pipe-separated list, so form F9 matches the second row. That row asks
            // for key login with Key and Passphrase at SftpFolder. The F1 row does not match.
            WriteSfms(repository, $"<Row ReturnCode='F1' SFMSLocationIndex='1' DestinationPath='/'/>" +
                $"<Row ReturnCode='F0|F9' SFMSLocationIndex='0' DestinationPath='{SftpFolder}' UserName='{SftpUser}' HostName='{Host}' " +
                $"Port='{SftpPort}' isPasswordLessConnectivity='true' PrivateKeyFileName='{Key}' Passphrase='{Passphrase}'/>");
            string zip = Zip(repository, out string[] names);

            // Form F9 picks the second row, so a return of 1 proves the key login worked.
            Assert.Equal(1, new ClsFileTransfer().SFtpUpload(zip, "maker1", "F9"));

            AssertSent(SftpFolder, names);
            // names[1] came from sub/ and was written with its own name as content, so this shows
            // the nested entry was extracted intact.
            Assert.Equal(names[1], File.ReadAllText(SftpFolder + names[1]));
        }

        [Fact]
        public void SFtpUploadReturnsZeroOnAWrongLoginAMissingFolderOrANameWithoutUnderscore()
        {
            string repository = WriteSettings();
            string report = Report(repository, out string remoteName);
            // A file name without an underscore, used by the last call below.
            File.WriteAllText(repository + "NOUNDERSCORE.csv", "x");
            var transfer = new ClsFileTransfer();

            // Explicit overload: file, destination, maker, port, user, password, host,
            // passwordless flag, key path, passphrase. Here it uses password login with a wrong
            // password.
            Assert.Equal(0, transfer.SFtpUpload(report, SftpFolder, "maker1", SftpPort, SftpUser, "wrong", Host, false, null, null));
            // Key login with the right key but a wrong passphrase.
            Assert.Equal(0, transfer.SFtpUpload(report, SftpFolder, "maker1", SftpPort, SftpUser, null, Host, true, Key, "wrong"));
            // Right login, but the destination folder does not exist on the server.
            Assert.Equal(0, transfer.SFtpUpload(report, SftpFolder + "missing/", "maker1", SftpPort, SftpUser, SftpPassword, Host, false, null, null));
            Assert.Equal(0, transfer.SFtpUpload(repository + "NOUNDERSCORE.csv", SftpFolder, "maker1", SftpPort, SftpUser, SftpPassword, Host, false, null, null));
            // None of the failing calls left the report behind on the server.
            Assert.False(File.Exists(SftpFolder + remoteName));
        }

        [Fact]
        public void FtpUploadSendsAReportAndTheFilesOfAZip()
        {
            string repository = WriteSettings();
            // Row for F1 with FTP credentials; only the three-argument FtpUpload call reads it.
            WriteSfms(repository, $"<Row ReturnCode='F1' SFMSLocationIndex='1' DestinationPath='/' UserName='{FtpUser}' Password='{FtpPassword}' HostName='{FtpHost}'/>");
            string report = Report(repository, out string remoteName);
            string zip = Zip(repository, out string[] names);

            // Six-argument overload: file, remote folder, maker, user, password, host.
            Assert.Equal(1, new ClsFileTransfer().FtpUpload(report, "/", "maker1", FtpUser, FtpPassword, FtpHost));
            // The zip is sent through the SFMS row and its entries are unpacked on the server.
            Assert.Equal(1, new ClsFileTransfer().FtpUpload(zip, "maker1", "F1"));

            Assert.Equal(File.ReadAllText(report), File.ReadAllText(FtpFolder + remoteName));
            AssertSent(FtpFolder, names);
        }

        [Fact]
        public void FtpUploadReturnsZeroOnAWrongPasswordOrAMissingFolder()
        {
            string repository = WriteSettings();
            string report = Report(repository, out string remoteName);
            var transfer = new ClsFileTransfer();

            // Wrong password returns 0 rather than throwing.
            Assert.Equal(0, transfer.FtpUpload(report, "/", "maker1", FtpUser, "wrong", FtpHost));
            // A remote folder that does not exist also returns 0.
            Assert.Equal(0, transfer.FtpUpload(report, "/missing/", "maker1", FtpUser, FtpPassword, FtpHost));
            // Neither call left the report on the server.
            Assert.False(File.Exists(FtpFolder + remoteName));
        }

        [Fact]
        public void UploadToSharedFolderLocCopiesTheReportOrTheZipsFilesToTheFormsFolder()
        {
            string repository = WriteSettings();
            string share = TestSettings.NewFolder();
            // One row serves F2 and F3 with route index 2. Its DestinationPath is a local folder,
            // and the row carries a user, password and domain.
            WriteSfms(repository, $"<Row ReturnCode='F2|F3' SFMSLocationIndex='2' DestinationPath='{share}' UserName='svc' Password='pw' DomainName='BANK'/>");
            string report = Report(repository, out string remoteName);
            string zip = Zip(repository, out string[] names);
            var transfer = new ClsFileTransfer();

            // A report is copied under its trimmed name.
            Assert.Equal(1, transfer.UploadToSharedFolderLoc(report, "maker1", "F3"));
            // A zip's entries are copied flat into the share.
            Assert.Equal(1, transfer.UploadToSharedFolderLoc(zip, "maker1", "F3"));

            Assert.Equal(File.ReadAllText(report), File.ReadAllText(share + remoteName));
            AssertSent(share, names);
            // Under the form's sign-in an existing file stays; without one it is replaced.
            Assert.Equal(0, transfer.UploadToSharedFolderLoc(report, "maker1", "F3"));
            // The six-argument call with nulls in place of the sign-in values and the form.
            Assert.Equal(1, transfer.UploadToSharedFolderLoc(report, "maker1", null, null, share, null));
            // A destination that does not exist returns 0.
            Assert.Equal(0, transfer.UploadToSharedFolderLoc(report, "maker1", null, null, share + "missing/", null));
        }

        [Fact]
        public void UploadToSharedFolderLocationCopiesToMoveCimsFilesToOnlyWithIngestionSettings()
        {
            string repository = WriteSettings();
            // The presence of this config file with one row is what allows the copy to
            // MoveCimsFilesTo.
            File.WriteAllText(repository + "Xml/elneNorConfig.xml", "<Rows><Row SubApplication='MUMIRIS' Env='uat' IngestionId='ING1' CalviVikToken='token'/></Rows>");
            string report = Report(repository, out string remoteName);
            // The folder WriteSettings set for MoveCimsFilesTo, read back from configuration.
            string cims = ConfigurationManager.AppSettings["MoveCimsFilesTo"];

            Assert.Equal(1, new ClsFileTransfer().UploadToSharedFolderLocation(report, "maker1", "F3"));
            Assert.Equal(File.ReadAllText(report), File.ReadAllText(cims + remoteName));

            // Without the config file the same call returns 0 and copies nothing.
            File.Delete(repository + "Xml/elneNorConfig.xml");
            // A fresh report, so the absence check cannot be confused with the first copy.
            string second = Report(repository, out string secondName);
            Assert.Equal(0, new ClsFileTransfer().UploadToSharedFolderLocation(second, "maker1", "F3"));
            Assert.False(File.Exists(cims + secondName));
        }

        [Fact]
        public void GetSFMSLocationIndexPicksTheFormsRouteOrTheSetting()
        {
            string repository = WriteSettings();
            var transfer = new ClsFileTransfer();
            // No SFMS file exists yet, so the SFMSLocationIndex setting of 1 is returned.
            Assert.Equal(1, transfer.GetSFMSLocationIndex("F9"));

            // Two rows: F0 and F9 route to 0, and F2 routes to 2.
            WriteSfms(repository, "<Row ReturnCode='F0|F9' SFMSLocationIndex='0' DestinationPath='/'/><Row ReturnCode='F2' SFMSLocationIndex='2' DestinationPath='/'/>");

            Assert.Equal(0, transfer.GetSFMSLocationIndex("F9"));
            Assert.Equal(2, transfer.GetSFMSLocationIndex("F2"));
            // "F" is only part of a code and matches no row, so the result falls back to the
            // setting's 1.
            Assert.Equal(1, transfer.GetSFMSLocationIndex("F"));
        }

        [Fact]
        public void SendMailMessageDeliversThroughTheConfiguredSmtpServer()
        {
            // SendMail takes its server from the system.net/mailSettings section, so the test
            // writes the host and port into the test process's own config file and saves it.
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            var smtp = ((MailSettingsSectionGroup)config.GetSectionGroup("system.net/mailSettings")).Smtp;
            smtp.Network.Host = Host;
            smtp.Network.Port = SmtpPort;
            config.Save(ConfigurationSaveMode.Modified);
            TestSettings.Set();
            // The random subject singles out this message among earlier ones in the shared mail
            // folder. Single fails if it arrives zero or more than one time.
            string subject = "Report " + Guid.NewGuid();

            // The arguments are from, to, then audit@ as a blind copy and lead@ as Cc, as the
            // header checks below show.
            SendMail.SendMailMessage("reports@example.org", "ops@example.org", "audit@example.org", "lead@example.org", subject, "Delivered today.");

            string message = Directory.GetFiles(MailFolder).Select(File.ReadAllText).Single(text => text.Contains(subject));
            Assert.Contains("From: reports@example.org", message);
            Assert.Contains("To: ops@example.org", message);
            Assert.Contains("Cc: lead@example.org", message);
            // The envelope recipients list To, then Cc, then the blind copy.
            Assert.Contains("X-RcptTo: ops@example.org, lead@example.org, audit@example.org", message);
            // The blind copy receives the mail, but no Bcc header is written.
            Assert.DoesNotContain("Bcc", message);
            // The body is the last part of the stored message.
            Assert.EndsWith("Delivered today.", message.TrimEnd());
        }
    }
}
