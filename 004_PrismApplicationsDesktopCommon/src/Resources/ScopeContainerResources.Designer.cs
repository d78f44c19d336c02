namespace Prism.Applications.Desktop.Common.Resources
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ScopeContainerResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ScopeContainerResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Prism.Applications.Desktop.Common.Resources.ScopeContainerResources", typeof(ScopeContainerResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AddSetSubTitle {
            get {
                return ResourceManager.GetString("AddSetSubTitle", resourceCulture);
            }
        }
        
        public static string AddSetTitle {
            get {
                return ResourceManager.GetString("AddSetTitle", resourceCulture);
            }
        }

        public static string AllItemsAreHidden_ShowItem_Button
        {
            get
            {
                return ResourceManager.GetString("AllItemsAreHidden_ShowItem_Button", resourceCulture);
            }
        }

        public static string AllItemsAreHidden_ShowItem_ButtonTooltip
        {
            get
            {
                return ResourceManager.GetString("AllItemsAreHidden_ShowItem_ButtonTooltip", resourceCulture);
            }
        }

        public static string btn_ApplyAllSheets
        {
            get
            {
                return ResourceManager.GetString("btn_ApplyAllSheets", resourceCulture);
            }
        }

        public static string btn_ApplyAllSheetsTooltip
        {
            get
            {
                return ResourceManager.GetString("btn_ApplyAllSheetsTooltip", resourceCulture);
            }
        }

        public static string btn_ApplyDefault
        {
            get
            {
                return ResourceManager.GetString("btn_ApplyDefault", resourceCulture);
            }
        }

        public static string btn_ApplyDefaultTooltip
        {
            get
            {
                return ResourceManager.GetString("btn_ApplyDefaultTooltip", resourceCulture);
            }
        }

        public static string btn_ClearAll
        {
            get
            {
                return ResourceManager.GetString("btn_ClearAll", resourceCulture);
            }
        }

        public static string btn_ClearAllTooltip
        {
            get
            {
                return ResourceManager.GetString("btn_ClearAllTooltip", resourceCulture);
            }
        }

        public static string btn_IsMultiLine
        {
            get
            {
                return ResourceManager.GetString("btn_IsMultiLine", resourceCulture);
            }
        }

        public static string btn_IsMultiLineTooltip
        {
            get
            {
                return ResourceManager.GetString("btn_IsMultiLineTooltip", resourceCulture);
            }
        }

        public static string btn_IsSharedScope
        {
            get
            {
                return ResourceManager.GetString("btn_IsSharedScope", resourceCulture);
            }
        }

        public static string btn_IsSharedScopeTooltip
        {
            get
            {
                return ResourceManager.GetString("btn_IsSharedScopeTooltip", resourceCulture);
            }
        }

        public static string btn_Remove
        {
            get
            {
                return ResourceManager.GetString("btn_Remove", resourceCulture);
            }
        }

        public static string btn_RemoveAll
        {
            get
            {
                return ResourceManager.GetString("btn_RemoveAll", resourceCulture);
            }
        }

        public static string btn_RemoveAllTooltip
        {
            get
            {
                return ResourceManager.GetString("btn_RemoveAllTooltip", resourceCulture);
            }
        }

        public static string btn_RemoveTooltip
        {
            get
            {
                return ResourceManager.GetString("btn_RemoveTooltip", resourceCulture);
            }
        }

        public static string btn_SaveSet
        {
            get
            {
                return ResourceManager.GetString("btn_SaveSet", resourceCulture);
            }
        }

        public static string btn_SaveSetTooltip
        {
            get
            {
                return ResourceManager.GetString("btn_SaveSetTooltip", resourceCulture);
            }
        }

        public static string btn_SelectAll
        {
            get
            {
                return ResourceManager.GetString("btn_SelectAll", resourceCulture);
            }
        }

        public static string btn_SelectAllTooltip
        {
            get
            {
                return ResourceManager.GetString("btn_SelectAllTooltip", resourceCulture);
            }
        }

        public static string btn_Settings
        {
            get
            {
                return ResourceManager.GetString("btn_Settings", resourceCulture);
            }
        }

        public static string btn_SettingsHeader
        {
            get
            {
                return ResourceManager.GetString("btn_SettingsHeader", resourceCulture);
            }
        }

        public static string btn_sheetSwitchToTooltip
        {
            get
            {
                return ResourceManager.GetString("btn_sheetSwitchToTooltip", resourceCulture);
            }
        }

        public static string btn_ShowDimensionNames
        {
            get
            {
                return ResourceManager.GetString("btn_ShowDimensionNames", resourceCulture);
            }
        }

        public static string btn_ShowDimensionNamesTooltip
        {
            get
            {
                return ResourceManager.GetString("btn_ShowDimensionNamesTooltip", resourceCulture);
            }
        }

        public static string btn_ShowDimensions
        {
            get
            {
                return ResourceManager.GetString("btn_ShowDimensions", resourceCulture);
            }
        }

        public static string btn_ShowDimensionsTooltip
        {
            get
            {
                return ResourceManager.GetString("btn_ShowDimensionsTooltip", resourceCulture);
            }
        }

        public static string btn_SwitchTo
        {
            get
            {
                return ResourceManager.GetString("btn_SwitchTo", resourceCulture);
            }
        }

        public static string btn_SwitchToDisabledContent
        {
            get
            {
                return ResourceManager.GetString("btn_SwitchToDisabledContent", resourceCulture);
            }
        }

        public static string btn_SwitchToDisabledHeader
        {
            get
            {
                return ResourceManager.GetString("btn_SwitchToDisabledHeader", resourceCulture);
            }
        }

        public static string btn_SwitchToHeader
        {
            get
            {
                return ResourceManager.GetString("btn_SwitchToHeader", resourceCulture);
            }
        }

        public static string btn_SwitchToTootip
        {
            get
            {
                return ResourceManager.GetString("btn_SwitchToTootip", resourceCulture);
            }
        }

        public static string Clear_MultiSets_Title
        {
            get
            {
                return ResourceManager.GetString("Clear_MultiSets_Title", resourceCulture);
            }
        }

        public static string ClearMultiSets_Body
        {
            get
            {
                return ResourceManager.GetString("ClearMultiSets_Body", resourceCulture);
            }
        }

        public static string RemoveMultiSets_Body
        {
            get
            {
                return ResourceManager.GetString("RemoveMultiSets_Body", resourceCulture);
            }
        }

        public static string RemoveMultiSets_Title
        {
            get
            {
                return ResourceManager.GetString("RemoveMultiSets_Title", resourceCulture);
            }
        }
        
        public static string SetAlreadyExists {
            get {
                return ResourceManager.GetString("SetAlreadyExists", resourceCulture);
            }
        }
    }
}
