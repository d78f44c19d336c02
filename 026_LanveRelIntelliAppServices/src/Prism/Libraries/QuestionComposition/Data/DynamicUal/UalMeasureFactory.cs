/*
 * Builds members from measure objects. An "agg" value aggregates the context's current dimension
 * over an optional "scope". A "formula" value creates a calculated member from its text and its
 * converted "context" entries. A "filter" object is then converted into a slicer and attached to
 * the result. That conversion runs while the new member is on the context's measure stack and a
 * dimension type is on its expected-type stack. Both are popped afterwards in reverse order.
 * ValidateMeasure reads a named property or falls back to the context's current measure.
 */
#region "Imports"
using System;
using System.Dynamic;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Runtime.Base;
#endregion

namespace Prism.Libraries.QuestionComposition.Data.DynamicUal
{
    public static class UalMeasureFactory
    {
        /// <summary>
        /// Set to true on a measure's filter object before it is converted, so the flag travels
        /// with that object into UalFactory.
        /// </summary>
        public const string AttchedProperty_MeasureFilter = "measureFilter";

        /// <summary>
        /// A missing property, or one that is not an object, falls back to context.GetMeasure().
        /// With propertyName "measure", { measure: {...} } converts the nested object.
        /// </summary>
        internal static IMember ValidateMeasure(obj input, string propertyName, UalContext context)
        {
            var jaqlmeasure = input[propertyName] as obj;
            if (jaqlmeasure != null)
                return GetMeasure(jaqlmeasure, context);
            else
                return context.GetMeasure();
        }

        /// <summary>
        /// Returns null, not an empty list, when "scope" is absent. Each DescendantsSlicer is
        /// replaced by an AllFunction over the same dimensionality, and other items pass through in
        /// their original order.
        /// </summary>
        static IEnumerable<IAssignable> GetMeasureScope(obj measure, UalContext context)
        {
            var jaqlscope = measure["scope"];
            if (jaqlscope == null)
                return null;
            var rawscope = UalFactory.GetAssignables(jaqlscope, context);
            var scope = new List<IAssignable>();
            foreach (var item in rawscope)
            {
                IAssignable newitem;
                if ((newitem = item) is DescendantsSlicer)
                {
                    var func = new AllFunction();
                    func.Parameters["Dimension Expression"].Assign(((ISlicer)item).Dimensionality);
                    newitem = func;
                }
                scope.Add(newitem);
            }
            return scope;
        }

        /// <summary>
        /// Returns null without a "filter" key; otherwise it returns the converted assignables.
        /// </summary>
        static object GetMeasureFilter(obj measure, UalContext context)
        {
            var jaqlfilter = measure["filter"];
            if (jaqlfilter == null)
                return null;
            return UalFactory.GetAssignables(jaqlfilter, context);
        }

        /// <summary>
        /// "agg" takes precedence over "formula", and a measure with neither throws
        /// NotImplementedException. The scope is computed in every case but only the aggregation
        /// uses it.
        /// </summary>
        public static IMember GetMeasure(obj measure, UalContext context)
        {
                IMember result = null;
                var measurescope = GetMeasureScope(measure, context);
                aggtypes aggtype;
                string aggname;
                if (!string.IsNullOrEmpty((aggname = measure.Get<string>("agg"))))
                {
                    // Names parse case-insensitively; a name that matches no aggtypes value throws
                    // ArgumentException with that name.
                    if (!Enum.TryParse<aggtypes>(aggname, true, out aggtype))
                        throw new ArgumentException(string.Format("the aggregation type, {0}, is not ual compliant.", aggname));
                    // measurescope is null here when the object has no "scope" key.
                    result = LanveRel.InformationSourceManager.Tools.CMTools.AggregateDimension(context.GetDimension(), aggtype.ToUal(), measurescope);
                }
                else if (measure.HasProperty("formula"))
                {
                    var formula = measure.GetString("formula");
                    obj jaqlboundobjects;
                    var ualboundobjects = new Dictionary<string, IAssignable>();
                    // Without "context" the formula gets an empty bound-object dictionary.
                    // Otherwise each entry converts one value, kept under its own key.
                    if ((jaqlboundobjects = measure.Get<obj>("context")) != null)
                        foreach (var item in jaqlboundobjects)
                        {
                            ualboundobjects[item.Key] = UalFactory.GetAssignable(item.Value, context);
                        }
                    result = LanveRel.InformationSourceManager.Tools.CMTools.Create(context.DSD.DataSource, formula, ualboundobjects);

                }
                else
                    throw new NotImplementedException();
                {
                    // The filter object is mutated with the marker before conversion. The
                    // converted result is cast to ISlicer, so a conversion that yields anything
                    // else throws InvalidCastException.
                    var filter = measure["filter"] as obj;
                    if (filter != null)
                    {
                        context.PushExpectedUalType(types.dimension);
                        context.PushMeasure(result);
                        filter[AttchedProperty_MeasureFilter] = 
                            true;
                        result.AttachedProperties.SetValue<ISlicer>("filter", 
                            (ISlicer)UalFactory.GetAssignable(filter, context));
                        context.PopMeasure();
                        context.PopExpectedUalType();

                    }
                    return result;
                }
        }
    }
}
