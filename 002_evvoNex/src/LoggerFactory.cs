/*
 * Builds Serilog file loggers, rooting bare file names under the configured repository's Logger
 * folder.
 */
using Serilog;
using Serilog.Events;
using System.Configuration;
using System.IO;

namespace evvoNex
{
    public class LoggerFactory
    {
        public static ILogger Create(string filename,LogEventLevel logLevel = LogEventLevel.Warning)
        {
            // Only directory-less names are rerouted; RepositoryPath is joined without a
            // separator, so it needs a trailing backslash.
            if(string.IsNullOrEmpty(Path.GetDirectoryName(filename))) filename = ConfigurationManager.AppSettings["RepositoryPath"] + @"Logger\" + filename;
            // One level filters both sink and logger; files roll daily, cap at 1 GiB, and keep 31.
            return new LoggerConfiguration()
                         .WriteTo.File(filename,
                                       logLevel,
                                       outputTemplate: "{Timestamp:yyyy/MM/dd HH:mm:ss} [{Level:u3}] [{ThreadId}] [{SourceContext:l}] {Message:lj} {NewLine}{Exception}{NewLine}",
                                       fileSizeLimitBytes: 1024 * 1024 * 1024, rollingInterval: RollingInterval.Day, retainedFileCountLimit: 31)
                        .MinimumLevel.Is(logLevel)
                        .Enrich.WithThreadId()
                        .CreateLogger();
        }
    }
}
