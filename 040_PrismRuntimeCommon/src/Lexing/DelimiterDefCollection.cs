/*
 * Defines delimiter pairs for the lexer and a keyed collection of them. A DelimiterDef ties a
 * start TokenDef and an end TokenDef to a token key, and carries a TokenDefCollection of tokens
 * that are not to follow it. The collection stores these through DictionaryBase, keyed by the
 * start token's explicit text, so string lookups find a delimiter by how it opens.
 */
namespace Prism.Runtime.Common.Lexing
{
	/// <summary>
	/// Summary description for DelimiterDefCollection.
	/// </summary>
	public class DelimiterDef : Prism.Runtime.Common.Collections.IDictionaryElement
	{
		private TokenDef delimiterStartToken;
		private TokenDef delimiterEndToken;
		private string delimiterTokenKey;
		private TokenDefCollection delimiterNotFollowedBy;

		/// <summary>
		/// A null argument raises ArgumentException rather than ArgumentNullException.
		/// NotFollowedBy always starts empty and is filled through its getter.
		/// </summary>
		public DelimiterDef(TokenDef startToken, TokenDef endToken, string tokenKey)
		{
			if (startToken == null)
			{
				throw new System.ArgumentException(Prism.Runtime.Base.Exceptions.GeneralExceptionStrings.ArgumentCannotBeNull("startToken"));
			}

			if (endToken == null)
			{
				throw new System.ArgumentException(Prism.Runtime.Base.Exceptions.GeneralExceptionStrings.ArgumentCannotBeNull("endToken"));
			}

			if (tokenKey == null)
			{
				throw new System.ArgumentException(Prism.Runtime.Base.Exceptions.GeneralExceptionStrings.ArgumentCannotBeNull("tokenKey"));
			}

			delimiterEndToken = endToken;
			delimiterStartToken = startToken;
			delimiterTokenKey = tokenKey;
			delimiterNotFollowedBy = new TokenDefCollection();
		}

		#region Public Properties
		public TokenDef StartTokenDef
		{
			get { return delimiterStartToken;}
		}

		public TokenDef EndTokenDef
		{
			get { return delimiterEndToken;}
		}

		public string TokenKey
		{
			get { return delimiterTokenKey;}
		}

		public TokenDefCollection NotFollowedBy
		{
			get { return delimiterNotFollowedBy;}
		}
		#endregion

		#region Private Members
		/// <summary>
		/// The dictionary key is the start token's ExplicitValue, not TokenKey, so two delimiters
		/// that open with the same text share one key.
		/// </summary>
		object Prism.Runtime.Common.Collections.IDictionaryElement.Key
		{
			get {return this.StartTokenDef.ExplicitValue;}
		}
		#endregion
	}
	/// <summary>
	/// Summary description for DelimiterDefCollection.
	/// </summary>
	public class DelimiterDefCollection : Prism.Runtime.Common.Collections.DictionaryBase
	{
		/// <summary>
		/// Creates the list and hashtable that the base class uses, and sets caseSensitive to false
		/// before any Add.
		/// </summary>
		public DelimiterDefCollection() : base()
		{
			list = new System.Collections.ArrayList();
			hashtable = new System.Collections.Hashtable();
			caseSensitive = false;
		}

		public void Add(DelimiterDef delimiterDef)
		{
			base.BAdd(delimiterDef);
		}

		public void Clear()
		{
			base.BClear();
		}

		public bool Contains(DelimiterDef delimiterDef)
		{
			return base.BContains(delimiterDef);
		}

		public bool Contains(string startTokenDefExplicitValue)
		{
			return base.BContainsKey(startTokenDefExplicitValue);
		}

		public DelimiterDef this[int index]
		{
			get
			{
				return this.BGetElementAt(index) as DelimiterDef;
			}
		}
		/// <summary>
		/// Yields null instead of throwing when the lookup finds nothing that is a DelimiterDef,
		/// because the as cast does not throw.
		/// </summary>
		public DelimiterDef this[string startTokenDefExplicitValue]
		{
			get
			{
				return this.BGetElementByKey(startTokenDefExplicitValue) as DelimiterDef;
			}
		}

	}
}
