/*
 * Declares the panels of a scatter map widget: a geo hierarchy, point panels and a filter panel.
 * It configures GenericQueryBuilder to sort by the size panel in descending order. The
 * constructors only forward to GenericWidgetDocument.
 */
using System;
using System.Dynamic;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data.Results;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Service.Widgets.Data;


namespace Prism.Service
{
    // Filters use BgPanel and have index 10, higher than every other panel here.
    [DataPanel(typeof(BgPanel), Index = 10, ID = "filters", Group = "filters", TargetUalPanel = PanelType.Filter)]
    [DataPanel(typeof(MetadataPanel), ID = "country", Index = 0, TargetUalPanel = PanelType.Data, UalType = types.Analytics, DataType = datatypes.Text, MaxItems = 1, Group = "geo")]
    [DataPanel(typeof(MetadataPanel), ID = "state", Index = 1, TargetUalPanel = PanelType.Data, UalType = types.Analytics, DataType = datatypes.Text, MaxItems = 1, Group = "geo", Parent = "country")]
    [DataPanel(typeof(MetadataPanel), ID = "city", Index = 2, TargetUalPanel = PanelType.Data, UalType = types.Analytics, DataType = datatypes.Text, MaxItems = 1, Group = "geo", Parent = "state")]
    [DataPanel(typeof(MetadataPanel), ID = "zip", Index = 3, TargetUalPanel = PanelType.Data, UalType = types.Analytics, DataType = datatypes.Text, MaxItems = 1, Group = "geo", Parent = "city")]
    [DataPanel(typeof(MetadataPanel), ID = "lat", Index = 4, TargetUalPanel = PanelType.Data, UalType = types.Analytics, DataType = datatypes.Numeric, MaxItems = 1, Group = "geo", Parent = "zip")]
    [DataPanel(typeof(MetadataPanel), ID = "long", Index = 5, TargetUalPanel = PanelType.Data, UalType = types.Analytics, DataType = datatypes.Numeric, MaxItems = 1, Group = "geo", Parent = "zip")]
    [DataPanel(typeof(MetadataPanel), ID = "custom", Index = 6, TargetUalPanel = PanelType.Data, UalType = types.Analytics, DataType = datatypes.Text, MaxItems = 1, Group = "geo")]
    [DataPanel(typeof(MetadataPanel), ID = "size", Index = 7, TargetUalPanel = PanelType.Measures, UalType = types.Metric, MaxItems = 1, Group = "point")]
    [DataPanel(typeof(MetadataPanel), ID = "color", Index = 7, TargetUalPanel = PanelType.Measures, UalType = types.Metric, MaxItems = 1, Group = "point")]
    [DataPanel(typeof(MetadataPanel), ID = "label", Index = 8, TargetUalPanel = PanelType.Data, Group = "point")]
    [DataPanel(typeof(MetadataPanel), ID = "tooltip", Index = 9, TargetUalPanel = PanelType.Data, Group = "point")]
    [GenericQueryBuilder(SortingPanel = "size", Sort = SortTypes.desc)]
    public class ScatterMapDocument : GenericWidgetDocument
    {
        public ScatterMapDocument(string title, IContext parent) : base(title, parent)
        {

        }
        public ScatterMapDocument(IContext parent) : this(string.Empty, parent)
        {

        }
        public ScatterMapDocument(IContext parent, string did) : base(parent, did)
        {

        }
    }
}
