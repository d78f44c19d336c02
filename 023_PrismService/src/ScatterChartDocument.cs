/*
 * Declares a scatter chart document whose panels are read by GenericQueryBuilder. X and Y each
 * take one scalar attribute, while color, details and tooltip also target rows. Size takes one
 * measure on columns, and filters sit in the background. Through that builder, each row set item
 * becomes its own row section, the size measure joins the single measure section on columns, and
 * the filters become scope slicers. The class only forwards its constructors to
 * GenericWidgetDocument.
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
	// Unlike the basic chart, color targets rows here, so a color attribute becomes a row section
	// that slices the data like an axis rather than a set on the column axis.
	[QueryBuilderAttribute(typeof(Widgets.Data.GenericQueryBuilder))]
	[DataPanelAttribute(typeof(MetadataPanel),
		TargetUalPanel = PanelType.Rows,
		Group = "series",
		ID = "color",
		Index = 0,
		UalType = DynamicUal.types.Attribute,
		MaxItems = 1)]
	[DataPanelAttribute(typeof(MetadataPanel),
		TargetUalPanel = PanelType.Background,
		Group = "filters",
		ID = "filters",
		Index = 6,
		UalType = DynamicUal.types.All,
		DataType = DynamicUal.datatypes.Scalar)]
	[DataPanelAttribute(typeof(MetadataPanel),
		TargetUalPanel = PanelType.Rows,
		Group = "axes",
		ID = "X",
		Index = 2,
		UalType = DynamicUal.types.Attribute,
		MaxItems = 1,
		DataType = DynamicUal.datatypes.Scalar)]
	[DataPanelAttribute(typeof(MetadataPanel),
		TargetUalPanel = PanelType.Columns,
		Group = "series",
		ID = "size",
		Index = 5,
		UalType = DynamicUal.types.Measure,
		MaxItems = 1)]
	[DataPanelAttribute(typeof(MetadataPanel),
		TargetUalPanel = PanelType.Rows,
		Group = "series",
		ID = "details",
		Index = 1,
		UalType = DynamicUal.types.All,
		DataType = DynamicUal.datatypes.Scalar)]
	[DataPanelAttribute(typeof(MetadataPanel),
		TargetUalPanel = PanelType.Rows,
		Group = "axes",
		ID = "Y",
		Index = 3,
		UalType = DynamicUal.types.Attribute,
		MaxItems = 1,
		DataType = DynamicUal.datatypes.Scalar)]
	[DataPanelAttribute(typeof(MetadataPanel),
		TargetUalPanel = PanelType.Rows,
		Group = "point",
		ID = "tooltip",
		Index = 4,
		UalType = DynamicUal.types.All,
		DataType = DynamicUal.datatypes.Scalar)]
	public class ScatterChartDocument : GenericWidgetDocument
	{
		public ScatterChartDocument(string title, IContext parent) : base(title, parent)
		{ }

		public ScatterChartDocument(IContext parent)
			: this(String.Empty, parent)
		{ }

		public ScatterChartDocument(IContext parent, String did)
			: base(parent, did)
		{ }
	}
}
