/*
 * Defines only an empty public constructor; the class holds no state and no behavior.
 */
using Prism.Runtime.Base.Exceptions;

using Prism.Libraries.QuestionComposition.Data;
namespace Prism.Libraries.QuestionComposition.UalClient
{
	public class DataSourceView
	{
		#region Constructors
		public DataSourceView()
		{

		}
		#endregion
	}
}
