/*
 * Members without explicit values take the previous value plus one. Inserting or reordering a
 * member shifts every later number and changes what stored numbers mean.
 */
using System;

namespace Prism.Service
{
    #region PrismAppearance/Definition attributes

    public enum PrismAppearanceAttributes
    {
        /// <summary>
        /// Numbered from 0: Second is 0 and CustomFieldCaptionValues is 9.
        /// </summary>
        Second,
        Minute,
        Hour,
        DateTimeDay,
        DateTimeMonth,
        DateTimeQuarter,
        DateTimeYear,
        DateTimeCustom,
        CustomFieldCaptionKeys,
        CustomFieldCaptionValues
    }

    #endregion

    #region Action attributes

    public enum PrismActionAttributes
    {
        /// <summary>
        /// These are 0 to 3 here but 9 to 12 in WidgetXCustomDataAttributes, so converting between
        /// the two enums by number does not match names.
        /// </summary>
        ActionType,
        ActionTitle,
        ActionValue,
        ActionDestination
    }

    #endregion

    #region Widget

    public enum WidgetType
    {
        /// <summary>
        /// Pivot starts at 1, so 0, the default of an unset WidgetType, names no kind. Label is 15
        /// and Custom jumps to 1000.
        /// </summary>
        Pivot = 1,
        Chart,
        DropDownSelector,
        Indicator,
        DateTimeCalendar,
        DateTimeRangeDropDown,
        DateTimeDropDown,
        Table,
        Button,
        Generic,
        List,
        Textbox,
        Image,
        Panel,
        Label,
        Custom = 1000,

        // Other names the desktop migration (001) and the Maestro widget factory (025) use for
        // the same widget kinds.
        ActionButton = Button,
        /// <summary>
        /// Each alias shares its target's number, so Enum.Parse("Gauge") gives Indicator's 4, and
        /// ToString on a shared value may return any of its names.
        /// </summary>
        SubmitButton = Button,
        ChartingWebControl = Chart,
        Calendar = DateTimeCalendar,
        Selector_DatepickerSelector = DateTimeDropDown,
        DatePicker = DateTimeDropDown,
        Selector_DaterangepickerSelector = DateTimeRangeDropDown,
        DateRangePicker = DateTimeRangeDropDown,
        MdData = DropDownSelector,
        DownDropCombo = DropDownSelector,
        Gauge = Indicator,
        KPITile = Indicator,
        Formatting_Image = Image,
        MembersSelector = List,
        ListBox = List,
        TableWebControl = Pivot,
        SelectorNumericBox = Textbox,
        Selector_TextSelector = Textbox,
        TextBox = Textbox,
        // Names the web storage (013 ORMDashboardHelper) uses for the same widget kinds.
        Datepicker = DateTimeCalendar,
        /// <summary>
        /// Enum.Parse is case-sensitive by default: "Datepicker" gives 5 while "DatePicker" gives
        /// 7.
        /// </summary>
        Datetimepicker = DateTimeDropDown,
        Dropdown = DropDownSelector,
        Kpi = Indicator,
        Listbox = List,
        TextArea = Textbox
    }

    #endregion

    #region WidgetXCustomData attributes

    /// <summary>
    /// defines the XML format for custom appearance
    /// </summary>
    public enum WidgetXCustomDataAttributes
    {
        Widgth,
        Height,
        AppearanceXML,                   
        DundasAppearanceXML,
        /// <summary>
        /// Background is set to 5, leaving 4 unnamed. Widgth to DundasAppearanceXML are 0 to 3, and
        /// IsMultiSelection ends at 13.
        /// </summary>
        Background = 5,
        ValueColor,                
        ScaleColor,
        Action,
        ActionType,
        ActionTitle,
        ActionValue,
        ActionDestination,
        IsMultiSelection
    }

    #endregion
}
