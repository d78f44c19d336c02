/*
 * Converts between the model's own types and the dynamic obj and arr shapes used for
 * serialization. Extensions parses sort names. DynamicUalExtensions maps aggregation and
 * time-level enums in both directions and picks a data type for an assignable. DynamicUalFactory
 * builds obj trees for data sources, dimensions, members and other assignables, and hands measures
 * and slicers to DynamicMeasureFactory and DynamicSlicerFactory. A UalContext passed through the
 * calls supplies the data source document, its first measure dimension and any "mask" value.
 * Member expressions that are not members, and unknown assignables when CommonConstants.IsDebug is
 * false, become an obj marked isPartial.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;


namespace Prism.Libraries.QuestionComposition.Data.DynamicUal
{
    public static class Extensions
    {

        // if sort is empty or cannot be parsed, the given value is returned.
        public static sortby ParseOrThis(this sortby v, string sort)
        {
            var parsed = v;
            // Enum.TryParse overwrites parsed with the enum's default when it fails, so parsed is
            // reset to v here. Matching ignores letter case, so names that differ only in case
            // parse to the same member.
            if (string.IsNullOrEmpty(sort) || !Enum.TryParse(sort, true, out parsed))
            {
                parsed = v;
            }
            return parsed;
        }


    }
    /// <summary>
    /// maintains dynamic compliant types for inner classes, for an easy
    /// serialization.
    /// </summary>
    public static class DynamicUalExtensions
    {
        /// <summary>
        /// Aggregation types outside the six listed, including None, fall back to sum. A None
        /// therefore comes back from ToUal as Sum rather than None.
        /// </summary>
        public static aggtypes ToDynamic(this AggregationTypes t)
        {
            switch (t)
            {
                case AggregationTypes.Avg: return aggtypes.avg;
                case AggregationTypes.Count: return aggtypes.count;
                case AggregationTypes.CountDuplicates: return aggtypes.countduplicates;
                case AggregationTypes.Max: return aggtypes.max;
                case AggregationTypes.Min: return aggtypes.min;
                case AggregationTypes.Sum: return aggtypes.sum;// jaql is aggregating sum as default.

                default:
                    return aggtypes.sum; // jaql is aggregating sum as default.
            }
        }

        /// <summary>
        /// This is the reverse of ToDynamic. Any aggtypes value outside the six listed gives None
        /// rather than Sum, so the two directions treat unknown input differently.
        /// </summary>
        public static AggregationTypes ToUal(this aggtypes t)
        {

            switch (t)
            {
                case aggtypes.avg: return AggregationTypes.Avg;
                case aggtypes.count: return AggregationTypes.Count;
                case aggtypes.countduplicates: return AggregationTypes.CountDuplicates;
                case aggtypes.max: return AggregationTypes.Max;
                case aggtypes.min: return AggregationTypes.Min;
                case aggtypes.sum: return AggregationTypes.Sum;// jaql is aggregating sum as default.

                default:
                    return AggregationTypes.None;
            }
                
        }

        /// <summary>
        /// Only the ten time levels have a dynamic name, and Time_Weeks maps to weekOfYear. Every
        /// other level type gives undefined.
        /// </summary>
        public static leveltypes ToDynamic(this LevelTypes t)
        {
            switch (t)
            {
                case LevelTypes.Time_Days: return leveltypes.days;
                case LevelTypes.Time_Months: return leveltypes.months;
                case LevelTypes.Time_Quarters: return leveltypes.quarters;
                case LevelTypes.Time_Years: return leveltypes.years;
                case LevelTypes.Time_HalfYears: return leveltypes.halfYears;
                case LevelTypes.Time_Weeks: return leveltypes.weekOfYear;
                case LevelTypes.Time_DaysOfWeek: return leveltypes.dayOfWeek;
                case LevelTypes.Time_Hours: return leveltypes.hours ;
                case LevelTypes.Time_Minutes: return leveltypes.minutes;
                case LevelTypes.Time_Seconds: return leveltypes.seconds;

                default: return leveltypes.undefined;
            }

        }
        /// <summary>
        /// Dynamic level names map back here, and leveltypes.weeks gives Time_Weeks. Any value not
        /// listed, including undefined, gives Undetermined, which ValidateDimensionality passes to
        /// GetDimension when no level is given.
        /// </summary>
        public static LevelTypes ToUal(this leveltypes t)
        {
            switch (t)
            {
               case leveltypes.years : return LevelTypes.Time_Years ;
               case leveltypes.halfYears: return LevelTypes.Time_HalfYears ;
               case leveltypes.quarters : return LevelTypes.Time_Quarters ;
               case leveltypes.months : return LevelTypes.Time_Months ;
               case leveltypes.weeks : return LevelTypes.Time_Weeks ;
               case leveltypes.dayOfWeek : return LevelTypes.Time_DaysOfWeek ;
               case leveltypes.days : return LevelTypes.Time_Days ;
               case leveltypes.hours: return LevelTypes.Time_Hours ;
               case leveltypes.minutes : return LevelTypes.Time_Minutes ;
               case leveltypes.seconds : return LevelTypes.Time_Seconds ;

               default: return LevelTypes.Undetermined;
            }
        }

        public static datatypes GetDataType(this IAssignable item)
        {
            var dim = DataSourceDocument.GetDimensionality(item);
            // Members of an Attribute dimension count as numbers, as does any item whose dimension
            // is numeric. The time check runs only after that, and everything else is text.
            if ((item is IMember && dim.DimensionType == DimensionTypes.Attribute) || DimensionSettings.IsNumericDimension(dim))
            {
                return datatypes.number;
            }
            else if (DimensionSettings.IsTimeDimension(dim))
            {
                return datatypes.datetime;
            }
            return datatypes.text;
        }
    }

    // contains helper methods that translate ual elements into jaql, and applies ual know how on it.
    public static class DynamicUalFactory
    {

        /// <summary>
        /// create a dynamic object for data source purposes only.
        /// </summary>
        /// <param name="dsd"></param>
        /// <returns></returns>
        public static obj CreateDynamic(this DataSourceDocument dsd)
        {
            PrismNullArgumentException.VerifyNotNull(dsd, "datasource");
            obj o = new obj();
           
            // Provider, address and database come from the parent information source document, not
            // from the data source itself.
            var infsdoc = dsd.Parent;
            o["title"] = dsd.Title;
            // The DateTime(long) constructor reads LastModified as a tick count.
            o["lastMod"] = new DateTime(dsd.LastModified);
            o["id"] = dsd.DID;
            o["provider"] = infsdoc.GetProviderFriendlyName();
            o["address"] = infsdoc.Server;
            o["database"] = infsdoc.Database;
            
            return o;
        }

        /// <summary>
        /// Writes the dimension's identity into jaql under dimPropertyName. A real dimension writes
        /// its own unique name. Any other dimension is resolved to its real dimension through its
        /// parent data source, and its last level's type is added under "level", e.g. a months
        /// level writes "months". Returns the same jaql so calls can chain.
        /// </summary>
        public static obj ApplyDimensionality(this Dimension d, obj jaql, string dimPropertyName)
        {
            if (d.IsRealDimension)
            {
                jaql[dimPropertyName] = d.UniqueName;
            }
            else
            {
                var rd = d.ParentDataSource.FindRealDimension(d);
                jaql[dimPropertyName] = rd.UniqueName;
                // The level type goes through ToDynamic, so a non-time level is written as
                // "undefined".
                jaql["level"] = d.LastLevel.LevelType.ToDynamic().ToString();

            }
            return jaql;
        }

        /// <summary>
        /// the ual representation of a dimension
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static obj CreateDynamic(this Dimension d)
        {
            PrismNullArgumentException.VerifyNotNull(d, "dimension");
            obj jaql = new obj();

            // The identity goes under "id", and a non-real dimension also gets "level".
            d.ApplyDimensionality(jaql , "id");


            jaql["type"] = types.dimension.ToString();

            // A model Dimension in the metadata tag supplies the type, the short caption and the
            // source table and column. Without one, only the plain caption is written.
            LanveRel.InformationSourceManager.Abacus.Model.Dimension dmode = d.Metadata.Tag as LanveRel.InformationSourceManager.Abacus.Model.Dimension;

            if (dmode != null)
            {
                jaql["dimtype"] = dmode.Type.ToString().ToLower();
                jaql["title"] = MetadataCaptions.ResolveShortDimensionCaption(d, dmode);
                // A merged dimension is flagged instead of naming a single table and column.
                if (dmode.IsMerged)
                    jaql["isMerged"] = true;
                else
                {
                	jaql["table"] = dmode.Column.Table.Table.Name;
                	jaql["column"] = dmode.Column.Column.Name;
                }
            }
            else
            {
                jaql["title"] = d.Caption;
            }

            return jaql;


        }

        public static IEnumerable<obj> CreateDynamic(this IEnumerable<Dimension> dims)
        {
            PrismNullArgumentException.VerifyNotNull(dims, "dims");

            // The Select is lazy. dims is null-checked at once, but each dimension is converted
            // only when the result is enumerated, and again on every enumeration.
            return dims.Select(d => d.CreateDynamic());

        }



        public static obj CreateDynamicMember(string caption, object value, bool includeFormat)
        {
            obj o = new obj();
            o["text"] = caption;

            // Both text and value hold the caption, and the typed value goes only to data.
            o["value"] = caption;//maintaing the value as a string at all times for now, we may evaluate it as an object though.
            o["data"] = value;
            return o;
            
        }

        /// <summary>
        /// Returns null for a null expression. An expression that is not an IMember gives an obj
        /// flagged isPartial, with the expression's lowercased class name. Measures are built by
        /// DynamicMeasureFactory, and other members become text/value/data objs whose data is typed
        /// by the member kind.
        /// </summary>
        public static obj CreateDynamic(UalContext context, IMemberExpression memberexpression, bool includeFormat)
        {
            if (memberexpression == null)
            {
                return null;
            }

            IMember member = memberexpression as IMember;

            if (member == null)
            {
                obj o = new obj();
                o["isPartial"] = true;
                o["expressiontype"] = memberexpression.GetType().Name.ToLower();
                return o;
                
            }



            // text stays the caption unless a date-time mask applies. data stays null for members
            // that match none of the branches.
            string text = member.Caption;
            object value = null;

            if (member.IsMeasure())
            {
                return DynamicMeasureFactory.CreateDynamic(context, member);
            }
            else if (member.IsNull())
            {
                // A null member keeps its caption as text and gets the fixed literal "N\A" as
                // data.
                value = "N\\A";
            }
            else if (member.IsDateTime())
            {
                // A DateTimeMask on top of the context's "mask" stack reformats the caption.
                // Without one the caption is kept, and data still holds the DateTime.
                DateTimeMask dtm = context.TryGet("mask") as DateTimeMask;

                if (dtm != null)
                {
                    text = dtm.ApplyOn(member);
                }

                value = member.DateTimeInfo.AsDateTime;
            }
            else if (member.IsNumeric())
            {
                long lvalue;
                // Numeric names are parsed as long first, then as double, with the culture from
                // System.Culture.Current. So "42" gives the long 42, and "4.5" gives a double
                // where that culture uses a dot. A name that parses as neither stays a string.
                if (long.TryParse(member.Name, NumberStyles.Any, System.Culture.Current, out lvalue))
                {
                    value = lvalue;
                }
                else
                {
                    double dvalue;
                    if (double.TryParse(member.Name, NumberStyles.Any, System.Culture.Current, out dvalue))
                    {
                        value = dvalue;
                    }
                    else
                    {
                        value = member.Name;
                    }
                }
            }
            return CreateDynamicMember(text, value, includeFormat);

        }

        public static arr CreateDynamic(UalContext context, IEnumerable<IMemberExpression> members)
        {
            // An empty sequence, or one whose first item is null, gives an empty arr. Otherwise
            // members is enumerated again, and each item is converted with includeFormat false.
            var firstmember = members.FirstOrDefault();
            if (firstmember == null)
            {
                return new arr();
            }

            return new arr(members.Select(m => (object)CreateDynamic(context, m, false)));
        }

        public static obj ApplyMask(IAssignable ual, obj jaql)
        {
            return jaql;
        }

        public static arr CreateDynamic(UalContext context, IEnumerable<IAssignable> assignables)
        {

            // Each item goes through the IAssignable overload, so an unsupported type throws or
            // becomes an isPartial obj, as that overload decides.
            return new arr(assignables.Select(a => CreateDynamic(context, a)));
            
        }

        /// <summary>
        /// A Dimension is checked first, then any IAssignable. Anything else throws
        /// NotImplementedException.
        /// </summary>
        public static object CreateDynamic(UalContext context, object lmnt)
        {
            if (lmnt is Dimension)
                return CreateDynamic((Dimension)lmnt);

            if (lmnt is IAssignable)
                return CreateDynamic(context, (IAssignable)lmnt);

            throw new NotImplementedException();

        }

        /// <summary>
        /// Branch order decides the output when a value matches several checks. A Dimension becomes
        /// a dimension obj before the IMemberExpression test, and a Set is converted through its
        /// Slicer before the ISlicer test.
        /// </summary>
        public static object CreateDynamic(UalContext context, IAssignable assignable)
        {
            object o;

            if (assignable is Dimension)
            {
                o = ((Dimension)assignable).CreateDynamic();
            }
            else if (assignable is IMemberExpression)
            {
                o = CreateDynamic(context, (IMemberExpression) assignable, true);
            }
            else if (assignable is MeasuredValue)
            {
                var mvue = ((MeasuredValue) assignable);
                
                // A measured value becomes a calculated measure against the first measure
                // dimension of the context's data source, and then goes to DynamicMeasureFactory.
                o = DynamicMeasureFactory.CreateDynamic(context, CMTools.CreateMeasuredValueCM(mvue, context.DSD.DataSource.MeasureDimensions[0]));

            }
            else if(assignable is Set)
            {
                o = DynamicSlicerFactory.CreateDynamic(context, ((Set)assignable).Slicer);
            }
            else if(assignable is ISlicer)
            {
                o = DynamicSlicerFactory.CreateDynamic(context, (ISlicer)assignable);
            }
            else if (assignable is AssignablesPlaceholder)
            {
                // A placeholder is replaced by its Link object as it stands.
                o = ((AssignablesPlaceholder)assignable).Link;
            }
            else if (assignable is StaticBoolean)
            {
                // Static values are unwrapped to plain bool, double, string and DateTime through
                // their explicit conversions.
                o = (bool)(StaticBoolean)assignable;
            }
            else if (assignable is StaticNumber)
            {
                o = (double)(StaticNumber)assignable;
            }
            else if (assignable is StaticString)
            {
                o = (string)(StaticString)assignable;
            }
            else if (assignable is StaticDateTime)
            {
                o = (DateTime)(StaticDateTime)assignable;
            }
            else
            {
                // Unknown types throw only when CommonConstants.IsDebug is set; otherwise they
                // become an obj with isPartial true.
                if (CommonConstants.IsDebug)
                {
                    throw new NotImplementedException(string.Format("the assignable type, '{0}', is not jaql compliant", assignable.GetType().Name));
                }

                o = new obj().Set("isPartial", true);
            }
            
            


            return o;
        }

        /// <summary>
        /// Writes a parameter's converted value into jaqlparameterized under parametername, and
        /// leaves the obj untouched when the parameter is unassigned. A single value is written as
        /// one converted item, e.g. one StaticNumber 5 gives 5.0. Zero or several values are
        /// converted together as the whole Value list.
        /// </summary>
        public static void AssignDynamicParameter(UalContext context, Parameter param, obj jaqlparameterized, string parametername)
        {
            if (!param.IsAssigned)
                return;

            object value;
            if (param.Value.Count == 1)
            {
                value = CreateDynamic(context , param.Value[0]);
            }
            else
            {
                value = CreateDynamic(context, param.Value);
            }

            jaqlparameterized[parametername] = value;
        }
    }
}
