using System.Configuration;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    // Writes appSettings into the test assembly's config file and reloads them, as a caller's
    // config would hold them.
    public static class TestSettings
    {
        private static readonly object gate = new object();

        public static void Set(params string[] keyValues)
        {
            lock (gate)
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                for (int i = 0; i < keyValues.Length; i += 2)
                {
                    config.AppSettings.Settings.Remove(keyValues[i]);
                    config.AppSettings.Settings.Add(keyValues[i], keyValues[i + 1]);
                }
                config.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("appSettings");
                // Mono's RefreshSection keeps its cached configuration: drop it so the file is read again.
                object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
                system?.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(system, null);
            }
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ProgramTests", Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
