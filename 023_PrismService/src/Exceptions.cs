namespace Prism.Service
{
    /// <summary>
    /// Exception messages of the service (the resource class DashboardManager reads; internal so it
    /// does not clash with Prism.Runtime.Base.Exceptions.Exceptions in other assemblies).
    /// </summary>
    internal static class Exceptions
    {
        internal static string PrismModelBridge_CreatePrismDocument
        {
            get { return "The dashboard document could not be created from its xml."; }
        }
    }
}
