/*
 * Covers the service side of the program: the CSV export built from the user, role and audit XML
 * stores, the service start and stop hooks invoked by reflection, the shared logger factory, and
 * install and uninstall through installutil under mono. WriteStores prepares the stores and
 * settings that the export and service tests read. ReadShared opens logs that the logger may still
 * hold open.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using elneNorDuar_LANSAZO;
using Xunit;

namespace Program.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// Sets up three users: an active one whose login time has a month name and AM/PM, an
        /// inactive one, and an active one in another form. The audit rows are two and thirty hours
        /// old and are written in the current culture.
        /// </summary>
        private static string WriteStores()
        {
            string repository = TestSettings.NewFolder();
            Directory.CreateDirectory(repository + "Xml");
            File.WriteAllText(repository + "Xml/XML_User.xml",
                "<Rows><Row LoginId='alice' Status='true' RoleId='1' LastLoginDT='14-Dec-2026 09:15:00 PM'/>" +
                "<Row LoginId='bob' Status='false' RoleId='1' LastLoginDT='14-Dec-2026 09:15:00 AM'/>" +
                "<Row LoginId='carol' Status='true' RoleId='2' LastLoginDT='2026-12-14 09:15'/></Rows>");
            File.WriteAllText(repository + "Xml/XML_Role.xml", "<Rows><Row RoleId='1' Name='Admins'/><Row RoleId='2' Name='Makers'/></Rows>");
            string recent = DateTime.Now.AddHours(-2).ToString(CultureInfo.CurrentCulture);
            string old = DateTime.Now.AddHours(-30).ToString(CultureInfo.CurrentCulture);
            File.WriteAllText(repository + "Xml/XML_Audit.xml",
                $"<Rows><Row UserId='carol' OptionId='101' Remark='Upload' AuditDateTime='{recent}'/>" +
                $"<Row UserId='bob' OptionId='102' Remark='View' AuditDateTime='{recent}'/>" +
                $"<Row UserId='alice' OptionId='103' Remark='Old' AuditDateTime='{old}'/></Rows>");
            TestSettings.Set("RepositoryPath", repository, "XmlDataBasePath", "Xml/", "CsvFolderPath", repository + "Csv/",
                "CsvBackupFolderName", "Backup", "AccountFileName", "Account", "GroupFileName", "Group", "APType", "AP1");
            return repository;
        }

        /// <summary>
        /// Only the active users reach Account.csv, and only the first login-time form yields a
        /// yyyyMMdd date; the other leaves that column empty. Only the two-hour-old audit rows
        /// reach Group.csv, so the cut-off lies between two and thirty hours. The inactive user's
        /// row gets empty role columns.
        /// </summary>
        [Fact]
        public void GenerateCsvFilesWritesActiveAccountsRecentGroupsAndBackups()
        {
            string repository = WriteStores();

            new ClsDuarCsvFile().GenerateCsvFiles();

            string csv = repository + "Csv/";
            string backup = csv + "Backup_" + DateTime.Now.ToString("yyyyMMdd") + "/";
            Assert.Equal(new[] { "AP1,alice,alice,Admins,20261214", "AP1,carol,carol,Makers," }, File.ReadAllLines(csv + "Account.csv"));
            Assert.Equal(new[] { "AP1,Makers,Makers,101,101,Upload,Upload", "AP1,,,102,102,View,View" }, File.ReadAllLines(csv + "Group.csv"));
            Assert.Equal(File.ReadAllText(csv + "Account.csv"), File.ReadAllText(backup + "Account.csv"));
            Assert.Equal(File.ReadAllText(csv + "Group.csv"), File.ReadAllText(backup + "Group.csv"));
        }

        [Fact]
        public void ServiceStartRunsTheExportAndStopLeavesItsLog()
        {
            string repository = WriteStores();
            TestSettings.Set("DuarServiceLogName", "Duar.log", "SerilogLogLevel", "2", "Interval", "100");
            ServiceBase service = new elneNorDuar_LANSAZO.elneNorDuar_LANSAZO();
            // OnStart and OnStop are protected, so they are fetched from ServiceBase by
            // reflection. Invoking these virtual methods runs the service's overrides.
            MethodInfo onStart = typeof(ServiceBase).GetMethod("OnStart", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo onStop = typeof(ServiceBase).GetMethod("OnStop", BindingFlags.Instance | BindingFlags.NonPublic);

            onStart.Invoke(service, new object[] { new string[0] });
            // Polls up to 100 times at 100 ms, ten seconds in all, for the export to finish before
            // the service is stopped.
            for (int i = 0; i < 100 && !File.Exists(repository + "Csv/Group.csv"); i++)
            {
                Thread.Sleep(100);
            }
            onStop.Invoke(service, null);

            Assert.True(File.Exists(repository + "Csv/Account.csv"));
            // The configured log name gets today's yyyyMMdd inserted before its extension, in the
            // Logger folder under RepositoryPath.
            string log = ReadShared(repository + "Logger/Duar" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            Assert.Contains("OnStart(): elneNorDuarService Started.", log);
            Assert.Contains("OnStop(): YourService Stopped.", log);
        }

        [Fact]
        public void LoggerFactoryPutsABareNameUnderRepositoryPath()
        {
            string repository = TestSettings.NewFolder();
            TestSettings.Set("RepositoryPath", repository);

            // A bare file name goes under the repository's Logger folder with the date stamp.
            // Debug is below the Information minimum, so that entry must not be written.
            var logger = evvoNex.LoggerFactory.Create("Factory.log", Serilog.Events.LogEventLevel.Information);
            logger.Debug("below the level");
            logger.Information("written {Value}", 42);

            string log = ReadShared(repository + "Logger/Factory" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            Assert.Contains("[INF]", log);
            Assert.Contains("written 42", log);
            Assert.DoesNotContain("below the level", log);
        }

        [Fact]
        public void InstallutilInstallsAndUninstallsTheService()
        {
            // CodeBase is a URI, so LocalPath turns it into a file path. Install runs first, then
            // uninstall with /u, and the captured output becomes the assertion message on failure.
            string exe = new Uri(typeof(ProjectInstaller).Assembly.CodeBase).LocalPath;
            foreach (string args in new[] { "", "/u " })
            {
                var run = Process.Start(new ProcessStartInfo("mono", "/usr/lib/mono/4.5/installutil.exe " + args + Path.GetFileName(exe))
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    WorkingDirectory = Path.GetDirectoryName(exe)
                });
                string output = run.StandardOutput.ReadToEnd();
                run.WaitForExit();
                Assert.True(run.ExitCode == 0, output);
                Assert.Contains(args == "" ? "OnAfterInstall" : "OnAfterUninstall", output);
            }
        }

        /// <summary>
        /// Opens the file with FileShare.ReadWrite because the logger may still hold it open for
        /// writing.
        /// </summary>
        internal static string ReadShared(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
