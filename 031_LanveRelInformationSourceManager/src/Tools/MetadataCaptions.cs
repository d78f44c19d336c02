using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LanveRel.InformationSourceManager.Abacus.Model;
using Dimension = LanveRel.InformationSourceManager.Abacus.Model.Dimension;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSourceManager.UI;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Tools
{
    /// <summary>
    /// Provides captions for metadata elements such as dimensions,
    /// levels, members, sets and slicers.
    /// Example:
    /// Creates the DetailedCaption for a dimension, 
    /// that is ready to use with other dimension.
    /// </summary>
    public static class MetadataCaptions
    {
        /// <summary>
        /// Resolves the caption using a ILevel object.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <returns></returns>
        private static string ResolveCaptionByLevel(ILevel level)
        {
            // A null level yields an empty caption rather than throwing.
            if (level == null)
                return string.Empty;
            // Only the listed date-time levels map to fixed resource names. Any other level type
            // shows its parent dimension's caption.
            switch (level.LevelType)
            {
                case LevelTypes.Time_Seconds:
                    return Dimensions_Resources.Seconds;

                case LevelTypes.Time_Minutes:
                    return Dimensions_Resources.Minutes;

                case LevelTypes.Time_Hours:
                    return Dimensions_Resources.Hours;

                case LevelTypes.Time_Days:
                    return Dimensions_Resources.Days;

                case LevelTypes.Time_Weeks:
                    return Dimensions_Resources.Weeks;

                case LevelTypes.Time_Months:
                    return Dimensions_Resources.Months;

                case LevelTypes.Time_Quarters:
                    return Dimensions_Resources.Quarters;

                case LevelTypes.Time_Years:
                    return Dimensions_Resources.Years;

                case LevelTypes.Time_DaysOfWeek:
                    return Dimensions_Resources.DaysOfWeek;

                default:
                    return level.ParentDimension.Caption;
            }
        }        
        
        /// <summary>
        /// Generates the detailed dimension caption.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <returns></returns>
        public static string ResolveDetailedDimensionCaption(IDimension dim)
        {
            PrismNullArgumentException.VerifyNotNull(dim, "dim");

            // Reads the dimension's metadata.
            Dimension abacusDim = dim.Metadata.Tag as Dimension;

            // If there is no abacus dimension, use the resulved caption.
            if (abacusDim == null)
                return ResolveCaptionByLevel(dim.LastLevel);

            // If the dimension is an merged dimension, use its caption, 
            // otherwise calculate a detailed caption using the name of the TABLE
            // followed by a dot and the name of the COLUMN. 
            if(abacusDim.IsMerged)
                return dim.Caption;

            // The detailed form is the table name, a dot, then the resolved caption. For example,
            // table "Sales" and caption "Amount" give "Sales.Amount".
            return abacusDim.Column.Column.Table.Name + '.' + ResolveDimensionCaption(dim);
        }

        /// <summary>
        /// Resolves the unique dimension caption.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <param name="dimensions">The dimensions that belong to the same scope (toolbox or result folder).</param>
        /// <returns></returns>
        public static string ResolveUniqueDimensionCaption(IDimension dim, IEnumerable<IDimension> dimensions)
        {
            // There is no null check on dim here, so a null dim throws on the Metadata access.
            Dimension abacusDim = dim.Metadata.Tag as Dimension;
            var result = ResolveDimensionCaption(dim, abacusDim);
            
            // A suffix is added only when another dimension in the scope, compared by reference,
            // resolves to exactly the same caption (ordinal, case-sensitive). A dimension without
            // abacus metadata, or a null scope, always keeps its plain caption.
            if ((abacusDim != null) && (dimensions != null))
                if (dimensions.Where(d => d != dim && ResolveDimensionCaption(d).Equals(result)).Count() > 0)
                    result = GenerateUniqueDimensionCaption(result, abacusDim);

            return result;
        }

        /// <summary>
        /// Generates the unique dimension caption.
        /// </summary>
        /// <param name="baseCaption">The base caption.</param>
        /// <param name="d">The Abacus Dimension.</param>
        /// <returns></returns>
        private static string GenerateUniqueDimensionCaption(string baseCaption, Dimension d)
        {
            if (d == null)
                return baseCaption;
            // The suffix takes the form "Caption (Table)". A null abacus dimension leaves the
            // caption unchanged.
            return baseCaption + " (" + d.Column.Table.Table.Name + ")";
        }

        /// <summary>
        /// Resolves the name for the unique dimensions.
        /// </summary>
        /// <param name="dims">The dimensions.</param>
        /// <returns>A dictionary containing all values and their caption.</returns>
        public static Dictionary<IDimension, string> ResolveUniqueDimensionsCaptions(IEnumerable<IDimension> dims)
        {
            PrismNullArgumentException.VerifyNotNull(dims, "dims");
            
            // Initializes the result.
            Dictionary<IDimension, string> result = new Dictionary<IDimension, string>();
            
            // Dictionary used to cluster dimensions by their caption.
            Dictionary<string, List<KeyValuePair<string,IDimension>>> clusters = 
                new Dictionary<string,List<KeyValuePair<string,IDimension>>>();

            // Calculate the caption for all dimensions, clustering equal captions
            // and storing it to then check if its unique or if it needs changes.
            string caption;
            List<KeyValuePair<string, IDimension>> cluster;
            foreach (IDimension dim in dims)
            {
                caption = ResolveDimensionCaption(dim);                
                // Clusters are keyed by the resolved caption with the default string comparer, so
                // "Name" and "name" form separate clusters and are not suffixed.
                if (!clusters.TryGetValue(caption, out cluster))
                {
                    cluster = new List<KeyValuePair<string, IDimension>>();
                    clusters.Add(caption, cluster);
                }
                cluster.Add(new KeyValuePair<string,IDimension>(caption,dim));
            }

            // Check if each cluster is unique or not. If its not unique, 
            // then generate the unique caption for each of the caption's
            // cluster dimension.                
            foreach (KeyValuePair<string, List<KeyValuePair<string, IDimension>>> kvp in clusters)
            {
                // If the cluster only has one dimension it is unique.
                if (kvp.Value.Count == 1) 
                    result.Add(kvp.Value[0].Value, kvp.Key);
                // Otherwise needs to be unique.
                else
                {
                    // Now we iterate each value of the cluster, where each value in
                    // Dimension and Caption. We desambiguify the Caption appending the 
                    // representation of the table and storing to the result using 
                    // the Dimension as key.
                    foreach (var kvp2 in kvp.Value)
                    {
                        // Every member of a shared-caption cluster gets the table suffix, not just
                        // the later ones. For example, two "Name" dimensions become "Name
                        // (Customer)" and "Name (Product)". A dimension without abacus metadata
                        // keeps the base caption. If dims holds the same dimension twice, it lands
                        // twice in one cluster and this Add throws ArgumentException.
                        result.Add(kvp2.Value, 
                            GenerateUniqueDimensionCaption(kvp2.Key,kvp2.Value.Metadata.Tag as Dimension));                    
                    }
                }
            }

            // Returns the resolved values.
            return result;
        }

        /// <summary>
        /// Resolves the dimension caption.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <param name="abacusDimension">The abacus dimension.</param>
        /// <returns></returns>
        public static string ResolveDimensionCaption(IDimension dim, Dimension abacusDimension)
        {
            // Without abacus metadata, the dimension's own caption is returned unchanged.
            PrismNullArgumentException.VerifyNotNull(dim, "dim");

            // If the metadata is missing, Just return the dimension caption.
            if (abacusDimension == null)
                return dim.Caption;

            // Virtual date-time dimensions look up a resource named "DimensionCaption_" plus the
            // last level type, for example "DimensionCaption_Months". Its template gets the column
            // name as {0}. Every level type used here needs such a resource, or GetProperty
            // returns null and the call throws.
            string template;
            // If calculated using this method, then its a date time dimension.
            if (abacusDimension.IsDateTime && !dim.IsRealDimension)
            {
                // Using reflection, get the dimension string representation.
                template = (string)typeof(Dimensions_Resources)
                    .GetProperty("DimensionCaption_" + dim.LastLevel.LevelType).GetValue(null, null);

                // Generates the resulting caption.
                return string.Format(template, abacusDimension.Column.Column.Name);                    
            }
            else
            {
                                           
                // A caption already prefixed with "Table." has that prefix stripped. For example,
                // "Sales.Amount" on table "Sales" gives "Amount". The prefix test trims the
                // caption, but the cut is made on the caption as it stands.
                string dimName = abacusDimension.Column.Table.Table.Name.Trim() + '.';
                if (dim.Caption.Trim().StartsWith(dimName))
                    return dim.Caption.Substring(dimName.Length);
                else if (abacusDimension.IsMerged || abacusDimension.Name.Trim().StartsWith(abacusDimension.Column.Table.Table.Name.Trim()))
                    return abacusDimension.Column.Column.Name;
            }
            // Otherwise, uses the dimension's own caption.
            return dim.Caption;
        }

        /// <summary>
        /// Resolves the short dimension caption.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <returns></returns>
        public static string ResolveShortDimensionCaption(IDimension dim)
        {
            PrismNullArgumentException.VerifyNotNull(dim, "dim");
            // The metadata tag is read as an abacus Dimension. Any other tag gives null, which
            // leads to the level-based caption.
            return ResolveShortDimensionCaption(dim, dim.Metadata.Tag as Dimension);
        }

        /// <summary>
        /// Resolves the short dimension caption.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <param name="abacusDimension">The abacus dimension.</param>
        /// <returns></returns>
        public static string ResolveShortDimensionCaption(IDimension dim, Dimension abacusDimension)
        {
            // Virtual date-time dimensions are named by their last level, for example "Months".
            // Other dimensions with metadata are named by their column only, without the table.
            PrismNullArgumentException.VerifyNotNull(dim, "dim");

            // If the metadata is missing, resolve the caption by the last level.
            if (abacusDimension == null)
                return ResolveCaptionByLevel(dim.LastLevel);            

            // If calculated using this method, then its a date time dimension.
            if (abacusDimension.IsDateTime && !dim.IsRealDimension)
                return ResolveCaptionByLevel(dim.LastLevel);
            else return abacusDimension.Column.Column.Name;
        }


            /// <summary>
        /// Resolves all dimension caption.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <returns></returns>
        public static string ResolveAllDimensionCaption(IDimension dim)
        {
            PrismNullArgumentException.VerifyNotNull(dim, "dim");
            return ResolveShortDimensionCaption(dim, dim.Metadata.Tag as Dimension);
        }

            /// <summary>
        /// Resolves the dimension caption using the abacus metadata.
        /// by default returns the same as ICaptioned's caption.
        /// </summary>
        /// <param name="dim">The dim.</param>
        /// <returns></returns>
        public static string ResolveDimensionCaption(IDimension dim)
        {
            PrismNullArgumentException.VerifyNotNull(dim, "dim");
            return ResolveDimensionCaption(dim, dim.Metadata.Tag as Dimension);
        }

        /// <summary>
        /// Resolves the dimension caption that a level refers to using a ILevel.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <returns></returns>
        public static string ResolveLevelCaption(ILevel level)
        {
            // OLAP levels carry their own caption. Other levels borrow their parent dimension's
            // caption resolved through the abacus rules.
            PrismNullArgumentException.VerifyNotNull(level, "level");

            // Levels defined as dimension levels have a caption.
            if (level.ParentDataSource.ParentConnection.IsOlap)
                return level.Caption;

            // Otherwise, the caption of its parent dimension is used.
            return ResolveDimensionCaption(level.ParentDimension);
        }

        /// <summary>
        /// Gets the specified assignable.
        /// All rules about how an Assignable's is compose are in this method.
        /// </summary>
        /// <param name="assignable">The assignable.</param>
        /// <returns></returns>
        public static string Get(IAssignable assignable)
        {
            StringBuilder sb = new StringBuilder();
            // The dispatcher checks types in a fixed order and the first match wins, so an object
            // matching several of the checked types is rendered by the earliest branch. Types not
            // listed add nothing, so the result can be empty.
            AppendCore(assignable, sb);
            return sb.ToString();
        }

        /// <summary>
        /// Main Dispatcher. It checks the type of the current object and calls the 
        /// appropriated AppendCore method.
        /// </summary>
        /// <param name="o">The object, typed as IAssignable, that should be of one type:
        /// ILevel, IDimension, IMember, CalculatedMember, StaticString, StaticNumber, 
        /// StaticBoolean and Set.
        /// Any other type is simply ignored and nothing is appended to the StringBuilder.
        /// </param>
        /// <param name="text">The text that generates the final caption.</param>
        private static void AppendCore(IAssignable o, StringBuilder text)
        {
            // Dispatches the calls according to the current type of o.
            if (o is MeasuredValue)
                AppendCore((MeasuredValue)o, text);
            else if (o is CalculatedMember)
                AppendCore((CalculatedMember)o, text);
            else if (o is Set)
                AppendCore((Set)o, text);
            else if (o is ISlicer)
                AppendCore((ISlicer)o, text);
            else if (o is IMember)
                AppendCore((IMember)o, text);
            else if (o is IDimension)
                AppendCore((IDimension)o, text);
            else if (o is ILevel)
                AppendCore((ILevel)o, text);
            else if (o is StaticBoolean)
                text.Append(o.ToString());
            else if (o is StaticNumber)
                text.Append(o.ToString());
            else if (o is StaticString)
                text.Append(o.ToString());
        }

        /// <summary>
        /// If the parameter's type is a ILevel, appends the Level's caption.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <param name="text">The text.</param>
        private static void AppendCore(ILevel o, StringBuilder text)
        {
            if (o == null)
                return;

            text.Append(o.Caption);
        }

        /// <summary>
        /// If the parameter's type is a IDimension, appends the IDimension's caption.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <param name="text">The text.</param>
        private static void AppendCore(IDimension o, StringBuilder text)
        {
            if (o == null)
                return;
            // Dimensions inside composed captions use the short form, normally the bare column
            // name, not the detailed or unique form.
            text.Append(ResolveShortDimensionCaption(o));
        }

        /// <summary>
        /// If the parameter's type is a IMember, appends the IMember's caption.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <param name="text">The text.</param>
        private static void AppendCore(IMember o, StringBuilder text)
        {
            if (o == null)
                return;

            text.Append(o.Caption);
        }

        /// <summary>
        /// If the parameter's type is a CalculatedMember, appends the CalculatedMember's caption.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <param name="text">The text.</param>
        private static void AppendCore(CalculatedMember o, StringBuilder text)
        {
            if (o == null)
                return;

            // Simply uses the caption, or if it doesn't contain a caption, the formula.
            if (!string.IsNullOrEmpty(o.Caption))
                text.Append(o.Caption);
            else text.Append(o.Formula.FormulaString);
        }

        /// <summary>
        /// If the parameter's type is a Set, 
        /// if its a custom group set, then appends the 
        /// Set's members. If its does not, use the
        /// Set's dimensionality, the Set's caption or the Set's slicer.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <param name="text">The text.</param>
        private static void AppendCore(Set o, StringBuilder text)
        {
            // The order is custom group, then dimension, then caption, then slicer. A custom group
            // renders the first parameter of its members slicer, and the cast throws if Members is
            // not a SlicerBase.
            if (o == null)
                return;

            // If its a custom group set.
            if (o.IsCustomGroup)                
                AppendCore(((SlicerBase)o.Members).Parameters[0].Value, text);
            // Dimension
            else if (o.IsDimension)
                text.Append(MetadataCaptions.Get(o.Dimensionality));            
            // Caption
            else if (!string.IsNullOrEmpty(o.Caption))
                text.Append(o.Caption);            
            // Slicer
            else AppendCore(o.Slicer, text);
        }

        /// <summary>
        /// If the parameter's type is a ISlicer, 
        ///  
        /// If its a MemberSlicer, appends the decompositon of the MemberSlicer.
        /// If its a generic ISlicer, appends the the ISlicer's caption.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <param name="text">The text.</param>
        private static void AppendCore(ISlicer o, StringBuilder text)
        {
            // MemberSlicer and DescendantsSlicer ignore any caption. For the remaining slicers a
            // non-empty caption wins, and the composed "Exclude/Filter/Top/Bottom" texts appear
            // only when the caption is empty. Those words are fixed English, while the descendants
            // text is converted with the current UI culture.
            if (o == null)
                return;

            // Members slicers are composed use of membsers.
            if (o is MemberSlicer)
                AppendCore((o as MemberSlicer).Parameters[0].Value, text);
            else if (o is DescendantsSlicer)
                // What DimensionCaptionProvider converts to, called directly: the provider is a WPF
                // value converter, which does not load where the runtime has no WPF (Mono).
                text.Append(ResolveDimensionCaption(o.Dimensionality));
            // Catch general caption.
            else if (!string.IsNullOrEmpty(o.Caption))
                text.Append(o.Caption);
            // Exception.
            else if (o is ExceptionSlicer)
            {
                // Only the first value of each of the "Exception" and "From" parameters is
                // rendered. An empty parameter contributes nothing between the fixed words.
                text.Append("Exclude ");
                AppendCore((o as ExceptionSlicer).Parameters["Exception"].Value.FirstOrDefault(), text);
                text.Append(" from ");
                AppendCore((o as ExceptionSlicer).Parameters["From"].Value.FirstOrDefault(), text);
            }
            // Filter Dimensional.
            else if (o is FilterSlicer)
            {
                text.Append("Filter ");
                AppendCore((o as FilterSlicer).Parameters["From"].Value.FirstOrDefault(), text);
                text.Append(" by ");
                AppendCore((o as FilterSlicer).Parameters["FilterCriteria"].Value, text);
            }
            // Top Records
            else if (o is TopRankingSlicer)
            {
                text.Append("Top ");
                // Parameters are looked up by these exact names, so a renamed parameter breaks the
                // lookup. The optional " by ..." part appears only when "By" is assigned. For
                // example: "Top 10 by Sales".
                AppendCore((o as TopRankingSlicer).Parameters["Maximum Records To Return"].Value, text);
                if ((o as TopRankingSlicer).Parameters["By"].IsAssigned)
                {
                    text.Append(" by ");
                    AppendCore((o as TopRankingSlicer).Parameters["By"].Value, text);
                }
            }
            else if (o is BottomRankingSlicer)
            {
                text.Append("Bottom ");
                AppendCore((o as BottomRankingSlicer).Parameters["Maximum Records To Return"].Value, text);
                if ((o as BottomRankingSlicer).Parameters["By"].IsAssigned)
                {
                    text.Append(" by ");
                    AppendCore((o as BottomRankingSlicer).Parameters["By"].Value, text);
                }
            }
            // Top Percentile
            else if (o is TopPercentileSlicer)
            {
                text.Append("Top ");
                // The percentile value is followed directly by "%", for example "Top 5% by Sales".
                AppendCore((o as TopPercentileSlicer).Parameters["Percentile"].Value, text);
                text.Append("%");

                if ((o as TopPercentileSlicer).Parameters["By"].IsAssigned)
                {
                    text.Append(" by ");
                    AppendCore((o as TopPercentileSlicer).Parameters["By"].Value, text);
                }
            }
            else if (o is BottomPercentileSlicer)
            {
                text.Append("Bottom ");
                AppendCore((o as BottomPercentileSlicer).Parameters["Percentile"].Value, text);
                text.Append("%");

                if ((o as BottomPercentileSlicer).Parameters["By"].IsAssigned)
                {
                    text.Append(" by ");
                    AppendCore((o as BottomPercentileSlicer).Parameters["By"].Value, text);
                }
            }
        }

        /// <summary>
        /// If the parameter's type is a MeasuredValue, appends the decompositon of the 
        /// MeasuredValue.
        /// Uses the DataSource to detects the formatting and renders for members of 
        /// the same dimension, i.e. (Sales Amount; Store).
        /// </summary>
        /// <param name="o">The o.</param>
        /// <param name="text">The text.</param>
        private static void AppendCore(MeasuredValue o, StringBuilder text)
        {
            if (o == null)
                return;

            // A measured value with no data source appends nothing.
            if (o.DataSource == null)
                return;

            // The measure parameter names must match exactly. Without an assigned measure, the
            // default member of the first measure dimension is used, so the data source needs at
            // least one measure dimension.
            Parameter measureParam = o.Parameters["Measured Value Measure"];
            Parameter paramMembers = o.Parameters["Measured Value Members"];

            IAssignable measure;
            if (measureParam.IsAssigned)
                measure = measureParam.Value[0];
            else measure = o.DataSource.MeasureDimensions[0].DefaultMember;

            if (!paramMembers.IsAssigned)
            {
                AppendCore(measure, text);
            }
            else
            {
                // Renders the slicers and levels collection string.
                text.Append('(');
                // With members assigned, the output is wrapped as "(measure; members)", for
                // example "(Sales Amount; Store)". Without members, only the measure is written,
                // with no parentheses.
                AppendCore(measure, text);
                text.Append("; ");
                AppendCore(paramMembers.Value, text);
                text.Append(')');
            }
        }

        /// <summary>
        /// Main dispatcher. Renders each item in the IAssignable collection using
        /// the a AppendCore method call and separeting each item with ", ".
        /// </summary>
        /// <param name="o">The o.</param>
        /// <param name="text">The text.</param>
        private static void AppendCore(IEnumerable<IAssignable> o, StringBuilder text)
        {
            if (o == null)
                return;

            bool appended = false;
            // Appends all members.
            foreach (var item in o)
            {
                AppendCore(item, text);
                appended = true;
                // The separator is appended after every item, even one that appended nothing, and
                // the final ", " is cut off afterwards. For example, A and B give "A, B, " and
                // then "A, B". An empty collection appends nothing.
                text.Append(", ");
            }

            // Removes last comma.
            if (appended)
                text.Remove(text.Length - 2, 2);            
        }
    }
}
