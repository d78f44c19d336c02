/*
 * Builds a styled ToolTip for a column shown in the diagram, acting as a WPF multi-value
 * converter. Convert reads a ColumnView from the first bound value and wraps its column in a
 * vmColumnTooltip. It applies a template and style that are fetched once from application
 * resources and kept in static fields. It then registers the tooltip with ToolTipTools, using an
 * orientation chosen by whether the column is merged. A new ToolTip is created on every
 * conversion, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Prism.Dravovex.Tools;
using LanveRel.Abacus.UI.Diagram.Views;

namespace LanveRel.Abacus.UI.Diagram.Data
{
    [ValueConversion (typeof (LanveRel.InformationSourceManager.Abacus.Model.Column), typeof (object))]
    public class ColumnTooltipProvider : IMultiValueConverter
    {
        #region Singleton

        /// <summary>
        /// Gets the singleton instance of the <see cref="ColumnTooltipProvider"/> class.
        /// </summary>
        public static readonly ColumnTooltipProvider Instance = new ColumnTooltipProvider ();
        #endregion

        #region Private fields

        /// <summary>
        /// Static, so the first lookup made by any instance is reused by every later call for the
        /// application's lifetime.
        /// </summary>
        private static DataTemplate _cachedTemplate;
        private static Style _cachedStyle;

        #endregion

        #region Public properties

        public DataTemplate Template
        {
            get
            {
                if (_cachedTemplate == null)
                    _cachedTemplate = (DataTemplate) Application.Current.FindResource ("defaultColumnTooltipTemplate");

                return _cachedTemplate;
            }
        }

        public Style Style
        {
            get
            {
                if (_cachedStyle == null)
                    _cachedStyle = (Style) Application.Current.FindResource ("triangledTooltip_style");

                return _cachedStyle;
            }
        }
        #endregion

        #region IMultiValueConverter Members

        public object Convert (object[] value, System.Type targetType, object parameter, CultureInfo culture)
        {
            var columnView = value[0] as ColumnView;
            // Returns null, meaning no tooltip, when the first value is not a ColumnView or the
            // view lacks a view model or a column.
            if (columnView == null
             || columnView.ViewModel == null 
             || columnView.Column == null)
                return null;

            var toolTip = new ToolTip ();
            // BeginInit and EndInit group the property assignments so the tooltip completes
            // initialization once, with all of them set.
            toolTip.BeginInit ();
            toolTip.Content = new vmColumnTooltip (columnView.Column);
            toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Custom;
            toolTip.ContentTemplate = Template;
            toolTip.Style = Style;
            toolTip.EndInit ();

            ToolTipTools.CustomOrientations orientation = ToolTipTools.CustomOrientations.ColumnTooltip;
            // Merged columns get their own orientation; every other column uses the default column
            // orientation.
            if (columnView.Column is LanveRel.InformationSourceManager.Abacus.Model.MergedColumn)
                orientation = ToolTipTools.CustomOrientations.ColumnTooltipMergedTable;

            ToolTipTools.RegisterCustom (toolTip, orientation, false);
            return toolTip;
        }

        public object[] ConvertBack (object value, System.Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException ();
        }
        #endregion
    }
}
