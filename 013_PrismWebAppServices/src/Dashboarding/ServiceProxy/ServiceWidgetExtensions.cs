namespace Prism.Web.AppServices.Dashboarding.ServiceProxy
{
    using LanveRel.InformationSharing.Documents;
    using Prism.Service;

    public static class ServiceWidgetExtensions
    {
        /// <summary>
        /// The element (size, location) side of a served widget; every served widget is a widget
        /// document on the dashboard's page.
        /// </summary>
        public static ElementDocument AsElementDocument(this IServiceWidget widget)
        {
            return (ElementDocument)widget;
        }
    }
}
