namespace LanveRel.InformationSharing.Resources {
    // Add or remove a member, edit your .ResX file then rerun ResGen
    // with the /str option, or rebuild your VS project.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class WpfTooltulItems {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal WpfTooltulItems() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LanveRel.InformationSharing.Resources.WpfTooltulItems", typeof(WpfTooltulItems).Assembly);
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

        public static string CollapseToCaption {
            get {
                return ResourceManager.GetString("CollapseToCaption", resourceCulture);
            }
        }

        public static string CollapseTooltip {
            get {
                return ResourceManager.GetString("CollapseTooltip", resourceCulture);
            }
        }

        public static string CollapseToTooltip {
            get {
                return ResourceManager.GetString("CollapseToTooltip", resourceCulture);
            }
        }

        public static string CopyTextToClipboardCaption {
            get {
                return ResourceManager.GetString("CopyTextToClipboardCaption", resourceCulture);
            }
        }

        public static string CopyTextToClipboardTooltip {
            get {
                return ResourceManager.GetString("CopyTextToClipboardTooltip", resourceCulture);
            }
        }

        public static string DrillDownTooltip {
            get {
                return ResourceManager.GetString("DrillDownTooltip", resourceCulture);
            }
        }

        public static string DrillToCaption {
            get {
                return ResourceManager.GetString("DrillToCaption", resourceCulture);
            }
        }

        public static string DrillToTooltip {
            get {
                return ResourceManager.GetString("DrillToTooltip", resourceCulture);
            }
        }

        public static string DrillUpToCaption {
            get {
                return ResourceManager.GetString("DrillUpToCaption", resourceCulture);
            }
        }

        public static string DrillUpTooltip {
            get {
                return ResourceManager.GetString("DrillUpTooltip", resourceCulture);
            }
        }

        public static string DrillUpToTooltip {
            get {
                return ResourceManager.GetString("DrillUpToTooltip", resourceCulture);
            }
        }

        public static string EditFilterCaption {
            get {
                return ResourceManager.GetString("EditFilterCaption", resourceCulture);
            }
        }

        public static string EditFilterTooltip {
            get {
                return ResourceManager.GetString("EditFilterTooltip", resourceCulture);
            }
        }

        public static string EditFormatting {
            get {
                return ResourceManager.GetString("EditFormatting", resourceCulture);
            }
        }

        public static string EditFormatting_EditRequest {
            get {
                return ResourceManager.GetString("EditFormatting_EditRequest", resourceCulture);
            }
        }

        public static string EditFormatting_EditRequestTooltip {
            get {
                return ResourceManager.GetString("EditFormatting_EditRequestTooltip", resourceCulture);
            }
        }

        public static string EditFormatting_NewRequest {
            get {
                return ResourceManager.GetString("EditFormatting_NewRequest", resourceCulture);
            }
        }

        public static string EditFormatting_NewRequestTooltip {
            get {
                return ResourceManager.GetString("EditFormatting_NewRequestTooltip", resourceCulture);
            }
        }

        public static string EditFormattingTooltip {
            get {
                return ResourceManager.GetString("EditFormattingTooltip", resourceCulture);
            }
        }

        public static string ExpandToCaption {
            get {
                return ResourceManager.GetString("ExpandToCaption", resourceCulture);
            }
        }

        public static string ExpandTooltip {
            get {
                return ResourceManager.GetString("ExpandTooltip", resourceCulture);
            }
        }

        public static string ExpandToTooltip {
            get {
                return ResourceManager.GetString("ExpandToTooltip", resourceCulture);
            }
        }

        public static string FilterCaption {
            get {
                return ResourceManager.GetString("FilterCaption", resourceCulture);
            }
        }

        public static string FilterDialogEditFilterTitle {
            get {
                return ResourceManager.GetString("FilterDialogEditFilterTitle", resourceCulture);
            }
        }

        public static string FilterDialogNewFilterTitle {
            get {
                return ResourceManager.GetString("FilterDialogNewFilterTitle", resourceCulture);
            }
        }

        public static string FilterHeader {
            get {
                return ResourceManager.GetString("FilterHeader", resourceCulture);
            }
        }

        public static string FilterTooltip {
            get {
                return ResourceManager.GetString("FilterTooltip", resourceCulture);
            }
        }

        public static string GridLayout_Header {
            get {
                return ResourceManager.GetString("GridLayout_Header", resourceCulture);
            }
        }

        public static string GridLayout_WrapText {
            get {
                return ResourceManager.GetString("GridLayout_WrapText", resourceCulture);
            }
        }

        public static string GridLayout_WrapTextTooltip {
            get {
                return ResourceManager.GetString("GridLayout_WrapTextTooltip", resourceCulture);
            }
        }

        public static string GridSubtotal_Header {
            get {
                return ResourceManager.GetString("GridSubtotal_Header", resourceCulture);
            }
        }

        public static string GridSubtotal_TotalAverage {
            get {
                return ResourceManager.GetString("GridSubtotal_TotalAverage", resourceCulture);
            }
        }

        public static string GridSubtotal_TotalAverage_Tooltip {
            get {
                return ResourceManager.GetString("GridSubtotal_TotalAverage_Tooltip", resourceCulture);
            }
        }

        public static string GridSubtotal_TotalCount {
            get {
                return ResourceManager.GetString("GridSubtotal_TotalCount", resourceCulture);
            }
        }

        public static string GridSubtotal_TotalCount_Tooltip {
            get {
                return ResourceManager.GetString("GridSubtotal_TotalCount_Tooltip", resourceCulture);
            }
        }

        public static string GridSubtotal_TotalMax {
            get {
                return ResourceManager.GetString("GridSubtotal_TotalMax", resourceCulture);
            }
        }

        public static string GridSubtotal_TotalMax_Tooltip {
            get {
                return ResourceManager.GetString("GridSubtotal_TotalMax_Tooltip", resourceCulture);
            }
        }

        public static string GridSubtotal_TotalMin {
            get {
                return ResourceManager.GetString("GridSubtotal_TotalMin", resourceCulture);
            }
        }

        public static string GridSubtotal_TotalMin_Tooltip {
            get {
                return ResourceManager.GetString("GridSubtotal_TotalMin_Tooltip", resourceCulture);
            }
        }

        public static string GridSubtotal_TotalSum {
            get {
                return ResourceManager.GetString("GridSubtotal_TotalSum", resourceCulture);
            }
        }

        public static string GridSubtotal_TotalSum_Tooltip {
            get {
                return ResourceManager.GetString("GridSubtotal_TotalSum_Tooltip", resourceCulture);
            }
        }

        public static string NewQuickFunctionCaption {
            get {
                return ResourceManager.GetString("NewQuickFunctionCaption", resourceCulture);
            }
        }

        public static string NewQuickFunctionTooltip {
            get {
                return ResourceManager.GetString("NewQuickFunctionTooltip", resourceCulture);
            }
        }

        public static string NewQuickFunctionUncheckTooltip {
            get {
                return ResourceManager.GetString("NewQuickFunctionUncheckTooltip", resourceCulture);
            }
        }

        public static string PopFilterCaption {
            get {
                return ResourceManager.GetString("PopFilterCaption", resourceCulture);
            }
        }

        public static string PopFilterTooltip {
            get {
                return ResourceManager.GetString("PopFilterTooltip", resourceCulture);
            }
        }

        public static string QuickFunctionGroup_ChangeOverTime {
            get {
                return ResourceManager.GetString("QuickFunctionGroup_ChangeOverTime", resourceCulture);
            }
        }

        public static string QuickFunctionGroup_PercentileChangeOverTime {
            get {
                return ResourceManager.GetString("QuickFunctionGroup_PercentileChangeOverTime", resourceCulture);
            }
        }

        public static string QuickFunctionGroup_RunningAverage {
            get {
                return ResourceManager.GetString("QuickFunctionGroup_RunningAverage", resourceCulture);
            }
        }

        public static string QuickFunctionGroup_RunningSum {
            get {
                return ResourceManager.GetString("QuickFunctionGroup_RunningSum", resourceCulture);
            }
        }

        public static string QuickFunctionGroupName_PastValues {
            get {
                return ResourceManager.GetString("QuickFunctionGroupName_PastValues", resourceCulture);
            }
        }

        public static string QuickFunctionName_Contribution {
            get {
                return ResourceManager.GetString("QuickFunctionName_Contribution", resourceCulture);
            }
        }

        public static string QuickFunctionName_DiffPastMonth {
            get {
                return ResourceManager.GetString("QuickFunctionName_DiffPastMonth", resourceCulture);
            }
        }

        public static string QuickFunctionName_DiffPastPeriod {
            get {
                return ResourceManager.GetString("QuickFunctionName_DiffPastPeriod", resourceCulture);
            }
        }

        public static string QuickFunctionName_DiffPastQuarter {
            get {
                return ResourceManager.GetString("QuickFunctionName_DiffPastQuarter", resourceCulture);
            }
        }

        public static string QuickFunctionName_DiffPastWeek {
            get {
                return ResourceManager.GetString("QuickFunctionName_DiffPastWeek", resourceCulture);
            }
        }

        public static string QuickFunctionName_DiffPastYear {
            get {
                return ResourceManager.GetString("QuickFunctionName_DiffPastYear", resourceCulture);
            }
        }

        public static string QuickFunctionName_Growth {
            get {
                return ResourceManager.GetString("QuickFunctionName_Growth", resourceCulture);
            }
        }

        public static string QuickFunctionName_GrowthPastMonth {
            get {
                return ResourceManager.GetString("QuickFunctionName_GrowthPastMonth", resourceCulture);
            }
        }

        public static string QuickFunctionName_GrowthPastQuarter {
            get {
                return ResourceManager.GetString("QuickFunctionName_GrowthPastQuarter", resourceCulture);
            }
        }

        public static string QuickFunctionName_GrowthPastWeek {
            get {
                return ResourceManager.GetString("QuickFunctionName_GrowthPastWeek", resourceCulture);
            }
        }

        public static string QuickFunctionName_GrowthPastYear {
            get {
                return ResourceManager.GetString("QuickFunctionName_GrowthPastYear", resourceCulture);
            }
        }

        public static string QuickFunctionName_GrowthRate {
            get {
                return ResourceManager.GetString("QuickFunctionName_GrowthRate", resourceCulture);
            }
        }

        public static string QuickFunctionName_MTDAvg {
            get {
                return ResourceManager.GetString("QuickFunctionName_MTDAvg", resourceCulture);
            }
        }

        public static string QuickFunctionName_MTDSum {
            get {
                return ResourceManager.GetString("QuickFunctionName_MTDSum", resourceCulture);
            }
        }

        public static string QuickFunctionName_PastDay {
            get {
                return ResourceManager.GetString("QuickFunctionName_PastDay", resourceCulture);
            }
        }

        public static string QuickFunctionName_PastMonth {
            get {
                return ResourceManager.GetString("QuickFunctionName_PastMonth", resourceCulture);
            }
        }

        public static string QuickFunctionName_PastQuarter {
            get {
                return ResourceManager.GetString("QuickFunctionName_PastQuarter", resourceCulture);
            }
        }

        public static string QuickFunctionName_PastWeek {
            get {
                return ResourceManager.GetString("QuickFunctionName_PastWeek", resourceCulture);
            }
        }

        public static string QuickFunctionName_PastYear {
            get {
                return ResourceManager.GetString("QuickFunctionName_PastYear", resourceCulture);
            }
        }

        public static string QuickFunctionName_QTDAvg {
            get {
                return ResourceManager.GetString("QuickFunctionName_QTDAvg", resourceCulture);
            }
        }

        public static string QuickFunctionName_QTDSum {
            get {
                return ResourceManager.GetString("QuickFunctionName_QTDSum", resourceCulture);
            }
        }

        public static string QuickFunctionName_RPAvg {
            get {
                return ResourceManager.GetString("QuickFunctionName_RPAvg", resourceCulture);
            }
        }

        public static string QuickFunctionName_RPSum {
            get {
                return ResourceManager.GetString("QuickFunctionName_RPSum", resourceCulture);
            }
        }

        public static string QuickFunctionName_YTDAvg {
            get {
                return ResourceManager.GetString("QuickFunctionName_YTDAvg", resourceCulture);
            }
        }

        public static string QuickFunctionName_YTDSum {
            get {
                return ResourceManager.GetString("QuickFunctionName_YTDSum", resourceCulture);
            }
        }

        public static string RowBasedSortCaption {
            get {
                return ResourceManager.GetString("RowBasedSortCaption", resourceCulture);
            }
        }

        public static string RowBasedSortTooltip {
            get {
                return ResourceManager.GetString("RowBasedSortTooltip", resourceCulture);
            }
        }

        public static string SortAscendingCaption {
            get {
                return ResourceManager.GetString("SortAscendingCaption", resourceCulture);
            }
        }

        public static string SortAscendingTooltip {
            get {
                return ResourceManager.GetString("SortAscendingTooltip", resourceCulture);
            }
        }

        public static string SortDescendingCaption {
            get {
                return ResourceManager.GetString("SortDescendingCaption", resourceCulture);
            }
        }

        public static string SortDescendingTooltip {
            get {
                return ResourceManager.GetString("SortDescendingTooltip", resourceCulture);
            }
        }

        public static string SortHeader {
            get {
                return ResourceManager.GetString("SortHeader", resourceCulture);
            }
        }

        public static string SortNaturalCaption {
            get {
                return ResourceManager.GetString("SortNaturalCaption", resourceCulture);
            }
        }

        public static string SortNaturalTooltip {
            get {
                return ResourceManager.GetString("SortNaturalTooltip", resourceCulture);
            }
        }
    }
}
