/*
 * Holds one catalogue function with its syntax variants and parameters, and renders its HTML
 * tooltip by filling a syntax template with parameter names.
 */
namespace Prism.Libraries.QuestionComposition.Management
{
	/// <summary>
	/// Basic element of IntelliSense, each member of the IntelliSense menu will be this component.
	/// </summary>
	public sealed class UALIntelliSenseFunction
	{
		public UALIntelliSenseFunction(string id, string name, UALIntelliSenseSyntax[] syntax, string description)
		{
			this.id = id;
			this.name = name;
			this.syntax = syntax;
			this.description = description;
		}
		public UALIntelliSenseFunction(string id, string name, UALIntelliSenseSyntax[] syntax, string description, UALIntelliSenseParameter[] parameters) : this(id, name, syntax, description)
		{
			this.parameters = parameters;
		}
		/// <summary>
		/// Uses the function name as the call template, e.g. "Sum" gives "Sum()".
		/// </summary>
		public string GetSyntaxTemplate()
		{
			// Gives an empty string when the function has no parameters, so only functions with
			// parameters get a template.
			if(Parameters != null && Parameters.Length > 0)
			{
				return Name + "()";
			}
			return string.Empty;
		}
		public string GetToolTip(int paramIndex, int paramCount)
		{
			// Picks the first syntax variant whose ParamCount equals paramCount; if none matches,
			// the fixed text "no description" is returned.
			int index = -1;
			for(int i = 0; i < syntax.Length; i++)
			{
				if(this.syntax[i].ParamCount == paramCount)
				{
					index = i;
					break;
				}
			}
			if(index == -1)
			{
				return "no description";
			}
			UALIntelliSenseSyntax usedSyntax = syntax[index];
			string[] inputPrms = new string[paramCount];
			UALIntelliSenseParameter selectedPrm = null;
			// Uses the first paramCount entries of parameters and bolds the one at paramIndex. For
			// example, content "Sum({0}, {1})" with parameters set and measure and paramIndex 1
			// gives "Sum(set, <b>measure</b>)". The parameters array must hold at least paramCount
			// entries.
			for(int i = 0; i < paramCount; i++)
			{
				if(i == paramIndex)
				{
					inputPrms[i] = UALIntelliSense.BoldText(parameters[i].Name);
					selectedPrm = parameters[i];
				}
				else
				{
					inputPrms[i] = parameters[i].Name;
				}
			}
			// The selected parameter's name and description close the tooltip after the function
			// description, with HTML line breaks between the parts.
			string retVal = string.Format(usedSyntax.Content, inputPrms) + "<br/> <br/> " + this.Description + "<br/> <br/> " +  "<b>" + selectedPrm.Name + "</b>: " + selectedPrm.Description;
			return retVal;
		}
		public string ID
		{
			get
			{
				return id;
			}
		}
		public string Name
		{
			get
			{
				return name;
			}
		}
		public string Description
		{
			get
			{
				return description;
			}
		}
		public UALIntelliSenseSyntax[] Syntax
		{
			get
			{
				return syntax;
			}
		}
		public UALIntelliSenseParameter[] Parameters
		{
			get
			{
				return parameters;
			}
		}
		#region Member declarations
		private string id;
		private string name;
		private UALIntelliSenseSyntax[] syntax;
		private string description;
		private UALIntelliSenseParameter[] parameters;
		#endregion
	}
}
