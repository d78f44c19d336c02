/*
 * Carries what one nested SemanticParser.SubParse run produced: whether it ended in a successful
 * state, the nodes it built and the messages it collected. The calling parser either adopts these
 * or keeps them as a best match.
 */
namespace Prism.Runtime.Common.Parsing
{
	using System;
	using Prism.Runtime.Base.Exceptions;
	using Prism.Runtime.Common.Lexing;

	/// <summary>
	/// Summary description for SemanticParserResult.
	/// </summary>
	internal class SemanticParserResult
	{
		private bool						success;
		private ParseTreeNodeCollection		nodes;
		private ParserMessageCollection		messages;

		/// <summary>
		/// Null collections throw ArgumentException; both are stored by reference, so adding to
		/// Messages changes the caller's list.
		/// </summary>
		internal SemanticParserResult(bool success, ParseTreeNodeCollection nodes, ParserMessageCollection messages)
		{
			// Exceptions.
			if (nodes == null)
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("nodes"));
			if (messages == null)
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("messages"));

			// Initialisations.
			this.success = success;
			this.nodes = nodes;
			this.messages = messages;
		}

		// Properties.
		public bool Success
		{
			get
			{
				return this.success;
			}
		}

		public ParseTreeNodeCollection Nodes
		{
			get
			{
				return this.nodes;
			}
		}

		public ParserMessageCollection Messages
		{
			get
			{
				return this.messages;
			}
		}
	}
}
