/*
 * Describes one function that the editor offers: its name, description, return type, group and
 * parameter list, plus a tooltip text that is assigned from outside. It is built either from
 * explicit values or from an XML element with Name, Group and ReturnType attributes, a Description
 * child and an optional AvailableParameters list. DisplayAs renders the function several ways: as
 * plain name or description, as a text tooltip, as HTML for tooltips and parameter hints, or as a
 * code snippet to insert. DisplayIntelli uses the caret's parameter index to choose between the
 * parameter-hint form and the tooltip form.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Threading;
using System.ComponentModel;
using System.Xml.Linq;

namespace LanveRel.Abacus.UI.Diagram.Transformations.Data
{
    public class AvailableFunction
    {
        private string _name;
        private string _description;
        /// <summary>
        /// Neither constructor sets this field. It stays null until AvailableFunctions fills it
        /// with the combined menu tooltip.
        /// </summary>
        private string _toolTipDescription;
        private AvailableTypes _returnType;
        private AvailableFunctionGroups _functionGroup;
        /// <summary>
        /// This stays null when the XML has no AvailableParameters element. NoParameters treats
        /// null as an empty list.
        /// </summary>
        private FunctionParameters _parameters;

        //AvailableFunction
        public AvailableFunction(string name, string description, AvailableTypes returnType, AvailableFunctionGroups functionGroup, FunctionParameters parameters)
        {
            _name = name;
            _description = description;
            _functionGroup = functionGroup;
            _returnType = returnType;
            _parameters = parameters;
        }

        public AvailableFunction(XElement functionXml)
        {
            // The Name, Group and ReturnType attributes and the Description element must all be
            // present. If any is missing, its .Value access throws NullReferenceException.
            _name = functionXml.Attribute("Name").Value;
            _description = functionXml.Element("Description").Value;
            _functionGroup = Tools.GetAvailableFunctionGroup(functionXml.Attribute("Group").Value);
            // A function named exactly "Lookup" (case-sensitive) goes into the Misc group,
            // whatever its Group attribute says.
            if (_name == "Lookup")
            {
                _functionGroup = AvailableFunctionGroups.Misc;
            }
            _returnType = Tools.GetAvailableType(functionXml.Attribute("ReturnType").Value);
            // When the element is missing, _parameters is left null.
            if(functionXml.Element("AvailableParameters") == null)
            {
                return;
            }
            List<FunctionParameter> paramsList = new List<FunctionParameter>();
            foreach (XElement functionParam in functionXml.Element("AvailableParameters").Elements("AvailableParameter"))
            {
                paramsList.Add(new FunctionParameter(functionParam));
            }
            _parameters = new FunctionParameters(paramsList.ToArray());
        }

        //--------------------------------------------------------------

        //Properties
        public string Name
        {
            get { return _name; }
        }

        public string Description
        {
            get { return _description; }
        }

        public string ToolTipDescription 
        {
            get
            {
                return _toolTipDescription;
            }
            set
            {
                _toolTipDescription = value;
            }
        }

        public AvailableFunctionGroups FunctionGroup
        {
            get { return _functionGroup; }
        }

        public AvailableTypes ReturnType
        {
            get { return _returnType; }
        }

        public FunctionParameters Parameters
        {
            get { return _parameters; }
        }

        //--------------------------------------------------------------

        #region Dependency Properties

        public bool NoParameters
        {
            // Both a null parameter list and an empty one count as having no parameters.
            get { return (_parameters == null || _parameters.Count == 0); }
        }

        public bool AreParameters
        {
            get { return !NoParameters; }
        }

        #endregion

        //--------------------------------------------------------------

        //Methods
        public string DisplayAs(AvailableDisplay displayType, int parameterIndex = -1)
        {
            StringBuilder sb = new StringBuilder();
            switch (displayType)
            {
                case AvailableDisplay.Name:
                    return _name;
                case AvailableDisplay.Description:
                    return _description;
                case AvailableDisplay.ToolTipForm:
                    // Plain-text form used for menu tooltips. A function Left with parameters str
                    // and count gives "<type> Left (str, count)" followed by a newline and the
                    // description.
                    sb.Append(Tools.GetTypeDisplay(_returnType));
                    sb.Append(" ");
                    sb.Append(_name);
                    sb.Append(" (");
                    if (AreParameters)
                    {
                    	for (int i = 0; i < _parameters.Count; i++)
                    	{
                            sb.Append(Parameters[i].Name);
                    	    if (i < _parameters.Count - 1)
                            {
                                sb.Append(", ");
                            }
                    	}
                    }
                    sb.Append(")\n");
                    sb.Append(_description);
                    return sb.ToString();
                // Both kinds share one HTML layout. The description is the only part with < and >
                // escaped, so angle brackets in it show as text instead of being read as markup.
                case AvailableDisplay.IntelliMember:
                case AvailableDisplay.ToolTip:
                    sb.Append(@"<span style=""color: #2F4F4F"">");
                    sb.Append(Tools.GetTypeDisplay(_returnType));
                    sb.Append(@"</span>  ");

                    sb.Append(@"<span style=""color: #3366FF"">");
                    sb.Append(_name);
                    sb.Append(@"</span>");

                    sb.Append(@"<span style=""color: black"">(");
                    if (AreParameters)
                    {
                    	for (int i = 0; i < _parameters.Count; i++)
                    	{
                            sb.Append(_parameters[i].Name);
                    	    if (i < _parameters.Count - 1)
                    	    {
                    	        sb.Append(", ");
                    	    }
                    	}
                    }
                    sb.Append(@")</span>");
                    sb.Append("<br/>");
                    sb.Append(_description.Replace("<", "&lt;").Replace(">", "&gt;"));
                    return sb.ToString();
				// This matches the ToolTip layout, but the name is bold and the parameter at
				// parameterIndex is wrapped in a bold green span. With -1, or any index outside
				// the list, no parameter is highlighted.
				case AvailableDisplay.IntelliParameter:
                    sb.Append(@"<span style=""color: #2F4F4F"">");
                    sb.Append(Tools.GetTypeDisplay(_returnType));
                    sb.Append(@"</span>  ");

                    sb.Append(@"<span style=""font-weight: bold; color: #3366FF"">");
                    sb.Append(_name);
                    sb.Append(@"</span>");

                    sb.Append(@"<span style=""color: black"">(");
                    if (AreParameters)
                    {
                    	for (int i = 0; i < _parameters.Count; i++)
                    	{
                    	    if (i == parameterIndex)
                    	    {
								sb.Append(@"<span style=""font-weight: bold; color: #336600"">");
                            }
                            sb.Append(_parameters[i].Name);
                    	    if (i == parameterIndex)
                    	    {
								sb.Append(@"</span>");
                            }
                    	    if (i < _parameters.Count - 1)
                    	    {
                    	        sb.Append(", ");
                    	    }
                    	}
                    }
                    sb.Append(@")</span>");
                    sb.Append("<br/>");
                    sb.Append(_description.Replace("<", "&lt;").Replace(">", "&gt;"));
                    return sb.ToString();
                // Writes the name followed by blank argument slots. Three parameters give "Name( ,
                // , )", one gives "Name( )", and none gives "Name()".
                case AvailableDisplay.CodeSnippetFull:
                    sb.Append(Name);
                    sb.Append("(");
                    if (AreParameters)
                    {
                        if (_parameters.Count == 1)
                        {
                            sb.Append(" ");
                        }
                        else if (_parameters.Count > 1)
                        {
                            for (int i = 0; i < _parameters.Count; i++)
                            {
                                if (i == _parameters.Count - 1)
                                {
                                    sb.Append(" ");
                                }
                                else
                                {
                                    sb.Append(" ,");
                                }
                            }
                        }
                    }
                    sb.Append(")");
                    return sb.ToString();
                // With parameters, the parenthesis is left open ("Name(") so the user can type
                // arguments; without parameters the result is "Name()".
                case AvailableDisplay.CodeSnippetShort:
                    sb.Append(Name);
                    sb.Append("(");
                    if (!AreParameters)
                    {
                        sb.Append(")");
                    }
                    return sb.ToString();
                // Any other display kind returns an empty string.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// A negative index returns an empty string. A valid index returns the highlighted
        /// signature, two line breaks, and then that parameter's own hint line. For example, index
        /// 1 of two parameters highlights the second one and appends its description.
        /// </summary>
        public string DisplayIntelli(int paramaterIndex)
        {
            if (paramaterIndex < 0)
            {
                return string.Empty;
            }
            // An index past this overload's parameters shows the tooltip.
            if (NoParameters || paramaterIndex >= _parameters.Count)
            {
                return DisplayAs(AvailableDisplay.ToolTip, -1);
            }
            else
            {
                return DisplayAs(AvailableDisplay.IntelliParameter, paramaterIndex) + @"<br/><br/>" + _parameters[paramaterIndex].DisplayIntelli();
            }
        }

        /// <summary>
        /// Returns the name, so controls that list functions by ToString show the function name.
        /// </summary>
        public override string ToString()
        {
            return DisplayAs(AvailableDisplay.Name, -1);
        }
    }
}
