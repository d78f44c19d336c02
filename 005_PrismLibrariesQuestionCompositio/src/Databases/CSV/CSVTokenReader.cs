/*
 * Reads a stream one line at a time and splits each line into tokens using the definitions it was
 * given. CurrentTokens is null until the first Read, and each Read replaces it. The Tokenizer base
 * builds its character lookup from these definitions on the first non-empty line.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Prism.Libraries.QuestionComposition.Databases.CSV
{
	public class CSVTokenReader : Tokenizer
	{
		private StreamReader streamReader;
		private List<CSVTokenDef> tokenDefs;
		private string currentLine;
		private List<CSVTokenInfo> currentTokens;


		protected override List<CSVTokenDef> GetTokenDefinitions()
		{
			return tokenDefs;
		}


		public CSVTokenReader(Stream stream, List<CSVTokenDef> tokenDefs)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			if (tokenDefs == null)
				throw new ArgumentNullException("tokenDefs");

			this.streamReader = new StreamReader(stream);
			this.tokenDefs = tokenDefs;

			currentLine = null;
			currentTokens = null;
		}

		public void Close()
		{
			this.streamReader.Close();
		}

		/// <summary>
		/// At end of stream this returns false without touching CurrentTokens, so the last line's
		/// tokens stay readable.
		/// </summary>
		public bool Read()
		{
			if (this.streamReader.EndOfStream)
				return false;

			this.currentLine = this.streamReader.ReadLine();
			this.currentTokens = GetTokens(this.currentLine);
			return true;
		}

		public List<CSVTokenInfo> CurrentTokens
		{
			get { return currentTokens; }
		}

		public void Dispose()
		{
			Close();
		}
	}
}
