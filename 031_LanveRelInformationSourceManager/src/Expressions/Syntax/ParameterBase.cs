/*
 * Base for one parameter of an expression member: a name, a description and a ReturnType, taken
 * from values or from an XML element, with HTML text for parameter hints.
 * MemberBase.DisplayIntelli appends DisplayIntelli's output below the highlighted signature.
 */
using System;
using System.Windows;
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
	public abstract class ParameterBase
	{
		#region Fields

		private string _name;
		/// <summary>
		/// Starts empty, but either constructor overwrites it, with null if null is passed.
		/// </summary>
		private string _description = string.Empty;
		private ReturnType _type;

		#endregion // Fields

		#region Constructors

		public ParameterBase(string name, string description, ReturnType type)
		{
			Name = name;
			Description = description;
			Type = type;
		}

		public ParameterBase(XElement parameterXml)
		{
			// Requires the Name and ReturnType attributes and a Description element; a missing one
			// makes the .Value access throw.
			Name = parameterXml.Attribute("Name").Value;
			Description = parameterXml.Element("Description").Value;
			Type = SyntaxTools.GetReturnType(parameterXml.Attribute("ReturnType").Value);
		}

		#endregion // Constructors

		#region Properties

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

		public ReturnType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		#endregion // Properties

		#region Methods

		public string DisplayAs(DisplayType displayType)
		{
			switch (displayType)
			{
				case DisplayType.Name:
				return _name;

				case DisplayType.Description:
				return _description;

				case DisplayType.IntelliParameter:
				// Both Intelli cases give the same text: the bold name followed by the description
				// appended unchanged.
				return "<span style=\"font-weight: bold; color: #336600\">" + _name + ":  </span>" + _description;

				case DisplayType.IntelliMember:
				return "<span style=\"font-weight: bold; color: #336600\">" + _name + ":  </span>" + _description;

				default:
				return string.Empty;
			}
		}

		public string DisplayIntelli()
		{
			return DisplayAs(DisplayType.IntelliParameter);
		}

		public override string ToString()
		{
			return DisplayAs(DisplayType.Name);
		}

		#endregion // Methods
	}
}
