/*
 * A top-level window that hosts a MeasuredValueMembersPopup element inside an ElementContainer and
 * passes its outcome to the owning MVScope. The element is created once in the constructor, with
 * the scope as its host, and refreshed by ReloadPopup for each session. Apply, Escape, CloseForm
 * and deactivation all end in MVScope.HidePopup, which hides this window. Member sub-popups are
 * reported to the scope's owner window.
 */
namespace LanveRel.InformationSharing.Views.MVScope {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;
    using LanveRel.IntelliAppServices.Query;
    using LanveRel.Visualization.Canvas;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Runtime.Base.Exceptions;

    public class MVScopeForm : ElementContainerForm {
        private bool _disposed = false;
        private MVScope _mvScope = null;
        private MeasuredValueMembersPopup _element = null;
        /// <summary>
        /// Session flag set and cleared by MVScope, separate from the Form.Visible property.
        /// </summary>
        private bool _isVisible = false;

        internal MVScopeForm(MVScope mvScope, QueryThread qthread) {
            PrismNullArgumentException.VerifyNotNull(mvScope, "mvScope");

            // Layout is suspended while the styles and the container are set up.
            this.SuspendLayout();

            _mvScope = mvScope;
            BackColor = Color.White;
            StartPosition = FormStartPosition.Manual;
            Visible = false;
            ShowInTaskbar = false;
            ControlBox = false;
            TopMost = false;
            TopLevel = true;
            ShowHeader = true;
            // User-painted and double-buffered with OnPaintBackground left empty, and not
            // selectable.
            SetStyle(ControlStyles.Opaque, false);
            SetStyle(ControlStyles.ContainerControl, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, false);

            ElementContainer container = new ElementContainer();
            container.BackColor = Color.White;
            // no border
            container.BorderPen = null;
            // The scope is passed as the element's host, so its IMembersPopupHost members supply
            // the current selection and the custom members.
            _element = new MeasuredValueMembersPopup( qthread, container, _mvScope, null, _mvScope.Env, true);

            _element.ApplyClicked += new EventHandler(_element_ApplyClicked);
            _element.BeforeMembersShown += new Prism.Runtime.Common.IntPtrHadler(_element_BeforeMembersShown);
            _element.AfterMembersClosed += new Prism.Runtime.Common.IntPtrHadler(_element_AfterMembersClosed);
            container.SetElement(_element);

            UpdateConainedElement( container, false, false, string.Empty, false );

            this.ResumeLayout(false);
        }

        internal bool Disposed {
            get {
                return _disposed;
            }
        }

        internal bool IsVisible {
            get {
                return _isVisible;
            }
            set {
                _isVisible = value;
            }
        }

        internal MeasuredValueMembersPopup MembersPopup {
            get {
                return _element;
            }
        }

        /// <summary>
        /// Reloads the element with an empty dimension list, puts it back in the container and
        /// refreshes the container with the new title.
        /// </summary>
        internal void ReloadPopup(string title) {
            _element.ReLoadPopup(new List<IDimension>(0));
            oElementContainer.SetElement(_element);
            UpdateConainedElement( oElementContainer, false, false, title, false );
        }

        /// <summary>
        /// Takes screen coordinates. The bounds are inclusive, so a point at X equal to Width still
        /// counts as over the form. A point outside is tested the same way against the container's
        /// popup form, if one exists.
        /// </summary>
        internal bool IsOverFormOrChildForm(Point mousePos) {
            Point pnt = PointToClient(mousePos);

            bool result = ! (pnt.X < 0 || pnt.Y < 0 || pnt.X > Width || pnt.Y > Height);
            Form popup = oElementContainer.PopupForm;

            if (popup == null || result) {
                return result;
            }

            pnt = popup.PointToClient(mousePos);
            result = ! (pnt.X < 0 || pnt.Y < 0 || pnt.X > popup.Width || pnt.Y > popup.Height);
            return result;
        }


        #region Overrides

        /// <summary>
        /// The base is disposed first in both cases; _disposed is set only on explicit disposal,
        /// when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);

            if (_disposed) {
                return;
            }

            if (disposing) {
                _disposed = true;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            // Overriden to avoid background painting
        }

        protected override void OnMouseWheel(MouseEventArgs e) {
            ElementContainer.TriggerMouseWheel(e);
        }

        protected override void WndProc(ref Message m) {
            // A zero WParam means deactivation for both messages. For WM_ACTIVATE, LParam holds
            // the window being activated; when that belongs to a form owned by this one, the
            // message is swallowed without reaching base.WndProc, so opening a child popup does
            // not close the editor. Any other deactivation hides the whole scope before normal
            // processing.
            if (m.Msg == (uint) Prism.Runtime.Common.Win32.Hwnds.WindowsMessages.WM_ACTIVATE || m.Msg == (uint) Prism.Runtime.Common.Win32.Hwnds.WindowsMessages.WM_ACTIVATEAPP) {
                Control ctrl;
                if (m.WParam.Equals(IntPtr.Zero)) {
                    if (m.LParam != IntPtr.Zero) {
                        ctrl = Control.FromHandle(m.LParam);
                        if (ctrl != null && ctrl.FindForm().Owner == this) {
                            return;
                        }
                    }
                    _mvScope.HidePopup();
                }
            }
            base.WndProc(ref m);
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            // If key pressed is esc
            if (e.KeyCode == Keys.Escape) {
                e.Handled = true;
                _mvScope.HidePopup();
            }
        }

        /// <summary>
        /// Hiding this window also closes any popup form open on the element's canvas.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e) {
            base.OnVisibleChanged(e);
            if (!Visible) {
                _element.Canvas.ClosePopupForm();
            }
        }

        /// <summary>
        /// Routed through the scope, so the filter, smart tag and AfterClosed event stay in step
        /// with the window.
        /// </summary>
        public override void CloseForm() {
            _mvScope.HidePopup();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// The selection is handed over only when the popup reports a change; hiding then raises
        /// AfterClosed with the applied flag.
        /// </summary>
        private void _element_ApplyClicked(object sender, EventArgs e) {
            if (MembersPopup.WasChanged) {
                _mvScope.NewSelection = MembersPopup.MemberSelection;
            }
            _mvScope.HidePopup();
        }

        /// <summary>
        /// Both member handlers pass the sub-popup's handle, wrapped in IWindowBase, to the owner
        /// window's TriggerBeforePopupOpen, and skip this when there is no owner window or the
        /// scope is disposed.
        /// </summary>
        private void _element_AfterMembersClosed(IntPtr handle) {
            if(_mvScope.OwnerWindow==null || _mvScope.Disposed) {
                return;
            }
            _mvScope.OwnerWindow.TriggerBeforePopupOpen(new Prism.Runtime.Common.Controls.IWindowBase(handle));
        }

        private void _element_BeforeMembersShown(IntPtr handle) {
            if (_mvScope.OwnerWindow == null || _mvScope.Disposed) {
                return;
            }
            _mvScope.OwnerWindow.TriggerBeforePopupOpen(new Prism.Runtime.Common.Controls.IWindowBase(handle));
        }

        #endregion


    }
}
