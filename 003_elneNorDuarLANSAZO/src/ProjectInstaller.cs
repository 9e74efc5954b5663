/*
 * Registers the service installers so installation tools find them through RunInstaller.
 */
using System.ComponentModel;

namespace elneNorDuar_LANSAZO
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : System.Configuration.Install.Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }
    }
}
