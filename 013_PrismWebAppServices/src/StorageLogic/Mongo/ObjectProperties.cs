/*
 * Field names used in stored shared-object documents, kept as string constants. _ID is the MongoDB
 * primary-key field name. Several of these names match the lowercase members of the model
 * interfaces, such as desc, dsdid, did and dim.
 */
namespace Prism.Web.AppServices.StorageLogic.Mongo
{
    public static class ObjectProperties
    {
        public const string Type = "type";
        public const string User = "user";
        public const string Owner = "owner";
        public const string IsOwner = "isOwner";
        public const string Title = "title";
        public const string Description = "desc";

        public const string Shares = "shares";

        public const string Tags = "tags";
        public const string Options = "options";
        public const string Style = "style";

        public const string Source = "source";

        public const string _ID = "_id";

        public const string Created = "created";
        public const string LastUsed = "lastUsed";
        public const string LastUpdated = "lastUpdated";
        public const string UsageCount = "usageCount";

        public const string DSDID = "dsdid";
        public const string DID = "did";

        public const string Metadata = "metadata";
        public const string Dashboard = "dashboard";
        public const string Widget = "widget";

        public const string Widgets = "widgets";
        public const string Layout = "layout";
        public const string Psmx = "psmx";
        public const string Url = "url";

        /// <summary>
        /// The constant named WidgetFamily is stored as "family", while WidgetType keeps the key
        /// "widgetType".
        /// </summary>
        public const string WidgetFamily = "family";
        public const string WidgetType = "widgetType";
        public const string Selection = "selection";

        /// <summary>
        /// The key "dim" is the same string as SharedObjectTypes.Dimension, so the same text can
        /// appear both as a field name and as a type value.
        /// </summary>
        public const string Dimensionality = "dim";

        public const string Ual = "ual";
        public const string Jaql = "jaql";

        public const string Script = "script";
        public const string ScriptType = "scriptType";

        public const string Rules = "rules";

        public const string Xml = "xml";
    }
}
