/*
 * Represents a column whose value is an expression element. It renders as its bare name, or as
 * "(expression) AS name" when UseDeclaration is set. DeclarationColumn, Clone and ReferencesClone
 * each get a new CalculatedColumn from the shared OracleElementFactory and then copy fields
 * across. They differ in how Value is handled: DeclarationColumn shares it, Clone deep-copies it,
 * and ReferencesClone copies it through the references list and index.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Oracle.Translation
{
	using System.Collections;
	using System;
	using Prism.Runtime.UAS.AbstractLanguage;

	public sealed class CalculatedColumn : Element, Prism.Libraries.QuestionComposition.Databases.Translation.Common.ICalculatedColumn
	{
		IElement val;
		bool useDeclaration;

		/// <summary>
		/// Starts with UseDeclaration off and Type "Column", so StringValue yields just the name
		/// until the flag is set.
		/// </summary>
		internal CalculatedColumn(IElement val, string name)
		{
			useDeclaration = false;
			this.val = val;
			Type = "Column";
			Name = name;
		}

		public bool UseDeclaration
		{
			get { return useDeclaration; }
			set { useDeclaration = value; }
		}

		public IElement Value
		{
			get { return val; }
			set { val = value; }
		}

		public override string StringValue()
		{
			if (UseDeclaration)
				return DecalrationValue();
			return Name;
		}

		/// <summary>
		/// Value must be non-null. Example: with Value rendering a + b and Name TOTAL, this gives
		/// "(a + b) AS TOTAL".
		/// </summary>
		public string DecalrationValue()
		{
			return "(" + Value.StringValue() + ") AS " + Name;
		}

		/// <summary>
		/// Unlike Clone, this copies Tag and UniqueName but not TypesExplorer. It always turns
		/// UseDeclaration on and shares Value by reference, so later changes to the expression show
		/// in both columns.
		/// </summary>
		public Prism.Libraries.QuestionComposition.Databases.Translation.Common.ICalculatedColumn DeclarationColumn()
		{
			OracleElementFactory eFactory = OracleElementFactory.getSqlServerElementFactory();
			CalculatedColumn val = (CalculatedColumn)eFactory.CreateElement("CalculatedColumn");
			val.Type = Type;
			val.Name = Name;
			val.Value = Value;
			val.Tag = Tag;
			val.UniqueName = UniqueName;
			val.Ordinal = Ordinal;
			val.UseDeclaration = true;
			return val;

		}

		#region ICloneable Members

		/// <summary>
		/// Deep clone
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			OracleElementFactory eFactory = OracleElementFactory.getSqlServerElementFactory();
			CalculatedColumn val = (CalculatedColumn)eFactory.CreateElement("CalculatedColumn");
			val.Type = Type;
			val.Name = Name;
			val.Value = (IElement)Value.Clone();
			val.Ordinal = Ordinal;
			val.TypesExplorer = TypesExplorer;
			val.UseDeclaration = UseDeclaration;
			return val;
		}

		#endregion

		/// <summary>
		/// copies an element in flat representation node informations,
		/// all the references to the copied elements are also cloned
		/// and inserted at IElement.References
		/// </summary>
		/// <returns>the cloned element with its references</returns>
		public override Prism.Runtime.UAS.AbstractLanguage.IElement ReferencesClone(ArrayList referencesList, Hashtable index)
		{
			OracleElementFactory eFactory = OracleElementFactory.getSqlServerElementFactory();
			CalculatedColumn val = (CalculatedColumn)eFactory.CreateElement("CalculatedColumn");
			val.Type = Type;
			val.Name = Name;
			val.Value = (IElement)Value.ReferencesClone(referencesList, index);
			val.Ordinal = Ordinal;
			val.TypesExplorer = TypesExplorer;
			val.UseDeclaration = UseDeclaration;
			// The copy is added to referencesList only when this original is a key in index.
			if (index.Contains(this))
				referencesList.Add(val);
			return val;
		}
	}
}
