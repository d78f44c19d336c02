/*
 * Declares list-style operations over ValueRange items (clear, insert at an index or beside an
 * existing range, add, remove), but every body is empty, so calls change nothing and no state is
 * kept.
 */
namespace LanveRel.GridServices
{
	public class ValuesLinkedList
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public ValuesLinkedList()
		{
		}

		public void Clear()
		{
		}

		public void Insert(int index, ValueRange vRange)
		{

		}

		public void InsertByRange(ValueRange existingValueRange, ValueRange newValueRange)
		{

		}

		public void Add(ValueRange vRange)
		{

		}

		public void Remove(ValueRange vRange)
		{

		}
	}
}
