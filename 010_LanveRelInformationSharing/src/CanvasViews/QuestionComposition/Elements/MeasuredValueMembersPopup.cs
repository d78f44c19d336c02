/*
 * Hosts a members editor inside a popup so the user can choose members from the host's data
 * source, optionally with an OK button in a shaded bottom panel. The constructor checks its
 * arguments, creates the editor and the optional button, starts at the maximum size and loads the
 * editor through ReLoadPopup. Whenever the size changes, OnSizeChanged lays out the editor and the
 * button again. RecalcHeight shrinks the popup to the editor's content plus the panel, capped by
 * cMaxSize, and SetCanvas calls it. Clicking OK raises ApplyClicked and then closes the enclosing
 * PopupForm when the popup is hosted in one.
 */
#region using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Controls;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Base.Exceptions;

using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.Visualization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Drawing;

#endregion

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
    public class MeasuredValueMembersPopup : GraphicElementContainer
    {
        #region public API

        #region events
        /// <summary>
        /// Raised by the OK button, before the enclosing popup form is closed.
        /// </summary>
        public event EventHandler ApplyClicked;

        /// <summary>
        /// Triggers BeforeMembersShown event with the give handle.
        /// </summary>
        /// <param name="handle"></param>
        internal void TriggerBeforeMembersShown(IntPtr handle)
        {
            // Does nothing when no handler is attached; AfterMembersClosed below works the same
            // way.
            if (BeforeMembersShown != null)
                BeforeMembersShown(handle);
        }

        /// <summary>
        /// Triggers AfterMembersClosed event with the give handle.
        /// </summary>
        /// <param name="handle"></param>
        internal void TriggerAfterMembersClosed(IntPtr handle)
        {
            if (AfterMembersClosed != null)
                AfterMembersClosed(handle);
        }

        public event Runtime.Common.IntPtrHadler BeforeMembersShown;

        public event Runtime.Common.IntPtrHadler AfterMembersClosed;

        #endregion

        #region Internal API

        /// <summary>
        /// Upper bound for the popup's height and also its starting size.
        /// </summary>
        internal static Size cMaxSize = new Size(500, 250);

        /// <summary>
        /// Updates the popup to match the current buttons panel and membersEditor states.
        /// </summary>
        internal void RecalcHeight()
        {
            // Height is the editor's bottom edge plus VSpace, plus the button panel when a button
            // exists. Example: editor Y 4 and RealHeight 150 give 4+150+8 = 162, plus 28 = 190,
            // which stays under 250. A RealHeight of 300 would give 340 and be capped at 250.
            int pHeight = oMembersEditor.RealHeight + oMembersEditor.Y + VSpace;
            int buttonsPanelheight = _ButtonsPanelHeight;

            if (_applyButton == null)
            {
                buttonsPanelheight = 0;
            }
            int realHeight = Math.Min(cMaxSize.Height, pHeight + buttonsPanelheight);

            // When the canvas is an ElementContainer, its InternalResizeCauseContainerResize flag
            // is set only for the duration of the Height assignment and cleared right after.
            if (oCanvas is ElementContainer)
            {
                (oCanvas as ElementContainer).InternalResizeCauseContainerResize = true;
                Height = realHeight;
                (oCanvas as ElementContainer).InternalResizeCauseContainerResize = false;
            }
            else
            {
                Height = realHeight;
            }
        }

        protected Point MembersEditorLocation
        {
            get
            {
                // Left-to-right layouts keep a cHDistance margin on the left. Right-to-left
                // layouts mirror it so the same gap is on the right. Example: Width 500 and editor
                // width 490 give x = 500-490-4 = 6.
                int popupHorMargins = cHDistance;

                if (IsRightToLeft())
                {
                    popupHorMargins = Width - oMembersEditor.Width - popupHorMargins;
                }

                return new Point(popupHorMargins, cVDistance);
            }
        }

        #endregion

        #region inner

        private const int cHDistance = 4;
        private const int cVDistance = 4;
        /// <summary>
        /// Margins on both sides: 8 pixels horizontally and 8 vertically.
        /// </summary>
        private const int HSpace = 2 * cHDistance;
        private const int VSpace = 2 * cVDistance;
        private const int _ButtonsPanelHeight = 28;
        private const int _ButtonsWidth = 72;
        private SolidBrush _mainBackgroundBrush;
        private SITextButton _applyButton;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasuredValueMembersPopup"/> class.
        /// </summary>
        internal MeasuredValueMembersPopup(
            QueryThread queryThread, 
            Canvas canvas, 
            IMembersPopupHost parent,
            IDimension filteredDimension,
            Runtime.AES.Host.Environment env,
            bool showBottomPanel) : base(canvas)
        {
            _drawBackground = true;

            // filteredDimension is not checked and may be null.
            PrismNullArgumentException.VerifyNotNull(queryThread, "queryThread");
            PrismNullArgumentException.VerifyNotNull(parent, "parent");
            PrismNullArgumentException.VerifyNotNull(env, "env");
            oEnv = env;

            oParentSummeryElement = parent;

            Font f = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);

            oMembersEditor = new MVMembersEditor(queryThread, oCanvas);            
            // The editor is only positioned here; its size is set by OnSizeChanged.
            oMembersEditor.Location = MembersEditorLocation;
            oMembersEditor.BackColor = BackColor;
            Add(oMembersEditor);

            // Without the bottom panel, _applyButton stays null. Other members treat that as no
            // panel: zero panel height, ApplyEnabled always true, no gradient drawn.
            if(showBottomPanel)
            {
                _applyButton = new SITextButton(Canvas);
                _applyButton.AutoScale = false;
                _applyButton.Text = "OK";
                _applyButton.Width = _ButtonsWidth;
                _applyButton.Enabled = true;
                _applyButton.Clicked += new EventHandler(applyButton_Clicked);
                Add(_applyButton);
            }
            _mainBackgroundBrush = CBrushes.GetSolidBrush(Color.FromArgb(50, Color.White));

            MouseOverPen = null;
            BorderPen = null;

            // The popup starts at the maximum size; RecalcHeight can later shrink it to fit the
            // editor.
            Size = cMaxSize;
            ReLoadPopup(filteredDimension);         
        }

        public IMembersPopupHost ParentSummeryElement
        {
            get
            {
                return oParentSummeryElement;
            }
        }

        public bool DrawBackground
        {
            get{
                return false;}
            set
            {
                _drawBackground = value;
            }
        }

        /// <summary>
        /// Without an OK button the getter reports true and the setter is ignored.
        /// </summary>
        internal bool ApplyEnabled
        {
            get
            {
                if(_applyButton == null)
                {
                    return true;
                }
                return _applyButton.Enabled;
            }
            set
            {
                if(_applyButton == null)
                {
                    return;
                }
                _applyButton.Enabled = value;
            }
        }

        internal MVMembersEditor MembersEditor
        {
            get
            {
                return oMembersEditor;
            }
        }

        public bool WasChanged
        {
            get
            {
                return oMembersEditor.WasChanged;
            }
        }

        public AssignableCollection MemberSelection
        {
            get
            {
                return oMembersEditor.Selection;
            }
        }

        public Runtime.AES.Host.Environment Env
        {
            get { return oEnv; }
        }

        /// <summary>
        /// Gets the filtered dimension that will be excluded from the results in the membereditor
        /// </summary>
        public IDimension FilteredDimension
        {
            get
            {
                return _filteredDimension;
            }
        }

        /// <summary>
        /// Refreshes the current tree structure using new calculation results.
        /// </summary>
        public void ReLoadPopup(List<IDimension> dimsToExlude)
        {
            // Excluded dimensions are keyed by UniqueID; a duplicate UniqueID makes Dictionary.Add
            // throw. A null list passes a null dictionary to the editor. This overload leaves
            // _filteredDimension unchanged.
            Dictionary<string, IDimension> dict = null;

            if (dimsToExlude != null)
            {
                dict = new Dictionary<string, IDimension>(dimsToExlude.Count);
                for (int i = 0; i < dimsToExlude.Count; i++)
                {
                    dict.Add(dimsToExlude[i].UniqueID, dimsToExlude[i]);
                }
            }

            if (oParentSummeryElement.DatasourceDocument != null)
            {
                oMembersEditor.LoadEditor(oParentSummeryElement.DatasourceDocument.DataSource, 
                    oParentSummeryElement.MemberSelection, dict);
            }
        }

        public void ReLoadPopup(IDimension filteredDimension)
        {
            // The filtered dimension is stored even if the host has no data source document and
            // nothing is loaded.
            _filteredDimension = filteredDimension;

            if (oParentSummeryElement.DatasourceDocument != null)
            {
                oMembersEditor.LoadEditor(oParentSummeryElement.DatasourceDocument.DataSource, oParentSummeryElement.MemberSelection, _filteredDimension);
            }
        }

        /// <summary>
        /// The hit and draw path is just the local rectangle; the previous path is disposed before
        /// being replaced.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            if (oGraphicsPath != null)
                oGraphicsPath.Dispose();
            oGraphicsPath = new GraphicsPath();
            oGraphicsPath.AddRectangle(LocalRectangle);
            oPathBounds = oGraphicsPath.GetBounds();
        }

        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            if (_applyButton != null)
            {
                // The panel covers the bottom _ButtonsPanelHeight pixels, starting one pixel
                // higher and two pixels taller. Example: Height 250 gives Y 221 and height 30.
                Rectangle buttonsPanelRectangle = new Rectangle(0, Height - _ButtonsPanelHeight - 1, Width, _ButtonsPanelHeight + 2);

                // The gradient brush is created for each paint, applied vertically across the
                // panel, and disposed after the fill.
                using (LinearGradientBrush bgBrush = new LinearGradientBrush(
                    new Rectangle(0, buttonsPanelRectangle.Y - 1, 1, buttonsPanelRectangle.Height + 2),
                    Prism.Runtime.Common.Controls.Header.TopBackgroundLight,
                    Prism.Runtime.Common.Controls.Header.TopBackgroundDark,
                    LinearGradientMode.Vertical))
                {
                    bgBrush.SetSigmaBellShape(1f);

                    eg.Graphics.FillRectangle(bgBrush, buttonsPanelRectangle);
                }
            }
        }

        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
            // The border is only three horizontal lines at the top, drawn with the dark header
            // colour at full alpha, then alpha 47, then alpha 13, for a fading edge.
            eg.Graphics.DrawLine(CPens.GetPen(0, Prism.Runtime.Common.Controls.Header.TopBackgroundDark), 0, 0, Width, 0);
            eg.Graphics.DrawLine(CPens.GetPen(0, Color.FromArgb(47, Prism.Runtime.Common.Controls.Header.TopBackgroundDark)), 0, 1, Width, 1);
            eg.Graphics.DrawLine(CPens.GetPen(0, Color.FromArgb(13, Prism.Runtime.Common.Controls.Header.TopBackgroundDark)), 0, 2, Width, 2);
        }

        public override void Dispose()
        {
            // The Disposed check makes repeated calls harmless. The cached background bitmap is
            // released after the base container is disposed.
            if (Disposed != true)
            {
                base.Dispose();
                if (_background != null)
                {
                    _background.Dispose();
                    _background = null;
                }
            }
        }

        #endregion

        #endregion

        #region MeasuredValueMemberPopup

        #region Internal Memberes

        private Bitmap _background;
        /// <summary>
        /// flag that indicated if the background where this instance is located should be drawn. 
        /// basicly if this instance was created by a popup this should be false and visa-verca.
        /// </summary>
        private bool _drawBackground;
        private Runtime.AES.Host.Environment oEnv;

        private MVMembersEditor oMembersEditor;
        private IMembersPopupHost oParentSummeryElement;
        #endregion

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            // Layout runs only when the size actually changed. Example at 500x250 with a button:
            // the editor becomes 490x214 and the button sits at x = 500-72-4 = 424. For a button
            // 22 pixels high, y = 250-28+3+1 = 226.
            if (!e.NewSize.Equals(e.PreviousSize))
            {
                int buttonPanelHeight = _ButtonsPanelHeight;

                if (_applyButton == null)
                {
                    buttonPanelHeight = 0;
                }
                oMembersEditor.Size = new Size(Width - HSpace - 2, Height - VSpace - buttonPanelHeight);

                if (_applyButton != null)
                {
                    _applyButton.Location = new Point(Width - _ButtonsWidth - 4, Height - _ButtonsPanelHeight + (_ButtonsPanelHeight - _applyButton.Height) / 2 + 1);
                }

                // Any cached background bitmap no longer matches the new size, so it is discarded.
                if (_background != null)
                {
                    _background.Dispose();
                    _background = null;
                }
            }
        }

        public override void SetCanvas(Canvas canvas)
        {
            base.SetCanvas(canvas);
            // The height is recomputed after the canvas changes, because RecalcHeight's handling
            // depends on whether the canvas is an ElementContainer.
            RecalcHeight();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Wheel input is forwarded to the members editor instead of being handled by the
            // popup.
            oMembersEditor.TriggerMouseWheel(e);
        }

        private void applyButton_Clicked(object sender, EventArgs e)
        {
            if (ApplyClicked != null)
                ApplyClicked(this, EventArgs.Empty);

            // Subscribers are notified first. The form is closed only when the canvas is an
            // ElementContainer whose parent is a PopupForm.
            if (!(Canvas is ElementContainer))
                return;

            if ((Canvas as ElementContainer).Parent != null && (Canvas as ElementContainer).Parent is PopupForm)
                ((Canvas as ElementContainer).Parent as PopupForm).ParentCanvas.ClosePopupForm();
        }

        /// <summary>
        /// Set only by ReLoadPopup(IDimension) and exposed through FilteredDimension.
        /// </summary>
        private IDimension _filteredDimension;

        #endregion
    }
}
