/*
 * Shows a SlicerDocument on a canvas and keeps the view and the document in step. The constructor
 * exchanges location and size with the document and then loads it. Mouse input is dropped while
 * the view is disposed, has no document, or the document is read-only. Commands on the slicer
 * reload the document or refresh its editors. Commands on child documents go either to the filter
 * editor's criteria groups or to the parameter helpers. The Freezed flag is raised while this
 * class applies changes, so commands raised meanwhile are ignored by both command handlers.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xaml;
using System.Drawing.Imaging;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Binding = System.Windows.Data.Binding;
using Environment = Prism.Runtime.AES.Host.Environment;
using MarkupExtension = System.Windows.Markup.MarkupExtension;
using Size = System.Drawing.Size;
using Canvas = LanveRel.Visualization.Canvas.Canvas;
using FilterCriteriaGroup = LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements.CriteriaGroup;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.DimensionColorMapper;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition
{
    public class SlicerElementView : SlicerElementBase, IElementVisual, IThemedVisual
    {
        #region Constructors (1)

        public SlicerElementView(SlicerDocument doc, Canvas c)
            : base(c,((Hierarchy)doc).GetEnvironment(),((Document)doc).DID)
        {
            // Raised for the whole constructor so that command handlers in this class return early
            // while location, size and content are pushed into the document.
            Freezed = true;

            SuspendLayout();

            // Only when both coordinates are int.MinValue does the document take the view's
            // current location. A location such as (int.MinValue, 50) is still copied to the view.
            if (doc.Location.X != int.MinValue || doc.Location.Y != int.MinValue)
                Location = doc.Location;
            else
                doc.SetLocation(Location, false);

            ResumeLayout();

            // An empty document size means the document adopts the view's current size before
            // loading.
            if (doc.Size == Size.Empty)
            {
                doc.SetSize(Size, false);
                LoadDocument(doc);
            }
            else
            {
                // The stored size is read before LoadDocument and applied again afterwards, so any
                // size that loading leaves on the view is overwritten.
                Size docSize = doc.CurrentSize;

                LoadDocument(doc);

                // Minimized is applied before Size, so the stored size is set on a view that
                // already has its minimized state.
                Minimized = doc.Minimized;

                Size = docSize;

                // A minimized view writes no size back into the document.
                if (!Minimized)
                    doc.SetSize(docSize, false);
            }

            Freezed = false;
        }
        #endregion Constructors
        
        /// <summary>
        /// Connection changes have no effect on this view.
        /// </summary>
        internal void ConnectionStatusChanged(bool connected)
        {
        }

        #region Properties (7)

        /// <summary>
        /// The view is its own content; assigned values are discarded.
        /// </summary>
        public override IElementVisual Content
        {
            get
            {
                return this;
            }
            set
            {

            }
        }

        /// <summary>
        /// All seven mouse overrides share this guard. Document is checked for null before ReadOnly
        /// is read, and the base handler is reached only when every check passes.
        /// </summary>
        protected override void OnMouseMoveOnGE(MouseEventArgs e)
        {
            if (Disposed || Document == null || Document.ReadOnly)
            {
                return;
            }         

            base.OnMouseMoveOnGE(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (Disposed || Document == null || Document.ReadOnly)
            {
                return;
            }         

            base.OnMouseLeave(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            if (Disposed || Document == null || Document.ReadOnly)
            {
                return;
            }

            base.OnMouseEnter(e);
        }

        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            if (Disposed || Document == null || Document.ReadOnly)
            {
                return;
            }

            base.OnMouseDownOnGE(e);
        }

        protected override void OnMouseUpOnGE(MouseEventArgs e)
        {
            if (Disposed || Document == null || Document.ReadOnly)
            {
                return;
            }

            base.OnMouseUpOnGE(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (Disposed || Document == null || Document.ReadOnly)
            {
                return;
            }

            base.OnMouseWheel(e);
        }

        protected override void OnMouseClickOnGE(MouseEventArgs e)
        {
            if (Disposed || Document == null || Document.ReadOnly)
            {
                return;
            }

            base.OnMouseClickOnGE(e);
           
        }

        /// <summary>
        /// No theme is supplied; callers always get null.
        /// </summary>
        public Theme Theme
        {
            get { return null; }
        }

        public void RecalcMainTooltip()
        {

        }

        /// <summary>
        /// Exposes the slicer document through the IContext interface.
        /// </summary>
        public IContext Document
        {
            get { return SlicerDocument; }

        }

        public Environment Environment
        {
            get { return oEnv; }

        }

        public void HandlePostCreation()
        {

        }

        public void HandleAfterAttachedToCanvas()
        {

        }

        public void HandleBeforeDettachedFromCanvas()
        {

        }

        /// <summary>
        /// The container ID is this element's own EID.
        /// </summary>
        public string ContainerEID
        {
            get { return EID; }
        }

        /// <summary>
        /// The view acts as its own host; assigned values are discarded.
        /// </summary>
        public IElementHostVisual Host
        {
            get { return this; }
            set { }
        }


        #endregion Properties
        /// <summary>
        /// The base handler runs before the freeze checks, so it sees every command. Since
        /// &amp;&amp; binds tighter than ||, the method returns when the view is frozen, or when a
        /// canvas exists and has command execution frozen.
        /// </summary>
        public override void HandleCommandAfterExecution(ICommand cmd, CommandEventArgs e)
        {
            
            base.HandleCommandAfterExecution(cmd, e);

            if (Freezed || Canvas != null && Canvas.FreezeCommandExecution)
                return;

            // Commands raised by LoadDocument or UpdateEditors below find Freezed set and are
            // ignored here and in OnChildCommandExecuted.
            Freezed = true;

            // The two checks are independent ifs, not else-if.
            if (cmd is SlicerSetCommand)
                LoadDocument((cmd as SlicerSetCommand).Document as SlicerDocument);

            if (cmd is SlicerValidStateChangedCommand)
            {
                SlicerDocument sd = (cmd as SlicerValidStateChangedCommand).Document as SlicerDocument;

                UpdateEditors(sd);
                // Dimension colours are refreshed from the shared mapper instance after the
                // editors reflect the new valid state.
                RefershDimensionColor(DimensionColorMapperDocument.GetInstance());
                
            }

            Freezed = false;
        }

        /// <summary>
        /// The editor is found through the child document's DID, and its Active flag mirrors
        /// whether that document holds the context.
        /// </summary>
        public void OnChildDocumentLostContext(IContext doc)
        {
            GraphicEditorBase ge = GetEditorByEID(doc.DID);

            ge.Active = false;
        }

        public void OnChildDocumentGainedContext(IContext doc)
        {
            GraphicEditorBase ge = GetEditorByEID(doc.DID);

            ge.Active = true;
        }

        /// <summary>
        /// Filter and criteria commands are applied without raising Freezed; only the parameter
        /// branch below raises it.
        /// </summary>
        public void OnChildCommandExecuted(IDocument doc, ICommand cmd)
        {
            if (Freezed)
                return;

            // This block has no return, so commands on a FilterDocument continue to the parameter
            // checks below.
            if (doc is FilterDocument)
            {
                FilterEditor fe = GetEditor("FilterCriteria") as FilterEditor;

                if (cmd is InsertGroupCommand)
                {
                    InsertGroupCommand igc = cmd as InsertGroupCommand;

                    fe.InsertCriteriaGroup(igc.Index, igc.AndOperator);
                }

                if (cmd is RemoveGroupCommand)
                {
                    RemoveGroupCommand rgc = cmd as RemoveGroupCommand;

                    fe.RemoveCriteriaGroup(rgc.AndOperatorID);
                }
            }

            // Criteria groups in the editor are keyed by the UniqueID of the group document's
            // AndOperator.
            if (doc is CriteriaGroupDocument)
            {
                FilterEditor fe = GetEditor("FilterCriteria") as FilterEditor;

                if (cmd is InsertCriteriaCommand)
                {
                    InsertCriteriaCommand icc = cmd as InsertCriteriaCommand;

                    CriteriaGroupDocument cgd = icc.Document as CriteriaGroupDocument;

                    FilterCriteriaGroup cg = fe.GetGroup(cgd.AndOperator.UniqueID);

                    cg.InsertCriteria(icc.Index, icc.Operator);
                }

                if (cmd is RemoveCriteriaCommand)
                {
                    RemoveCriteriaCommand rcc = cmd as RemoveCriteriaCommand;

                    CriteriaGroupDocument cgd = rcc.Document as CriteriaGroupDocument;

                    FilterCriteriaGroup cg = fe.GetGroup(cgd.AndOperator.UniqueID);

                    cg.RemoveCriteria(rcc.OperatorID);
                }

                return;
            }

            if (doc is CriteriaDocument)
            {
                FilterEditor fe = GetEditor("FilterCriteria") as FilterEditor;

                if (cmd is UpdateCriteriaCommand)
                {
                    UpdateCriteriaCommand ucc = cmd as UpdateCriteriaCommand;

                    // A criteria document's parent is its group document, which gives the key for
                    // the editor group.
                    CriteriaGroupDocument cgd = ucc.Document.Parent as CriteriaGroupDocument;

                    FilterCriteriaGroup fcg = fe.GetGroup(cgd.AndOperator.UniqueID);

                    // The criterion is looked up by both the new and the previous operator IDs,
                    // then takes on the new operator.
                    fcg.GetCriteria(ucc.NewOperator.UniqueID,ucc.PreviousOperator.UniqueID).Assign(ucc.NewOperator);
                }

                if (cmd is SetCriteriaParameterCommand)
                {
                    SetCriteriaParameterCommand ucc = cmd as SetCriteriaParameterCommand;

                    CriteriaGroupDocument cgd = ucc.Document.Parent as CriteriaGroupDocument;

                    FilterCriteriaGroup fcg = fe.GetGroup(cgd.AndOperator.UniqueID);

                    // Only the parameter at ParameterIndex is replaced on the criterion with
                    // OperatorID.
                    fcg.GetCriteria(ucc.OperatorID).Assign(ucc.ParameterIndex, ucc.NewValue);
                }

                return;
            }

            // Raised so that commands produced while the editors are updated are ignored by both
            // command handlers.
            Freezed = true;

            if (cmd is AssignParameterCommand)
            {
                AssignParameterCommand apc = cmd as AssignParameterCommand;

                // In each parameter command, the document is a ParameterDocument whose parent is
                // the owning SlicerDocument.
                ParameterDocument pd = apc.Document as ParameterDocument;
                SlicerDocument sd = pd.Parent as SlicerDocument;

                // Assign, remove and insert commands all go to AssignParam. The command object is
                // passed along, which lets AssignParam tell them apart.
                AssignParam(sd, pd, apc);
            }

            if (cmd is RemoveFromParameterCommand)
            {
                RemoveFromParameterCommand apc = cmd as RemoveFromParameterCommand;

                ParameterDocument pd = apc.Document as ParameterDocument;
                SlicerDocument sd = pd.Parent as SlicerDocument;

                AssignParam(sd, pd,apc);
            }

            if (cmd is InsertToParameterCommand)
            {
                InsertToParameterCommand apc = cmd as InsertToParameterCommand;

                ParameterDocument pd = apc.Document as ParameterDocument;
                SlicerDocument sd = pd.Parent as SlicerDocument;

                AssignParam(sd, pd, apc);
            }

            if (cmd is RefreshParameterCommand)
            {
                RefreshParameterCommand rpc = cmd as RefreshParameterCommand;

                ParameterDocument pd = rpc.Document as ParameterDocument;
                SlicerDocument sd = pd.Parent as SlicerDocument;

                // Refresh commands go to RefreshParam instead.
                RefreshParam(sd, pd,rpc);
            }

            if (cmd is UnAssignParameterCommand)
            {
                UnAssignParameterCommand rpc = cmd as UnAssignParameterCommand;

                ParameterDocument pd = rpc.Document as ParameterDocument;
                SlicerDocument sd = pd.Parent as SlicerDocument;

                // UnAssignParam receives the command as the general ICommand.
                UnAssignParam(sd, pd, cmd);
            }

            // Cleared only after every parameter check has run.
            Freezed = false;

        }

    }
}
