namespace Prism.Runtime.Common.Resources.Menus
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    using System.Runtime.CompilerServices;
    
    
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode(), CompilerGenerated()]
    public class IS_QuestionComposition {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        internal IS_QuestionComposition() {
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Prism.Runtime.Common.Resources.Menus.IS_QuestionComposition", typeof(IS_QuestionComposition).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ByEditor_AddMeasuredValue {
            get {
                return ResourceManager.GetString("ByEditor_AddMeasuredValue", resourceCulture);
            }
        }
        
        public static string ByEditor_RemoveMeasuredValue {
            get {
                return ResourceManager.GetString("ByEditor_RemoveMeasuredValue", resourceCulture);
            }
        }
        
        public static string FilterEditor_AddCriteria {
            get {
                return ResourceManager.GetString("FilterEditor_AddCriteria", resourceCulture);
            }
        }
        
        public static string FilterEditor_AddCriteriaGroup {
            get {
                return ResourceManager.GetString("FilterEditor_AddCriteriaGroup", resourceCulture);
            }
        }
        
        public static string FilterEditor_RemoveCriteria {
            get {
                return ResourceManager.GetString("FilterEditor_RemoveCriteria", resourceCulture);
            }
        }
        
        public static string FilterEditor_RemoveCriteriaGroup {
            get {
                return ResourceManager.GetString("FilterEditor_RemoveCriteriaGroup", resourceCulture);
            }
        }
        
        public static string MeasuredValue_AssignNewVariable {
            get {
                return ResourceManager.GetString("MeasuredValue_AssignNewVariable", resourceCulture);
            }
        }
        
        public static string MeasuredValue_AssignVariable {
            get {
                return ResourceManager.GetString("MeasuredValue_AssignVariable", resourceCulture);
            }
        }
        
        public static string MeasuredValue_EditVariable {
            get {
                return ResourceManager.GetString("MeasuredValue_EditVariable", resourceCulture);
            }
        }
        
        public static string Parameter_AssignNewVariable {
            get {
                return ResourceManager.GetString("Parameter_AssignNewVariable", resourceCulture);
            }
        }
        
        public static string Parameter_AssignVariable {
            get {
                return ResourceManager.GetString("Parameter_AssignVariable", resourceCulture);
            }
        }
        
        public static string Parameter_EditVariable {
            get {
                return ResourceManager.GetString("Parameter_EditVariable", resourceCulture);
            }
        }
        
        public static string Parameter_UnassignParameter {
            get {
                return ResourceManager.GetString("Parameter_UnassignParameter", resourceCulture);
            }
        }
    }
    
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode(), CompilerGenerated()]
    public class IS_Canvas {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        internal IS_Canvas() {
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("Prism.Runtime.Common.Resources.Menus.IS_Canvas", typeof(IS_Canvas).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string InsertSlicerItems {
            get {
                return ResourceManager.GetString("InsertSlicerItems", resourceCulture);
            }
        }
        
        public static string InsertWidgetItems {
            get {
                return ResourceManager.GetString("InsertWidgetItems", resourceCulture);
            }
        }
        
        public static string PageSize {
            get {
                return ResourceManager.GetString("PageSize", resourceCulture);
            }
        }
        
        public static string PageSize_Tooltip {
            get {
                return ResourceManager.GetString("PageSize_Tooltip", resourceCulture);
            }
        }
        
        public static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }
        
        public static string Paste_Tooltip {
            get {
                return ResourceManager.GetString("Paste_Tooltip", resourceCulture);
            }
        }
        
        public static string Preferences {
            get {
                return ResourceManager.GetString("Preferences", resourceCulture);
            }
        }
        
        public static string SelectAll {
            get {
                return ResourceManager.GetString("SelectAll", resourceCulture);
            }
        }
        
        public static string SelectAll_Tooltip {
            get {
                return ResourceManager.GetString("SelectAll_Tooltip", resourceCulture);
            }
        }
        
        public static string Snap {
            get {
                return ResourceManager.GetString("Snap", resourceCulture);
            }
        }
        
        public static string Snap_Tooltip {
            get {
                return ResourceManager.GetString("Snap_Tooltip", resourceCulture);
            }
        }
    }
}
