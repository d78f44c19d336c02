/*
 * Converts measures and calculated members into keyed objects with entries such as "type",
 * "title", "agg", "dim", "formula" and "context". CreateDynamic(IMember) dispatches on the runtime
 * type. The calculated-member path either hands an aggregated dimension to CreateAggregation or
 * writes the formula text, converting each bound object through DynamicUalFactory. Cases it cannot
 * express come back as objects flagged "isPartial". The exceptions are debug builds meeting an
 * unsupported member type and calculated members outside a measure dimension, which throw.
 */
#region "Imports"
using System;
using System.Dynamic;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
#endregion

namespace Prism.Libraries.QuestionComposition.Data.DynamicUal
{
    public static class DynamicMeasureFactory
    {
        /// <summary>
        /// fulldim decides whether the whole dimension object is embedded under "dim" or
        /// DynamicUalFactory.ApplyDimensionality fills that key instead. The caption comes from the
        /// dimension and aggregation type, not from any calculated member.
        /// </summary>
        public static obj CreateAggregation(UalContext context, Dimension d, AggregationTypes agg, bool fulldim)
        {
            // A null dimension throws here, before the caption lookup. context is not read by this
            // method.
            PrismNullArgumentException.VerifyNotNull(d, "dimension");
            var caption = LanveRel.InformationSourceManager.Tools.CMTools.GetAggregationDefaultCaption(d, agg);
            var dynamicm = new obj();
            dynamicm["type"] = types.measure.ToString();
            dynamicm["title"] = caption;
            dynamicm["agg"] = agg.ToDynamic().ToString();
            if (fulldim)
                dynamicm["dim"] = DynamicUalFactory.CreateDynamic(d);
            else
                DynamicUalFactory.ApplyDimensionality(d, dynamicm, "dim");
            return dynamicm;
        }

        /// <summary>
        /// Sets "isPartial" on the object passed in and returns that same object; nothing from the
        /// measured value is written.
        /// </summary>
        public static obj ApplyMeasuredValue(UalContext context, MeasuredValue ualmv, obj jaqlmv)
        {
            jaqlmv["isPartial"] = true;
            return jaqlmv;
        }

        /// <summary>
        /// Measures are converted against context.DSD rather than the whole context. Any other
        /// member type throws in debug builds and otherwise yields a new object holding only
        /// "isPartial".
        /// </summary>
        public static obj CreateDynamic(UalContext context, IMember member)
        {
            if (member is CalculatedMember)
                return CreateDynamic(context, (CalculatedMember)member);
            else if (member is Measure)
                return CreateDynamic(context.DSD, (Measure)member);
            else if (CommonConstants.IsDebug)
                throw new NotImplementedException(string.Format("{0} is unsupported jaql measure", member.GetType().Name));
            else
                return new obj().Set("isPartial", true);
        }

        public static obj CreateDynamic(UalContext context, CalculatedMember member)
        {
            if (!member.IsMeasure)
                throw new NotImplementedException("jaql does not supported calculated members of non-measure dimension");

            var jaqlmeasure = new obj();
            jaqlmeasure["id"] = member.UniqueID;
            jaqlmeasure["type"] = types.measure.ToString();
            jaqlmeasure["title"] = member.Caption;
            // For a non-native aggregation, an aggregated Dimension is returned as a fresh
            // aggregation object, which drops the id and title set above. A summary that is not a
            // slicer yields a partial object. A slicer summary falls through and returns only id,
            // type and title.
            if (member.AggregationTypeEx != AggregationTypes.NativeAggregation)
            {
                var summaryobject = member.AggregatedAssignable;
                if (summaryobject is Dimension)
                    return CreateAggregation(context, (Dimension)summaryobject, member.AggregationTypeEx, false);
                else if (!(summaryobject is ISlicer))
                    return new obj().Set("isPartial", true);
            }
            else if (member.Formula.NumericExpressionRootObject is MeasuredValue)
                ApplyMeasuredValue(context, (MeasuredValue)member.Formula.NumericExpressionRootObject, jaqlmeasure);
            else
            {
                // The formula text is copied as is. "context" is always written, as an empty
                // object when there are no bound objects.
                jaqlmeasure["formula"] = member.Formula.FormulaString;
                var jaqlbo = new obj();
                if (member.Formula.HasBoundObjects)
                {
                    // Each bound object is stored under its own name, unchanged, with its value
                    // converted by DynamicUalFactory.
                    foreach (var bo in (System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, object>>)member.Formula.BoundObjects)
                    {
                        jaqlbo[bo.Key] = DynamicUalFactory.CreateDynamic(context, bo.Value);
                    }
                }
                jaqlmeasure["context"] = jaqlbo;
            }
            return jaqlmeasure;
        }
        
        /// <summary>
        /// Every plain measure comes back partial; dsdoc is not read.
        /// </summary>
        public static obj CreateDynamic(DataSourceDocument dsdoc, Measure member)
        {
            return new obj().Set("isPartial", true);
        }

    }
}
