namespace Prism.Libraries.QuestionComposition.Databases.Oledb.Translation
{
	using System;
	using System.Globalization;
	using System.Collections;
	using Prism.Libraries.QuestionComposition;
	using Prism.Libraries.QuestionComposition.Databases;
	using Prism.Libraries.QuestionComposition.Databases.Translation;
	using Prism.Runtime.Base.Exceptions;
	using Prism.Runtime.UAS.AbstractLanguage;
	using Prism.Libraries.QuestionComposition.Databases.Translation.Common;


	/// <summary>
	/// This element represents static numeric value. 
	/// </summary>
	/// <example>Bool Element or an Int element or RealElement</example>
	public sealed class StaticNumericElement : Element, IStaticNumericElement
	{
		/// <summary>
		/// Private member to store the value
		/// </summary>
		private object val = null;

		/// <summary>
		/// Friend c'tor, used by Factory.
		/// </summary>
		internal StaticNumericElement (object val, string name):base()
		{
			this.val = val;
			this.Type = "StaticNumericElement";
			this.Name = name;
		}

		#region ElementImplementation

		/// <summary>
		/// Property to set/get the string value of the element.
		/// </summary>
		public object Value
		{
			set
			{
				this.val = value;
			}
			get
			{
				return this.val;
			}
		}


		/// <summary>
		/// Builds the StringValue, using specific formatting.
		/// </summary>
		/// <returns>string of the element.</returns>
		public override string StringValue()
		{
			return Databases.Translation.Helpers.FormatStaticNumber(Value);
		}

		/// <summary>
		/// Makes a deep copy/clone of the element.
		/// </summary>
		/// <returns>A deep copy/clone of the element.</returns>
		public override object Clone()
		{
			// Parameter values are cloned one by one, but tag values are shared with the original.
			StaticNumericElement obj = new 
				StaticNumericElement(this.val, this.Name);
			for (int i=0;i<this.Parameters.Count;i++)
			{
				Parameter param = new Parameter (this.Parameters[i].Name, this.Parameters[i].Type);
				param.Optional = this.Parameters[i].Optional;
				param.Structure = this.Parameters[i].Structure;
				if (this.Parameters[i].Value != null)
				{
					param.Value = (IElement)((ICloneable)this.Parameters[i].Value).Clone();
				}
				obj.Parameters.Add (param);
			}
			for (int i=0;i<this.Tags.Count;i++)
			{
				Tag tag = new Tag (this.Tags[i].Name);
				tag.Value = this.Tags[i].Value;
				obj.Tags.Add(tag);
			}
			obj.Name = this.Name;
			obj.Expression = this.Expression;
			obj.Type = this.Type;
			obj.NumberOfParameters = this.NumberOfParameters;
			obj.NumberOfTags = this.NumberOfTags;
			obj.TypesExplorer = this.TypesExplorer;
			return (obj);	
		}

		#endregion ElementImplementation

		public override IElement ReferencesClone( ArrayList referencesList, Hashtable index )
		{
			StaticNumericElement obj = new 
				StaticNumericElement(this.val, this.Name);
			for (int i=0;i<this.Parameters.Count;i++)
			{
				Parameter param = new Parameter (this.Parameters[i].Name, this.Parameters[i].Type);
				param.Optional = this.Parameters[i].Optional;
				param.Structure = this.Parameters[i].Structure;
				if (this.Parameters[i].Value != null)
				{
					param.Value = this.Parameters[i].Value.ReferencesClone( referencesList, index );
				}
				obj.Parameters.Add (param);
			}
			for (int i=0;i<this.Tags.Count;i++)
			{
				Tag tag = new Tag (this.Tags[i].Name);
				tag.Value = this.Tags[i].Value;
				obj.Tags.Add(tag);
			}
			obj.Name = this.Name;
			obj.Expression = this.Expression;
			obj.Type = this.Type;
			obj.NumberOfParameters = this.NumberOfParameters;
			obj.NumberOfTags = this.NumberOfTags;
			obj.TypesExplorer = this.TypesExplorer;

			// Only originals that are keys in index put their copy into referencesList.
			if ( index.Contains( this ) == true )
			{
				referencesList.Add(obj);
			}
			return obj;
		}
	}
}
