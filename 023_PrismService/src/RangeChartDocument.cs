/*
 * Range chart document. Its attributes declare the data panels a range chart accepts and bind
 * RangeChartQueryBuilder as its query builder, while all behaviour comes from ChartDocumentBase.
 * The x panel takes up to two category or datetime dimensions. The min and max panels take one
 * measure each, and measures takes any number. Label and tooltip add point dimensions, and filters
 * takes dimensional filter items.
 */
using System;
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Service.Widgets.Data;
using DynamicUal = Prism.Libraries.QuestionComposition.Data.DynamicUal;


namespace Prism.Service
{
	[DataPanel(typeof(MetadataPanel), Index = 0, TargetUalPanel = PanelType.axes, Group = "axes", ID = "x", UalType = DynamicUal.types.dimensional, DataType = DynamicUal.datatypes.category | DynamicUal.datatypes.datetime, MaxItems = 2)]

	[DataPanel(typeof(MetadataPanel), Index = 1, TargetUalPanel = PanelType.series, Group = "series", ID = "min", UalType = DynamicUal.types.measure, MaxItems = 1)]
	[DataPanel(typeof(MetadataPanel), Index = 2, TargetUalPanel = PanelType.series, Group = "series", ID = "measures", UalType = DynamicUal.types.measure)]
	[DataPanel(typeof(MetadataPanel), Index = 1, TargetUalPanel = PanelType.series, Group = "series", ID = "max", UalType = DynamicUal.types.measure, MaxItems = 1)]

	[DataPanel(typeof(MetadataPanel), Index = 1, TargetUalPanel = PanelType.axes, Group = "point", ID = "label", UalType = DynamicUal.types.dimensional, DataType = DynamicUal.datatypes.category | DynamicUal.datatypes.datetime)]
	[DataPanel(typeof(MetadataPanel), Index = 1, TargetUalPanel = PanelType.axes, Group = "point", ID = "tooltip", UalType = DynamicUal.types.dimensional, DataType = DynamicUal.datatypes.category | DynamicUal.datatypes.datetime)]

	[DataPanel(typeof(MetadataPanel), Index = 3, TargetUalPanel = PanelType.filters, Group = "filters", ID = "filters", UalType = DynamicUal.types.dimensional, DataType = DynamicUal.datatypes.category | DynamicUal.datatypes.datetime)]

	[QueryBuilder(typeof(RangeChartQueryBuilder))]
	public class RangeChartDocument : ChartDocumentBase
	{
		public RangeChartDocument(string title, IContext parent) : base(title, parent) { }
		public RangeChartDocument(IContext parent) : this(string.Empty, parent) { }
		public RangeChartDocument(IContext parent, string did) : base(parent, did) { }
	}

}
