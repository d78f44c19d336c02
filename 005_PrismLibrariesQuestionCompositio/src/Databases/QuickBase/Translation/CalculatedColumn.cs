/*
 * Represents a named column whose value is any expression element. It renders either as a
 * bracketed reference to the name or as its full declaration. DeclarationColumn and Clone build
 * new instances through SqlServerElementFactory, and ReferencesClone copies the column while
 * recording copies that the index table asks for.
 */
namespace Prism.Libraries.QuestionComposition.Databases.QuickBase.Translation {

	using System;
	using System.Collections;

	using Prism.Runtime.UAS.AbstractLanguage;

	using Prism.Libraries.QuestionComposition.Databases.Translation;
	using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

	/// <summary>
	/// This class implements a SQL formula column, the formula can be any
	/// SQL expression.
	/// </summary>
	public sealed class CalculatedColumn : Element, ICalculatedColumn {

		private IElement val;
		private bool useDeclaration;

		/// <summary>
		/// New columns start in reference form; callers switch to the declaration through
		/// UseDeclaration or DeclarationColumn.
		/// </summary>
		internal CalculatedColumn(IElement val, string name){
			this.useDeclaration = false;
			this.val = val;
			Type = "Column";
			Name = name;
		}

		/// <summary>
		/// Whether the column is written as its full declaration
		/// </summary>
		public bool UseDeclaration{
			get{ return useDeclaration; }
			set{ useDeclaration = value; }
		}

		/// <summary>
		/// The value of the column
		/// </summary>
		public IElement Value{
			get{ return val; }
			set{ val = value; }
		}

		/// <summary>
		/// With Name "Total" and a value rendering as "a+b", this returns "[Total]", or "(a+b) AS
		/// [Total]" when UseDeclaration is set.
		/// </summary>
		public override string StringValue(){
			if(UseDeclaration)
				return DecalrationValue();
			else
				return "["+Name+"]";
		}

		public string DecalrationValue(){
			return "("+Value.StringValue()+") AS ["+Name+"]"; 
		}

		/// <summary>
		/// The copy shares the same Value object rather than cloning it, copies Tag, UniqueName and
		/// Ordinal, and is always in declaration form.
		/// </summary>
		public ICalculatedColumn DeclarationColumn(){
			SqlServerElementFactory factory = SqlServerElementFactory.getSqlServerElementFactory();
			
			CalculatedColumn eres = (CalculatedColumn)factory.CreateElement("CalculatedColumn");
			eres.Type = Type;
			eres.Name = Name;
			eres.Value = Value;
			eres.Tag  = Tag;
			eres.UniqueName = UniqueName;
			eres.Ordinal = Ordinal;
			eres.UseDeclaration = true;

			return eres;
		}

		/// <summary>
		/// Value is deep-cloned here, but Tag and UniqueName are not copied, so callers such as
		/// Select.ColumnsClone set UniqueName afterwards.
		/// </summary>
		public override object Clone(){
			SqlServerElementFactory factory = SqlServerElementFactory.getSqlServerElementFactory();
			
			CalculatedColumn eres = (CalculatedColumn)factory.CreateElement("CalculatedColumn");
			eres.Type = Type;
			eres.Name = Name;
			eres.Value = (IElement)Value.Clone();
			eres.Ordinal = Ordinal;
			eres.TypesExplorer = TypesExplorer;
			eres.UseDeclaration = UseDeclaration;

			return eres;
		}


		public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
		{
			SqlServerElementFactory factory = SqlServerElementFactory.getSqlServerElementFactory();
		   				
			CalculatedColumn ccres = (CalculatedColumn)factory.CreateElement("CalculatedColumn");
			ccres.Type        = Type;
			ccres.Name        = Name;
			ccres.Value       = Value.ReferencesClone(referencesList, index); 
			ccres.Ordinal     = Ordinal;
			ccres.TypesExplorer = TypesExplorer;
			ccres.UseDeclaration = UseDeclaration;
			
			// The copy is recorded only when this original is a key in index. Because Value was
			// cloned first, copies of nested elements are listed before this one.
			if(index.Contains(this))
				referencesList.Add(ccres);
			return ccres;
		}	
	}
}
