/*
 * Describes one token kind for the CSV tokenizer. It is either a string or comment with start and
 * end delimiters, or a single separator character. Tokenizer keys its lookup on StartDelimiter's
 * first character for String and Comment kinds and on Character otherwise, so the constructor used
 * decides which fields hold values.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.CSV
{
	public class CSVTokenDef
	{
		private CSVTokenDefType defType;
		private char character;
		private string startDelimiter;
		private string endDelimiter;


		/// <summary>
		/// Used for delimited kinds, and Character stays at '\0'. Both delimiters must be non-empty
		/// because the tokenizer reads StartDelimiter[0] and adds both lengths when it skips past a
		/// string.
		/// </summary>
		public CSVTokenDef(string startDelimiter, string endDelimiter, CSVTokenDefType defType)
		{
			if (startDelimiter == null)
				throw new ArgumentNullException("startDelimiter");
			if (startDelimiter.Length == 0)
				throw new ArgumentException("Argument 'startDelimiter' is empty.");
			if (endDelimiter == null)
				throw new ArgumentNullException("endDelimiter");
			if (endDelimiter.Length == 0)
				throw new ArgumentException("Argument 'endDelimiter' is empty.");

			this.startDelimiter = startDelimiter;
			this.endDelimiter = endDelimiter;
			this.defType = defType;
		}

		/// <summary>
		/// Only Separator is accepted, and both delimiters stay null. GetWord breaks on a separator
		/// before it would read them.
		/// </summary>
		public CSVTokenDef(char character, CSVTokenDefType defType)
		{
			if (defType != CSVTokenDefType.Separator)
				throw new ArgumentException("Wrong constructor used for '" + defType.ToString() + "'.");

			this.character = character;
			this.defType = defType;
		}


		public string StartDelimiter
		{
			get { return startDelimiter; }
		}

		public string EndDelimiter
		{
			get { return endDelimiter; }
		}

		public char Character
		{
			get { return character; }
		}

		public CSVTokenDefType DefType
		{
			get { return defType; }
		}
	}
}
