namespace Prism.Runtime.Common.Parsing
{
	/// <summary>
	/// represents the result of an operation of the SemanticParser.Parse method that returns
	/// a parse tree and messages.  Do not instantiate this class; instead use the factory methods of SemanticParser.
	/// </summary>
	public class MainParserResult
	{
		/// <summary>
		/// Internal constructor, so only this assembly builds results.
		/// </summary>
		private	bool	parserResult;
		private	ParserMessageCollection	messages;

		/// <summary>
		/// The message collection is kept as given, not copied.
		/// </summary>
		internal MainParserResult( bool parseResult, ParserMessageCollection messages )
		{
			this.parserResult = parseResult;
			this.messages = messages;
		}

		public bool Result
		{
			get
			{
				return this.parserResult;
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
