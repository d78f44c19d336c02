namespace LanveRel.Abacus.UI.Resources.Localized {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    
    
    /// <summary>
    /// Strongly-typed resource class for looking up localized strings of the pre/post execution plugins dialog.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    public class PrePostPlugins {
        
        private static ResourceManager resourceMan;
        
        private static CultureInfo resourceCulture;
        
        internal PrePostPlugins() {
        }
        
        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager {
            get {
                if (ReferenceEquals(resourceMan, null)) {
                    resourceMan = new ResourceManager("LanveRel.Abacus.UI.Resources.Localized.PrePostPlugins", typeof(PrePostPlugins).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Overrides the current thread's UI culture for all resource lookups using this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        public static string Add {
            get { return ResourceManager.GetString("Add", resourceCulture); }
        }
        
        public static string Clear {
            get { return ResourceManager.GetString("Clear", resourceCulture); }
        }
        
        public static string Close {
            get { return ResourceManager.GetString("Close", resourceCulture); }
        }
        
        public static string EditPluginArguments_Tooltip {
            get { return ResourceManager.GetString("EditPluginArguments_Tooltip", resourceCulture); }
        }
        
        public static string EmptyPluginNameNotification {
            get { return ResourceManager.GetString("EmptyPluginNameNotification", resourceCulture); }
        }
        
        public static string link_edit {
            get { return ResourceManager.GetString("link_edit", resourceCulture); }
        }
        
        public static string link_editPlugins {
            get { return ResourceManager.GetString("link_editPlugins", resourceCulture); }
        }
        
        public static string PostExecutionPlugin_DefaultName {
            get { return ResourceManager.GetString("PostExecutionPlugin_DefaultName", resourceCulture); }
        }
        
        public static string PostExecutionPlugins_Title {
            get { return ResourceManager.GetString("PostExecutionPlugins_Title", resourceCulture); }
        }
        
        public static string PreExecutionPlugin_DefaultName {
            get { return ResourceManager.GetString("PreExecutionPlugin_DefaultName", resourceCulture); }
        }
        
        public static string PreExecutionPlugins_Title {
            get { return ResourceManager.GetString("PreExecutionPlugins_Title", resourceCulture); }
        }
        
        public static string RemovePlugin_Tooltip {
            get { return ResourceManager.GetString("RemovePlugin_Tooltip", resourceCulture); }
        }
        
        public static string WindowTitle {
            get { return ResourceManager.GetString("WindowTitle", resourceCulture); }
        }
        
        public static string WindowTitleWithCloud {
            get { return ResourceManager.GetString("WindowTitleWithCloud", resourceCulture); }
        }
    }
}
