/*
 * A named SQL column whose value is another element, rendered either as a bracketed name reference
 * or as a declaration that computes the value and aliases it. DeclarationColumn, Clone and
 * ReferencesClone each build their copies through the SqlServerElementFactory.
 */
using System;
using System.Collections;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBooks.Translation
{
	public sealed class CalculatedColumn : Element, ICalculatedColumn
	{
		#region Fields

		private IElement val;
		private bool useDeclaration;

		#endregion

		#region Properties

		public bool UseDeclaration
		{
			get
			{
				return useDeclaration;
			}
			set
			{
				useDeclaration = value;
			}
		}

		public IElement Value
		{
			get
			{
				return val;
			}
			set
			{
				val = value;
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// New columns start in reference form, with Type fixed to "Column".
		/// </summary>
		internal CalculatedColumn(IElement val, string name)
		{
			useDeclaration = false;
			this.val = val;
			Type = "Column";
			Name = name;
		}

		#endregion

		/// <summary>
		/// For Name "Total" and a value rendering a+b, reference form gives [Total] and declaration
		/// form gives (a+b) AS [Total].
		/// </summary>
		public override string StringValue()
		{
			if (UseDeclaration)
			{
				return DecalrationValue();
			}
			else
			{
				return "[" + Name + "]";
			}
		}

		/// <summary>
		/// Requires Value to be set. The value's text is wrapped in parentheses so that the alias
		/// applies to the whole expression.
		/// </summary>
		public string DecalrationValue()
		{
			return "(" + Value.StringValue() + ")" + " AS [" + Name + "]";
		}

		/// <summary>
		/// Unlike Clone, this shares the same Value instance instead of copying it. It copies Tag
		/// and UniqueName but not TypesExplorer.
		/// </summary>
		public ICalculatedColumn DeclarationColumn()
		{
			var factory = SqlServerElementFactory.getSqlServerElementFactory();
			CalculatedColumn clone = (CalculatedColumn)factory.CreateElement("CalculatedColumn");
			clone.Type = this.Type;
			clone.Name = this.Name;
			clone.Value = this.Value;
			clone.Tag = this.Tag;
			clone.UniqueName = this.UniqueName;
			clone.Ordinal = this.Ordinal;
			clone.UseDeclaration = true;
			return clone;
		}

		#region ICloneable Members

		public override object Clone()
		{
			var factory = SqlServerElementFactory.getSqlServerElementFactory();
			CalculatedColumn clone = (CalculatedColumn)factory.CreateElement("CalculatedColumn");
			clone.Type = this.Type;
			clone.Name = this.Name;
			// Deep-copies the value, so Value must implement ICloneable; Tag and UniqueName are
			// not carried over.
			clone.Value = (IElement)((ICloneable)Value).Clone();
			clone.Ordinal = this.Ordinal;
			clone.TypesExplorer = this.TypesExplorer;
			clone.UseDeclaration = this.UseDeclaration;
			return clone;
		}

		public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
		{
			var factory = SqlServerElementFactory.getSqlServerElementFactory();
			CalculatedColumn clone = (CalculatedColumn)factory.CreateElement("CalculatedColumn");
			clone.Type = this.Type;
			clone.Name = this.Name;
			clone.Value = Value.ReferencesClone(referencesList, index);
			clone.Ordinal = this.Ordinal;
			clone.TypesExplorer = this.TypesExplorer;
			clone.UseDeclaration = this.UseDeclaration;
			// The value is first copied recursively with the same list and index. The clone is
			// then recorded in referencesList only if this column is present in index.
			if (index.Contains(this))
			{
				referencesList.Add(clone);
			}
			return clone;
		}

		#endregion
	}
}
