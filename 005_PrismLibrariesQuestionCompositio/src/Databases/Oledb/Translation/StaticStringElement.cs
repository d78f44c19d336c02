/*
 * Represents a string literal inside a generated SQL statement. StringValue wraps the text in
 * single quotes and doubles any embedded quote, unless quoting has been turned off through
 * useQuote or UseQuat. Clone and ReferencesClone build the same copy of value, name, parameters,
 * tags and quoting flag. Clone copies parameter values through ICloneable. ReferencesClone passes
 * each parameter value through ReferencesClone with the shared referencesList and index. It also
 * records the new copy in referencesList when this element is a key in index.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Oledb.Translation
{
	using System;
    using System.Text;
	using System.Collections;
	using Prism.Libraries.QuestionComposition;
	using Prism.Libraries.QuestionComposition.Databases;
	using Prism.Libraries.QuestionComposition.Databases.Translation;
	using Prism.Runtime.Base.Exceptions;
	using Prism.Runtime.UAS.AbstractLanguage;
	using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

	/// <summary>
	/// Class that represents a static string.
	/// </summary>
	public sealed class StaticStringElement : Element, IStaticStringElement
	{        
		/// <summary>
		/// Private member to store the value
		/// </summary>
		private string val = null;
        /// <summary>
        /// The public field and the UseQuat property read and write the same flag. The constructor
        /// sets it to true, so values are quoted by default.
        /// </summary>
        public bool useQuote;

		/// <summary>
		/// Friend c'tor, used by Factory.
		/// </summary>
		internal StaticStringElement (string val, string name):base()
		{
			this.val = val;
			this.Type = "StaticStringElement";
			this.Name = name;
            useQuote = true;
		}

		#region ElementImplementation

        
		/// <summary>
		/// Property to set/get the string value of the element.
		/// </summary>
		public string Value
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
        public bool UseQuat
        {
            set
            {
                this.useQuote = value;
            }
            get
            {
                return this.useQuote;
            }
        }
		/// <summary>
		/// Builds the StringValue, using specific formatting.
		/// </summary>
		/// <returns>string of the element.</returns>
		public override string StringValue()
		{
            // For example, the value O'Brien with quoting on renders as 'O''Brien'. With quoting
            // off, the raw text is returned unchanged, and any escaping is left to the caller.
            StringBuilder sb = new StringBuilder(this.Value);
            if (useQuote)
            {
                sb.Replace("'", "''");
                return "'" + sb.ToString() + "'";
            }
            return sb.ToString();
		}

		/// <summary>
		/// Makes a deep copy/clone of the element.
		/// </summary>
		/// <returns>A deep copy/clone of the element.</returns>
		public override object Clone()
		{
			StaticStringElement obj = new 
				StaticStringElement(this.val, this.Name);
			// Each parameter is rebuilt, and its value is cloned, so the copy does not share
			// parameter elements with this one. Tags are new objects, but they carry over the same
			// Value.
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
            // The constructor always resets useQuote to true. Without this copy, a clone of an
            // unquoted element would render with quotes.
            obj.useQuote = this.useQuote;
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
			StaticStringElement obj = new 
				StaticStringElement(this.val, this.Name);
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
            obj.useQuote = this.useQuote;

			obj.Name = this.Name;
			obj.Expression = this.Expression;
			obj.Type = this.Type;
			obj.NumberOfParameters = this.NumberOfParameters;
			obj.NumberOfTags = this.NumberOfTags;
			obj.TypesExplorer = this.TypesExplorer;

			// Only elements registered as keys in index have their copy added to referencesList.
			// This lets callers collect the new counterparts of the originals they tracked.
			if ( index.Contains( this ) == true )
			{
				referencesList.Add(obj);
			}
			return obj;
		}
	}
}
