using System.Collections.Generic;

namespace LanveRel.Visualization.CustomControls.QuickFind
{
	/// <summary>
	/// The default finder of a QuickFind: holds a list of items and returns those whose text
	/// contains the search term (all of them for an empty term).
	/// </summary>
	public class QFFinder : IQuickFinder
	{
		private QuickFind _qf;
		private List<QFItem> _items = new List<QFItem>();

		public QFFinder(QuickFind qf)
		{
			_qf = qf;
		}

		public List<QFItem> Items
		{
			get { return _items; }
		}

		public void Add(string text, object key, object tag)
		{
			_items.Add(new QFItem(text, key, tag));
		}

		public void Clear()
		{
			_items.Clear();
		}

		public List<QFItem> Find(string text, ref bool canceled)
		{
			List<QFItem> result = new List<QFItem>();
			string term = text == null ? string.Empty : text.ToLower();
			for (int i = 0; i < _items.Count && !canceled; i++)
			{
				if (term.Length == 0 || _items[i].LowercaseText.Contains(term))
					result.Add(_items[i]);
			}
			return result;
		}

		public void PreviousOperationCanceled()
		{
		}

		public void Dispose()
		{
			_items.Clear();
		}
	}
}
