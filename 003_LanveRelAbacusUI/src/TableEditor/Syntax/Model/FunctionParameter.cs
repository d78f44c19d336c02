/*
 * Describes one parameter of an expression function, with a name, description and type, built
 * directly or from an AvailableParameter XML element. It renders the parameter as plain text or as
 * an HTML line for completion help.
 */
using System;
using System.Xml.Linq;


namespace LanveRel.Abacus.UI.TableEditor.Syntax.Model
{
    public class FunctionParameter
    {
        string _name;
        /// <summary>
        /// Empty unless a constructor assigns it; the first constructor stores whatever it
        /// receives, null included.
        /// </summary>
        string _description = string.Empty;
        AvailableTypes _type;

        public FunctionParameter(string name, string description, AvailableTypes type)
        {
            _name = name;
            _description = description;
            _type = type;
        }

        /// <summary>
        /// The type comes from the parameter's ReturnType attribute, and unknown text maps to
        /// Invalid. A missing Name, ReturnType or Description throws a NullReferenceException.
        /// </summary>
        public FunctionParameter(XElement parameterXml)
        {
            _name = parameterXml.Attribute("Name").Value;
            _description =  parameterXml.Element("Description").Value;
            _type = Tools.GetAvailableType(parameterXml.Attribute("ReturnType").Value);
        }

        #region properties
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public AvailableTypes Type
        {
            get { return _type; }
            set { _type = value; }
        }
        #endregion

        #region Display Funtions
        /// <summary>
        /// IntelliParameter and IntelliMember return the same markup: the name in a bold styled
        /// span, then the description. Other modes return an empty string.
        /// </summary>
        public string DisplayAs(AvailableDisplay displayType)
        {
            switch (displayType)
            {
                case AvailableDisplay.Name:
                    return _name;

                case AvailableDisplay.Description:
                    return _description;

                case AvailableDisplay.IntelliParameter:
                    return "<span style=\"font-weight: bold; color: #336600\">" + _name + ":  </span>" + _description;
               
                case AvailableDisplay.IntelliMember:
                    return "<span style=\"font-weight: bold; color: #336600\">" + _name + ":  </span>" + _description;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// AvailableFunction.DisplayIntelli calls this to append the active parameter's help below
        /// the signature.
        /// </summary>
        public string DisplayIntelli()
        {
            return this.DisplayAs(AvailableDisplay.IntelliParameter);
        }

        public override string ToString()
        {
            return this.DisplayAs(AvailableDisplay.Name);
        }
        #endregion
    }
}
