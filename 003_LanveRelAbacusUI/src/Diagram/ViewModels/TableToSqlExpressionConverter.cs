using System;
using System.Windows.Data;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using Prism.Libraries.QuestionComposition.Databases;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    /// <summary>
	/// Represents a converter that converts a <see cref="TableViewModel"/> with <see cref="ISqlExpressionConnectionProperties"/> as its <see cref="ConnectionProperties"/> to a <see cref="String"/> - value of its <see cref="ISqlExpressionConnectionProperties.SqlExpression"/>.
	/// </summary>
	[ValueConversion(typeof(TableViewModel), typeof(String))]
	public class TableToSqlExpressionConverter : IValueConverter
	{
	    /// <summary>
		/// Gets the singleton instance of <see cref="TableToSqlExpressionConverter"/>.
		/// </summary>
		public static readonly TableToSqlExpressionConverter Instance = new TableToSqlExpressionConverter();

		/// <summary>
		/// Converts a <see cref="TableViewModel"/> with <see cref="ISqlExpressionConnectionProperties"/> as its <see cref="ConnectionProperties"/> to a <see cref="String"/> - value of its <see cref="ISqlExpressionConnectionProperties.SqlExpression"/>.
		/// </summary>
		/// <param name="value">The <see cref="TableViewModel"/> to convert.</param>
		/// <param name="targetType">This parameter is not used.</param>
		/// <param name="parameter">This parameter is not used.</param>
		/// <param name="culture">This parameter is not used.</param>
		/// <returns>The <see cref="String"/> - value of <see cref="ISqlExpressionConnectionProperties.SqlExpression"/>, if the input <see cref="TableViewModel"/> has <see cref="ISqlExpressionConnectionProperties"/> as its <see cref="ConnectionProperties"/>, otherwise null.</returns>
		public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			var sourceTable = value as TableViewModel;
			if (sourceTable == null) return null;

			// A connection that carries its own SQL expression wins over a SQL transformation,
			// even on a derived table.
			if (sourceTable.Model.ConnectionProperties is ISqlExpressionConnectionProperties)
			{
				var connectionProperties = (sourceTable.Model.ConnectionProperties as ISqlExpressionConnectionProperties);
				
				return connectionProperties.SqlExpression;
			}

			// Both conditions are required: a SQL transformation on a table not marked derived
			// yields null.
			if (sourceTable.Model.IsDerived && sourceTable.Model.Transformation is TableSqlTransformation)
			{
				string sqlQuery = (sourceTable.Model.Transformation as TableSqlTransformation).SqlQuery;
				// A blank or whitespace-only query is replaced by a localized placeholder, so the
				// tooltip never shows an empty SQL field for a derived table.
				if (string.IsNullOrWhiteSpace(sqlQuery))
				{
					sqlQuery = Resources.Localized.Diagram.TableTooltip_EmptyExpression;
				}
				return sqlQuery;
			}

			// Null is returned for every other table, so bindings show nothing rather than an
			// empty string.
			return null;
		}

		/// <summary>
		/// Creates a <see cref="NotImplementedException"/>.
		/// </summary>
		/// <param name="value">This parameter is not used.</param>
		/// <param name="targetType">This parameter is not used.</param>
		/// <param name="parameter">This parameter is not used.</param>
		/// <param name="culture">This parameter is not used.</param>
		public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			// Not implemented.
			throw new NotImplementedException();
		}
    }
}
