using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using QcData = Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Data.DataMarks
{
    /// <summary>
    /// Static rules for parsing and building data mark links, the text of a placeholder after its
    /// '@', e.g. "widget:Year", "global:Place;Year" or "$Name".
    /// </summary>
    public static class DataMarksDefinition
    {
        public const string Self = "self";
        
        public const string SelectionWidgetDataMarkPrefix = "widget";
        
        /// <summary>
        /// Prefix used for designating panels as a data mark source.
        /// </summary>
        public const string WidgetPanelsDataMarkPrefix = "$";
      
        public const string GlobalScopeDataMarkPrefix = "global";

        public const string ScriptDataMarkPrefix = "script";
        
        public const string DataMarkExpressionSeparator = ":";
        
        public const string DataMarkPanelsSeparator = ":";
        /// <summary>
        /// Determines whether the data mark is referencing the global scope, expecting a scrip to be resolved during run-time.
        /// </summary>
        /// <param name="p">The indicted data mark.</param>
        /// <returns><c>True</c> if marked params are bound to the global scope. <c>False</c> if they are not bound or they are bound to a fixed widget.</returns>
        public static bool IsLinkingToGlobalScope(AssignablesPlaceholder p)
        {
            // Matches "global" alone or "global:" followed by anything, ignoring case; a link like
            // "globalX" does not match.
            return p != null && (p.Link.Equals(GlobalScopeDataMarkPrefix, StringComparison.OrdinalIgnoreCase) || p.Link.StartsWith(GlobalScopeDataMarkPrefix + DataMarkExpressionSeparator, StringComparison.OrdinalIgnoreCase));
        }       
        
        /// <summary>
        /// Verifies whether the global scope data mark is targeting a dimension (selection widget). Reference syntax is GLOBAL:dimension
        /// </summary>
        /// <param name="p">The indicted data mark.</param>
        /// <returns>
        /// A collection of various dimensions targeted; otherwise empty if any specific dimension is not specified.
        /// Assuming the valid datamark is made with a single dimension reference, i.e. @GLOBAL:Place the resultant list would contain {Place}.
        /// For multiple references, i.e. @GLOBAL:Place;Year the resultant list would contain {Place, Year}.
        /// </returns>
        public static IEnumerable<string> GetGlobalScopeDimensions(AssignablesPlaceholder p)
        {
            if (!IsLinkingToGlobalScope(p))
            {
                return new List<string>(0);
            }

            // The first separator is used, so "global:A:B" yields the single dimension "A:B".
            var si = p.Link.IndexOf(DataMarkExpressionSeparator);
            // A trailing separator, as in "global:", counts as no dimensions rather than one empty
            // name.
            if (si < 0 || si == p.Link.Length - 1)
            {
                return new List<string>(0);
            }
            // Empty entries are kept, so "global:A;;B" yields {A, "", B}.
            return p.Link.Substring(si + 1).Split(';');
        }
        /// <summary>
        /// Determines whether the data mark is linking to selected widget.
        /// </summary>
        /// <param name="p">The indicted data mark.</param>
        /// <param name="w">The widget to test against.</param>
        /// <returns><c>True</c> if the data mark is linking to the indiacted widget.</returns>
        public static bool IsLinkingTo(AssignablesPlaceholder p, IWidget w)
        {
            // Accepts both the bare title and "widget:" plus the title, compared without case.
            return w != null && p != null && (p.Link.Equals(w.Title, StringComparison.OrdinalIgnoreCase) || p.Link.Equals(SelectionWidgetDataMarkPrefix + DataMarkExpressionSeparator + w.Title, StringComparison.OrdinalIgnoreCase));
        }

        public static bool IsWidget(AssignablesPlaceholder p)
        {
            // True for any "widget..." link and for any link with no separator that does not start
            // with "global"; a bare "$Name" panels link also counts as a widget here.
            return p != null && (p.Link.StartsWith(SelectionWidgetDataMarkPrefix, StringComparison.OrdinalIgnoreCase) ||
                (!p.Link.Contains(DataMarkExpressionSeparator) && !p.Link.StartsWith(GlobalScopeDataMarkPrefix, StringComparison.OrdinalIgnoreCase)));
        }

        public static AssignablesPlaceholder CreatePlaceholder(IWidget w)
        {
            PrismNullArgumentException.VerifyNotNull(w, "w");
            return new AssignablesPlaceholder('@' + w.Title);
        }

        public static AssignablesPlaceholder CreateGlobalPlaceholder()
        {
            return new AssignablesPlaceholder('@' + GlobalScopeDataMarkPrefix);
        }

        public static AssignablesPlaceholder CreateGlobalPlaceholder(IEnumerable<string> dimensionCaptions)
        {
            if (dimensionCaptions == null || dimensionCaptions.Count() == 0)
            {
                return CreateGlobalPlaceholder();
            }

            StringBuilder sb = new StringBuilder();
            sb.Append('@');
            sb.Append(GlobalScopeDataMarkPrefix);
            sb.Append(DataMarkExpressionSeparator);
            foreach (string dc in dimensionCaptions)
            {
                sb.Append(dc);
                sb.Append(';');
            }
            // Drops the separator added after the last caption; the loop ran at least once because
            // the empty case returned above.
            sb.Remove(sb.Length - 1, 1);
            return new AssignablesPlaceholder(sb.ToString());
        }

        public static AssignablesPlaceholder CreateGlobalPlaceholder(IEnumerable<QcData.IDimension> dimensions)
        {
            if(dimensions == null || dimensions.Count() == 0)
            {
                return CreateGlobalPlaceholder();
            }
            return CreateGlobalPlaceholder(dimensions.Select(d => d.Caption));
        }

        /// <summary>
        /// Returns null only when either argument is null; any other link yields some data mark,
        /// with unknown prefixes treated as a bare widget title.
        /// </summary>
        public static DataMark TryCreateDataMark(AssignablesPlaceholder sink, Panels.Items.DataPanelItem hostingItem)
        {
            if (hostingItem == null || sink == null)
            {
                return null;
            }

            string prefix = sink.Link;
            string expression = string.Empty;

            var si = sink.Link.IndexOf(DataMarkExpressionSeparator);
            // A separator at index 0 is not treated as a prefix split, so the whole link stays the
            // prefix.
            if (si > 0)
            {
                prefix = sink.Link.Substring(0, si);
                if (si + 1 < sink.Link.Length)
                {
                    expression = sink.Link.Substring(si + 1);
                }
            }

            DataMark o = null;
            if (prefix.Equals(SelectionWidgetDataMarkPrefix, StringComparison.OrdinalIgnoreCase))
            {
                // "widget:$Name" becomes a panels mark on "Name"; other "widget:" expressions name
                // a selection widget.
                if (expression.StartsWith(WidgetPanelsDataMarkPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    o = new WidgetPanelsDataMark(hostingItem, sink, expression.Substring(WidgetPanelsDataMarkPrefix.Length));
                }
                else
                {
                    o = new SelectionWidgetDataMark(hostingItem, sink, expression);
                }
            }
            else if (prefix.Equals(GlobalScopeDataMarkPrefix, StringComparison.OrdinalIgnoreCase))
            {
                o = new GlobalScopeDataMark(hostingItem, sink, expression);
            }
            else if(sink.Link.StartsWith(WidgetPanelsDataMarkPrefix, StringComparison.OrdinalIgnoreCase))
            {
                // A bare "$Name" link is also a panels mark; this check runs after the prefix
                // checks, so "global:..." never reaches it.
                o = new WidgetPanelsDataMark(hostingItem, sink, sink.Link.Substring(WidgetPanelsDataMarkPrefix.Length));
            }
            else
            {
                o = new SelectionWidgetDataMark(hostingItem, sink, sink.Link);
            }

            return o;
        }
    }
}
