/*
 * Rebuilds a calculation formula from XML: the FormulaString attribute, then a dimension node and
 * a numeric expression node, then an optional BoundObjects element of alternating Key and Value
 * entries. Nested nodes become objects through readers chosen by element name in GetGenericReader,
 * each built with the same session and data source name. The read order must match the order in
 * which the formula writer emits these nodes, since every step consumes elements from the shared
 * XML reader.
 */
using System;
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.UalClient;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	public class CalculationFormulaReader : GenericReader
	{
		#region Private members

		private UalSession session;
		private string dataSourceName;

		#endregion

		/// <summary>
		/// Both arguments are required because they are handed to each nested reader that resolves
		/// dimensions, levels, members and other metadata.
		/// </summary>
		public CalculationFormulaReader(UalSession session, string dataSourceName)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			if (dataSourceName == null)
				throw new ArgumentNullException("dataSourceName");

			this.session = session;
			this.dataSourceName = dataSourceName;
		}

		protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
		{
			string formulaString = startElementAttributes["FormulaString"];

			//Read the dimension
			IDimension dimension = (IDimension) this.ReadNode("Dimension", context);

			//Read numeric expression
			INumericExpression numericExpression = (INumericExpression) this.ReadNode("Expression", context);

			// Created before the bound objects are read so they can be added straight into its
			// BoundObjects collection.
			CalculationFormula calcFormula = new CalculationFormula(dimension, formulaString, numericExpression);
			
			//Read bound objects
			if (this.xtr.Name == "BoundObjects")
			{
				if (this.xtr.IsEmptyElement)
					this.xtr.ReadStartElement();   //Read start element and continue
				else
				{
					this.xtr.ReadStartElement();   //Read BoundObjects' start element
					// Each pass consumes one Key element holding a unique name and then one Value
					// node; the loop ends at the closing BoundObjects tag, so two Key and Value
					// pairs add two entries.
					while (this.xtr.NodeType != System.Xml.XmlNodeType.EndElement)
					{
						this.xtr.ReadStartElement("Key");                  //Next element should be "Key"
						string bindableUniqueName = this.xtr.ReadString(); //Read key value
						this.xtr.ReadEndElement();                         //Read Key's end element
						object bindableValue = this.ReadNode("Value", context); //Read "Value" node

						calcFormula.BoundObjects.Add(bindableUniqueName, bindableValue); //Create a key-value pair
					}
					this.xtr.ReadEndElement();     //Read BoundObjects' end element
				}
			}
			else
				calcFormula.HasBoundObjects = false;

			return calcFormula;
		}

		protected override GenericReader GetGenericReader(string nodeName)
		{
			switch (nodeName)
			{
				case "Dimension": return new DimensionReader(this.session, this.dataSourceName);
				case "CalendarTimeDimension": return new CalendarTimeDimensionReader(this.session, this.dataSourceName);
				case "Level": return new LevelReader(this.session, this.dataSourceName);
				case "Member":
				case "VirtualMember":
				case "AllMember":
				case "EmptyMember":
					return new MemberReader(this.session, this.dataSourceName);
				case "Measure": return new MeasureReader(this.session, this.dataSourceName);
				case "CalculatedMember": return new CalculatedMemberReader(this.session, this.dataSourceName);
				case "Set": return new SetReader(this.session, this.dataSourceName);
				case "Slicer": return new SlicerReader(this.session, this.dataSourceName);
				case "Function": return new FunctionReader(this.session, this.dataSourceName);
				case "StaticNumber": return new StaticNumberReader();
				case "StaticString": return new StaticStringReader();
				case "Operator": return new OperatorReader(this.session, this.dataSourceName);
				case "MeasuredValue": return new MeasuredValueReader(this.session, this.dataSourceName);

				default:
					// Compared in the default branch rather than as a case label, at run time.
					if (nodeName == AssignablesPlaceholderWriter.XmlRoot)
						return new AssignablesPlaceholderReader();
					// Names not handled here fall back to the base reader's own lookup.
					return base.GetGenericReader(nodeName);
			}
		}
	}
}
