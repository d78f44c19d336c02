using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.Visualization.Canvas;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Drawing;
using System;
using System.Windows.Forms;
using Prism.Runtime.Common.Menus;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors
{
    /// <summary>
    /// A canvase inner editor that holds editor controls for viewing and editing operatrions.
    /// </summary>
    public class ExceptionEditor : GraphicEditorBase, IExceptionSummeryHost
    {
        internal const int _Padding = 4;

        #region Fields
        private ExceptionSummery _exceptionSummery;
        #endregion Fields

        #region Methods
        /// <summary>
        /// Cconstractor.
        /// </summary>
        /// <param name="canvas">The canva in which this editor is going to be displayed.</param>
        /// <param name="element">The element to which this editor belongs.</param>
        /// <param name="EID">The associated document EID.</param>
        /// <param name="env">The envorinment.</param>
        /// <param name="paramName">The name of the parameter that this editor is going to represent.</param>
        public ExceptionEditor(Canvas canvas, ConnectableElementBase element, string EID, Prism.Runtime.AES.Host.Environment env, string paramName)
            : base(canvas, (ParameterizedElementBase)element, EID, env, paramName)
        {
            // The freeze flag makes UpdateMinWidth return early while the caption is set, so the
            // minimum width is computed once, after the flag is cleared.
            oFreezed = true;
            oParent = element;
            oCaption.Text = Prism.Runtime.Common.Resources.ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "EXCEPTION_EDITOR_CAPTION");
            oFreezed = false;
            UpdateMinWidth();
        }

        public override void Dispose()
        {
            if (Disposed)
                return;
            // The handler is detached before the field is nulled, so a later selection change on
            // the summary cannot raise a command for this disposed editor.
            _exceptionSummery.SelectionChanged -= new AssignableHandler(ExceptionSummery_SelectionChanged);
            _exceptionSummery = null;
            base.Dispose();
        }

        protected override void OnEnableChanged(EventArgs e)
        {
            base.OnEnableChanged(e);
            _exceptionSummery.Enabled = Enabled;
        }

        protected override void OnSizeChanged(Visualization.Canvas.Common.SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            // The base constructor can raise a size change before InitEditorElement has created
            // the summary, so the summary may still be null here.
            if (_exceptionSummery == null)
                return;
            // The summary is inset by the padding on both sides plus 8 more pixels. At a width of
            // 266 this gives 266 - 8 - 8 = 250.
            _exceptionSummery.Width = Width - 2 * _Padding - 8;
        }

        /// <summary>
        /// Gets the parent slicer element.
        /// </summary>
        public SlicerElementBase ParentElement
        {
            get
            {
                return base.ParentElement as SlicerElementBase;
            }
        }

        /// <summary>
        /// Gets the parent slicer document.
        /// </summary>
        internal SlicerDocument ParentSlicerDocument
        {
            get
            {
                // The result is null when the document is not a slicer document. EditedSlicer
                // dereferences it without a check.
                return oEnv.RDT.GetDocument(oParent.EID) as SlicerDocument; // At this point we assume that the document is already in the RDT.
            }
        }

        /// <summary>
        /// Gets the parent I parameterized document.
        /// </summary>
        internal IParameterizedDocument ParentIParameterizedDocument
        {
            get
            {
                return oEnv.RDT.GetDocument(oParent.EID) as IParameterizedDocument; // At this point we assume that the document is already in the RDT.
            }
        }

        /// <summary>
        /// Gets the edited slicer.
        /// </summary>
        public ISlicer EditedSlicer
        {
            get
            {
                return ParentSlicerDocument.Slicer;
            }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override ItemsCollection ContextMenu
        {
            get
            {
                ItemsCollection ctxMenu = new ItemsCollection();
                return ctxMenu;
            }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override EditorTypes EditorType
        {
            get
            {
                return EditorTypes.Exception;
            }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override bool IsAssigned
        {
            get
            {
                return _exceptionSummery.IsAssigned;
            }
        }

        /// <summary>
        /// See base.
        /// </summary>
        public override void UnAssign()
        {
            _exceptionSummery.Clear();
            oCanvas.Invalidate();
        }

        /// <summary>
        /// See base.
        /// </summary>
        /// <param name="values">The new values.</param>
        /// <param name="cmd">The command that caused the change. Null means some internal operation caused the change.</param>
        public override void Assign(object[] values, ICommand cmd)
        {
            // While frozen, incoming assignments are ignored, so the summary keeps its current
            // state.
            if (oFreezed)
                return;
            if (values == null)
                throw new NullReferenceException();
            if (values.Length > 1)
                throw new ArgumentException();
            if (!oEnv.RDT.ContainsDocument(EID))
                throw new ArgumentException("{0} not found in RDT!", EID);
            // Null was already rejected above, so only an empty array reaches this branch, and it
            // clears the summary.
            if (values == null || values.Length == 0)
            {               
                UnAssign();
                return;
            }
            // The summary is refreshed from the document's current parameter value, not from
            // values, so values only decides between clearing and refreshing.
            _exceptionSummery.Update(ParentDocument.Parameter.Value.GetValuesWithWrappers[0]);
            
            Invalidate();
        }

        /// <summary>
        /// See base.
        /// </summary>
        protected override void InitEditorElement(ParameterizedElementBase parent)
        {
            // The parent must be a SlicerElementBase, because its query thread is read here. Any
            // other parent type fails at this line.
            this._exceptionSummery = new ExceptionSummery(this, (parent as SlicerElementBase).QueryThread, base.Canvas);
            _exceptionSummery.SizeChanged += new Visualization.Canvas.Common.SizeChangedHandler(_exceptionSummery_SizeChanged);
            this._exceptionSummery.Location = new System.Drawing.Point(oCaption.X + _Padding, oCaption.Bottom + _Padding);
            this._exceptionSummery.Width = this.Width - 2 * _Padding - 8;
            this._exceptionSummery.SelectionChanged += new AssignableHandler(ExceptionSummery_SelectionChanged);
            // The editor height follows the bottom of the summary. _exceptionSummery_SizeChanged
            // keeps this true when the summary grows or shrinks.
            Height = _exceptionSummery.Bottom + _Padding;
            Add(_exceptionSummery as Visualization.Canvas.Interfaces.Ilmnt);
        }

        internal static readonly int cMinWidth = 266;

        /// <summary>
        /// See base.
        /// </summary>
        public override void UpdateMinWidth()
        {
            if (oFreezed)
                return;
            int mw = cMinWidth;
            // The parent element is notified only when the value actually changes. Because the
            // minimum is constant here, this happens once.
            if (mw != oMinWidth)
            {
                oMinWidth = mw;
                ParentElement.UpdateMinimalWidth(mw, this);
            }
        }

        /// <summary>
        /// Occurs when the selection in the _exceptionSummary.
        /// </summary>
        /// <param name="assignable"></param>
        private void ExceptionSummery_SelectionChanged(IAssignable assignable)
        {
            // Synch the editors with the filter document's state (filter control panel state).
            ParameterDocument doc = ParentDocument;
            // A null selection is treated as clearing the parameter. Both branches run as undoable
            // commands on the parent parameter document.
            if (assignable == null)
            {
                UnAssignParameterCommand cmd = doc.CreateContextCommand("UnAssignParameter") as UnAssignParameterCommand;
                cmd.SupportUndo = true;
                cmd.Execute();
            }
            else
            {
                AssignParameterCommand cmd = doc.CreateContextCommand("AssignParameter") as AssignParameterCommand;
                cmd.SupportUndo = true;
                cmd.Execute(new IAssignable[] { assignable });
            }
        }

        /// <summary>
        /// Updates the height of this exceptin summary host.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _exceptionSummery_SizeChanged(object sender, Visualization.Canvas.Common.SizeChangedEventArgs e)
        {
            // Only height changes matter. Width is driven from this editor down to the summary in
            // OnSizeChanged, so reacting to width here could loop.
            if (e.NewSize.Height != e.PreviousSize.Height)
            {
                System.Drawing.Size prevSize = this.Size;
                // oSize is written directly instead of through Size, and the size-changed
                // notification is raised by hand with the previous size.
                oSize.Height = this._exceptionSummery.Bottom + _Padding;
                OnSizeChanged(new Visualization.Canvas.Common.SizeChangedEventArgs(prevSize, this.Size));
            }
        }

        #endregion Methods
    }
}
