/*
 * Rewrites an aggregating calculated member so that its function runs within a context. The
 * member's measure moves from the function's "Of" parameter into its "Function Context" parameter,
 * and "Of" then takes the query's one visible dimension. GetFunction walks from the member to the
 * function at the root of its formula. CanExecute checks every precondition that Execute relies
 * on, and Execute casts and reassigns without checking again, so callers are expected to call
 * CanExecute first with the same arguments.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;

using LanveRel.IntelliAppServices.Data.Results;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;

using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;

using LanveRel.InformationSourceManager.DataFormatting;

namespace LanveRel.IntelliAppServices.Data.QueryOperations
{
	public class ApplyAggregationContextOp : QueryOperation
	{
		/// <summary>
		/// Returns null for a null member, or for a Calculated member whose formula root is not a
		/// MeasuredValue. A Calculated member that wraps another measure is followed recursively,
		/// so a chain of calculated measures yields the function of the last one. Any other
		/// aggregation type has its formula root taken directly as the function.
		/// </summary>
		private IFunction GetFunction(CalculatedMember inputMember)
		{
			if (inputMember == null)
			{
				return null;
			}
			IFunction function = null;
			if (inputMember.AggregationTypeEx == AggregationTypes.Calculated)
			{
				if (inputMember.Formula.NumericExpressionRootObject is MeasuredValue)
				{
					function=(GetFunction((((MeasuredValue)inputMember.Formula.NumericExpressionRootObject).Measure as CalculatedMember)));
				}
			}
			else
			{
				function=((IFunction)inputMember.Formula.NumericExpressionRootObject);
			}
			return function;
		}

		/// <summary>
		/// Both outputs stay null when the member is null, has no function, or the function lacks
		/// the named parameter.
		/// </summary>
		private void TryGetFunctionContext(CalculatedMember inputMember, out Parameter ofParameter, out Parameter contextParameter)
		{
			ofParameter=(null);
			contextParameter=(null);
			if (inputMember == null)
			{
				return;
			}
			IParameterized parameterized = this.GetFunction(inputMember);
			if (parameterized == null)
			{
				return;
			}
			ofParameter=(parameterized.Parameters.FirstOrDefault<Parameter>((Parameter p) => p.Name == "Of"));
			contextParameter=(parameterized.Parameters.FirstOrDefault<Parameter>((Parameter p) => p.Name == "Function Context"));
		}

		public override bool CanExecute(WidgetData data, IIntelliQuery query, object args)
		{
			Tuple<DataPanelItem, IAssignable> tuple = args as Tuple<DataPanelItem, IAssignable>;
			if (tuple == null)
			{
				return false;
			}
			if (query.Metadata.VisibleDimensions.Count != 1)
			{
				return false;
			}
			IFunction function = this.GetFunction(tuple.Item2 as CalculatedMember);
			if (function == null)
			{
				return false;
			}
			Parameter ofParameter = function.Parameters.FirstOrDefault<Parameter>((Parameter p) => p.Name == "Of");
			Parameter contextParameter = function.Parameters.FirstOrDefault<Parameter>((Parameter p) => p.Name == "Function Context");
			// The operation applies only once: a function whose context is already assigned, or
			// whose "Of" is still empty, is rejected.
			if (function == null || ofParameter == null || contextParameter == null || contextParameter.IsAssigned || !ofParameter.IsAssigned)
			{
				return false;
			}
			if ((ofParameter.Value.AsIAssignable as CalculatedMember) == null)
			{
				return false;
			}
			return ((CalculatedMember)ofParameter.Value.AsIAssignable).IsMeasure;
		}

		public override object Execute(WidgetData data, IIntelliQuery query, object args)
		{
			Tuple<DataPanelItem, IAssignable> tuple = (Tuple<DataPanelItem, IAssignable>)args;
			CalculatedMember calculatedMember = (CalculatedMember)tuple.Item2;
			IFunction function = this.GetFunction(calculatedMember);
			// The context must take "Of"'s current value before "Of" is overwritten on the next
			// statement; in the reverse order the measure would be lost.
			function.Parameters["Function Context"].Assign((IEnumerable<IAssignable>)function.Parameters["Of"].Value);
			function.Parameters["Of"].Assign(new IAssignable[]
			{
				query.Metadata.VisibleDimensions[0]
			});
			return calculatedMember;
		}
	}
}
