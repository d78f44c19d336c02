/*
 * Value converter that turns a column's SqlDbType into display text for bindings. The type is
 * first normalized into a group; seven groups map to localized labels, and anything else shows the
 * original, un-normalized enum name. Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SqlDbType = System.Data.SqlDbType;
using System.Data;
using Prism.Libraries.QuestionComposition.Databases;
using DiagramResources = LanveRel.Abacus.UI.Resources.Localized.Diagram;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
	public class ColumnDataTypeProvider : IValueConverter
	{
		// Singleton instance
		public static readonly ColumnDataTypeProvider Instance = new ColumnDataTypeProvider();

		public object Convert(object value, Type targetType, object parameter,
			CultureInfo culture)
		{
			string result = null;

			// The bound value must be a boxed SqlDbType, otherwise the cast throws.
			switch (TableSchemaDifferencesHandler.GetNormalizedTypeGroup((SqlDbType) value))
			{
				case SqlDbType.BigInt:
					result = DiagramResources.DataType_BigInt;
					break;
				case SqlDbType.Int:
					result = DiagramResources.DataType_Int;
					break;
				case SqlDbType.Float:
					result = DiagramResources.DataType_Float;
					break;
				case SqlDbType.Decimal:
					result = DiagramResources.DataType_Decimal;
					break;
				case SqlDbType.Real:
					result = DiagramResources.DataType_Real;
					break;
				case SqlDbType.Timestamp:
					result = DiagramResources.DataType_Timestamp;
					break;
				case SqlDbType.Text:
					result = DiagramResources.DataType_Text;
					break;
				default:
					result = value.ToString();
					break;
			}
			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter,
			CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
