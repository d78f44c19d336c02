/*
 * Builds SQL text to insert an entry or select one by ID.
 */
namespace Prism.Runtime.Base.Logger.EntryProviders
{
	public interface IEntryADOProvider<T>
	{
		string GetInsertSQL(T Entry);

		string GetSelectSQL(int ID);
	}
}
