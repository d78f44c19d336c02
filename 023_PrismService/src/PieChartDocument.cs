/*
 * Declares the pie chart widget's data panels through DataPanel attributes and names
 * PieChartQueryBuilder as its query builder. The class itself only forwards its three constructors
 * to ChartDocumentBase.
 */
using System;
using System.Dynamic;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Results;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.AES.Documents;
using Prism.Service.Widgets.Data;


namespace Prism.Service
{
    /// <summary>
    /// Label, tooltip and color read analytics variables from the data panel, and size reads a
    /// metric from the measures panel; all four are in the "point" group. Color is the only one
    /// limited to one item and the only one at index 0. Filters sit apart in their own group at
    /// index 3.
    /// </summary>
    [DataPanel(typeof(MetadataPanel), TargetUalPanel = PanelType.Data, ID = "label", Index = 1, UalType = types.Analytics, DataType = datatypes.Variable, Group = "point")]
    [DataPanel(typeof(MetadataPanel), TargetUalPanel = PanelType.Data, ID = "tooltip", Index = 1, UalType = types.Analytics, DataType = datatypes.Variable, Group = "point")]
    [DataPanel(typeof(MetadataPanel), TargetUalPanel = PanelType.Measures, ID = "size", Index = 1, UalType = types.Metric, Group = "point")]
    [DataPanel(typeof(MetadataPanel), TargetUalPanel = PanelType.Filter, ID = "filters", Index = 3, UalType = types.Analytics, DataType = datatypes.Variable, Group = "filters")]
    [DataPanel(typeof(MetadataPanel), TargetUalPanel = PanelType.Data, ID = "color", Index = 0, UalType = types.Analytics, DataType = datatypes.Variable, MaxItems = 1, Group = "point")]
    [QueryBuilder(typeof(PieChartQueryBuilder))]
    public class PieChartDocument : ChartDocumentBase
    {
        public PieChartDocument(string title, IContext parent) : base(title, parent) { }
        /// <summary>
        /// The parent-only form chains to the title constructor with an empty title.
        /// </summary>
        public PieChartDocument(IContext parent) : this(string.Empty, parent) { }
        public PieChartDocument(IContext parent, string did) : base(parent, did) { }
    }
}
