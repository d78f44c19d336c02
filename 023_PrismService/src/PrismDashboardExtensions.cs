/*
 * Serializes a dashboard's underlying document to a string through ServicePrismDocumentWriter.
 */
using Prism.Runtime.Common.Serialization;

namespace Prism.Service
{
    public static class PrismDashboardExtensions
    {
        public static string GetXml(this PrismDashboard dboard)
        {
            var writer = new ServicePrismDocumentWriter(dboard.UnderlyingDocument);
            return writer.Serialize();
        }
    }
}
