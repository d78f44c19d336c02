/*
 * Specializes the command base for commands that act on one document context, taking the
 * environment from that document. Each overridden hook adds a document step to the base run. The
 * document can veto the start, gets OnProcessCommand just before the body, and gets
 * OnCommandExecutionFinished before the base notifications. It may also handle a failure,
 * otherwise the command rolls back or removes the document. After a successful finish, undoable
 * commands are recorded in the document's command history. They also serialize to XML as a CMD
 * element with a CMDATA child holding a key/value dictionary followed by custom data. Setting
 * Running copies the state onto the command of the same name registered in the document.
 */
#region Namespaces


using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.History;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;


#endregion

namespace Prism.Runtime.AES.Commands
{
    public abstract class DocCommand : Command, IDocCommand
    {
        #region Constants

        /// <summary>
        /// Element and attribute names of the serialized form: a CMD element with Assembly, Type,
        /// Name and CID attributes wrapping one CMDATA element.
        /// </summary>
        public const string _CIDNode = "CID";
        public const string _RootNode = "CMD";
        public const string _AssemblyNode = "Assembly";
        public const string _TypeNode = "Type";
        public const string _NameNode = "Name";
        public const string _DataNode = "CMDATA";
        #endregion

        #region Privates

        protected IContext _document;
        protected bool _supportUndo = false;
        protected bool _forceContext = false;
        protected UndoRedoState undoRedoState;
        /// <summary>
        /// When true, a failed undoable command rolls back with Undo instead of deleting the
        /// document. It is false here, so derived classes must opt in.
        /// </summary>
        protected bool _canRestoreToPreviousState = false;
        /// <summary>
        /// Defaults to true and is exposed read-only through IsChangingDocument; only derived
        /// classes can change it.
        /// </summary>
        protected bool _isChangingDocument = true;

        #endregion      

        #region Constructors

        /// <summary>
        /// The environment comes from the document, so every document command shares its document's
        /// host environment.
        /// </summary>
        public DocCommand(Prism.Runtime.AES.Documents.IContext document)
            : base(document.GetEnvironment())
        {
            if (document == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("document");

            _document = document;
        }

        public DocCommand(Prism.Runtime.AES.Documents.IContext document, object[] args)
            : base(document.GetEnvironment(), args)
        {
            if (document == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("document");

            _document = document;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The system will give context of existing operation to parent document of the modified one
        /// for example first document is an editor and the second one is a section inside the
        /// editor then the editor editor will have the context of commands executed in the section
        /// as long as Command.ForceContext = true
        /// </summary>

        public bool ForceContext
        {
            get { return _forceContext; }
            protected set { _forceContext = value; }
        }

        #endregion

        #region Command execute

        /// <summary>
        /// Hooks for derived commands. Deserialize calls the dictionary hook and then the custom
        /// hook, in the same order Serialize writes them inside CMDATA.
        /// </summary>
        protected virtual void DeserializeCustomData(XmlTextReader reader)
        {

        }

        protected virtual void SerializeCustomData(XmlTextWriter writer)
        {

        }

        protected virtual void SerializeCommandData(GenericDictionary cmdata)
        {
        }

        protected virtual void DeserializeCommandData(GenericDictionary cmdata)
        {
        }

        /// <summary>
        /// Joins the first 16 characters of the command ID and of the document ID into a
        /// 32-character key. Both IDs must be at least 16 characters long or Substring throws.
        /// </summary>
        protected static string GenerateContentKey(ICommand cmd, IDocument doc)
        {
            if (cmd == null)
                throw Exceptions.NullReference("cmd");

            if (doc == null)
                throw Exceptions.NullReference("doc");

            return cmd.CID.Substring(0, 16) + doc.DID.Substring(0, 16);
        }

        /// <summary>
        /// Acts only when ForceContext is set and the parent is an IContext that doesn't yet list
        /// this document's ID. The parent then receives that single ID, so repeated commands don't
        /// add it twice.
        /// </summary>
        protected virtual void GiveParentContext()
        {
            if (this.ForceContext == false)
                return;

            IContext ctx = this.Document.Parent as IContext;

            if (ctx == null)
                return;

            if (ctx.ContextDocuments.ContainsKey(Document.DID))
                return;

            ctx.UpdateContext(new String[] { Document.DID });

        }

        #endregion

        #region Public properties

        public UndoRedoState UndoRedoState
        {
            get { return this.undoRedoState; }
            set { this.undoRedoState = value; }
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// Only undoable commands can be restored. The reader must sit on the CMDATA element, and
        /// the attributes of the enclosing CMD element are not read here. It steps inside, lets
        /// GenericDictionary consume the dictionary, then the custom data, and the final Read moves
        /// past the end of CMDATA.
        /// </summary>
        public virtual void Deserialize(XmlTextReader reader)
        {
            if (SupportUndo == false)
                throw new InvalidOperationException("Cannot deserialize a command which does not support undo");

            if (reader == null)
                throw Exceptions.NullReference("reader");

            if (!reader.Name.Equals(_DataNode))
                throw DeserializationException.Generate(reader.Name, _DataNode);

            reader.Read();

            GenericDictionary cmdata = new GenericDictionary(reader);

            DeserializeCommandData(cmdata);

            DeserializeCustomData(reader);

            reader.Read();
        }

        /// <summary>
        /// The assembly file name, full type name, Name and CID are written as attributes. CMDATA
        /// then holds the dictionary first and custom XML after it, matching the order Deserialize
        /// reads.
        /// </summary>
        public virtual void Serialize(XmlTextWriter writer)
        {
            if (writer == null)
                throw Exceptions.NullReference("reader");

            writer.WriteStartElement(_RootNode);

            // Parameters
            writer.WriteAttributeString(_AssemblyNode, System.IO.Path.GetFileName(System.Reflection.Assembly.GetAssembly(this.GetType()).Location));
            writer.WriteAttributeString(_TypeNode, GetType().ToString());
            writer.WriteAttributeString(_NameNode, Name);
            writer.WriteAttributeString(_CIDNode, CID);

            // Data

            writer.WriteStartElement(_DataNode);

            // Derived commands fill the dictionary before it is written, so its entries always
            // come before the custom XML.
            GenericDictionary cmdata = new GenericDictionary();

            SerializeCommandData(cmdata);
            cmdata.Serialize(writer);
            SerializeCustomData(writer);

            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        #endregion

        #region ICommand Members

        public bool IsChangingDocument
        {
            get { return _isChangingDocument; }
        }

        /// <summary>
        /// Supports undo command which will be logged in history manager
        /// </summary>
        public virtual bool SupportUndo
        {
            get { return _supportUndo; }
            set { _supportUndo = value; }
        }

        public IContext Document
        {
            get { return _document; }
        }

        /// <summary>
        /// Only real changes propagate. The new state is copied onto the command registered under
        /// the same Name, looked up in Commands first and then ContextCommands. The equality check
        /// stops the loop when that command is this instance or sets Running back here.
        /// </summary>
        public override bool Running
        {
            get
            {
                return _running;
            }
            set
            {
                if (value == _running)
                    return;

                _running = value;

                // A missing or disposed document keeps the change local to this command.
                if (this._document == null || _document.Disposed == true)
                    return;

                if (_document.Commands != null && _document.Commands.ContainsKey(Name))
                {
                    ICommand cmd = _document.Commands[Name];

                    if (cmd.Running != value)
                        cmd.Running = value;
                }
                else if (_document.ContextCommands != null && _document.ContextCommands.ContainsKey(Name))
                {
                    ICommand cmd = _document.ContextCommands[Name];

                    if (cmd.Running != value)
                        cmd.Running = value;
                }
            }
        }

        #endregion

        #region ICommand Members


        public override void Dispose()
        {
            base.Dispose();
            _document = null;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a new instance of the runtime type on the same document through its public
        /// single-IContext constructor. It gets a fresh CID and the attribute defaults, and copies
        /// none of this command's values or flags.
        /// </summary>
        public override object Clone()
        {
            return Activator.CreateInstance(GetType(), new object[] { _document });
        }

        #endregion
        /// <summary>
        /// After the base records the failure, this runs on the environment's thread, calling
        /// itself again there if needed, and lets the document handle the exception first.
        /// Otherwise an undoable command that can restore runs Undo. Other undoable commands clear
        /// the history and delete the document. The error window is shown whenever no Undo was
        /// done.
        /// </summary>
        protected override void HandleCommandException(PrismExceptionWrap exwrap, Exception e)
        {
            base.HandleCommandException(exwrap, e);

            if (Document == null || Document.Disposed == true)
                return;

            if (_env.InvokeRequired)
            {
                _env.Invoke(new ExExcpetionDelegate(this.HandleCommandException), new object[] { exwrap, e });
                return;
            }

            if (Document.HandleCommandException(this, e) == false)
            {
                bool delDocument = true;

                if (SupportUndo == true)
                {
                    if (_canRestoreToPreviousState == true)
                    {
                        delDocument = false;

                        Undo();
                    }
                    else
                    {
                        if (_env.HistoryManager != null)
                            _env.HistoryManager.ClearHistory();

                        Document.Delete();
                    }
                }

                // Reached both after the document was deleted and for commands without undo
                // support, which get only the window.
                if (delDocument == true)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append("An unexpected error occured in '");
                    sb.Append(Document.Title);
                    sb.Append("'.");
                    sb.Append("<br></br><br></br>");
                    sb.Append("It will be removed to prevent additional faults.");

                    Prism.Runtime.AES.Tools.ExceptionWindow.ShowWindow(exwrap, sb.ToString());
                }
            }
        }

        /// <summary>
        /// Source defaults to the document. The document can veto through
        /// CommandBeforeExecutionArgs, and a disposed or closing root EnvironmentDocument also
        /// stops the run. Running is already true from the base at this point, and the cancel path
        /// clears it.
        /// </summary>
        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            if (continueExecution == false)
                return;

            if (Source == null)
                Source = Document;

            CommandBeforeExecutionArgs be = new CommandBeforeExecutionArgs(this);
            this.Document.OnCommandBeforeExecution(this, be);

            if (be.ContinueExecution == false)
            {
                continueExecution = false;
                return;
            }

            EnvironmentDocument envDoc = _document.Root as EnvironmentDocument;
            if (envDoc != null)
            {
                if (envDoc.Disposed == true)
                    continueExecution = false;

                if (envDoc.IsClosing == true)
                    continueExecution = false;
            }
        }

        /// <summary>
        /// Order matters: the document processes the command first, then the parent receives
        /// context, then OnExecute subscribers run.
        /// </summary>
        protected override void Executing(CommandEventArgs e)
        {
            _document.OnProcessCommand(this, e);

            if (this.ForceContext == true)
                GiveParentContext();

            base.Executing(e);
        }

        /// <summary>
        /// Does nothing after an exception or an abort, or when the document is gone. The document
        /// is told before the base notifications run.
        /// </summary>
        protected override void ExecutionFinished(CommandEventArgs e)
        {
            if (_executionException == true)
                return;

            if (this._executionAborted == true)
                return;

            if (Document == null || Document.Disposed == true)
                return;

            Document.OnCommandExecutionFinished(this, e);
            base.ExecutionFinished(e);

            // Command history

            if ((_env.CommandManager != null) && (SupportUndo == true) && (_env != null))
            {
                // Only documents that implement IHistory keep history. A command re-executed with
                // SupportUndo turned off, as SetValueCommand does for undo and redo, is not
                // recorded again.
                if (this.Document is IHistory)
                {
                    CommandHistoryItem histItem = new Prism.Runtime.AES.History.CommandHistoryItem(this);
                    ((IHistory)this.Document).CommandsHistory.AddHistoryItem(histItem);
                    _env.CommandManager.OnRefreshUndoRedo();
                }
            }
        }
    } 
}
