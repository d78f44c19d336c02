/*
 * Adds a command history list to ContextDocument. Constructors that take a DID skip creating the
 * list while the environment is closing or closed, the others always create it, and
 * CommandsHistory builds one on first access if none exists. Dispose releases the list after the
 * base class has disposed. SetParent points the list's root at the tree's root
 * EnvironmentDocument, then passes the change down to every child.
 */
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.History;

namespace Prism.Runtime.AES.Documents
{
	public class HistoryDocument : ContextDocument, IHistory
	{
		public const string _HistoryNode = "History";

		private HistoryList _history;


		public HistoryDocument(Environment env, string did)
			: base(env, did)
		{
			// When the environment is closing or closed, no history is created; CommandsHistory
			// creates it lazily later, but SetParent dereferences _history directly.
			if (env.Closing || env.Closed)
				return;

			_history = new HistoryList(this);
		}

		public HistoryDocument(Environment env, IDocument parent, string did)
			: base(env, parent, did)
		{
			if (env.Closing || env.Closed)
				return;

			_history = new HistoryList(this);
		}

		public HistoryDocument(IDocument parent, string did)
			: base(parent.GetEnvironment(), parent, did)
		{
			if (parent.GetEnvironment() == null || parent.GetEnvironment().Closing || parent.GetEnvironment().Closed) 
				return;

			_history = new HistoryList(this);
		}

		public HistoryDocument(Environment env)
			: base(env)
		{
			_history = new HistoryList(this);
		}

		public HistoryDocument(Environment env, IDocument parent)
			: base(env, parent)
		{
			_history = new HistoryList(this);
		}

		public HistoryDocument(IDocument parent)
			: base(parent.GetEnvironment(), parent)
		{
			_history = new HistoryList(this);
		}

		public HistoryList CommandsHistory
		{
			get
			{
				if (_history == null)
				{
					_history = new HistoryList(this);
				}

				return _history;
			}
		}

		public override void Dispose()
		{
			if (Disposed)
				return;

			base.Dispose();

			if (_history != null)
				_history.Dispose();
			_history = null;
		}

		public override void SetParent(ContextDocument parent)
		{
			base.SetParent(parent);

			// Root as EnvironmentDocument yields null when the root is some other document type,
			// so RootDoc can be null.
			_history.RootDoc = Root as EnvironmentDocument;

			// inform all the childrens of the parent change.
			for (int i = 0; i < Children.Count; ++i)
			{
				// Each child runs this override again with this document as its parent, so RootDoc
				// is refreshed through the whole subtree.
				Children[i].SetParent(this);
			}
		}
	}
}
