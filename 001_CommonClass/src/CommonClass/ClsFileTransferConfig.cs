/*
 * Holds the settings one config Row supplies for a transfer: destination, credentials, host, port,
 * key options, and the env, ingestionId and calvivikToken values passed to the script.
 * ClsFileTransfer keeps one instance and refills its fields on each lookup.
 */
namespace CommonClass
{
    public class ClsFileTransferConfig
    {
        public string DestinationPath { get; set; }

        public string Username { get; set; }
        public string Password { get; set; }
        public string DomainName { get; set; }
        public int SFMSLocationIndex { get; set; }
        public string HostName { get; set; }
        public int Port { get; set; }
        public bool IsPasswordlessConnectivity { get; set; }
        public string PrivateKeyFileName { get; set; }
        public string SFMSLocationIndex1 { get; set; }
        public string Passphrase { get; set; }

        public string env { get; set; }

        public string ingestionId { get; set; }

        public string calvivikToken { get; set; }
    }
}
