/*
 * Converts slicers into filter objects holding "type", "id", "title" and "dim", plus "filterType"
 * and "filter" where the slicer kind is supported. CreateDynamic fills the common fields.
 * ApplySlicer then finds a non-public static method named "Create" plus the slicer's type name by
 * reflection and invokes it with (context, slicer, object). A new slicer kind therefore needs only
 * a method of that name and signature. Filters whose slicer has an assigned "From" slicer are
 * wrapped by ReverseHeirarchy inside an object built from that source slicer. Shapes that cannot
 * be translated come back flagged "isPartial".
 */
#region "Imports"
using System;
using System.Collections.Generic;
using System.Linq;
using System.Dynamic;
using System.Reflection;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using LanveRel.InformationSourceManager.Dimensions;
#endregion

namespace Prism.Libraries.QuestionComposition.Data.DynamicUal
{
    public static class DynamicSlicerFactory
    {
        /// <summary>
        /// Maps comparison operators to range filter names. Strict comparisons map to the NotEqual
        /// variants: GreaterThanOperator gives fromNotEqual, while GreaterThanOrEqualToOperator
        /// gives from. Lookups use the indexer, so an unmapped type would throw
        /// KeyNotFoundException; the callers test ContainsKey before reaching it.
        /// </summary>
        internal static readonly Dictionary<Type, filtertypes> OperatorTypesToFilter
            = new Dictionary<Type, filtertypes>();
        /// <summary>
        /// Maps string-matching function types to the label filter names used by
        /// CreateLabelFilters.
        /// </summary>
        internal static readonly Dictionary<Type, filtertypes> FuncTypesToFilter
            = new Dictionary<Type, filtertypes>();
        /// <summary>
        /// Both tables are filled once here, before any member of the class is first used.
        /// </summary>
        static DynamicSlicerFactory()
        {
            OperatorTypesToFilter[typeof(LessThanOperator)] = filtertypes.toNotEqual;
            OperatorTypesToFilter[typeof(LessThanOrEqualToOperator)] = filtertypes.to;
            OperatorTypesToFilter[typeof(GreaterThanOperator)] = filtertypes.fromNotEqual;
            OperatorTypesToFilter[typeof(GreaterThanOrEqualToOperator)] = filtertypes.from;
            OperatorTypesToFilter[typeof(EqualsToOperator)] = filtertypes.equals;
            
            FuncTypesToFilter[typeof(BeginsWithFunction)] = filtertypes.startsWith;
            FuncTypesToFilter[typeof(EndsWithFunction)] = filtertypes.endsWith;
            FuncTypesToFilter[typeof(EqualsFunction)] = filtertypes.equals;
            FuncTypesToFilter[typeof(ContainsFunction)] = filtertypes.contains;
        }

        /// <summary>
        /// Writes the type name twice, once as "filterType" and once as the only key of a new
        /// "filter" object. For example, members gives filterType "members" and filter { members:
        /// content }. The object it was given is returned.
        /// </summary>
        static obj ApplyJaqlFilter(UalContext context, ISlicer ualslicer, obj jaqlslicer, filtertypes filtertype, object filtercontent)
        {
            var filtertypename = filtertype.ToString();
            jaqlslicer["filterType"] = filtertypename;
            jaqlslicer["filter"] = new obj().Set(filtertypename, filtercontent);
            return jaqlslicer;
        }
        
        /// <summary>
        /// Resolves by naming convention: a MemberSlicer reaches CreateMemberSlicer, and the name
        /// match ignores case. When no method matches, the object is marked partial instead of
        /// throwing. Exceptions raised inside the target arrive wrapped in
        /// TargetInvocationException, as MethodInfo.Invoke does.
        /// </summary>
        static obj ApplySlicer(UalContext context, ISlicer ualslicer, obj jaqlslicer)
        {
            var ualtypename = ualslicer.GetType().Name;
            var jaqlmakername = string.Format("Create{0}", ualtypename);
            var jaqlmaker = typeof(DynamicSlicerFactory).GetMethod(jaqlmakername,
                BindingFlags.NonPublic |
                BindingFlags.Static |
                BindingFlags.IgnoreCase);
            if (jaqlmaker == null)
            {
                jaqlslicer["isPartial"] = true;
                return jaqlslicer;
            }
            return (obj)jaqlmaker.Invoke(null, new object[] { context, ualslicer, jaqlslicer });
        }

        /// <summary>
        /// When "From" holds an assigned slicer other than a DescendantsSlicer, a new outer object
        /// is built from that slicer. The given filter object is nested under the outer object's
        /// "filter" key, and the outer object is returned. Otherwise the given object is returned
        /// unchanged.
        /// </summary>
        static obj ReverseHeirarchy(UalContext context, ISlicer ualslicer, obj jaqlslicer)
        {
            obj jaqlcontextslicer = null;
            Parameter fromparam;
            if (ualslicer.Parameters.TryGetValue("From", out fromparam) &&
                fromparam.IsAssigned && !(fromparam.Value[0] is DescendantsSlicer))
            {
                jaqlcontextslicer = new obj();
                ApplySlicer(context, (ISlicer)fromparam.Value[0], jaqlcontextslicer);
                jaqlcontextslicer["filter"] = jaqlslicer;
            }
            else
            {
                jaqlcontextslicer = jaqlslicer;
            }
            return jaqlcontextslicer;
        }

        /// <summary>
        /// Each operator adds one key holding its converted right-hand expression. For example, a
        /// GreaterThanOrEqualToOperator and a LessThanOperator give { from: ..., toNotEqual: ... }.
        /// Two operators that map to the same name overwrite each other, and the later one wins.
        /// </summary>
        static obj CreateValueFilters(UalContext context, FilterSlicer ualslicer, OperatorBase[] filters, obj jaqlslicer)
        {
            var ret = new obj();
            for (int i = 0; i < filters.Length; i++)
                ret[OperatorTypesToFilter[filters[i].GetType()].ToString()] = DynamicUalFactory.CreateDynamic(context, filters[i].Parameters["Right Boolean Expression"].Value.AsIAssignable);

            jaqlslicer["filter"] = ret;
            return ReverseHeirarchy(context, ualslicer, jaqlslicer); 
        }

        /// <summary>
        /// The comparand is the function's second parameter, index 1, taking its first assignable
        /// or null when that is empty. For example, a BeginsWithFunction yields filter {
        /// startsWith: ... }.
        /// </summary>
        static obj CreateLabelFilters(UalContext context, FilterSlicer ualslicer, IFunction stringfunc, obj jaqlslicer)
        {
            var jaqlfunc = new obj();
            var prequals = stringfunc.Parameters[1].Value.FirstOrDefault<IAssignable>();
            jaqlfunc[FuncTypesToFilter[stringfunc.GetType()].ToString()] = DynamicUalFactory.CreateDynamic(context, prequals);
            jaqlslicer["filter"] = jaqlfunc;
            return ReverseHeirarchy(context, ualslicer, jaqlslicer);
        }

        /// <summary>
        /// Unassigned criteria return the object with only its common fields and without the
        /// partial flag. Only two shapes translate, and each requires exactly one criterion. Any
        /// other shape falls through and is marked partial.
        /// </summary>
        static obj CreateFilterSlicer(UalContext context, FilterSlicer ualslicer, obj jaqlslicer)
        {
            var filter = ualslicer.Parameters["FilterCriteria"];
            if (!filter.IsAssigned)
                return jaqlslicer;
            
            // string label filters
            if (DimensionSettings.IsTextDimension(ualslicer.Dimensionality) && filter.Value.Count == 1)
            {
                // Text dimensions need a single EqualsToOperator whose first operand holds a
                // string function listed in FuncTypesToFilter.
                var equalsTo = filter.Value[0] as EqualsToOperator;
                if (equalsTo != null)
                {
                    var strfunc = equalsTo.Parameters[0].Value.OfType<IFunction>().FirstOrDefault<IFunction>();
                    if (strfunc != null && FuncTypesToFilter.ContainsKey(strfunc.GetType()))
                        return CreateLabelFilters(context, ualslicer, strfunc, jaqlslicer);
                }
            }
            
            // value filters
            if (DimensionSettings.IsNumericDimension(ualslicer.Dimensionality) && filter.Value.Count == 1)
            {
                var andop = filter.Value[0] as AndOperator;
                if (andop != null)
                {
                    // Keeps the AND operands that are mapped comparisons whose first operand is a
                    // single MemberValueFunction.
                    var filters = andop.Parameters[0].Value
                        .OfType<OperatorBase>()
                        .Select(op => new { op = op, pval = op.Parameters[0].Value })
                        .Where(a => OperatorTypesToFilter.ContainsKey(a.op.GetType()) && a.pval.Count == 1 && a.pval[0] is MemberValueFunction)
                        .Select(a => a.op).ToArray();
                    // The count check rejects the whole AND if any operand was dropped, so it is
                    // never translated in part. An empty AND gives 0 == 0 and produces an empty
                    // filter object.
                    if (filters.Length == andop.Parameters[0].Value.Count)
                        return CreateValueFilters(context, ualslicer, filters, jaqlslicer);
                }
            }
            jaqlslicer["isPartial"] = true;
            return jaqlslicer;
        }

        /// <summary>
        /// An empty slicer carries no filter content, only filterType "empty".
        /// </summary>
        static obj CreateEmptySlicer(UalContext context, EmptySlicer ualslicer, obj jaqlslicer)
        {
            return jaqlslicer.Set("filterType", filtertypes.empty.ToString());
        }

        /// <summary>
        /// Descendants carry no filter content, only filterType "all".
        /// </summary>
        static obj CreateDescendantsSlicer(UalContext context, DescendantsSlicer ualslicer, obj jaqlslicer)
        {
            return jaqlslicer.Set("filterType", filtertypes.all.ToString());
        }

        /// <summary>
        /// The members are converted together as one value and placed under filter.members.
        /// </summary>
        static obj CreateMemberSlicer(UalContext context, MemberSlicer ualslicer, obj jaqlslicer)
        {
            var jaqlmembers = DynamicUalFactory.CreateDynamic(context, ualslicer.Parameters["Members Of The Same Dimension"].Value.OfType<IMemberExpression>());
            return ApplyJaqlFilter(context, ualslicer, jaqlslicer, filtertypes.members, jaqlmembers);
        }

        /// <summary>
        /// The count and the "By" measure share one object, which is itself nested under "top". The
        /// result is filterType "top" with filter { top: { top: ..., by: ... } }, before any "From"
        /// wrapping.
        /// </summary>
        static obj CreateTopRankingSlicer(UalContext context, TopRankingSlicer ualslicer, obj jaqlslicer)
        {
            var jaqlfilter = new obj();
            DynamicUalFactory.AssignDynamicParameter(context, ualslicer.Parameters["Maximum Records To Return"],
                jaqlfilter, filtertypes.top.ToString());
            DynamicUalFactory.AssignDynamicParameter(context, ualslicer.Parameters["By"],
                jaqlfilter, "by");
            return ReverseHeirarchy(context, ualslicer, ApplyJaqlFilter(context, ualslicer, jaqlslicer, filtertypes.top, jaqlfilter));
        }

        /// <summary>
        /// Same layout as top ranking, using the key "bottom".
        /// </summary>
        static obj CreateBottomRankingSlicer(UalContext context, BottomRankingSlicer ualslicer, obj jaqlslicer)
        {
            var jaqlfilter = new obj();
            DynamicUalFactory.AssignDynamicParameter(context, ualslicer.Parameters["Maximum Records To Return"],
                jaqlfilter, filtertypes.bottom.ToString());
            DynamicUalFactory.AssignDynamicParameter(context, ualslicer.Parameters["By"],
                jaqlfilter, "by");
            return ReverseHeirarchy(context, ualslicer, ApplyJaqlFilter(context, ualslicer, jaqlslicer, filtertypes.bottom, jaqlfilter));
        }

        /// <summary>
        /// Same layout as the rankings, with "Percentile" under "topPercentile".
        /// </summary>
        static obj CreateTopPercentileSlicer(UalContext context, TopPercentileSlicer ualslicer, obj jaqlslicer)
        {
            var jaqlfilter = new obj();
            DynamicUalFactory.AssignDynamicParameter(context, ualslicer.Parameters["Percentile"],
                jaqlfilter, filtertypes.topPercentile.ToString());
            DynamicUalFactory.AssignDynamicParameter(context, ualslicer.Parameters["By"],
                jaqlfilter, "by");
            return ReverseHeirarchy(context, ualslicer, ApplyJaqlFilter(context, ualslicer, jaqlslicer, filtertypes.topPercentile, jaqlfilter));
        }

        /// <summary>
        /// Same layout as the rankings, with "Percentile" under "bottomPercentile".
        /// </summary>
        static obj CreateBottomPercentileSlicer(UalContext context, BottomPercentileSlicer ualslicer, obj jaqlslicer)
        {
            var jaqlfilter = new obj();
            DynamicUalFactory.AssignDynamicParameter(context, ualslicer.Parameters["Percentile"],
                jaqlfilter, filtertypes.bottomPercentile.ToString());
            DynamicUalFactory.AssignDynamicParameter(context, ualslicer.Parameters["By"],
                jaqlfilter, "by");
            return ReverseHeirarchy(context, ualslicer, ApplyJaqlFilter(context, ualslicer, jaqlslicer, filtertypes.bottomPercentile, jaqlfilter));
        }
 
        /// <summary>
        /// Start and end members are written under "from" and "to", the same names that inclusive
        /// comparisons produce in value filters.
        /// </summary>
        static obj CreateRangeSlicer(UalContext context, RangeSlicer ualslicer, obj jaqlslicer)
        {
            var jaqlrange = new obj();
            DynamicUalFactory.AssignDynamicParameter(context, ualslicer.Parameters["Start Member"],
                jaqlrange, filtertypes.from.ToString());
            DynamicUalFactory.AssignDynamicParameter(context, ualslicer.Parameters["End Member"],
                jaqlrange, filtertypes.to.ToString());
            jaqlslicer["filter"] = jaqlrange;
            return ReverseHeirarchy(context, ualslicer, jaqlslicer);
        }

        /// <summary>
        /// The excluded slicers are placed under "exclude" inside "filter".
        /// </summary>
        static obj CreateExceptionSlicer(UalContext context, ExceptionSlicer ualslicer, obj jaqlslicer)
        {
            var jaqlexception = new obj();
            DynamicUalFactory.AssignDynamicParameter(context, ualslicer.Parameters["Exception"],
                jaqlexception, filtertypes.exclude.ToString());
            jaqlslicer["filter"] = jaqlexception;
            return ReverseHeirarchy(context, ualslicer, jaqlslicer);
        }

        /// <summary>
        /// The member slicers go under "or", which is used both as filterType and as the filter
        /// key. Unlike single-dimension filters, this result is not passed through
        /// ReverseHeirarchy.
        /// </summary>
        static obj CreateUnionSlicer(UalContext context, UnionSlicer ualslicer, obj jaqlslicer)
        {
            var unionTypeName = filtertypes.or.ToString();
            var filter = new obj();
            DynamicUalFactory.AssignDynamicParameter(context, ualslicer.Parameters["Slicers Of The Same Dimension"],
                filter, unionTypeName);
            jaqlslicer["filterType"] = unionTypeName;
            jaqlslicer["filter"] = filter;
            return jaqlslicer;
        }

        /// <summary>
        /// Mirrors the union case with "and"; it is also returned without "From" wrapping.
        /// </summary>
        static obj CreateIntersectionSlicer(UalContext context, IntersectionSlicer ualslicer, obj jaqlslicer)
        {
            var intersectionTypeName = filtertypes.and.ToString();
            var filter = new obj();
            DynamicUalFactory.AssignDynamicParameter(context, ualslicer.Parameters["Slicers Of The Same Dimension"],
                filter, intersectionTypeName);
            jaqlslicer["filterType"] = intersectionTypeName;
            jaqlslicer["filter"] = filter;
            return jaqlslicer;
        }
        
        /// <summary>
        /// A null slicer gives null. Dimensionality must be a Dimension, or the cast throws
        /// InvalidCastException. Time dimensions also get "level" from their last level's type.
        /// Slicers that SlicerTools.IsDimension accepts stop at the common fields.
        /// </summary>
        public static obj CreateDynamic(UalContext context, ISlicer slicer)
        {
            if (slicer == null)
                return null;
            var jaqlslicer = new obj();
            jaqlslicer["type"] = types.dimension.ToString();
            jaqlslicer["id"] = slicer.UniqueID;
            jaqlslicer["title"] = slicer.Caption;
            DynamicUalFactory.ApplyDimensionality((Dimension)slicer.Dimensionality, jaqlslicer, "dim");
            if (DimensionSettings.IsTimeDimension(slicer.Dimensionality))
                jaqlslicer["level"] = slicer.Dimensionality.LastLevel.LevelType.ToDynamic().ToString();
            if (LanveRel.InformationSourceManager.Tools.SlicerTools.IsDimension(slicer))
                return jaqlslicer;
            return ApplySlicer(context, slicer, jaqlslicer);
        }
    }
}
