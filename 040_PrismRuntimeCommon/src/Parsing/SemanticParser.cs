/*
 * Walks a token list through a graph of states, where each state maps token keys to next states
 * and a next state may run a nested SemanticParser. Parse is the top-level walk: it reports each
 * node it creates through tree.OnNewNode and returns only a success flag and messages. SubParse
 * runs the same walk for a nested parser without touching the tree. It hands back its nodes and,
 * through ref arguments, how far it got, so the caller can build one node over the matched tokens.
 * When nothing fits, both walks fall back to the failed sub-parse that got furthest.
 * SuccessfulStates decides whether stopping where the walk ended counts as a match.
 */
#region Namespaces.
#endregion

using System;
using System.Collections.Generic;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Lexing;

namespace Prism.Runtime.Common.Parsing
{
	/// <summary>
	/// Summary description for SemanticParser.
	/// </summary>
	public class SemanticParser
	{
		/// <summary>
		/// Node name for each unmatched token left after Parse's main loop ends; these nodes are
		/// handed only to tree.OnNewNode.
		/// </summary>
		private const string ERROR_NODE_NAME = "ErrorNode";

		private string                   parserName;
		/// <summary>
		/// When true, the first whitespace token is consumed and then ends the walk, so a nested
		/// parser's match cannot span whitespace; in Parse any tokens after it become error nodes.
		/// </summary>
		private bool                     breakOnWhitespace;
		private SemanticParserState      parserInitialState;
		/// <summary>
		/// States in which the walk may stop and count as a match. It starts empty, so it must be
		/// filled through SuccessfulStates before use; otherwise every Parse that uses up its input
		/// reports an unexpected end, and every SubParse returns a failed result.
		/// </summary>
		private SemanticParserStateCollection    parserSuccessfulStates;
		private Stack<ParseTreeNodeCollection>   parserStack;

		/// <summary>
		/// Uses the name "DefaultParserName" and does not stop on whitespace; the other short
		/// constructors fill in whichever of these two is missing.
		/// </summary>
		public SemanticParser(SemanticParserState initialState)
			:this("DefaultParserName", initialState, false)
		{
		}

		public SemanticParser(SemanticParserState initialState, bool breakOnWhitespace)
			:this("DefaultParserName", initialState, breakOnWhitespace)
		{
		}

		public SemanticParser(string name, SemanticParserState initialState)
			:this(name, initialState, false)
		{
		}

		/// <summary>
		/// A null name or initial state throws ArgumentException. The state graph is held by
		/// reference, so changers added to it later still take effect.
		/// </summary>
		public SemanticParser(string name, SemanticParserState initialState, bool breakOnWhitespace)
		{
			// Exceptions.
			if (name == null)
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("name"));
			if (initialState == null)
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("initialState"));

			// Initialisations.
			this.parserName = name;
			this.parserInitialState = initialState;
			this.parserSuccessfulStates = new SemanticParserStateCollection();
			this.parserStack = new Stack<ParseTreeNodeCollection>();
			this.breakOnWhitespace = breakOnWhitespace;
		}

		/// <remarks>
		/// Goal: Parse all tokens.
		/// </remarks>
		internal MainParserResult Parse(TokenCollection tokens, ParseTree tree)
		{
			// Initialisations.
			int						tokenIndex		= 0;
			// Each Parse call starts from InitialState with fresh node and message lists, so
			// nothing carries over between calls; treeNodes is filled along the way, but the nodes
			// reach the caller only through tree.OnNewNode.
			SemanticParserState		parserState		= InitialState;
			ParseTreeNodeCollection	treeNodes		= new ParseTreeNodeCollection();
			ParserMessageCollection	messages		= new ParserMessageCollection();

			// tokenIndex only moves forward, past consumed tokens or past an accepted best match,
			// so the loop ends when the tokens run out or when the current token has neither a
			// transition nor a best match.
			while (tokenIndex < tokens.Count)
			{
				// Skipping whitespace.
				if (tokens[tokenIndex].IsWhitespace)
				{
					// The whitespace token is consumed before the break, so the
					// trailing-whitespace skip below starts after it.
					tokenIndex++;
					if (breakOnWhitespace)
						break;
					continue;
				}


				// Parsing the state.
				SemanticParserStateChangerCollection	changers				= parserState.StateChangers.GetByTokenName(tokens[tokenIndex].Key);
				// Changers are looked up by the token's Key and tried in insertion order. An
				// unknown key yields an empty list, so the loop below is skipped and the
				// best-match fallback decides.
				bool									stateChanged			= false;
				// Best match among failed sub-parses at this token; it is used only if no changer
				// succeeds.
				SemanticParserState						bestMatchNextState		= null;
				ParseTreeNode							bestMatchParseTreeNode	= null;
				ParserMessageCollection					bestMatchMessages		= null;

				// Stops at the first changer that succeeds, so an earlier changer wins when
				// several accept the same token.
				for (int i = 0; (i < changers.Count) && !stateChanged; i++)
				{
					// A state without a sub-parser accepts exactly the current token and cannot
					// fail, so later changers for this key are never tried.
					if (changers[i].NextState.SubParser == null)
					{
						// Simple token parsing.
						parserState = changers[i].NextState;
						stateChanged = true;

						if (parserState.CreatesParseTreeNode)
						{
							// A single-token node, so its start and end index are both tokenIndex.
							ParseTreeNode newTreeNode = new ParseTreeNode(parserState.Name, tokens[tokenIndex].Text, ParseTreeNodeTypes.ValidNode, tokenIndex, tokenIndex);
							newTreeNode.CreatorParser = this;
							newTreeNode.CreatorState = parserState;
							treeNodes.Add(newTreeNode);
							tree.OnNewNode(newTreeNode);
						}

						tokenIndex++;
					}
					else
					{
						// Subparser parsing.
						int subParserStartIndex = tokenIndex;
						int subParserEndIndex = -1;

						// SubParse overwrites tokenIndex with the last token it consumed,
						// whitespace included, and subParserEndIndex with the last non-whitespace
						// token it matched; it sets both on success and on failure.
						SemanticParserResult result = changers[i].NextState.SubParser.SubParse(tokens, ref tokenIndex, ref subParserEndIndex);

						if (result.Success)
						{
							// Successfull subparsing.
							parserState = changers[i].NextState;

							// The node text spans start..end inclusive, hence the +1: a start of 4
							// and an end of 6 take three tokens.
							ParseTreeNode newTreeNode = new ParseTreeNode(parserState.Name, tokens.GetRange(subParserStartIndex, subParserEndIndex - subParserStartIndex + 1).GetText(), ParseTreeNodeTypes.ValidNode, subParserStartIndex, subParserEndIndex);
							newTreeNode.CreatorParser = this;
							newTreeNode.CreatorState = parserState;
							for (int j = 0; j < result.Nodes.Count; j++)
							{
								result.Nodes[j].SetParentNode(newTreeNode);
								newTreeNode.ChildNodes.Add(result.Nodes[j]);
							}

							// Messages from a successful sub-parse still count, so they make the
							// final result unsuccessful.
							for (int j = 0; j < result.Messages.Count; j++)
								messages.Add(result.Messages[j]);

							tree.OnNewNode(newTreeNode);
							treeNodes.Add(newTreeNode);
							// tokenIndex now points at the last token the sub-parse consumed, so
							// the increment below moves to the first unconsumed one.
							stateChanged = true;

							// Skipping the matched token.
							tokenIndex++;
						}
						else
						{
							// Unsuccessfull subparsing

							// Updating the best match.
							if (bestMatchParseTreeNode == null)
							{
								// No best match so far.
								bestMatchParseTreeNode = new ParseTreeNode(changers[i].NextState.Name
									, tokens.GetRange(subParserStartIndex, subParserEndIndex - subParserStartIndex + 1).GetText()
									, ParseTreeNodeTypes.BestMatchNode
									, subParserStartIndex
									, subParserEndIndex);
								bestMatchParseTreeNode.CreatorParser = this;
								bestMatchParseTreeNode.CreatorState = parserState;

								for (int j = 0; j < result.Nodes.Count; j++)
									bestMatchParseTreeNode.ChildNodes.Add(result.Nodes[j]);

								// The first failure is always kept, even one with no nodes, so
								// that a fallback exists.
								bestMatchNextState = changers[i].NextState;
								bestMatchMessages = result.Messages;
							}
							else if (result.Nodes.Count > 0)
							{
								// A later failure replaces the kept one only if it produced nodes
								// and got further. tokenIndex here is where that sub-parse
								// stopped, so if the kept match ends at token 5, a failure that
								// stopped at 7 wins and one that stopped at 5 does not.
								if (tokenIndex > bestMatchParseTreeNode.TokenEndIndex)
								{
									// Found a better match.
									bestMatchParseTreeNode = new ParseTreeNode(changers[i].NextState.Name
										, tokens.GetRange(subParserStartIndex, subParserEndIndex - subParserStartIndex + 1).GetText()
										, ParseTreeNodeTypes.BestMatchNode
										, subParserStartIndex
										, subParserEndIndex);
									bestMatchParseTreeNode.CreatorParser = this;
									bestMatchParseTreeNode.CreatorState = parserState;

									for (int j = 0; j < result.Nodes.Count; j++)
									{
										result.Nodes[j].SetParentNode(bestMatchParseTreeNode);
										bestMatchParseTreeNode.ChildNodes.Add(result.Nodes[j]);
									}

									bestMatchNextState = changers[i].NextState;
									bestMatchMessages = result.Messages;
								}
							}

							// Restoring the previous tokenIndex.
							tokenIndex = subParserStartIndex;
						}
					}
				}

				// No changer accepted the token. Without a best match the walk stops and the
				// remaining tokens are handled below; otherwise the best match is taken as if it
				// had succeeded.
				if (!stateChanged)
				{
					if (bestMatchParseTreeNode == null)
						break;

					// Changing the state.
					parserState = bestMatchNextState;
					// Resumes after the last token the best match covered; an end of 5 resumes at
					// 6.
					tokenIndex = bestMatchParseTreeNode.TokenEndIndex + 1;

					// Informing the user about an error ...
					tree.OnNewNode(bestMatchParseTreeNode);
					treeNodes.Add(bestMatchParseTreeNode);
					for (int i = 0; i < bestMatchMessages.Count; i++)
						messages.Add(bestMatchMessages[i]);
					// The node keeps its own messages in InternalTag as well as adding them to the
					// overall list.
					bestMatchParseTreeNode.InternalTag = bestMatchMessages;
				}
			}

			// Flag.
			bool success = true;
			// Any message, including one from an accepted sub-parse or best match, makes the
			// result unsuccessful.
			if (messages.Count > 0)
				success = false;

			// Skipping all remaining whitespaces.
			while ((tokenIndex < tokens.Count) && tokens[tokenIndex].IsWhitespace)
				tokenIndex++;

			// Finishing up.
			if (tokenIndex < tokens.Count)
			{
				// Unmatched tokens. An error!
				success = false;

				// Adds one error node per leftover token, but only one message in total, and none
				// at all if messages already exist.
				while (tokenIndex < tokens.Count)
				{
					// Creating an error node.
					ParseTreeNode errorNode = new ParseTreeNode(
						ERROR_NODE_NAME,
						tokens[tokenIndex].Text,
						ParseTreeNodeTypes.ErrorNode,
						tokenIndex,
						tokenIndex);
					tree.OnNewNode(errorNode);

					// Informing the messages parser.
					if (messages.Count == 0)
					{
						// If the walk is still in InitialState, nothing matched and the token is
						// reported as unexpected; otherwise a prefix matched and the extra input
						// is reported as where the end was expected.
						if (parserState == InitialState)
							messages.Add(new ParserMessage(ParserMessage.UnexpectedToken(tokens[tokenIndex].Text, Name), tokens[tokenIndex].Offset, tokens[tokenIndex].Offset));
						else
							messages.Add(new ParserMessage(ParserMessage.EndOfFormulaExpected(tokens[tokenIndex].Text), tokens[tokenIndex].Offset, tokens[tokenIndex].Offset));
					}

					// Incrementing index.
					tokenIndex++;
				}
			}
			else
			{
				// All input was consumed, but the walk is still unsuccessful if it stopped in a
				// state not listed in SuccessfulStates.
				if (!SuccessfulStates.Contains(parserState))
				{
					// The message points just past the last token: a last token at offset 10 with
					// text "abc" gives 13, and an empty list gives 0.
					int offset = (tokens.Count == 0) ? 0 : tokens[tokens.Count - 1].Offset + tokens[tokens.Count - 1].Text.Length;
					messages.Add(new ParserMessage(ParserMessage.UnexpectedEndOfFormula(), offset, offset));
					success = false;
				}
			}

			return new MainParserResult(success, messages);
		}

		/// <summary>
		/// Runs the same walk as Parse for a nested parser but never calls tree.OnNewNode.
		/// startIndex comes in as the first token and goes out as the last consumed token;
		/// lastTokenIndex goes out as the last non-whitespace token matched. The caller must pass a
		/// startIndex below tokens.Count.
		/// </summary>
		internal SemanticParserResult SubParse(TokenCollection tokens, ref int startIndex, ref int lastTokenIndex)
		{
			// Initialisations.
			SemanticParserState			parserState				= InitialState;
			ParseTreeNodeCollection		treeNodes				= new ParseTreeNodeCollection();
			ParserMessageCollection		messages				= new ParserMessageCollection();
			int							tokenIndex				= startIndex;

			// We must save the best match values in case we do not do complete match.
			int							bestIndex				= startIndex;
			// bestIndex follows every consumed token, whitespace included, while
			// bestLastTokenIndex follows only matched tokens. For a, whitespace and an unmatched c
			// at 0..2, they end at 1 and 0, so the caller's node covers a and the caller resumes
			// at c.
			int							bestLastTokenIndex		= startIndex;

			SemanticParserState			bestMatchState			= null;
			ParseTreeNode				bestMatchParseTreeNode	= null;
			ParserMessageCollection		bestMatchMessages		= null;

			while (tokenIndex < tokens.Count)
			{
				// Skipping whitespace.
				if(tokens[tokenIndex].IsWhitespace)
				{
					// Whitespace moves bestIndex but not bestLastTokenIndex, so the reported end
					// skips trailing whitespace.
					bestIndex = tokenIndex;
					tokenIndex++;
					if (this.breakOnWhitespace)
						break;
					continue;
				}

				// Parsing the state.
				SemanticParserStateChangerCollection	changers	= parserState.StateChangers.GetByTokenName(tokens[tokenIndex].Key);
				bool									stateChanged		= false;
				// Reset for each token so that a best match from an earlier token is never reused;
				// bestMatchState and bestMatchMessages are read only after this node has been set
				// again.
				bestMatchParseTreeNode = null;

				for (int i = 0; (i < changers.Count) && !stateChanged; i++)
				{
					if (changers[i].NextState.SubParser == null)
					{
						// Simple token parsing.
						parserState = changers[i].NextState;
						stateChanged = true;

						if (parserState.CreatesParseTreeNode)
						{
							ParseTreeNode newTreeNode = new ParseTreeNode(parserState.Name, tokens[tokenIndex].Text, ParseTreeNodeTypes.ValidNode, tokenIndex, tokenIndex);
							newTreeNode.CreatorParser = this;
							newTreeNode.CreatorState = parserState;
							treeNodes.Add(newTreeNode);
						}

						// A single token moves both markers to itself.
						bestIndex = tokenIndex;
						bestLastTokenIndex = tokenIndex;
						tokenIndex++;
					}
					else
					{
						// Subparser parsing.
						int subParserStartIndex = tokenIndex;
						int subParserEndIndex = -1;

						SemanticParserResult result = changers[i].NextState.SubParser.SubParse(tokens, ref tokenIndex, ref subParserEndIndex);

						if (result.Success)
						{
							// Successfull subparsing.
							parserState = changers[i].NextState;

							ParseTreeNode newTreeNode = new ParseTreeNode(parserState.Name, tokens.GetRange(subParserStartIndex, subParserEndIndex - subParserStartIndex + 1).GetText(), ParseTreeNodeTypes.ValidNode, subParserStartIndex, subParserEndIndex);
							newTreeNode.CreatorParser = this;
							newTreeNode.CreatorState = parserState;

							for (int j = 0; j < result.Nodes.Count; j++)
							{
								result.Nodes[j].SetParentNode(newTreeNode);
								newTreeNode.ChildNodes.Add(result.Nodes[j]);

								// If a best match node is retained, the whole following tree is also
								// considered as being best matched.
								if (result.Nodes[j].NodeType == ParseTreeNodeTypes.BestMatchNode)
								{
									// A best-match child marks the whole new node as a best match,
									// even though its sub-parse reported success.
									newTreeNode.NodeType = ParseTreeNodeTypes.BestMatchNode;
								}
							}

							for (int j = 0; j < result.Messages.Count; j++)
								messages.Add(result.Messages[j]);

							treeNodes.Add(newTreeNode);
							stateChanged = true;

							// Saving best match.
							bestIndex = tokenIndex;
							// bestIndex takes where the nested parser stopped, and
							// bestLastTokenIndex takes its last matched token.
							bestLastTokenIndex = subParserEndIndex;

							// Skipping the matched token.
							tokenIndex++;
						}
						else
						{
							// Unsuccessfull subparsing -> Keep best match.

							// Updating the best match.
							if (bestMatchParseTreeNode == null)
							{
								// No best match so far.
								bestMatchParseTreeNode = new ParseTreeNode(changers[i].NextState.Name
									, tokens.GetRange(subParserStartIndex, subParserEndIndex - subParserStartIndex + 1).GetText()
									, ParseTreeNodeTypes.BestMatchNode
									, subParserStartIndex
									, subParserEndIndex);
								bestMatchParseTreeNode.CreatorParser = this;
								bestMatchParseTreeNode.CreatorState = parserState;
								bestMatchParseTreeNode.NodeType = ParseTreeNodeTypes.BestMatchNode;

								for (int j = 0; j < result.Nodes.Count; j++)
									bestMatchParseTreeNode.ChildNodes.Add(result.Nodes[j]);

								bestMatchState = changers[i].NextState;
								bestMatchMessages = result.Messages;
							}
							else if (result.Nodes.Count > 0)
							{
								// Same rule as in Parse: the kept match is replaced only by a
								// failure with nodes that stopped further on.
								if (tokenIndex > bestMatchParseTreeNode.TokenEndIndex)
								{
									// Found a better match.
									bestMatchParseTreeNode = new ParseTreeNode(changers[i].NextState.Name
										, tokens.GetRange(subParserStartIndex, subParserEndIndex - subParserStartIndex + 1).GetText()
										, ParseTreeNodeTypes.BestMatchNode
										, subParserStartIndex
										, subParserEndIndex);
									bestMatchParseTreeNode.NodeType = ParseTreeNodeTypes.BestMatchNode;
									bestMatchParseTreeNode.CreatorParser = this;
									bestMatchParseTreeNode.CreatorState = parserState;

									for (int j = 0; j < result.Nodes.Count; j++)
									{
										result.Nodes[j].SetParentNode(bestMatchParseTreeNode);
										bestMatchParseTreeNode.ChildNodes.Add(result.Nodes[j]);
									}

									bestMatchState = changers[i].NextState;
									bestMatchMessages = result.Messages;
								}
							}

							// Restoring the previous tokenIndex.
							tokenIndex = subParserStartIndex;
						}
					}
				}

				if (!stateChanged)
				{
					// We finish scanning but there is a best match.
					if (bestMatchParseTreeNode == null)
						break;

					// State Transition to partial match.
					parserState = bestMatchState;
					// Resumes after the best match's end, and both markers move to that end so the
					// caller's span includes it.
					tokenIndex = bestMatchParseTreeNode.TokenEndIndex + 1;
					bestLastTokenIndex = bestMatchParseTreeNode.TokenEndIndex;
					bestIndex = bestMatchParseTreeNode.TokenEndIndex;
					treeNodes.Add(bestMatchParseTreeNode);
					for (int i = 0; i < bestMatchMessages.Count; i++)
						messages.Add(bestMatchMessages[i]);
				}
			}

			// Finishing up.
			if (SuccessfulStates.Contains(parserState))
			{
				// SubParser part of a valid token pattern , return successful result.
				startIndex = bestIndex;
				// The markers are written back on success and on failure alike, so the caller's
				// best-match comparison can see how far an unsuccessful run got.
				lastTokenIndex = bestLastTokenIndex;
				return new SemanticParserResult(true, treeNodes, messages);
			}
			else
			{
				// SubParser not part of a valid token pattern , return an unsuccessful result.
				startIndex = bestIndex;
				lastTokenIndex = bestLastTokenIndex;

				// Best match can include nodes.
				SemanticParserResult subParserResult = new SemanticParserResult(false, treeNodes, messages);
				// A message is built only if the walk collected none. It goes into the same
				// collection the result holds, because SemanticParserResult keeps the reference.
				if (messages.Count == 0)
				{
					if (parserState == InitialState)
					{
						// startIndex now holds bestIndex, which is the original start if nothing
						// was consumed, and that token is reported.
						string message	= ParserMessage.UnexpectedToken(tokens[startIndex].Text, Name);
						int index		= tokens[startIndex].Offset;
						int length		= tokens[startIndex].Offset;
						subParserResult.Messages.Add(new ParserMessage(message, index, length));
					}
					else
					{
						// Collects the changers from the current state that lead directly to a
						// successful state, to tell the user what could finish the match.
						SemanticParserStateChangerCollection nextPossibleStates = new SemanticParserStateChangerCollection();
						for (int i = 0; i < parserState.StateChangers.Count; i++)
						{
							if (SuccessfulStates.Contains(parserState.StateChangers[i].NextState))
								nextPossibleStates.Add(parserState.StateChangers[i]);
						}


						// With no candidate or with several, the message only says where the walk
						// stopped: past the last token if input ran out, otherwise at the token
						// tokenIndex rests on.
						if (nextPossibleStates.Count == 0)
						{
							// tokenIndex equals tokens.Count when the input ran out; tokens is
							// non-empty here because the caller started at a valid index.
							if (tokenIndex == tokens.Count)
							{
								string message	= ParserMessage.UnexpectedEndOfFormula();
								int index		= tokens[tokens.Count - 1].Offset + tokens[tokens.Count - 1].Text.Length;
								int length		= tokens[tokens.Count - 1].Offset + tokens[tokens.Count - 1].Text.Length;
								subParserResult.Messages.Add(new ParserMessage(message, index, length));
							}
							else
							{
								// Need to inform about error ...
								string message	= ParserMessage.UnexpectedToken(tokens[tokenIndex].Text, Name);
								int index		= tokens[tokenIndex].Offset;
								int length		= tokens[tokenIndex].Offset;
								subParserResult.Messages.Add(new ParserMessage(message, index, length));
							}
						}
						else if (nextPossibleStates.Count == 1)
						{
							// With exactly one finishing state, its name is reported as what was
							// expected.
							string message	= ParserMessage.StateExpected(nextPossibleStates[0].NextState.Name);
							
							int index;
							int length;
							if (tokenIndex == tokens.Count)
							{
								index = tokens[tokens.Count - 1].Offset + tokens[tokens.Count - 1].Text.Length;
								length = tokens[tokens.Count - 1].Offset + tokens[tokens.Count - 1].Text.Length;
							}
							else
							{
								index = tokens[tokenIndex].Offset;
								length = tokens[tokenIndex].Offset;
							}
							subParserResult.Messages.Add(new ParserMessage(message, index, length));
						}
						else
						{
							if (tokenIndex == tokens.Count)
							{
								string message	= ParserMessage.UnexpectedEndOfFormula();
								int index		= tokens[tokens.Count - 1].Offset + tokens[tokens.Count - 1].Text.Length;
								int length		= tokens[tokens.Count - 1].Offset + tokens[tokens.Count - 1].Text.Length;
								subParserResult.Messages.Add(new ParserMessage(message, index, length));
							}
							else
							{
								// Need to inform about error ...
								string message	= ParserMessage.UnexpectedToken(tokens[tokenIndex].Text, Name);
								int index		= tokens[tokenIndex].Offset;
								int length		= tokens[tokenIndex].Offset;
								subParserResult.Messages.Add(new ParserMessage(message, index, length));
							}
						}
					}
				}

				// The unsuccessful result still carries the nodes built so far, which the caller
				// copies into its best-match node.
				return subParserResult;
			}
		}

		public void Parse(TokenCollection tokens)
		{
		}

		public void InsertAndParse(int index, TokenCollection tokens)
		{
		}

		public void RemoveAndParse(int index, int length)
		{
		}

		// Properties.
		public string Name
		{
			get
			{
				return this.parserName;
			}
		}

		public SemanticParserState InitialState
		{
			get
			{
				return this.parserInitialState;
			}
		}

		public SemanticParserStateCollection SuccessfulStates
		{
			get
			{
				return this.parserSuccessfulStates;
			}
		}
	}
}
