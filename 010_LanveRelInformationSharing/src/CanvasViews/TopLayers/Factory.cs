/*
 * Chooses which overlay layer to place over a widget's view by testing the view's runtime type,
 * and returns null when that view type has no such overlay. Each creator checks both arguments
 * with VerifyNotNull first. CreateOnQueryEnd is the decision point after a query. It picks the
 * empty-panels or query-error overlay from the widget's kind, query result and error state, then
 * delegates to the matching creator, which can still return null for the view type.
 */
namespace LanveRel.InformationSharing.CanvasViews.TopLayers
{
	using System;

	using LanveRel.Visualization.Canvas.Interfaces;
	using LanveRel.InformationSharing.CanvasViews.Sheet;
	using LanveRel.InformationSharing.CanvasViews.TopLayers.Refresh;
	using LanveRel.IntelliAppServices.Data;
	using LanveRel.IntelliAppServices.Query;
	using LanveRel.IntelliAppServices;
	using Prism.Runtime.Base.Exceptions;


	public static class Factory
	{
		#region Fields

		public const int		MinLargeRefreshingWidth = 50;
		public const int		MinLargeRefreshingHeight = 40;

		#endregion

		#region Static Methods

		public static WidgetTopLayerBase CreateRefreshLayer (IWidget widget, IElementVisual view)
		{
			PrismNullArgumentException.VerifyNotNull (widget, "widget");
			PrismNullArgumentException.VerifyNotNull (view, "view");

			// Grid views get a GridLayer. Chart, list, combo box, date/time and indicator views
			// all get a ChartLayer, and any other view gets null.
			if (view is GridView)
				return new GridLayer (view.Host.Canvas, widget);

			if (view is ChartView)
				return new ChartLayer (view.Host.Canvas, widget);

			if (view is ListView)
				return new ChartLayer (view.Host.Canvas, widget);

			if (view is ComboBoxView)
				return new ChartLayer (view.Host.Canvas, widget);

			if (view is Sheet.DateTime.DateTimeView)
				return new ChartLayer (view.Host.Canvas, widget);

			if (view is Views.IndicatorView)
				return new ChartLayer (view.Host.Canvas, widget);

			return null;
		}

		public static WidgetTopLayerBase CreateQueryErrorLayer (IWidget widget, IElementVisual view)
		{
			PrismNullArgumentException.VerifyNotNull (widget, "widget");
			PrismNullArgumentException.VerifyNotNull (view, "view");

			// Query-error and no-results overlays exist for the same four view types.
			if (
				view is GridView ||
				view is ChartView ||
				view is ListView ||
				view is Sheet.DateTime.DateTimeView)
			{
				return new QueryErrorLayer (view.Host.Canvas, widget);
			}

			return null;
		}

		public static WidgetTopLayerBase CreateNoResultsLayer (IWidget widget, IElementVisual view)
		{
			PrismNullArgumentException.VerifyNotNull (widget, "widget");
			PrismNullArgumentException.VerifyNotNull (view, "view");

			if (
				view is GridView ||
				view is ChartView ||
				view is ListView ||
				view is Sheet.DateTime.DateTimeView)
			{
				return new NoResultsLayer (view.Host.Canvas, widget);
			}

			return null;
		}

		public static WidgetTopLayerBase CreateEmptyPanelsLayer (IWidget widget, IElementVisual view)
		{
			PrismNullArgumentException.VerifyNotNull (widget, "widget");
			PrismNullArgumentException.VerifyNotNull (view, "view");

			// Unlike the other overlays, date/time views get no empty-panels layer.
			if (
				view is GridView ||
				view is ChartView ||
				view is ListView)
			{
				return new EmptyPanelsLayer (view.Host.Canvas, widget);
			}

			return null;
		}

		public static WidgetTopLayerBase CreateOnQueryEnd (IWidget widget, IElementVisual view)
		{
			PrismNullArgumentException.VerifyNotNull (widget, "widget");
			PrismNullArgumentException.VerifyNotNull (view, "view");

			// IWidgetV2 widgets other than chart and grid documents are judged only by their query
			// result; their error state is not consulted here.
			if (widget is IWidgetV2 && !(widget is Documents.ChartDocument) && !(widget is Documents.GridDocument))
			{
				IWidgetV2 widgetV2 = (IWidgetV2) widget;

				// A null result counts as empty. For example, a list widget with no result gets an
				// EmptyPanelsLayer, and one with rows gets null.
				if (widgetV2.Data.QueryResult == null || widgetV2.Data.QueryResult.IsEmpty)
					return Factory.CreateEmptyPanelsLayer (widget, view);

				return null;
			}
			else
			{
				// All other widgets get an overlay only when in the query-error state. An empty
				// result alone gives them null.
				if (widget.InQueryErrorState)
					return Factory.CreateQueryErrorLayer (widget, view);
			}

			return null;
		}

		#endregion
	}
}
