/*
 * Declares a chart document type by attaching panel layouts to it: an x axis on rows that takes up
 * to two scalar items, one color attribute and any number of measures on columns, label and
 * tooltip panels on rows, and a background filters panel. BasicChartQueryBuilder is named as its
 * query builder. The class itself only forwards its constructors to ChartDocumentBase.
 */
using System;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.Documents;
using DynamicUal = Prism.Libraries.QuestionComposition.Data.DynamicUal;

namespace Prism.Service
{
	[QueryBuilderAttribute(typeof(Widgets.Data.BasicChartQueryBuilder))]
	[DataPanelAttribute(typeof(MetadataPanel),
		TargetUalPanel = PanelType.Columns,
		Group = "series",
		ID = "color",
		Index = 1,
		UalType = DynamicUal.types.Attribute,
		MaxItems = 1)]
	[DataPanelAttribute(typeof(MetadataPanel),
		TargetUalPanel = PanelType.Background,
		Group = "filters",
		ID = "filters",
		Index = 3,
		UalType = DynamicUal.types.All,
		DataType = DynamicUal.datatypes.Scalar)]
	[DataPanelAttribute(typeof(MetadataPanel),
		TargetUalPanel = PanelType.Columns,
		Group = "series",
		ID = "measures",
		Index = 2,
		UalType = DynamicUal.types.Measure)]
	[DataPanelAttribute(typeof(MetadataPanel),
		TargetUalPanel = PanelType.Rows,
		Group = "axes",
		ID = "x",
		Index = 0,
		UalType = DynamicUal.types.All,
		MaxItems = 2,
		DataType = DynamicUal.datatypes.Scalar)]
	[DataPanelAttribute(typeof(MetadataPanel),
		TargetUalPanel = PanelType.Rows,
		Group = "point",
		ID = "label",
		Index = 1,
		UalType = DynamicUal.types.All,
		DataType = DynamicUal.datatypes.Scalar)]
	[DataPanelAttribute(typeof(MetadataPanel),
		TargetUalPanel = PanelType.Rows,
		Group = "point",
		ID = "tooltip",
		Index = 1,
		UalType = DynamicUal.types.All,
		DataType = DynamicUal.datatypes.Scalar)]
	public class BasicChartDocument : ChartDocumentBase
	{
		public BasicChartDocument(string title, IContext parent) : base(title, parent)
		{ }

		/// <summary>
		/// Creating from a parent alone gives the document an empty title rather than a null one.
		/// </summary>
		public BasicChartDocument(IContext parent) : this(String.Empty, parent) { }

		/// <summary>
		/// Passes an existing document ID to the base in place of a title.
		/// </summary>
		public BasicChartDocument(IContext parent, String did) : base(parent, did) { }
	}
}
