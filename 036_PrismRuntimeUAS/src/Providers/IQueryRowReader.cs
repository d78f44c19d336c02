/*
 * Cursor-style reader over query results: MoveNext advances to a row, GetValues and the context
 * getters read it, and Close releases it.
 */
namespace Prism.Runtime.UAS.Providers
{
	public interface IQueryRowReader
	{
		bool MoveNext();
		object[] GetValues();

		object[] GetContextMembers();

		object[] GetContextSlicers();
		int FieldCount
		{
			get;
		}
		bool HasRows
		{
			get;
		}

		void Close();
	}
}
