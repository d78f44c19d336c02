namespace RenneTia.Shared.WCF
{
    /// <summary>
    /// How a client or host reaches a RenneTia service; WcfBindings turns it into a WCF binding
    /// and an address scheme.
    /// </summary>
    public enum BindingType
    {
        NetTcp,
        NetTcpBinding,
        BasicTCP,
        NetPipe,
        LocalSimulationBinding,
        HTTP,
        SOAP,
        SOAP_HTTPS
    }
}
