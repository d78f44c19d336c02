/*
 * Splits a StringCollection into tokens at one delimiter character, treating the strings as one
 * continuous text, so a token can span two strings. For example, the strings "ab\nc" and "d\ne"
 * give "ab", "cd" and "e". A trailing delimiter adds no empty token. After MoveNext returns false,
 * Value still holds the last token, which ResultStringHandler relies on when it checks for markers
 * after a loop.
 */
using System;
using System.Collections.Specialized;
using System.Text;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders.ADOMD_.ResultString
{
	public class StringTokenizer
	{
		#region Fields
		char token;
		int indexInCurrentString;
		int indexInStringCollection;
		String currentString;
		bool firstTime;
		StringCollection strings;
		#endregion

		#region Constructors
		public StringTokenizer(StringCollection strings, char token)
		{
			this.token = token;
			indexInCurrentString = 0;
			indexInStringCollection = 0;
			this.strings = strings;
			this.currentString = null;
			this.firstTime = true;
		}
		#endregion

		public bool MoveNext()
		{
			// It isn't the first time
			if (!firstTime) 
			{
				if (indexInStringCollection >= strings.Count)
				{
					return false;
				}
				
				if (indexInCurrentString >= strings[indexInStringCollection].Length)
				{
					indexInCurrentString = 0;
					indexInStringCollection++;
				}
			}

			firstTime = false; 

			if (indexInStringCollection >= strings.Count)
			{
				return false;
			}

			StringBuilder buffer = new StringBuilder();
			bool cont;
			do 
			{
				cont = true;

				// Crossing to the next string at this point is what lets one token join text from
				// two strings.
				if (indexInCurrentString >= strings[indexInStringCollection].Length)
				{
					indexInCurrentString = 0;
					indexInStringCollection++;
				}

				if (indexInStringCollection >= strings.Count)
				{
					cont = false;
				}
				else 
				{
					if (strings[indexInStringCollection][indexInCurrentString] == this.token)
					{
						cont = false;
					}
					else
					{
						buffer.Append(strings[indexInStringCollection][indexInCurrentString]);
					}
				}

				indexInCurrentString++;
			} while (cont);

			this.currentString = buffer.ToString();
			return true;
		}

		public String Value
		{
			get
			{
				return currentString;
			}
		}
	}
}
