/*
 * Hosts a slicer (filter) editor as a floating dialog view, with OK and Cancel buttons below the
 * editor and a pre-rendered background picture behind it. The host calls LoadView with a single
 * SlicerViewArgs, which picks what the inner SlicerView loads and sets the title and subtitle.
 * While the dialog is open, document updates refresh the matching parameter editor, and
 * UpdateSlicerValidity turns OK on or off. OK, Cancel or closing the frame stores a
 * PrismDialogResultArgs in oDialogResult and clears the shared question and the slicer. The host
 * reads that value back through PrismDialogResult.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Prism.Runtime.AES;
using Prism.Runtime.Common;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;

using Prism.Runtime.AES.Commands;
using LanveRel.Visualization;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Windows;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Drawing;
using Prodige.Drawing;
using Canvas = LanveRel.Visualization.Canvas.Canvas;
using Rectangle = System.Drawing.Rectangle;

using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.Documents;


namespace LanveRel.InformationSharing.Views.SlicerView
{
    [AttachDocument("LanveRel.InformationSharing.Documents.Slicers.CriteriaDocument")]
    [AttachDocument("LanveRel.InformationSharing.Documents.Slicers.CriteriaGroupDocument")]
    [AttachDocument("LanveRel.InformationSharing.Documents.Slicers.ParameterDocument")]
    [AttachDocument("LanveRel.InformationSharing.Documents.Slicers.SlicerDocument")]
    public class SlicerAESView :
        ElementContainer,
        IFloatingView
    {
        /// <summary>
        /// Layout limits used by the floating frame: cMinimumWidth is the lowest width MinSize
        /// reports, and cMaximumWidth is the lowest width MaxSize reports.
        /// </summary>
        internal const int cButtonsBottomAddition = 46;
        internal const int cMinimumWidth = 400;
        internal const int cMaximumWidth = 700;

        /// <summary>
        /// Stays null until OK or Cancel stores a result; TriggerBeforeClosure relies on null to
        /// tell that no result was recorded yet.
        /// </summary>
        private PrismDialogResultArgs oDialogResult = null;

        private Button oApplyButton;
        private Button oOkButton;
        private Button oCancelButton;

        private SlicerView oSlicerView;

        private LanveRel.IntelliAppServices.IWidget oSourceWidget = null;

        private Prism.Runtime.AES.Host.Environment oEnv;
        private string oVID;
        private string oTitle;
        private string _subTitle;
        private bool oVisible;
        private bool oFreezed = false;

        /// <summary>
        /// Background picture, and the bitmap it is rendered into on every resize; OnPaint only
        /// blits the bitmap.
        /// </summary>
        private Picture _pic;
        private Image _image;

        protected SlicerAESView()
        {
        }

        /// <summary>
        /// Adds both buttons inside a suspended layout, then wraps a new SlicerView as the
        /// contained element. OK starts disabled and stays so until UpdateSlicerValidity finds the
        /// slicer valid.
        /// </summary>
        public SlicerAESView(Prism.Runtime.AES.Host.Environment env)
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            base.SuspendLayout();

            _pic = new DialogBackgroundPicture();

            this.oOkButton = new Button();
            this.oOkButton.Enabled = false;
            this.oOkButton.Width = 70;
            this.oOkButton.Text = Prism.Runtime.Common.Resources.ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "OK");
            this.oOkButton.Click += new EventHandler(oOkButton_Click);
            this.Controls.Add(this.oOkButton);

            this.oCancelButton = new Button();
            this.oCancelButton.Width = 70;
            this.oCancelButton.Text = Prism.Runtime.Common.Resources.ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "CANCEL");
            this.oCancelButton.Click += new EventHandler(oCancelButton_Click);
            this.Controls.Add(this.oCancelButton);

            base.ResumeLayout(false);

            this.oSlicerView = new SlicerView(this, env);
            this.SetElement(oSlicerView);

            oEnv = env;
            oTitle = "Filter";
            // Each instance gets its own view id from the key generator, keyed by this type.
            oVID = Prism.Runtime.AES.Tools.KeyGen.Instance.GenerateNewKey(this.GetType());
            BackColor = Color.Transparent;
            Dock = DockStyle.Fill;
        }

        public LanveRel.IntelliAppServices.IWidget SourceWidget
        {
            get
            {
                return oSourceWidget;
            }
        }

        /// <summary>
        /// Resets both the question on the environment's QuestionHostDocument and the inner slicer;
        /// a disposed view is skipped because its slicer view and environment have already been
        /// released.
        /// </summary>
        protected void ClearData()
        {
            if (IsDisposed)
                return;

            QuestionHostDocument.GetDocument(oEnv).ClearQuestion();
            oSlicerView.ClearSlicer();
        }

        /// <summary>
        /// This method is called when the contained element changes its size.
        /// </summary>
        internal void RecalcSize()
        {
            if (IsInResizeProcess)
                return;

            if (ParentFrame != null)
            {
                this.BeginResizeProcess();
                ParentFrame.RecalcFrameBounds();
                base.SuspendLayout();
                this.EndResizeProcess();
                FindForm().Refresh();
            }
        }

        /// <summary>
        /// This method is called when the contained element changes its size.
        /// </summary>
        internal void UpdateMinWidth()
        {
            if (IsInResizeProcess)
                return;

            if (ParentFrame != null)
            {
                this.BeginResizeProcess();
                ParentFrame.RecalcFrameBounds();
                base.ResumeLayout(false);
                FindForm().Refresh();
                this.EndResizeProcess();
            }

        }

        /// <summary>
        /// Records a Cancel result with a four-element object array as payload, then clears the
        /// data. TriggerBeforeClosure passes false because the frame is already closing; the Cancel
        /// button passes true so the frame closes here.
        /// </summary>
        internal void Cancel(bool close)
        {
            oDialogResult = new PrismDialogResultArgs(DialogResult.Cancel, new object[4]);

            ClearData();

            if (close)
                this.ParentFrame.Close();
        }

        /// <summary>
        /// Closes any open inline text box first, then wraps the slicer's updated state in a Set.
        /// BeforeOk handlers can veto: if one sets Cancel, the method returns before any result is
        /// stored, so the dialog stays open with its data intact. Otherwise the OK result is stored
        /// before ClearData and Close, so it is already present when TriggerBeforeClosure runs.
        /// </summary>
        internal void OK()
        {
            if (InnerTextBox != null)
                HideTextBox();

            Prism.Libraries.QuestionComposition.Data.Sets.Set aSet = new Prism.Libraries.QuestionComposition.Data.Sets.Set(oSlicerView.GetUpdatedSlicer());

            CancelableEventArgs eaCancel = new CancelableEventArgs(false);

            if (this.BeforeOk != null)
                BeforeOk(aSet, eaCancel);

            if (eaCancel.Cancel)
                return;

            oDialogResult = new PrismDialogResultArgs(DialogResult.OK, aSet);

            ClearData();
            this.ParentFrame.Close();
        }

        internal void Apply()
        {
        }

        internal void UpdateSlicerValidity()
        {
            // The slicer must implement IValidatable; if it does not, the cast throws
            // InvalidCastException.
            oOkButton.Enabled = ((Prism.Libraries.QuestionComposition.Data.Parameterization.IValidatable)oSlicerView.Slicer).IsValid;
        }

        #region IView Members
        public event CancelableSetEventHandler BeforeOk;

        public string VID
        {
            get { return oVID; }
        }

        public ToolDocument ToolDocument
        {
            get { return null; }
        }

        public string Title
        {
            get
            {
                return oTitle;
            }
            set
            {
                oTitle = value;
            }
        }

        public Prism.Runtime.AES.Host.Environment GetEnvironment()
        {
            return oEnv;
        }

        public bool IsNested
        {
            get { return false; }
        }

        public bool Freezed
        {
            get
            {
                return oFreezed;
            }
            set
            {
                oFreezed = value;
            }
        }

        public virtual void OnDocumentChangedContext(Prism.Runtime.AES.Documents.IContext source, EventArgs e)
        {
        }

        public virtual void OnDocumentGainedContext(Prism.Runtime.AES.Documents.IContext source, EventArgs e)
        {
        }

        public virtual void OnDocumentLostContext(Prism.Runtime.AES.Documents.IContext source, EventArgs e)
        {
        }

        public virtual void OnDocumentAttached(Prism.Runtime.AES.Documents.IDocument source)
        {
        }

        public virtual void OnDocumentDetached(Prism.Runtime.AES.Documents.IDocument source)
        {
        }

        public virtual void Activate()
        {
            ParentForm.Activate();
        }

        /// <summary>
        /// Maps the updated document to the ParameterDocument that owns it and re-assigns that
        /// parameter's editor, which is looked up by parameter name. A CriteriaGroupDocument's
        /// parent is the parameter, and a CriteriaDocument's grandparent is. Any other document
        /// type is ignored.
        /// </summary>
        public virtual void OnDocumentUpdated(Prism.Runtime.AES.Documents.IDocument source, Prism.Runtime.AES.Commands.ICommand command, EventArgs e)
        {
            if (source is ParameterDocument)
            {
                //  source is relevant to update this specific slicer
                oSlicerView.GetEditor((source as ParameterDocument).Parameter.Name).Assign();
            }
            else if (source is CriteriaGroupDocument)
            {
                oSlicerView.GetEditor((source.Parent as ParameterDocument).Parameter.Name).Assign();
            }
            else if (source is CriteriaDocument)
            {
                oSlicerView.GetEditor((source.Parent.Parent as ParameterDocument).Parameter.Name).Assign();
            }
        }

        public void OnCommandExecutionFinished(Prism.Runtime.AES.Commands.ICommand source, CommandEventArgs e)
        {
        }

        public event ViewActivatedDelegate OnViewActivated;

        public virtual void TriggerAfterShown()
        {
        }

        public void RefreshColorScheme()
        {
        }
        #endregion

        public string SubTitle {
            get {
                return _subTitle;
            }
            set {
                _subTitle = value;
            }
        }

        public Button OKButton
        {
            get { return oOkButton; }
        }

        public Button CancelButton
        {
            get { return oCancelButton; }
        }

        public bool DisableAllHandlers
        {
            get { return true; }
        }

        public bool DisableCanvas
        {
            get { return true; }
        }

        public bool ReloadWhenRecalled
        {
            get { return false; }
        }

        public bool AllowMultiInstance
        {
            get { return false; }
        }



        /// <summary>
        /// Accepts exactly one SlicerViewArgs and throws ArgumentException otherwise. Returns false
        /// without loading anything when there is a slicer to edit and SlicerView.CheckBeforeEdit
        /// rejects it.
        /// </summary>
        public bool LoadView(params object[] args)
        {
            if (args.Length != 1)
                throw ( new ArgumentException("Unexpected arguments at SlicerAESView.LoadView"));
            if (!(args[0] is SlicerViewArgs))
                throw new ArgumentException("SlicerAESView.LoadView: argument must be of type SlicerViewArgs");

            SlicerViewArgs args1 = args[0] as SlicerViewArgs; 

            if (args1.SlicerToEdit != null && !SlicerView.CheckBeforeEdit(oEnv, args1.SlicerToEdit))
                return false;

            oSourceWidget = args1.SourceWidget;
            this.oSlicerView.CaptionEditorVisiblity = args1.ShowCaptionBox;

            // Each call that supplies a handler subscribes it to BeforeOk, so it can veto OK
            // later.
            if (args1.BeforeOkHandler != null)
                this.BeforeOk += args1.BeforeOkHandler;

            // Load precedence: an input wrapper wins over an input slicer, which wins over a
            // slicer to edit. If none is given, nothing is loaded and the title keeps its current
            // value ("Filter" from the constructor).
            if (args1.InputWrapper != null)
            {
                this.oSlicerView.LoadInputWrapper(args1.InputWrapper);
                this.oTitle = "Create New Filter";
            }
            else
            {
                if (args1.InputSlicer != null)      //  overriting definition slicer
                {
                    this.oSlicerView.LoadInputSlicer(args1.InputSlicer);
                    this.oTitle = "Create New Filter";
                }
                else
                {
                    if (args1.SlicerToEdit != null)
                    {
                        this.oSlicerView.LoadSlicerToEdit(args1.SlicerToEdit);
                        this.oTitle = "Edit Existing Filter";
                    }
                }
            }

            this.SubTitle = args1.Title;

            return true;
        }

        #region IFloatingView Members

        public System.Windows.Forms.FormStartPosition StartPosition
        {
            get { return FormStartPosition.CenterParent; } 
        }

        public Point ManualLocation
        {
            get { return Point.Empty; }
        }

        /// <summary>
        /// The setter ignores its value; the only way to set the result is through OK or Cancel.
        /// </summary>
        public PrismDialogResultArgs PrismDialogResult
        {
            get
            {
                return oDialogResult;
            }
            set
            { 
            }
        }

        /// <summary>
        /// Width is twice the slicer's minimum width, but never below cMaximumWidth. For example, a
        /// MinWidth of 300 gives max(600, 700) = 700, and a MinWidth of 400 gives 800. Height comes
        /// from the slicer's MaxHeight.
        /// </summary>
        public Size MaxSize
        {
            get 
            {
                int w = 0;
                if (oSlicerView != null)
                    w = oSlicerView.MinWidth;

                w *= 2;
                return new Size(Math.Max(w, cMaximumWidth), oSlicerView.MaxHeight);
            }
            set 
            {
            }
        }

        /// <summary>
        /// Width is the larger of cMinimumWidth and the slicer's minimum width: a MinWidth of 250
        /// gives 400, and 520 gives 520. Height is the slicer's MinHeight.
        /// </summary>
        public Size MinSize
        {
            get
            {
                int w = 0;
                if (oSlicerView != null)
                    w = oSlicerView.MinWidth;

                return new Size(Math.Max(cMinimumWidth, w), oSlicerView.MinHeight);
            }
            set 
            { 
            }
        }

        public Size ViewDefaultSize
        {
            get
            {
                // The default size is the minimum size, so the frame opens as small as the content
                // allows.
                return this.MinSize;
            }
            set
            {
            }
        }

        public FloatingFrameType FloatingFrameType
        {
            get { return FloatingFrameType.IMPLICIT; }
        }

        /// <summary>
        /// Null when there is no parent or the parent is not an IFloatingToolFrame; RecalcSize and
        /// UpdateMinWidth then do nothing.
        /// </summary>
        public IFloatingToolFrame ParentFrame
        {
            get
            {
                if (Parent != null)
                    return Parent as IFloatingToolFrame;

                return null;
            }
        }

        /// <summary>
        ///     Called before closing the form that contains this view.
        /// </summary>
        /// <param name="e">Cancelable event arguments.</param>
        /// <param name="owner">Owner window.</param>
        public virtual void TriggerBeforeClosure(IFloatingToolFrame owner, FormClosingEventArgs e)
        {
            if (oDialogResult == null)
                Cancel(false);
        }

        #endregion
        #region Drawing/GUI --

        /// <summary>
        /// The base is disposed first; after that the picture, cached bitmap, buttons (with their
        /// Click handlers removed), slicer view and environment reference are released and set to
        /// null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                if (_pic != null)
                {
                    _pic.Dispose();
                    _pic = null;
                }
                if (_image != null)
                {
                    _image.Dispose();
                    _image = null;
                }

                this.oOkButton.Click -= new EventHandler(oOkButton_Click);
                this.oOkButton.Dispose();
                this.oOkButton = null;

                this.oCancelButton.Click -= new EventHandler(oCancelButton_Click);
                this.oCancelButton.Dispose();
                this.oCancelButton = null;

                this.oSlicerView.Dispose();
                this.oSlicerView = null;
                this.oEnv = null;
            }
        }

        /// <summary>
        /// Skips painting while this view or its parent is hidden. Both the element drawing and the
        /// whole paint are wrapped so that exceptions are reported, not thrown out of the paint
        /// message.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (((this.Parent != null) && !this.Parent.Visible) || !this.Visible)
                return;
            try
            {
                ExtendedGraphics aGraphics = ExtendedGraphics.CreateForScreen(e.Graphics, e.ClipRectangle, this.Theme);
                Graphics g = aGraphics.Graphics;

                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                g.PixelOffsetMode = Canvas.CanvasPixelOffsetMode;
                g.TextRenderingHint = Canvas.CanvasTextRenderingHint;


                // Draws the background bitmap cached by OnSizeChanged first, so the element and
                // border paint on top of it.
                if (_image != null)
                    e.Graphics.DrawImage(_image, Point.Empty);

                if (this.Element != null && !this.Element.Invalid)
                {
                    try
                    {
                        this.Element.Draw(aGraphics);
                    }
                    catch (Exception ex)
                    {
                        oOkButton.Enabled = false;

                        this.Element.Invalid = true;
                        Prism.Runtime.Base.Online.ErrorReporting.ReportException(new Prism.Runtime.Base.Exceptions.PrismExceptionWrap(ex, true, this.Element.GetType().Name + ".Drawing"));
                    }
                }

                if (oBorderPen != null)
                    g.DrawRectangle(oBorderPen, 0, 0, this.Width - 1, this.Height - 1);

                if ((this.Element != null) && this.Element.Invalid)
                {
                    // Resets the transform before drawing the error box so that it covers the
                    // whole view in control coordinates.
                    aGraphics.Graphics.Transform.Reset();

                    aGraphics.DrawErrorElement(new Rectangle(0, 0, this.Width - 1, this.Height - 1));
                }
            }
            catch (Exception ex)
            {
                Prism.Runtime.Base.Online.ErrorReporting.ReportException(new Prism.Runtime.Base.Exceptions.PrismExceptionWrap(ex, true, this.GetType().Name + ".Drawing"));
            }
        }
        /// <summary>
        /// Once hosted, the form's AcceptButton and CancelButton are wired to OK and Cancel, so
        /// Enter and Escape trigger the same handlers as clicking the buttons.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (this.Parent != null)
            {
                if (this.OKButton != null)
                    this.ParentForm.AcceptButton = this.OKButton;
                if (this.CancelButton != null)
                    this.ParentForm.CancelButton = this.CancelButton;
            }
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Pins Cancel 16 px from the right edge and 8 px from the bottom, and places OK 8 px
            // to its left on the same row. For a 400-wide view with 70-wide buttons, Cancel's left
            // edge is 314 and OK's is 236.
            this.oCancelButton.Location = new Point(this.Width - this.oCancelButton.Width - 16, this.Height - this.oCancelButton.Height - 8);
            this.oOkButton.Location = new Point(this.oCancelButton.Left - 8 - this.oOkButton.Width, this.oCancelButton.Top);

            // The background is re-rendered only when both sides exceed 1 px. The picture is sized
            // one pixel smaller each way, and the old bitmap is disposed before a new one of the
            // full control size replaces it.
            if (_pic != null)
            {
                if (Size.Width > 1)
                {
                    if (Size.Height > 1)
                    {
                        _pic.Size = new FSize(Size - new Size(1, 1));
                        if (_image != null)
                        {
                            _image.Dispose();
                            _image = null;
                        }
                        _image = new Bitmap(Width, Height);
                        using (Graphics g = System.Drawing.Graphics.FromImage(_image))
                        {
                            _pic.RenderTo(g);
                        }
                    }
                }
            }
        }

        #endregion
        #region GUI eventhandlers --

        /// <summary>
        /// Closes an open inline text box before the dialog result is built.
        /// </summary>
        private void oOkButton_Click(object sender, EventArgs e)
        {
            if (this.IsInTextEditMode)
                HideTextBox();
            OK();
        }

        /// <summary>
        /// Closes an open inline text box, then cancels and closes the frame.
        /// </summary>
        private void oCancelButton_Click(object sender, EventArgs e)
        {
            if (this.IsInTextEditMode)
                HideTextBox();
            Cancel(true);
        }

        private void oApplyButton_Click(object sender, EventArgs e)
        {
            if (this.IsInTextEditMode)
                HideTextBox();
            Apply();
        }

        #endregion
    }
}
