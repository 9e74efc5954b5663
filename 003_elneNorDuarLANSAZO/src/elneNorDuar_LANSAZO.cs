/*
 * Runs as a Windows service that produces the CSV export on a timer. OnStart configures Serilog
 * and arms a one-shot timer for the configured interval. Each elapse runs one export and rearms
 * the timer for 24 hours. OnStop sets a flag and stops the timer, so a run still in progress does
 * not rearm it.
 */
using Serilog;
using System;
using System.Configuration;
using System.ServiceProcess;
using System.Timers;
using evvoNex;
using Timer = System.Timers.Timer;

namespace elneNorDuar_LANSAZO
{
    public partial class elneNorDuar_LANSAZO : ServiceBase
    {

        private readonly string logPath = ConfigurationManager.AppSettings["DuarServiceLogName"];
        private Timer duarTimer;
        private bool stopRequested;
        /// <summary>
        /// Assigned in OnStart and null until then.
        /// </summary>
        private ILogger logger = null;
        public DateTime now;

        public elneNorDuar_LANSAZO()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {

            // A missing or non-numeric SerilogLogLevel falls back to Debug; the number is cast
            // straight to LogEventLevel, so 0 is Verbose and 5 is Fatal.
            var logLevelString = ConfigurationManager.AppSettings["SerilogLogLevel"];

            // Check if value is set in the configuration
            if (!ushort.TryParse(logLevelString, out ushort logLevel))
            {
                // Default log configuration
                logLevel = (ushort)Serilog.Events.LogEventLevel.Debug;
            }
            Log.Logger = LoggerFactory.Create(logPath, (Serilog.Events.LogEventLevel)logLevel);
            logger = Log.Logger.ForContext<elneNorDuar_LANSAZO>();

            logger.Information($"OnStart(): elneNorDuarService Started.");

            // Interval is in milliseconds and only sets the delay before the first run.
            if (!double.TryParse(ConfigurationManager.AppSettings["Interval"], out double interval))
            {
                interval = TimeSpan.FromDays(1).TotalMilliseconds; // Default to 24 hours interval
                logger.Error($"OnStart(): Unable to parse Interval value, check the value in configuration file. Assigning 24 hours (1 day).");
            }

            duarTimer = new Timer();
            stopRequested = false;
            duarTimer.Interval = interval;
            duarTimer.Elapsed += new ElapsedEventHandler(DuarTimer_Elapsed);

            now = DateTime.Now;

            // Set the AutoReset to false initially to trigger the event once
            duarTimer.AutoReset = false;
            // With AutoReset false the timer fires once; the handler rearms it after each export.
            duarTimer.Start();
        }

        /// <summary>
        /// Runs on a thread-pool thread; a new exporter is built for each run, so no row state
        /// carries over between runs.
        /// </summary>
        private void DuarTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            logger.Information("called GenerateAccountCsvFile() method.");

            // Call the method once
            ClsDuarCsvFile generateCsv = new ClsDuarCsvFile();
            generateCsv.GenerateCsvFiles();
            // Restart the timer to trigger at the next interval, unless OnStop ran meanwhile
            if (stopRequested)
                return;
            // Later runs always wait 24 hours, whatever Interval was configured; the log line
            // below assumes this fixed delay.
            duarTimer.Interval = (TimeSpan.FromDays(1).TotalMilliseconds); // 24 hours interval
            duarTimer.Start();
            logger.Information($"Service will run next at {DateTime.Now.AddDays(1)}.");
        }

        protected override void OnStop()
        {
            // The flag is set before stopping so a handler that is still exporting does not
            // restart the timer when it returns.
            stopRequested = true;
            duarTimer.Stop();

            logger.Information($"OnStop(): YourService Stopped.");
        }
    }
}
