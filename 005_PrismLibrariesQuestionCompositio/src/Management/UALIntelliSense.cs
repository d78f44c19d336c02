/*
 * Serves the formula editor's function help from one shared instance that is built on first use.
 * UALIntelliSenseXmlReader parses the embedded catalogue, and the protected constructor copies its
 * groups, functions and expressions into hashtables keyed by ID. The static lookups and the
 * IntelliSense property each build that instance if it is still null, so any of them can be called
 * first. Tooltips come back as HTML fragments, which is why the bold, italic and font helpers wrap
 * text in tags. GetFunctionsByType lists the functions of a group chosen by enum value.
 */
using System;
using System.Collections;

namespace Prism.Libraries.QuestionComposition.Management
{
	/// <summary>
	/// Summary description for UALIntelliSense.
	/// </summary>
	public class UALIntelliSense
	{
		public const string PARAMETER_SET = "set";
		public const string PARAMETER_NUMERIC = "numeric value";
		public const string PARAMETER_MEASUREDVALUE = "measure";
		/// <summary>
		/// Names of function kinds. GetFunctionsByType looks a group up by the member's name, so
		/// Numeric finds the group whose ID is "Numeric". The reader also parses a group's type
		/// attribute into this enum by name, so the XML must spell them the same way.
		/// </summary>
		public enum UALIntelliSenseFunctionTypes
		{
			Numeric,
			Set,
			Member,
			MeasuredValue,
			Number,
			PositiveNumber,
			Dimension,
			Level,
			Text,
			Boolean,
			Formulas,
			Custom,
			Time,
			All,
			// a parameter type with no function group of its own (GetFunctionsByType gives no functions)
			Generic
		}

		private static UALIntelliSenseXmlReader intelliSenseReader;
		/// <summary>
		/// The shared instance, which stays null until one of the static entry points or the
		/// IntelliSense property builds it.
		/// </summary>
		private static UALIntelliSense intelliSense;
		/// <summary>
		/// Hashtable.Add throws on a duplicate key, so two groups, two functions or two expressions
		/// with the same ID stop construction. Function IDs must be unique across all groups, not
		/// just within one.
		/// </summary>
		protected UALIntelliSense(ArrayList groups, ArrayList functions, ArrayList expressions)
		{
			// Initialize this Intellisense from the XML Elements collected from the reader

			for(int i = 0; i < groups.Count; i++)
			{
				this.groups.Add((groups[i] as UALIntelliSenseGroup).ID, groups[i]);
			}
			for(int i = 0; i < functions.Count; i++)
			{
				this.functions.Add((functions[i] as UALIntelliSenseFunction).ID, functions[i]);
			}
			for(int i = 0; i < expressions.Count; i++)
			{
				this.expressions.Add((expressions[i] as UALIntelliSenseExpression).ID, expressions[i]);
			}
		}
		
		public static string GetFunctionDescription(string functionName)
		{
			if(intelliSense == null)
			{
				intelliSenseReader = new UALIntelliSenseXmlReader();
				intelliSenseReader.Read();

				intelliSense = new UALIntelliSense(intelliSenseReader.Groups, intelliSenseReader.Functions, intelliSenseReader.Expressions);
			}
			// Hashtable returns null for a missing key, so an unknown name falls through to the
			// placeholder text rather than throwing.
			UALIntelliSenseFunction function = intelliSense.Functions[functionName] as UALIntelliSenseFunction;
			if(function != null)
			{
				return function.Description;
			}
			else
			{
				return "no description for " + functionName;
			}
		}

		public static string GetFunctionToolTip(string functionName)
		{
			return GetFunctionToolTip(functionName, 0);
		}

		public static string GetFunctionToolTip(string functionName, int paramIndex)
		{
		
			if(intelliSense == null)
			{
				intelliSenseReader = new UALIntelliSenseXmlReader();
				intelliSenseReader.Read();

				intelliSense = new UALIntelliSense(intelliSenseReader.Groups, intelliSenseReader.Functions, intelliSenseReader.Expressions);
			}
			// The count passed on is the length of the function's full parameter list, or 0 when
			// the name is unknown. GetToolTip uses it to pick the syntax variant whose ParamCount
			// equals that length.
			UALIntelliSenseFunction functId = intelliSense.Functions[functionName] as UALIntelliSenseFunction;
			return GetFunctionToolTip(functionName, paramIndex, functId != null ? functId.Parameters.Length : 0);
		
		}
		public static string GetFunctionToolTip(string functionName, int paramIndex, int paramCount)
		{
			if(intelliSense == null)
			{
				intelliSenseReader = new UALIntelliSenseXmlReader();
				intelliSenseReader.Read();

				intelliSense = new UALIntelliSense(intelliSenseReader.Groups, intelliSenseReader.Functions, intelliSenseReader.Expressions);
			}
			UALIntelliSenseFunction function = intelliSense.Functions[functionName] as UALIntelliSenseFunction;
			// The caller's index is shifted by one before GetToolTip compares it against
			// zero-based positions, so a caller's 0 bolds the parameter at position 1.
			paramIndex++;
			if(function != null)
			{
				return function.GetToolTip(paramIndex, paramCount);
			}
			else
			{
				return "no tooltip for " + functionName;
			}
		}
		public static string BoldText(string expression)
		{
			return "<b>" + expression + "</b>";
		}
		public static string ItalicText(string expression)
		{
			return "<i>" + expression + "</i>";
		}
		
		public static string ApplyFont(string expression)
		{
			string tag = "<span style=\"font-family: Tahoma; font-size: 9pt;\">";
			return tag + expression + "</span>";
		}
		/// <summary>
		/// Reads from the shared instance, not from this one. All returns every function, and each
		/// listed kind looks up the group whose ID equals the member name. Formulas, Custom, Time
		/// and Generic, and any kind whose group is absent, yield an empty list. Values come in
		/// hashtable enumeration order, which is not the XML order.
		/// </summary>
		public ArrayList GetFunctionsByType(UALIntelliSenseFunctionTypes functionType)
		{
			UALIntelliSenseGroup cGroup = null; //current group
			IDictionaryEnumerator en = null;
			ArrayList retVal = null;
			switch(functionType)
			{
				case UALIntelliSenseFunctionTypes.All:
					retVal = new ArrayList(UALIntelliSense.IntelliSense.Functions.Count);
					en = UALIntelliSense.IntelliSense.Functions.GetEnumerator();
					break;
				case UALIntelliSenseFunctionTypes.Numeric:
					cGroup = UALIntelliSense.IntelliSense.Groups[UALIntelliSenseFunctionTypes.Numeric.ToString()] as UALIntelliSenseGroup;
					break;
				case UALIntelliSenseFunctionTypes.Set:
					cGroup = UALIntelliSense.IntelliSense.Groups[UALIntelliSenseFunctionTypes.Set.ToString()] as UALIntelliSenseGroup;
					break;
				case UALIntelliSenseFunctionTypes.Member:
					cGroup = UALIntelliSense.IntelliSense.Groups[UALIntelliSenseFunctionTypes.Member.ToString()] as UALIntelliSenseGroup;
					break;
				case UALIntelliSenseFunctionTypes.MeasuredValue:
					cGroup = UALIntelliSense.IntelliSense.Groups[UALIntelliSenseFunctionTypes.MeasuredValue.ToString()] as UALIntelliSenseGroup;
					break;
				case UALIntelliSenseFunctionTypes.Number:
					cGroup = UALIntelliSense.IntelliSense.Groups[UALIntelliSenseFunctionTypes.Number.ToString()] as UALIntelliSenseGroup;
					break;
				case UALIntelliSenseFunctionTypes.PositiveNumber:
					cGroup = UALIntelliSense.IntelliSense.Groups[UALIntelliSenseFunctionTypes.PositiveNumber.ToString()] as UALIntelliSenseGroup;
					break;
				case UALIntelliSenseFunctionTypes.Dimension:
					cGroup = UALIntelliSense.IntelliSense.Groups[UALIntelliSenseFunctionTypes.Dimension.ToString()] as UALIntelliSenseGroup;
					break;
				case UALIntelliSenseFunctionTypes.Level:
					cGroup = UALIntelliSense.IntelliSense.Groups[UALIntelliSenseFunctionTypes.Level.ToString()] as UALIntelliSenseGroup;
					break;
				case UALIntelliSenseFunctionTypes.Text:
					cGroup = UALIntelliSense.IntelliSense.Groups[UALIntelliSenseFunctionTypes.Text.ToString()] as UALIntelliSenseGroup;
					break;
				case UALIntelliSenseFunctionTypes.Boolean:
					cGroup = UALIntelliSense.IntelliSense.Groups[UALIntelliSenseFunctionTypes.Boolean.ToString()] as UALIntelliSenseGroup;
					break;
				default:
					break;
			}
			if(en == null)
			{
				if(cGroup == null)
				{
					return new ArrayList();
				}
				retVal = new ArrayList(cGroup.Functions.Count);
				en = cGroup.Functions.GetEnumerator();
			}
			while(en.MoveNext())
			{
				retVal.Add(en.Value);
			}
			return retVal; 
		}
		public Hashtable Functions
		{
			get
			{
				return functions;
			}
		}
		public Hashtable Groups
		{
			get
			{
				return groups;
			}
		}

		public static UALIntelliSense IntelliSense
		{
			get
			{
				if(intelliSense == null)
				{
					intelliSenseReader = new UALIntelliSenseXmlReader();
					intelliSenseReader.Read();

					intelliSense = new UALIntelliSense(intelliSenseReader.Groups, intelliSenseReader.Functions, intelliSenseReader.Expressions);
				}
				return intelliSense;
			}
		}

		#region Member Variables
		protected Hashtable groups = new Hashtable();
		protected Hashtable functions = new Hashtable();
		protected Hashtable expressions = new Hashtable();
		#endregion
	}
}
