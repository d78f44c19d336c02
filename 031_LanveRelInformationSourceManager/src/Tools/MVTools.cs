using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Base.Online;
using System;
using System.Collections.Generic;

namespace LanveRel.InformationSourceManager.Tools
{
    /// <summary>
    /// Gathers all the custom functionality of measured values.
    /// </summary>
    public static class MVTools
    {
        /// <summary>
        /// Creates a new measured value from a measure.
        /// </summary>
        /// <param name="measure">The measure.</param>
        /// <returns>A new measured value.</returns>
        public static MeasuredValue Create(IMeasure measure)
        {
            // A measured value without a scope; no members parameter is filled.
            return Create(measure, null);
        }

        /// <summary>
        /// Creates a new measured value from a measure and a scope.
        /// </summary>
        /// <param name="measure">The measure.</param>
        /// <param name="scope">The scope as a list of sets.</param>
        /// <returns>A new measured value.</returns>
        public static MeasuredValue Create(IMeasure measure, List<Set> scope)
        {
            // A null measure is reported and gives an empty MeasuredValue instead of throwing.
            if (!ErrorReporting.Assert(measure != null, "MVTools", "Create", "null measure"))
            {
                return new MeasuredValue();
            }

            MeasuredValue result = new MeasuredValue();
            result.Parameters["Measured Value Measure"].Assign(measure);
            // A null scope and an empty scope both leave the members parameter untouched.
            if (scope != null)
            {
                ParameterValue set = result.Parameters["Measured Value Members"].Value;

                for (int i = 0; i < scope.Count; i++)
                {
                    // Each set is wrapped and appended in list order, with no duplicate check.
                    set.AppendWrapper(scope[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a new measured value from a CalculatedMeasure.
        /// </summary>
        /// <param name="measure">The CalculatedMeasure.</param>
        /// <returns>A new measured value.</returns>
        public static MeasuredValue Create(CalculatedMember measure)
        {
            return Create(measure, null);
        }

        /// <summary>
        /// Creates a new measuared value from a IMember
        /// </summary>
        /// <param name="member">The imember.</param>
        /// <returns>A new measured value.</returns>
        public static MeasuredValue Create(IMember member)
        {
            // CalculatedMember is tested first, so a member that is both a CalculatedMember and an
            // IMeasure goes to the calculated overload. Any other member type, including null,
            // throws NotSupportedException.
            return member is CalculatedMember ? 
                Create(member as CalculatedMember) : 
                member is IMeasure ? 
                    Create(member as IMeasure) : 
                    throw new NotSupportedException();
        }

        /// <summary>
        /// Creates a new measured value from a CalculatedMeasure and a scope.
        /// </summary>
        /// <param name="measure">The CalculatedMeasure.</param>
        /// <param name="scope">The scope as a list of sets.</param>
        /// <returns>A new measured value.</returns>
        public static MeasuredValue Create(CalculatedMember measure, List<Set> scope)
        {
            if (!ErrorReporting.Assert(measure != null, "MVTools", "Create", "null CalculatedMember"))
            {
                return new MeasuredValue();
            }

            // Only calculated members whose parent is a Measure-type dimension can be measured.
            // Others are reported and give an empty MeasuredValue.
            if (!ErrorReporting.Assert(measure.ParentDimension != null && measure.ParentDimension.DimensionType == DimensionTypes.Measure, "MVTools", "Create", "non-measure dimension CalculatedMember"))
            {
                return new MeasuredValue();
            }

            MeasuredValue result = new MeasuredValue();
            result.Parameters["Measured Value Measure"].Assign(measure);
            if (scope != null)
            {
                ParameterValue set = result.Parameters["Measured Value Members"].Value;

                for (int i = 0; i < scope.Count; i++)
                {
                    set.AppendWrapper(scope[i]);
                }
            }

            return result;
        }
    }
}
