/*
 * Converts a ProcessVM into the tooltip text for one of three process choices: build changes,
 * build all or restart. Acceptor picks the choice. Convert passes the view model to GetTooltip,
 * which switches on Acceptor and calls the matching helper with the accumulative and ignore flags.
 * Each helper picks one of four localized strings from those two flags. Three shared static
 * instances cover the three choices. The conversion is one-way only.
 */
namespace LanveRel.Abacus.UI.Process.ViewModel
{
    using Prism.Runtime.Base;
    using Prism.Dravovex;
    using System;
    using System.Windows.Data;

        #region TooltipConverter
        public class TooltipConverters : IValueConverter
        {
            #region TooltipAcceptors enum
            public enum TooltipAcceptors
            { 
                Changes,
                All,
                Restart
            }
            #endregion
            /// <summary>
            /// Has a public setter, so changing Acceptor on one of the shared static instances
            /// changes the tooltip for every binding that uses that instance.
            /// </summary>
            private TooltipAcceptors _acceptor;
            public TooltipAcceptors Acceptor
            {
                get { return _acceptor; }
                set { _acceptor = value; }
            }
            /// <summary>
            /// One ready-made instance per acceptor, so callers need not construct their own.
            /// </summary>
            public static TooltipConverters ChangesInstance = new TooltipConverters(TooltipAcceptors.Changes);
            public static TooltipConverters AllInstance = new TooltipConverters(TooltipAcceptors.All);
            public static TooltipConverters RestartInstance = new TooltipConverters(TooltipAcceptors.Restart);

            public TooltipConverters(TooltipAcceptors acceptor)
            {
                Acceptor = acceptor;
            }
            /// <summary>
            /// Order of precedence: both flags give the combined text; ignore alone gives the
            /// ignore text; accumulative alone gives the accumulative text; neither gives the plain
            /// text. For example, ignore true and accumulative false skips the first block, and the
            /// second returns the ignore text.
            /// </summary>
            private string GetForChanges(bool isAccumulative, bool isIgnore)
            {
                if (isIgnore)
                {
                    if (isAccumulative)
                        return Resources.Localized.ProcessWindow.Buildchanges_tooltip_Ignore_Accumulative;
                }
                if (isIgnore)
                {
                    return Resources.Localized.ProcessWindow.Buildchanges_tooltip_Ignore;
                }
                else if (isAccumulative)
                {
                    return Resources.Localized.ProcessWindow.Buildchanges_tooltip_Accumulative;
                }
                else
                {
                    return Resources.Localized.ProcessWindow.BuildChanges_Tooltip;
                }
            }
            private string GetForAll(bool isAccumulative, bool isIgnore)
            {
                if (isIgnore)
                {
                    if (isAccumulative)
                        return Resources.Localized.ProcessWindow.BuildAll_Tooltip_Accumulative_Ignore;
                }
                if (isIgnore)
                {
                    return Resources.Localized.ProcessWindow.BuildAll_Tooltip_Ignore;
                }
                else if (isAccumulative)
                {
                    return Resources.Localized.ProcessWindow.BuildAll_Tooltip_Accumulative;
                }
                else
                {
                    return Resources.Localized.ProcessWindow.BuildAll_Tooltip;
                }
            }
            /// <summary>
            /// Same precedence as the other helpers, except that neither flag set gives an empty
            /// string. That is the case where ProcessVM.IsRestartSupported is false.
            /// </summary>
            private string GetForRestart(bool isAccumulative, bool isIgnore)
            {
                if (isIgnore)
                {
                    if (isAccumulative)
                        return Resources.Localized.ProcessWindow.Restart_Tooltip_Accumulative_Ignore;
                }
                if (isIgnore)
                {
                    return Resources.Localized.ProcessWindow.Restart_Tooltip_Ignore;
                }
                else if (isAccumulative)
                {
                    return Resources.Localized.ProcessWindow.Restart_Tooltip_Accumulative;
                }
                else
                {
                   return string.Empty;
                }
            }
            /// <summary>
            /// A null view model gives an empty tooltip. This also covers a bound value that is not
            /// a ProcessVM, because Convert casts it with "as".
            /// </summary>
            private string GetTooltip(ProcessVM vm)
            { 
                // Is null
                if (vm == null)
                    return string.Empty;

                switch (Acceptor)
                {
                    case TooltipAcceptors.Changes:
                        return GetForChanges(vm.IsAccumulativeSet,vm.IsIgnoreSet);

                    case TooltipAcceptors.All:
                        return GetForAll(vm.IsAccumulativeSet, vm.IsIgnoreSet);

                    case TooltipAcceptors.Restart:
                        return GetForRestart(vm.IsAccumulativeSet, vm.IsIgnoreSet);

                    // Reached only if Acceptor holds a value outside the three named members, such
                    // as an integer cast to the enum.
                    default:
                        return string.Empty;
                }
            }

            /// <summary>
            /// UnsetValue, which WPF passes when a binding has no value yet, and null both give an
            /// empty string rather than an error.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // binding not acceptible
                if (value == System.Windows.DependencyProperty.UnsetValue || value == null)
                    return string.Empty;

                return GetTooltip(value as ProcessVM);
            }

            /// <summary>
            /// Always throws, so this converter can only be used in one-way bindings.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
        #endregion
}
