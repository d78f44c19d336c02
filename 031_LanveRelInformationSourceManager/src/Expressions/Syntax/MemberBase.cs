/*
 * Base for a callable expression member, holding its name, description, return type and parameter
 * list, filled from values or from an XML element. DisplayAs renders that data as a plain name, a
 * plain-text signature, HTML tooltips with one parameter optionally highlighted, or code snippets.
 * Derived types pick the concrete parameter collection through InitParameters, which runs lazily
 * on the first read of Parameters.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
	public abstract class MemberBase
	{
		#region Fields

		private string _name;
		private string _description;
		private string _toolTipDescription;
		private ReturnType _returnType;
		private ParametersBase _parameters;

		#endregion // Fields

		#region Properties

		public string Name
		{
			get { return _name; }
			private set { _name = value; }
		}

		public string Description
		{
			get { return _description; }
			private set { _description = value; }
		}

		public string ToolTipDescription
		{
			get { return _toolTipDescription; }
			set { _toolTipDescription = value; }
		}

		public ReturnType ReturnType
		{
			get { return _returnType; }
			private set { _returnType = value; }
		}

		public ParametersBase Parameters
		{
			get
			{
				// The first read creates the derived type's empty collection through
				// InitParameters.
				if (_parameters == null)
				{
					InitParameters();
				}

				return _parameters;
			}

			protected set { _parameters = value; }
		}

		public bool NoParameters
		{
			get
			{
				// Reads the field, not the property, so checking for parameters does not create an
				// empty collection.
				return _parameters == null || _parameters.Count == 0;
			}
		}

		public bool AreParameters
		{
			get
			{
				return !NoParameters;
			}
		}

		#endregion // Properties

		#region Constuctors

		public MemberBase(string name, string description, ReturnType returnType, ParametersBase parameters)
		{
			Name = name;
			Description = description;
			ReturnType = returnType;
			// A null argument is allowed; the collection is then created empty on the first read
			// of Parameters.
			Parameters = parameters;
		}

		public MemberBase(XElement memberXml)
		{
			// The Name and ReturnType attributes and a Description element must be present, or the
			// .Value access throws NullReferenceException.
			Name = memberXml.Attribute("Name").Value;
			Description = memberXml.Element("Description").Value;
			ReturnType = SyntaxTools.GetReturnType(memberXml.Attribute("ReturnType").Value);

			if (memberXml.Element("Parameters") == null)
			{
				return;
			}

			// Each Parameter child goes through ParametersBase.Add(XElement), so the derived
			// collection builds its own parameter type; this first read of Parameters calls
			// InitParameters before the derived constructor body has run.
			memberXml.Element("Parameters").Elements("Parameter").ToList().ForEach(p => Parameters.Add(p));
		}

		#endregion // Constuctors

		#region Methods

		public string DisplayAs(DisplayType displayType, int parameterIndex = -1)
		{
			StringBuilder toolTip = new StringBuilder();
			int pInd;

			switch (displayType)
			{
				case DisplayType.Name:
					return _name;

				case DisplayType.Description:
					return _description;

				// Plain-text form; for example, a Number function Round with parameters x and
				// digits gives "number Round (x, digits)", then a newline and the description.
				case DisplayType.ToolTipForm:
					toolTip.Append(SyntaxTools.GetTypeDisplay(_returnType));
					toolTip.Append(" ");
					toolTip.Append(_name);
					toolTip.Append(" (");

					if (AreParameters)
					{
						for (pInd = 0; pInd < _parameters.Count; pInd++)
						{
							toolTip.Append(Parameters[pInd].Name);

							if (pInd < _parameters.Count - 1)
							{
								toolTip.Append(", ");
							}
						}
					}

					toolTip.Append(")\n");
					toolTip.Append(_description);

					return toolTip.ToString();

				// HTML form; angle brackets in the description are escaped before it is appended
				// to the markup.
				case DisplayType.IntelliMember:
				case DisplayType.ToolTip:
					toolTip.Append("<span style=\"color: #2F4F4F\">");
					toolTip.Append(SyntaxTools.GetTypeDisplay(_returnType));
					toolTip.Append("</span>  ");

					toolTip.Append("<span style=\"color: #3366FF\">");
					toolTip.Append(_name);
					toolTip.Append("</span>");

					toolTip.Append("<span style=\"color: black\">(");
					if (AreParameters)
					{
						for (pInd = 0; pInd < _parameters.Count; pInd++)
						{
							toolTip.Append(_parameters[pInd].Name);

							if (pInd < _parameters.Count - 1)
							{
								toolTip.Append(", ");
							}
						}
					}

					toolTip.Append(")</span>");
					toolTip.Append("<br/>");

					toolTip.Append(_description.Replace("<", "&lt;").Replace(">", "&gt;"));

					return toolTip.ToString();

				case DisplayType.IntelliParameter:
					toolTip.Append("<span style=\"color: #2F4F4F\">");
					toolTip.Append(SyntaxTools.GetTypeDisplay(_returnType));
					toolTip.Append("</span>  ");

					toolTip.Append("<span style=\"font-weight: bold; color: #3366FF\">");
					toolTip.Append(_name);
					toolTip.Append("</span>");

					toolTip.Append("<span style=\"color: black\">(");
					if (AreParameters)
					{
						for (pInd = 0; pInd < _parameters.Count; pInd++)
						{
							// Only the parameter at parameterIndex is made bold; -1 or an
							// out-of-range index highlights none.
							if (pInd == parameterIndex)
							{
								toolTip.Append("<span style=\"font-weight: bold; color: #336600\">");
							}
							toolTip.Append(_parameters[pInd].Name);
							if (pInd == parameterIndex)
							{
								toolTip.Append("</span>");
							}

							if (pInd < _parameters.Count - 1)
							{
								toolTip.Append(", ");
							}
						}
					}

					toolTip.Append(")</span>");
					toolTip.Append("<br/>");

					toolTip.Append(_description.Replace("<", "&lt;").Replace(">", "&gt;"));

					return toolTip.ToString();

				// Produces placeholders without parameter names: one parameter gives "Name( )" and
				// three give "Name( , , )", because every position but the last adds " ," and the
				// last adds " ".
				case DisplayType.CodeSnippetFull:
					toolTip.Append(Name);
					toolTip.Append("(");
					if (AreParameters)
					{
						if (_parameters.Count == 1)
						{
							toolTip.Append(" ");
						}
						else if (_parameters.Count > 1)
						{
							for (pInd = 0; pInd < _parameters.Count; pInd++)
							{
								if (pInd == _parameters.Count - 1)
								{
									toolTip.Append(" ");
								}
								else
								{
									toolTip.Append(" ,");
								}
							}
						}
					}

					toolTip.Append(")");

					return toolTip.ToString();

				case DisplayType.CodeSnippetShort:
					toolTip.Append(Name);
					toolTip.Append("(");

					// The bracket is closed only for a member without parameters, giving "Name()";
					// otherwise the text ends at "Name(".
					if (!AreParameters)
					{
						toolTip.Append(")");
					}

					return toolTip.ToString();

				default:
					return string.Empty;
			}
		}

		public string DisplayIntelli(int paramaterIndex)
		{
			// A negative index gives an empty string; an index past the last parameter, or a
			// member with no parameters, falls back to the unhighlighted ToolTip form.
			if (paramaterIndex < 0)
			{
				return string.Empty;
			}

			if (NoParameters || paramaterIndex >= _parameters.Count)
			{
				return DisplayAs(DisplayType.ToolTip, -1);
			}
			else
			{
				// Otherwise the highlighted signature is followed by the current parameter's own
				// name and description.
				return DisplayAs(DisplayType.IntelliParameter, paramaterIndex) + "<br/><br/>" + _parameters[paramaterIndex].DisplayIntelli();
			}
		}

		public override string ToString()
		{
			return DisplayAs(DisplayType.Name, -1);
		}

		protected abstract void InitParameters();

		#endregion // Methods
	}
}
