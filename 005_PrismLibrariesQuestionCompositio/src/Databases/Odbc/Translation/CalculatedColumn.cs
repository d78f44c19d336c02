/*
 * Represents a computed SQL column. It renders either as a bracketed reference or as its full
 * declaration, and UseDeclaration picks the form. DeclarationColumn, Clone and ReferencesClone all
 * build new instances through the shared ODBC element factory and then copy properties. They
 * differ in which properties they copy and in whether Value is shared, deep-cloned or
 * reference-cloned.
 */
using System;
using System.Collections;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.Odbc.Translation
{
	public sealed class CalculatedColumn : Element, ICalculatedColumn
	{
		private IElement val;
		bool useDeclaration;

		internal CalculatedColumn(IElement val, string name) : base()
		{
			this.useDeclaration=false;
			this.val=val;
			this.Type="Column";
			this.Name=name;
		}

		public bool UseDeclaration
		{
			get
			{
				return this.useDeclaration;
			}

			set
			{
				this.useDeclaration=value;
			}
		}

		public IElement Value
		{
			get
			{
				return this.val;
			}

			set
			{
				this.val = value;
			}
		}

		public override string StringValue()
		{
			// Example: with Name "Total" and a Value rendering a+b, the result is "[Total]" by
			// default and "(a+b) AS [Total]" when UseDeclaration is set.
			if(this.UseDeclaration == true)
			{
				return this.DecalrationValue();
			}
			else
			{
				return ("[" + this.Name + "]");
			}
		}

		public string DecalrationValue()
		{
			// Value must be assigned first: the factory creates calculated columns with a null
			// value, and this dereferences it.
			return ("(" + this.Value.StringValue() + ") AS [" + this.Name + "]");
		}

		/// <summary>
		/// Shares the same Value object rather than cloning it. It also copies Tag and UniqueName,
		/// which Clone and ReferencesClone do not.
		/// </summary>
		public ICalculatedColumn DeclarationColumn()
		{
			OdbcElementFactory ef =  OdbcElementFactory.getSqlServerElementFactory();

			CalculatedColumn calculatedColumn=(CalculatedColumn)ef.CreateElement("CalculatedColumn");

			calculatedColumn.Type=this.Type;
			calculatedColumn.Name=this.Name;
			calculatedColumn.Value=this.Value;
			calculatedColumn.Tag=this.Tag;
			calculatedColumn.UniqueName=this.UniqueName;
			calculatedColumn.Ordinal=this.Ordinal;
			calculatedColumn.UseDeclaration = true;

			return calculatedColumn;
		}

		public override object Clone()
		{
			OdbcElementFactory ef =  OdbcElementFactory.getSqlServerElementFactory();

			CalculatedColumn calculatedColumn=(CalculatedColumn)ef.CreateElement("CalculatedColumn");

			calculatedColumn.Type=this.Type;
			calculatedColumn.Name=this.Name;
			// Deep-clones Value, so the copy's expression can be changed without touching this
			// column's.
			calculatedColumn.Value = (IElement)this.Value.Clone();
			calculatedColumn.Ordinal=this.Ordinal;
			calculatedColumn.TypesExplorer=this.TypesExplorer;
			calculatedColumn.UseDeclaration = this.UseDeclaration;

			return calculatedColumn;
		}

		public override IElement ReferencesClone(System.Collections.ArrayList referencesList, Hashtable index)
		{
			OdbcElementFactory ef =  OdbcElementFactory.getSqlServerElementFactory();

			CalculatedColumn calculatedColumn=(CalculatedColumn)ef.CreateElement("CalculatedColumn");

			calculatedColumn.Type=this.Type;
			calculatedColumn.Name=this.Name;
			calculatedColumn.Value = this.Value.ReferencesClone(referencesList, index);
			calculatedColumn.Ordinal=this.Ordinal;
			calculatedColumn.TypesExplorer=this.TypesExplorer;
			calculatedColumn.UseDeclaration = this.UseDeclaration;

			// Only a column present in index gets its copy added to referencesList, which lets the
			// caller collect the copies of referenced columns.
			if(index.Contains(this) == true)
				referencesList.Add(calculatedColumn);

			return calculatedColumn;
		}
	}
}
