using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.AES.Tools;

using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Dimensions;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;


namespace LanveRel.InformationSourceManager.Tools
{
    /// <summary>
    /// Provides the minimal public API of the calculated member factory (CMF), CM = calculated member.
    /// With any functionality the CMF, does not contain static data members (which are not constant),
    /// and static methods (no reference of a non-static declaring type), other than the factory methods,
    /// which is why this calss is a static one.
    /// </summary>
    public static class CMTools
    {
        /// <summary>
        /// Verifies if dimension can be aggregated with the specified aggregationtype.
        /// </summary>
        /// <param name="dim">The dimension.</param>
        /// <param name="aggtype">The aggregation type.</param>
        /// <returns></returns>
        private static bool CanAggregate(IDimension dim, AggregationTypes aggtype)
        {
            // Numeric dimensions accept every aggregation type, including Unknown.
            if (dim.IsNumeric)
            {
                return true;
            }
            else
            {
                // A non-numeric dimension can only be counted. A time dimension can also take Max
                // or Min.
                if (aggtype == AggregationTypes.Count || aggtype == AggregationTypes.CountDuplicates)
                {
                    return true;
                }
                return DimensionSettings.IsTimeDimension(dim) && (aggtype == AggregationTypes.Max || aggtype == AggregationTypes.Min);
            }
        }

        /// <summary>
        /// Verifies whether an aggregation over the specified dimension with the specified aggregation type
        /// can actually be performed
        /// </summary>
        /// <param name="dim">The <see cref="IDimension"/> to verify</param>
        /// <param name="type">The <see cref="AggregationTypes"/> to verify against the dimension</param>
        private static void VerifyAggregationOverDimension(IDimension dim, AggregationTypes type)
        {
            if (!CanAggregate(dim, type))
            {
                // This throws instead of returning null, so every Aggregate overload on a
                // dimension fails right away for an unsupported type.
                throw new InvalidOperationException(string.Format("{0} cannot be aggregated with {1} (dimtype - {2})", dim.Caption, type, dim.DimensionType));
            }
        }

        /// <summary>
        /// Creates a simple calculated member with the specified formula and bound object
        /// </summary>
        /// <param name="measuredim">The measure dimension from which the member is the calculations are done</param>
        /// <param name="formula">The calculation formula</param>
        /// <param name="bocaption">The caption of the single bound object</param>
        /// <param name="bo">The actual bound object</param>
        /// <param name="caption">The member's caption</param>
        /// <returns>Returns the created <see cref="CalculatedMember"/></returns>
        private static CalculatedMember CreateSimpleCalcMeasure(IDimension measuredim, string formula, string bocaption, object bo, string caption)
        {
            var cptree = new CalcParseTree(measuredim.ParentDataSource);
            // The bound object's key must equal the caption written inside the formula brackets,
            // for example "sum([Price])" is bound under "Price".
            cptree.BoundObjectDefinitions.Add(bocaption, bo);
            cptree.FormulaString.Insert(0, formula);

            // The id is "datasourceTag.measureDimId.caption". Two calls with the same caption on
            // the same measure dimension therefore produce the same id.
            return new CalculatedMember(measuredim.LastLevel, GetUniqueId(caption, measuredim), caption)
            {
                Formula = cptree.Build(),
                LastModified = DateTime.Now.ToUniversalTime().Ticks
            };
        }

        /// <summary>
        /// Creates a simple measured value calculated member
        /// </summary>
        /// <param name="measuredim">The measure dimension from which the member is the calculations are done</param>
        /// <param name="formula">The member's formula</param>
        /// <param name="valuecaption">The caption of the value, used to construct the bindings</param>
        /// <param name="value">The actual value</param>
        /// <param name="scopecaptions">The list of captions for the scopes</param>
        /// <param name="scopes">The scopes</param>
        /// <param name="caption">The caption of the created calculated member</param>
        /// <returns>Returns the created <see cref="CalculatedMember"/></returns>
        private static CalculatedMember CreateSimpleMeasuredValueCM(IDimension measuredim, string formula, string valuecaption, object value, List<string> scopecaptions, List<IAssignable> scopes, string caption)
        {
            // With no caption, the formula text is used as the caption, and so it also becomes
            // part of the unique id.
            if (string.IsNullOrEmpty(caption))
            {
                caption = formula;
            }

            CalculatedMember cm = new CalculatedMember(measuredim.LastLevel, GetUniqueId(caption, measuredim), caption);
            cm.LastModified = DateTime.Now.ToUniversalTime().Ticks;

            // When the caption and scope counts differ, the member is returned without any Formula
            // set. Callers get back a member, not null.
            if (!ErrorReporting.Assert(scopecaptions.Count == scopes.Count, "CMF", "CalculatedMember", "Unmatching Scope/ScopeAction"))
            {
                return cm;
            }

            CalcParseTree cptree = new CalcParseTree(measuredim.ParentDataSource);

            // The value is bound under the caption used inside the formula brackets. The two must
            // match for Build to resolve the binding.
            cptree.BoundObjectDefinitions.Add(valuecaption, value);
            for (int i = 0; i < scopes.Count; i++)
            {
                cptree.BoundObjectDefinitions.Add(scopecaptions[i], scopes[i]);
            }

            // Inserting at position 0 puts the formula text before anything already in
            // FormulaString.
            cptree.FormulaString.Insert(0, formula);

            cm.Formula = cptree.Build();

            return cm;
        }

        /// <summary>
        /// Gets the name of the aggregation function for the specific aggregation type
        /// </summary>
        /// <param name="aggType">The aggregation type</param>
        /// <returns>Returns the aggregation function name</returns>
        /// <remarks>Do not localize!</remarks>
        public static string GetFunctionName(AggregationTypes aggType)
        {
            // These names are formula keywords that go into formula text and default captions.
            // Unknown and any other value return null, which appears as an empty name in a
            // caption.
            switch (aggType)
            {
                case AggregationTypes.Avg:
                    return "avg";
                case AggregationTypes.CountDuplicates:
                    return "dupcount";
                case AggregationTypes.Count:
                    return "count";
                case AggregationTypes.Max:
                    return "max";
                case AggregationTypes.Min:
                    return "min";
                case AggregationTypes.Sum:
                    return "sum";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets the aggregation default caption (basically - f(x) + attached dimension caption, for f - the name of the function according to no formatting rules or anything), calling <see cref="M:GetFunctionName"/>
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="aggType">Type of the agg.</param>
        /// <returns></returns>
        public static string GetAggregationDefaultCaption(IDimension dimension, AggregationTypes aggType)
        {
            PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
            // For an aggregation type with no function name, this gives a caption that starts with
            // a space.
            return GetFunctionName(aggType) + ' ' + MetadataCaptions.ResolveDimensionCaption(dimension);
        }

        /// <summary>
        /// Gets the aggregation display name for the specific aggregation type
        /// </summary>
        /// <param name="aggType">The aggregation type</param>
        /// <returns>Returns the aggregation display name</returns>
        public static string GetAggregationDisplayName(AggregationTypes aggType)
        {
            switch (aggType)
            {
                case AggregationTypes.Avg:
                    return Dimensions.Dimensions_Resources.Avg;
                case AggregationTypes.CountDuplicates:
                    return Dimensions.Dimensions_Resources.CountDuplicates;
                case AggregationTypes.Count:
                    return Dimensions.Dimensions_Resources.Count;
                case AggregationTypes.Max:
                    return Dimensions.Dimensions_Resources.Max;
                case AggregationTypes.Min:
                    return Dimensions.Dimensions_Resources.Min;
                case AggregationTypes.Sum:
                    return Dimensions.Dimensions_Resources.Sum;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Appends an element's caption to the formula's string representation
        /// under construction
        /// </summary>
        /// <param name="builder">The formula's string builder</param>
        /// <param name="lmnt">The caption</param>
        public static void AppendElementFormula(StringBuilder builder, string lmnt)
        {
            // A null or empty caption appends nothing, not even brackets. The builder is only
            // checked for null when there is something to append.
            if (string.IsNullOrEmpty(lmnt))
            {
                return;
            }

            PrismNullArgumentException.VerifyNotNull(builder, "builder");
            builder.Append("[");
            builder.Append(lmnt);
            builder.Append("]");
        }

        /// <summary>
        /// Appends the expression seperator to the formula's string representation
        /// under construction
        /// </summary>
        /// <param name="builder">The formula's string builder</param>
        public static void AppendSeperatorToFormula(StringBuilder builder)
        {
            PrismNullArgumentException.VerifyNotNull(builder, "builder");
            builder.Append(",");
        }

        /// <summary>
        /// Appends the measured-values-start expression block to the formula's
        /// string representation under construction
        /// </summary>
        /// <param name="builder">The formula's string builder</param>
        public static void AppendMVStartToFormula(StringBuilder builder)
        {
            PrismNullArgumentException.VerifyNotNull(builder, "builder");
            builder.Append("(");
        }

        /// <summary>
        /// Appends the measured-values-end expression block to the formula's
        /// string representation under construction
        /// </summary>
        /// <param name="builder">The formula's string builder</param>
        public static void AppendMVEndToFormula(StringBuilder builder)
        {
            PrismNullArgumentException.VerifyNotNull(builder, "builder");
            builder.Append(")");
        }
        
        /// <summary>
        /// Gets all the supported aggregations that can be defined over a dimension
        /// </summary>
        /// <param name="dimension">The <see cref="IDimension"/> to check against</param>
        /// <returns>Returns an <see cref="IEnumerable{T}"/> collection of <see cref="AggregationTypes"/> supported for the
        /// specified dimension</returns>
        public static IEnumerable<AggregationTypes> GetSupportedAggregations(this IDimension dimension)
        {
            // When set, only Count (and CountDuplicates outside OLAP) is offered, even for a
            // numeric dimension.
            bool customBehaviour = false;

            // Merged Abacus dimensions, and dimensions nested in merged ones, only get the count aggregations.
            if (ProvidersService.IsAbacusProvider(dimension.ParentDataSource.ParentConnection.UalProviderName))
            {
                // This assumes that for an Abacus provider, Metadata.Tag always holds an
                // Abacus.Model.Dimension. Anything else throws InvalidCastException.
                Abacus.Model.Dimension dim = ((Abacus.Model.Dimension)dimension.Metadata.Tag);
                if (dim.IsMerged || dim.Column.Column.IsNestedInMerged)  
                    customBehaviour = true;
            }

            if (!customBehaviour &&  DimensionSettings.IsNumericDimension(dimension))
            {
                yield return AggregationTypes.Sum;
                yield return AggregationTypes.Avg;
                yield return AggregationTypes.Min;
                yield return AggregationTypes.Max;
            }

            // Count is always offered. CountDuplicates is added only for connections that are not
            // OLAP.
            yield return AggregationTypes.Count;

            if (!dimension.ParentDataSource.ParentConnection.IsOlap)
            {
                yield return AggregationTypes.CountDuplicates;
            }
        }

        /// <summary>
        /// Calls the specified delegate, passing all the supported aggregations of the specified dimension to it
        /// </summary>
        /// <param name="dimension">The <see cref="IDimension"/> from whose metadata we pull the supported aggregation types</param>
        /// <param name="handler">A delegate to call with the dimension and aggregation type</param>
        /// <remarks>
        /// This method iteratively aggregates and returns the specified dimension with all the possible measure based aggregations available in Prism,
        /// among which Sum, Average, Min, Max, Count and CountDupes.
        /// </remarks>
        public static void ForEachSupportedAggregation(this IDimension dimension, Action<IDimension, AggregationTypes> handler)
        {
            // The sequence is lazy, so the provider and numeric checks run during this loop, not
            // before it.
            foreach (AggregationTypes type in GetSupportedAggregations(dimension))
            {
                handler(dimension, type);
            }
        }

        /// <summary>
        /// Duplicates the member given as a parameter
        /// </summary>
        /// <param name="member">The member to be duplicated</param>
        /// <returns>The duplicated member</returns>
        public static CalculatedMember Duplicate(CalculatedMember member)
        {
            PrismNullArgumentException.VerifyNotNull(member, "member");

            // This is a shallow clone, so the copy shares reference-typed state such as the
            // Formula with the original. Only the caption and unique name are replaced below.
            CalculatedMember duplicated = member.ShallowClone();

            // The new title is generated against the captions already cached for the parent
            // dimension. The unique name is then derived from that new caption.
            duplicated.Caption = TitleGeneratorFactory.GenerateNewTitle(MetadataCache.Instance.GetCalculatedMembersCaptions(member.ParentDimension), member.Caption);
            // This must run after the caption assignment because the id is built from
            // duplicated.Caption.
            duplicated.UniqueName = GetUniqueId(duplicated);

            return duplicated;
        }

        /// <summary>
        /// Determines whether the specified calculated member is a dead dimension aggregation
        /// </summary>
        /// <param name="member">The member.</param>
        /// <returns>
        ///   <c>true</c> if [is dead dimension aggregation] [the specified member]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsDeadDimensionAggregation(CalculatedMember member)
        {
            PrismNullArgumentException.VerifyNotNull(member, "member");
            // This is true only when the formula binds exactly one object and that object is a
            // dead dimension.
            return member.Formula != null && member.Formula.BoundObjects.Count == 1 && member.Formula.BoundObjects[0] is IDimension && ((IDimension)member.Formula.BoundObjects[0]).IsDeadDimension;
        }

        /// <summary>
        /// Determines whether the specified calculated member is a custom measure
        /// </summary>
        /// <param name="member">The member.</param>
        /// <returns>
        ///   <c>true</c> if [is custom measure] [the specified member]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsCustomMeasure(CalculatedMember member)
        {
            if (member == null)
                return false;

            if (member.ParentDimension == null)
                return false;

            return member.ParentDimension.DimensionType == DimensionTypes.Measure;
        }

        /// <summary>
        /// Determines whether the specified calculated member is a measure value
        /// </summary>
        /// <param name="member">The member.</param>
        /// <returns>
        ///   <c>true</c> if [is measure value] [the specified member]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsMeasuredValue(CalculatedMember member)
        {
            if (!IsCustomMeasure(member))
                return false;

            if (member.Formula == null)
                return false;

            // This relies on IsCustomMeasure having already rejected null members and null parent
            // dimensions.
            return member.Formula.NumericExpressionRootObject is MeasuredValue;
        }

        /// <summary>
        /// Determines whether the specified calculated member is a measure
        /// </summary>
        /// <param name="member">The member.</param>
        /// <returns>
        ///   <c>true</c> if [is measure] [the specified member]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsMeasure(CalculatedMember member)
        {
            if (!IsCustomMeasure(member))
                return false;

            if (member.Formula == null)
                return false;

            return member.Formula.NumericExpressionRootObject is IMeasure;
        }

        /// <summary>
        /// Returns measured value from the member
        /// </summary>
        /// <param name="member">The member.</param>
        /// <returns>The measured value, or null</returns>
        public static MeasuredValue GetMeasuredValue(CalculatedMember member)
        {
            if (!IsMeasuredValue(member))
                return null;

            // IsMeasuredValue has already checked the type, so this cast never yields null here.
            return member.Formula.NumericExpressionRootObject as MeasuredValue;
        }

        /// <summary>
        /// Gets the unique id of a <see cref="CalculatedMember"/>.
        /// </summary>
        /// <param name="member">The member.</param>
        /// <returns>The unique id</returns>
        public static string GetUniqueId(CalculatedMember member)
        {
            PrismNullArgumentException.VerifyNotNull(member, "member");
            // Throws if ParentDimension or ParentDataSource is null, since only the member itself
            // is checked.
            return GetUniqueId(member.Caption, member.ParentDimension.UniqueID, member.ParentDataSource.Tag);
        }

        /// <summary>
        /// Gets a unique id that should be used for metadata.
        /// </summary>
        /// <param name="caption">The caption.</param>
        /// <param name="parentDimension">The parent dimension.</param>
        /// <returns></returns>
        public static string GetUniqueId(this string caption, IDimension parentDimension)
        {
            PrismNullArgumentException.VerifyNotNull(parentDimension, "parentDimension");
            return GetUniqueId(caption, parentDimension.UniqueID, parentDimension.ParentDataSource.Tag);
        }

        /// <summary>
        /// Gets a unique id that should be used for metadata.
        /// </summary>
        /// <param name="caption">The caption.</param>
        /// <param name="dimensionalityId">The dimensionality id.</param>
        /// <param name="datasourceId">The datasource id.</param>
        /// <returns></returns>
        public static string GetUniqueId(string caption, string dimensionalityId, string datasourceId)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(caption, "caption");
            PrismNullArgumentException.VerifyNotNullOrEmpty(dimensionalityId, "dimensionalityId");
            PrismNullArgumentException.VerifyNotNullOrEmpty(datasourceId, "datasourceId");
            // Example: datasource "ds1", dimension "Measures", caption "Avg Price" gives
            // "ds1.Measures.Avg Price". The caption is not escaped, so a dot inside it is
            // indistinguishable from the separators.
            return datasourceId + '.' + dimensionalityId + '.' + caption;
        }

        /// <summary>
        /// Prepared calculated member for set, with simple formula just to get it to the server without error
        /// Use UpdateCalculatedMemberFormula before updating this member on server.
        /// </summary>
        /// <param name="caption">A caption that the calculated member should have.</param>
        /// <param name="level">A target level of the calculated member.</param>
        /// <returns></returns>
        public static CalculatedMember Create(string caption, ILevel level)
        {
            PrismNullArgumentException.VerifyNotNull(level, "level");
            PrismNullArgumentException.VerifyNotNullOrEmpty(caption, "caption");

            // The member is created without a Formula, so it has to get one before it is used.
            return new CalculatedMember(level, GetUniqueId(caption, level.ParentDimension), caption);
        }

        /// <summary>
        /// Determines whether the specified caption is nested in any dependency of the specified
        /// calculated member, namely directly in it's calculations, or in calculated members it uses
        /// </summary>
        /// <param name="root"></param>
        /// <param name="caption">The caption.</param>
        /// <returns>True if used, false if otherwise</returns>
        public static bool IsNested(CalculatedMember root, string caption)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");
            PrismNullArgumentException.VerifyNotNull(caption, "caption");

            bool nested = false;

            // The lambda captures nested. The root itself is excluded, and captions are compared
            // without regard to case.
            new Prism.Libraries.QuestionComposition.Tools.IAssignableSeeker<CalculatedMember>(
                (m, objects) =>
                {
                    if (m != root &&
                        m.Caption.Equals(caption, StringComparison.OrdinalIgnoreCase))
                    {
                        nested = true;
                    }
                },
            false).Drill(root);

            return nested;
        }


        /// <summary>
        /// Gets the default aggregation type of specified member.
        /// </summary>
        /// <param name="m">The <see cref="IMember"/></param>
        /// <returns>default aggregation type</returns>
        /// <remarks>
        /// By 'default' we consider the one that is generated by AS for the case of non aggregation objects (measures) and
        /// objects that are aggregation themselves - how much it matches to 'CalcParseCalculationFunc - e.g. sum(dfda), of so
        /// called 'calculated members that are aggregations', it is questionable :)
        /// </remarks>
        public static AggregationTypes GetDefaultAggregationType(this IMember m)
        {
            // Sum is the fallback for members that are neither measures nor calculated members. It
            // is also used when a measured value's measure is not an IMember.
            AggregationTypes aggregationType = AggregationTypes.Sum;

            if (m is Measure)
            {
                aggregationType = ((Measure)m).AggregationType;
            }
            else if (m is CalculatedMember)
            {
                CalculatedMember cm = (CalculatedMember)m;
                // An explicit aggregation type takes priority over anything inferred from the
                // formula.
                if (cm.IsAggregation || cm.AggregationType != AggregationTypes.None)
                {
                    aggregationType = cm.AggregationType;
                }
                else if (cm.Formula.NumericExpressionRootObject is MeasuredValue)
                {
                    // The key must match the parameter name exactly. The lookup recurses into the
                    // measure behind the measured value.
                    IMember measure = ((MeasuredValue)cm.Formula.NumericExpressionRootObject).Parameters["Measured Value Measure"].Value[0] as IMember;
                    if (measure != null)
                    {
                        // The recursion stops when it reaches a Measure, or a member that is
                        // neither a measure nor a calculated member.
                        aggregationType = GetDefaultAggregationType(measure);
                    }
                }
            }

            return aggregationType;
        }

        /// <summary>
        /// Creates the custom string function.
        /// </summary>
        /// <param name="dsource">The dsource.</param>
        /// <param name="s">The string to have as custom string.</param>
        /// <returns></returns>
        /// <remarks>Needs <see cref="CalcParseTree.GetObjectDefinitionWithStatic"/>, so that it can cast the string to static string. </remarks>
        public static CalculatedMember CreateStringFunction(DataSource dsource, string s)
        {
            PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
            string caption = s;
            // An empty s makes GetUniqueId throw, because the caption must be non-empty. The first
            // measure dimension is assumed to exist.
            string name = GetUniqueId(caption, dsource.MeasureDimensions[0].UniqueName, dsource.Tag);
            
            CalcParseTree cft = new CalcParseTree(dsource);
            cft.BoundObjectDefinitions.Add(caption, (StaticString)s);
            cft.FormulaString.Insert(0, caption);

            return new CalculatedMember(dsource.MeasureDimensions[0].LastLevel, name, caption)
            {
                Formula = cft.Build(),
                LastModified = DateTime.Now.ToUniversalTime().Ticks
            };
        }

        /// <summary>
        /// Creates the custom double function.
        /// </summary>
        /// <param name="dsource">The dsource.</param>
        /// <param name="number">The double number.</param>
        /// <returns></returns>
        /// <remarks>Needs <see cref="CalcParseTree.GetObjectDefinitionWithStatic"/>, so that it can cast the double to static decimal. </remarks>
        public static CalculatedMember CreateDoubleFunction(this DataSource dsource, double number)
        {
            PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
            // The caption uses the current culture's number format. For example, 1.5 may turn into
            // "1,5", which then appears in both the formula and the id.
            string caption = number.ToString();
            string name = GetUniqueId(caption, dsource.MeasureDimensions[0].UniqueName, dsource.Tag);

            CalcParseTree cft = new CalcParseTree(dsource);
            cft.BoundObjectDefinitions.Add(caption, (StaticNumber)number);
            cft.FormulaString.Insert(0, caption);

            return new CalculatedMember(dsource.MeasureDimensions[0].LastLevel, name, caption)
            {
                Formula = cft.Build(),
                LastModified = DateTime.Now.ToUniversalTime().Ticks
            };
        }

        /// <summary>
        /// Creates the custom integer function.
        /// </summary>
        /// <param name="dsource">The dsource.</param>
        /// <param name="number">The int number.</param>
        /// <returns></returns>
        /// <remarks>Needs <see cref="CalcParseTree.GetObjectDefinitionWithStatic"/>, so that it can cast the int to static int.</remarks>
        public static CalculatedMember CreateIntegerFunction(DataSource dsource, int number)
        {
            PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
            string caption = number.ToString();
            // This id uses the "UniqueName.[caption]" form and not GetUniqueId. For example, 5 on
            // a dimension with unique name "[Measures]" gives "[Measures].[5]".
            string name = dsource.MeasureDimensions[0].UniqueName + ".[" + caption + "]";

            CalcParseTree cft = new CalcParseTree(dsource);
            cft.BoundObjectDefinitions.Add(caption, (StaticNumber)number);
            cft.FormulaString.Insert(0, caption);

            return new CalculatedMember(dsource.MeasureDimensions[0].LastLevel, name, caption)
            {
                Formula = cft.Build(),
                LastModified = DateTime.Now.ToUniversalTime().Ticks
            };
        }

        /// <summary>
        /// Gets the quick function name.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <param name="measure">The measure.</param>
        /// <returns></returns>
        public static string GetQuickFunctionUniqudId(string function, IMember measure)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(function, "function");
            PrismNullArgumentException.VerifyNotNull(measure, "measure");
            // This produces the same id that CreateQuickFunction assigns, because both build the
            // caption as function(caption).
            return GetUniqueId(function + "(" + measure.Caption + ")", measure.ParentDimension);
        }

        /// <summary>
        /// Creates the quick function calculated member .
        /// </summary>
        /// <param name="function">The function name (sum, avg, etc.).</param>
        /// <param name="measure">The IMember (measure).</param>
        /// <returns></returns>
        public static CalculatedMember CreateQuickFunction(string function, IMember measure)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(function, "function");
            PrismNullArgumentException.VerifyNotNull(measure, "measure");
            string caption = function + "(" + measure.Caption + ")";
            // The caption has no brackets, while the formula brackets the measure. For example,
            // "sum" and "Price" give caption "sum(Price)" and formula "sum([Price])".
            string formula = function + "([" + measure.Caption + "])";

            return CreateSimpleCalcMeasure(measure.ParentDimension, formula, measure.Caption, measure, caption);
        }

        /// <summary>
        /// Creates calculated measure member with the specified caption and with a formula <see cref="Prism.Libraries.QuestionComposition.Data.Calculations.Formula"/> constructed
        /// from the prescribed components - the datasource, formula string and a collection of all bound objects.
        /// </summary>
        /// <param name="dsource">The datasource to associate the formula with.</param>
        /// <param name="formula">The formula.</param>
        /// <param name="boundObjects">The bound objects.</param>
        /// <returns></returns>
        public static CalculatedMember Create(DataSource dsource, string formula, IEnumerable<KeyValuePair<string, IAssignable>> boundObjects)
        {
            PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
            PrismNullArgumentException.VerifyNotNullOrEmpty(formula, "formula");
            PrismNullArgumentException.VerifyNotNull(boundObjects, "boundObjects");

            // Every member built here goes to the first measure dimension. An empty
            // MeasureDimensions list throws.
            IDimension measureDimension = dsource.MeasureDimensions[0];

            CalcParseTree tree = new CalcParseTree(dsource);

            foreach (var boundObject in boundObjects)
            {
                // This uses Dictionary-style Add, so two bound objects with the same key are
                // expected to fail.
                tree.BoundObjectDefinitions.Add(boundObject.Key, boundObject.Value);
            }

            tree.FormulaString.Insert(0, formula);

            // The formula text is used as the caption, so the id has the form
            // "datasourceTag.dimId.formula".
            return new CalculatedMember(measureDimension.LastLevel,
                GetUniqueId(formula, measureDimension),
                formula) 
                {
                    Formula = tree.Build(),
                    LastModified = DateTime.Now.ToUniversalTime().Ticks
                };
        }

        #region Aggregate
        /// <summary>
        /// Creates aggregation on specified set in default(first) measuredimension.
        /// </summary>
        /// <param name="set">The set on which aggregation is creating.</param>
        /// <param name="aggtype">The aggregate type.</param>
        /// <param name="siblings">A collection of strings, that we know already exist so that aggregation would get unique name of set + aggregation name.</param>
        /// <returns></returns>
        public static CalculatedMember Aggregate(Set set, AggregationTypes aggtype, IEnumerable<string> siblings)
        {
            return Aggregate(set, null, aggtype, null, siblings);
        }

        /// <summary>
        /// Creates aggregation on specified set in default(first) measuredimension with specified caption, 
        /// if caption is already taken on datasource aggregation will get '(x)' appended.
        /// </summary>
        /// <param name="set">The set on which aggregation is creating.</param>
        /// <param name="aggtype">The aggregate type.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="siblings">A collection of strings, that we know already exist so that aggregation would get unique name of set + aggregation name.</param>
        /// <returns></returns>
        public static CalculatedMember Aggregate(Set set, AggregationTypes aggtype, string caption, IEnumerable<string> siblings)
        {
            return Aggregate(set, null, aggtype, caption, siblings);
        }


        /// <summary>
        /// Creates aggregation on specified set in prescribed measuredimension.
        /// </summary>
        /// <param name="set">The set on which aggregation is creating.</param>
        /// <param name="measuredim">The dimension to serve as a measure target.</param>
        /// <param name="aggtype">The aggregate type.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="siblings">A collection of strings, that we know already exist so that aggregation would get unique name of set + aggregation name.</param>
        /// <returns></returns>
        public static CalculatedMember Aggregate(Set set, IDimension measuredim, AggregationTypes aggtype, string caption, IEnumerable<string> siblings)
        {
            PrismNullArgumentException.VerifyNotNull(set, "set");
            PrismNullArgumentException.VerifyNotNull(set.Dimensionality, "set.Dimensionality");

            if (measuredim == null)
            {
                // When the assert fails, null is returned instead of throwing, so callers must
                // handle a null member.
                if (!ErrorReporting.Assert(set.ParentDataSource.MeasureDimensions.Count > 0, "Set", "Count", "No Measure Dimension Defined for Datasource"))
                {
                    return null;
                }

                measuredim = set.ParentDataSource.MeasureDimensions[0];
            }

            // A set that stands for a whole dimension is aggregated directly, with no scoping.
            if (set.IsDimension)
            {
                return Aggregate(set.Dimensionality, measuredim, aggtype, caption, siblings);
            }

            // Members are cleared before the set is bound as a scope. This changes the set that
            // the caller passed in.
            set.ClearMembers();

            if (string.IsNullOrEmpty(caption))
            {
                // The prefix is the enum name, for example "Sum Regions", and not the formula
                // keyword "sum".
                caption = StringTools.GetUnique(aggtype + " " + set.Caption, siblings);
            }

            // The aggregation goes on the set's dimensionality and is then wrapped in a measured
            // value scoped to the set itself.
            CalculatedMember agg = Aggregate(set.Dimensionality, aggtype, siblings);

            // Passing null as siblings lets the default caption step be skipped, since the caption
            // is already set.
            return CreateMeasuredValueCM(Prism.Runtime.Base.Tools.Collections.CreateList<IAssignable>(set as IAssignable), agg, caption, measuredim);
        }
        #endregion

        /// <summary>
        /// Aggregates any type of dimension
        /// </summary>
        /// <param name="dim">The dimension.</param>
        /// <param name="aggtype">The aggregate type.</param>
        /// <param name="siblings">A collection of strings, that we know already exist so that aggregation would get unique name of set + aggregation name.</param>
        /// <returns></returns>
        public static CalculatedMember Aggregate(IDimension dim, AggregationTypes aggtype, IEnumerable<string> siblings = null)
        {
            return Aggregate(dim, null, aggtype, null, siblings);
        }

        /// <summary>
        /// Aggregates any type of dimension, with caption and prescribed measuredimension
        /// </summary>
        /// <param name="dim">The dimension.</param>
        /// <param name="measuredim">The measure dimension target.</param>
        /// <param name="aggtype">The aggregate type.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="siblings">A collection of strings, that we know already exist so that aggregation would get unique name of set + prescribed dimension's caption.</param>
        /// <returns></returns>
        public static CalculatedMember Aggregate(IDimension dim, IDimension measuredim, AggregationTypes aggtype, string caption, IEnumerable<string> siblings)
        {
            PrismNullArgumentException.VerifyNotNull(dim, "dim");

            // The type is checked before the measure dimension is resolved, so an unsupported type
            // throws even when no measure dimension exists.
            VerifyAggregationOverDimension(dim, aggtype);

            if (measuredim == null)
            {
                if (!ErrorReporting.Assert(dim.ParentDataSource.MeasureDimensions.Count > 0, "CMF", "Aggregate", "No Measure Dimension Defined for Datasource"))
                {
                    return null;
                }

                measuredim = dim.ParentDataSource.MeasureDimensions[0];
            }

            if (string.IsNullOrEmpty(caption))
            {
                var dimensionCaption = dim.Caption;
                // Siblings make only the caption's dimension part unique, and only when the
                // caption is generated. The formula always uses the raw dimension caption.
                if (siblings != null)
                    dimensionCaption = StringTools.GetUnique(MetadataCaptions.ResolveDimensionCaption(dim), siblings);

                caption = GetFunctionName(aggtype) + ' ' + dimensionCaption;
            }
            
            var formula = GetFunctionName(aggtype) + "([" + dim.Caption + "])";

            return CreateSimpleCalcMeasure(measuredim, formula, dim.Caption, dim, caption);
        }

        /// <summary>
        /// Creates aggregation on member, with default caption. It has Sum, Average, Min and Max aggregation types, and uses default datasource measure dimension.
        /// </summary>
        /// <param name="measure">The measure.</param>
        /// <param name="aggtype">The aggregate type.</param>
        /// <returns></returns>
        public static CalculatedMember Aggregate(IMember measure, AggregationTypes aggtype)
        {
            return Aggregate(measure, aggtype, null, null);
        }

        /// <summary>
        /// Creates aggregation on member with caption. It has Sum, Average, Min and Max aggregation types and uses default datasource measure dimension.
        /// </summary>
        /// <param name="measure">The measure.</param>
        /// <param name="aggtype">The aggregate type.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="siblings">A collection of strings, that we know already exist so that aggregation would get unique name of set + aggregation name.</param>
        /// <returns></returns>
        public static CalculatedMember Aggregate(IMember measure, AggregationTypes aggtype, string caption, IEnumerable<string> siblings)
        {
            PrismNullArgumentException.VerifyNotNull(measure, "measure");
            // Only Sum, Average, Min and Max are accepted for measures. Count types and Unknown
            // throw.
            if (aggtype == AggregationTypes.None || aggtype == AggregationTypes.CountDuplicates || aggtype == AggregationTypes.Count)
            {
                throw new ArgumentException(string.Format("Aggregation of type '{0}' does not support measure input", aggtype));
            }

            if (string.IsNullOrEmpty(caption))
            {
                // Only the measure caption is made unique, and then the function name is prefixed.
                // For example, "sum Price" or "sum Price (1)".
                caption = GetFunctionName(aggtype) + ' ' + StringTools.GetUnique(measure.Caption, siblings);
            }

            var formula = GetFunctionName(aggtype) + "([" + measure.Caption + "])";

            return CreateSimpleCalcMeasure(measure.ParentDimension, formula, measure.Caption, measure, caption);
        }

        #region AggregateDimension

        /// <summary>
        /// Aggregates dimension with aggregation and a scope
        /// </summary>
        /// <param name="d">The dimension.</param>
        /// <param name="aggtype">The aggregate type.</param>
        /// <param name="scope">If scope is defined, aggregation is bounded to specified sets.</param>
        /// <returns></returns>
        public static CalculatedMember AggregateDimension(IDimension d, AggregationTypes aggtype, IEnumerable<IAssignable> scope)
        {
            return AggregateDimension(d, aggtype, scope, null);
        }

        /// <summary>
        /// Aggregates dimension with aggregation and a scope
        /// </summary>
        /// <param name="d">The dimension.</param>
        /// <param name="aggtype">The aggregate type.</param>
        /// <param name="scope">If scope is defined, aggregation is bounded to specified sets. </param>
        /// <param name="caption"></param>
        /// <returns></returns>
        public static CalculatedMember AggregateDimension(IDimension d, AggregationTypes aggtype, IEnumerable<IAssignable> scope, string caption)
        {
            CalculatedMember member = null;

            // Count() enumerates the scope once. CreateMeasuredValueCM enumerates it again, so a
            // lazy sequence is read twice.
            if (scope != null && scope.Count() > 0)
            {
                // The inner aggregation gets an automatic caption. The caller's caption names only
                // the outer measured value.
                member = CreateMeasuredValueCM(scope, Aggregate(d, d.ParentDataSource.MeasureDimensions[0], aggtype, null, null), d.ParentDataSource.MeasureDimensions[0], caption, null);

            }
            else
            {
                member = Aggregate(d, d.ParentDataSource.MeasureDimensions[0], aggtype, caption, null);
            }
            return member;
        }
        #endregion

        #region Aggregate Measure

        /// <summary>
        /// Aggregates the measure with aggregation and a scope
        /// </summary>
        /// <param name="measure">The measure.</param>
        /// <param name="aggtype">The aggregate type.</param>
        /// <param name="scope">If scope is defined, aggregation is bounded to specified sets.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="siblings"></param>
        /// <returns></returns>
        public static CalculatedMember Aggregate(IMember measure, AggregationTypes aggtype, IEnumerable<IAssignable> scope, string caption, IEnumerable<string> siblings)
        {
            CalculatedMember member = null;
            if (scope != null && scope.Count() > 0)
            {
                // The inner aggregation uses the measure's own dimension and a default caption.
                // The caption and siblings passed in apply only to the outer member.
                member = CreateMeasuredValueCM(scope, Aggregate(measure, aggtype), measure.ParentDimension, caption, siblings);

            }
            else
            {
                member = Aggregate(measure, aggtype, caption, siblings);
            }
            return member;
        }
        #endregion

        #region CreateMeasuredValueCM

        /// <summary>
        /// Creates the custom measured value calculated member
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="measureDimension">The measuredimension, to which calculated member will belong to in tree. </param>
        /// <returns></returns>
        public static CalculatedMember CreateMeasuredValueCM(MeasuredValue value, IDimension measureDimension)
        {
            PrismNullArgumentException.VerifyNotNull(value, "value");
            PrismNullArgumentException.VerifyNotNull(measureDimension, "measureDimension");

            // Parameter keys are string literals and must match the names MeasuredValue defines.
            IAssignable valuesMember = value.Parameters["Measured Value Measure"].Value.AsIAssignable;
            IAssignable scope;

            AssignableCollection scopesPlaceholder = value.Parameters["Measured Value Members"].Value.GetValuesWithWrappers;

            List<IAssignable> scopes = new List<IAssignable>(scopesPlaceholder.Count);
            for (int i = 0; i < scopesPlaceholder.Count; i++)
            {
                scope = null;
                // Sets are used as they are. Other scope kinds are converted into sets below
                // whenever possible.
                if (scopesPlaceholder[i] is Set)
                {
                    scope = scopesPlaceholder[i] as Set;
                }
                else if (scopesPlaceholder[i] is MemberSlicer)
                {
                    MemberSlicer slicer = scopesPlaceholder[i] as MemberSlicer;
                    // A slicer with no dimensionality is dropped from the scopes without any
                    // error.
                    if (slicer.Dimensionality != null)
                    {
                        scope = new Set(slicer, Set.GenerateCaption(slicer));
                        ((Set)scope).IsCustomGroup = true;
                    }
                }
                else if (scopesPlaceholder[i] is ISlicer)
                {
                    scope = new Set(scopesPlaceholder[i] as ISlicer);
                }
                else
                {
                    // Member functions are kept as they are; other members become custom sets.
                    if (scopesPlaceholder[i] is IMemberExpression && !(scopesPlaceholder[i] is MemberFunctionBase))
                    {
                        IMemberExpression member = (IMemberExpression)scopesPlaceholder[i];
                        string captionFoSet = member.Caption;
                        // A member without a caption uses its dimension's caption as the caption
                        // of the new set.
                        if (string.IsNullOrEmpty(captionFoSet) && member.ParentDimension != null)
                            captionFoSet = MetadataCaptions.ResolveDimensionCaption(member.ParentDimension);

                        scope = new Set(MemberSlicer.CreateFromMember(member), captionFoSet);
                        ((Set)scope).IsCustomGroup = true;
                    }
                    else
                        scope = scopesPlaceholder[i];
                }

                // Dropped scopes shorten the list, so the new member can have fewer scopes than
                // the original value.
                if (scope != null)
                {
                    scopes.Add(scope);
                }
            }

            return CreateMeasuredValueCM(scopes, valuesMember, measureDimension);
        }

        /// <summary>
        /// Creates a value calculated member - similar to the one used for dimensional esplanation
        /// queries execution, but not directly!
        /// </summary>
        /// <param name="value">The value - an object breeding from IMetadataElement (e.g. dimension)</param>
        /// <param name="measureDimension">The measure dimension - a virtual one created over a datasource
        /// for which we wam to construct the calculation.</param>
        /// <returns>Returns a CalculatedMember</returns>
        public static CalculatedMember CreateMeasuredValueCM(IAssignable value, IDimension measureDimension)
        {
            return CreateMeasuredValueCM(null, value, null, measureDimension);
        }

        /// <summary>
        /// Creates a value calculated member with specified scopes.
        /// </summary>
        /// <param name="sets">The sets.</param>
        /// <param name="value">The value - measure.</param>
        /// <param name="measureDimension">The measure dimension.</param>
        /// <returns></returns>
        public static CalculatedMember CreateMeasuredValueCM(IEnumerable<IAssignable> sets, IAssignable value, IDimension measureDimension)
        {
            return CreateMeasuredValueCM(sets, value, null, measureDimension);
        }

        /// <summary>
        /// Creates the custom measured value calculated member
        /// </summary>
        /// <param name="scope">The IEnumerable of scopes.</param>
        /// <param name="value">The value - measure.</param>
        /// <param name="caption">The caption of formula.</param>
        /// <param name="measureDimension">The measure dimension with parent datasource containing this member, required for calculated member id calculation.</param>
        /// <returns></returns>
        public static CalculatedMember CreateMeasuredValueCM(IEnumerable<IAssignable> scope, IAssignable value, string caption, IDimension measureDimension)
        {
            return CreateMeasuredValueCM(scope, value, measureDimension, caption, null);
        }

        /// <summary>
        /// Creates the custom measured value calculated member
        /// </summary>
        /// <param name="escope"></param>
        /// <param name="value">The <see cref="IAssignable"/> - measure</param>
        /// <param name="measureDimension">The measure <see cref="IDimension"/> with parent datasource containing this member, required for calculated member id calculation.</param>
        /// <param name="caption">The caption of formula (measured value by default)</param>
        /// <param name="siblings"></param>
        /// <returns></returns>
        public static CalculatedMember CreateMeasuredValueCM(IEnumerable<IAssignable> escope, IAssignable value, IDimension measureDimension, string caption,
            IEnumerable<string> siblings)
        {
            PrismNullArgumentException.VerifyNotNull(value, "value");

            IAssignable[] scope = null;
            // A null scope is treated the same as an empty one, which produces a measured value
            // over the measure alone.
            if (escope == null)
            {
                scope = new IAssignable[0];
            }
            else
            {
                scope = escope.ToArray();
            }

            StringBuilder tmpFormula = new StringBuilder();
            StringBuilder tmpCaption = new StringBuilder();

            int scopeCount = scope.Count();
            List<string> scopeCaptions = new List<string>(scopeCount);

            string captionIn = null;
            // Keys are lower-cased captions already used in this formula, seeded with the measure
            // caption, so each scope gets a caption distinct from the measure and from earlier
            // scopes.
            Dictionary<string, bool> captions = new Dictionary<string, bool>(scopeCount + 1);
            string measureCaption = null;
            if (value is AssignablesPlaceholder)
            {
                // A placeholder is referenced by its link with an '@' prefix. The same form is
                // used for scope placeholders below.
                measureCaption = '@' + ((AssignablesPlaceholder)value).Link;
            }
            else if (value is IMemberExpression)
            {
                measureCaption = ((IMemberExpression)value).Caption;
            }
            else
                throw new NotImplementedException(string.Format("Unsupported measure type: '{0}'", value.GetType()));

            // The formula has the shape ([measure],[scope1],[scope2]). For example, measure Sales
            // with scopes A and B gives "([Sales],[A],[B])" and the default caption "Sales,  A B".
            CMTools.AppendMVStartToFormula(tmpFormula);
            CMTools.AppendElementFormula(tmpFormula, measureCaption);
            tmpCaption.Append(measureCaption);
            // Dictionary.Add throws if the key already exists, but the dictionary is empty here,
            // so this call cannot throw.
            captions.Add(measureCaption.ToLower(), true);
            if (scopeCount > 0)
            {
                CMTools.AppendSeperatorToFormula(tmpFormula);
                tmpCaption.Append(", ");
                foreach (IAssignable element in scope)
                {
                    if (element is Set)
                    {
                        captionIn = ((Set)element).Caption;
                        if (captions.ContainsKey(captionIn.ToLower()))
                        {
                            // A set whose caption clashes is qualified with its dimensionality
                            // caption. For example, "Q1" becomes "Time.Q1".
                            captionIn = ((Set)element).Dimensionality.Caption + "." + captionIn;
                        }
                    }
                    else if (element is ISlicer)
                    {
                        captionIn = ((ISlicer)element).Caption;
                        if (captions.ContainsKey(captionIn.ToLower()))
                        {
                            captionIn = ((ISlicer)element).Dimensionality.Caption + "." + captionIn;
                        }
                    }
                    else if (element is MemberFunctionBase)
                    {
                        // Member functions always take the "Dimension.Name" form and never go
                        // through the clash check. GetUnique below still keeps them distinct.
                        captionIn = ((MemberFunctionBase)element).ParentDimension.Caption + '.' + ((MemberFunctionBase)element).Name;
                    }
                    else if (element is IMemberExpression)
                    {
                        captionIn = ((IMemberExpression)element).Caption;
                        if (captions.ContainsKey(captionIn.ToLower()))
                        {
                            captionIn = ((IMemberExpression)element).ParentDimension.Caption + "." + captionIn;
                        }
                    }
                    else if (element is AssignablesPlaceholder)
                    {
                        captionIn = '@' + ((AssignablesPlaceholder)element).Link;
                    }
                    else
                    {
                        throw new NotImplementedException(string.Format("Unsupported assignable type - '{0}'", element.GetType()));
                    }

                    // This runs after the dimension-prefix step, so a caption that still clashes
                    // is made unique against every caption used so far. Lookups before this point
                    // use ToLower, but the key stored below keeps the original casing.
                    captionIn = StringTools.GetUnique(captionIn, captions.Keys);

                    scopeCaptions.Add(captionIn);
                    // Stores the caption without lower-casing, so a later scope compared by its
                    // lower-cased caption only matches this one when this caption was already
                    // lower case.
                    captions[captionIn] = true;

                    CMTools.AppendElementFormula(tmpFormula, captionIn);

                    // No separator is written after the last scope. The check compares UniqueIDs,
                    // so any earlier scope with the same UniqueID as the last one also gets no
                    // separator.
                    if (!element.UniqueID.Equals(scope[scope.Length - 1].UniqueID))
                    {
                        CMTools.AppendSeperatorToFormula(tmpFormula);
                    }

                    tmpCaption.Append(' ');
                    tmpCaption.Append(captionIn);
                }
            }
            CMTools.AppendMVEndToFormula(tmpFormula);

            // The default caption is the measure followed by the scope captions, made unique
            // against siblings. When siblings is null, GetUnique receives null.
            if (string.IsNullOrEmpty(caption))
            {
                caption = StringTools.GetUnique(tmpCaption.ToString(), siblings);
            }

            // Each scope caption is bound to the scope at the same index. That pairing relies on
            // scopeCaptions and scope being filled in the same order, one entry per scope.
            return CreateSimpleMeasuredValueCM(measureDimension, tmpFormula.ToString(), measureCaption, value, scopeCaptions, scope.ToList(), caption);
        }
        #endregion
    }
}
