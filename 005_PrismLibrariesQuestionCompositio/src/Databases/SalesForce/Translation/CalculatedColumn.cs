using System;
using System.Collections;

using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.SalesForce.Translation
{
	/// <summary>
	/// Represents the CalculatedColumn.
	/// </summary>
	sealed public class CalculatedColumn : Element, ICalculatedColumn
	{
		IElement val;
		bool useDeclaration;

		#region "ICalculatedColumn members"

		/// <summary>
		/// Gets or sets a value indicating whether to return declaration version of the column.
		/// </summary>
		/// <value><c>true</c> if <c>DeclaractionColumn</c> is to be returned in place of <c>this</c>;
		/// otherwise, <c>false</c>.</value>
		/// <remarks>In default case <c>UseDeclaration</c> is set false. User must manually set 
		/// it true if he wants to return alternative version.</remarks>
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

		/// <summary>
		/// Gets or sets the value of the column.
		/// </summary>
		/// <value>The value of the column.</value>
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

		/// <summary>
		/// Creates an instance of <see cref="CalculatedColumn"/>.
		/// </summary>
		/// <param name="val">Value of the column.</param>
		/// <param name="name">Name of the column.</param>
		internal CalculatedColumn(IElement val, string name)
		{
			useDeclaration = false;
			this.val = val;

			this.Type = "Column";
			this.Name = name;
		}

		/// <summary>
		/// By default the column renders as its quoted name, for example a column named Total
		/// renders as "Total".
		/// </summary>
		public override string StringValue()
		{
			if (UseDeclaration)
				return DecalrationValue();
			else
				return string.Format("\"{0}\"", Name);
		}

		/// <summary>
		/// Gets the value of this column as if it were declared.
		/// </summary>
		/// <returns>String value of the column as if it were declared.</returns>
		public string DecalrationValue()
		{
			return "(" + Value.StringValue() + ") AS [" + Name + "]";
		}

		/// <summary>
		/// Gets the declaration version of this column.
		/// </summary>
		public ICalculatedColumn DeclarationColumn()
		{
			var elemFactory = SqlServerElementFactory.getSqlServerElementFactory();
			var cc = (CalculatedColumn)(elemFactory.CreateElement("CalculatedColumn"));

			cc.Type = this.Type;
			cc.Name = this.Name;
			cc.Value = this.Value;
			cc.Tag = this.Tag;
			cc.UniqueName = this.UniqueName;
			cc.Ordinal = this.Ordinal;
			cc.UseDeclaration = true;

			return cc;
		}

		/// <summary>
		/// Makes an exact copy of <c>this</c>.
		/// </summary>
		/// <remarks>This method is usually used while planning.</remarks>
		public override object Clone()
		{
			var elemFactory = SqlServerElementFactory.getSqlServerElementFactory();
			var cc = (CalculatedColumn)(elemFactory.CreateElement("CalculatedColumn"));
			
			cc.Type = this.Type;
			cc.Name = this.Name;
			cc.Value = (IElement)this.Value.Clone();
			cc.Ordinal = this.Ordinal;
			cc.TypesExplorer = this.TypesExplorer;
			cc.UseDeclaration = this.UseDeclaration;

			return cc;
		}
	
		/// <summary>
		/// Same as clone but should be used by nonbinding references only.
		/// </summary>
		/// <param name="referencesList">Identifiers to duplicate.</param>
		/// <param name="index">Identifiers to search for.</param>
		/// <returns>Clone of <c>this</c>.</returns>
		public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
		{
			var elemFactory = SqlServerElementFactory.getSqlServerElementFactory();
			var cc = (CalculatedColumn)(elemFactory.CreateElement("CalculatedColumn"));

			cc.Type = this.Type;
			cc.Name = this.Name;
			cc.Value = Value.ReferencesClone(referencesList, index);
			cc.Ordinal = this.Ordinal;
			cc.TypesExplorer = this.TypesExplorer;
			cc.UseDeclaration = this.UseDeclaration;

			//* start identifier processing *//
			if(index.Contains(this))
				referencesList.Add(cc);
			//* end identifier processing *//

			return cc;
		}
	}
}
