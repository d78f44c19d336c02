/*
 * Loads calculation definitions from the embedded XML resource named by DefinitionPath, one
 * Calculation per Calculation element, and exposes them through the MembersBase lookups. A shared
 * instance is created on first use of Instance. InitToolTips does nothing here, so a calculation's
 * ToolTipDescription stays unset.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
	public class Calculations : MembersBase
	{
		#region Fields

		private static Calculations _instance;

		#endregion // Fields

		#region Constructors
		
		public Calculations()
		{
		}

		public Calculations(List<string> discardCalculationNames)
			: base(discardCalculationNames)
		{
		}

		public Calculations(params Calculation[] calculations)
			: base(calculations)
		{
		}

		public Calculations(IEnumerable<MemberBase> calculations)
			: base(calculations)
		{
		}

		#endregion // Constructors

		#region Properties

		public static Calculations Instance
		{
			get
			{
				// Created lazily on first access, which runs the full XML load; later calls return
				// the same object.
				if (_instance == null)
				{
					_instance = new Calculations();
				}

				return _instance;
			}
		}

		protected override string DefinitionPath { get { return "LanveRel.InformationSourceManager.Expressions.Syntax.Calculations.xml"; } }

		protected override string MemberNode { get { return "Calculation"; } }

		#endregion // Properties

		#region Methods

		protected override void InitToolTips()
		{
		}

		protected override MemberBase GenerateMember(XElement memberXML)
		{
			return new Calculation(memberXML);
		}

		/// <summary>
		/// Uses the list constructor, so filtered result sets start empty instead of reloading the
		/// XML.
		/// </summary>
		protected override MembersBase GenerateMembers()
		{
			return new Calculations(new List<MemberBase>());
		}

		protected override MembersBase GenerateMembers(IEnumerable<MemberBase> members)
		{
			return new Calculations(members);
		}

		#endregion // Methods
	}
}
