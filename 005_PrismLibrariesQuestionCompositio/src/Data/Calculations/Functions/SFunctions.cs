/*
 * SAvg, SCount, SMax, SMin and STotal share one shape and differ only in Name and in the
 * aggregation type passed to the slicer. Each takes one "Dimension Expression" parameter, and
 * ParentDimension is derived from it, either directly as a dimension or as the parent dimension of
 * a level. At run time GetActualFunction looks at the query axis opposite the target axis and
 * finds the sections for that parent dimension. It returns a calculated member aggregating the
 * first slicer of the first section, or falls back to the dimension's default member when there is
 * no such section. ParentLevel is always level index 1 of that dimension.
 */
using System;
using System.Linq;

using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Management;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	#region Type C
	/// <summary>
	/// Averaging variant: its calculated member comes from AggregationTypes.Avg.
	/// </summary>
	[MemberFunctionTypeB]
	internal class SAvgFunction : MemberFunctionBase, IRuntimeEvaluationFunction
	{
		public SAvgFunction()
			: base()
		{
			// Accepts a member or a member expression; ParentDimension reads it back by this same
			// name.
			Parameters.Add(new Parameter(this, "Dimension Expression", ParameterValueTypes.Member | ParameterValueTypes.MemberExpression, false));		
		}

        /// <summary>
        /// Chains to the parameterless constructor so the parameter exists, then stores the id in
        /// the inherited uniqueID field.
        /// </summary>
        internal SAvgFunction(string uniqueId)
            : this()
        {
            uniqueID = uniqueId;
        }

		#region IRuntimeEvaluationFunction Members
		public IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember)
		{
			// Picks the opposite axis: a Rows target reads the query's Columns, and any other axis
			// value reads Rows.
			QuerySectionCollection relatedTo = targetAxis == Axis.Rows ? targetQuery.Columns : targetQuery.Rows;
			// Narrows the opposite axis to the sections for ParentDimension, which is null while
			// the parameter is unassigned.
			QuerySectionCollection oppositeSide = relatedTo.GetCollectionForDimension(ParentDimension);
            // Only the first section and its first slicer are used, so further sections or slicers
            // on that axis do not change the result; with no matching section, the dimension's
            // default member is returned instead.
            if (oppositeSide.Count > 0)
            {
                Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer slicer = oppositeSide[0].Slicers[0];
                MeasuredValue measuredValue = new MeasuredValue();
                if (dimension.DimensionType == DimensionTypes.Measure)
                    measuredValue.Parameters["Measured Value Measure"].Assign(explicitMember);
                else
                    measuredValue.Parameters["Measured Value Members"].Assign(explicitMember);

                // The empty string is passed as Aggregate's second argument, and the returned
                // CalculatedMember is what this function resolves to.
                CalculatedMember aggregated = slicer.Aggregate(AggregationTypes.Avg, string.Empty);
                return aggregated;
            }
            else
                return ParentDimension.DefaultMember;
		}
		#endregion

		#region MemberFunctionBase Overrides
		public override string Name { get { return "SAvg"; } }

		/// <summary>
		/// Returns null when the parameter is unassigned; otherwise it returns the value if it is
		/// an IDimension, or else casts it to ILevel and takes that level's parent dimension. A
		/// value that is neither makes the cast throw InvalidCastException.
		/// </summary>
		public override IDimension ParentDimension
		{
			get
			{
				if (Parameters["Dimension Expression"].IsAssigned == false)
					return null;
				else
					return Parameters["Dimension Expression"].Value.AsIAssignable as IDimension ?? ((ILevel)Parameters["Dimension Expression"].Value.AsIAssignable).ParentDimension;
			}
		}

		/// <summary>
		/// Fixed at Levels[1] of ParentDimension; with the parameter unassigned, ParentDimension is
		/// null and this getter throws NullReferenceException.
		/// </summary>
		public override ILevel ParentLevel { get { return ParentDimension.Levels[1]; } }
		#endregion
	}

	/// <summary>
	/// Counting variant, identical to SAvgFunction apart from Name and AggregationTypes.Count.
	/// </summary>
	[MemberFunctionTypeB]
	internal class SCountFunction : MemberFunctionBase, IRuntimeEvaluationFunction
	{
		public SCountFunction()
			: base()
		{
			Parameters.Add(new Parameter(this, "Dimension Expression", ParameterValueTypes.Member | ParameterValueTypes.MemberExpression, false));		
		}

        internal SCountFunction(string uniqueId)
            : this()
        {
            uniqueID = uniqueId;
        }

		#region IRuntimeEvaluationFunction Members
		public IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember)
		{
			// Example: with targetAxis set to Columns, the conditional takes its else branch and
			// reads targetQuery.Rows.
			QuerySectionCollection relatedTo = targetAxis == Axis.Rows ? targetQuery.Columns : targetQuery.Rows;
			QuerySectionCollection oppositeSide = relatedTo.GetCollectionForDimension(ParentDimension);
            if (oppositeSide.Count > 0)
            {
                Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer slicer = oppositeSide[0].Slicers[0];
                MeasuredValue measuredValue = new MeasuredValue();
                if (dimension.DimensionType == DimensionTypes.Measure)
                    measuredValue.Parameters["Measured Value Measure"].Assign(explicitMember);
                else
                    measuredValue.Parameters["Measured Value Members"].Assign(explicitMember);
                // Counts over the first slicer of the first matching section on the opposite axis.
                CalculatedMember aggregated = slicer.Aggregate(AggregationTypes.Count, string.Empty);
                return aggregated;
            }
            else
                return ParentDimension.DefaultMember;                
		}
		#endregion

		#region MemberFunctionBase Overrides
		public override string Name { get { return "SCount"; } }

		/// <summary>
		/// Same resolution as in SAvgFunction: a dimension is taken as is, and otherwise the value
		/// is cast to a level and its parent dimension is used.
		/// </summary>
		public override IDimension ParentDimension
		{
			get
			{
				if (Parameters["Dimension Expression"].IsAssigned == false)
					return null;
				else
					return Parameters["Dimension Expression"].Value.AsIAssignable as IDimension ?? ((ILevel)Parameters["Dimension Expression"].Value.AsIAssignable).ParentDimension;
			}
		}

		public override ILevel ParentLevel { get { return ParentDimension.Levels[1]; } }
		#endregion
	}

	/// <summary>
	/// Maximum variant, identical to SAvgFunction apart from Name and AggregationTypes.Max.
	/// </summary>
	[MemberFunctionTypeB]
	internal class SMaxFunction : MemberFunctionBase, IRuntimeEvaluationFunction
	{
		public SMaxFunction()
			: base()
		{
			Parameters.Add(new Parameter(this, "Dimension Expression", ParameterValueTypes.Member | ParameterValueTypes.MemberExpression, false));		
		}

        internal SMaxFunction(string uniqueId)
            : this()
        {
            uniqueID = uniqueId;
        }

		#region IRuntimeEvaluationFunction Members
		public IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember)
		{
			QuerySectionCollection relatedTo = targetAxis == Axis.Rows ? targetQuery.Columns : targetQuery.Rows;
			QuerySectionCollection oppositeSide = relatedTo.GetCollectionForDimension(ParentDimension);
            if (oppositeSide.Count > 0)
            {
                Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer slicer = oppositeSide[0].Slicers[0];
                MeasuredValue measuredValue = new MeasuredValue();
                if (dimension.DimensionType == DimensionTypes.Measure)
                    measuredValue.Parameters["Measured Value Measure"].Assign(explicitMember);
                else
                    measuredValue.Parameters["Measured Value Members"].Assign(explicitMember);
                // Aggregates with Max over the same first slicer the other variants use.
                CalculatedMember aggregated = slicer.Aggregate(AggregationTypes.Max, string.Empty);
                return aggregated;
            }
            else
                return ParentDimension.DefaultMember;                
		}
		#endregion

		#region MemberFunctionBase Overrides
		public override string Name { get { return "SMax"; } }

		public override IDimension ParentDimension
		{
			get
			{
				if (Parameters["Dimension Expression"].IsAssigned == false)
					return null;
				else
					return Parameters["Dimension Expression"].Value.AsIAssignable as IDimension ?? ((ILevel)Parameters["Dimension Expression"].Value.AsIAssignable).ParentDimension;
			}
		}

		public override ILevel ParentLevel { get { return ParentDimension.Levels[1]; } }
		#endregion
	}

	/// <summary>
	/// Minimum variant, identical to SAvgFunction apart from Name and AggregationTypes.Min.
	/// </summary>
	[MemberFunctionTypeB]
	internal class SMinFunction : MemberFunctionBase, IRuntimeEvaluationFunction
	{
		public SMinFunction()
			: base()
		{
			Parameters.Add(new Parameter(this, "Dimension Expression", ParameterValueTypes.Member | ParameterValueTypes.MemberExpression, false));		
		}

        internal SMinFunction(string uniqueId)
            : this()
        {
            uniqueID = uniqueId;
        }

		#region IRuntimeEvaluationFunction Members
		public IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember)
		{
			QuerySectionCollection relatedTo = targetAxis == Axis.Rows ? targetQuery.Columns : targetQuery.Rows;
			QuerySectionCollection oppositeSide = relatedTo.GetCollectionForDimension(ParentDimension);
            if (oppositeSide.Count > 0)
            {
                Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer slicer = oppositeSide[0].Slicers[0];
                MeasuredValue measuredValue = new MeasuredValue();
                if (dimension.DimensionType == DimensionTypes.Measure)
                    measuredValue.Parameters["Measured Value Measure"].Assign(explicitMember);
                else
                    measuredValue.Parameters["Measured Value Members"].Assign(explicitMember);
                // Aggregates with Min; the empty string argument matches the other variants.
                CalculatedMember aggregated = slicer.Aggregate(AggregationTypes.Min, string.Empty);
                return aggregated;
            }
            else
                return ParentDimension.DefaultMember;                
		}
		#endregion

		#region MemberFunctionBase Overrides
		public override string Name { get { return "SMin"; } }

		public override IDimension ParentDimension
		{
			get
			{
				if (Parameters["Dimension Expression"].IsAssigned == false)
					return null;
				else
					return Parameters["Dimension Expression"].Value.AsIAssignable as IDimension ?? ((ILevel)Parameters["Dimension Expression"].Value.AsIAssignable).ParentDimension;
			}
		}

		public override ILevel ParentLevel { get { return ParentDimension.Levels[1]; } }
		#endregion
	}

	/// <summary>
	/// Summing variant: it is named STotal, but the aggregation passed is AggregationTypes.Sum.
	/// </summary>
	[MemberFunctionTypeB]
	internal class STotalFunction : MemberFunctionBase, IRuntimeEvaluationFunction
	{
		public STotalFunction()
			: base()
		{
			Parameters.Add(new Parameter(this, "Dimension Expression", ParameterValueTypes.Member | ParameterValueTypes.MemberExpression, false));		
		}

        internal STotalFunction(string uniqueId)
            : this()
        {
            uniqueID = uniqueId;
        }

		#region IRuntimeEvaluationFunction Members
		public IAssignable GetActualFunction(Query targetQuery, Axis targetAxis, IDimension dimension, IAssignable explicitMember)
		{
			QuerySectionCollection relatedTo = targetAxis == Axis.Rows ? targetQuery.Columns : targetQuery.Rows;
			QuerySectionCollection oppositeSide = relatedTo.GetCollectionForDimension(ParentDimension);
            if (oppositeSide.Count > 0)
            {
                Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer slicer = oppositeSide[0].Slicers[0];
                MeasuredValue measuredValue = new MeasuredValue();
                if (dimension.DimensionType == DimensionTypes.Measure)
                    measuredValue.Parameters["Measured Value Measure"].Assign(explicitMember);
                else
                    measuredValue.Parameters["Measured Value Members"].Assign(explicitMember);

                // Sum over the first slicer of the first matching section on the opposite axis.
                CalculatedMember aggregated = slicer.Aggregate(AggregationTypes.Sum, string.Empty);
                return aggregated;
            }
            else
                return ParentDimension.DefaultMember;                
		}
		#endregion

		#region MemberFunctionBase Overrides
		public override string Name { get { return "STotal"; } }

		public override IDimension ParentDimension
		{
			get
			{
				if (Parameters["Dimension Expression"].IsAssigned == false)
					return null;
				else
					return Parameters["Dimension Expression"].Value.AsIAssignable as IDimension ?? ((ILevel)Parameters["Dimension Expression"].Value.AsIAssignable).ParentDimension;
			}
		}

		/// <summary>
		/// Like the other variants, this depends on ParentDimension being non-null and having at
		/// least two levels.
		/// </summary>
		public override ILevel ParentLevel { get { return ParentDimension.Levels[1]; } }
		#endregion
	}
	#endregion
}
