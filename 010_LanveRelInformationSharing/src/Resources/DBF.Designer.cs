namespace LanveRel.InformationSharing.Resources {
    /// <summary>
    ///   Translatable strings for using in DataBound formats
    ///   Base File, DataBoundAssociation, en_US
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class DBF {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DBF() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LanveRel.InformationSharing.Resources.DBF", typeof(DBF).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apply.
        /// </summary>
        internal static string MetadataMenu_Apply {
            get {
                return ResourceManager.GetString("MetadataMenu_Apply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clipboard.
        /// </summary>
        internal static string MetadataMenu_Clipboard {
            get {
                return ResourceManager.GetString("MetadataMenu_Clipboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Formats.
        /// </summary>
        internal static string MetadataMenu_CopyFormats {
            get {
                return ResourceManager.GetString("MetadataMenu_CopyFormats", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copy Formats.
        /// </summary>
        internal static string MetadataMenu_CopyFormatsTooltip {
            get {
                return ResourceManager.GetString("MetadataMenu_CopyFormatsTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manage.
        /// </summary>
        internal static string MetadataMenu_Manage {
            get {
                return ResourceManager.GetString("MetadataMenu_Manage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Paste Formats.
        /// </summary>
        internal static string MetadataMenu_PasteFormats {
            get {
                return ResourceManager.GetString("MetadataMenu_PasteFormats", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Paste Formats.
        /// </summary>
        internal static string MetadataMenu_PasteFormatsTooltip {
            get {
                return ResourceManager.GetString("MetadataMenu_PasteFormatsTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Formats.
        /// </summary>
        internal static string MetadataMenu_Root {
            get {
                return ResourceManager.GetString("MetadataMenu_Root", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No formats available.
        /// </summary>
        internal static string MetadataMenu_RootEmpty {
            get {
                return ResourceManager.GetString("MetadataMenu_RootEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Style Manager...
        /// </summary>
        internal static string MetadataMenu_StyleManager {
            get {
                return ResourceManager.GetString("MetadataMenu_StyleManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Style Manager.
        /// </summary>
        internal static string MetadataMenu_StyleManagerTooltip {
            get {
                return ResourceManager.GetString("MetadataMenu_StyleManagerTooltip", resourceCulture);
            }
        }
    }
}
