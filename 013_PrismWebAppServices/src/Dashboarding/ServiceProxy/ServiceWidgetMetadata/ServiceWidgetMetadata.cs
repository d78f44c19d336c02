namespace Prism.Web.AppServices.Dashboarding.ServiceProxy.ServiceWidgetMetadata
{
    /// <summary>
    /// Metadata the service proxy keeps per widget; ORMSharedObjectsController.ConvertWidget takes one
    /// attribute entry of it alongside the widget's XML.
    /// </summary>
    public class ServiceWidgetMetadata
    {
        /// <summary>
        /// One metadata attribute entry of a widget.
        /// </summary>
        public class Att
        {
        }
    }
}
