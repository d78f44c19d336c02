namespace LanveRel.IntelliAppServices.iMenu.Resources {
    /// <summary>
    ///   A strongly-typed resource class for the drill, expand and collapse menu texts (WidgetDrills.resx).
    /// </summary>
    public class WidgetDrills {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal WidgetDrills() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("LanveRel.IntelliAppServices.iMenu.Resources.WidgetDrills", typeof(WidgetDrills).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        public static string Collapse {
            get { return ResourceManager.GetString("Collapse", resourceCulture); }
        }
        
        public static string CollapseToParent {
            get { return ResourceManager.GetString("CollapseToParent", resourceCulture); }
        }
        
        public static string CollapseToParentLbl {
            get { return ResourceManager.GetString("CollapseToParentLbl", resourceCulture); }
        }
        
        public static string Drill {
            get { return ResourceManager.GetString("Drill", resourceCulture); }
        }
        
        public static string DrillDown {
            get { return ResourceManager.GetString("DrillDown", resourceCulture); }
        }
        
        public static string DrillDownTo {
            get { return ResourceManager.GetString("DrillDownTo", resourceCulture); }
        }
        
        public static string DrillDownTooltip {
            get { return ResourceManager.GetString("DrillDownTooltip", resourceCulture); }
        }
        
        public static string DrillUp {
            get { return ResourceManager.GetString("DrillUp", resourceCulture); }
        }
        
        public static string DrillUpInHierarchy {
            get { return ResourceManager.GetString("DrillUpInHierarchy", resourceCulture); }
        }
        
        public static string DrillUpTo {
            get { return ResourceManager.GetString("DrillUpTo", resourceCulture); }
        }
        
        public static string DrillUpTooltip {
            get { return ResourceManager.GetString("DrillUpTooltip", resourceCulture); }
        }
        
        public static string Expand {
            get { return ResourceManager.GetString("Expand", resourceCulture); }
        }
        
        public static string ExpandTo {
            get { return ResourceManager.GetString("ExpandTo", resourceCulture); }
        }
        
        public static string ExpandTooltip {
            get { return ResourceManager.GetString("ExpandTooltip", resourceCulture); }
        }
        
        public static string Expansion {
            get { return ResourceManager.GetString("Expansion", resourceCulture); }
        }
        
        public static string Fields {
            get { return ResourceManager.GetString("Fields", resourceCulture); }
        }
        
        public static string HideSets {
            get { return ResourceManager.GetString("HideSets", resourceCulture); }
        }
        
        public static string HideSets_Tooltip {
            get { return ResourceManager.GetString("HideSets_Tooltip", resourceCulture); }
        }
        
        public static string InsertAfter {
            get { return ResourceManager.GetString("InsertAfter", resourceCulture); }
        }
        
        public static string InsertBefore {
            get { return ResourceManager.GetString("InsertBefore", resourceCulture); }
        }
        
        public static string Navigation {
            get { return ResourceManager.GetString("Navigation", resourceCulture); }
        }
        
        public static string Replace {
            get { return ResourceManager.GetString("Replace", resourceCulture); }
        }
    }
}
