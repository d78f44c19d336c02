/*
 * Hosts a member drop-down element in a borderless, always-on-top popup window owned by a
 * `DimensionExplorer`. The constructor picks a single-level or multi-level drop-down element from
 * the host's dimensionality and loads its tree before placing it in a white container. Escape, and
 * the two window messages checked in `WndProc` when their `WParam` is zero, all route to
 * `CloseForm`, which asks the host to hide the popup rather than closing the window itself.
 * `IsVisible` is plain state that this form only stores; `Disposed` records an explicit dispose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;
using LanveRel.InformationSharing.Common;

namespace LanveRel.InformationSharing.Views.DimensionExplorer
{
    /// <summary>
    /// The flags on the form are set between SuspendLayout and ResumeLayout(false), so no layout
    /// pass runs until the element is in place.
    /// </summary>
    public class DimensionExplorerForm : ElementContainerForm
    {
        private bool _disposed = false;
        private bool _isVisible = false;
        private DimensionExplorer _host = null;
        private MVMemberEntryDropDownElement _element = null;

        internal DimensionExplorerForm(DimensionExplorer host)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");
            SuspendLayout();
            _host = host;
            BackColor = Color.White;
            StartPosition = FormStartPosition.Manual;
            Visible = false;
            ShowInTaskbar = false;
            ControlBox = false;
            TopMost = true;
            ShowHeader = true;
            SetStyle(ControlStyles.Opaque, false);
            SetStyle(ControlStyles.ContainerControl, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, false);           
            ElementContainer container = new ElementContainer();
            container.BackColor = Color.White;
            container.BorderPen = null;
            // A non-multi-level dimension gets the base drop-down element, and an OLAP source also
            // gets the level to explore. Any other dimension gets the multi-level subclass, which
            // the field can hold through its base type.
            if (DimensionSettings.IsMultiLevelDimension(_host.Dimensionality) == false)
            {
                _element = new MVMemberEntryDropDownElement(_host, container, false);
                if (LanveRel.InformationSourceManager.ProvidersService.ISOlapProvider(_host.Datasource.DataSource))
                {
                    _element.LevelToShowInOLAP = _host.LevelToExploreInOlap;
                }
            }
            else
            {
                _element = new MultiLevelMemberEntryDropDownElement(_host, container, false);
            }
            _element.AllowAllMemberSelection = false;
            _element.MultiLevelSupport = false;
            // LoadTree runs before SetElement, so the container receives an element whose tree is
            // already filled.
            _element.ApplyClicked += new EventHandler(Element_ApplyClicked);
            _element.LoadTree();
            container.SetElement(_element);
            UpdateConainedElement(
                container,
                false,
                false,
                string.Empty,
                false
                );
            ResumeLayout(false);
        }

        internal bool Disposed
        {
            get { return _disposed; }
        }

        internal bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        internal MVMemberEntryDropDownElement DropDownElement { get { return _element; } }

        /// <summary>
        /// Tests the screen point against this form first and then against the container's popup
        /// form, if there is one. Both bounds are inclusive: on a form 200 pixels wide, a client X
        /// of 200 still counts as over it.
        /// </summary>
        internal bool IsOverFormOrChildForm(Point mousePos)
        {
            Point pt = this.PointToClient(mousePos);
            bool isOverForm = pt.X >= 0 && pt.Y >= 0 && pt.X <= this.Width && pt.Y <= this.Height;
            Form pForm = this.oElementContainer.PopupForm;
            if (pForm == null || isOverForm == true)
            {
                return isOverForm;
            }
            pt = pForm.PointToClient(mousePos);
            bool isOverForm2 = pt.X >= 0 && pt.Y >= 0 && pt.X <= pForm.Width && pt.Y <= pForm.Height;
            return isOverForm2;
        }

        /// <summary>
        /// The base dispose runs first and the flag is set only for an explicit dispose. A
        /// finalizer pass leaves Disposed false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (_disposed)
            {
                // Don't dispose more than once
                return;
            }
            // Indicate that dispose has been called
            if (disposing)
            {
                _disposed = true;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //so we don't flicker
        }

        /// <summary>
        /// Hands the wheel event to the container and does not call the base handler.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            ElementContainer.TriggerMouseWheel(e);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x6 || m.Msg == 0x1c)
            {
                if (m.WParam.Equals(IntPtr.Zero) == true)
                {
                    CloseForm();
                }
            }
            base.WndProc(ref m);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                CloseForm();
            }
        }

        /// <summary>
        /// Closing is left to the host's HidePopup, so the host keeps control of the popup's
        /// lifetime.
        /// </summary>
        public override void CloseForm()
        {
            _host.HidePopup();
        }

        private void Element_ApplyClicked(object sender, EventArgs e)
        {
        }

        private void _element_AfterMembersClosed(IntPtr handle)
        {
        }

        private void _element_BeforeMembersShown(IntPtr handle)
        {
        }
    }
}
