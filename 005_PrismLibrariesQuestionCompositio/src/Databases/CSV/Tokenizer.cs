/*
 * Splits one line of text into a flat list of tokens, and each comment token also holds the tokens
 * of its own body. GetTokens drives the scan. A character missing from the lookup starts a word
 * read by GetWord, and a string or comment starter is read by GetString. The lookup dictionary is
 * built on the first non-empty call from the subclass's GetTokenDefinitions and reused after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Prism.Libraries.QuestionComposition.Databases.CSV
{
	public abstract class Tokenizer
	{
		/// <summary>
		/// Holds one definition per key character and stays null until GetTokens first needs it.
		/// </summary>
		protected Dictionary<char, CSVTokenDef> chars;

		protected abstract List<CSVTokenDef> GetTokenDefinitions();

		/// <summary>
		/// Dictionary.Add throws ArgumentException when two definitions share a key character, for
		/// example a ',' separator and a string that starts with ','.
		/// </summary>
		private void CreateDefDictionary(List<CSVTokenDef> defList)
		{
			chars = new Dictionary<char, CSVTokenDef>();
			for (int i = 0; i < defList.Count; i++)
			{
				CSVTokenDef def = defList[i];
				if (def.DefType == CSVTokenDefType.String || def.DefType == CSVTokenDefType.Comment)
					chars.Add(def.StartDelimiter[0], def);
				else
					chars.Add(def.Character, def);
			}
		}

		/// <summary>
		/// Appends characters from startIndex until the text ends, a separator is met, or a defined
		/// character passes the inner delimiter check. A character that is not in the lookup always
		/// joins the word.
		/// </summary>
		private string GetWord(string text, int startIndex)
		{
			StringBuilder builder = new StringBuilder();
			for (int i = startIndex; i < text.Length; i++)
			{
				char ch = text[i];
				CSVTokenDef def;
				if (chars.TryGetValue(ch, out def))
				{
					//finished
					if (def.DefType == CSVTokenDefType.Separator)
						break;

					//String is started, but not the one handled by GetString().
					bool startsString = false;
					for (int j = i; j < text.Length && j < def.StartDelimiter.Length; j++)
					{
						char ch1 = text[j];
						char ch2 = def.StartDelimiter[j - i];
						if (ch1.Equals(ch2))
							startsString = true;
						else
						{
							startsString = false;
							break;
						}
					}
					if (startsString)
						break;
				}

				builder.Append(ch);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Throws if the start delimiter does not match at startIndex, then collects characters up
		/// to the end delimiter or the end of the text. Example: for "ab",x at 0 with " as both
		/// delimiters, startChar becomes 1, 'a' and 'b' are appended, and the match at index 3
		/// stops the loop, so the result is ab.
		/// </summary>
		private string GetString(string text, int startIndex, string startDelimiter, string endDelimiter)
		{
			int startChar = startIndex;
			for (int i = 0; i < startDelimiter.Length; i++)
			{
				char ch1 = startDelimiter[i];
				char ch2 = text[startIndex + i];
				if (!ch1.Equals(ch2))
					throw new InvalidOperationException("Expecting '" + startDelimiter + "'.");

				startChar++;
			}

			StringBuilder builder = new StringBuilder();
			for (int i = startChar; i < text.Length; i++)
			{
				int foundChs = 0;
				for (int j = 0; j < endDelimiter.Length && j < text.Length; j++)
				{
					if (!text[i + j].Equals(endDelimiter[j]))
						break;

					foundChs++;
				}
				if (foundChs == endDelimiter.Length)
					break;

				builder.Append(text[i]);
			}

			return builder.ToString();
		}


		/// <summary>
		/// An empty line returns an empty list before the lookup is built.
		/// </summary>
		protected List<CSVTokenInfo> GetTokens(string text)
		{
			if (text == null)
				throw new ArgumentNullException("text");
			if (text.Length == 0)
				return new List<CSVTokenInfo>();

			if (chars == null)
			{
				List<CSVTokenDef> tokenDefs = GetTokenDefinitions();
				CreateDefDictionary(tokenDefs);
			}

			List<CSVTokenInfo> tokens = new List<CSVTokenInfo>();
			for (int i = 0; i < text.Length; i++)
			{
				char ch = text[i];
				CSVTokenDef def;
				// A Separator definition matches none of the branches below, so separator
				// characters produce no token and are simply passed over.
				if (!chars.TryGetValue(ch, out def))
				{
					string word = GetWord(text, i);
					tokens.Add(new CSVTokenInfo(word, CSVTokenType.Text));
					// The minus one leaves the loop's i++ to step past the last word character.
					// For word abc at 0, i becomes 2 and the next pass starts at index 3.
					i += word.Length - 1;
				}
				else if (def.DefType == CSVTokenDefType.String)
				{
					string str = GetString(text, i, def.StartDelimiter, def.EndDelimiter);
					tokens.Add(new CSVTokenInfo(str, CSVTokenType.Text));
					// There is no minus one here, so the loop's i++ also steps over the character
					// after the closing delimiter. For "ab",x at 0, i becomes 0+1+2+1=4 and then
					// 5, so the ',' at index 4 gets no look.
					i += def.StartDelimiter.Length + str.Length + def.EndDelimiter.Length;
				}
				else if (def.DefType == CSVTokenDefType.Comment)
				{
					string comment = GetString(text, i, def.StartDelimiter, def.EndDelimiter);
					CSVTokenInfo token = new CSVTokenInfo(comment, CSVTokenType.Text);
					tokens.Add(token);

					//Recursive call.
					token.ChildTokens.AddRange(GetTokens(comment));
					i += def.StartDelimiter.Length + comment.Length + def.EndDelimiter.Length;
				}
			}

			return tokens;
		}
	}
}
