/*
 * Type strings for shared objects: tags, dashboards, widgets, dimensions, sets and calculations.
 */
namespace Prism.Web.AppServices.StorageLogic.Mongo
{
    public static class SharedObjectTypes
    {
        public const string Tag = "tag";
        public const string Dashboard = "dashboard";
        public const string Widget = "widget";
        public const string Dimension = "dim";
        public const string Set = "set";
        public const string Calculation = "calc";
    }
}
