namespace LanveRel.InformationSharing.Resources {
    /// <summary>
    ///   Translatable strings for using in Databound Properties
    ///   Base File, DataBoundProperties, en_US
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class DataboundProperties {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DataboundProperties() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LanveRel.InformationSharing.Resources.DataboundProperties", typeof(DataboundProperties).Assembly);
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
        ///   Looks up a localized string similar to Data Point (Line chart).
        /// </summary>
        internal static string ChartDataPointFormatName {
            get {
                return ResourceManager.GetString("ChartDataPointFormatName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Point Highlight (Line chart).
        /// </summary>
        internal static string ChartDataPointHighlightFormatName {
            get {
                return ResourceManager.GetString("ChartDataPointHighlightFormatName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Width in Marker.
        /// </summary>
        internal static string DataBarFormatName {
            get {
                return ResourceManager.GetString("DataBarFormatName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Defines the Width of the Marker.
        /// </summary>
        internal static string DataBarMetadataDesc {
            get {
                return ResourceManager.GetString("DataBarMetadataDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Appearance.
        /// </summary>
        internal static string DataBarMetadataGroup {
            get {
                return ResourceManager.GetString("DataBarMetadataGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Marker Width.
        /// </summary>
        internal static string DataBarMetadataTitle {
            get {
                return ResourceManager.GetString("DataBarMetadataTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Diameter in Marker.
        /// </summary>
        internal static string DataCircleFormatName {
            get {
                return ResourceManager.GetString("DataCircleFormatName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Defines the Diameter of the Marker.
        /// </summary>
        internal static string DataCircleMetadataDesc {
            get {
                return ResourceManager.GetString("DataCircleMetadataDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Appearance.
        /// </summary>
        internal static string DataCircleMetadataGroup {
            get {
                return ResourceManager.GetString("DataCircleMetadataGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Marker Diameter.
        /// </summary>
        internal static string DataCircleMetadataTitle {
            get {
                return ResourceManager.GetString("DataCircleMetadataTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Defines the Size of the Marker.
        /// </summary>
        internal static string DataPointSizeDesc {
            get {
                return ResourceManager.GetString("DataPointSizeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Appearance.
        /// </summary>
        internal static string DataPointSizeGroup {
            get {
                return ResourceManager.GetString("DataPointSizeGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Marker Size.
        /// </summary>
        internal static string DataPointSizeTitle {
            get {
                return ResourceManager.GetString("DataPointSizeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Length of Side in Marker.
        /// </summary>
        internal static string DataSquareFormatName {
            get {
                return ResourceManager.GetString("DataSquareFormatName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Defines the Length of Side of the Marker.
        /// </summary>
        internal static string DataSquareMetadataDesc {
            get {
                return ResourceManager.GetString("DataSquareMetadataDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Appearance.
        /// </summary>
        internal static string DataSquareMetadataGroup {
            get {
                return ResourceManager.GetString("DataSquareMetadataGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Marker Length of Side.
        /// </summary>
        internal static string DataSquareMetadataTitle {
            get {
                return ResourceManager.GetString("DataSquareMetadataTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List Item.
        /// </summary>
        internal static string ListItemFormatName {
            get {
                return ResourceManager.GetString("ListItemFormatName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List Item Highlight.
        /// </summary>
        internal static string ListItemHighlightFormatName {
            get {
                return ResourceManager.GetString("ListItemHighlightFormatName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Defines the Background Color of the Marker.
        /// </summary>
        internal static string MarkerBackgroundColorDesc {
            get {
                return ResourceManager.GetString("MarkerBackgroundColorDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Appearance.
        /// </summary>
        internal static string MarkerBackgroundColorGroup {
            get {
                return ResourceManager.GetString("MarkerBackgroundColorGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Marker Background Color.
        /// </summary>
        internal static string MarkerBackgroundColorTitle {
            get {
                return ResourceManager.GetString("MarkerBackgroundColorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Defines the Border Color of the Marker.
        /// </summary>
        internal static string MarkerBorderColorDesc {
            get {
                return ResourceManager.GetString("MarkerBorderColorDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Appearance.
        /// </summary>
        internal static string MarkerBorderColorGroup {
            get {
                return ResourceManager.GetString("MarkerBorderColorGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Marker Border Color.
        /// </summary>
        internal static string MarkerBorderColorTitle {
            get {
                return ResourceManager.GetString("MarkerBorderColorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Defines the Opacity of the Marker.
        /// </summary>
        internal static string MarkerSizeDesc {
            get {
                return ResourceManager.GetString("MarkerSizeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Appearance.
        /// </summary>
        internal static string MarkerSizeGroup {
            get {
                return ResourceManager.GetString("MarkerSizeGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Marker Opacity.
        /// </summary>
        internal static string MarkerSizeTitle {
            get {
                return ResourceManager.GetString("MarkerSizeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Currency.
        /// </summary>
        internal static string mask_numeric_currency_name {
            get {
                return ResourceManager.GetString("mask_numeric_currency_name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom.
        /// </summary>
        internal static string mask_numeric_custom_name {
            get {
                return ResourceManager.GetString("mask_numeric_custom_name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number.
        /// </summary>
        internal static string mask_numeric_number_name {
            get {
                return ResourceManager.GetString("mask_numeric_number_name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Percentage.
        /// </summary>
        internal static string mask_numeric_percentage_name {
            get {
                return ResourceManager.GetString("mask_numeric_percentage_name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cell (Pivot Table).
        /// </summary>
        internal static string PivotCellFormatName {
            get {
                return ResourceManager.GetString("PivotCellFormatName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cell Highlight (Pivot Table).
        /// </summary>
        internal static string PivotCellHighlightFormatName {
            get {
                return ResourceManager.GetString("PivotCellHighlightFormatName", resourceCulture);
            }
        }
    }
}
