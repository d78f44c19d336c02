/*
 * Wraps a Parameter as a history-tracked document that every constructor registers with the
 * environment's RDT. When its parent is an ElementDocument whose parent's parent is a
 * PrismDocument and whose view is not frozen, context gain, context loss and finished commands are
 * passed to that view as a SlicerElementView. After a command finishes, UnAssignParameter is
 * enabled exactly when the parameter is assigned. After a command is processed, the enclosing
 * question document is put back into its parent's context when it is missing from it.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.Documents.Slicers
{
    [AttachViewAttribute("LanveRel.InformationSharing.Views.SlicerView.SlicerView")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.InsertToParameterCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.AssignParameterCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.UnAssignParameterCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.RemoveFromParameterCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.RefreshParameterCommand")]
    public class ParameterDocument : HistoryDocument
    {
        public const string _RootNode = "Parameter";
        /// <summary>
        /// Stays null for constructors that take no Parameter, until SetParameter is called.
        /// </summary>
        private Parameter oParam = null;

        public ParameterDocument(Parameter param, IParameterizedDocument parent) : base(parent)
        {
            this.oParam = param;
            // Only the title is set from the parameter here. The DID overload below sets both name
            // and title.
            this._title = param.Name;
            this._env.RDT.AddDocument(this);
        }

        public ParameterDocument(Parameter param, IParameterizedDocument parent, string DID)
            : base(parent, DID)
        {
            this.oParam = param;
            this._name = this._title = param.Name;
            this._env.RDT.AddDocument(this);
        }

        public ParameterDocument(IParameterizedDocument parent, string DID)
            : base(parent, DID)
        {
            this._env.RDT.AddDocument(this);
        }

        public ParameterDocument(string title, IDocument parent, string DID) : base(parent, DID)
        {
            this._name = this._title = title;
            this._env.RDT.AddDocument(this);
        }

        public ParameterDocument(IDocument parent, string did) : base(parent, did)
        {
            this._env.RDT.AddDocument(this);
        }

        public Parameter Parameter
        {
            get { return this.oParam; }
        }

        /// <summary>
        /// Replaces the wrapped parameter and copies its name into both name and title. Overrides
        /// extend this to rebuild their child documents.
        /// </summary>
        internal virtual void SetParameter(Parameter param)
        {
            this.oParam = param;
            this._name = this._title = param.Name;
        }

        public override void ActivateContext()
        {
            base.ActivateContext();
            // Both the parent's type and its third ancestor's type are checked before the parent's
            // view is used as a SlicerElementView.
            if(this.Parent is ElementDocument && this.Parent.Parent.Parent is PrismDocument)
            {
                ElementDocument edoc = this.Parent as ElementDocument;
                if (edoc.View != null && !edoc.View.Freezed)
                {
                    (edoc.View as SlicerElementView).OnChildDocumentGainedContext(this);
                }
            }
        }

        public override void DeactivateContext()
        {
            base.DeactivateContext();
            if (this.Parent is ElementDocument && this.Parent.Parent.Parent is PrismDocument)
            {
                ElementDocument edoc = this.Parent as ElementDocument;
                if (edoc.View != null && !edoc.View.Freezed)
                {
                    (edoc.View as SlicerElementView).OnChildDocumentLostContext(this);
                }
            }
        }

        public override void OnProcessCommand(ICommand command, CommandEventArgs e)
        {
            base.OnProcessCommand(command, e);

            // Runs after the base handling. If a question document is found for this one, has a
            // parent, and is not among that parent's context documents, the parent's context is
            // updated with its DID.
            QuestionDocument qDoc = QuestionDocument.GetQuestion(this);
            if (qDoc != null && qDoc.Parent != null && !qDoc.Parent.ContextDocuments.ContainsKey(qDoc.DID))
            {
                qDoc.Parent.UpdateContext(qDoc.DID);
            }
        }

        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            ICommand cmd = this.ContextCommands["UnAssignParameter"];
            // The condition holds only when the command's enabled state disagrees with IsAssigned,
            // so the setter runs only on a change.
            if (cmd.Enabled && !this.Parameter.IsAssigned || 
                !cmd.Enabled && this.Parameter.IsAssigned)
            {
                cmd.Enabled = this.Parameter.IsAssigned;
            }

            if (this.Parent is ElementDocument && this.Parent.Parent.Parent is PrismDocument)
            {
                ElementDocument edoc = this.Parent as ElementDocument;
                if (edoc.View != null && !edoc.View.Freezed)
                {
                    (edoc.View as SlicerElementView).OnChildCommandExecuted(this, source);
                }
            }
            // The base handler runs last, after the command state and the view have been updated.
            base.OnCommandExecutionFinished(source, e);
        }

        public override void Serialize(string ssid, bool shouldSerializeHistory, System.Xml.XmlTextWriter writer)
        {
            // Writing is delegated to ParameterDocumentWriter.
            new ParameterDocumentWriter(ssid, this, shouldSerializeHistory).Serialize(writer);
        }
    }
}
