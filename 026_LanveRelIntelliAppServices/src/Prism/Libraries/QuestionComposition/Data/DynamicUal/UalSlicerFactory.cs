/*
 * Turns a loosely typed UAL filter object (an obj, an arr or a bare value) into a concrete ISlicer
 * tree. GetSlicer resolves a filtertypes value from an explicit "filterType", a property key or a
 * shorthand, then calls by reflection the private Create method whose name matches that type. The
 * Create methods build filter, range, ranking, percentile or set slicers and call back into
 * UalFactory for nested values. They share state through UalContext stacks (expected UAL type,
 * expected filter type, input slicer), which each method pushes before a nested parse and pops
 * after it, so pushes and pops must stay balanced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Linq.Expressions;
using System.Reflection;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.Dimensions;
using System.Globalization;
using Prism.Libraries.QuestionComposition.Data;
using System.Dynamic;
namespace Prism.Libraries.QuestionComposition.Data.DynamicUal
{
    public static class UalSlicerFactory
    {

        /// <summary>
        /// Maps every filtertypes name to its value, so any enum name used as a property key (e.g.
        /// "top", "from") identifies a filter type; the shorthands are added to this dictionary by
        /// the static constructor.
        /// </summary>
        internal readonly static Dictionary<string, filtertypes> FilterTypeNames = Enum.GetNames(typeof(filtertypes)).ToDictionary<string, string, filtertypes>(t => t, t => (filtertypes)Enum.Parse(typeof(filtertypes), t));

        /// <summary>
        /// The field initializer runs before this body, so the symbolic keys are added on top of
        /// the enum names; assigning through the indexer lets a shorthand replace an existing key
        /// rather than throw on a duplicate.
        /// </summary>
        static UalSlicerFactory()
        {
            //
            // allow shorthands
            //
            FilterTypeNames[">="] = filtertypes.from;
            FilterTypeNames["<="] = filtertypes.to;
            FilterTypeNames[">"] = filtertypes.fromNotEqual;
            FilterTypeNames["<"] = filtertypes.toNotEqual;
            FilterTypeNames["="] = filtertypes.equals;
            FilterTypeNames["~"] = filtertypes.exclude;
            FilterTypeNames["&"] = filtertypes.and;
            FilterTypeNames["|"] = filtertypes.or;
        }

        /// <summary>
        /// Prefers the input slicer pushed on the context; otherwise falls back to all descendants
        /// of the context dimension, and throws if the context has no dimension at all.
        /// </summary>
        private static ISlicer GetInputSlicer(obj slicer, UalContext context)
        {
            var res = context.TryGetInputSlicer();

            if (res == null)
            {
                var d = context.TryGetDimension();

                if (d == null)
                {
                    throw DimensionalityUndefinedException.GetDefault();
                }

                res = SlicerTools.CreateDescendantsSlicer(context.GetDimension());
            }

            return res;
        }

        /// <summary>
        /// Only slicer types that expose an InputParameter are wired to an input; others are
        /// returned untouched.
        /// </summary>
        private static ISlicer AssignSlicerInput(ISlicer ualslicer, obj slicer, UalContext context)
        {
            if (ualslicer.InputParameter == null)
            {
                return ualslicer;
            }

            bool? mf;

            // A measure filter compares measured values, not members, so no member input slicer is
            // attached.
            if ((mf = slicer.Get<bool?>("measureFilter")) != null && mf.Value)
            {
                // dont create input in case of a measure filter
                return ualslicer;
            }

            // Filters built from here narrow whatever set the input slicer yields, e.g. the parent
            // result pushed by GetSlicer when it handles a nested "filter" or "scope".
            var inputslicer = GetInputSlicer(slicer, context);
            ualslicer.InputParameter.Assign(inputslicer);

            return ualslicer;
        }

        /// <summary>
        /// Reads the property under the enum name first and then each synonym in the order given;
        /// e.g. exclude with synonym "~" accepts {"~": ...} when "exclude" is absent. A missing
        /// value in all places raises MissingPropertyException naming only the primary property.
        /// </summary>
        private static object ValidateProperty(obj o, UalContext context, filtertypes property, params string[] synonyms)
        {
            string name = property.ToString();
            object res = o[name];

            if (res == null)
            {

                foreach (string s in synonyms)
                {
                    if ((res = o[s]) != null)
                    {
                        return res;
                    }
                }

                // not eve the synonyms are there, fail miserably..
                throw MissingPropertyException.GetDefault(name);
            }


            return res;

        }

        /// <summary>
        /// Typed variant without synonyms: the raw value must already be a T, no conversion is
        /// attempted, so {"like": 5} fails with ArgumentException rather than being turned into
        /// "5".
        /// </summary>
        private static T ValidateProperty<T>(obj o, UalContext context, filtertypes property)
        {

            object res = ValidateProperty(o, context, property);

            if (res is T == false)
            {
                throw new ArgumentException(string.Format("the property, {0}, supports {1} only, while got {2}", property.ToString(), typeof(T).Name, res.GetType().Name));
            }

            return (T)res;
        }

        /// <summary>
        /// datatypes is checked as a bit set: the dimension passes when any bit of its data type
        /// overlaps the requested type, and datatypes.any skips the check.
        /// </summary>
        private static void ValidateDimensionType(IDimension d, datatypes type)
        {
            if (type == datatypes.any)
            {
                return;
            }

            if ((d.GetDataType() & type) == 0)
            {
                throw new InvalidDimensionException(string.Format("expecting {0} dimension, got {1}", type, d.DimensionType));
            }
        }

        /// <summary>
        /// Tries to derive the filter type based on the given slicer.
        /// It will return the given default value if no type could be derived
        /// </summary>
        public static filtertypes DeriveSlicerType(obj slicer, UalContext context, filtertypes defaultvalue)
        {
            // An expected filter type pushed by a caller, such as members pushed by
            // CreateDateTimeFromTo, overrides anything found on the object itself.
            filtertypes ft = context.TryGetExpectedFilterType();

            if (ft != filtertypes.unknown)
            {
                return ft;
            }

            // An array whose first element is a primitive or string is read as a list of members,
            // e.g. ["a","b"]; later elements are not inspected, and an array of objects falls
            // through to the key lookup.
            var a = slicer as arr;

            if (a != null)
            {
                object o = a.Cast<object>().FirstOrDefault();

                if (o != null)
                {
                    if (o.GetType().IsPrimitive || o is string)
                    {
                        return filtertypes.members;
                    }
                }
            }

            // Looks for a filter name or shorthand key on the object; e.g. {">=": 10} maps to from
            // and {"top": 5} maps to top.
            string shorthand = slicer.GetFirst(FilterTypeNames.Keys);

            if (shorthand != null)
            {
                return FilterTypeNames[shorthand];
            }

            ///
            /// if we are here, then no shorthands found on the object, so check if the
            /// object itself is a primitive type like number or string, means its a single value, thus we are dealing with members filter type
            /// if all else fails, return the given default value
            ///
            if (((object)slicer).GetType().IsPrimitive)
            {
                return filtertypes.members;
            }

            // Reached for objects without a recognised key; ResolveFilterType passes all here, so
            // such an object selects every member.
            return defaultvalue;
        }

        /// <summary>
        /// An explicit "filterType" is parsed case-insensitively and skips derivation entirely; an
        /// unparsable name, or the literal name "unknown", ends in the ArgumentException below.
        /// </summary>
        private static filtertypes ResolveFilterType(obj slicer, UalContext context)
        {
            filtertypes ft = filtertypes.unknown;

            if (slicer.HasProperty("filterType"))
            {
                string filterType = slicer.Get<string>("filterType");

                if (Enum.TryParse<filtertypes>(filterType, true, out ft) == false)
                {
                    ft = filtertypes.unknown;
                }
            }
            else
            {
                ft = DeriveSlicerType(slicer, context, filtertypes.all);
            }

            if (ft == filtertypes.unknown)
            {
                throw new ArgumentException("the filter type is not ual compliant.");
            }

            return ft;
        }

        /// <summary>
        /// Selects every member at the dimension's last level, independent of any input slicer.
        /// </summary>
        private static ISlicer CreateAll(obj slicer, UalContext context)
        {
            DescendantsSlicer all = DescendantsSlicer.Create(context.GetDimension().LastLevel);
            return all;
        }

        /// <summary>
        /// Used for filterType "empty" and by CreateMembers when the member list is empty, so the
        /// result matches no members.
        /// </summary>
        private static ISlicer CreateEmpty(obj slicer, UalContext context)
        {
            return new EmptySlicer(context.GetDimension());
        }

        /// <summary>
        /// Takes object rather than obj because the value may also be a bare primitive, string or
        /// arr; reflection invocation from GetSlicer still passes the obj it holds.
        /// </summary>
        private static ISlicer CreateMembers(object slicer, UalContext context)
        {
            object members = null;

            // Normalises the input to a list of raw member values: a single value becomes a
            // one-element array, an arr is used as is, and an obj is searched for filter.members,
            // then data, then text, then members.
            if (slicer.GetType().IsPrimitive || slicer is string)
            {
                // single member value
                members = new object[] { slicer };
            }
            else if (slicer is arr)
            {
                members = slicer;
            }
            else if (slicer is obj)
            {
                obj o = (slicer as obj);

                if (o.TryGetPropertyChain(out members, "filter", filtertypes.members.ToString()) == false)
                {
                    if (o.TryGetPropertyChain(out members, "data") == false)
                    {
                        if (o.TryGetPropertyChain(out members, "text") == false)
                        {

                            members = ValidateProperty(o, context, filtertypes.members);
                        }
                    }
                }
            }

            // Property values found on an obj can themselves be scalars, e.g. {"members": "2020"},
            // so they are wrapped into a one-element array here as well.
            if (members is string || members is DateTime || (members != null && members.GetType().IsPrimitive))
            {
                members = new[] { members };
            }

            // An explicitly empty list yields an EmptySlicer instead of reaching member creation,
            // so {"members": []} selects nothing rather than failing.
            if (members is IEnumerable<object>)
            {
                if (((IEnumerable<object>)members).Count() == 0)
                {
                    // empty slicer was created, this should not return anything
                    return new EmptySlicer(context.GetDimension());
                }
            }

            if (members == null)
            {
                throw new ArgumentException(string.Format("Expecting value when members property defined"));
            }

            IEnumerable enumerable = members as IEnumerable;

            if (enumerable == null)
            {
                throw new ArgumentException(string.Format("Expecting members enumerable value in members property."));
            }

            // Optional format and culture from the context control how TEXT2UAL parses the raw
            // values into members of the context dimension, e.g. date strings for a time
            // dimension.
            var format = context.TryGet<string>("format");
            CultureInfo culture = context.TryGet<CultureInfo>("culture");
            List<object> vals = new List<object>();

            // Each element is either a raw value or a pair object; for pairs "data" wins over
            // "value", and an element with neither throws NotImplementedException.
            foreach (var elem in enumerable)
            {
                object o;

                if (elem is obj)
                {
                    // here we provided a data/value pair of the member, use data
                    if ((o = (elem as obj)["data"]) == null)
                    {
                        if ((o = (elem as obj)["value"]) == null)
                        {
                            throw new NotImplementedException();
                        }
                    }
                }
                else
                {
                    o = elem;
                }

                vals.Add(o);
            }

            // Raw values are resolved against the context dimension, so the context must carry one
            // or GetDimension is called without it.
            var mems = TEXT2UAL.CreateMembers(context.GetDimension(), vals, culture, format);
            var ms = MSTools.Create(mems);

            return ms;
        }

        /// <summary>
        /// The members to remove are read from "exclude" or "~" and parsed as a dimension slicer;
        /// the result is the input set minus those members.
        /// </summary>
        private static ISlicer CreateExclude(obj slicer, UalContext context)
        {
            ExceptionSlicer ualslicer = AssignSlicerInput(new ExceptionSlicer(), slicer, context) as ExceptionSlicer;
            object exceptslicers = ValidateProperty(slicer, context, filtertypes.exclude, "~");

            // The push makes UalFactory treat the nested value as a dimension slicer; it is popped
            // right after so the caller's expectation is restored.
            context.PushExpectedUalType(types.dimension);
            IAssignable excluded = UalFactory.GetAssignable(exceptslicers, context);
            context.PopExpectedUalType();

            ualslicer.Parameters["Exception"].Assign(excluded);

            return ualslicer;
        }

        /// <summary>
        /// applies the vlaues to the math operator
        /// </summary>
        private static OperatorBase ApplyOperatorValues(OperatorBase op, obj slicer, UalContext context, object right, bool? isMeasureFilter)
        {
            // Builds the two operands of a comparison: parameter 0 is what is being filtered,
            // parameter 1 is the value it is compared against.
            IAssignable left = null;
            IAssignable r = null;

            //
            // here we check if the value is object, means its a measure, or simple a primitive value
            // like number in some cases, so we build accordingly.
            //
            if (right is obj)
            {
                context.PushExpectedUalType(types.measure);
                IMember m = (IMember)UalFactory.GetAssignable(right, context);

                r = new MeasuredValue(m);
                context.PopExpectedUalType();
            }
            else
            {
                r = (StaticNumber)Convert.ToDouble(right);
            }

            //
            // this bit checks if this is a measure filter, means user wants to filter on measured values associated to members, rather then
            // the actualy members themselves
            //
            if (isMeasureFilter != null && isMeasureFilter.Value)
            {
                // For a measure filter the left side is the context measure's value, so e.g. {">":
                // 100, "measureFilter": true} keeps members whose measure exceeds 100.
                left = new MeasuredValue(context.GetMeasure());
            }
            else
            {
                //
                // conditional operators means it can only be applied to a number, since its dimension is not numeric, quickly validate and fail
                // if its not.
                //
                var d = context.GetDimension();
                // Without a measure filter the comparison is applied to member values themselves,
                // which requires a numeric dimension; other dimensions throw
                // InvalidDimensionException.
                ValidateDimensionType(d, datatypes.number);

                left = new MemberValueFunction(d);
            }

            op.Parameters[0].Assign(left);
            op.Parameters[1].Assign(r);

            return op;
        }

        /// <summary>
        /// The compared value comes from "equals" or "=", e.g. {"=": 3}.
        /// </summary>
        private static ISlicer CreateEquals(obj slicer, UalContext context)
        {
            FilterSlicer ualslicer = AssignSlicerInput(new FilterSlicer(), slicer, context) as FilterSlicer;
            IDimension d = ualslicer.Dimensionality;
            object val = ValidateProperty(slicer, context, filtertypes.equals, "=");
            OperatorBase op = null;
            bool? measureFilter = slicer.Get<bool?>("measureFilter");

            // Numeric dimensions and measure filters compare numerically; any other dimension uses
            // EqualsFunction on the value's string form and keeps members for which it returns
            // true.
            if ((measureFilter != null && measureFilter.Value) || d.IsNumericDimension())
            {
                op = ApplyOperatorValues(new EqualsToOperator(), slicer, context, val, measureFilter);
            }
            else
            {
                // not numeric, use equals function
                // equalsTo will be applied to function results and members
                op = new EqualsToOperator(new EqualsFunction(d, val.ToString()), (StaticBoolean)true);
            }

            ualslicer.Parameters["FilterCriteria"].Assign(op);
            return ualslicer;
        }

        /// <summary>
        /// Each of the four range filter types delegates to CreateFromTo, which reads whichever
        /// bounds are present, so one object may carry both a lower and an upper bound.
        /// </summary>
        private static ISlicer CreateFrom(obj slicer, UalContext context)
        {

            //
            // from, to and from/to filter are all the same
            //
            return CreateFromTo(slicer, context);
        }

        private static ISlicer CreateFromNotEqual(obj slicer, UalContext context)
        {
            //
            // from, to and from/to filter are all the same
            //
            return CreateFromTo(slicer, context);
        }

        private static ISlicer CreateTo(obj slicer, UalContext context)
        {
            //
            // from, to and from/to filter are all the same
            //
            return CreateFromTo(slicer, context);
        }

        private static ISlicer CreateToNotEqual(obj slicer, UalContext context)
        {
            //
            // from, to and from/to filter are all the same
            //
            return CreateFromTo(slicer, context);
        }

        /// <summary>
        /// Numeric dimensions get a FilterSlicer with an AND of comparisons; time dimensions get a
        /// RangeSlicer between two members; any other dimension type throws
        /// NotImplementedException.
        /// </summary>
        private static ISlicer CreateFromTo(obj slicer, UalContext context)
        {
            var d = context.GetDimension();
            ISlicer res = null;

            if (d.IsNumericDimension())
            {
                res = AssignSlicerInput(new FilterSlicer(), slicer, context);

                return CreateNumericFromTo(res, slicer, context);
            }
            else if (d.IsTimeDimension())
            {
                res = AssignSlicerInput(new RangeSlicer(), slicer, context);
                return CreateDateTimeFromTo(res, slicer, context);
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Both bounds are required here: "from" or "&gt;=" and "to" or "&lt;=". The strict keys
        /// "&gt;" and "&lt;" are not read, so a time range given only with them fails on the
        /// missing property.
        /// </summary>
        private static ISlicer CreateDateTimeFromTo(ISlicer ualslicer, obj slicer, UalContext context)
        {
            // Expecting a dimension slicer of members type makes a bound such as "2020-01-01"
            // resolve through CreateMembers to a MemberSlicer, whose first member becomes the
            // range endpoint.
            context.PushExpectedUalType(types.dimension);
            context.PushExpectedFilterType(filtertypes.members);

            object from = ValidateProperty(slicer, context, filtertypes.from, ">=");
            MemberSlicer fs = UalFactory.GetAssignable(from, context) as MemberSlicer;
            ualslicer.Parameters[0].Assign(fs.Parameters[0].Value.First());

            object to = ValidateProperty(slicer, context, filtertypes.to, "<=");
            MemberSlicer fs1 = UalFactory.GetAssignable(to, context) as MemberSlicer;
            ualslicer.Parameters[1].Assign(fs1.Parameters[0].Value.First());

            // Popped in reverse order of the pushes so the context stacks return to their state on
            // entry.
            context.PopExpectedFilterType();
            context.PopExpectedUalType();

            return ualslicer;
        }

        /// <summary>
        /// Each comparison is optional and only present bounds add an operator; e.g. {"&gt;=": 10,
        /// "&lt;": 20} becomes AND(value &gt;= 10, value &lt; 20).
        /// </summary>
        private static ISlicer CreateNumericFromTo(ISlicer ualslicer, obj slicer, UalContext context)
        {
            AndOperator finaland = new AndOperator();
            bool? measureFilter = slicer.Get<bool?>("measureFilter");

            CreateNumericFromTo_ApplyOp<GreaterThanOrEqualToOperator>(ualslicer, finaland, slicer, context, measureFilter, filtertypes.from.ToString(), ">=");
            CreateNumericFromTo_ApplyOp<GreaterThanOperator>(ualslicer, finaland, slicer, context, measureFilter, filtertypes.fromNotEqual.ToString(), ">");
            CreateNumericFromTo_ApplyOp<LessThanOrEqualToOperator>(ualslicer, finaland, slicer, context, measureFilter, filtertypes.to.ToString(), "<=");
            CreateNumericFromTo_ApplyOp<LessThanOperator>(ualslicer, finaland, slicer, context, measureFilter, filtertypes.toNotEqual.ToString(), "<");
            ualslicer.Parameters["FilterCriteria"].Assign(finaland);

            return ualslicer;
        }

        /// <summary>
        /// The full name is tried before the shorthand, and the first property with a non-null
        /// value creates a new T; when none is present nothing is appended.
        /// </summary>
        private static void CreateNumericFromTo_ApplyOp<T>(ISlicer ualslicer, AndOperator andop, obj slicer, UalContext context, bool? isMeasureFilter, params string[] propertynames) where T : OperatorBase, new()
        {
            object val = null;
            OperatorBase op = null;

            foreach (string p in propertynames)
            {
                if ((val = slicer[p]) != null)
                {
                    op = new T();
                    break;
                }
            }

            if (op == null)
            {
                return;
            }

            ApplyOperatorValues(op, slicer, context, val, isMeasureFilter);
            // Operators are appended to the AND operator's first parameter, so all bounds must
            // hold together.
            andop.Parameters[0].Value.Append(op);
        }

        /// <summary>
        /// The ranking measure comes from "by" when given, parsed as a measure, otherwise from the
        /// context; no measure at all raises ArgumentException.
        /// </summary>
        private static ISlicer ApplyPercentile(ISlicer percentileslicer, string property, obj slicer, UalContext context)
        {
            IMember by = null;
            object g = slicer["by"];

            // by provided, so get the member
            if (g != null)
            {
                context.PushExpectedUalType(types.measure);
                by = (IMember)UalFactory.GetAssignable(g, context);
                context.PopExpectedUalType();
            }
            else
            {
                by = context.TryGetMeasure();
            }

            if (by == null)
            {
                throw new ArgumentException(string.Format("measure not found for {0} filter", property));
            }

            // The percentile value is read under the filter's own name, e.g. {"topPercentile":
            // 10}, and is required.
            double? per = slicer.Get<double?>(property);

            if (per == null)
            {
                throw new ArgumentException(string.Format("'{0}' property was expected but not found", property));
            }

            percentileslicer.Parameters["Percentile"].Assign(per == null ? (StaticNumber)null : (StaticNumber)((double)per));
            percentileslicer.Parameters["By"].Assign(MVTools.Create(by));

            return percentileslicer;
        }

        /// <summary>
        /// Both percentile filters share ApplyPercentile and differ only in slicer class and
        /// property name.
        /// </summary>
        private static ISlicer CreateTopPercentile(obj slicer, UalContext context)
        {
            ISlicer ualslicer = AssignSlicerInput(new TopPercentileSlicer(), slicer, context);
            return ApplyPercentile(ualslicer, filtertypes.topPercentile.ToString(), slicer, context);
        }

        private static ISlicer CreateBottomPercentile(obj slicer, UalContext context)
        {
            ISlicer ualslicer = AssignSlicerInput(new BottomPercentileSlicer(), slicer, context);
            return ApplyPercentile(ualslicer, filtertypes.bottomPercentile.ToString(), slicer, context);
        }

        /// <summary>
        /// Same measure resolution as ApplyPercentile; the count is read as an int under the
        /// filter's name, e.g. {"top": 5, "by": {...}} keeps 5 members ranked by that measure.
        /// </summary>
        private static ISlicer ApplyRanking(ISlicer rankingslicer, string property, obj slicer, UalContext context)
        {
            IMember by = null;
            object g = slicer["by"];

            if (g != null)
            {
                context.PushExpectedUalType(types.measure);
                by = (IMember)UalFactory.GetAssignable(g, context);
                context.PopExpectedUalType();
            }
            else
            {
                by = context.TryGetMeasure();
            }

            if (by == null)
            {
                throw new ArgumentException(string.Format("measure not found for {0} filter", property));
            }

            int? val = slicer.Get<int?>(property);

            if (val == null)
            {
                throw new ArgumentException(string.Format("'{0}' property was expected but not found", property));
            }

            // The integer count is stored as a StaticNumber under the slicer's "Maximum Records To
            // Return" parameter.
            rankingslicer.Parameters["Maximum Records To Return"].Assign(val == null ? (StaticNumber)null : (StaticNumber)((double)val));
            rankingslicer.Parameters["By"].Assign(MVTools.Create(by));

            return rankingslicer;
        }

        /// <summary>
        /// Top and bottom differ only in the slicer class; both then go through ApplyRanking.
        /// </summary>
        private static ISlicer CreateTop(obj slicer, UalContext context)
        {
            ISlicer ualslicer = AssignSlicerInput(new TopRankingSlicer(), slicer, context);
            return ApplyRanking(ualslicer, filtertypes.top.ToString(), slicer, context);
        }

        private static ISlicer CreateBottom(obj slicer, UalContext context)
        {
            ISlicer ualslicer = AssignSlicerInput(new BottomRankingSlicer(), slicer, context);
            return ApplyRanking(AssignSlicerInput(ualslicer, slicer, context), filtertypes.bottom.ToString(), slicer, context);
        }

        /// <summary>
        /// Configures a string function over the dimension and the given text, then keeps members
        /// for which the function returns true.
        /// </summary>
        private static ISlicer ApplyStringFunction(ISlicer ualslicer, IFunction function, string value)
        {
            // With no text the filter would accept everything, so the input slicer itself is
            // returned in place of the FilterSlicer; this is null when no input slicer was
            // assigned.
            if (string.IsNullOrEmpty(value))
            {
                //
                // no data specified, equals means any value returns true, just use the input
                //(can never return empty string unless its explicitly specified)
                //
                return ualslicer.InputParameter.Value.OfType<ISlicer>().FirstOrDefault();
            }

            IDimension dimension = ualslicer.Dimensionality;

            // String functions only apply to text dimensions; a number or time dimension throws
            // InvalidDimensionException.
            ValidateDimensionType(dimension, datatypes.text);

            function.Parameters[0].Assign(dimension);
            function.Parameters[1].Assign((StaticString)value);
            ualslicer.Parameters["FilterCriteria"].Assign(new EqualsToOperator(function, (StaticBoolean)true));

            return ualslicer;
        }

        private static ISlicer CreateLike(obj slicer, UalContext context)
        {
            FilterSlicer ualslicer = AssignSlicerInput(new FilterSlicer(), slicer, context) as FilterSlicer;
            string val = ValidateProperty<string>(slicer, context, filtertypes.like);
            IFunction f = null;

            //
            // if starts with % and not "%" & ends with % but not "%", in that case use belongsto
            //
            bool startswith = val.StartsWith("%") && val.Length > 2;
            // The length check keeps short patterns literal: "%" and "%%" and "%a" do not count as
            // wildcards and fall through to an exact match.
            bool endswith = val.EndsWith("%") && val.Length > 2;

            // Both ends wildcarded, e.g. "%abc%" (length 5), becomes a contains search for "abc";
            // "%a%" becomes contains "a".
            if (startswith && endswith)
            {
                //
                // contains it is, differnece between belongsto and contains is index is not used in belongsto..
                //
                return ApplyStringFunction(ualslicer, new ContainsFunction(), val.Substring(1, val.Length - 2));
            }
            else if (startswith)
            {
                // Leading wildcard only, e.g. "%abc" becomes ends-with "abc".
                f = new EndsWithFunction();
                val = val.Substring(1);
            }
            else if (endswith)
            {
                // Trailing wildcard only, e.g. "abc%" becomes begins-with "abc".
                f = new BeginsWithFunction();
                val = val.Substring(0, val.Length - 1);
            }
            else
            {
                // No usable wildcard: the whole text, including any short "%" pattern, is matched
                // exactly.
                f = new EqualsFunction();
            }

            return ApplyStringFunction(ualslicer, f, val);

        }

        /// <summary>
        /// Unlike CreateLike, the string value is validated before the input slicer is assigned, so
        /// a missing or non-string value fails first.
        /// </summary>
        private static ISlicer CreateContains(obj slicer, UalContext context)
        {
            string val = ValidateProperty<string>(slicer, context, filtertypes.contains);
            FilterSlicer ualslicer = AssignSlicerInput(new FilterSlicer(), slicer, context) as FilterSlicer;

            return ApplyStringFunction(ualslicer, new ContainsFunction(), val);
        }

        private static ISlicer CreateStartsWith(obj slicer, UalContext context)
        {
            string val = ValidateProperty<string>(slicer, context, filtertypes.startsWith);
            FilterSlicer ualslicer = AssignSlicerInput(new FilterSlicer(), slicer, context) as FilterSlicer;

            return ApplyStringFunction(ualslicer, new BeginsWithFunction(), val);
        }

        private static ISlicer CreateEndsWith(obj slicer, UalContext context)
        {
            string val = ValidateProperty<string>(slicer, context, filtertypes.endsWith);
            FilterSlicer ualslicer = AssignSlicerInput(new FilterSlicer(), slicer, context) as FilterSlicer;

            return ApplyStringFunction(ualslicer, new EndsWithFunction(), val);
        }

        /// <summary>
        /// Each child slicer is parsed as a dimension slicer and all of them are assigned together
        /// as the operands of the union or intersection.
        /// </summary>
        private static ISlicer ApplyOperatorSlicer(ISlicer ualslicer, object slicers, UalContext context)
        {
            context.PushExpectedUalType(types.dimension);

            IEnumerable<IAssignable> a = UalFactory.GetAssignables(slicers, context);
            ualslicer.Parameters["Slicers Of The Same Dimension"].Assign(a);
            context.PopExpectedUalType();

            return ualslicer;
        }

        /// <summary>
        /// Union of the child slicers listed under "or" or "|"; measure filters are rejected before
        /// any parsing.
        /// </summary>
        private static ISlicer CreateOr(obj slicer, UalContext context)
        {
            bool? mf;

            if ((mf = slicer.Get<bool?>("measureFilter")) != null && mf.Value)
            {
                throw new NotImplementedException("and/ or operators are currently not supported by measure filters");
            }

            // The value should be a list of slicer objects, e.g. {"|": [{...}, {...}]}, which
            // UalFactory.GetAssignables expands.
            object slicers = ValidateProperty(slicer, context, filtertypes.or, "|");
            return ApplyOperatorSlicer(new UnionSlicer(), slicers, context);
        }

        /// <summary>
        /// Intersection of the child slicers listed under "and" or "&amp;", with the same
        /// measure-filter restriction as CreateOr.
        /// </summary>
        private static ISlicer CreateAnd(obj slicer, UalContext context)
        {
            bool? mf;

            if ((mf = slicer.Get<bool?>("measureFilter")) != null && mf.Value)
            {
                throw new NotImplementedException("and/ or operators are currently not supported by measure filters");
            }

            object slicers = ValidateProperty(slicer, context, filtertypes.and, "&");
            return ApplyOperatorSlicer(new IntersectionSlicer(), slicers, context);
        }

        /// <summary>
        /// Keeps members of the input set that have a value within the given attribute scope,
        /// expressed as HasValue(...) == true on a FilterSlicer.
        /// </summary>
        private static ISlicer CreateAttributes(obj slicer, UalContext context)
        {
            ISlicer ualslicer = AssignSlicerInput(new FilterSlicer(), slicer, context);

            context.PushExpectedUalType(types.dimension);

            // no need of input slicer here, these are judt scope
            context.PushInputSlicer(null);
            // The null input slicer pushed just above makes the scope slicers parse on their own
            // instead of narrowing the current input; it is popped straight after.
            IEnumerable<IAssignable> attributeScope = UalFactory.GetAssignables(ValidateProperty(slicer, context, filtertypes.attributes), context);
            context.PopInputSlicer();

            EqualsToOperator eo = new EqualsToOperator();
            // A MeasuredValue without a member but with the attribute scope lets HasValue test
            // whether members have any value in that scope.
            eo.Parameters[0].Assign(HasValueFunction.CreateFromMeasuredValue(new MeasuredValue((IMember)null, attributeScope)));
            eo.Parameters[1].Assign((StaticBoolean)true);
            ualslicer.Parameters["FilterCriteria"].Assign(eo);
            context.PopExpectedUalType();

            return ualslicer;
        }

        /// <summary>
        /// Public entry point used by UalFactory for slicer objects; after the main slicer is
        /// built, optional "filter" and "scope" properties are layered on top of it in that order.
        /// </summary>
        public static IAssignable GetSlicer(obj slicer, UalContext context)
        {
            filtertypes ft = ResolveFilterType(slicer, context);

            // The method is found as "Create" plus the filter type name, ignoring case, among
            // private static methods, so a new filter type needs a matching Create method taking
            // (slicer, context); overloading a Create name would make this lookup ambiguous.
            MethodInfo inf = typeof(UalSlicerFactory).GetMethod(string.Concat("Create", ft), BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.IgnoreCase);

            if (inf == null)
            {
                throw new InvalidFilterException(string.Format("The filter, '{0}', is unsupported", ft));
            }

            // Exceptions thrown inside the invoked Create method reach the caller wrapped in
            // TargetInvocationException, as reflection invocation does.
            var res = (ISlicer)inf.Invoke(null, new object[] { slicer, context });

            //
            // by this point all slicers are created, set 
            // the caption here
            //
            res.Caption = MetadataCaptions.Get(res);

            // Caption is taken from the slicer before any "filter" or "scope" wrapping, so later
            // wrappers are not reflected in it.
            var fil = slicer["filter"];

            //
            // if this is a filter, do formatevaluation with result
            // of the slicer
            //
            if (fil != null)
            {
                // The slicer built so far becomes the input for the nested filter, so e.g. {"top":
                // 5, "filter": {">": 0}} narrows the top five members further.
                context.PushInputSlicer(res);
                context.PushExpectedUalType(types.dimension);
                res = (ISlicer)UalFactory.GetAssignable(fil, context);
                context.PopExpectedUalType();
                context.PopInputSlicer();
            }

            // A "scope" value is rewritten into an attributes filter object and parsed with the
            // current result as input, which makes CreateAttributes restrict that result.
            var scope = slicer["scope"];
            if (scope != null)
            {
                context.PushInputSlicer(res);
                context.PushExpectedUalType(types.dimension);

                var o = new obj();
                o["filterType"] = filtertypes.attributes;
                o["filterType"] = filtertypes.attributes;
                o[filtertypes.attributes.ToString()] = scope;

                res = (ISlicer)UalFactory.GetAssignable(o, context);
                context.PopExpectedUalType();
                context.PopInputSlicer();
            }

            // The returned slicer is the outermost layer: scope wraps filter, which wraps the
            // slicer from the Create method.
            return res;
        }
    }

}
