/*
 * Rewrites numeric calculation trees so that the member slicers of MeasuredValue wrappers are
 * pushed down to the leaf measures they apply to. SimplifyAssignable walks the tree recursively
 * and carries a dictionary of pending slicers keyed by dimension. Overriding slicers replace
 * entries in that dictionary. Leaf measures, constants and aggregations that receive a non-empty
 * scope are rewrapped as MeasuredValue nodes with those slicers appended. IsOverridingSlicer
 * decides which slicers enter the dictionary and which stay where they were, and
 * GetNumericOperator splits the four arithmetic operators into their operands. GetBasicMeasures
 * separately flattens an expression into its non-constant leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	public abstract partial class QueryTranslator
	{
		#region Private Methods

		/// <summary>
		/// Returns true when a slicer fixes its dimension to concrete members. A RangeSlicer
		/// qualifies only when both ends resolve through MemberExpressionTranslator.GetAsMember,
		/// and a MemberSlicer when its first value is an AllFunction or resolves the same way. Any
		/// other slicer type counts as overriding. SimplifyAssignable moves overriding slicers into
		/// the pending scope and keeps the rest in place.
		/// </summary>
		private static bool IsOverridingSlicer(ISlicer slicer, ITranslationData tData)
		{
			if (slicer is RangeSlicer)
			{
				var range = slicer as RangeSlicer;
				var val1 = range.Parameters[0].Value.AsIAssignable;
				var val2 = range.Parameters[1].Value.AsIAssignable;

				var dim1 = MemberExpressionTranslator.GetAsMember(val1 as IMemberExpression, tData);
				var dim2 = MemberExpressionTranslator.GetAsMember(val2 as IMemberExpression, tData);

				// A range whose ends are not both resolvable members is not overriding, so it
				// stays on its own wrapper.
				return dim1 != null && dim2 != null;
			}
			else if (slicer is MemberSlicer)
			{
				var member = slicer as MemberSlicer;
				var val = member.Parameters[0].Value.AsIAssignable;

				if (val is AllFunction)
					return true;

				var dim = MemberExpressionTranslator.GetAsMember(val as IMemberExpression, tData);

				return dim != null;
			}

			return true;
		}

		#region GetBasicMeasures

		/// <summary>
		/// Collects the leaf measures an expression depends on. It recurses through MeasuredValues
		/// without members, CalculatedMembers without a ValueIfNull, and the four arithmetic
		/// operators. Scoped wrappers and calculated members with a null fallback are returned as
		/// single entries rather than opened. Example: 2 * (M + 3) with M an IMeasure gives [M] and
		/// isConstant false, while 2 + 3 gives an empty list and true.
		/// </summary>
		private static List<IAssignable> GetBasicMeasures(IAssignable measure, SqlTable baseTable, ITranslationData tData, out bool isConstant)
		{
			var result = new List<IAssignable>();

			// A basic measure is never constant
			if (measure is IMeasure)
			{
				isConstant = false;

				// Add self to result
				result.Add(measure);

				return result;
			}

			if (measure is MeasuredValue)
			{
				// Parameter 1 holds the member slicers. When it is set, the wrapper is a leaf;
				// otherwise only the wrapped measure at parameter 0 matters.
				if ((measure as MeasuredValue).Parameters[1].IsAssigned)
				{
					isConstant = false;

					result.Add(measure);

					return result;
				}
				else
				{
					result.AddRange(GetBasicMeasures((measure as MeasuredValue).Parameters[0].Value.AsIAssignable, baseTable, tData, out isConstant));

					return result;
				}
			}

			if (measure is CalculatedMember)
			{
				if ((measure as CalculatedMember).ValueIfNull != null)
				{
					isConstant = false;

					result.Add(measure);

					return result;
				}
				else
				{
					return GetBasicMeasures((measure as CalculatedMember).EvaluatedFormula.NumericExpressionRootObject as IAssignable, baseTable, tData, out isConstant);
				}
			}

			if (measure is PlusOperator
				|| measure is MinusOperator
				|| measure is MultiplyOperator
				|| measure is DivideOperator)
			{
				IAssignable arLeft, arRight;

				NumericOperator numOp = GetNumericOperator(measure, out arLeft, out arRight);

				bool isConstLeft, isConstRight;

				result.AddRange(GetBasicMeasures(arLeft, baseTable, tData, out isConstLeft));
				result.AddRange(GetBasicMeasures(arRight, baseTable, tData, out isConstRight));

				// The operation is constant only if both operands are, as in 2 + 3 but not 2 + M.
				isConstant = isConstLeft && isConstRight;

				return result;
			}

			// Any other node type is a single non-constant leaf. StaticNumber leaves are left out
			// of the list but mark the result constant.
			isConstant = measure is StaticNumber;
			
			if (!isConstant)
			{
				result.Add(measure);
			}

			return result;
		}

		#endregion GetBasicMeasures

		#region SimplifyAssignable

		// The unhandledScope will contain all context flooding that is not already handled by the expression
		// If not specifically handled by a parent function the scope will be wrapped as a MeasuredValue around the result of this method
		private static Data.Calculations.INumericExpression SimplifyAssignable(IAssignable assignable, Dictionary<IDimension, IAssignable> unhandledScope, ITranslationData tData, out bool scopeHandled)
		{
			// Defaults to false, so a branch reports the scope as unhandled unless it sets the
			// flag. The caller then has to wrap the result with its remaining slicers.
			scopeHandled = false;

			// Nulls are allowed
			if (assignable == null)
			{
				return null;
			}

			// When the node resolves to a measure, it becomes the leaf of the rewrite, and all
			// pending slicers are attached to it directly.
			var dimensionExpression = GetMeasure(assignable, tData);

			if (dimensionExpression != null)
			{
				// Create Wrapper
				MeasuredValue mv = MeasuredValue.CreateFromMember(dimensionExpression);

				// Unhandled flooding remaining
				foreach (var space in unhandledScope)
				{
					// Parameter 1 is the same member list that is read as "Measured Value Members"
					// elsewhere.
					mv.Parameters[1].Value.Append(space.Value);
				}

				// Must handle scope as it will result in missing PbA values!
				scopeHandled = true;

				// Done
				return mv;
			}
			else if (IsConstant(assignable))
			{
				// If the scope has no values, return this measure
				if (unhandledScope.Count > 0)
				{
					// Create a CalculatedMember to make a MeasuredValue with a formula around the measure
					CalculatedMember cmForNull = new CalculatedMember(tData.MeasuresLevel, "");
					// Wrapping the constant in a formula gives it a member that a MeasuredValue
					// can carry, so the pending slicers still apply. For example, 5 under a slicer
					// on one dimension becomes a MeasuredValue over a calculated member whose
					// formula is 5.
					cmForNull.Formula = new CalculationFormula(tData.MeasuresLevel.ParentDimension, "", assignable as Data.Calculations.INumericExpression);

					// Create Wrapper
					MeasuredValue mv = MeasuredValue.CreateFromMember(cmForNull);

					// Unhandled flooding remaining
					foreach (var space in unhandledScope)
					{
						mv.Parameters[1].Value.Append(space.Value);
					}

					// Must handle scope as it will result in missing PbA values!
					scopeHandled = true;

					// Done
					return mv;
				}
				else
				{
					// With no pending slicers the constant is returned unchanged and scopeHandled
					// stays false, which leaves nothing to attach.
					return assignable as Data.Calculations.INumericExpression;
				}
			}
			else if (assignable is MeasuredValue)
			{
				MeasuredValue mv = assignable as MeasuredValue;

				// Don't handle nested dimensionality, this depends on the parent object!

				if (mv.Parameters["Measured Value Members"].IsAssigned)
				{
					// Each member is sorted. Slicers built on a single AncestorFunction, and
					// overriding slicers, replace any pending slicer for their dimension in
					// unhandledScope, which is the caller's dictionary and is changed in place.
					// The remaining slicers are set aside to be reapplied around the simplified
					// inner measure.
					AssignableCollection mvUsingMembers = mv.Parameters[1].Value.AsCollection;

					SlicerCollection additionalSlicers = new SlicerCollection();

					for (int i = 0; i < mvUsingMembers.Count; i++)
					{
						IAssignable measureExp = mvUsingMembers[i];

						// Plain member expressions become MemberSlicers, so every entry can be
						// tested and stored the same way.
						ISlicer slicer = (measureExp is ISlicer) ? (measureExp as ISlicer) : MemberSlicer.CreateFromMember(measureExp as IMemberExpression);

						if (slicer is MemberSlicer && slicer.Parameters[0].Value.Count == 1 && slicer.Parameters[0].Value[0] is AncestorFunction)
						{
							// Remove before Add replaces an existing entry instead of throwing on
							// a duplicate key, so the inner, later slicer for a dimension wins
							// over an outer or earlier one.
							unhandledScope.Remove(slicer.Dimensionality);
							unhandledScope.Add(slicer.Dimensionality, slicer);
						}
						else if (!IsOverridingSlicer(slicer, tData))
						{
							// This slicer should be kept as is!
							additionalSlicers.Add(slicer);
						}
						else
						{
							unhandledScope.Remove(slicer.Dimensionality);
							unhandledScope.Add(slicer.Dimensionality, slicer);
						}
					}

					IAssignable arMeasure = mv.Parameters["Measured Value Measure"].Value.AsIAssignable;

					// The inner measure is simplified under the updated scope, so the overriding
					// slicers end up on its leaves.
					Data.Calculations.INumericExpression calcB = SimplifyAssignable(arMeasure, unhandledScope, tData, out scopeHandled);

					// Non-overriding slicers are not merged into the scope. They are put back as a
					// new MeasuredValue around the simplified result, built on a calculated member
					// whose formula is that result.
					if (additionalSlicers.Count > 0)
					{
						// Create a CalculatedMember to make a MeasuredValue with a formula around
						CalculatedMember cmExy = new CalculatedMember(tData.MeasuresLevel, "");
						cmExy.Formula = new CalculationFormula(tData.MeasuresLevel.ParentDimension, "", calcB);

						MeasuredValue mvExc = MeasuredValue.CreateFromMember(cmExy);

						for (int i = 0; i < additionalSlicers.Count; i++)
						{
							mvExc.Parameters["Measured Value Members"].Value.Append(additionalSlicers[i]);
						}

						calcB = mvExc;
					}

					// The rewritten node takes over the original wrapper's parenthesis flag and
					// null fallback.
					calcB.WithinParenthesis = (mv as Data.Calculations.INumericExpression).WithinParenthesis;
					calcB.ValueIfNull = mv.ValueIfNull;

					return calcB;
				}
				else
				{
					// A wrapper without members adds nothing, so only its measure is simplified
					// under the current scope.
					IAssignable arMeasure = mv.Parameters["Measured Value Measure"].Value.AsIAssignable;

					Data.Calculations.INumericExpression ret = SimplifyAssignable(arMeasure, unhandledScope, tData, out scopeHandled);

					ret.WithinParenthesis = (mv as Data.Calculations.INumericExpression).WithinParenthesis;
					ret.ValueIfNull = mv.ValueIfNull;

					return ret;
				}
			}
			else if (assignable is CalculatedMember)
			{
				CalculatedMember cm = assignable as CalculatedMember;

				// Handled below as a nested SimplifyAssignable, a nested calc should not be able to see dimensions modified
				// in an outer calc

				CalculationFormula innerFormula = new CalculationFormula(tData.MeasuresLevel.ParentDimension, "",
						SimplifyAssignable(cm.EvaluatedFormula.NumericExpressionRootObject as IAssignable, unhandledScope, tData, out scopeHandled));

				// A new CalculatedMember is built rather than changing cm, so the original tree
				// keeps its unsimplified formula. The result is wrapped in a MeasuredValue with no
				// members.
				cm = new CalculatedMember(tData.MeasuresLevel, "");
				cm.Formula = innerFormula;
				cm.ValueIfNull = (assignable as CalculatedMember).ValueIfNull;

				return MeasuredValue.CreateFromMember(cm);
			}
			else if (IsOperator(assignable))
			{
				IAssignable assignableA, assignableB;

				NumericOperator numOp = GetNumericOperator(assignable, out assignableA, out assignableB);

				// Two scope dictionaries that also handle keeping flooding out if needed

				bool aScopeHandled = false;

				// Each operand works on its own copy of the scope, so slicers one operand takes
				// over from a nested MeasuredValue do not leak into the other operand or back to
				// the caller. Member expressions are first wrapped as MeasuredValues. Dimension
				// operands are left untouched and keep their handled flag false.
				if (assignableA is IMemberExpression)
				{
					assignableA = MeasuredValue.CreateFromMember(assignableA as IMemberExpression);

					Dictionary<IDimension, IAssignable> leftUnhandledScope = new Dictionary<IDimension, IAssignable>(unhandledScope);

					assignableA = SimplifyAssignable(assignableA, leftUnhandledScope, tData, out aScopeHandled) as IAssignable;
				}
				else if (!(assignableA is IDimension))
				{
					Dictionary<IDimension, IAssignable> leftUnhandledScope = new Dictionary<IDimension, IAssignable>(unhandledScope);

					assignableA = SimplifyAssignable(assignableA, leftUnhandledScope, tData, out aScopeHandled) as IAssignable;
				}

				bool bScopeHandled = false;

				if (assignableB is IMemberExpression)
				{
					assignableB = MeasuredValue.CreateFromMember(assignableB as IMemberExpression);

					Dictionary<IDimension, IAssignable> leftUnhandledScope = new Dictionary<IDimension, IAssignable>(unhandledScope);

					assignableB = SimplifyAssignable(assignableB, leftUnhandledScope, tData, out bScopeHandled) as IAssignable;
				}
				else if (!(assignableB is IDimension))
				{
					Dictionary<IDimension, IAssignable> leftUnhandledScope = new Dictionary<IDimension, IAssignable>(unhandledScope);

					assignableB = SimplifyAssignable(assignableB, leftUnhandledScope, tData, out bScopeHandled) as IAssignable;
				}

				Data.Calculations.Functions.INumericFunction op;

				// The operator is rebuilt with the same kind and UniqueID around the simplified
				// operands.
				if (numOp == NumericOperator.Plus)
				{
					op = new PlusOperator(assignable.UniqueID);
				}
				else if (numOp == NumericOperator.Minus)
				{
					op = new MinusOperator(assignable.UniqueID);
				}
				else if (numOp == NumericOperator.Multiply)
				{
					op = new MultiplyOperator(assignable.UniqueID);
				}
				else // Divide
				{
					op = new DivideOperator(assignable.UniqueID);
				}
				op.WithinParenthesis = (assignable as Data.Calculations.INumericExpression).WithinParenthesis;
				(op as Data.Calculations.INumericExpression).ValueIfNull = (assignable as Data.Calculations.INumericExpression).ValueIfNull;
				op.Parameters[0].Assign(assignableA);
				op.Parameters[1].Assign(assignableB);

				// The operation counts as handled only if both sides attached the scope; otherwise
				// the caller still wraps the whole operation.
				scopeHandled = aScopeHandled && bScopeHandled;

				return op;
			}
			else if (IsAggregation(assignable))
			{
				ISlicer aggSlicer;
				Data.Calculations.INumericExpression aggContext;

				// GetAggregation splits the node into its aggregation kind, an optional slicer and
				// the aggregated expression.
				ColumnAggregation colAgg = GetAggregation(assignable, out aggSlicer, out aggContext);

				// Without an aggregated expression the node is returned unchanged and scopeHandled
				// stays false.
				if (aggContext == null) // Count (all)
				{
					return assignable as Data.Calculations.INumericExpression;
				}

				Data.Calculations.Functions.INumericFunction aggFunction;

				if (colAgg == ColumnAggregation.Sum)
				{
					aggFunction = new SumFunction(assignable.UniqueID);
				}
				else if (colAgg == ColumnAggregation.Avg)
				{
					aggFunction = new AvgFunction(assignable.UniqueID);
				}
				else if (colAgg == ColumnAggregation.Count)
				{
					// ColumnAggregation.Count maps to CountDupFunction, and any kind not listed
					// here falls back to CountFunction.
					aggFunction = new CountDupFunction(assignable.UniqueID);
				}
				else if (colAgg == ColumnAggregation.Min)
				{
					aggFunction = new MinFunction(assignable.UniqueID);
				}
				else if (colAgg == ColumnAggregation.Max)
				{
					aggFunction = new MaxFunction(assignable.UniqueID);
				}
				else
				{
					aggFunction = new CountFunction(assignable.UniqueID);
				}

				// With a slicer, the function takes it as parameter 0 and the expression as
				// parameter 1; without one, the expression goes to parameter 0.
				if (aggSlicer == null)
				{
					aggFunction.Parameters[0].Assign(SimplifyAssignable(aggContext as IAssignable, unhandledScope, tData, out scopeHandled) as IAssignable);
				}
				else
				{
					aggFunction.Parameters[0].Assign(aggSlicer);
					aggFunction.Parameters[1].Assign(SimplifyAssignable(aggContext as IAssignable, unhandledScope, tData, out scopeHandled) as IAssignable);
				}

				// If the aggregated expression did not absorb the pending slicers, the whole
				// aggregate is wrapped in a calculated member and a MeasuredValue carrying them.
				if (!scopeHandled)
				{
					// Create a CalculatedMember to make a MeasuredValue with a formula around
					CalculatedMember cmExy = new CalculatedMember(tData.MeasuresLevel, "");
					cmExy.Formula = new CalculationFormula(tData.MeasuresLevel.ParentDimension, "", aggFunction);

					// Create Wrapper
					MeasuredValue mv = MeasuredValue.CreateFromMember(cmExy);

					// Unhandled flooding remaining
					foreach (var space in unhandledScope)
					{
						mv.Parameters[1].Value.Append(space.Value);
					}

					// Must handle scope as it will result in missing PbA values!
					scopeHandled = true;

					// Done
					return mv;
				}
				else
				{
					return aggFunction;
				}
			}
			else if (assignable is YearDiffFunction
				|| assignable is QuarterDiffFunction
				|| assignable is MonthDiffFunction
				|| assignable is DayDiffFunction
				|| assignable is HourDiffFunction
				|| assignable is MinuteDiffFunction
				|| assignable is SecondDiffFunction)
			{
				// Date difference functions pass through unchanged and do not touch the scope.
				return assignable as Data.Calculations.Functions.INumericFunction;
			}
			else
			{
				// Any other node type stops the rewrite with an exception naming that type.
				throw new NotImplementedException(assignable.GetType().FullName);
			}
		}

		/// <summary>
		/// Maps the four arithmetic operator types to a NumericOperator and reads their "Operator
		/// Left" and "Operator Right" parameters. Any other node gives NotAnOperator with both
		/// operands null.
		/// </summary>
		private static NumericOperator GetNumericOperator(IAssignable arOperator, out IAssignable left, out IAssignable right)
		{
			NumericOperator op = NumericOperator.NotAnOperator;

			left = null;

			right = null;

			if (arOperator is PlusOperator)
			{
				op = NumericOperator.Plus;
				left = (arOperator as IParameterized).Parameters["Operator Left"].Value.AsIAssignable;
				right = (arOperator as IParameterized).Parameters["Operator Right"].Value.AsIAssignable;
			}
			else if (arOperator is MinusOperator)
			{
				op = NumericOperator.Minus;
				left = (arOperator as IParameterized).Parameters["Operator Left"].Value.AsIAssignable;
				right = (arOperator as IParameterized).Parameters["Operator Right"].Value.AsIAssignable;
			}
			else if (arOperator is MultiplyOperator)
			{
				op = NumericOperator.Multiply;
				left = (arOperator as IParameterized).Parameters["Operator Left"].Value.AsIAssignable;
				right = (arOperator as IParameterized).Parameters["Operator Right"].Value.AsIAssignable;
			}
			else if (arOperator is DivideOperator)
			{
				op = NumericOperator.Divide;
				left = (arOperator as IParameterized).Parameters["Operator Left"].Value.AsIAssignable;
				right = (arOperator as IParameterized).Parameters["Operator Right"].Value.AsIAssignable;
			}

			return op;
		}

		#endregion SimplifyAssignable

		#endregion Private Methods
	}
}
