/*
 * Connects a data mark expression to the parameters of a question composition. A derived class
 * supplies a source value through TryResolveSourceValue, and ApplyValue turns that value into
 * assignables for a target parameter. The chain runs from ApplyValue to GetValues to the instance
 * GetTargetValues, which forwards to the static GetTargetValues with the host's data source and
 * the parameter's own value type. When no source value resolves, or the conversion yields null,
 * GetDefaultValue supplies a default chosen by flag, except for an unassigned required function
 * operand, which throws. The native variants unwrap the same results into plain CLR objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Runtime.Base.Tools;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Serialization;
using LanveRel.IntelliAppServices.Tools;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Tools;

namespace LanveRel.IntelliAppServices.Data.DataMarks
{
    /// <summary>
    /// The constructor is protected internal, so only derived or same-assembly code creates marks,
    /// and all four properties are fixed there.
    /// </summary>
    public class DataMark
    {
        /// <summary>
        /// Flags treated as single-member targets in the tuple branch of GetTargetValues. They are
        /// tested after Function and Member, so they apply only when neither of those flags is set.
        /// </summary>
        private const ParameterValueTypes SingleMemberTargetTypes = (ParameterValueTypes)16388;

        /// <summary>
        /// Compared with == in GetValues, so a type with any extra or missing flag does not count
        /// as a required operand.
        /// </summary>
        private const ParameterValueTypes RequiredFunctionOperandType = (ParameterValueTypes)32769;

        /// <summary>
        /// All three null checks run before hostingItem is dereferenced for Host.
        /// </summary>
        protected internal DataMark(DataPanelItem hostingItem, AssignablesPlaceholder underlyingPlaceholder, string expression)
        {
            PrismNullArgumentException.VerifyNotNull(expression, nameof(expression));
            PrismNullArgumentException.VerifyNotNull(underlyingPlaceholder, nameof(underlyingPlaceholder));
            PrismNullArgumentException.VerifyNotNull(hostingItem, nameof(hostingItem));

            // Host sits two levels above the hosting item, and the data source used by GetValues
            // is read from it.
            Host = hostingItem.Host.Host;
            Expression = expression;
            HostingItem = hostingItem;
            UnderlyingPlaceholder = underlyingPlaceholder;
        }


        public AssignablesPlaceholder UnderlyingPlaceholder { get; private set; }


        public DataPanelItem HostingItem { get; private set; }


        public WidgetData Host { get; private set; }


        public string Expression { get; private set; }


        /// <summary>
        /// The base returns null, so unless this is overridden, GetValues goes straight to the
        /// required-operand check and the defaults.
        /// </summary>
        protected virtual IntelliValue TryResolveSourceValue()
        {
            return null;
        }

        /// <summary>
        /// Flags are tested in the order Function, String, Double, and the first match wins, so a
        /// type with both String and Double gets an empty StaticString. Any other type, DateTime
        /// included, yields null, and ApplyValue then leaves the parameter unchanged. Defaults are
        /// inserted rather than assigned, since replaceExistingValues stays false.
        /// </summary>
        public static IEnumerable<IAssignable> GetDefaultValue(DataSource datasource, ParameterValueTypes valueType, out bool replaceExistingValues)
        {
            replaceExistingValues = false;

            if ((valueType & ParameterValueTypes.Function) != 0)
            {
                return Prism.Runtime.Base.Tools.Collections.CreateList<IAssignable>(CMTools.CreateIntegerFunction(datasource, 0));
            }

            if ((valueType & ParameterValueTypes.String) != 0)
            {
                return Prism.Runtime.Base.Tools.Collections.CreateList<IAssignable>((StaticString)string.Empty);
            }

            if ((valueType & ParameterValueTypes.Double) != 0)
            {
                return Prism.Runtime.Base.Tools.Collections.CreateList<IAssignable>((StaticNumber)0);
            }


            return null;
        }

        /// <summary>
        /// Mirrors GetDefaultValue with CLR values, but Function maps to the number 0.0 instead of
        /// a function object. DateTime is handled here as default(DateTime), whereas the assignable
        /// version returns null for it.
        /// </summary>
        public static object GetDefaultValueNative(DataSource datasource, ParameterValueTypes valueType, out bool replaceExistingValues)
        {
            replaceExistingValues = false;

            if ((valueType & ParameterValueTypes.Function) != 0)
            {
                return 0.0;
            }

            if ((valueType & ParameterValueTypes.String) != 0)
            {
                return string.Empty;
            }

            if ((valueType & ParameterValueTypes.Double) != 0)
            {
                return 0.0;
            }

            if ((valueType & ParameterValueTypes.DateTime) != 0)
            {
                return default(DateTime);
            }

            return null;
        }

        /// <summary>
        /// A null or empty conversion becomes a one-element list holding the native default, and
        /// that element is itself null for types with no matching flag. The fallback call also
        /// resets replaceExistingValues to false, overriding the true that a tuple source set.
        /// </summary>
        public static IEnumerable<object> GetTargetValuesNative(DataSource datasource, Parameter targetParameter, IntelliValue sourceValue, ParameterValueTypes targetType, out bool replaceExistingValues)
        {
            IEnumerable<object> nativeValues = Enumerable.Empty<object>();

            IEnumerable<IAssignable> values = GetTargetValues(datasource, targetParameter, sourceValue, targetType, out replaceExistingValues);

            if (values == null || values.Count() == 0)
            {
                nativeValues = Prism.Runtime.Base.Tools.Collections.CreateList<object>(GetDefaultValueNative(datasource, targetType, out replaceExistingValues));
            }
            else
            {
                // A lazy projection that runs again on each enumeration. Wrapped CLR values are
                // unwrapped, and other assignables such as slicers pass through as they are.
                nativeValues = values
                    .Select(a => a is IClrValueWrap ? ((IClrValueWrap)a).GetNativeValue() : a);
            }

            return nativeValues;
        }

        /// <summary>
        /// Uses the parameter's declared value type, so targetParameter must not be null here.
        /// </summary>
        public static IEnumerable<IAssignable> GetDefaultValue(DataSource datasource, Parameter targetParameter, out bool replaceExistingValues)
        {
            return GetDefaultValue(datasource, targetParameter.ValueType, out replaceExistingValues);
        }

        /// <summary>
        /// Branches first on the kind of source value and then on the target flags. A null result
        /// means no conversion applied and lets callers fall back to a default. Only a tuple source
        /// sets replaceExistingValues, and it does so before knowing whether any values come out.
        /// </summary>
        public static IEnumerable<IAssignable> GetTargetValues(DataSource datasource, Parameter targetParameter, IntelliValue sourceValue, ParameterValueTypes targetType, out bool replaceExistingValues)
        {
            replaceExistingValues = false;
            IEnumerable<IAssignable> values = null;

            if (sourceValue.ValueType == IntelliValueType.String)
            {
                if ((targetType & ParameterValueTypes.String) != 0)
                {
                    values = Prism.Runtime.Base.Tools.Collections.CreateList<IAssignable>((StaticString)sourceValue.ValueAsString);
                }
                else if ((targetType & ParameterValueTypes.Double) != 0)
                {
                    // An unparsable string leaves values null, and parsing follows the current
                    // culture.
                    if (double.TryParse(sourceValue.ValueAsString, out double v))
                    {
                        values = Prism.Runtime.Base.Tools.Collections.CreateList<IAssignable>((StaticNumber)v);
                    }
                }
            }
            else if (sourceValue.ValueType == IntelliValueType.Double)
            {
                if ((targetType & ParameterValueTypes.Double) != 0)
                {
                    values = Prism.Runtime.Base.Tools.Collections.CreateList<IAssignable>((StaticNumber)sourceValue.ValueAsDouble);
                }

                // This check is not chained to the Double one above, so with both flags set the
                // number 2.5 becomes the StaticString "2.5". Function and Measure override a
                // Double result the same way, so the Double result survives only when none of the
                // other three flags is set.
                if ((targetType & ParameterValueTypes.String) != 0)
                {
                    values = Prism.Runtime.Base.Tools.Collections.CreateList<IAssignable>((StaticString)sourceValue.ValueAsDouble.ToString());
                }
                else if ((targetType & ParameterValueTypes.Function) != 0)
                {
                    values = Prism.Runtime.Base.Tools.Collections.CreateList<IAssignable>(CMTools.CreateDoubleFunction(datasource, sourceValue.ValueAsDouble));
                }
                else if ((targetType & ParameterValueTypes.Measure) != 0)
                {
                    // The double function is cast to a member expression so that MeasuredValue can
                    // wrap it.
                    values = Prism.Runtime.Base.Tools.Collections.CreateList<IAssignable>(MeasuredValue.CreateFromMember((IMemberExpression)CMTools.CreateDoubleFunction(datasource, sourceValue.ValueAsDouble)));
                }

            }
            else if (sourceValue.ValueType == IntelliValueType.Tuple)
            {
                // Set even when no branch below yields values. GetValues then falls back to a
                // default, which resets the flag to false.
                replaceExistingValues = true;

                SetCollection tuple = sourceValue.ValueAsTuple;

                if ((targetType & ParameterValueTypes.Function) != 0)
                {
                    // Takes the first grouped, valid set on the measure dimension, and only the
                    // first member of its slicer.
                    Set unionSet = tuple.FirstOrDefault<Set>(s => s.IsGroup && s.Slicer.IsValid && s.Dimensionality.DimensionType == DimensionTypes.Measure);
                    if (unionSet != null)
                    {
                        values = ((MemberSlicer)unionSet.Slicer).Members.OfType<IAssignable>().Take(1);
                    }
                }
                else if ((targetType & ParameterValueTypes.Member) != 0)
                {
                    if (targetParameter != null)
                    {
                        // The parameter's current slicers join the tuple before the union, so old
                        // and new selections merge. This adds to the collection taken from the
                        // source value.
                        tuple.Add(targetParameter.Value.OfType<ISlicer>().Select(slicer => new Set(slicer)));
                    }

                    tuple = tuple.Join(JoinBehavior.Union);

                    // Measure sets are dropped, so only slicers on other dimensions are kept.
                    values = tuple.OfType<Set>().Where(set => set.Dimensionality.DimensionType != DimensionTypes.Measure).Select(set => set.Slicer);

                    // Under a MeasuredValue owner, each descendants slicer is replaced by an All
                    // function over its dimensionality. The list is materialised, so the
                    // conversion runs once.
                    if(targetParameter != null && targetParameter.Owner is MeasuredValue)
                    {
                        List<IAssignable> converted = new List<IAssignable>();
                        foreach(var node in values.Cast<ISlicer>())
                        {
                            if(node is DescendantsSlicer)
                            {
                                converted.Add(SlicerTools.WrapWithAllFunction(node.Dimensionality));
                            }
                            else
                            {
                                converted.Add(node);
                            }
                        }
                        values = converted.ToArray();
                    }

                    if (targetParameter != null)
                    {
                        // Existing placeholders are carried over because Assign replaces the whole
                        // value. Union also removes duplicates.
                        values = values.Union(targetParameter.Value.OfType<AssignablesPlaceholder>().Cast<IAssignable>());
                    }
                }
                else if ((targetType & SingleMemberTargetTypes) != 0)
                {
                    if (!tuple.IsEmpty)
                    {
                        // Uses the first member of the first set, or else the start member of a
                        // range slicer. Any other first set leaves values null.
                        if (tuple[0].HasMembers && tuple[0].Members.IsValid)
                        {
                            values = tuple[0].Members.Parameters["Members Of The Same Dimension"].Value.Take(1);
                        }
                        else if (tuple[0].Slicer is RangeSlicer && ((IParameterized)tuple[0].Slicer).Parameters["Start Member"].IsAssigned)
                        {
                            values = ((IParameterized)tuple[0].Slicer).Parameters["Start Member"].Value.Take(1);
                        }
                    }
                }
                else if ((targetType & ParameterValueTypes.Double) != 0)
                {
                    // The first member's caption must parse as a number, so a caption "42" yields
                    // StaticNumber 42. Any other caption leaves values null.
                    if (!tuple.IsEmpty && tuple[0].HasMembers && tuple[0].Members.IsValid)
                    {
                        IMemberExpression c = (IMemberExpression)tuple[0].Members.Parameters["Members Of The Same Dimension"].Value[0];
                        if (double.TryParse(c.Caption, out double v))
                        {
                            values = Prism.Runtime.Base.Tools.Collections.CreateList<IAssignable>((StaticNumber)v);
                        }
                    }
                }
                else if ((targetType & ParameterValueTypes.DateTime) != 0)
                {
                    if (!tuple.IsEmpty)
                    {
                        if (tuple[0].HasMembers && tuple[0].Members.IsValid)
                        {


                            // Members without date information are skipped, so the result can be
                            // empty rather than null.
                            values = tuple[0].Members.Parameters["Members Of The Same Dimension"].Value.OfType<IMember>()
                                .Where(m => m.HasDateTimeInfo)
                                .Select(dtm => (StaticDateTime)dtm.DateTimeInfo.AsDateTime);
                        }
                        else if (tuple[0].Slicer is RangeSlicer)
                        {
                            IMember startMember = null, endMember = null;
                            var all = new List<StaticDateTime>();
                            if ((startMember = ((IParameterized)tuple[0].Slicer).Parameters["Start Member"].Value.AsIAssignable as IMember) != null)
                            {
                                if ((endMember = ((IParameterized)tuple[0].Slicer).Parameters["End Member"].Value.AsIAssignable as IMember) != null)
                                {
                                    DateTime start = startMember.DateTimeInfo.AsDateTime;
                                    DateTime end = endMember.DateTimeInfo.AsDateTime;

                                    Func<DateTime, DateTime> apply = null;

                                    // The step comes from the start member's level. Any other
                                    // level type leaves apply null, and the list stays empty.
                                    switch (startMember.ParentLevel.LevelType)
                                    {
                                        case LevelTypes.Time_Days:
                                            apply = d => d.AddDays(1);
                                            break;
                                        case LevelTypes.Time_Years:
                                            apply = d => d.AddYears(1);
                                            break;
                                        case LevelTypes.Time_Months:
                                            apply = d => d.AddMonths(1);
                                            break;
                                        case LevelTypes.Time_Quarters:
                                            apply = d => d.AddQuarters(1);
                                            break;
                                    }

                                    if (apply != null)
                                    {
                                        // Both ends are included, so on a month level a start and
                                        // end two months apart give three dates. A start later
                                        // than the end gives an empty list.
                                        while (start <= end)
                                        {
                                            all.Add((StaticDateTime)start);
                                            start = apply(start);
                                        }
                                    }
                                    // An empty list is not null, so GetValues applies it instead
                                    // of a default. GetTargetValuesNative, by contrast, treats it
                                    // as missing.
                                    values = all.AsEnumerable();
                                }
                            }
                        }
                    }
                }
                else if ((targetType & ParameterValueTypes.String) != 0)
                {
                    if (!tuple.IsEmpty && tuple[0].HasMembers && tuple[0].Members.IsValid)
                    {
                        // The caption is used as text, without any parsing.
                        IMemberExpression c = (IMemberExpression)tuple[0].Members.Parameters["Members Of The Same Dimension"].Value[0];
                        values = Prism.Runtime.Base.Tools.Collections.CreateList<IAssignable>((StaticString)c.Caption);
                    }
                }
            }

            return values;
        }

        protected virtual IEnumerable<IAssignable> GetTargetValues(Parameter targetParameter, IntelliValue sourceValue, out bool replaceExistingValues)
        {
            return GetTargetValues(Host.Datasource.DataSource, targetParameter, sourceValue, targetParameter.ValueType, out replaceExistingValues);
        }

        /// <summary>
        /// A source value is tried first, and only a null result reaches the required-operand check
        /// and the defaults.
        /// </summary>
        protected virtual IEnumerable<IAssignable> GetValues(Parameter targetParameter, out bool replaceExistingValues)
        {
            replaceExistingValues = false;

            IntelliValue sourceValue = TryResolveSourceValue();
            IEnumerable<IAssignable> values = null;
            if (sourceValue != null)
            {
                values = GetTargetValues(targetParameter, sourceValue, out replaceExistingValues);
            }

            if (values == null)
            {
                // An unassigned function operand named "Of" with exactly the required type gets no
                // default, and the error names this mark's expression. An operand that is already
                // assigned falls through to the default instead.
                if (targetParameter.Owner is IFunction && targetParameter.Name == "Of" && targetParameter.ValueType == RequiredFunctionOperandType && !targetParameter.IsAssigned)
                {
                    throw new Exception($"'[@{Expression}]' is required but not found");
                }

                values = GetDefaultValue(Host.Datasource.DataSource, targetParameter, out replaceExistingValues);
            }

            return values;
        }


        /// <summary>
        /// With replaceExistingValues set, as for tuple sources, the parameter's value is replaced
        /// as a whole. Otherwise the values are inserted at index and existing entries stay. A null
        /// result leaves the parameter untouched.
        /// </summary>
        public void ApplyValue(Parameter targetParameter, int index)
        {
            IEnumerable<IAssignable> updatedValues = GetValues(targetParameter, out bool replaceExistingValues);

            if (updatedValues != null)
            {
                if (replaceExistingValues)
                {
                    targetParameter.Assign(updatedValues);
                }
                else
                {
                    targetParameter.Value.Insert(index, updatedValues);
                }
            }
        }

        /// <summary>
        /// Returns the raw expression, the same text that the required-operand error quotes.
        /// </summary>
        public override string ToString()
        {
            return Expression;
        }
    }
}
