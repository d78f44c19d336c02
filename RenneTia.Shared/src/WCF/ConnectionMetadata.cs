namespace RenneTia.Shared.WCF
{
    /// <summary>
    /// Where and as whom to reach a RenneTia service (see RenneTiaClient.InvokeAction).
    /// A port of 0 or less means the address's or the service's default port.
    /// </summary>
    public class ConnectionMetadata
    {
        public BindingType BindingType { get; set; }
        public string URI { get; set; }
        public int Port { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
    }
}
