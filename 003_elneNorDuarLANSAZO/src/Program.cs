using System.ServiceProcess;

namespace elneNorDuar_LANSAZO
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // Registers the single service with the Service Control Manager. Launched as a console
            // program, it does not run.
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            {
                new elneNorDuar_LANSAZO()
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
