/*
 * Holds the outcome of one parse: the node list, the tokens that were parsed and the parser's
 * messages. Parse clears nodes and messages, passes itself to the SemanticParser, copies the
 * returned messages and records the tokens. The internal On methods append nodes, and only
 * OnNewNode raises OnNodeAdded with the new node's index.
 */
using System;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Lexing;

namespace Prism.Runtime.Common.Parsing
{
	public class ParseTree
	{
		private SemanticParser parser;
		private ParseTreeNodeCollection parseTreeNodes;
		private TokenCollection parseTreeTokens;
		private bool parserResult;
		private ParserMessageCollection parserMessages;

		public ParseTree(SemanticParser parser)
		{
			// A null parser raises ArgumentException, not ArgumentNullException.
			if (parser == null)
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("parser"));

			this.parseTreeNodes = new ParseTreeNodeCollection();
			this.parser = parser;
			this.parserMessages = new ParserMessageCollection();
		}

		internal void OnNewNode(ParseTreeNode node)
		{
			this.Nodes.Add(node);

			// The index is Count - 1 because the node was just appended at the end.
			if (this.OnNodeAdded != null)
				this.OnNodeAdded(this, new ParseTreeEventArgs(node, this.Nodes.Count - 1));
		}

		internal void OnOldNode(ParseTreeNode node)
		{
			this.Nodes.Add(node);
		}

		internal void OnOldNodeWithShift(ParseTreeNode node)
		{
			this.Nodes.Add(node);
		}

		protected bool Parse(TokenCollection tokens)
		{
			if (tokens == null)
				throw new ArgumentNullException("tokens");

			// Clearing first keeps nodes and messages from an earlier Parse out of this run's
			// results.
			this.Nodes.Clear();
			this.ParseMessages.Clear();

			MainParserResult r = this.parser.Parse(tokens, this);
			bool pr = r.Result;

			for (int i = 0; i < r.Messages.Count; i++)
				this.ParseMessages.Add(r.Messages[i]);

			this.parseTreeTokens = tokens;

			return pr;
		}

		public ParseTreeNodeCollection Nodes
		{
			get
			{
				return this.parseTreeNodes;
			}
		}

		public TokenCollection Tokens
		{
			get
			{
				return this.parseTreeTokens;
			}
		}

		public ParserMessageCollection ParseMessages
		{
			get
			{
				return this.parserMessages;
			}

		}

		public event ParseTreeEventHandler OnNodeAdded;
	}
}
