/*
 * Computes running subtotals for a list of calculated members, keeping one independent tally per
 * int key. The handler owns the subtotal list and a dictionary from key to SubTotalsCalculator.
 * AddValueToSubTotal creates the calculator for a new key and feeds it, and CalculationValue reads
 * a subtotal's current result back. Every calculator shares the same list and sizes its result
 * array from the list's count when created, so all AddCalcualtion calls must come before the first
 * value is added.
 */
using System;
using System.Collections.Generic;

using Prism.Runtime.UAS.Providers;
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Data;
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Metadata;

namespace Prism.Libraries.QuestionComposition.UalClient
{
	internal class DimensionalSubTotalsHandler
	{
		private PrismData.Calculations.CalculatedMemberCollection dimensionSubTotals = null;
		private Dictionary<int, SubTotalsCalculator> calculationValues = null;

		internal DimensionalSubTotalsHandler()
		{
			dimensionSubTotals = new Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMemberCollection();
			calculationValues = new Dictionary<int, SubTotalsCalculator>();

		}

		internal int Count
		{
			get { return dimensionSubTotals.Count; }
		}

		internal CalculatedMember this[int index]
		{
			get { return dimensionSubTotals[index]; }
		}

		internal void ClearSubTotalsValues()
		{
			// Drops every tally but keeps the subtotal definitions, so the next value for a key
			// starts a fresh calculator.
			this.calculationValues.Clear();
		}

		internal void AddCalcualtion(CalculatedMember calculatedMember )
		{
			dimensionSubTotals.Add(calculatedMember);
		}

		internal object CalculationValue(CalculatedMember subTotal, int differantAxisTuplesKey)
		{
			// Indexing the dictionary throws KeyNotFoundException for a key with no values yet, so
			// check ContainsSubTotalValesForTuple first.
			SubTotalsCalculator si = calculationValues[differantAxisTuplesKey];
			return si.GetSubTotalValue(subTotal);
		}

		internal bool ContainsSubTotalValesForTuple(int differantAxisTuplesKey)
		{
			return this.calculationValues.ContainsKey(differantAxisTuplesKey);
		}

		internal void AddValueToSubTotal(object value, int differantAxisTuplesKey)
		{
			SubTotalsCalculator si = null;

			if (!this.calculationValues.TryGetValue(differantAxisTuplesKey, out si))
			{
				si = new SubTotalsCalculator(dimensionSubTotals );
				this.calculationValues.Add(differantAxisTuplesKey, si);
			}

			si.AddValueToSubTotal(value);
		}
	}

	internal class SubTotalsCalculator
	{
		private object[] calculationValues = null;
		PrismData.Calculations.CalculatedMemberCollection subTotals = null;
		int numOfValues;
		decimal sumOfValues;
		decimal minValue;
		decimal maxValue;

		internal SubTotalsCalculator(PrismData.Calculations.CalculatedMemberCollection subTotals)
		{
			this.subTotals = subTotals;
			calculationValues = new object[subTotals.Count];
			numOfValues = 0;
			sumOfValues = 0;
			// Starting at the extremes lets the first value become both the minimum and the
			// maximum.
			minValue = decimal.MaxValue;
			maxValue = decimal.MinValue;

		}

		internal object GetSubTotalValue(PrismData.Calculations.CalculatedMember subTotal)
		{
			// Positions in the shared list line up with the result array's slots, which is why the
			// calculator is given that same list.
			int i = subTotals.IndexOf(subTotal);
			return calculationValues[i];
		}

		internal void AddValueToSubTotal(object value)
		{
			// The count grows before the null check, so a value treated as 0 still counts. For
			// example, 4, null and 8 give count 3, sum 12, min 0 and max 8.
			numOfValues++;
			decimal decValue;
			if (value == null || value.Equals(DBNull.Value) || value.Equals(double.PositiveInfinity) || value.Equals(double.NegativeInfinity) || value.Equals(double.NaN))
			{
				decValue = 0;
			
			}
			else
			{
				decValue = Convert.ToDecimal(value);
			}
			
			sumOfValues += decValue;
			if (decValue < minValue)
				minValue = decValue;

			if (decValue > maxValue)
				maxValue = decValue;

			// Every slot is recomputed after each value, so each slot always holds the running
			// result. Aggregation types other than these five leave their slot null.
			for (int i = 0; i < subTotals.Count; i++)
			{
				AggregationTypes at = subTotals[i].AggregationType;
			if(at== AggregationTypes.Sum)
				this.calculationValues[i] = sumOfValues;
			else if (at == AggregationTypes.Count)
				this.calculationValues[i] = numOfValues;
			else if (at == AggregationTypes.Min)
				this.calculationValues[i] = minValue;
			else if (at == AggregationTypes.Max)
				this.calculationValues[i] = maxValue;
			else if (at == AggregationTypes.Avg)
			{
				// The result type follows the last value added: int, double or long give a double,
				// float gives a float, and anything else, including a null treated as 0, gives a
				// decimal. For example, a sum of 12 over 3 values ending in an int gives 4.0 as a
				// double.
				if (numOfValues <=0 )
					this.calculationValues[i] = 0;
				else if (value is int)
					this.calculationValues[i] = (double)sumOfValues / numOfValues;
				else if (value is double)
					this.calculationValues[i] = (double)sumOfValues / numOfValues;
				else if (value is float)
					this.calculationValues[i] = (float)sumOfValues / numOfValues;
				else if (value is long)
					this.calculationValues[i] = (double)sumOfValues / numOfValues;
				else if (value is decimal)
					this.calculationValues[i] = sumOfValues / numOfValues;
				else
					this.calculationValues[i] = sumOfValues / numOfValues;

				
			}
			}
			
		}
	}
}
