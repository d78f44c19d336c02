/*
 * Turns formula text into a flat list of tokens and keeps that list current as text is inserted or
 * removed. The text itself lives in a StringBuilder, and every token records its offset into it.
 * Insert and Remove edit the text, then rescan only from the token at the edit point. The rescan
 * goes back to an opening delimiter when the edit falls inside a delimited span. It stops once a
 * freshly scanned token lines up with an old one shifted by the edit length. The fresh run then
 * replaces the old tokens it covers, and the offsets of the tokens after it are shifted.
 */
using System;
using System.Text;
using System.Collections;

namespace Prism.Runtime.Common.Lexing
{
	/// <summary>
	/// The tokenizer is responsible for converting formulas into
	/// tokens that can later be executed and parsed. It is a lot
	/// like a language that is very dynamic.
	/// </summary>
	public class Tokenizer
	{
		/// <summary>
		/// Key given to each single character of a word that starts with a non-digit and is not a
		/// word definition.
		/// </summary>
		public const string DEFAULT_TOKEN_KEY = "DefaultToken";
		/// <summary>
		/// Key given to each digit in a leading run of digits.
		/// </summary>
		public const string DEFAULT_DIGIT_KEY = "DigitToken";

		/// <summary>
		/// Definition sets consulted by every scan; tokens already built are not rescanned when
		/// these change.
		/// </summary>
		private TokenDefCollection tokenizerNonWordTokenDefinitions;
		private TokenDefCollection tokenizerWordTokenDefinitions;
		/// <summary>
		/// Token list kept in text order, with offsets into tokenizerString.
		/// </summary>
		private TokenCollection tokenizerTokens;
		private DelimiterDefCollection tokenizerDelimiters;
		
		/// <summary>
		/// Full current text; Insert and Remove edit it before rescanning.
		/// </summary>
		private StringBuilder tokenizerString;

		/// <summary>
		/// Initializes a new instance of the Tokenizer class.
		/// </summary>
		public Tokenizer()
		{
			tokenizerNonWordTokenDefinitions = new TokenDefCollection();
			tokenizerWordTokenDefinitions = new TokenDefCollection();
			tokenizerDelimiters = new DelimiterDefCollection();
			tokenizerTokens = new TokenCollection();
			tokenizerString = new StringBuilder();
		}

		/// <summary>
		/// Collects characters from index until one whose one-character substring is a key in
		/// NonWordTokenDefinitions, or the end of str. Only single-character non-word keys end a
		/// word, so "ab&lt;=c" stops at '&lt;' only if "&lt;" itself is defined.
		/// </summary>
		private string GetWordAt(int index, string str)
		{
			StringBuilder result = new StringBuilder();

			for(int i = index; i < str.Length; i++)
			{
				if(NonWordTokenDefinitions.Contains(str.Substring(i, 1)))
				{
					break;
				}
				
				result.Append(str[i]);
			}

			return result.ToString();
		}

		/// <summary>
		/// Case-insensitive test of whether tokenDef.ExplicitValue appears in str starting at
		/// index.
		/// </summary>
		private bool MatchToken(int index, string str, TokenDef tokenDef)
		{
			// A value running past the end never matches: index 3 with "AND" in a 5-character
			// string gives 3 + 3 > 5.
			if(index + tokenDef.ExplicitValue.Length > str.Length)
			{
				return false;
			}

			if(str.Substring(index, tokenDef.ExplicitValue.Length).ToLower() == tokenDef.ExplicitValue.ToLower())
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Scans the whole string from 0 and appends tokens to Tokens. Each pass of the while loop
		/// emits one construct: a delimited span, a non-word token, a word token, a run of default
		/// characters, or a run of digits.
		/// </summary>
		private void Tokenize(string str)
		{
			int index = 0, i, j;
			Stack TokenStack = new Stack();

			while(index < str.Length)
			{
				DelimiterDef delimiter = null;
				
				// Delimiter definitions are tried in collection order, and the first whose start
				// matches wins.
				for(i = 0; i < DelimiterDefinitions.Count && delimiter == null; i++)
				{
					if(MatchToken(index, str, DelimiterDefinitions[i].StartTokenDef))
					{
						delimiter = DelimiterDefinitions[i];
					}
				}

				if(delimiter != null)
				{
					// Emits the start delimiter; the body and end tokens that follow are flagged
					// differently so later edits can recognise a delimited triple.
					Tokens.Add(new Token(delimiter.StartTokenDef.Key, 
						str.Substring(index, delimiter.StartTokenDef.ExplicitValue.Length), index,
						false, false, true, false));
					
					bool openedDelimiter = true;
					int StringOffset = index + delimiter.StartTokenDef.ExplicitValue.Length;
					index += delimiter.StartTokenDef.ExplicitValue.Length;
					
					// The for-increment also runs after the end is found, so on exit index is one
					// past where the end token starts. For "'ab'" with quote start and end, the
					// end matches at 3 and index leaves as 4.
					for(; index < str.Length && openedDelimiter != false; index++)
					{
						if(MatchToken(index, str, delimiter.EndTokenDef))
						{
							openedDelimiter = false;

							// A NotFollowedBy match after the end keeps the span open and skips
							// the end. With end "'" not followed by "'", in "'a''b'" the "''" at 2
							// is kept and the span closes at 5.
							for(j = 0; j < delimiter.NotFollowedBy.Count; j++)
							{
								if(MatchToken(index +
									delimiter.EndTokenDef.ExplicitValue.Length, str,
									delimiter.NotFollowedBy[j]))
								{
									openedDelimiter = true;
									index += delimiter.EndTokenDef.ExplicitValue.Length;
									
									break;
								}
							}
						}
					}
					
					// Unterminated span: the rest of the string becomes the body, with no body
					// token if nothing follows the start and with no end token at all.
					if(openedDelimiter)
					{
						string temp = str.Substring(StringOffset, str.Length - StringOffset);

						if(temp != string.Empty)
						{
							Tokens.Add(new Token(delimiter.TokenKey, temp,
								StringOffset, false, true, false, false));
						}
					}
					else
					{
						// Body length is index - 1 - StringOffset. "'ab'" gives Substring(1, 2) =
						// "ab", and the end token sits at index - 1 = 3.
						Tokens.Add(new Token(delimiter.TokenKey,
							str.Substring(StringOffset, index - 1 - StringOffset),
							StringOffset,
							false, true, false, false));
						
						Tokens.Add(new Token(delimiter.EndTokenDef.Key,
							str.Substring(index - 1, delimiter.EndTokenDef.ExplicitValue.Length),
							index - 1,
							false, false, false, true));
					}
				}
				else
				{
					bool foundToken = false;
					
					// The first matching non-word definition in collection order wins, so a longer
					// value such as "<=" has to be listed before "<" to be seen.
					for(i = 0; i < NonWordTokenDefinitions.Count; i++)
					{
						if(MatchToken(index, str, NonWordTokenDefinitions[i]))
						{
							Tokens.Add(new Token(NonWordTokenDefinitions[i].Key, str.Substring(index, NonWordTokenDefinitions[i].ExplicitValue.Length),
								index, NonWordTokenDefinitions[i].IsWhitespace, false, false, false));
							index += NonWordTokenDefinitions[i].ExplicitValue.Length;
							
							foundToken = true;
							break;
						}
					}
					
					if(!foundToken)
					{
						// Nothing matched here, so the text up to the next non-word character is
						// looked up as a whole word.
						string temp = GetWordAt(index, str);

						// The token text is cut to the definition's ExplicitValue length, but
						// index advances by the length of the word found.
						if(WordTokenDefinitions.Contains(temp))
						{
							Tokens.Add(new Token(WordTokenDefinitions[temp].Key,
								str.Substring(index, WordTokenDefinitions[temp].ExplicitValue.Length), index, 
								WordTokenDefinitions[temp].IsWhitespace, false, false, false));
							index += temp.Length;
						}

						// if temp[0] is not a number then give
						// it the default handling
						else if(temp[0] < '0' || temp[0] > '9')
						{
							// An unknown word starting with a non-digit yields one default token
							// per character, each with its own offset.
							for(i = 0; i < temp.Length; i++)
							{
								Tokens.Add(new Token(DEFAULT_TOKEN_KEY,
									temp.Substring(i, 1), index + i, false, false, false, false));
							}
							
							index += temp.Length;
						}
						
						// loop through and find out the
						// range of numbers... DigitToken
						// will capture for us
						else
						{
							// Only the leading digit run is consumed: "12ab" gives digit tokens
							// for 1 and 2, and the next pass turns "ab" into default tokens.
							for(i = 0; i < temp.Length && temp[i] >= '0' && temp[i] <= '9'; i++)
							{
								Tokens.Add(new Token(DEFAULT_DIGIT_KEY,
									temp[i].ToString(), index + i, false, false, false, false));
							}

							index += i;
						}
					}
				}

				if(Tokens[Tokens.Count - 1].IsFunction)
				{
					TokenStack.Push(Tokens[Tokens.Count - 1]);
				}
			}
		}

		/// <summary>
		/// Inserts str into the text at offset and rescans incrementally, using the same scan as
		/// Tokenize but collecting each construct in tempTokens.
		/// </summary>
		private void InsertAndTokenize(int offset, string str)
		{
			// offset may equal the text length, which appends.
			if(offset > tokenizerString.Length)
			{
				throw new ArgumentOutOfRangeException("offset");
			}

			if(offset < 0)
			{
				throw new ArgumentOutOfRangeException("offset");
			}

			if(str == null || str.Length == 0)
			{
				return;
			}

			int startIndex;
			int index;

			// With no tokens yet, the whole text is scanned from 0.
			if(Tokens.Count == 0)
			{
				startIndex = 0;
				index = 0;
			}
			else
			{
				// An offset with no token at it, such as the end of the text, starts the rescan at
				// the last token.
				Token firstApplicableToken = Tokens.FindTokenAt(offset);
				
				if(firstApplicableToken == null)
				{
					firstApplicableToken = Tokens.LastToken;
				}
			
				startIndex = Tokens.IndexOf(firstApplicableToken);

				// Inside a delimited span the rescan starts at its opening delimiter: two back
				// from a close delimiter, one back from a body token.
				if(Tokens[startIndex].IsCloseDelimiter)
				{
					startIndex -= 2;
				}
				else if(Tokens[startIndex].IsDelimited)
				{
					startIndex -= 1;
				}
		
				index = Tokens[startIndex].Offset;
			}

			// index was taken from the old token offsets before this insert, and those offsets
			// still hold for text before offset.
			tokenizerString.Insert(offset, str);
			
			string buffer = tokenizerString.ToString();
			TokenCollection newTokens = new TokenCollection();
			int i, j;
			
			while(index < buffer.Length)
			{
				DelimiterDef delimiter = null;
				
				for(i = 0; i < DelimiterDefinitions.Count && delimiter == null; i++)
				{
					if(MatchToken(index, buffer, DelimiterDefinitions[i].StartTokenDef))
					{
						delimiter = DelimiterDefinitions[i];
					}
				}

				TokenCollection tempTokens = new TokenCollection();

				if(delimiter != null)
				{
					tempTokens.Add(new Token(delimiter.StartTokenDef.Key, 
						buffer.Substring(index, delimiter.StartTokenDef.ExplicitValue.Length), 
						index, false, false, true, false));
					
					bool openedDelimiter = true;
					int StringOffset = index + delimiter.StartTokenDef.ExplicitValue.Length;
					index += delimiter.StartTokenDef.ExplicitValue.Length;
						
					for(; index < buffer.Length && openedDelimiter != false; index++)
					{
						if(MatchToken(index, buffer, delimiter.EndTokenDef))
						{
							openedDelimiter = false;

							for(j = 0; j < delimiter.NotFollowedBy.Count; j++)
							{
								if(MatchToken(index + delimiter.EndTokenDef.ExplicitValue.Length,
									buffer, delimiter.NotFollowedBy[j]))
								{
									openedDelimiter = true;
									index += delimiter.EndTokenDef.ExplicitValue.Length;
									break;
								}
							}
						}
					}

					if(openedDelimiter)
					{
						string temp = buffer.Substring(StringOffset, buffer.Length - StringOffset);

						if(temp != string.Empty)
						{
							tempTokens.Add(new Token(delimiter.TokenKey, temp,
								StringOffset, false, true, false, false));
						}
					}
					else
					{
						tempTokens.Add(new Token(delimiter.TokenKey,
							buffer.Substring(StringOffset, index - 1 - StringOffset),
							StringOffset,
							false, true, false, false));
						
						tempTokens.Add(new Token(delimiter.EndTokenDef.Key,
							buffer.Substring(index - 1, delimiter.EndTokenDef.ExplicitValue.Length),
							index - 1,
							false, false, false, true));
					}
				}
				else
				{
					bool foundToken = false;
					
					for(i = 0; i < NonWordTokenDefinitions.Count; i++)
					{
						if(MatchToken(index, buffer, NonWordTokenDefinitions[i]))
						{
							tempTokens.Add(new Token(NonWordTokenDefinitions[i].Key, 
								buffer.Substring(index, NonWordTokenDefinitions[i].ExplicitValue.Length),
								index, NonWordTokenDefinitions[i].IsWhitespace, false, false, false));
							index += NonWordTokenDefinitions[i].ExplicitValue.Length;
							
							foundToken = true;
							break;
						}
					}
					
					if(!foundToken)
					{
						string NewWord = GetWordAt(index, buffer);

						if(WordTokenDefinitions.Contains(NewWord))
						{
							tempTokens.Add(new Token(WordTokenDefinitions[NewWord].Key,
								buffer.Substring(index, WordTokenDefinitions[NewWord].ExplicitValue.Length), 
								index, WordTokenDefinitions[NewWord].IsWhitespace, false, false, false));
							index += NewWord.Length;
						}
						else if(NewWord[0] < '0' || NewWord[0] > '9')
						{
							for(i = 0; i < NewWord.Length; i++)
							{
								tempTokens.Add(new Token(DEFAULT_TOKEN_KEY,
									NewWord.Substring(i, 1), index + i, false, false, false, false));
							}
							
							index += NewWord.Length;
						}
						else
						{
							for(i = 0; i < NewWord.Length && NewWord[i] >= '0' && NewWord[i] <= '9'; i++)
							{
								tempTokens.Add(new Token(DEFAULT_DIGIT_KEY,
									NewWord[i].ToString(), index + i, false, false, false, false));
							}

							index += i;
						}
					}
				}

				// Resync check: once a new construct ends after offset + str.Length, its old
				// counterpart sits str.Length earlier.
				Token lastToken = tempTokens.LastToken;

				if(lastToken.Offset + lastToken.Text.Length - 1 > offset + str.Length)
				{
					Token offsetToken = Tokens.FindTokenAt(lastToken.Offset - str.Length);

					if(offsetToken != null)
					{
						// For a closing delimiter, the old span's three tokens are compared with
						// the last three new ones, using the insertion length as the shift.
						if(offsetToken.IsCloseDelimiter)
						{
							// just try to compare the first three tokens
							TokenCollection tempSubTokens = Tokens.GetToEndDelimiter(offsetToken.Offset);

							if(tempSubTokens != null && tempSubTokens[2].SameAs(lastToken, str.Length) &&
								tempSubTokens[1].SameAs(tempTokens[tempTokens.Count - 2], str.Length) &&
								tempSubTokens[0].SameAs(tempTokens[tempTokens.Count - 3], str.Length))
							{
								// Stopping without appending tempTokens leaves the matching old
								// span in place, so it is kept and only shifted.
								break;
							}
						}
						else if(offsetToken.SameAs(lastToken, str.Length))
						{
							// The matching construct is appended so that it replaces its old twin
							// when the lists are spliced.
							newTokens.InsertRange(newTokens.Count, tempTokens);
							break;
						}
					}
				}
				
				newTokens.InsertRange(newTokens.Count, tempTokens);
			}

			if(Tokens.Count == 0)
			{
				Tokens.InsertRange(0, newTokens);
				return;
			}

			Token lastNewToken = newTokens.LastToken;
			// Maps the end of the fresh run back to old coordinates to find the last old token it
			// replaces. Inserting "3" at 1 into "1+2" rescans "3", "+" and "2" and replaces the
			// old "+" and "2".
			Token lastOldToken = Tokens.FindTokenAt(lastNewToken.Offset + lastNewToken.Text.Length - 1 - str.Length);
			
			if(lastOldToken != null)
			{
				int endIndex = Tokens.IndexOf(lastOldToken);
				// Old tokens from the rescan start through the matched one are dropped, and the
				// fresh run goes in their place.
				Tokens.RemoveRange(startIndex, endIndex - startIndex + 1);
			}

			Tokens.InsertRange(startIndex, newTokens);

			// Tokens after the spliced run keep their old text, so only their offsets move by the
			// inserted length.
			for(i = startIndex + newTokens.Count; i < Tokens.Count; i++)
			{
				Tokens[i].AdjustOffset(str.Length);
			}
		}

		/// <summary>
		/// Removes length characters at offset and rescans incrementally, with the same steps as
		/// InsertAndTokenize but shifting by -length.
		/// </summary>
		private void RemoveAndTokenize(int offset, int length)
		{
			// offset must name an existing character; a zero length changes nothing.
			if(offset >= tokenizerString.Length)
			{
				throw new ArgumentOutOfRangeException("offset");
			}

			if(offset < 0)
			{
				throw new ArgumentOutOfRangeException("offset");
			}

			if(length < 0)
			{
				throw new ArgumentOutOfRangeException("length");
			}

			if(length == 0)
			{
				return;
			}

			int startIndex, index;

			Token firstApplicableToken = Tokens.FindTokenAt(offset);
				
			if(firstApplicableToken == null)
			{
				firstApplicableToken = Tokens.LastToken;
			}
			
			startIndex = Tokens.IndexOf(firstApplicableToken);

			if(Tokens[startIndex].IsCloseDelimiter)
			{
				startIndex -= 2;
			}
			else if(Tokens[startIndex].IsDelimited)
			{
				startIndex -= 1;
			}
		
			index = Tokens[startIndex].Offset;
			
			// StringBuilder.Remove throws if offset + length runs past the text, and it does so
			// before Tokens is touched.
			tokenizerString.Remove(offset, length);
			
			string buffer = tokenizerString.ToString();
			TokenCollection newTokens = new TokenCollection();
			int i, j;
			
			while(index < buffer.Length)
			{
				DelimiterDef delimiter = null;
				
				for(i = 0; i < DelimiterDefinitions.Count && delimiter == null; i++)
				{
					if(MatchToken(index, buffer, DelimiterDefinitions[i].StartTokenDef))
					{
						delimiter = DelimiterDefinitions[i];
					}
				}

				TokenCollection tempTokens = new TokenCollection();

				if(delimiter != null)
				{
					tempTokens.Add(new Token(delimiter.StartTokenDef.Key, 
						buffer.Substring(index, delimiter.StartTokenDef.ExplicitValue.Length), 
						index, false, false, true, false));
					
					bool openedDelimiter = true;
					int StringOffset = index + delimiter.StartTokenDef.ExplicitValue.Length;
					index += delimiter.StartTokenDef.ExplicitValue.Length;
						
					for(; index < buffer.Length && openedDelimiter != false; index++)
					{
						if(MatchToken(index, buffer, delimiter.EndTokenDef))
						{
							openedDelimiter = false;

							for(j = 0; j < delimiter.NotFollowedBy.Count; j++)
							{
								if(MatchToken(index + delimiter.EndTokenDef.ExplicitValue.Length,
									buffer, delimiter.NotFollowedBy[j]))
								{
									openedDelimiter = true;
									index += delimiter.EndTokenDef.ExplicitValue.Length;
									break;
								}
							}
						}
					}

					if(openedDelimiter)
					{
						string temp = buffer.Substring(StringOffset, buffer.Length - StringOffset);

						if(temp != string.Empty)
						{
							tempTokens.Add(new Token(delimiter.TokenKey, temp,
								StringOffset, false, true, false, false));
						}
					}
					else
					{
						tempTokens.Add(new Token(delimiter.TokenKey,
							buffer.Substring(StringOffset, index - 1 - StringOffset),
							StringOffset,
							false, true, false, false));
						
						tempTokens.Add(new Token(delimiter.EndTokenDef.Key,
							buffer.Substring(index - 1, delimiter.EndTokenDef.ExplicitValue.Length),
							index - 1,
							false, false, false, true));
					}
				}
				else
				{
					bool foundToken = false;
					
					for(i = 0; i < NonWordTokenDefinitions.Count; i++)
					{
						if(MatchToken(index, buffer, NonWordTokenDefinitions[i]))
						{
							tempTokens.Add(new Token(NonWordTokenDefinitions[i].Key, 
								buffer.Substring(index, NonWordTokenDefinitions[i].ExplicitValue.Length),
								index, NonWordTokenDefinitions[i].IsWhitespace, false, false, false));
							index += NonWordTokenDefinitions[i].ExplicitValue.Length;
							
							foundToken = true;
							break;
						}
					}
					
					if(!foundToken)
					{
						string NewWord = GetWordAt(index, buffer);

						if(WordTokenDefinitions.Contains(NewWord))
						{
							tempTokens.Add(new Token(WordTokenDefinitions[NewWord].Key,
								buffer.Substring(index, WordTokenDefinitions[NewWord].ExplicitValue.Length), 
								index, WordTokenDefinitions[NewWord].IsWhitespace, false, false, false));
							index += NewWord.Length;
						}
						else if(NewWord[0] < '0' || NewWord[0] > '9')
						{
							for(i = 0; i < NewWord.Length; i++)
							{
								tempTokens.Add(new Token(DEFAULT_TOKEN_KEY,
									NewWord.Substring(i, 1), index + i, false, false, false, false));
							}
							
							index += NewWord.Length;
						}
						else
						{
							for(i = 0; i < NewWord.Length && NewWord[i] >= '0' && NewWord[i] <= '9'; i++)
							{
								tempTokens.Add(new Token(DEFAULT_DIGIT_KEY,
									NewWord[i].ToString(), index + i, false, false, false, false));
							}

							index += i;
						}
					}
				}

				Token lastToken = tempTokens.LastToken;

				// Resync here compares against old tokens length characters later, the positions
				// they had before the removal.
				if(lastToken.Offset + lastToken.Text.Length - 1 > offset - length)
				{
					Token offsetToken = Tokens.FindTokenAt(lastToken.Offset + length);

					if(offsetToken != null)
					{
						if(offsetToken.IsCloseDelimiter)
						{
							// just try to compare the first three tokens
							TokenCollection tempSubTokens = Tokens.GetToEndDelimiter(offsetToken.Offset);

							// The shift passed to SameAs is -length, matching the removed
							// character count.
							if(tempSubTokens != null && tempSubTokens[2].SameAs(lastToken, -length) &&
								tempSubTokens[1].SameAs(tempTokens[tempTokens.Count - 2], -length) &&
								tempSubTokens[0].SameAs(tempTokens[tempTokens.Count - 3], -length))
							{
								break;
							}
						}
						else if(offsetToken.SameAs(lastToken, -length))
						{
							newTokens.InsertRange(newTokens.Count, tempTokens);
							break;
						}
					}
				}
				
				newTokens.InsertRange(newTokens.Count, tempTokens);
			}

			if(Tokens.Count == 0)
			{
				Tokens.InsertRange(0, newTokens);
				return;
			}

			int NewEndIndex;

			// The fresh run can be empty when the removal leaves nothing to scan from startIndex
			// to the end of the text; then every old token up to the last removed character goes.
			if(newTokens.LastToken == null)
			{
				NewEndIndex = offset + length - 1;
			}
			else
			{
				// Adding length turns the fresh run's end into an old position. Removing "+" from
				// "1+23" rescans "23" ending at 2, which maps to old 3, so old tokens 1 to 3 are
				// replaced.
				NewEndIndex = Math.Max(newTokens.LastToken.Offset + newTokens.LastToken.Text.Length - 1 + length, offset);
			}

			// The last old token at or before the mapped end marks how far the old tokens are
			// dropped.
			Token lastOldToken = Tokens.FindTokenAt(NewEndIndex);

			if(lastOldToken != null)
			{
				int endIndex = Tokens.IndexOf(lastOldToken);
				Tokens.RemoveRange(startIndex, endIndex - startIndex + 1);
			}

			Tokens.InsertRange(startIndex, newTokens);

			// Tokens after the fresh run move back by the number of characters removed.
			for(i = startIndex + newTokens.Count; i < Tokens.Count; i++)
			{
				Tokens[i].AdjustOffset(-length);
			}
		}

		/// <summary>
		/// Public entry for insertion; offset ranges from 0 to the current text length.
		/// </summary>
		public void Insert(int offset, string subString)
		{
			InsertAndTokenize(offset, subString);
		}

		/// <summary>
		/// Remove text from the tokenizer
		/// </summary>
		/// <param name="offset">The offset to apply the remove.</param>
		/// <param name="length">The count of characters to remove.</param>
		public void Remove(int offset, int length)
		{
			RemoveAndTokenize(offset, length);
		}

		/// <summary>
		/// Removes the single character at offset.
		/// </summary>
		public void Remove(int offset)
		{
			Remove(offset, 1);
		}

		/// <summary>
		/// Collection of non word tokens (ie "," "(" "+"). The key is an explicit value,
		/// not a reference in the Tokens collection.
		/// </summary>
		public TokenDefCollection NonWordTokenDefinitions
		{
			// Live collection; definitions added here affect only later scans.
			get { return tokenizerNonWordTokenDefinitions; }
		}

		/// <summary>
		/// Collection of word tokens (ie "AVERAGE" "MIN" ...). The key is an explicit value,
		/// not a reference in the Tokens collection.
		/// </summary>
		public TokenDefCollection WordTokenDefinitions
		{
			get { return tokenizerWordTokenDefinitions; }
		}

		/// <summary>
		/// Collection of user defined delimited strings. The delimiter's key is an explicit
		/// value, not a reference in the Tokens collection.
		/// </summary>
		public DelimiterDefCollection DelimiterDefinitions
		{
			// Scans try these before any non-word or word definition.
			get { return tokenizerDelimiters; }
		}

		/// <summary>
		/// Collection of tokens that were parsed for the expression
		/// </summary>
		public TokenCollection Tokens
		{
			// Live list that Insert and Remove edit in place.
			get { return tokenizerTokens; }
		}
	}
}
