/*
 * Abstract internal contract exposing only a name and a column dictionary.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
	internal abstract class DBManifest
	{
		#region Properties

		public abstract DataColumnDictionary DataColumns { get; }

		public abstract string Name { get; } 

		#endregion
	}
}
