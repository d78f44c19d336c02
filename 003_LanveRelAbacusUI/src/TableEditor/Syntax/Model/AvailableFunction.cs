/*
 * Describes one function offered by the table editor's expression syntax: its name, description,
 * return type, group and ordered parameters. It is built either from explicit values or from an
 * AvailableFunction XML element. The XML constructor reads the Name, Group and ReturnType
 * attributes and the Description element, maps their text through Tools, and builds one
 * FunctionParameter for each nested AvailableParameter. DisplayAs renders this data as a plain
 * name, a plain-text tooltip, HTML tooltip or completion markup, or a code snippet to insert.
 * DisplayIntelli pairs the HTML signature with the help text of one parameter. ToolTipDescription
 * is the only settable state, and AvailableFunctions fills it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;
using System.Text.RegularExpressions;


namespace LanveRel.Abacus.UI.TableEditor.Syntax.Model
{
    public class AvailableFunction
    {
        string _name;
        string _description;
        /// <summary>
        /// Neither constructor sets this; AvailableFunctions.InitMenuToolTipsDescriptions assigns
        /// it, giving overloads that share a name the same merged text.
        /// </summary>
        string _toolTipDescription;
        AvailableTypes _returnType;
        AvailableFunctionGroups _functionGroup;
        /// <summary>
        /// Stays null when the XML element has no AvailableParameters child; NoParameters treats
        /// null and an empty list alike.
        /// </summary>
        FunctionParameters _parameters;

        /// <summary>
        /// Stores the arguments as given; parameters may be null, which NoParameters reads as
        /// having no parameters.
        /// </summary>
        public AvailableFunction(
            string name, string description, AvailableTypes returnType,
            AvailableFunctionGroups functionGroup, FunctionParameters parameters)
        {
            _name = name;
            _description = description;
            _functionGroup = functionGroup;
            _returnType = returnType;
            _parameters = parameters;
        }


        /// <summary>
        /// Expects the Name, Group and ReturnType attributes and a Description child; if any is
        /// missing, reading .Value throws a NullReferenceException.
        /// </summary>
        public AvailableFunction(XElement functionXml)
        {
            _name = functionXml.Attribute("Name").Value;
            _description = functionXml.Element("Description").Value;
            // Group text that Tools does not recognise falls back to Textual.
            _functionGroup = Tools.GetAvailableFunctionGroup(functionXml.Attribute("Group").Value);
            if (_name == "Lookup") //this function must be in Misc group and not in any another functions group
                _functionGroup = AvailableFunctionGroups.Misc;
            // Type text that Tools does not recognise becomes AvailableTypes.Invalid.
            _returnType = Tools.GetAvailableType(functionXml.Attribute("ReturnType").Value);
            // Only this function's description has & replaced with &amp;. The HTML modes of
            // DisplayAs escape < and > but not &, so every other description passes & through
            // unchanged.
            if (_name == "GetQueryParamValue")                    
                _description = _description.Replace("&", "&amp;");


            // Without an AvailableParameters child the constructor returns here, and _parameters
            // stays null.
            if (functionXml.Element("AvailableParameters") == null)
                return;

            //Generic Function Parameters
            List<FunctionParameter> tempParametersList = new List<FunctionParameter>();
            // Parameters keep document order, which is the order used both for display and for
            // matching overloads by position.
            foreach (XElement parameterXml in functionXml.Element("AvailableParameters").Elements("AvailableParameter"))
            {
                tempParametersList.Add(new FunctionParameter(parameterXml));
            }
            _parameters = new FunctionParameters(tempParametersList.ToArray());
        }


        #region properties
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
            get { return _toolTipDescription; }
            set { _toolTipDescription = value; }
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

        public bool NoParameters
        {
            get { return (_parameters == null) || (_parameters.Count == 0); }
        }

        public bool AreParameters
        {
            get { return !NoParameters; }
        }
        #endregion

        #region Display functions
        /// <summary>
        /// Returns the text for the requested presentation, with type names taken from
        /// Tools.GetTypeDisplay. Only IntelliParameter reads parameterIndex, and modes not handled
        /// here return an empty string.
        /// </summary>
        public string DisplayAs(AvailableDisplay displayType, int parameterIndex)
        {
            StringBuilder str = new StringBuilder();
            switch(displayType)
            {
                case AvailableDisplay.Name:
                    return _name;

                case AvailableDisplay.Description:
                    return _description;
               
                // Plain text with no markup. For a float function Round with parameters value and
                // digits and description D, the result is "float Round (value, digits)\nD".
                case AvailableDisplay.ToolTipForm:
                    int i;
                    str.Append(Tools.GetTypeDisplay(_returnType));
                    str.Append(" ");            
                    str.Append(_name);
                    str.Append(" (");
                    if (this.AreParameters)
                    {
                        for (i = 0; i < _parameters.Count; i++)
                        {
                            str.Append(_parameters[i].Name);
                            if (i < _parameters.Count - 1)
                                str.Append(", ");
                        }
                    }
                    str.Append(")\n");
                    str.Append(_description);
                    return str.ToString();

                // IntelliMember and ToolTip share one HTML layout: a styled return type, the name
                // and the parameter list, then a line break and the description. The description's
                // < and > are escaped so that it cannot open tags.
                case AvailableDisplay.IntelliMember:
                case AvailableDisplay.ToolTip:
                    int counter;
                    str.Append("<span style=\"color: #2F4F4F\">");
                    str.Append(Tools.GetTypeDisplay(_returnType));
                    str.Append("</span>  ");
                    str.Append("<span style=\"color: #3366FF\">");
                    str.Append(_name);
                    str.Append("</span>");
                    str.Append("<span style=\"color: black\">(");
                    if (this.AreParameters)
                    {
                        for (counter = 0; counter < _parameters.Count; counter++)
                        {
                            str.Append(_parameters[counter].Name);
                            if (counter < _parameters.Count - 1)
                                str.Append(", ");
                        }
                    }
                    str.Append(")</span>");

                    str.Append("<br/>");
                    str.Append(_description.Replace("<", "&lt;").Replace(">","&gt;"));
                    return str.ToString();

                // Same layout as ToolTip, except that the name is bold and the parameter at
                // parameterIndex gets its own bold span. An index of -1, or one at or past the
                // count, highlights nothing.
                case AvailableDisplay.IntelliParameter:
                    int counter2;
                    str.Append("<span style=\"color: #2F4F4F\">");
                    str.Append(Tools.GetTypeDisplay(_returnType));
                    str.Append("</span>  ");
                    str.Append("<span style=\"font-weight: bold; color: #3366FF\">");
                    str.Append(_name);
                    str.Append("</span>");
                    str.Append("<span style=\"color: black\">(");
                    if (this.AreParameters)
                    {
                        for (counter2 = 0; counter2 < _parameters.Count; counter2++)
                        {
                            if (counter2 == parameterIndex)
                                str.Append("<span style=\"font-weight: bold; color: #336600\">");
                            str.Append(_parameters[counter2].Name);
                            if (counter2 == parameterIndex)
                                str.Append("</span>");
                            if (counter2 < _parameters.Count - 1)
                                str.Append(", ");
                        }
                    }
                    str.Append(")</span>");
                    str.Append("<br/>");
                    str.Append(_description.Replace("<", "&lt;").Replace(">", "&gt;"));
                    return str.ToString();

                // Builds the text inserted for a full call. Two or more parameters get " ," per
                // slot and a single space for the last: three parameters on Fn give "Fn( , , )".
                // One parameter gives "Fn( )", and none gives "Fn()".
                case AvailableDisplay.CodeSnippetFull:
                    int counter3;
                    str.Append(this.Name);
                    str.Append('(');
                    
                    if (this.AreParameters)
                    {
                        if (_parameters.Count == 1)
                            str.Append(' ');
                        else if (_parameters.Count > 1)
                        {
                            for (counter3 = 0; counter3 < _parameters.Count; counter3++)
                            {
                                if (counter3 == _parameters.Count - 1)
                                    str.Append(' ');
                                else
                                    str.Append(" ,");
                            }
                        }
                    }
                    str.Append(')');
                    return str.ToString();

                // Leaves the parenthesis open when parameters exist, giving "Fn(", and closes it
                // otherwise, giving "Fn()".
                case AvailableDisplay.CodeSnippetShort:
                    str.Append(this.Name);
                    str.Append('(');
                    if (!this.AreParameters)
                        str.Append(')');
                    return str.ToString();

                default:
                    return string.Empty;
            }            
        }

        /// <summary>
        /// Returns an empty string for a negative index. A parameterless function gets the plain
        /// ToolTip markup. Otherwise the result is the signature with that parameter highlighted,
        /// two line breaks, then that parameter's own help. The index must be below the parameter
        /// count, because it indexes _parameters directly.
        /// </summary>
        public string DisplayIntelli(int paramaterIndex)
        {
            if (paramaterIndex < 0)
                return string.Empty;
            if(this.NoParameters)
                return DisplayAs(AvailableDisplay.ToolTip, -1);
            return this.DisplayAs(AvailableDisplay.IntelliParameter, paramaterIndex) + "<br/><br/>" + _parameters[paramaterIndex].DisplayIntelli();
        }

        /// <summary>
        /// Yields the bare name, the same as DisplayAs with Name.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayAs(AvailableDisplay.Name, -1);
        }
        #endregion Display functions
    }
}
