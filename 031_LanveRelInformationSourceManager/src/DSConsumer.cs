/*
 * Wraps a DataSourceDocument so it can be handed on as an IDatasourceConsumer. The constructor
 * stores the source document and an assignables enumerator, and requests a fresh identifier that
 * becomes this object's own DID, Name and Title. DataSourceDID, by contrast, reads through to the
 * wrapped document's DID. The object reports itself as enabled, read-only, dirty, not initializing
 * and not disposed, with no parent or root. Its events keep their handlers in private delegate
 * fields through explicit add and remove accessors.
 */
#region [using]
using System;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using System.Runtime.CompilerServices;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Tools;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
#endregion

namespace LanveRel.InformationSourceManager
{
    /// <summary>
    /// The wrapped document goes to the BindableObject base and is also kept in _dsdoc. Nothing in
    /// this class reassigns _did, _dsdoc or _assignables after construction.
    /// </summary>
    public class DSConsumer : BindableObject, IDatasourceConsumer
    {
        #region [private fields]
        /// <summary>
        /// Identifier of this consumer itself, separate from the wrapped document's DID. A new
        /// value is requested from KeyGen for each instance.
        /// </summary>
        private string _did;
        /// <summary>
        /// Source document that DataSourceDID and DataSourceDocument read from; the constructor
        /// passes it through VerifyNotNull before storing it.
        /// </summary>
        private DataSourceDocument _dsdoc;
        /// <summary>
        /// Never null once constructed, because a null argument is replaced before assignment, so
        /// readers of AssignablesEnumerator do not need a null check.
        /// </summary>
        private IAssignableEnumerator _assignables;
        #endregion

        #region [ctor .IInit .IDispose]
        /// <summary>
        /// The base constructor runs before this body, so it receives dsdoc even when the argument
        /// is null and the check below has not yet run.
        /// </summary>
        public DSConsumer(DataSourceDocument dsdoc, IAssignableEnumerator assignables)
            : base(dsdoc) 
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            // A null enumerator is swapped for a new AssignableCollection constructed with 0, so
            // the stored value is always a real object.
            if (assignables == null)
                assignables = new Prism.Libraries.QuestionComposition.Data.Parameterization.AssignableCollection(0);
            
            // The identifier is generated only after dsdoc has passed verification, so a rejected
            // call never requests a key.
            _did = KeyGen.Instance.GenerateNewGuid();
            _dsdoc = dsdoc;
            _assignables = assignables;
        }
        #endregion

        #region [IDataSourceConsumer]
        /// <summary>
        /// Each read goes to _dsdoc, so the value follows the wrapped document's current DID rather
        /// than a copy taken at construction.
        /// </summary>
        public string DataSourceDID
        {
            get { return _dsdoc.DID; }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// The getter returns true for every instance, whatever the object's state.
        /// </summary>
        public bool Enabled
        {
            get { return true; }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public DataSourceDocument DataSourceDocument
        {
            get { return _dsdoc; }
        }


        public IAssignableEnumerator AssignablesEnumerator
        {
            get { return _assignables; }
        }
        #endregion

        #region IContext Members

        public bool RestrictedContext
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public bool IsUpdatingContext
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public string[] NextContextedChildren
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public bool SuspendContextNotifications
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public Prism.Runtime.AES.Commands.CommandsCollection ContextCommands
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public Prism.Runtime.AES.Documents.ContextCollection ContextDocuments
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public bool IsActiveContext
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public bool HasChildrenInContext
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public Prism.Runtime.AES.Commands.ICommand CreateContextCommand(string key)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void ActivateContext()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void UpdateContext(params string[] values)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void RemoveDocumentChildrenInContext()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Backing field for OnContextChanged. Handlers are combined with delegate += and -=, so
        /// removing a handler that was never added leaves the field unchanged.
        /// </summary>
        private DocumentChangedContext _ochd;
        public event DocumentChangedContext OnContextChanged
        {
            add { _ochd += value; }
            remove { _ochd -= value; }
        }

        /// <summary>
        /// Backing field for OnContextLost, combined the same way as _ochd.
        /// </summary>
        private DocumentLostContext _ochl;
        public event DocumentLostContext OnContextLost
        {
            add { _ochl += value; }
            remove { _ochl -= value; }
        }

        private void RaiseContextEvents()
        {
            if (_ochd != null)
                _ochd(null, null);

            if (_ochl != null)
                _ochl(null, null);

            if (_ochg != null)
                _ochg(null, null);

            if (_oDocUpdated != null)
                _oDocUpdated(null, null, null);
        }

        /// <summary>
        /// Backing field for OnContextGained, combined the same way as the other context event
        /// fields.
        /// </summary>
        private DocumentGainedContext _ochg;
        public event DocumentGainedContext OnContextGained
        {
            add { _ochg += value; }
            remove { _ochg -= value; }
        }

        #endregion

        #region IDocument Members

        /// <summary>
        /// A fixed false: the object never reports itself as in the middle of initialization.
        /// </summary>
        public bool IsInitializing
        {
            get { return false; }
        }

        public bool IsInRemoveProcess
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public long LastModified
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Stays false even after Dispose is called, because Dispose changes no state.
        /// </summary>
        public bool Disposed
        {
            get { return false; }
        }

        /// <summary>
        /// The getter always returns true, so a dirtiness check on this object never sees it as
        /// clean.
        /// </summary>
        public bool IsDirty
        {
            get { return true; }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Returns the generated _did, not the wrapped document's DID; use DataSourceDID for the
        /// latter.
        /// </summary>
        public string DID
        {
            get { return _did; }
        }

        /// <summary>
        /// Name goes through DID and Title reads _did directly, so both yield the same generated
        /// string.
        /// </summary>
        public string Name
        {
            get { return DID; }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public string Title
        {
            get { return _did; }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// The getter always returns true.
        /// </summary>
        public bool ReadOnly
        {
            get { return true; }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public Prism.Runtime.AES.Commands.CommandsCollection Commands
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Parent and Root are both null, so the consumer reports no place in a document hierarchy.
        /// </summary>
        public Prism.Runtime.AES.Documents.IDocument Parent { get { return null; } }
        public Prism.Runtime.AES.Documents.IDocument Root { get { return null; } }
        /// <summary>
        /// A new DocumentsCollection with this object as owner is constructed on every read.
        /// Callers should keep the returned reference rather than expect the same instance back.
        /// </summary>
        public Prism.Runtime.AES.Documents.DocumentsCollection Children { get { return new DocumentsCollection(this); } }
    

        /// <summary>
        /// Has an empty body: calling it leaves the object and the wrapped document untouched.
        /// </summary>
        public void Delete()
        { 
        }

        /// <summary>
        /// Returns false for every command and exception without inspecting either argument.
        /// </summary>
        public bool HandleCommandException(Prism.Runtime.AES.Commands.ICommand cmd, Exception e)
        {
            return false;
        }

        public void SetParent(Prism.Runtime.AES.Documents.ContextDocument parent)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public Prism.Runtime.AES.Commands.ICommand CreateCommand(string key)
        {
            throw new Exception("The method or operation is not implemented.");
        }
            
        public void RegisterView(IView view)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void UnRegisterView(IView view)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void UnregisterAllViews()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void OnProcessCommand(Prism.Runtime.AES.Commands.ICommand command, CommandEventArgs e)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void OnCommandExecutionFinished(Prism.Runtime.AES.Commands.ICommand source, CommandEventArgs e)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void OnCommandBeforeExecution(Prism.Runtime.AES.Commands.ICommand source, CommandBeforeExecutionArgs e)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Holds nothing to release; the event handler fields keep their subscribers after this
        /// call.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Backing field for OnDocumentUpdated, whose delegate takes three arguments, unlike the
        /// context events above.
        /// </summary>
        private DocumentUpdatedDelegate _oDocUpdated;
        public event DocumentUpdatedDelegate OnDocumentUpdated
        {
            add { _oDocUpdated += value; }
            remove { _oDocUpdated -= value; }
        }
        #endregion

        #region IDocumentSerialize Members

        public Prism.Runtime.AES.Host.Environment GetEnvironment()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Serialize(string ssid, bool shouldSerializeHistory, XmlTextWriter writer)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
