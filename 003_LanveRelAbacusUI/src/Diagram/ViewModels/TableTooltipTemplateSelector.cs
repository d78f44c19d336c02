/*
 * Picks the tooltip data template for a diagram table, judged first by how the table is derived
 * and then by the kind of connection it reads from. Templates are looked up by key through the
 * enclosing ToolTip, so every key used here must be defined where that tooltip can reach it;
 * FindResource throws when a key is missing. The checks run in a fixed order and the first match
 * wins, so moving a check can change which template a table gets. Tables that match no check fall
 * back to the generic table template.
 */
using System.Windows.Controls;
using System.Windows;
using LanveRel.InformationSourceManager;
using Prism.Dravovex.ViewModels;
using Prism.Dravovex;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Access2007;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Databases.Google.Adwords;
using Prism.Libraries.QuestionComposition.Databases.Google.Analytics;
using Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets;
using Prism.Libraries.QuestionComposition.Databases.Hydra;
using Prism.Libraries.QuestionComposition.Databases.Odbc;
using Prism.Libraries.QuestionComposition.Databases.Oledb;
using Prism.Libraries.QuestionComposition.Databases.PostgreSQL;
using Prism.Libraries.QuestionComposition.Databases.QuickBase;
using Prism.Libraries.QuestionComposition.Databases.SalesForce;
using Prism.Libraries.QuestionComposition.Databases.Zendesk;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using Prism.Libraries.QuestionComposition.Databases.QuickBooks;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
	/// <summary>
	/// Represents an implementation of the <see cref="DataTemplateSelector"/> that selects an appropriate tooltip template for <see cref="TableViewModel"/> based on its properties.
	/// </summary>
	public class TableTooltipTemplateSelector : DataTemplateSelector
	{
		/// <summary>
		/// Gets the singleton instance of <see cref="TableTooltipTemplateSelector"/>.
		/// </summary>
		public static readonly TableTooltipTemplateSelector Instance = new TableTooltipTemplateSelector();

		/// <summary>
		/// See <see cref="DataTemplateSelector.SelectTemplate(object, DependencyObject)"/>.
		/// </summary>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// Both casts must succeed; returning null means no template is chosen.
			var itemViewModel = item as TableViewModel;
			var itemContainer = container as FrameworkElement;
			if (itemViewModel == null || itemContainer == null) return null;

			// Resources are resolved through the ToolTip that hosts the item, not through the
			// container itself, so outside a ToolTip no template is picked.
			var tooltip = DependencyTools.FindAncestor<ToolTip>(container);
			if (tooltip == null) return null;

			var connectionProperties = itemViewModel.Model.ConnectionProperties;
			var transformation = itemViewModel.Model.Transformation;

			// Transformations are checked before the connection, so a joined, unioned or
			// SQL-derived table gets its template whatever its connection properties hold. Join
			// and union share the generic template that is also the final fallback.
			if (transformation is JoinTransformation || transformation is UnionTransformation)
			{
				return (DataTemplate)tooltip.FindResource("table_template");
			}
			if (transformation is TableSqlTransformation)
			{
				return (DataTemplate) tooltip.FindResource("table_sqlGenerated_template");
			}
			// An empty connection gets no template at all, unlike an unmatched one, which still
			// gets the generic template.
			if (connectionProperties.IsEmpty)
			{
				return null;
			}
			// This test goes by provider rather than by type and runs before the file checks, so
			// an Excel source whose properties would also match a later type still gets the Excel
			// template.
			if (ProvidersService.IsExcelProvider(connectionProperties.Provider))
			{
				return (DataTemplate)tooltip.FindResource("table_excel_template");
			}
			// CSV, Access 2007 and other file connections share one file template.
			if (connectionProperties is CSVConnectionProperties)
			{
				return (DataTemplate)tooltip.FindResource("table_file_template");
			}	
			if (connectionProperties is Access2007ConnectionProperties)
			{
				return (DataTemplate)tooltip.FindResource("table_file_template");
			}	
			if (connectionProperties is FileConnectionProperties)
			{
				return (DataTemplate)tooltip.FindResource("table_file_template");
			}
			if (connectionProperties is OdbcConnectionProperties || connectionProperties is OleDbConnectionProperties) 
			{
				return (DataTemplate)tooltip.FindResource("table_odbc_template");
			}
			if (connectionProperties is HydraConnectionProperties)
			{
				return (DataTemplate)tooltip.FindResource("table_hydra_template");
			}
			if (connectionProperties is QuickBooksConnectionProperties)
			{
				return (DataTemplate)tooltip.FindResource("table_quickbooks_template");
			}
			// This check and the ones above it come before the IDatabaseConnectionProperties test,
			// so any type matched here keeps its own template even if it also implements that
			// interface.
			if (connectionProperties is NpgsqlConnectionProperties)
			{
				return (DataTemplate)tooltip.FindResource("table_database_template");
			}
			if (connectionProperties is QuickBaseConnectionProperties)
			{
				return (DataTemplate)tooltip.FindResource("table_quickbase_template");
			}
			if (connectionProperties is SalesForceConnectionProperties)
			{
				return (DataTemplate)tooltip.FindResource("table_salesforce_template");
			}
			if (connectionProperties is ZendeskConnectionProperties)
			{
				return (DataTemplate)tooltip.FindResource("table_zendsk_template");
			}
			if (connectionProperties is IDatabaseConnectionProperties) 
			{
				return (DataTemplate)tooltip.FindResource("table_database_template");
			}
			// AdWords and Google Analytics share the analytics template.
			if (connectionProperties is AdwordsConnectionProperties)
			{
				return (DataTemplate)tooltip.FindResource("table_analytics_template");
			}
			if (connectionProperties is GAnalyticsConnectionProperties)
			{
				return (DataTemplate)tooltip.FindResource("table_analytics_template");
			}	
			if (connectionProperties is GSpreadsheetConnectionProperties)
			{
				return (DataTemplate)tooltip.FindResource("table_googleSpreadsheet_template");
			}	

			return (DataTemplate)tooltip.FindResource("table_template");
		}
	}
}
