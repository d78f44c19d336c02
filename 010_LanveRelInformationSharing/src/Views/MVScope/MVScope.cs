/*
 * Drives a drop-down editor for the members of a measured value, opened either directly under an
 * owner rectangle or through a smart-tag icon that opens the editor when clicked. Each Show call
 * raises the cancelable BeforeDropDown and stores the document and measured value for the session.
 * It then reloads MVScopeForm, places the window inside the screen working area and installs the
 * message filter. MVScopeForm calls back through NewSelection on Apply and through HidePopup on
 * Escape, deactivation or close; HidePopup raises AfterClosed and clears the session state. The
 * IMembersPopupHost members feed the embedded members popup from the current measured value and
 * the custom assignables.
 */
namespace LanveRel.InformationSharing.Views.MVScope {
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;
    using LanveRel.InformationSourceManager.Documents;
    using LanveRel.InformationSourceManager.Tools;
    using LanveRel.IntelliAppServices.Query;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common;
    using Prism.Runtime.Common.Controls;
    using Prism.Runtime.Common.Controls.MessageFilters;
    using Prism.Runtime.Common.Resources;
    using Prism.Runtime.Common.Win32;

    using Environment = Prism.Runtime.AES.Host.Environment;

    public class MVScope : IMembersPopupHost, IHideable {
        /// <summary>
        /// Win32 ShowWindow command that shows a window without activating it, so the editor
        /// appears while focus stays in the environment window.
        /// </summary>
        private const int SW_SHOWNOACTIVATE = 4;

        /// <summary>
        /// Optional pool of user-defined members, sets and expressions; while it is null the
        /// GetCustom methods return null rather than an empty collection.
        /// </summary>
        private AssignableDictionary _customAssignables;
        /// <summary>
        /// True from a Show call that was not cancelled until HidePopup runs; it stops a second
        /// hide from doing anything and makes Dispose hide first.
        /// </summary>
        private bool _isVisible = false;
        private bool _disposed = false;
        /// <summary>
        /// Session state set by each Show call and reset to null by HidePopup, so MemberSelection
        /// and the NewSelection setter only work while a popup is open.
        /// </summary>
        private MeasuredValue _mv = null;
        private DataSourceDocument _dsdoc = null;
        private Rectangle _rec = new Rectangle(0, 0, 10, 10);
        /// <summary>
        /// Reset to null at the start of every session; a non-null value when HidePopup runs is
        /// what AfterClosed reports as an applied change.
        /// </summary>
        private AssignableCollection _newSelection = null;
        private Environment _env = null;

        private MVScopeForm _form = null;
        private SmartTagForm _smartTag = null;
        private IPopupOwnerWindow _window = null;

        /// <summary>
        /// Built with this instance as its Hideable, installed on every show and uninstalled on
        /// hide; Dispose detaches it and removes it from the application.
        /// </summary>
        private AutoHideMessageFilter _msgFilter = null;

        /// <summary>
        /// The form and smart tag are created once and reused across sessions; the smart tag's
        /// handle is forced here so it exists before ShowSmartTag first positions it. The smart
        /// tag's own owner notification is off, and this class notifies the owner window in
        /// ShowSmartTag and HidePopup instead.
        /// </summary>
        public MVScope(Environment env, QueryThread qthread) {
            PrismNullArgumentException.VerifyNotNull(env, "env");

            _env = env;
            _window = _env.GetEnvironmentWindow();
            _form = new MVScopeForm(this, qthread);
            _msgFilter = new AutoHideMessageFilter(this);
            _smartTag = new SmartTagForm(_window, ResourceExtractor.GetImage("IntelliApp.apply_scope.png"));
            _smartTag.HandleAppDeactivation = false;
            _smartTag.NotifyPopupOwner = false;
            _smartTag.Click += new EventHandler(_smartTag_Click);
            _smartTag.ForceHandleCreation();
        }
        /// <summary>
        /// Builds a QueryThread from the same environment.
        /// </summary>
        public MVScope(Environment env) :
            this(env, new QueryThread(env)) {
        }

        public IPopupOwnerWindow OwnerWindow {
            get {
                return _window;
            }
        }

        public AssignableDictionary CustomAssignables {
            set {
                _customAssignables = value;
            }
            get {
                return _customAssignables;
            }
        }

        public IntPtr SmartTagHandle {
            get {
                return _smartTag.Handle;
            }
        }

        internal MVScopeForm Form {
            get {
                return _form;
            }
        }

        public Environment Env {
            get {
                return _env;
            }
        }

        public AssignableCollection NewSelection {
            get {
                return _newSelection;
            }
            // Set by MVScopeForm on Apply. The value is always stored, but the measured value's
            // "Measured Value Members" parameter is rewritten only when the popup reports a change
            // and the value is non-null. The parameter is cleared first, so the new selection
            // replaces the old one rather than merging with it.
            internal set {
                _newSelection = value;
                if (_form.MembersPopup.WasChanged && _newSelection != null) {
                    _mv.Parameters["Measured Value Members"].Value.Clear();

                    for (int i = 0; i < _newSelection.Count; i++) {
                        // Sets go in through AppendWrapper and every other assignable through
                        // Append, matching the wrapper-aware read in MemberSelection.
                        if (_newSelection[i] is Set) {
                            _mv.Parameters["Measured Value Members"].Value.AppendWrapper(_newSelection[i] as Set);
                        } else {
                            _mv.Parameters["Measured Value Members"].Value.Append(_newSelection[i]);
                        }
                    }
                }
            }
        }

        public bool Disposed {
            get {
                return _disposed;
            }
        }

        /// <summary>
        /// Only stored here; nothing in this class reads it. The default is a 10 by 10 rectangle at
        /// the origin.
        /// </summary>
        public Rectangle AbsBounds {
            set {
                _rec = value;
            }
            get {
                return _rec;
            }
        }

        public bool Visible {
            get {
                return _isVisible;
            }
        }

        /// <summary>
        /// Hides first, so AfterClosed and the owner-window notifications still fire, then detaches
        /// and removes the message filter before dropping references. After this, the Show calls
        /// and Handle throw ObjectDisposedException.
        /// </summary>
        public void Dispose() {
            if (_isVisible) {
                HidePopup();
            }

            _msgFilter.Hideable = null;
            Application.RemoveMessageFilter(_msgFilter);

            _disposed = true;
            _mv = null;
            _dsdoc = null;
            _newSelection = null;
            _env = null;
            _form.Dispose();
            _form = null;
            _window = null;
            _msgFilter = null;
        }

        /// <summary>
        /// Shows only the small smart-tag icon; the editor form opens later in _smartTag_Click.
        /// Unlike ShowPopup, it does not close an open session first and leaves _form.IsVisible
        /// unchanged.
        /// </summary>
        public void ShowSmartTag(DataSourceDocument dsdoc, MeasuredValue mv, Rectangle ownerRect, string title) {
            if (Disposed || _form.Disposed) {
                throw new ObjectDisposedException("MVScope", "Cannot request MVScope.ShowPopup when object already disposed");
            }

            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            // A BeforeDropDown handler can set Cancel to abort before any session state is
            // touched.
            CancelableEventArgs e = new CancelableEventArgs();
            if (BeforeDropDown != null) {
                BeforeDropDown(this, e);
            }

            if ( e.Cancel ) {
                return;
            }

            _isVisible = true;
            _dsdoc = dsdoc;
            _newSelection = null;

            // A null measured value becomes a new empty one, so the form has a parameter set to
            // edit.
            if (mv == null) {
                mv = new MeasuredValue();
            }

            if (title == null) {
                title = string.Empty;
            }

            _mv = mv;
            _form.ReloadPopup(title);

            // Placement starts at the owner's left edge, one pixel below it. If that overflows the
            // working area's right edge, the window is right-aligned with the owner; if it still
            // overflows, it goes left of the owner and xRight is set. Example: working area right
            // 1000, owner X 900 to 950, tag width 40: 900+40=940 fits, so X stays 900.
            Rectangle scrRec = Screen.FromHandle(_env.GetEnvironmentWindow().Handle).WorkingArea;
            Point pnt = new Point(ownerRect.Left, ownerRect.Bottom + 1);
            bool xRight = false;

            if (ownerRect.X + _smartTag.Width > scrRec.Right) {
                pnt.X = (ownerRect.Right - _smartTag.Width);
                if (pnt.X + _smartTag.Width > scrRec.Right) {
                    xRight = true;
                    pnt.X = ownerRect.Left - _smartTag.Width;
                }
            }

            // On bottom overflow the window goes above the owner; when it was pushed left of the
            // owner, it is instead bottom-aligned with the owner's bottom edge beside it.
            if (pnt.Y + _smartTag.Height > scrRec.Bottom) {
                if (xRight) {
                    pnt.Y = (ownerRect.Bottom - _smartTag.Height);
                } else {
                    pnt.Y = ownerRect.Y - _smartTag.Height;
                }
            }

            _smartTag.Location = pnt;



            // The filter is installed before the owner window learns that a popup is opening.
            _msgFilter.Install();
            if (_window != null) {
                _window.TriggerBeforePopupOpen(_smartTag);
            }

            // The unhighlighted state and hand cursor mark the icon as clickable; _smartTag_Click
            // switches to highlight and the default cursor once the form opens.
            _smartTag.ForceHighlight = false;
            _smartTag.Cursor = Cursors.Hand;
            _smartTag.ShowPopup();
        }

        /// <summary>
        /// A member that already is a measured value is unwrapped by CMTools.GetMeasuredValue; any
        /// other member, measure or not, is wrapped in a new measured value by MVTools.Create.
        /// </summary>
        public void ShowPopup(DataSourceDocument dsdoc, CalculatedMember member, Rectangle ownerRect, string title) {
            if (Disposed || _form.Disposed) {
                throw new ObjectDisposedException("MVScope", "Cannot request MVScope.ShowPopup when object already disposed");
            }

            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            MeasuredValue mv = null;
            if (CMTools.IsMeasuredValue(member)) {
                mv = CMTools.GetMeasuredValue(member);
            } else if (CMTools.IsMeasure(member)) {
                mv = MVTools.Create(member);
            } else {
                mv = MVTools.Create(member);
            }

            ShowPopup(dsdoc, mv, ownerRect, title);
        }

        /// <summary>
        /// Opening the form directly closes any open session first, which raises AfterClosed, and
        /// hides the form, so each session starts with fresh state.
        /// </summary>
        public void ShowPopup(DataSourceDocument dsdoc, MeasuredValue mv, Rectangle ownerRect, string title) {
            if (Disposed || _form.Disposed) {
                throw new ObjectDisposedException("MVScope", "Cannot request MVScope.ShowPopup when object already disposed");
            }

            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            if (_isVisible) {
                HidePopup();
            }

            if (_form.Visible) {
                _form.Visible = false;
            }

            CancelableEventArgs e = new CancelableEventArgs();
            if (BeforeDropDown != null) {
                BeforeDropDown(this, e);
            }
            if (e.Cancel) {
                return;
            }

            _isVisible = true;
            _dsdoc = dsdoc;
            // This IsVisible flag, not Form.Visible, is what HidePopup and
            // IsOverHideableOrChildren check.
            _form.IsVisible = true;
            _newSelection = null;

            if (mv == null) {
                mv = new MeasuredValue();
            }

            if (title == null) {
                title = string.Empty;
            }

            _mv = mv;
            _form.ReloadPopup(title);

            // Same placement rules as ShowSmartTag, using the form's size. Example: working area
            // right 1000, owner X 900 to 950, form width 300: 900+300=1200 overflows, so
            // X=950-300=650, and 650+300=950 fits.
            Rectangle scrRec = Screen.FromHandle(_env.GetEnvironmentWindow().Handle).WorkingArea;
            Point pnt = new Point(ownerRect.Left, ownerRect.Bottom + 1);
            bool xRight = false;

            if (ownerRect.X + _form.Width > scrRec.Right) {
                pnt.X = (ownerRect.Right - _form.Width);
                if (pnt.X + _form.Width > scrRec.Right) {
                    xRight = true;
                    pnt.X = ownerRect.Left - _form.Width;
                }
            }

            if (pnt.Y + _form.Height > scrRec.Bottom) {
                if (xRight) {
                    pnt.Y = ownerRect.Bottom - _form.Height;
                } else {
                    pnt.Y = ownerRect.Y - _form.Height;
                }
            }

            _form.Location = pnt;

            // With an owner window, the form is shown owned by it. Otherwise the environment
            // window is set as the form's owner through GWL_HWNDPARENT and the form is shown
            // without activation.
            _msgFilter.Install();
            if (_window != null) {
                _window.TriggerBeforePopupOpen(_form);
                _form.Show(_window);
            } else {
                Hwnds.SetWindowLong(_form.Handle, Hwnds.GWL_HWNDPARENT, ( int ) _env.GetEnvironmentWindow().Handle);
                Hwnds.ShowWindow(_form.Handle, SW_SHOWNOACTIVATE);
            }
        }

        #region Events

        public event CancelableEventHandler BeforeDropDown;
        public event MVScopeClosed AfterClosed;

        #endregion

        #region IMembersPopupHost Members

        /// <summary>
        /// Every assignable is selectable.
        /// </summary>
        public bool CanSelect(IAssignable assignable) {
            return true;
        }

        /// <summary>
        /// Collects the calculated members of the pool whose ParentDimension is the given
        /// dimension. IDimension is an interface, so == compares references. Returns null when
        /// there is no pool and an empty collection when nothing matches.
        /// </summary>
        public MemberCollection GetCustomAggs(IDimension dim) {
            if ( _customAssignables == null ) {
                return null;
            }

            MemberCollection mc = new MemberCollection();
            for ( int i = 0; i < _customAssignables.Count; i++ ) {
                CalculatedMember cm = _customAssignables[i] as CalculatedMember;
                if ( cm != null && cm.ParentDimension == dim ) {
                    mc.Add(cm);
                }
            }
            return mc;
        }
        /// <summary>
        /// Same filter for sets, matched on Dimensionality.
        /// </summary>
        public SetCollection GetCustomSets(IDimension dim) {
            if ( _customAssignables == null ) {
                return null;
            }

            SetCollection sc = new SetCollection();
            for ( int i = 0; i < _customAssignables.Count; i++ ) {
                Set set = _customAssignables[i] as Set;
                if ( set != null && set.Dimensionality == dim ) {
                    sc.Add(set);
                }
            }

            return sc;
        }
        /// <summary>
        /// Member expressions of the dimension, excluding AllMember.
        /// </summary>
        public AssignableCollection GetCustomExpressions(IDimension dim) {
            if ( _customAssignables == null ) {
                return null;
            }

            AssignableCollection ac = new AssignableCollection();
            for ( int i = 0; i < _customAssignables.Count; i++ ) {
                IMemberExpression me = _customAssignables[i] as IMemberExpression;
                if ( me != null && me.ParentDimension == dim && !( me is AllMember ) ) {
                    ac.Add(me);
                }
            }

            return ac;
        }

        /// <summary>
        /// Reads the current measured value's members with Set wrappers kept; it only works during
        /// a session, since _mv is null otherwise.
        /// </summary>
        public AssignableCollection MemberSelection {
            get {
                return _mv.Parameters["Measured Value Members"].Value.GetValuesWithWrappers;
            }
        }

        public DataSourceDocument DatasourceDocument {
            get {
                return _dsdoc;
            }
        }
        #endregion

        #region IHideable Members

        /// <summary>
        /// Does nothing when no session is open. The filter is uninstalled and _isVisible cleared
        /// before the windows are hidden, so a re-entrant call made while they hide returns at the
        /// guard.
        /// </summary>
        public void HidePopup() {
            if (!_isVisible) {
                return;
            }

            _msgFilter.UnInstall();

            _isVisible = false;

            if (_smartTag.IsShown) {
                _smartTag.HidePopup();
                if (_window != null) {
                    _window.TriggerAfterPopupClose(_smartTag);
                }
            }

            if (_form.IsVisible) {
                // The owner link is cleared before hiding, so the hidden form is no longer owned
                // by the environment window.
                Hwnds.SetWindowLong(_form.Handle, Hwnds.GWL_HWNDPARENT, 0);
                Hwnds.ShowWindow(_form.Handle, Hwnds.SW_HIDE);
                if (_window != null) {
                    _window.TriggerAfterPopupClose(_form);
                }
            }

            // AfterClosed receives the measured value before it is cleared below; its flag is true
            // only when NewSelection got a non-null value during this session.
            if (AfterClosed != null) {
                AfterClosed(_mv, _newSelection != null);
            }

            _mv = null;
            _dsdoc = null;
            _form.IsVisible = false;
        }

        /// <summary>
        /// Reports the form's handle as this object's window handle.
        /// </summary>
        public IntPtr Handle {
            get {
                if (_disposed) {
                    throw new ObjectDisposedException("MVScope", "Cannot request MVScope.Handle when object already disposed");
                }
                return _form.Handle;
            }
        }

        /// <summary>
        /// True when the point is over the open form or its container's child popup, or over the
        /// shown smart tag.
        /// </summary>
        public bool IsOverHideableOrChildren(Point mouseCoord) {
            if (_disposed) {
                throw new ObjectDisposedException("MVScope", "Cannot request MVScope.IsOverHideableOrChildren when object already disposed");
            }

            if (_form == null) {
                return false;
            }

            bool result = _form.IsVisible && _form.IsOverFormOrChildForm(mouseCoord);

            if (!result) {
                result = _smartTag.IsShown && _smartTag.IsOverHideableOrChildren(mouseCoord);
            }

            return result;
        }
        #endregion

        /// <summary>
        /// A click while the form is already open is ignored. Otherwise the form is placed against
        /// the smart tag with the ShowPopup rules. Example: working area right 1000, tag X 980 to
        /// 1004, form width 300: X=1004-300=704 still overflows, so xRight is set and
        /// X=980-300=680. The tag stays highlighted, and the form is shown owned by the environment
        /// window without activation.
        /// </summary>
        private void _smartTag_Click(object sender, EventArgs e) {
            if (_form.IsVisible) {
                return;
            }

            Rectangle scrRec = Screen.FromHandle(_env.GetEnvironmentWindow().Handle).WorkingArea;
            Point pnt = new Point(_smartTag.Left, _smartTag.Bottom + 1);
            bool xRight = false;

            if (_smartTag.Left + _form.Width > scrRec.Right) {
                pnt.X = (_smartTag.Right - _form.Width);
                if (pnt.X + _form.Width > scrRec.Right) {
                    xRight = true;
                    pnt.X = _smartTag.Left - _form.Width;
                }
            }

            if (pnt.Y + _form.Height > scrRec.Bottom) {
                if (xRight) {
                    pnt.Y = (_smartTag.Bottom - _form.Height);
                } else {
                    pnt.Y = _smartTag.Top - _form.Height;
                }
            }

            _form.Location = pnt;
            _smartTag.ForceHighlight = true;
            _smartTag.Cursor = Cursors.Default;
            // Marked open before showing, so HidePopup hides the form and IsOverHideableOrChildren
            // counts it; _isVisible is still true from ShowSmartTag.
            _form.IsVisible = true;

            if (_window != null) {
                _window.TriggerBeforePopupOpen(_form);
            }

            Hwnds.SetWindowLong(_form.Handle, Hwnds.GWL_HWNDPARENT, ( int ) _env.GetEnvironmentWindow().Handle);
            Hwnds.ShowWindow(_form.Handle, SW_SHOWNOACTIVATE);
        }
    }
}
