/*
 * Maps a query-composition object to one of the label strings declared here. GetFromInstance runs
 * a chain of type tests in a fixed order, and the first match wins, so an object that passes two
 * tests gets the earlier label. Objects that match nothing, and null, yield null rather than an
 * exception.
 */
using System;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Management
{
	internal sealed class LiteralTypes
	{
		public const string SET = "Set";
		public const string SET_EXPRESSION = "Set Expression";
		public const string MEASURED_VALUE = "Measured Value";
		public const string NUMERIC_EXPRESSION = "Numeric Expression";
		public const string MEMBER = "Member";
		/// <summary>
		/// Member expression
		/// </summary>
		public const string MEMBER_EXPRESSION = "Member Expression";
		public const string LEVEL = "Level";
		public const string TIME_LEVEL = "Time Level";
		public const string LEVEL_EXPRESSION = "Level Expression";
		public const string DIMENSION = "Dimension";
		/// <summary>
		/// Dimension or Level.
		/// </summary>
		public const string DIMENSION_EXPRESSION = "Dimension Expression";
		public const string MEASURE = "Measure";
		public const string NUMBER = "Number";
		public const string NON_NEGATIVE_NUMBER = "Non-negative Number";
		public const string STRING = "String";
		public const string BOOLEAN_EXPRESSION = "Boolean Expression";
		public const string MEASURE_SET = "MeasureSet";
		public const string PLACEHOLDER = "Placeholder";

		/// <summary>
		/// Returns null if object is not a defined literal.
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		public static string GetFromInstance(object o)
		{
			// Stays null when no branch assigns it. Some branches return directly instead, which
			// has the same effect.
			string type = null;

			// A set whose Dimensionality is null or not of Measure type counts as a plain set. A
			// measure set falls through to the MEASURE_SET branch further down.
			if (o is Prism.Libraries.QuestionComposition.Data.Sets.ISet && ((o as Prism.Libraries.QuestionComposition.Data.Sets.ISet).Dimensionality == null || (o as Prism.Libraries.QuestionComposition.Data.Sets.ISet).Dimensionality.DimensionType != Prism.Libraries.QuestionComposition.Data.DimensionTypes.Measure))
			{
				type = SET;
			}
			else if (o is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer && ((o as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer).Dimensionality == null || (o as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer).Dimensionality.DimensionType != Prism.Libraries.QuestionComposition.Data.DimensionTypes.Measure))
			{
				// Slicers are split the same way as sets: a slicer with no Dimensionality, or a
				// non-measure one, is a SET.
				type = SET;
			}
			else if (o is Prism.Libraries.QuestionComposition.Data.Measure)
			{
				type = MEASURE;
			}
			else if (o is Prism.Libraries.QuestionComposition.Data.Member)
			{
				// Member is tested before IMemberExpression, so an object that is both is labelled
				// MEMBER.
				type = MEMBER;
			}
			else if (o is Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression)
			{
				type = MEMBER_EXPRESSION;
			}
			else if (o is Prism.Libraries.QuestionComposition.Data.MeasuredValue)
			{
				type = MEASURED_VALUE;
			}
			else if (o is Prism.Libraries.QuestionComposition.Data.StaticNumber)
			{
				// StaticNumber is tested before INumericExpression, so a static number that also
				// implements it gets NUMBER.
				type = NUMBER;
			}
			else if (o is Prism.Libraries.QuestionComposition.Data.Calculations.INumericExpression)
			{
				type = NUMERIC_EXPRESSION;
			}
			else if (o is Prism.Libraries.QuestionComposition.Data.StaticString)
			{
				type = STRING;
			}
            else if (o is Prism.Libraries.QuestionComposition.Data.Dimension)
			{
				type = DIMENSION;
			}
			else if (o is Prism.Libraries.QuestionComposition.Data.Level)
			{
				type = LEVEL;
			}
			else if (o is Prism.Libraries.QuestionComposition.Data.Calculations.Functions.MemberValueFunction)
			{
				// Reached only when every earlier test failed, including the INumericExpression
				// test.
				return NUMERIC_EXPRESSION;
			}
            else if (o is Prism.Libraries.QuestionComposition.Data.Expressions.AndOperator || o is Prism.Libraries.QuestionComposition.Data.Expressions.OrOperator || 
                     o is Prism.Libraries.QuestionComposition.Data.Expressions.NotOperator || o is Prism.Libraries.QuestionComposition.Data.Expressions.EqualsToOperator ||
                     o is Prism.Libraries.QuestionComposition.Data.Expressions.GreaterThanOperator || o is Prism.Libraries.QuestionComposition.Data.Expressions.GreaterThanOrEqualToOperator ||
                     o is Prism.Libraries.QuestionComposition.Data.Expressions.LessThanOperator || o is Prism.Libraries.QuestionComposition.Data.Expressions.LessThanOrEqualToOperator ||
                     o is Prism.Libraries.QuestionComposition.Data.Expressions.NotEqualsToOperator || o is Prism.Libraries.QuestionComposition.Data.StaticBoolean)
            {
                // Covers the same ten types that BooleanExpressionType.DoesMatch accepts.
                type = BOOLEAN_EXPRESSION;
            }
			else if (o is Prism.Libraries.QuestionComposition.Data.Sets.ISet && (o as Prism.Libraries.QuestionComposition.Data.Sets.ISet).Dimensionality.DimensionType == Prism.Libraries.QuestionComposition.Data.DimensionTypes.Measure)
			{
				// This branch reads Dimensionality without a null check. A set reaches it only
				// after failing the first branch, which means its Dimensionality is non-null and
				// of Measure type, so this branch always matches such a set.
				return MEASURE_SET;
			}
			else if (o is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer && (o as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer).Dimensionality.DimensionType == Prism.Libraries.QuestionComposition.Data.DimensionTypes.Measure)
			{
				// A slicer reaches this branch under the same reasoning as the set branch above.
				return MEASURE_SET;
			}
			else if (o is Prism.Libraries.QuestionComposition.Data.Parameterization.AssignablesPlaceholder)
			{
				return PLACEHOLDER;
			}

			// Null when o is null or matches nothing. For example, a plain System.String yields
			// null because it is not a StaticString.
			return type;
		}
	}
}
