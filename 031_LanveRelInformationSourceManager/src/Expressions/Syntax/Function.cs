/*
 * Describes one built-in function: the MemberBase data plus a TypeGroup read from the Group
 * attribute, which Functions uses to split functions into groups for lookup and tooltips.
 */
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
	public class Function : MemberBase
	{
		#region Fields

		private TypeGroup _functionGroup;

		#endregion // Fields

		#region Constructors

		public Function(string name, string description, ReturnType returnType, TypeGroup functionGroup, FunctionParameters parameters)
			: base(name, description, returnType, parameters)
		{
			FunctionGroup = functionGroup;
		}

		public Function(XElement functionXml)
			: base(functionXml)
		{
			// The Group attribute must be present; SyntaxTools.GetTypeGroup maps its text, and any
			// unmatched text falls back to Textual.
			FunctionGroup = SyntaxTools.GetTypeGroup(functionXml.Attribute("Group").Value);
		}

		#endregion // Constructors

		#region Properties

		public TypeGroup FunctionGroup
		{
			get { return _functionGroup; }
			private set { _functionGroup = value; }
		}

		#endregion // Properties

		#region Methods

		protected override void InitParameters()
		{
			Parameters = new FunctionParameters();
		}

		#endregion // Methods
	}
}
