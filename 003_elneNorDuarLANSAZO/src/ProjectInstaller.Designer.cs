namespace elneNorDuar_LANSAZO
{
    partial class ProjectInstaller
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.ServiceProcess.ServiceProcessInstaller elneNorDuarCTBCserviceProcessInstaller;
        private System.ServiceProcess.ServiceInstaller elneNorDuarCTBCserviceInstaller;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            elneNorDuarCTBCserviceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            elneNorDuarCTBCserviceInstaller = new System.ServiceProcess.ServiceInstaller();


            this.elneNorDuarCTBCserviceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalService;
            this.elneNorDuarCTBCserviceProcessInstaller.Password = null;
            this.elneNorDuarCTBCserviceProcessInstaller.Username = null;
            this.elneNorDuarCTBCserviceInstaller.DisplayName = "elneNorDuarLANSAZOService";
            this.elneNorDuarCTBCserviceInstaller.ServiceName = "elneNorDuar_LANSAZO";
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
                elneNorDuarCTBCserviceProcessInstaller,
                elneNorDuarCTBCserviceInstaller});
        }

        #endregion
    }
}
