/*
 * Removes child documents from the command's target document and keeps enough data to undo the
 * removal. The ids set through IdsToRemove or the Execute overloads are filtered to current
 * children; if none are set, BeforeExecution falls back to the context documents and flags each
 * one found in the RDT as being removed. ExecutionBody records each document's original child
 * index, serializes it to a temporary file on the first run with undo supported, then removes it
 * from the context set, the children and the RDT. Undo re-adds the documents through the command
 * named by AddCommandName, passing each content key and recorded index; custom serialization
 * persists the DID, key and index triples.
 */
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;

using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Managers;

namespace Prism.Runtime.AES.Commands
{
    public abstract class RemoveDocumentsCommand : DocCommand
	{
		private const string _DocumentIdAtt = "DID";
		private const string _DocumentContentKeyAtt = "Content";
		private const string _DocumentIndexAtt = "IDX";
		private const string _DocumentsNode = "DOCS";
		private const string _DocumentNode = "DOC";

		/// <summary>
		/// Set when a document fails to serialize; ExecutionFinished then clears the undo history,
		/// since that document could not be restored.
		/// </summary>
		protected bool _errorSerializingRemovedDocuments = false;
		/// <summary>
		/// True only when this command began the command-manager update, so only it ends that
		/// update.
		/// </summary>
		protected bool _beginEndMenuUpdate;

		protected string[] _idsToRemove;
		/// <summary>
		/// DID to content-key map of the cached documents; it is null before the first run, which
		/// is how ExecutionBody tells a first run from one whose content was supplied.
		/// </summary>
		protected Dictionary<string, string> _removedContent;
		/// <summary>
		/// DID to child index before removal, read by Undo and GetOriginIndex.
		/// </summary>
		protected Dictionary<string, int> _originIndices;

		protected abstract string AddCommandName { get;}

		#region -> Constructors <-
		public RemoveDocumentsCommand(IContext document) : base(document) { }
		public RemoveDocumentsCommand(IContext document, object[] args) : base(document, args){}
		#endregion

		#region -> Properties <-
		public string[] IdsToRemove
		{
			get { return _idsToRemove; }
			set
			{
				if (value == null)
					throw Exceptions.NullReference("value");
				// Keeps only the ids that are currently children of the target, in input order;
				// unknown ids are dropped silently and duplicates pass through.
				List<string> outVal = new List<string>();
				for (int i = 0; i < value.Length; i++)
				{
					if (_document.Children.ContainsKey(value[i]))
						outVal.Add(value[i]);
				}
				_idsToRemove = outVal.ToArray();
			}
		}
		#endregion

		#region -> Runtime Infomation <-
		/// <summary>
		/// Gets a value that indicates whether a document was removed
		/// </summary>
		/// <param name="did">The document's DID</param>
		/// <returns>True if the document was removed, false otherwise</returns>
		public bool IsRemoved(string did)
		{
			if (string.IsNullOrEmpty(did))
				return false;

			return _removedContent.ContainsKey(did);
		}
		/// <summary>
		/// Gets the origin index of the removed document
		/// </summary>
		/// <param name="did">The removed document's DID</param>
		/// <returns>The position of the removed document in collection, or -1 if document was not removed</returns>
		public int GetOriginIndex(string did)
		{
			if (!_originIndices.ContainsKey(did))
				return -1;

			return _originIndices[did];
		}
		#endregion
		#region -> Document Process <-
		private void CacheDocument(string contentKey, IDocument doc)
		{
			// No cache is written when undo is off, because nothing would read it.
			if (!SupportUndo)
				return;

			TemporaryFilesDocument tfd = ApplicationInstance.Instance.TemporaryFilesDocument;
			// An existing file under the key is kept as it is rather than rewritten.
			if (tfd.Contains(contentKey)) return;

			Stream stream = tfd.BeginWrite(contentKey);
			XmlTextWriter writer = null;
			try
			{
				writer = new XmlTextWriter(stream, Encoding.Unicode);
				doc.Serialize(CID, true, writer);
				writer.Flush();
			}
			catch (System.Exception ex)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Document.Remove." + doc.GetType().Name));
				// The failure is reported and flagged instead of thrown, so the removal still goes
				// ahead.
				_errorSerializingRemovedDocuments = true;
			}
			finally
			{
				// EndWrite runs even after a failure, so the temporary-file write is always
				// closed.
				tfd.EndWrite(contentKey);
			}
		}
		#endregion

		#region -> Execute <-

		/// <summary>
		/// Executes the remove operation from a collection of documents
		/// </summary>
		/// <param name="documents">The collection of documents to remove</param>
		public void Execute(IEnumerable<IDocument> documents)
		{
			PrismNullArgumentException.VerifyNotNull(documents, "documents");
			
			// The ids are filtered by the IdsToRemove setter; if none of them are children, the
			// command does not run.
			this.IdsToRemove = documents.Select(d => d.DID).ToArray();

			if (this.IdsToRemove.Length == 0) return;

			base.Execute();
		}
		/// <summary>
		/// Executes the remove operation on a single document that its content
		/// was already serialized
		/// </summary>
		/// <param name="didToRemove">The document is that should be removed</param>
		/// <param name="contentKey">The content key of the removed document</param>
		public void Execute(string didToRemove, string contentKey)
		{
			if (didToRemove == null)
				throw Exceptions.NullReference("didToRemove");
			if (contentKey == null)
				throw Exceptions.NullReference("contentKey");
			if (!ApplicationInstance.Instance.TemporaryFilesDocument.Contains(contentKey))
				throw new System.InvalidOperationException("Cannot execute RemoveDocument with non existing content");

			// Filling the content map beforehand marks the run as not initial, so ExecutionBody
			// reuses this key and caches nothing new; AddDocumentCommand.Undo calls this overload.
			_removedContent = new Dictionary<string, string>(1);
			_removedContent.Add(didToRemove, contentKey);
			IdsToRemove = new string[]{didToRemove};

			base.Execute();
		}
		/// <summary>
		/// Executes the remove command with documents IDs
		/// </summary>
		/// <param name="idsToRemove">The ids of the documents that should be removed</param>
		public void Execute(params string[] idsToRemove)
		{
			// A null array throws from the IdsToRemove setter.
			IdsToRemove = idsToRemove;
			base.Execute();
		}
		/// <summary>
		/// Executes the remove command with specific documents
		/// </summary>
		/// <param name="docsToRemove">The documents that should be removed</param>
		public void Execute(params IContext[] docsToRemove)
		{
			if (docsToRemove == null)
				throw Exceptions.NullReference("docsToRemove");

			string[] ids = new string[docsToRemove.Length];
			for (int i = 0; i < docsToRemove.Length; i++)
				ids[i] = docsToRemove[i].DID;

			Execute(ids);
		}
		/// <summary>
		/// Executes the remove command for a collection of documents
		/// </summary>
		/// <param name="docsToRemove">The collection of documents that should be removed</param>
		public void Execute(DocumentsCollection docsToRemove)
		{
			if (docsToRemove == null)
				throw Exceptions.NullReference("docsToRemove");

			Execute(docsToRemove.DIDArray);
		}
		public void SilentExecute(string didToRemove, string contentKey)
		{
			if (didToRemove == null)
				throw Exceptions.NullReference("didToRemove");
			if (contentKey == null)
				throw Exceptions.NullReference("contentKey");
			if (!ApplicationInstance.Instance.TemporaryFilesDocument.Contains(contentKey))
				throw new System.InvalidOperationException("Cannot execute RemoveDocument with non existing content");

			_removedContent = new Dictionary<string, string>(1);
			_removedContent.Add(didToRemove, contentKey);
			IdsToRemove = new string[]{didToRemove};

			base.SilentExecute();
		}
		public void SilentExecute(params string[] idsToRemove)
		{
			IdsToRemove = idsToRemove;
			base.SilentExecute();
		}
		public void SilentExecute(params IContext[] docsToRemove)
		{
			if (docsToRemove == null)
				throw Exceptions.NullReference("docsToRemove");

			string[] ids = new string[docsToRemove.Length];
			for (int i = 0; i < docsToRemove.Length; i++)
				ids[i] = docsToRemove[i].DID;

			SilentExecute(ids);
		}
		public void SilentExecute(DocumentsCollection docsToRemove)
		{
			if (docsToRemove == null)
				throw Exceptions.NullReference("docsToRemove");

			SilentExecute(docsToRemove.DIDArray);
		}

		public override void ExecutionBody()
		{
			if (_idsToRemove == null || _idsToRemove.Equals(string.Empty))
				throw new System.InvalidOperationException("Cannot execute the remove documents command without setting documents to be removed first!");

			bool isExecuteInitial = false;
			// A null map means this is the first run; content keys are then generated and cached
			// for each document.
			if (_removedContent == null)
			{
				isExecuteInitial = true;
				_removedContent = new Dictionary<string, string>(_idsToRemove.Length);
			}

			IContext doc = null;
			string content = null;
			_originIndices = new Dictionary<string, int>(_idsToRemove.Length);
			#region <- Initializing Origin Indices ->
			// All indices are read before any removal, so they refer to the original order; e.g.
			// removing A and C from A,B,C records 0 and 2, while reading them during removal would
			// give C index 1. Dictionary.Add throws ArgumentException on a repeated id.
			for (int i = 0; i < _idsToRemove.Length; i++)
			{
				_originIndices.Add(_idsToRemove[i], Document.Children.IndexOf(_idsToRemove[i]));
			}
			#endregion

			for (int i = 0; i < _idsToRemove.Length; i++)
			{
				doc = _env.RDT.GetDocument(_idsToRemove[i]) as IContext;
				if (Document.ContextDocuments.ContainsKey(_idsToRemove[i]))
					Document.ContextDocuments.Remove(_idsToRemove[i]);

				// Serializes the document while it is still registered, and only on the first run
				// with undo enabled.
				if (isExecuteInitial && SupportUndo)
				{
					content = DocCommand.GenerateContentKey(this, doc);
					CacheDocument(content, doc);
					_removedContent.Add(_idsToRemove[i], content);
				}

				// The document leaves the context set first, then the children, and then the RDT.
				Document.Children.Remove(_idsToRemove[i]);
				_env.RDT.RemoveDocument(doc);
			}
		}

		public override void Undo()
		{
			#region -> Adding Removed Documents <-
			AddDocumentCommand cmd;
			// Re-adds in ascending order of recorded index, each at its recorded index. Example: children A,B,C
			// with A and C removed record 0 and 2; A returns to 0 giving A,B, then C goes to 2
			// giving A,B,C.
			string[] orderedIds = _idsToRemove.OrderBy(id => _originIndices[id]).ToArray();
			for (int i = 0; i < orderedIds.Length; i++)
			{
				// Each re-add runs as its own non-undoable command, fed the content key cached for
				// that document.
				cmd = Document.CreateContextCommand(AddCommandName) as AddDocumentCommand;
				cmd.UndoRedoState = UndoRedoState.Undo;
				cmd.InsersionIndex = _originIndices[orderedIds[i]];
				cmd.SupportUndo = false;
				cmd.Execute(_removedContent[orderedIds[i]]);
			}
			#endregion
		}
		public override void Redo()
		{
			// Redo runs a clone with the same ids, as a non-undoable command.
			RemoveDocumentsCommand cmd = Clone() as RemoveDocumentsCommand;
			cmd.UndoRedoState = UndoRedoState.Redo;
			cmd.SupportUndo = false;
			cmd.Execute(_idsToRemove);
		}
		#endregion

		#region -> Serialization <-
		protected override void DeserializeCustomData(XmlTextReader reader)
		{
			base.DeserializeCustomData(reader);

			// Expects a DOCS element holding empty DOC elements, each with DID, Content and IDX
			// attributes; reading stops after the DOCS end element.
			DeserializationException.VerifyNode(reader, _DocumentsNode);
			reader.Read();

			_removedContent = new Dictionary<string, string>();
			_originIndices = new Dictionary<string, int>();

			string did, contentkey;
			int index;
			List<string> ids = new List<string>();
			while(true)
			{
				if (reader.Name.Equals(_DocumentsNode) && reader.NodeType == XmlNodeType.EndElement)
				{
					reader.Read();
					break;
				}

				did = reader.GetAttribute(_DocumentIdAtt);
				contentkey = reader.GetAttribute(_DocumentContentKeyAtt);
				// int.Parse throws on a non-numeric IDX value.
				index = int.Parse(reader.GetAttribute(_DocumentIndexAtt));

				ids.Add(did);
				_removedContent.Add(did, contentkey);
				_originIndices.Add(did, index);

				reader.Read();
			}

			// The ids come back in the order they were written, which is the content map's
			// enumeration order.
			_idsToRemove = ids.ToArray();
		}
		protected override void SerializeCustomData(XmlTextWriter writer)
		{
			base.SerializeCustomData (writer);

			writer.WriteStartElement(_DocumentsNode);
			// Writes one DOC per cached document, so a run with undo off writes an empty DOCS
			// element.
			foreach (KeyValuePair<string, string> kvp in _removedContent)
			{
				writer.WriteStartElement(_DocumentNode);
				writer.WriteAttributeString(_DocumentIdAtt, kvp.Key);
				writer.WriteAttributeString(_DocumentContentKeyAtt, kvp.Value);
				writer.WriteAttributeString(_DocumentIndexAtt, _originIndices[kvp.Key].ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		#endregion

		public override void Dispose()
		{
			if (_removedContent != null)
			{
				// Deletes every cached document file once the command is disposed.
				System.Collections.IDictionaryEnumerator ide = _removedContent.GetEnumerator();
				TemporaryFilesDocument tfd = ApplicationInstance.Instance.TemporaryFilesDocument;
				while(ide.MoveNext()) tfd.RemoveTempFile((string)ide.Value);
			}

			_idsToRemove = null;
		}

		#region -> Event Handling <-
		protected override void BeforeExecution(ref bool cancel)
		{
			base.BeforeExecution (ref cancel);

			// With no ids set, the command removes whatever is currently in context in the target.
			if (_idsToRemove == null)
				_idsToRemove = Document.ContextDocuments.DIDArray;

			if (_idsToRemove.Length == 0)
				cancel = false;

			IDocument doc;
			for (int i = 0; i < _idsToRemove.Length; i++)
			{
				// Each listed document still found in the RDT is flagged as being in the remove
				// process before the body runs.
				doc = (IDocument)_env.RDT.FindDocument(_idsToRemove[i]);
				if (doc != null)
					doc.IsInRemoveProcess = true;
			}

			// Begins a command-manager update only when none is running, and records that it did.
			if (_env.CommandManager != null && !_env.CommandManager.Updating)
			{
				_env.CommandManager.BeginUpdate();
				_beginEndMenuUpdate = true;
			}
		}

		protected override void OnExecutionCanceled(CommandEventArgs e)
		{
			base.OnExecutionCanceled (e);
			if (_env.CommandManager != null && _beginEndMenuUpdate)
				_env.CommandManager.EndUpdate();
		}
		protected override void ExecutionFinished(CommandEventArgs e)
		{
			base.ExecutionFinished(e);
			if (_env.CommandManager != null && _beginEndMenuUpdate)
				_env.CommandManager.EndUpdate();
			if (_errorSerializingRemovedDocuments && _env.HistoryManager != null)
				_env.HistoryManager.ClearHistory();
		}
		#endregion
	}
}
