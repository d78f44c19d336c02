namespace LanveRel.IntelliAppServices.iMenu.Resources {
    /// <summary>
    ///   A strongly-typed resource class for the drill, expand and collapse menu texts (WidgetDrills.resx).
    /// </summary>
    internal class WidgetDrills {
        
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
        
        internal static string Collapse {
            get { return ResourceManager.GetString("Collapse", resourceCulture); }
        }
        
        internal static string CollapseToParent {
            get { return ResourceManager.GetString("CollapseToParent", resourceCulture); }
        }
        
        internal static string CollapseToParentLbl {
            get { return ResourceManager.GetString("CollapseToParentLbl", resourceCulture); }
        }
        
        internal static string Drill {
            get { return ResourceManager.GetString("Drill", resourceCulture); }
        }
        
        internal static string DrillDown {
            get { return ResourceManager.GetString("DrillDown", resourceCulture); }
        }
        
        internal static string DrillDownTo {
            get { return ResourceManager.GetString("DrillDownTo", resourceCulture); }
        }
        
        internal static string DrillDownTooltip {
            get { return ResourceManager.GetString("DrillDownTooltip", resourceCulture); }
        }
        
        internal static string DrillUp {
            get { return ResourceManager.GetString("DrillUp", resourceCulture); }
        }
        
        internal static string DrillUpInHierarchy {
            get { return ResourceManager.GetString("DrillUpInHierarchy", resourceCulture); }
        }
        
        internal static string DrillUpTo {
            get { return ResourceManager.GetString("DrillUpTo", resourceCulture); }
        }
        
        internal static string DrillUpTooltip {
            get { return ResourceManager.GetString("DrillUpTooltip", resourceCulture); }
        }
        
        internal static string Expand {
            get { return ResourceManager.GetString("Expand", resourceCulture); }
        }
        
        internal static string ExpandTo {
            get { return ResourceManager.GetString("ExpandTo", resourceCulture); }
        }
        
        internal static string ExpandTooltip {
            get { return ResourceManager.GetString("ExpandTooltip", resourceCulture); }
        }
        
        internal static string Expansion {
            get { return ResourceManager.GetString("Expansion", resourceCulture); }
        }
        
        internal static string Fields {
            get { return ResourceManager.GetString("Fields", resourceCulture); }
        }
        
        internal static string HideSets {
            get { return ResourceManager.GetString("HideSets", resourceCulture); }
        }
        
        internal static string HideSets_Tooltip {
            get { return ResourceManager.GetString("HideSets_Tooltip", resourceCulture); }
        }
        
        internal static string InsertAfter {
            get { return ResourceManager.GetString("InsertAfter", resourceCulture); }
        }
        
        internal static string InsertBefore {
            get { return ResourceManager.GetString("InsertBefore", resourceCulture); }
        }
        
        internal static string Navigation {
            get { return ResourceManager.GetString("Navigation", resourceCulture); }
        }
        
        internal static string Replace {
            get { return ResourceManager.GetString("Replace", resourceCulture); }
        }
    }
}
