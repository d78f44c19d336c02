/*
 * Defines token kinds and a keyed collection of them. A TokenDef pairs a key with the explicit
 * text that matches it and a whitespace flag. TokenDefCollection stores them through
 * DictionaryBase keyed by that explicit text, so Contains(string) and the string indexer search by
 * text, not by Key.
 */
namespace Prism.Runtime.Common.Lexing
{
	/// <summary>
	/// Summary description for TokenDefCollection.
	/// </summary>
	public class TokenDef : Prism.Runtime.Common.Collections.IDictionaryElement
	{
		private string defKey;
		private string defExplicitValue;
		private bool defIsWhitespace;

		/// <summary>
		/// A null key or explicitValue raises ArgumentException, while isWhitespace has no
		/// constraint.
		/// </summary>
		public TokenDef(string key, string explicitValue, bool isWhitespace)
		{
			if (key == null)
			{
				throw new System.ArgumentException(Prism.Runtime.Base.Exceptions.GeneralExceptionStrings.ArgumentCannotBeNull("key"));
			}

			if (explicitValue == null)
			{
				throw new System.ArgumentException(Prism.Runtime.Base.Exceptions.GeneralExceptionStrings.ArgumentCannotBeNull("explicitValue"));
			}


			defKey = key;
			defExplicitValue = explicitValue;
			defIsWhitespace = isWhitespace;
		}

		#region Public Properties
		public string Key
		{
			get {return this.defKey;}
		}

		public string ExplicitValue
		{
			get {return this.defExplicitValue;}
		}

		public bool IsWhitespace
		{
			get {return this.defIsWhitespace;}
		}
		#endregion

		#region Private Members
		/// <summary>
		/// This interface Key differs from the public Key property: it returns ExplicitValue, which
		/// is the value the collection indexes on.
		/// </summary>
		object Prism.Runtime.Common.Collections.IDictionaryElement.Key
		{
			get {return this.ExplicitValue;}
		}
		#endregion
	}

	/// <summary>
	/// Summary description for TokenDefCollection.
	/// </summary>
	public class TokenDefCollection : Prism.Runtime.Common.Collections.DictionaryBase
	{
		/// <summary>
		/// Prepares the base list and hashtable and sets caseSensitive to false before any Add.
		/// </summary>
		public TokenDefCollection() : base()
		{
			list = new System.Collections.ArrayList();
			hashtable = new System.Collections.Hashtable();
			caseSensitive = false;
		}

		public void Add(TokenDef tokenDef)
		{
			base.BAdd(tokenDef);
		}

		public bool Contains(TokenDef tokenDef)
		{
			return base.BContains(tokenDef);
		}

		public bool Contains(string explicitPattern)
		{
			return base.BContainsKey(explicitPattern);
		}

		public TokenDef this[int index]
		{
			get
			{
				return this.BGetElementAt(index) as TokenDef;
			}
		}
		public TokenDef this[string explicitValue]
		{
			get
			{
				return this.BGetElementByKey(explicitValue) as TokenDef;
			}
		}
	}
}
