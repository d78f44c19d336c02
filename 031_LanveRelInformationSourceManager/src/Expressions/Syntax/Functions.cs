/*
 * Loads the built-in function definitions from an embedded XML resource, groups them by TypeGroup
 * and builds one combined tooltip per function name, so that overloads share one description. The
 * MembersBase constructor reads the XML first and then calls InitToolTips. InitToolTips filters by
 * each of the five groups and writes ToolTipDescription on the shared Function objects. The
 * TypeGroup indexer and GetSortedFunctions return subsets that refer to those same objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
	public class Functions : MembersBase
	{
		#region Fields

		private static Functions _instance;

		#endregion // Fields

		#region Constructors
		
		public Functions()
		{
		}

		/// <summary>
		/// Populate all functions but discard the functions that their names are in the discardFunctionNames list.
		/// </summary>
		public Functions(List<string> discardFunctionNames)
			: base(discardFunctionNames)
		{
		}

		public Functions(params Function[] functions)
			: base(functions)
		{
		}

		public Functions(IEnumerable<MemberBase> functions)
			: base(functions)
		{
		}

		#endregion // Constructors

		#region Properties

		public static Functions Instance
		{
			get
			{
				// Built on first access, which runs the XML load and the tooltip pass once; later
				// calls return the same object.
				if (_instance == null)
				{
					_instance = new Functions();
				}

				return _instance;
			}
		}

		protected override string DefinitionPath { get { return "LanveRel.InformationSourceManager.Expressions.Syntax.Functions.xml"; }  }
		
		protected override string MemberNode { get { return "Function"; } }

		public Functions this[TypeGroup functionGroup]
		{
			get
			{
				// The list constructor gives an empty collection without reloading XML; every
				// stored member must be a Function, since the result of the cast is dereferenced.
				Functions functions = new Functions(new List<MemberBase>());

				for(int index = 0; index < Count; index++)
				{
					if ((Members[index] as Function).FunctionGroup == functionGroup)
					{
						functions.AddMemberManualy(Members[index]);
					}
				}

				return functions;
			}
		}

		#endregion // Properties
		
		#region Methods

		public SortedList<string, Function> GetSortedFunctions(TypeGroup functionGroup)
		{
			Functions functions = this[functionGroup];
			SortedList<string, Function> sortedList = new SortedList<string, Function>();

			for (int index = 0; index < functions.Count; index++)
			{
				// Only the first overload with a given name is kept, in stored order.
				if (!sortedList.Keys.Contains(functions[index].Name))
				{
					sortedList.Add(functions[index].Name, functions[index] as Function);
				}
			}

			return sortedList;
		}

		private void InitToolTips(TypeGroup functionGroup)
		{
			Functions functions = this[functionGroup];
			Dictionary<string, string> overloadFunctionsToolTips = new Dictionary<string, string>();

			int index;
			Function function;
			string existingToolTip;
			for (index = 0; index < functions.Count; index++)
			{
				function = functions[index] as Function;

				// The first overload of a name stores its own tooltip text.
				if (!overloadFunctionsToolTips.ContainsKey(function.Name))
				{
					overloadFunctionsToolTips.Add(function.Name, function.DisplayAs(DisplayType.ToolTipForm, -1));
				}
				else
				{
					existingToolTip = overloadFunctionsToolTips[function.Name];

					// The second overload turns the entry into a counted block, and each later one
					// raises the count read from the text before the first space. For overloads
					// t1, t2 and t3, the entry becomes "2 Options:\n\nt1\n\nt2" after the second;
					// the third parses 2, writes 3 and appends "\n\nt3".
					if (!existingToolTip.Contains(" Options:"))
					{
						overloadFunctionsToolTips[function.Name] = "2 Options:\n\n" + existingToolTip + "\n\n" + function.DisplayAs(DisplayType.ToolTipForm, -1);
					}
					else
					{
						int index2 = existingToolTip.IndexOf(" ");
						int overloads = int.Parse(existingToolTip.Substring(0, index2));
						overloadFunctionsToolTips[function.Name] = ++overloads + existingToolTip.Remove(0, index2) + "\n\n" + function.DisplayAs(DisplayType.ToolTipForm, -1);
					}
				}
			}

			// Every overload in the group then gets the same combined text, so each one shows all
			// options.
			for (int index2 = 0; index2 < functions.Count; index2++)
			{
				functions[index2].ToolTipDescription = overloadFunctionsToolTips[functions[index2].Name];
			}
		}

		/// <summary>
		/// Each group is handled separately, so same-named functions in different groups get
		/// separate tooltips.
		/// </summary>
		protected override void InitToolTips()
		{
			InitToolTips(TypeGroup.Textual);
			InitToolTips(TypeGroup.Mathematic);
			InitToolTips(TypeGroup.DateTime);
			InitToolTips(TypeGroup.Conditional);
			InitToolTips(TypeGroup.Misc);
		}
		
		protected override MemberBase GenerateMember(XElement memberXML)
		{
			return new Function(memberXML);
		}

		protected override MembersBase GenerateMembers()
		{
			return new Functions(new List<MemberBase>());
		}

		protected override MembersBase GenerateMembers(IEnumerable<MemberBase> members)
		{
			return new Functions(members);
		}

		#endregion // Methods
	}
}
