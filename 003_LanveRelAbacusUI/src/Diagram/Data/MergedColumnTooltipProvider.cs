/*
 * A multi-value converter declared for column tooltips. Convert returns null for any input, so a
 * binding through it yields no tooltip, and ConvertBack throws NotImplementedException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using LanveRel.Abacus.UI.Diagram.Views;

namespace LanveRel.Abacus.UI.Diagram.Data
{
    [ValueConversion (typeof (LanveRel.InformationSourceManager.Abacus.Model.Column), typeof (object))]
    public class MergedColumnTooltipProvider : IMultiValueConverter
    {
        #region Singleton

        /// <summary>
        /// Gets the singleton instance of the <see cref="MergedColumnTooltipProvider"/> class.
        /// </summary>
        public static readonly MergedColumnTooltipProvider Instance = new MergedColumnTooltipProvider ();
        #endregion

        #region IMultiValueConverter Members

        /// <summary>
        /// Ignores every bound value; the null result leaves the target without a tooltip.
        /// </summary>
        public object Convert (object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public object[] ConvertBack (object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException ();
        }
        #endregion
    }
}
