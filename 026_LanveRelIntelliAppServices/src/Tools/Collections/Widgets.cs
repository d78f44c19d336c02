using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Collections;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager;

namespace LanveRel.IntelliAppServices.Tools.Collections
{
	#region Widget indexes
	#region Widgets class

	/// <summary>Provides searchable container for widgets</summary>
	public class Widgets
	{
		// { Fields
		
		/// <summary>Maps dimensionality to WidgetCollection</summary>
		Dictionary<IDimension, WidgetCollection> _dimToWidgets;
		/// <summary>Maps widget to DimensionalityList</summary>
		Dictionary<IWidget, DimensionDictionary> _widgetToDims;
		/// <summary>Widget comparison widget. </summary>
		IWidget _defWidget;
		// Regular
		WidgetCollection _widgets;
		// Multidim
		WidgetCollection _multiDimWidgets;
		// Connected
		WidgetCollection _connectedWidgets;
		// Data source
		WidgetCollection _otherDatasourceWidgets;
		
		// }

		// Population / Invalidation

		internal Widgets(IWidget defWidget) : this()
		{
			// Filtering runs on empty indexes here, so widgets added later are checked against the
			// defining widget inside AddWidget instead.
			ApplyDefiningWidget(defWidget);
		}
		internal Widgets()
		{
			// The two dictionaries together with the collections below form one index; AddWidget
			// and RemoveWidget always update all of them together.
			_dimToWidgets = new Dictionary<IDimension, WidgetCollection>(); 
			_widgetToDims = new Dictionary<IWidget, DimensionDictionary>();

			_widgets = new WidgetCollection();
			_multiDimWidgets = new WidgetCollection();
			_connectedWidgets = new WidgetCollection();
			_otherDatasourceWidgets = new WidgetCollection();
		}

		/// <summary>
		/// Mandatory to call this method 
		/// Defining widget is the one to compare all widgets to. All invalid
		/// widgets will be filtered out.
		/// </summary>
		/// <param name="wgt">Defining Widget.</param>
		internal void ApplyDefiningWidget(IWidget wgt)
		{
			// 1. Re-bind the defining widget for the class
			_defWidget = wgt;
			// 2. Invalidate
			_connectedWidgets.Clear();
			// Both filter lists are rebuilt from scratch for each new defining widget, so entries
			// from the previous one never linger.
			_otherDatasourceWidgets.Clear();

			if (_defWidget == null)
				return;

			// A defining widget without a data source cannot be compared with anything, so the
			// class behaves as if none were set.
			if (string.IsNullOrEmpty(wgt.DataSourceDID))
			{
				_defWidget = null;
				return;
			}

			DimensionDictionary dims = wgt.GetDimensions(PanelType.Selection);
			// A selection widget over a single measure clears the whole index, including the
			// regular list, instead of filtering it.
			if(wgt is ISelectionWidget && dims.Count == 1 && dims[0].DimensionType == DimensionTypes.Measure)
			{
				_dimToWidgets.Clear();
				_widgetToDims.Clear();
				_multiDimWidgets.Clear();
				_widgets.Clear();

				return;
			}

			InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();
			DataSourceDocument ds = manager.GetDataSource(_defWidget.DataSourceDID);

			// 4. Use dimensionality for widget searching
			for (int i = 0; i < _widgets.Count; )
			{
				bool isRemovable = false;

				DataSourceDocument otherDs = InformationSourceManagerDocument.GetManager().GetDataSource(_widgets[i].DataSourceDID);
				// Widgets on the same data source are always kept and need no dimension check.
				if (ds == otherDs)
				{
					++i;
					continue;
				}

				DimensionDictionary otherDims = _widgetToDims[_widgets[i]];

				for (int j = 0; j < otherDims.Count; ++j)
				{
					
					// Measures are skipped; any other dimension without an identical one in the
					// defining data source makes the widget incomparable.
					if(otherDims[j].DimensionType != DimensionTypes.Measure && ds.DataSource.FindIdenticalDimension(otherDims[j]) == null)
					{
						isRemovable = true;
					}
				}

				if (isRemovable)
				{
					RemoveWidget(_widgets[i]);
				}
				else
				{
					_otherDatasourceWidgets.Add(_widgets[i]);
					// Widgets kept from another data source move out of the multi-dim list, so one
					// widget appears in at most one of these two lists.
					_multiDimWidgets.Remove(_widgets[i]);
					++i;
				}

			}


			// 5. Avoid of drill through linked widget comparison
			RemoveWidget(wgt);
			// Only when the drill-through link is a different widget is it removed; removing the
			// same widget twice would do nothing anyway.
			IWidget link = IntelliQueryManager.DrillThroughLinkedWidgets(wgt);
			if (link != wgt)
				RemoveWidget(link);

			// Widgets whose drill-through link resolves to the defining widget are dropped too,
			// using the same shrink-aware loop as above.
			for (int i = 0; i < _widgets.Count; )
			{
				if (IntelliQueryManager.DrillThroughLinkedWidgets(_widgets[i]) == wgt)
				{
					RemoveWidget(_widgets[i]);
				}
				else
				{
					++i;
				}
			}

			// 6. Remove widgets from Output tree to the defining widget
			WidgetCollection outputs = WidgetTools.GetOutputTree(wgt as ISelectionWidget);
			for (int i = 0; i < outputs.Count; ++i)
			{
				// Only widgets still indexed are removed; output-tree members dropped by earlier
				// steps are skipped.
				if (_widgets.ContainsKey(outputs[i].DID))
				{
					RemoveWidget(outputs[i]);
				}
			}
		}

		// Accessors

		/// <summary>
		/// Number of widgets in container
		/// </summary>
		public int Count
		{
			get { return _widgets.Count; }
		}
		/// <summary>
		/// Gets the widget at the specified index.
		/// </summary>
		public IWidget this[int index]
		{
			get { return _widgets[index];}
		}
		/// <summary>
		/// Gets the widgets by dimensionality.
		/// </summary>
		internal Dictionary<IDimension, WidgetCollection> WidgetsByDimensionality
		{
			get { return _dimToWidgets; }
		}
		/// <summary>
		/// Gets the dimensionality by widget.
		/// </summary>
		internal Dictionary<IWidget, DimensionDictionary> DimensionalityByWidget
		{
			get { return _widgetToDims; }
		}

		// Filter folders

		/// <summary>
		/// Gets the multi dim widgets.
		/// </summary>
		public WidgetCollection MultiDimWidgets
		{
			get {return _multiDimWidgets;}
		}
		/// <summary>
		/// Gets the other data source widgets.
		/// </summary>
		public WidgetCollection OtherDatasourceWidgets
		{
			get { return _otherDatasourceWidgets; }
		}


		// Modification

		/// <summary>Adds the widget to internal structures</summary>
		/// <param name="wgt">Widget</param>
		/// <param name="dims">Widget dimensionality</param>
		internal void AddWidget(IWidget wgt, DimensionDictionary dims)
		{
			// 1. Check arguments
			if (wgt == null || dims == null || dims.Count == 0)
				return; 
			// Widgets without a data source are never indexed, matching the rule applied to the
			// defining widget.
			if (string.IsNullOrEmpty(wgt.DataSourceDID))
				return;
			if (wgt == _defWidget || IntelliQueryManager.DrillThroughLinkedWidgets(wgt) == _defWidget)
				return;
			if (wgt.LinkedWidget != null && wgt.LinkedWidget == _defWidget)
				return; 

			// 2. Check relations w/ defining widget.
			if (_defWidget != null)
			{
				DataSourceDocument ds = InformationSourceManagerDocument.GetManager().GetDataSource(_defWidget.DataSourceDID);
				DataSourceDocument otherDs = InformationSourceManagerDocument.GetManager().GetDataSource(wgt.DataSourceDID);
				
				if (ds != otherDs)
				{
					for (int i = 0; i < dims.Count; ++i)
					{
						// Mirrors the filter in ApplyDefiningWidget, so a widget added after the
						// defining widget is judged the same way.
						if (dims[i].DimensionType != DimensionTypes.Measure && ds.DataSource.FindIdenticalDimension(dims[i]) == null)
							return;
					}
					_otherDatasourceWidgets.Add(wgt);
				}
			}

			// 4. Add to indexes
			_widgetToDims[wgt] = dims;
			WidgetCollection dimsCollection = null;
			for (int i = 0; i < dims.Count; ++i)
			{
				if (!_dimToWidgets.TryGetValue(dims[i], out dimsCollection))
				{
					dimsCollection = new WidgetCollection();
					_dimToWidgets.Add(dims[i], dimsCollection);
				}
				dimsCollection.Add(wgt);
			}

			_widgets.Add(wgt);
			// Single-dimension widgets count as regular only; two or more dimensions also place
			// the widget in the multi-dim list.
			if (dims.Count > 1)
			{
				_multiDimWidgets.Add(wgt);
			}
		}
		/// <summary>Removes widget from collection</summary>
		internal void RemoveWidget(IWidget wgt)
		{
			DimensionDictionary dims = null;
			// Widgets that were never indexed are ignored, so repeated or foreign removals are
			// harmless.
			if (!_widgetToDims.TryGetValue(wgt, out dims))
				return;

			_widgetToDims.Remove(wgt);
			WidgetCollection dimCollection = null;
			for (int i = 0; i < dims.Count; ++i)
			{
				if (_dimToWidgets.TryGetValue(dims[i], out dimCollection))
				{
					dimCollection.Remove(wgt);
					if (dimCollection.Count == 0)
					{
						// Empty buckets are dropped so WidgetsByDimensionality lists only
						// dimensions that still have widgets.
						_dimToWidgets.Remove(dims[i]);
					}
				}
			}

			_multiDimWidgets.Remove(wgt);
			_widgets.Remove(wgt);
			_otherDatasourceWidgets.Remove(wgt);
		}
	}

	#endregion
	#endregion
}
