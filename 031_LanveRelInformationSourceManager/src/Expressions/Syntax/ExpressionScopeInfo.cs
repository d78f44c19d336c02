/*
 * Collects the names visible to an expression, namely reserved words, functions, calculations,
 * placeholders, parameters and members, in six SortedList instances that callers fill through the
 * getters. Each Get method turns one list into a single space-separated string of its keys in the
 * list's sorted order. For example, the keys Sum and Abs give "Abs Sum". An empty list gives an
 * empty string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
	public class ExpressionScopeInfo
	{
		#region Fields

		/// <summary>
		/// Keys are the names; no method in this class reads the values.
		/// </summary>
		private SortedList _reservedWords = new SortedList();
		private SortedList _functionNames = new SortedList();
		private SortedList _calculationNames = new SortedList();
		private SortedList _placeholderNames = new SortedList();
		private SortedList _parameters = new SortedList();
		private SortedList _members = new SortedList();

		#endregion // Fields

		#region Properties

		/// <summary>
		/// Returns the live list, so entries a caller adds show up in later Get calls.
		/// </summary>
		public SortedList ReservedWords
		{
			get { return _reservedWords; }
			private set { _reservedWords = value; }
		}

		public SortedList FunctionNames
		{
			get { return _functionNames; }
			private set { _functionNames = value; }
		}

		public SortedList CalculationNames
		{
			get { return _calculationNames; }
			private set { _calculationNames = value; }
		}

		public SortedList Parameters
		{
			get { return _parameters; }
			private set { _parameters = value; }
		}

		public SortedList MembersNames
		{
			get{ return _members; }
			private set { _members = value; }
		}

		public SortedList PlaceholderNames
		{
			get { return _placeholderNames; }
			private set { _placeholderNames = value; }
		}

		#endregion // Properties

		#region Methods

		public string GetKeywords()
		{
			// Joins the reserved words directly, without first copying them into a new list.
			return ExpressionScopeInfo.GetKeys(ReservedWords);
		}

		public string GetFunctions()
		{
			// Copies every key into a fresh list with null values, then joins that list's keys;
			// the same pattern repeats for each of the other name lists.
			SortedList noDublicatesList = new SortedList(FunctionNames.Count);
			// Each key is cast to string here, so a non-string key throws InvalidCastException.
			foreach (string functionName in FunctionNames.Keys)
			{
				if (!noDublicatesList.ContainsKey(functionName))
				{
					noDublicatesList.Add(functionName, null);
				}
			}

			return ExpressionScopeInfo.GetKeys(noDublicatesList);
		}

		public string GetCalculations()
		{
			SortedList noDublicatesList = new SortedList(CalculationNames.Count);
			foreach (string calculationName in CalculationNames.Keys)
			{
				if (!noDublicatesList.ContainsKey(calculationName))
				{
					noDublicatesList.Add(calculationName, null);
				}
			}

			return ExpressionScopeInfo.GetKeys(noDublicatesList);
		}

		public string GetParameters()
		{
			SortedList noDublicatesList = new SortedList(Parameters.Count);
			foreach (string parameterName in Parameters.Keys)
			{
				if (!noDublicatesList.ContainsKey(parameterName))
				{
					noDublicatesList.Add(parameterName, null);
				}
			}

			return ExpressionScopeInfo.GetKeys(noDublicatesList);
		}

		public string GetMembers()
		{
			SortedList noDublicatesList = new SortedList(MembersNames.Count);
			foreach (string memberName in MembersNames.Keys)
			{
				if (!noDublicatesList.ContainsKey(memberName))
				{
					noDublicatesList.Add(memberName, null);
				}
			}

			return ExpressionScopeInfo.GetKeys(noDublicatesList);
		}

		public string GetPlaceholders()
		{
			SortedList noDublicatesList = new SortedList(PlaceholderNames.Count);
			foreach (string placeholder in PlaceholderNames.Keys)
			{
				if (!noDublicatesList.ContainsKey(placeholder))
				{
					noDublicatesList.Add(placeholder, null);
				}
			}

			return ExpressionScopeInfo.GetKeys(noDublicatesList);
		}

		/// <summary>
		/// A single space goes before every key except the first, so the result has no leading or
		/// trailing separator.
		/// </summary>
		private static string GetKeys(SortedList sortedList)
		{
			StringBuilder names = new StringBuilder();
			foreach (string key in sortedList.Keys)
			{
				if (names.Length > 0)
				{
					names.Append(" ");
				}
				names.Append(key);
			}

			return names.ToString(); 
		}

		#endregion // Methods
	}
}
