/*
 * Writes a calculation formula as a Formula element carrying its FormulaString attribute, followed
 * by the dimension, the expression root and a BoundObjects element. This child order is the order
 * in which the formula reader consumes them.
 */
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	/// <summary>
	/// Writes <see cref="CalculationFormula"/> objects that are associated with calculated members.
	/// </summary>
	/// <seealso cref="CalculationFormula"/>
	public class CalculationFormulaWriter : GenericWriter 
	{
		#region Constants

		internal const string START_ELEMENT = "Formula";

		internal const string NODE_DIMENSION = "Dimension";
		internal const string NODE_EXPRESSION = "Expression";
		internal const string ATTR_FORMULASTRING = "FormulaString";
		internal const string NODE_BOUNDOBJECTS = "BoundObjects";
		internal const string NODE_KEY = "Key";
		internal const string NODE_VALUE = "Value";

		#endregion
		
		#region GenericWriter overrides

		protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
		{
			this.xtw.WriteStartElement(START_ELEMENT);
		}

		protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
		{
			var calcFormula = (CalculationFormula) o;
			this.xtw.WriteAttributeString(ATTR_FORMULASTRING, calcFormula.FormulaString);
			return true;
		}

		protected override void WriteContent(object o, SerializationContext context, SerializationType type)
		{
			var calcFormula = (CalculationFormula) o;
			this.WriteNode(NODE_DIMENSION, calcFormula.Dimension, context, type);
			this.WriteNode(NODE_EXPRESSION, calcFormula.NumericExpressionRootObject, context, type);

			// BoundObjects is written even when empty, so formulas written here always read back
			// as having bound objects.
			this.xtw.WriteStartElement(NODE_BOUNDOBJECTS);
			// Iterated by index so each key and its value come out as adjacent Key and Value
			// elements, e.g. two entries give Key, Value, Key, Value.
			for (int i = 0; i < calcFormula.BoundObjects.Count; i++)
			{
				string key = calcFormula.BoundObjects.GetKey(i);
				this.xtw.WriteStartElement(NODE_KEY);        //Write "Key" element
				this.xtw.WriteString(key);                   // Write key value (unique name)
				this.xtw.WriteEndElement();                  //Write end element "/Key"

				// An entry that is not an IAssignable is passed on as null.
				IAssignable bindableValue = calcFormula.BoundObjects[i] as IAssignable;
				this.WriteNode(NODE_VALUE, bindableValue, context, type);
			}
			this.xtw.WriteEndElement();
		}
		#endregion
	}
}
