// Stand-in for DevComponents DotNetBar (DevComponents.Editors namespaces): IntegerInput and DateTimeInput editors.
using System;
using System.Windows.Forms;

namespace DevComponents.Editors
{
    public class IntegerInput : NumericUpDown
    {
        public IntegerInput() { Minimum = int.MinValue; Maximum = int.MaxValue; DecimalPlaces = 0; }
        public new int Value { get => (int)base.Value; set => base.Value = value; }
        public int MinValue { get => (int)Minimum; set => Minimum = value; }
        public int MaxValue { get => (int)Maximum; set => Maximum = value; }
        /// <summary>
        /// ShowUpDown is only stored: the spin buttons always show here, unlike DotNetBar, which
        /// hides them when it is false.
        /// </summary>
        public bool ShowUpDown { get; set; } = true;
        public eHorizontalAlignment InputHorizontalAlignment { get => (eHorizontalAlignment)(int)TextAlign; set => TextAlign = (HorizontalAlignment)(int)value; }
        public DevComponents.DotNetBar.ElementStyle BackgroundStyle { get; } = new DevComponents.DotNetBar.ElementStyle();
    }
}

namespace DevComponents.Editors.DateTimeAdv
{
    public class DateTimeInput : DateTimePicker
    {
        public new eDateTimePickerFormat Format
        {
            get => base.Format == DateTimePickerFormat.Long ? eDateTimePickerFormat.Long : base.Format == DateTimePickerFormat.Short ? eDateTimePickerFormat.Short : base.Format == DateTimePickerFormat.Time ? eDateTimePickerFormat.LongTime : eDateTimePickerFormat.Custom;
            // Setting ShortTime gives the WinForms Time format, which reads back as LongTime, so
            // ShortTime is lost on a round trip here, unlike DotNetBar, where the property keeps
            // the value set.
            set => base.Format = value == eDateTimePickerFormat.Long ? DateTimePickerFormat.Long : value == eDateTimePickerFormat.Short ? DateTimePickerFormat.Short : value == eDateTimePickerFormat.Custom ? DateTimePickerFormat.Custom : DateTimePickerFormat.Time;
        }
        public eHorizontalAlignment InputHorizontalAlignment { get; set; }
        public DevComponents.DotNetBar.ElementStyle BackgroundStyle { get; } = new DevComponents.DotNetBar.ElementStyle();
        public bool IsEmpty => !Checked && ShowCheckBox;
        public MonthCalendarSettings MonthCalendar { get; } = new MonthCalendarSettings();
        /// <summary>The drop-down button: hiding it turns the picker into up-down editing.</summary>
        public InputButtonSettings ButtonDropDown { get; }
        public DateTimeInput() { ButtonDropDown = new InputButtonSettings(v => ShowUpDown = !v); }
    }

    public class InputButtonSettings
    {
        private readonly System.Action<bool> _apply;
        private bool _visible = true;
        internal InputButtonSettings(System.Action<bool> apply) { _apply = apply; }
        public bool Visible { get => _visible; set { _visible = value; _apply?.Invoke(value); } }
    }

    /// <summary>Settings of the drop-down month calendar.</summary>
    public class MonthCalendarSettings
    {
        public DateTime[] AnnuallyMarkedDates { get; set; } = new DateTime[0];
        public DateTime[] MonthlyMarkedDates { get; set; } = new DateTime[0];
        public DateTime[] MarkedDates { get; set; } = new DateTime[0];
        public DateTime DisplayMonth { get; set; }
        public bool ClearButtonVisible { get; set; }
        public bool TodayButtonVisible { get; set; }
        public DevComponents.DotNetBar.ElementStyle CommandsBackgroundStyle { get; } = new DevComponents.DotNetBar.ElementStyle();
        public DevComponents.DotNetBar.ElementStyle NavigationBackgroundStyle { get; } = new DevComponents.DotNetBar.ElementStyle();
    }
}
