/*
 * Declares, through attributes, the panels a PolyMapDocument widget reads its data from, and uses
 * GenericQueryBuilder to query them. The class only forwards its constructors to
 * GenericWidgetDocument.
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
using Prism.Runtime.AES.Tools;
using Prism.Service.Widgets.Data;


namespace Prism.Service
{
    /// <summary>
    /// Filters use BgPanel rather than MetadataPanel and have index 10, higher than every other
    /// panel here.
    /// </summary>
    [DataPanel(typeof(BgPanel), Index = 10, ID = "filters", Group = "filters", TargetUalPanel = PanelType.Filter)]
    [DataPanel(typeof(MetadataPanel), ID = "country", Index = 0, TargetUalPanel = PanelType.Data, UalType = types.Analytics, DataType = datatypes.Text, MaxItems = 1, Group = "geo")]
    [DataPanel(typeof(MetadataPanel), ID = "state", TargetUalPanel = PanelType.Data, Index = 1, UalType = types.Analytics, DataType = datatypes.Text, Parent = "country", MaxItems = 1, Group = "geo")]
    [DataPanel(typeof(MetadataPanel), ID = "custom", TargetUalPanel = PanelType.Data, Index = 2, UalType = types.Analytics, DataType = datatypes.Text, MaxItems = 1, Group = "geo")]
    [DataPanel(typeof(MetadataPanel), ID = "color", UalType = types.Metric, TargetUalPanel = PanelType.Measures, Index = 7, MaxItems = 1, Group = "point")]
    [DataPanel(typeof(MetadataPanel), ID = "label", TargetUalPanel = PanelType.Data, Index = 8, Group = "point")]
    [DataPanel(typeof(MetadataPanel), ID = "tooltip", TargetUalPanel = PanelType.Data, Index = 9, Group = "point")]
    [QueryBuilder(typeof(GenericQueryBuilder))]
    public class PolyMapDocument : GenericWidgetDocument
    {
        public PolyMapDocument(string title, IContext parent) : base(title, parent)
        {

        }
        public PolyMapDocument(IContext parent) : this(string.Empty, parent)
        {

        }
        public PolyMapDocument(IContext parent, string did) : base(parent, did)
        {

        }
    }
}
