using System.Collections.Generic;

namespace LanveRel.Visualization.CustomControls.QuickFind
{
	/// <summary>
	/// The default finder of a QuickFind: holds a list of items and returns those whose text
	/// matches the search term as FindType says (contains by default; all of them for an empty term).
	/// </summary>
	public class QFFinder : IQuickFinder
	{
		private QuickFind _qf;
		private List<QFItem> _items = new List<QFItem>();

		public QFFinder(QuickFind qf)
		{
			_qf = qf;
		}

		/// <summary>How an item's text is matched with the search term.</summary>
		public Prism.TextSearchType FindType { get; set; }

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
				if (term.Length == 0 || Prism.TextSearchTypeExtensions.IsValid(FindType, term, _items[i].LowercaseText))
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
