/*
 * Describes a chart widget whose axis, series, measures and background data panels and selection
 * panel are declared through attributes, and turns its query result into a JSON payload.
 * GetQueryResult reconciles the stored Style JSON with the result's series. It adds an entry for
 * each series name missing from the style, cloned from the first style entry with its colours
 * removed. It drops entries whose names are absent from the series map. The payload bundles the
 * data, the selection markings, the lower-cased orientation, the adjusted style and axis metadata.
 * Results of any other type are returned unchanged.
 */
using System;
using System.Linq;
using Prism.Service.Widgets.Data;
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using System.Dynamic;
using DynamicUal = Prism.Libraries.QuestionComposition.Data.DynamicUal;

namespace Prism.Service
{

    #region ChartDocument
    /// <summary>
    /// Defines a document that represents a chart visualization.
    /// </summary>
    [QueryBuilder(typeof(ChartQueryBuilder))]
    [DataPanel(typeof(DynamicSeriesPanel), Index = 2, ID = "dser",
        Group = "Series", UalType = Prism.Libraries.QuestionComposition.Data.DynamicUal.types.Downward, MaxItems = 1)]
    [MeasuresDataPanel(typeof(MeasuresPanel), Index = 3, ID = "MEASURES",
        Group = "Series", UalType = Prism.Libraries.QuestionComposition.Data.DynamicUal.types.Across)]

    [DataPanel(typeof(XPanel), Index = 0, ID = "x",
        Group = "Axes", UalType = Prism.Libraries.QuestionComposition.Data.DynamicUal.types.Downward)]
    [DataPanel(typeof(YPanel), Index = 1, ID = "y",
        Group = "Axes", UalType = Prism.Libraries.QuestionComposition.Data.DynamicUal.types.Downward)]

    [DataPanel(typeof(BgPanel), Index = 4, ID = "BG",
                Group = "Filters", UalType = Prism.Libraries.QuestionComposition.Data.DynamicUal.types.Downward)]

    [SelectionPanel(typeof(MDTSelectionPanel))]
    public class ChartDocument : WidgetDocumentX
    {
        #region Constructors

        public ChartDocument(string title, IContext parent)
            : base(title, parent)
        {
        }

        public ChartDocument(IContext parent)
            : this(string.Empty, parent)
        {
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Written into the payload's "who" field as its enum name in lower case.
        /// </summary>
        public ChartSelectionOrientation SelectionOrientation { get; set; }
        public MDTSelectionPanel SelectionPanel
        {
            // Null when the selection panel is not an MDTSelectionPanel.
            get { return this.Data.SelectionPanel as MDTSelectionPanel; }
        }
        #endregion Properties

        #region Methods
        public ChartDocument(IContext parent, string did)
            : base(parent, did)
        {
        }

        protected override object GetQueryResult()
        {
            var result = Data.QueryResult as ChartQueryResult;
            // Non-chart results, including null, skip the styling and are returned as they are.
            if (result == null) return Data.QueryResult;

            // 5.3: Process custom markings
            var markings = LanveRel.IntelliAppServices.Data.DynamicMetadataFactory.CreateDynamic(this.SelectionPanel);

            // 5.4.0:  Apply customer markings
            var style = System.Dynamic.obj.FromJson(this.Style);
            // Without a style object, the payload carries a null style and no series
            // reconciliation happens.
            if (style != null)
            {
                var seriesarr = style["series"] as arr;

                if (seriesarr != null)
                {
                    // The first object entry is the template; with no object entries nothing is
                    // added, but the removal pass below still runs.
                    var template = seriesarr.OfType<obj>().FirstOrDefault();
                    if (template != null)
                    {
                        // Add missing
                        var dic = seriesarr.Cast<obj>().ToDictionary(s => s.Get<string>("name"), s => s);
                        obj cur;
                        foreach (var serName in result.SeriesNames)
                        {
                            if (!dic.TryGetValue(serName, out cur))
                            {
                                // Example: style entries A and B with result series A, B and C add
                                // C as a copy of A renamed to C, without A's colour, borderColor
                                // or lineColor.
                                cur = new obj(template);
                                cur["name"] = serName;
                                cur.RemoveAttributes("color", "borderColor", "lineColor");
                                seriesarr.Add(cur);
                            }
                        }
                    }

                    // Remove series not existing in the data
                    for (int i = 0; i < seriesarr.Count; )
                    {
                        // The index advances only when an entry is kept, because RemoveAt shifts
                        // the next entry into slot i. Example: for [A, X, B] with X absent, X is
                        // removed at i=1 and B, now at 1, is checked next.
                        if (!result.SeriesMap.ContainsKey(((obj)seriesarr[i]).Get<string>("name")))
                        {
                            seriesarr.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
            }

            // 5.4 Wrap up the result
            var ret = new obj(new
            {
                data = result.Data,
                markings,
                who = SelectionOrientation.ToString().ToLower(),
                style,
                axisX = LanveRel.IntelliAppServices.Data.DynamicMetadataFactory.CreateDynamic(Data, false)
            });

            // The result is a serialized string rather than the obj itself.
            return ret.ToJson(false);
        }
        #endregion Methods
    }
    #endregion ChartDocument
}
