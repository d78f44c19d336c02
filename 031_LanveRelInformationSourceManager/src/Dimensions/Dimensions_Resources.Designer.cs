namespace LanveRel.InformationSourceManager.Dimensions
{
    #pragma warning disable 1591
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан с помощью класса StronglyTypedResourceBuilder
    // класс с помощью таких средств, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX, а затем перезапустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Dimensions_Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Dimensions_Resources() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, используемого этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LanveRel.InformationSourceManager.Dimensions.Dimensions_Resources", typeof(Dimensions_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentCulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Avg.
        /// </summary>
        public static string Avg {
            get {
                return ResourceManager.GetString("Avg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Count.
        /// </summary>
        public static string Count {
            get {
                return ResourceManager.GetString("Count", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Count days.
        /// </summary>
        public static string CountDays {
            get {
                return ResourceManager.GetString("CountDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Count days of week.
        /// </summary>
        public static string CountDaysOfWeek {
            get {
                return ResourceManager.GetString("CountDaysOfWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Days count.
        /// </summary>
        public static string CountDuplicateDays {
            get {
                return ResourceManager.GetString("CountDuplicateDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Days of week count.
        /// </summary>
        public static string CountDuplicateDaysOfWeek {
            get {
                return ResourceManager.GetString("CountDuplicateDaysOfWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Months count.
        /// </summary>
        public static string CountDuplicateMonths {
            get {
                return ResourceManager.GetString("CountDuplicateMonths", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Quarters count.
        /// </summary>
        public static string CountDuplicateQuarters {
            get {
                return ResourceManager.GetString("CountDuplicateQuarters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Duplicates count.
        /// </summary>
        public static string CountDuplicates {
            get {
                return ResourceManager.GetString("CountDuplicates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Weeks count.
        /// </summary>
        public static string CountDuplicateWeeks {
            get {
                return ResourceManager.GetString("CountDuplicateWeeks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Years count.
        /// </summary>
        public static string CountDuplicateYears {
            get {
                return ResourceManager.GetString("CountDuplicateYears", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Count months.
        /// </summary>
        public static string CountMonths {
            get {
                return ResourceManager.GetString("CountMonths", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Count quarters.
        /// </summary>
        public static string CountQuarters {
            get {
                return ResourceManager.GetString("CountQuarters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Count weeks.
        /// </summary>
        public static string CountWeeks {
            get {
                return ResourceManager.GetString("CountWeeks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Count years.
        /// </summary>
        public static string CountYears {
            get {
                return ResourceManager.GetString("CountYears", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Days.
        /// </summary>
        public static string Days {
            get {
                return ResourceManager.GetString("Days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Days of week.
        /// </summary>
        public static string DaysOfWeek {
            get {
                return ResourceManager.GetString("DaysOfWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Days.
        /// </summary>
        public static string DimensionCaption_Time_Days {
            get {
                return ResourceManager.GetString("DimensionCaption_Time_Days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Months.
        /// </summary>
        public static string DimensionCaption_Time_Months {
            get {
                return ResourceManager.GetString("DimensionCaption_Time_Months", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Quarters.
        /// </summary>
        public static string DimensionCaption_Time_Quarters {
            get {
                return ResourceManager.GetString("DimensionCaption_Time_Quarters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Years.
        /// </summary>
        public static string DimensionCaption_Time_Years {
            get {
                return ResourceManager.GetString("DimensionCaption_Time_Years", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Date.
        /// </summary>
        public static string DimensionTableColumn_DayDate {
            get {
                return ResourceManager.GetString("DimensionTableColumn_DayDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Day.
        /// </summary>
        public static string DimensionTableColumn_Days {
            get {
                return ResourceManager.GetString("DimensionTableColumn_Days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Hours.
        /// </summary>
        public static string DimensionTableColumn_Hours {
            get {
                return ResourceManager.GetString("DimensionTableColumn_Hours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Minutes.
        /// </summary>
        public static string DimensionTableColumn_Minutes {
            get {
                return ResourceManager.GetString("DimensionTableColumn_Minutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Date.
        /// </summary>
        public static string DimensionTableColumn_MonthDate {
            get {
                return ResourceManager.GetString("DimensionTableColumn_MonthDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Month.
        /// </summary>
        public static string DimensionTableColumn_Months {
            get {
                return ResourceManager.GetString("DimensionTableColumn_Months", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Date.
        /// </summary>
        public static string DimensionTableColumn_QuarterDate {
            get {
                return ResourceManager.GetString("DimensionTableColumn_QuarterDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Quarters.
        /// </summary>
        public static string DimensionTableColumn_Quarters {
            get {
                return ResourceManager.GetString("DimensionTableColumn_Quarters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Seconds.
        /// </summary>
        public static string DimensionTableColumn_Seconds {
            get {
                return ResourceManager.GetString("DimensionTableColumn_Seconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Weekdays.
        /// </summary>
        public static string DimensionTableColumn_Weekdays {
            get {
                return ResourceManager.GetString("DimensionTableColumn_Weekdays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Weeks.
        /// </summary>
        public static string DimensionTableColumn_WeekOfYear {
            get {
                return ResourceManager.GetString("DimensionTableColumn_WeekOfYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Date.
        /// </summary>
        public static string DimensionTableColumn_YearDate {
            get {
                return ResourceManager.GetString("DimensionTableColumn_YearDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Year.
        /// </summary>
        public static string DimensionTableColumn_Years {
            get {
                return ResourceManager.GetString("DimensionTableColumn_Years", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Key.
        /// </summary>
        public static string DimensionTableKey {
            get {
                return ResourceManager.GetString("DimensionTableKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Value.
        /// </summary>
        public static string DimensionTableValue {
            get {
                return ResourceManager.GetString("DimensionTableValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Hours.
        /// </summary>
        public static string Hours {
            get {
                return ResourceManager.GetString("Hours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Max.
        /// </summary>
        public static string Max {
            get {
                return ResourceManager.GetString("Max", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Measures.
        /// </summary>
        public static string MEASURE_DIMENSION_NAME {
            get {
                return ResourceManager.GetString("MEASURE_DIMENSION_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Measure.
        /// </summary>
        public static string MEASURE_LEVEL_NAME {
            get {
                return ResourceManager.GetString("MEASURE_LEVEL_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Min.
        /// </summary>
        public static string Min {
            get {
                return ResourceManager.GetString("Min", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Minutes.
        /// </summary>
        public static string Minutes {
            get {
                return ResourceManager.GetString("Minutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Months.
        /// </summary>
        public static string Months {
            get {
                return ResourceManager.GetString("Months", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Calendar.
        /// </summary>
        public static string POSTFIX_Calendar {
            get {
                return ResourceManager.GetString("POSTFIX_Calendar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Days.
        /// </summary>
        public static string POSTFIX_Days {
            get {
                return ResourceManager.GetString("POSTFIX_Days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Hours.
        /// </summary>
        public static string POSTFIX_Hours {
            get {
                return ResourceManager.GetString("POSTFIX_Hours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Minutes.
        /// </summary>
        public static string POSTFIX_Minutes {
            get {
                return ResourceManager.GetString("POSTFIX_Minutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Months.
        /// </summary>
        public static string POSTFIX_Months {
            get {
                return ResourceManager.GetString("POSTFIX_Months", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Quarters.
        /// </summary>
        public static string POSTFIX_Quarters {
            get {
                return ResourceManager.GetString("POSTFIX_Quarters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Seconds.
        /// </summary>
        public static string POSTFIX_Seconds {
            get {
                return ResourceManager.GetString("POSTFIX_Seconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Timestamp.
        /// </summary>
        public static string POSTFIX_Timestamp {
            get {
                return ResourceManager.GetString("POSTFIX_Timestamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Weekdays.
        /// </summary>
        public static string POSTFIX_Weekdays {
            get {
                return ResourceManager.GetString("POSTFIX_Weekdays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Weeks.
        /// </summary>
        public static string POSTFIX_Weeks {
            get {
                return ResourceManager.GetString("POSTFIX_Weeks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Years.
        /// </summary>
        public static string POSTFIX_Years {
            get {
                return ResourceManager.GetString("POSTFIX_Years", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на All.
        /// </summary>
        public static string PREFIX_All {
            get {
                return ResourceManager.GetString("PREFIX_All", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Calendar.
        /// </summary>
        public static string PREFIX_Calendar {
            get {
                return ResourceManager.GetString("PREFIX_Calendar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Days.
        /// </summary>
        public static string PREFIX_Days {
            get {
                return ResourceManager.GetString("PREFIX_Days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на _tlibrary_days_.
        /// </summary>
        public static string PREFIX_DimensionTableName {
            get {
                return ResourceManager.GetString("PREFIX_DimensionTableName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Hours.
        /// </summary>
        public static string PREFIX_Hours {
            get {
                return ResourceManager.GetString("PREFIX_Hours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Minutes.
        /// </summary>
        public static string PREFIX_Minutes {
            get {
                return ResourceManager.GetString("PREFIX_Minutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Month.
        /// </summary>
        public static string PREFIX_Months {
            get {
                return ResourceManager.GetString("PREFIX_Months", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Quarter.
        /// </summary>
        public static string PREFIX_Quarters {
            get {
                return ResourceManager.GetString("PREFIX_Quarters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Seconds.
        /// </summary>
        public static string PREFIX_Seconds {
            get {
                return ResourceManager.GetString("PREFIX_Seconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Timestamp.
        /// </summary>
        public static string PREFIX_Timestamp {
            get {
                return ResourceManager.GetString("PREFIX_Timestamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Weekday.
        /// </summary>
        public static string PREFIX_Weekdays {
            get {
                return ResourceManager.GetString("PREFIX_Weekdays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Week.
        /// </summary>
        public static string PREFIX_Weeks {
            get {
                return ResourceManager.GetString("PREFIX_Weeks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Year.
        /// </summary>
        public static string PREFIX_Years {
            get {
                return ResourceManager.GetString("PREFIX_Years", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Quarters.
        /// </summary>
        public static string Quarters {
            get {
                return ResourceManager.GetString("Quarters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Seconds.
        /// </summary>
        public static string Seconds {
            get {
                return ResourceManager.GetString("Seconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Sum.
        /// </summary>
        public static string Sum {
            get {
                return ResourceManager.GetString("Sum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Weeks.
        /// </summary>
        public static string Weeks {
            get {
                return ResourceManager.GetString("Weeks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Years.
        /// </summary>
        public static string Years {
            get {
                return ResourceManager.GetString("Years", resourceCulture);
            }
        }
    }
}
