/*
 * Holds a literal text value as a translation element and renders it as SQL text, doubling single
 * quotes and wrapping the result in single quotes unless quoting is switched off. Clone builds a
 * new element with the same value, quoting flag, parameters, tags and base members, and
 * deep-clones each non-null parameter value. ReferencesClone does the same but clones parameter
 * values through ReferencesClone. It also appends the copy to the references list when this
 * element is a key in the index table, so callers can collect the copies of the elements they
 * marked.
 */
using System;
using System.Text;
using System.Collections;

using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.SQLite.Translation
{
	/// <summary>
	/// Represents a static string element.
	/// </summary>
	public sealed class StaticStringElement : Element, IStaticStringElement
	{
		private string val;
		/// <summary>
		/// Public field backing the UseQuat property; the constructor sets it to true, so a new
		/// element renders quoted unless a caller turns quoting off.
		/// </summary>
		public bool useQuote;

		internal StaticStringElement(string val, string name)
		{
			this.val = val;
			this.Type = "StaticStringElement";
			this.Name = name;
			this.useQuote = true;
		}

		/// <summary>
		/// Gets or sets the value which represents the string.
		/// </summary>
		/// <returns>String Value</returns>
		public string Value
		{
			get { return this.val; }
			set { this.val = value; }
		}

		/// <summary>
		/// Gets or sets whether quotes ('') should be used.
		/// </summary>
		/// <returns>UseQuote</returns>
		public bool UseQuat
		{
			get { return this.useQuote; }
			set { this.useQuote = value; }
		}

		/// <summary>
		/// Gets the current element string value in SQL slang.
		/// </summary>
		/// <returns>Element Value</returns>
		public override String StringValue()
		{
			// A null Value gives an empty builder, so a null string renders as '' when quoted and
			// as an empty string when not.
			StringBuilder str = new StringBuilder(this.Value);
			if(useQuote)
			{				
				// Doubling each single quote keeps the text a single SQL literal: O'Brien becomes
				// 'O''Brien'.
				str.Replace("'", "''");
				return "'" + str.ToString() + "'";
			}
			else
			{
				// Unquoted output is the raw value, with any single quotes left undoubled.
				return str.ToString();
			}
		}

		public override object Clone()
		{
			// The constructor resets useQuote to true, so the source's flag has to be copied onto
			// the new element afterwards.
			StaticStringElement el = new StaticStringElement(val, this.Name);

			// clone all parameters
			for (int i = 0; i < this.Parameters.Count; i++)
			{
				Parameter parameter = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
				parameter.Optional = this.Parameters[i].Optional;
				parameter.Structure = this.Parameters[i].Structure;
				// A null parameter value stays null in the copy, because Clone is only called on
				// non-null values.
				if (this.Parameters[i].Value != null)
					parameter.Value = (IElement)this.Parameters[i].Value.Clone();
				el.Parameters.Add(parameter);
			}
            
			// clone all tags
			for (int i = 0; i < this.Tags.Count; i++)
			{
				Tag tag = new Tag(this.Tags[i].Name);
				tag.Value = this.Tags[i].Value;
				el.Tags.Add(tag);
			}

			// set all member variables
			el.useQuote = this.useQuote;
			el.Name = this.Name;
			el.Expression = this.Expression;
			el.Type = this.Type;
			el.NumberOfParameters = this.NumberOfParameters;
			el.NumberOfTags = this.NumberOfTags;
			el.TypesExplorer = this.TypesExplorer;

			return el;
		}

		public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
		{
			StaticStringElement el = new StaticStringElement(val, this.Name);

			// clone all parameters
			for (int i = 0; i < this.Parameters.Count; i++)
			{
				Parameter parameter = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
				parameter.Optional = this.Parameters[i].Optional;
				parameter.Structure = this.Parameters[i].Structure;
				if(this.Parameters[i].Value != null)
					parameter.Value = this.Parameters[i].Value.ReferencesClone(referencesList, index);
				el.Parameters.Add(parameter);
			}
            
			// clone all tags
			for(int i = 0; i < this.Tags.Count; i++)
			{
				Tag tag = new Tag(this.Tags[i].Name);
				tag.Value = this.Tags[i].Value;
				el.Tags.Add(tag);
			}

			// set all member variables
			el.useQuote = this.useQuote;
			el.Name = this.Name;
			el.Expression = this.Expression;
			el.Type = this.Type;
			el.NumberOfParameters = this.NumberOfParameters;
			el.NumberOfTags = this.NumberOfTags;
			el.TypesExplorer = this.TypesExplorer;

			// The copy is recorded only when this source element is a key in the index, using the
			// Hashtable's key equality.
			if(index.Contains(this))
				referencesList.Add(el);

			return el;
		}
	}
}
