/*
 * Pairs a token key with the state to move to when a token with that key arrives. The dictionary
 * key it exposes is the same token key, and SemanticParserStateChangerCollection groups changers
 * by it.
 */
namespace Prism.Runtime.Common.Parsing
{
	#region Namespaces.
	using System;
	using Prism.Runtime.Base.Exceptions;
	using Prism.Runtime.Common.Collections;
	#endregion

	/// <summary>
	/// Summary description for SemanticParserStateChanger.
	/// </summary>
	public class SemanticParserStateChanger : IDictionaryElement
	{
		private string changerTokenKey;
		private SemanticParserState changerNextState;

		/// <summary>
		/// Null arguments throw ArgumentException, so every changer has both a key and a target.
		/// </summary>
		public SemanticParserStateChanger(string tokenKey, SemanticParserState nextState)
		{
			// Exceptions.
			if (tokenKey == null)
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("tokenKey"));
			if (nextState == null)
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("nextState"));

			// Initialisations.
			this.changerTokenKey = tokenKey;
			this.changerNextState = nextState;
		}

		// Properties.
		public string TokenKey
		{
			get
			{
				return this.changerTokenKey;
			}
		}

		public SemanticParserState NextState
		{
			get
			{
				return this.changerNextState;
			}
		}

		#region IDictionaryElement Members

		object IDictionaryElement.Key
		{
			get
			{
				return this.changerTokenKey;
			}
		}

		#endregion
	}
}
