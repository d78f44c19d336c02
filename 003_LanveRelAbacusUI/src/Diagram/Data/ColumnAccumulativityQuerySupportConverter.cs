/*
 * Tells a binding whether a column is the one its table's query filters on. The result is true
 * only when the table's Query is a TableWhereColumnQuery whose ColumnName equals the column's
 * Name; anything else gives false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Libraries.QuestionComposition.Databases;

namespace LanveRel.Abacus.UI.Diagram.Data
{
    [ValueConversion(typeof(Column), typeof(bool))]
    public class ColumnAccumulativityQuerySupportConverter : IValueConverter
    {
        public static readonly ColumnAccumulativityQuerySupportConverter Instance = new ColumnAccumulativityQuerySupportConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Column column = value as Column;
            // Non-Column input, including null, yields false rather than throwing.
            if (column == null)
                return false;

            var query = column.Table.Query as TableWhereColumnQuery;
            if (query == null)
                return false;
            // string.Equals is an ordinal, case-sensitive comparison, so names differing only in
            // case give false.
            return query.ColumnName.Equals(column.Name);
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotFiniteNumberException();
        }
    }
}
