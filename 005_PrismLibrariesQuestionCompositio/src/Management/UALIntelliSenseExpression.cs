namespace Prism.Libraries.QuestionComposition.Management
{
	/// <summary>
	/// Describes a UALIntelliSense expression used within a description
	/// </summary>
	public sealed class UALIntelliSenseExpression
	{
		protected string id = string.Empty;
		protected string content = string.Empty;
		

		public UALIntelliSenseExpression(string id, string content)
		{
			this.id = id;
			this.content = content;
		}

		public string ID
		{
			get
			{
				return id;
			}
		}
		public string Content
		{
			get
			{
				return content;
			}
		}
	}
}
