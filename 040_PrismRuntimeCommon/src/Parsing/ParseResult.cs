namespace Prism.Runtime.Common.Parsing
{
	/// <summary>
	/// represents the result of an operation of the ParseMachine.Parse method that returns
	/// a parse tree.  Do not instantiate this class; instead use the factory methods of ParseMachine.
	/// </summary>
	public class ParseResult
	{
		private bool success;
		private ParseTreeNodeCollection nodes;

		/// <summary>
		/// Success and nodes are stored as given. Nodes may be partial when success is false.
		/// </summary>
		internal ParseResult(bool success, ParseTreeNodeCollection nodes)
		{
			this.success = success;
			this.nodes = nodes;
		}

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
	}
}
