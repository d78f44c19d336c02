using System;
using System.Collections;


using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer2005.Translation
{
	/// <summary>
	/// Represents a calculated column.
	/// </summary>
	public sealed class CalculatedColumn : Element, ICalculatedColumn
	{
		private IElement val;
		private Boolean useDeclaration;

		internal CalculatedColumn(IElement val, string name)
		{
			// New columns render as a bare [Name] reference until UseDeclaration is set.
			this.useDeclaration = false;
			this.val = val;
			this.Type = "Column";
			this.Name = name;
		}

		/// <summary>
		/// Gets or sets whether to use the column in a declaration statement.
		/// </summary>
		public Boolean UseDeclaration
		{
			get { return this.useDeclaration; }
			set { this.useDeclaration = value; }
		}

		/// <summary>
		/// Gets or sets the inner value of the column.
		/// The value stored here is the definition of the column.
		/// </summary>
		public IElement Value
		{
			get { return this.val; }
			set { this.val = value; }
		}

		/// <summary>
		/// Gets the current element string value in SQL slang.
		/// </summary>
		/// <returns>Element Value</returns>
		public override String StringValue()
		{
			// A declaration gives "(expr) AS [Name]" for a select list, and a reference gives
			// "[Name]", e.g. Value a+b and Name Total give "(a+b) AS [Total]" or "[Total]".
			if(this.UseDeclaration)
				return this.DecalrationValue();
			else
				return "[" + this.Name + "]";
		}

		public string DecalrationValue()
		{
			// Value must be set, because its StringValue is called here.
			return "(" + this.Value.StringValue() + ") AS [" + this.Name + "]";
		}
 
		/// <summary>
		/// Returns a declaring copy that shares the same Value object, so changes to that inner
		/// element show up in both columns.
		/// </summary>
		public ICalculatedColumn DeclarationColumn()
		{
			SqlServer2005ElementFactory factory = SqlServer2005ElementFactory.getSqlServerElementFactory();
			CalculatedColumn c = (CalculatedColumn) factory.CreateElement("CalculatedColumn");
			c.Type = this.Type;
			c.Name = this.Name;
			c.Value = this.Value;
			c.Tag = this.Tag;
			c.UniqueName = this.UniqueName;
			c.Ordinal = this.Ordinal;
			c.UseDeclaration = true;
			return c;
		}

		public override object Clone()
		{
			SqlServer2005ElementFactory factory = SqlServer2005ElementFactory.getSqlServerElementFactory();
			CalculatedColumn c = (CalculatedColumn) factory.CreateElement("CalculatedColumn");
			c.Type = this.Type;
			c.Name = this.Name;
			// Unlike DeclarationColumn, the inner definition is deep-cloned here; Value must not
			// be null.
			c.Value = (IElement) this.Value.Clone();
			c.Ordinal = this.Ordinal;
			c.TypesExplorer = this.TypesExplorer;
			c.UseDeclaration = this.UseDeclaration;
			return c;
		}

		public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
		{
			SqlServer2005ElementFactory factory = SqlServer2005ElementFactory.getSqlServerElementFactory();
			CalculatedColumn c = (CalculatedColumn) factory.CreateElement("CalculatedColumn");
			c.Type = this.Type;
			c.Name = this.Name;
			c.Value = this.Value.ReferencesClone(referencesList, index);
			c.Ordinal = this.Ordinal;
			c.TypesExplorer = this.TypesExplorer;
			c.UseDeclaration = this.UseDeclaration;

			// The copy is recorded only when this original is in the index.
			if(index.Contains(this))
				referencesList.Add(c);

			return c;
		}
	}
}
