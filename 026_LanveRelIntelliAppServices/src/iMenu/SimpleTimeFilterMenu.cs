/*
 * Builds a context menu of relative time filters for a time dimension and passes each chosen
 * filter, as a Set, to the caller's SetHandler. The constructors reduce their arguments to
 * TimeLevels flags and call Init, which checks the dimension. For each of days, months, quarters
 * and years that the dimension has and the flags allow, Init adds a title, fixed "last N" items, a
 * "previous" item and a custom range submenu. Fixed and previous items build their Set in a click
 * callback, so nothing is evaluated while the menu is built. RangeItem reads its two textboxes
 * only when Apply is clicked.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Data.Time;
using LanveRel.IntelliAppServices.iMenu.Resources;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.InformationSourceManager.Dimensions;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;
using LanveRel.IntelliAppServices.iMenu.Items;
using LanveRel.InformationSourceManager;

namespace LanveRel.IntelliAppServices.iMenu
{
    public class SimpleTimeFilterMenu
        : PrismCustomContextMenuItems
    {
        /// <summary>
        /// Each level is a distinct bit, so several levels can be combined and tested with a
        /// bitwise AND in Init. The singular names are aliases with the same values, so Day and
        /// Days are the same value everywhere, including in the caption switches.
        /// </summary>
        [Flags]
        public enum TimeLevels
        {
            None = 0,
            Days = 1,
            Weeks = 2,
            Months = 4,
            Quarters = 8,
            Years = 16,
            /// <summary>
            /// int.MaxValue sets every bit except the sign bit, so ANDing All with any defined
            /// level is never None and every level passes the check in Init.
            /// </summary>
            All = int.MaxValue,
            // Singular names 010 uses.
            Day = Days, Month = Months, Quarter = Quarters, Year = Years
        }

        #region Constructors
        /// <summary>
        /// Maps one LevelTypes value to a single flag; any value other than the four handled leaves
        /// None, and Init then adds no items, so the menu holds only its title.
        /// </summary>
        public SimpleTimeFilterMenu(IDimension dimension, SetHandler handler, LevelTypes levelTypes)
            : base(Resources.TimeFilters.Title, "EM")
        {
            var levels = TimeLevels.None;
            if (levelTypes == LevelTypes.Time_Days)
            { levels = TimeLevels.Days; }
            else if (levelTypes == LevelTypes.Time_Months)
            { levels = TimeLevels.Months; }
            else if (levelTypes == LevelTypes.Time_Quarters)
            { levels = TimeLevels.Quarters; }
            else if (levelTypes == LevelTypes.Time_Years)
            { levels = TimeLevels.Years; }

            Init(dimension, handler, levels);
        }
        /// <summary>
        /// Defaults to All, so the dimension's own levels alone decide which submenus appear.
        /// </summary>
        public SimpleTimeFilterMenu(IDimension dimension, SetHandler handler)
            : this(dimension, handler, TimeLevels.All)
        {
        }
        public SimpleTimeFilterMenu(IDimension dimension, SetHandler handler, TimeLevels supportedLevels)
            : base(Resources.TimeFilters.Title, "EM")
        {
            Init(dimension, handler, supportedLevels);
        }
        #endregion

        #region Static Functions
        /// <summary>
        /// True for a time dimension that has date-time members, or for an OLAP time dimension. An
        /// OLAP time dimension that is not an ITimeDimension passes this test but gets no items
        /// from Init, because every block there requires ITimeDimension.
        /// </summary>
        public static bool IsSupportedDimension(IDimension dim)
        {
            return ((dim != null)
                 && DimensionSettings.IsTimeDimension(dim)
                 && (dim as ITimeDimension).HasDateTimeMembers)
                 || DimensionSettings.IsOlapTimeDimension(dim);
        }
        /// <summary>
        /// Only a single defined flag gets a specific caption; None, All or combined flags such as
        /// Days|Months (value 5) fall through to "Time".
        /// </summary>
        public static string GetLevelCaptionForSingleTimeMember(TimeLevels level)
        {
            switch (level)
            {
                case TimeLevels.Days:
                    return "Day";
                case TimeLevels.Months:
                    return "Month";
                case TimeLevels.Years:
                    return "Year";
                case TimeLevels.Weeks:
                    return "Week";
                case TimeLevels.Quarters:
                    return "Quarter";
                default:
                    return "Time";
            }
        }
        /// <summary>
        /// Plural counterpart of the singular caption method, with the same "Time" fallback for
        /// None, All or combined flags.
        /// </summary>
        public static string GetLevelCaptionForMultipleTimeMembers(TimeLevels level)
        {
            switch (level)
            {
                case TimeLevels.Days:
                    return "Days";
                case TimeLevels.Months:
                    return "Months";
                case TimeLevels.Years:
                    return "Years";
                case TimeLevels.Weeks:
                    return "Weeks";
                case TimeLevels.Quarters:
                    return "Quarters";
                default:
                    return "Time";
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Set by Init only after validation succeeds; the items added there receive the dimension
        /// and handler directly rather than reading these fields.
        /// </summary>
        private IDimension _dim;
        private SetHandler _handler;

        /// <summary>
        /// The null checks come before IsSupportedDimension so that the exception message can read
        /// dimension.DimensionType. The level blocks then run in a fixed order (days, months,
        /// quarters, years), and each adds items only when the dimension is an ITimeDimension, that
        /// level is non-null and the flag is requested.
        /// </summary>
        private void Init(IDimension dimension, SetHandler handler, TimeLevels supportedLevels)
        {
            PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
            PrismNullArgumentException.VerifyNotNull(handler, "handler");

            if (!IsSupportedDimension(dimension))
            { throw new ArgumentException(dimension.DimensionType + " is not supportred by the STF Menu"); }

            _dim = dimension;
            _handler = handler;

            if (dimension is ITimeDimension
                && ((ITimeDimension)dimension).DayLevel != null
                && (supportedLevels & TimeLevels.Days) != TimeLevels.None)
            {
                // Days submenu order is title, last 1, previous, last 7, 30 and 90, then a custom
                // range. Every item gets false for isCurrent, so all of them use the "last
                // available" ExpressionFactory variants. The range item is built on
                // DataSourceDocument.GetDayDimension rather than on the dimension passed in.
                Add(new SubmenuTitle(TimeLevels.Days, false));
                Add(new FixedItem(dimension, TimeLevels.Days, handler, false, 1));
                Add(new PreviousItem(dimension, TimeLevels.Days, handler, false));
                Add(new FixedItem(dimension, TimeLevels.Days, handler, false, 7));
                Add(new FixedItem(dimension, TimeLevels.Days, handler, false, 30));
                Add(new FixedItem(dimension, TimeLevels.Days, handler, false, 90));
                Add(new RangeItem(DataSourceDocument.GetDayDimension(dimension), TimeLevels.Days, handler, false));
            }

            if (dimension is ITimeDimension
                && ((ITimeDimension)dimension).MonthLevel != null
                && (supportedLevels & TimeLevels.Months) != TimeLevels.None)
            {
                // Months submenu: last 1, previous, last 3, 6 and 12, then a custom range over the
                // month dimension from DataSourceDocument.
                Add(new SubmenuTitle(TimeLevels.Months, false));
                Add(new FixedItem(dimension, TimeLevels.Months, handler, false, 1));
                Add(new PreviousItem(dimension, TimeLevels.Months, handler, false));
                Add(new FixedItem(dimension, TimeLevels.Months, handler, false, 3));
                Add(new FixedItem(dimension, TimeLevels.Months, handler, false, 6));
                Add(new FixedItem(dimension, TimeLevels.Months, handler, false, 12));
                Add(new RangeItem(DataSourceDocument.GetMonthsDimension(dimension as ITimeDimension), TimeLevels.Months, handler, false));
            }

            if (dimension is ITimeDimension
                && ((ITimeDimension)dimension).QuarterLevel != null
                && (supportedLevels & TimeLevels.Quarters) != TimeLevels.None)
            {
                // Quarters submenu: last 1, previous, last 2 and 4, then a custom range over the
                // quarter dimension.
                Add(new SubmenuTitle(TimeLevels.Quarters, false));
                Add(new FixedItem(dimension, TimeLevels.Quarters, handler, false, 1));
                Add(new PreviousItem(dimension, TimeLevels.Quarters, handler, false));
                Add(new FixedItem(dimension, TimeLevels.Quarters, handler, false, 2));
                Add(new FixedItem(dimension, TimeLevels.Quarters, handler, false, 4));
                Add(new RangeItem(DataSourceDocument.GetQuartersDimension(dimension as ITimeDimension), TimeLevels.Quarters, handler, false));
            }

            if (dimension is ITimeDimension
                && ((ITimeDimension)dimension).YearLevel != null
                && (supportedLevels & TimeLevels.Years) != TimeLevels.None)
            {
                // Years submenu: last 1, previous, last 2, 3 and 4, then a custom range over the
                // year dimension.
                Add(new SubmenuTitle(TimeLevels.Years, false));
                Add(new FixedItem(dimension, TimeLevels.Years, handler, false, 1));
                Add(new PreviousItem(dimension, TimeLevels.Years, handler, false));
                Add(new FixedItem(dimension, TimeLevels.Years, handler, false, 2));
                Add(new FixedItem(dimension, TimeLevels.Years, handler, false, 3));
                Add(new FixedItem(dimension, TimeLevels.Years, handler, false, 4));
                Add(new RangeItem(DataSourceDocument.GetYearDimension(dimension as ITimeDimension), TimeLevels.Years, handler, false));
            }
        }

        #endregion

        #region Classes
        /// <summary>
        /// Non-clickable label that heads each level's group of items in Init.
        /// </summary>
        public class SubmenuTitle
            : PrismLabelItem
        {
            internal SubmenuTitle(TimeLevels level, bool isCurrent)
                : base(GetSubmenuTitle(level, isCurrent))
            {
                base.Tooltip = GetSubmenuTooltip(level, isCurrent);
            }

            /// <summary>
            /// Inserts the plural caption into the SubmenuTitle resource format; for example Months
            /// supplies "Months".
            /// </summary>
            public static string GetSubmenuTitle(TimeLevels level, bool isCurrent)
            {
                return string.Format(Resources.TimeFilters.SubmenuTitle, SimpleTimeFilterMenu.GetLevelCaptionForMultipleTimeMembers(level));
            }

            public static string GetSubmenuTooltip(TimeLevels level, bool isCurrent)
            {
                return string.Format(Resources.TimeFilters.SubmenuTitle_Tooltip, SimpleTimeFilterMenu.GetLevelCaptionForMultipleTimeMembers(level));
            }
        }

        public class GroupTitle
            : PrismLabelItem
        {
            internal GroupTitle(TimeLevels level)
                : base(GetGroupTitle(level))
            {
                this.Tooltip = GetGroupTooltip(level);
            }

            public static string GetGroupTitle(TimeLevels level)
            {
                return string.Format(Resources.TimeFilters.GroupTitle, GetLevelCaptionForMultipleTimeMembers(level));
            }
            /// <summary>
            /// The tooltip format receives the plural caption as argument 0 and the singular
            /// caption as argument 1, for example "Quarters" and "Quarter".
            /// </summary>
            public static string GetGroupTooltip(TimeLevels level)
            {
                return string.Format(Resources.TimeFilters.GroupTitle_Tooltip,
                    SimpleTimeFilterMenu.GetLevelCaptionForMultipleTimeMembers(level),
                    SimpleTimeFilterMenu.GetLevelCaptionForSingleTimeMember(level));
            }
        }

        /// <summary>
        /// Each instance gets a fresh GUID string as its key, so keys never collide even when
        /// several menus exist at once.
        /// </summary>
        public class PreviousItem
            : PrismContextMenuItem
        {
            internal PreviousItem(IDimension dim, TimeLevels level, SetHandler handler, bool iscurrent)
                : base(GetPrevCaption(level), Guid.NewGuid().ToString())
            {
                // The lambda captures dim, level, handler and iscurrent, so the Set is built fresh
                // on every click: the current previous member when iscurrent is true, otherwise
                // the previous member relative to the last one available.
                this.ExecutionCallback = (sender, e) =>
                {
                    Set set = null;
                    if (iscurrent)
                    { set = ExpressionFactory.CreatePrevious(dim, level); }
                    else
                    { set = ExpressionFactory.CreateLastAvailablePrevious(dim, level); }
                    handler(set);
                };
            }
            public static string GetPrevCaption(TimeLevels level)
            {
                return string.Format(Resources.TimeFilters.PreviousX, GetLevelCaptionForSingleTimeMember(level));
            }
        }
        public class FixedItem
            : PrismContextMenuItem
        {
            internal FixedItem(IDimension dim, TimeLevels level, SetHandler handler, bool iscurrent, int count)
                : base(GetLastCaption(level, count, iscurrent), Guid.NewGuid().ToString())
            {
                // As with PreviousItem, the Set is created on each click: CreateLastX counts back
                // from the current member and CreateLastAvailableX from the last available one,
                // both over count members.
                this.ExecutionCallback = (sender, e) =>
                    {
                        Set set = null;
                        if (iscurrent)
                        { set = ExpressionFactory.CreateLastX(dim, level, count); }
                        else
                        { set = ExpressionFactory.CreateLastAvailableX(dim, level, count); }
                        handler(set);
                    };
            }

            /// <summary>
            /// A count below 2, including 0 or negatives, gets a singular caption. For example,
            /// (Days, 1, true) gives Today, (Days, 1, false) formats Last with "Day", and (Months,
            /// 6, false) formats LastX with "6" and "Months".
            /// </summary>
            public static string GetLastCaption(TimeLevels level, int count, bool isCurrent)
            {
                if (count < 2)
                {
                    if (isCurrent && level == TimeLevels.Days)
                    { return Resources.TimeFilters.Today; }
                    return string.Format(Resources.TimeFilters.Last, SimpleTimeFilterMenu.GetLevelCaptionForSingleTimeMember(level));
                }
                return string.Format(Resources.TimeFilters.LastX, count.ToString(), SimpleTimeFilterMenu.GetLevelCaptionForMultipleTimeMembers(level));
            }
        }

        /// <summary>
        /// Submenu holding a label, a member-count textbox, an ignore-last textbox and an Apply
        /// item. The textbox text is parsed only when Apply is clicked, and the resulting range Set
        /// goes to the stored handler.
        /// </summary>
        public class RangeItem
            : PrismContextMenuItem
        {
            /// <summary>
            /// Number of most recent members to drop from the end of the range; defaults to "0".
            /// </summary>
            PrismTextboxItem _ignoreLastValue;
            /// <summary>
            /// Number of members the range spans; defaults to "3".
            /// </summary>
            PrismTextboxItem _box;
            PrismContextMenuItem _apply;
            SetHandler _handler;
            IDimension _dimension;
            TimeLevels _level;
            /// <summary>
            /// Chooses the anchor for both ends of the range: the current member when true,
            /// otherwise the last available member.
            /// </summary>
            bool _current;

            public RangeItem(IDimension dimension, TimeLevels level, SetHandler handler, bool current) : base("Custom Range", Guid.NewGuid().ToString())
            {
                PrismNullArgumentException.VerifyNotNull(handler, "handler");
                PrismNullArgumentException.VerifyNotNull(dimension, "dimension");

                _handler = handler;
                _level = level;
                _dimension = dimension;
                _current = current;

                this.IsFirstInGroup = true;

                var l = new PrismLabelItem(GetCaption(level, current));
                l.Tooltip = GetTooltip(level, current);
                this.Items.Add(l);

                _box = new PrismTextboxItem("Number of " + SimpleTimeFilterMenu.GetLevelCaptionForMultipleTimeMembers(level));
                _box.TextboxWidth = 30;
                _box.Text = "3";
                _box.AutoCollapsOnClick = false;
                _box.HorizontalAlignment = HorizontalAlignment.Right;
                // Colours the text black when it parses as an int and red otherwise, then
                // re-evaluates whether Apply may be enabled.
                _box.TextChangedHandler = (sender, e) =>
                    {
                        int i = 0;
                        if (int.TryParse(_box.Text, out i))
                        { _box.UpdateTextForeColor(Color.Black); }
                        else
                        { _box.UpdateTextForeColor(Color.Red); }

                        UpdateApplyButton();
                    };
                Items.Add(_box);

                _ignoreLastValue = new PrismTextboxItem("Ignore Last");
                _ignoreLastValue.TextboxWidth = 30;
                _ignoreLastValue.Text = "0";
                _ignoreLastValue.AutoCollapsOnClick = false;
                _ignoreLastValue.HorizontalAlignment = HorizontalAlignment.Right;
                // Same validation as the count box; both handlers share UpdateApplyButton, so
                // Apply depends on the pair of boxes together.
                _ignoreLastValue.TextChangedHandler = (sender, e) =>
                {
                    int i = 0;
                    if (int.TryParse(_ignoreLastValue.Text, out i))
                    { _ignoreLastValue.UpdateTextForeColor(Color.Black); }
                    else
                    { _ignoreLastValue.UpdateTextForeColor(Color.Red); }

                    UpdateApplyButton();
                };
                Items.Add(_ignoreLastValue);

                _apply = new PrismContextMenuItem("Apply", "apply");
                _apply.IsFirstInGroup = true;
                // Starts enabled because the defaults "3" and "0" both parse; after that, only
                // UpdateApplyButton changes it.
                _apply.Enabled = true;
                _apply.ExecutionCallback = ApplyClicked;
                Items.Add(_apply);
            }

            #region Static Functions
            public static string GetCaption(TimeLevels level, bool current)
            {
                return string.Format(Resources.TimeFilters.CustomRange, SimpleTimeFilterMenu.GetLevelCaptionForMultipleTimeMembers(level));
            }
            public static string GetTooltip(TimeLevels level, bool current)
            {
                return string.Format(Resources.TimeFilters.CustomRange_Tooltip,
                    SimpleTimeFilterMenu.GetLevelCaptionForMultipleTimeMembers(level),
                    SimpleTimeFilterMenu.GetLevelCaptionForSingleTimeMember(level));
            }
            /// <summary>
            /// Formats with the plural caption as argument 0 and the singular caption as argument
            /// 1.
            /// </summary>
            public static string GetCustomRangeOfXToLastAvailableCaption(TimeLevels level)
            {
                return string.Format(Resources.TimeFilters.CustomRangeToLastAvailableRoot, SimpleTimeFilterMenu.GetLevelCaptionForMultipleTimeMembers(level), SimpleTimeFilterMenu.GetLevelCaptionForSingleTimeMember(level));
            }
            public static string GetCustomRangeOfXToCurrentCaption(TimeLevels level)
            {
                return string.Format(Resources.TimeFilters.CustomRangeToCurrentRoot, SimpleTimeFilterMenu.GetLevelCaptionForMultipleTimeMembers(level), SimpleTimeFilterMenu.GetLevelCaptionForSingleTimeMember(level));
            }

            
            /// <summary>
            /// Formats with only the singular caption, for example "Year".
            /// </summary>
            public static string GetRangeToLastAvailableCaption(TimeLevels level)
            {
                return string.Format(Resources.TimeFilters.RangeToLastAvailable, SimpleTimeFilterMenu.GetLevelCaptionForSingleTimeMember(level));
            }
            public static string GetRangeToCurrentCaption(TimeLevels level)
            {
                return string.Format(Resources.TimeFilters.RangeToCurrent, SimpleTimeFilterMenu.GetLevelCaptionForSingleTimeMember(level));
            }
            #endregion

            /// <summary>
            /// Start of the range: the anchor shifted back by |ignore| + |count - 1| members. For
            /// example, count 3 and ignore 0 give a shift of 2, so the start is a RelativeFunction
            /// two members before the anchor; count 3 and ignore 1 give 3. A count of 1 with ignore
            /// 0 gives 0 and returns the anchor itself. int.Parse relies on Apply being enabled
            /// only when both boxes parse.
            /// </summary>
            private IMemberExpression GenerateFrom()
            {
                IMemberExpression exp = null;

                IMemberExpression temploc = null;
                if (_current)
                { temploc = ExpressionFactory.CreateNowExp(_dimension, _level); }
                else
                { temploc = ExpressionFactory.CreateLastExp(_dimension, _level); }
                exp = temploc;

                int i = 0;
                i += Math.Abs(int.Parse(_ignoreLastValue.Text));
                i += Math.Abs(int.Parse(_box.Text) - 1);
                if (i > 0)
                {
                    exp = new RelativeFunction();
                    ((exp as RelativeFunction)).Parameters["Member Expression"].Assign(temploc);
                    ((exp as RelativeFunction)).Parameters["Member Count"].Assign((StaticNumber)(-1 * i));
                }
                return exp;
            }
            /// <summary>
            /// End of the range: the anchor, or a RelativeFunction |ignore| members before it when
            /// ignore is positive. For example, ignore 1 gives -1, which with count 3 makes a
            /// three-member range ending one member before the anchor. Unparseable text keeps the
            /// anchor because TryParse is used here.
            /// </summary>
            private IMemberExpression GenerateTo()
            {
                IMemberExpression exp = null;

                IMemberExpression temploc = null;
                if (_current)
                { temploc = ExpressionFactory.CreateNowExp(_dimension, _level); }
                else
                { temploc = ExpressionFactory.CreateLastExp(_dimension, _level); }
                exp = temploc;

                int i = 0;
                if (int.TryParse(_ignoreLastValue.Text, out i))
                {
                    i = Math.Abs(i);
                    if (i > 0)
                    {
                        exp = new RelativeFunction();
                        ((exp as RelativeFunction)).Parameters["Member Expression"].Assign(temploc);
                        ((exp as RelativeFunction)).Parameters["Member Count"].Assign((StaticNumber)(-1 * (i)));
                    }
                }
                return exp;
            }

            /// <summary>
            /// Builds both ends, then a label such as "Last 3 Months (excluding last 1 Month)" for
            /// count 3 and ignore 1. A count of 0 uses the singular caption, and the excluded part
            /// appears only when ignore is positive. The range from ExpressionFactory.CreateRange
            /// goes to the handler.
            /// </summary>
            private void ApplyClicked(object sender, EventArgs e)
            {
                IMemberExpression from = GenerateFrom();
                IMemberExpression to = GenerateTo();
                int i = Math.Abs(int.Parse(_box.Text));
                StringBuilder sb = new StringBuilder();
                sb.Append("Last ");
                if (i == 0)
                {
                    sb.Append(" ");
                    sb.Append(GetLevelCaptionForSingleTimeMember(_level));
                }
                else 
                {
                    sb.Append(i);
                    sb.Append(" ");
                    sb.Append(GetLevelCaptionForMultipleTimeMembers(_level));
                }
                i = Math.Abs(int.Parse(_ignoreLastValue.Text));
                if (i > 0)
                {
                    sb.Append(" (excluding last ");
                    sb.Append(i);
                    sb.Append(" ");
                    if (i == 1)
                    { sb.Append(GetLevelCaptionForSingleTimeMember(_level)); }
                    else
                    { sb.Append(GetLevelCaptionForMultipleTimeMembers(_level)); }
                    sb.Append(")");
                }
                
                _handler(ExpressionFactory.CreateRange(from, to, sb.ToString()));
            }

            /// <summary>
            /// Apply is enabled only when both textboxes hold text that int.TryParse accepts; with
            /// the short-circuit AND, the second parse is skipped if the first fails.
            /// </summary>
            private void UpdateApplyButton()
            {
                int i = 0;
                int x = 0;
                _apply.Enabled = int.TryParse(_box.Text, out i) && int.TryParse(_ignoreLastValue.Text, out x);
            }
        }
        #endregion
    }
}
