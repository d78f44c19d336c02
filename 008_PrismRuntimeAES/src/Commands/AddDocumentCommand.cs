/*
 * Adds a child document to the command's target document and supports undo and redo through a
 * temporary-file cache. ExecutionBody picks where the new document comes from: a fresh one from
 * CreateDocument, one rebuilt from XML stored under a content key, or an existing one found by
 * DID. PerformPostCreationProcess then parents it, registers it in the RDT and can move it to a
 * recorded index. Undo serializes the document under the content key and hands it to the remove
 * command named by RemoveCommandName, and Redo clones this command and re-executes it from that
 * key. A command-manager update begun here is ended after execution or cancellation.
 */
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Text;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Serialization;

using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Managers;

namespace Prism.Runtime.AES.Commands
{
	public abstract class AddDocumentCommand : DocCommand
	{
		private const string _DocIdKey = "DID";
		private const string _InsersionIndexKey = "IDX";
		private const string _ContentKey = "CONTENT";
		private const string _GiveContextKey = "GC";

		#region -> Members <-
		/// <summary>
		/// DID of the added document; set by the Execute overloads, by NewDocument or after
		/// creation, and used by NewDocument to look the document up in the RDT.
		/// </summary>
		protected string _newDocumentId = null;
		/// <summary>
		/// Key of the temporary file holding the serialized document; when set before execution,
		/// ExecutionBody rebuilds the document from that file.
		/// </summary>
		protected string _contentKey = null;

		protected bool _giveContext = true;
		/// <summary>
		/// Child index the document ends at; -1 means not yet known, and PerformPostCreationProcess
		/// then records the appended position.
		/// </summary>
		protected int _insersionIndex = -1;
		protected bool _insertToOriginalIndex = false;

		/// <summary>
		/// True only when this command called BeginUpdate, so the handlers end just the update it
		/// started and leave an outer one open.
		/// </summary>
		private bool _endCommandManagerUpdate = false;
		#endregion

		protected abstract string RemoveCommandName { get; }
		protected abstract IContext CreateDocument();
		protected abstract IContext CreateDocument(XmlTextReader reader);

		#region -> Constructors <-
		public AddDocumentCommand(IContext document) : base(document) { }
		public AddDocumentCommand(IContext document, object[] args) : base(document, args) { }
		#endregion

		#region -> Properties <-
		public bool InsertToOriginalIndex
		{
			get { return _insertToOriginalIndex; }
			set { _insertToOriginalIndex = value; }
		}
		public int InsersionIndex
		{
			get { return _insersionIndex; }
			set
			{
				// The assignment is ignored unless InsertToOriginalIndex is already true, so that
				// flag must be set first.
				if (!_insertToOriginalIndex)
					return;

				Exceptions.IndexOutOfRange("_insersionIndex", value, Document.Children.Count);
				_insersionIndex = value;
			}
		}

		public bool GiveContextAfterAddition
		{
			get { return _giveContext; }
			set { _giveContext = value; }
		}

		public string NewDocumentId { get { return _newDocumentId; } }
		public virtual IContext NewDocument
		{
			get
			{
				IContext doc = null;
				// Returns null when no DID is set or when FindDocument gives back nothing that is
				// an IContext.
				if (_newDocumentId != null)
					doc = _env.RDT.FindDocument(_newDocumentId) as IContext;
				return doc;
			}
			set
			{
				PrismNullArgumentException.VerifyNotNull(value, "NewDocument");
				_newDocumentId = value.DID;
			}
		}
		public string NewDocumentContentKey
		{
			get { return _contentKey; }
		}
		#endregion

		#region -> Document Process <-
		private void CacheDocument(IDocument doc)
		{
			TemporaryFilesDocument tfd = ApplicationInstance.Instance.TemporaryFilesDocument;
			// A key is generated only when none exists, so repeated undos reuse one temporary
			// file; any old file under the key is removed before it is rewritten.
			if (_contentKey == null || _contentKey.Length == 0) _contentKey = DocCommand.GenerateContentKey(this, doc);
			if (tfd.Contains(_contentKey)) tfd.RemoveTempFile(_contentKey);

			Stream stream = tfd.BeginWrite(_contentKey);
			XmlTextWriter writer = new XmlTextWriter(stream, Encoding.Unicode);

			doc.Serialize(CID, true, writer);

			writer.Flush();
			tfd.EndWrite(_contentKey);
		}
		private IContext SetDocumentByContentKey()
		{
			if (_contentKey == null)
				throw new System.InvalidOperationException("Cannot deserialize document from temporary objects when no content key was set");

			TemporaryFilesDocument tfd = ApplicationInstance.Instance.TemporaryFilesDocument;
			Stream stream = tfd.BeginRead(_contentKey);

			IContext doc = null;
			using (XmlTextReader reader = new XmlTextReader(stream))
			{
				// With no resolver, external references in the cached XML are not fetched; Read
				// moves onto the first node so CreateDocument receives a positioned reader.
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.Significant;
				reader.Read();
				doc = CreateDocument(reader);
				_newDocumentId = doc.DID;
			}

			tfd.EndRead(_contentKey);
			return doc;
		}
		#endregion

		protected virtual void PerformPreCreationProcess() { }
		protected virtual void PerformPostCreationProcess(IContext document)
		{
			// Re-parents the document under this command's target only when the target is a
			// ContextDocument and is not already its parent.
			if (document.Parent != Document && Document is ContextDocument)
				document.SetParent(Document as ContextDocument);

			if (!_env.RDT.ContainsDocument(document.DID))
				_env.RDT.AddDocument(document);

			if (_insertToOriginalIndex)
			{
				// With no recorded index the document is taken to be at the end; e.g. three
				// children after the add records 2, and nothing is moved.
				if (_insersionIndex == -1)
				{
					_insersionIndex = document.Parent.Children.Count - 1;
					return;
				}

				// Moves the last child to the recorded index; e.g. with children A,B,C and index
				// 0, C moves to give C,A,B.
				document.Parent.Children.Move(document.Parent.Children.Count - 1, _insersionIndex);
			}
		}

		public void Execute(string contentKey)
		{
			// A null or empty key throws before any state is changed.
			if (contentKey == null || contentKey.Equals(string.Empty))
				throw Exceptions.NullReference("contentKey");
			_contentKey = contentKey;

			Execute();
		}
		public void Execute(IContext newDocument)
		{
			if (newDocument == null)
				throw Exceptions.NullReference("newDocument");
			_newDocumentId = newDocument.DID;

			Execute();
		}

		public void SilentExecute(string contentKey)
		{
			if (contentKey == null || contentKey.Equals(string.Empty))
				throw Exceptions.NullReference("contentKey");
			_contentKey = contentKey;

			SilentExecute();
		}
		public void SilentExecute(IContext newDocument)
		{
			if (newDocument == null)
				throw Exceptions.NullReference("newDocument");
			_newDocumentId = newDocument.DID;

			SilentExecute();
		}

		#region -> Execute <-
		private IContext Execute_NoInput()
		{
			IContext doc = CreateDocument();
			_newDocumentId = doc.DID;

			return doc;
		}
		private IContext Execute_DocumentInput()
		{
			return NewDocument;
		}
		private IContext Execute_ContentInput()
		{
			return SetDocumentByContentKey();
		}

		public override void ExecutionBody()
		{
			if (_env.CommandManager != null && !_env.CommandManager.Updating)
			{
				_endCommandManagerUpdate = true;
				_env.CommandManager.BeginUpdate();
			}
			PerformPreCreationProcess();

			IContext newDocument = null;

			// The content key wins over a DID when both are set, so a cached document is rebuilt
			// rather than looked up.
			if (_newDocumentId == null && _contentKey == null)
			{
				newDocument = Execute_NoInput();
			}
			else if (_contentKey != null)
			{
				newDocument = Execute_ContentInput();
			}
			else if (_newDocumentId != null)
			{
				newDocument = Execute_DocumentInput();
			}
			else
				throw new System.InvalidOperationException("Illegal command execution at AddDocument");

			PerformPostCreationProcess(newDocument);
		}

		public override void Undo()
		{
			// There is nothing to undo when the document is no longer registered in the RDT.
			if (!_env.RDT.ContainsDocument(_newDocumentId))
				return;

			// Caching must come first: the remove command's Execute(string, string) throws unless
			// the content file exists.
			CacheDocument(NewDocument);
			RemoveDocumentsCommand rdc = Document.CreateContextCommand(RemoveCommandName) as RemoveDocumentsCommand;
			rdc.UndoRedoState = UndoRedoState.Undo;
			rdc.SupportUndo = false;
			rdc.Execute(NewDocumentId, NewDocumentContentKey);
		}
		public override void Redo()
		{
			// Redo needs the cached content written by Undo; without a key there is nothing to
			// rebuild.
			if (_contentKey == null)
				return;

			AddDocumentCommand adc = Clone() as AddDocumentCommand;
			adc.UndoRedoState = UndoRedoState.Redo;
			adc.SupportUndo = false;
			// Passes on the index the document had, so it can return to the same position.
			adc.InsersionIndex = _insersionIndex;
			adc.Execute(_contentKey);
		}
		#endregion

		#region -> Serialization <-
		protected override void DeserializeCommandData(GenericDictionary cmdata)
		{
			// Flags are stored as "1" or "0"; IDX is read with int.Parse, so a non-numeric value
			// throws FormatException.
			_giveContext = cmdata[_GiveContextKey] == "1";
			_newDocumentId = cmdata[_DocIdKey];
			_insersionIndex = int.Parse(cmdata[_InsersionIndexKey]);

			if (cmdata.ContainsKey(_ContentKey))
				_contentKey = cmdata[_ContentKey];
		}
		protected override void SerializeCommandData(GenericDictionary cmdata)
		{
			cmdata.Add(_GiveContextKey, _giveContext ? "1" : "0");
			cmdata.Add(_DocIdKey, _newDocumentId);
			cmdata.Add(_InsersionIndexKey, _insersionIndex.ToString());

			// The content key is optional in the saved data and is read back only when present.
			if (_contentKey != null)
				cmdata.Add(_ContentKey, _contentKey);
		}
		#endregion

		public override void Dispose()
		{
			// Deletes the cached document file once the command is disposed.
			if (_contentKey != null)
				ApplicationInstance.Instance.TemporaryFilesDocument.RemoveTempFile(_contentKey);
		}

		#region -> Event Handling <-
		protected override void OnExecutionCanceled(CommandEventArgs e)
		{
			base.OnExecutionCanceled (e);

			if (_env.CommandManager != null && _env.CommandManager.Updating && _endCommandManagerUpdate)
				_env.CommandManager.EndUpdate();
		}
		protected override void ExecutionFinished(CommandEventArgs e)
		{
			base.ExecutionFinished (e);
			// Puts the new document in context within the target by running
			// SetChildrenInContextCommand with its DID.
			if (GiveContextAfterAddition)
			{
				SetChildrenInContextCommand sco = Document.CreateContextCommand(SetChildrenInContextCommand.Key) as SetChildrenInContextCommand;
				sco.SetDocumentsIDInContext(new string[]{NewDocument.DID});
				sco.Execute();
			}

			if (_env.CommandManager != null && _env.CommandManager.Updating && _endCommandManagerUpdate)
				_env.CommandManager.EndUpdate();
		}
		#endregion
	}
}
