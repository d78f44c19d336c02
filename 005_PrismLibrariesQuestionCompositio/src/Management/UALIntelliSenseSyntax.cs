/*
 * Pairs a parameter count with a format string whose {0}, {1}, ... placeholders
 * UALIntelliSenseFunction.GetToolTip fills with parameter names; the count selects which variant
 * applies.
 */
namespace Prism.Libraries.QuestionComposition.Management
{
	/// <summary>
	/// Summary description for UALIntelliSenseSyntax.
	/// </summary>
	public sealed class UALIntelliSenseSyntax
	{

		#region Construction
		public UALIntelliSenseSyntax(int paramCount, string content)
		{
			this.paramCount = paramCount;
			this.content = content;
		}
		#endregion Construction

		#region Properties
		public int ParamCount
		{
			get
			{
				return paramCount;
			}
		}

		public string Content
		{
			get
			{
				return content;
			}
		}
		#endregion

		#region Member Variables
		protected int paramCount;
		protected string content = string.Empty;
		#endregion

	}
}
