/*
 * Describes one function parameter by its name, description and type, and wraps an array of
 * parameters in a read-only list. A parameter is built either from explicit values or from an XML
 * element whose type comes from its ReturnType attribute. DisplayAs returns the name, the
 * description, or an HTML hint line that AvailableFunction.DisplayIntelli appends under the
 * signature.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;
using System.ComponentModel;
using System.Xml.Linq;

namespace LanveRel.Abacus.UI.Diagram.Transformations.Data
{
    public class FunctionParameter
    {
        private string _name;
        private AvailableTypes _type;
        private string _description = String.Empty;
        //----------------------------------------------------------------------------

        public FunctionParameter(string name, string description, AvailableTypes type)
        {
            _name = name;
            _description = description;
            _type = type;
        }
        
        public FunctionParameter(XElement parameterXml)
        {
            _name = parameterXml.Attribute("Name").Value;
            _description = parameterXml.Element("Description").Value;
            // The parameter's type is read from an attribute named ReturnType, the same attribute
            // name that function elements use.
            _type = Tools.GetAvailableType(parameterXml.Attribute("ReturnType").Value);
        }

        //----------------------------------------------------------------------------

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

		//----------------------------------------------------------------------------

		public string DisplayAs(AvailableDisplay displayType)
		{
			switch (displayType)
			{
				case AvailableDisplay.Name:
					return _name;
				case AvailableDisplay.Description:
			        return _description;
			    // Both hint kinds give identical markup. A parameter "count" shows as a bold green
			    // "count:" followed by its raw description.
			    case AvailableDisplay.IntelliParameter:
			        return @"<span style=""font-weight: bold; color: #336600"">" + _name + @":  </span>" + _description;
			    case AvailableDisplay.IntelliMember:
			        return @"<span style=""font-weight: bold; color: #336600"">" + _name + @":  </span>" + _description;
			    default:
					// Name and Description display kinds are the only ones that return plain text.
					// Every kind not listed returns an empty string.
					return String.Empty;
			}
		}

	    public string DisplayIntelli()
	    {
            return DisplayAs(AvailableDisplay.IntelliParameter);
	    }

		public override string ToString()
		{
			return DisplayAs(AvailableDisplay.Name);
		}

	}

    public class FunctionParameters
	{
		//Members
		private List<FunctionParameter> _parameters;

		//Constructor
		public FunctionParameters(params FunctionParameter[] parameters)
		{
			// The items are copied into a new list, so later changes to the source array do not
			// affect it. A null array throws ArgumentNullException.
			_parameters = new List<FunctionParameter>(parameters);
		}
		public int Count
		{
			get { return _parameters.Count; }
		}
		/// <summary>
		/// There is no setter, so the list cannot change after construction. An index out of range
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		public FunctionParameter this[int index]
		{
			get { return _parameters[index]; }
		}
	}
}
