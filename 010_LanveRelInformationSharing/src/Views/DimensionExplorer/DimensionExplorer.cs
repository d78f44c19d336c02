/*
 * Shows a dimension explorer form as a non-activating popup anchored to an owner rectangle, and
 * implements IHideable so an AutoHideMessageFilter can hide it. The constructor validates its
 * inputs and builds the form and the filter. ShowPopup places the form inside the screen working
 * area, installs the filter, notifies the environment window, sets the environment window as owner
 * through Win32, and shows the form without activating it. HidePopup reverses these steps and then
 * calls Dispose, so each instance can be shown once. Dispose on a visible instance goes through
 * HidePopup, which calls Dispose again to release the references.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices.Query;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Controls.MessageFilters;
using Prism.Runtime.Common.Win32;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;

namespace LanveRel.InformationSharing.Views.DimensionExplorer
{
    /// @cond internal
    public class DimensionExplorer : MVMemberEntryDropDownElement.Host, IHideable, IDisposable
    {
        private DataSourceDocument _dsdoc;
        private Runtime.AES.Host.Environment _env;
        private IPopupOwnerWindow _window;
        private AutoHideMessageFilter _msgFilter;

        private DimensionExplorerForm _form;
        private QueryThread _qthread;
        private ILevel _level;
        private bool _isVisible;
        private IDimension _dimension;
        private bool _disposed;

        /// <summary>
        /// levelInOlap is required only for OLAP providers; for other providers it may be null.
        /// </summary>
        public DimensionExplorer(DataSourceDocument dsdoc, IDimension dim, ILevel levelInOlap, Runtime.AES.Host.Environment env,
                                            QueryThread qthread)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            PrismNullArgumentException.VerifyNotNull(dim, "dim");
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(qthread, "qthread");

            if (ProvidersService.ISOlapProvider(dsdoc.Parent))
            {
                PrismNullArgumentException.VerifyNotNull(levelInOlap, "levelInOlap");
            }

            this._dsdoc = dsdoc;
            this._dimension = dim;
            this._env = env;
            this._level = levelInOlap;
            this._qthread = qthread;
            // Captured once for the before-open and after-close notifications; ShowPopup looks up
            // the environment window again for placement.
            this._window = this._env.GetEnvironmentWindow();
            // The filter gets this instance as the hideable object, which it consults about mouse
            // position and asks to hide.
            this._msgFilter = new AutoHideMessageFilter(this);

            this._form = new DimensionExplorerForm(this);
        }

        public ILevel LevelToExploreInOlap
        {
            get { return this._level; }
        }

        #region IHideable Members

        public void ShowPopup(Rectangle ownerRect, String title)
        {
            // A hidden instance has already disposed itself, so it cannot be shown again.
            if (this._disposed || this._form.Disposed)
            {
                throw new ObjectDisposedException("DimensionExplorer", "Cannot request DimensionExplorer.ShowPopup when object already disposed");
            }

            this._isVisible = true;
            this._form.IsVisible = true;

            if (title == null)
            {
                title = String.Empty;
            }

            var envWindow = this._env.GetEnvironmentWindow();
            // Uses the screen of the environment window when there is one, otherwise the screen
            // that contains the owner rectangle.
            Rectangle workingArea = envWindow != null
                ? Screen.FromHandle(envWindow.Handle).WorkingArea
                : Screen.FromRectangle(ownerRect).WorkingArea;

            //Find a good start for the location
            Point start = new Point(ownerRect.Left, ownerRect.Bottom + 1);

            //Verify that the desired location is inside the Screen, if not move it a little
            bool switchSides = false;
            // Example: owner Left 900, Right 1000, Y 280, Bottom 300, form 300x200, working area
            // right 1100 and bottom 400. 900+300 overflows, so X becomes 1000-300=700, which fits.
            // 301+200 exceeds 400, so Y becomes 280-200=80, above the owner.
            if (ownerRect.X + this._form.Width > workingArea.Right)
            {
                start.X = ownerRect.Right - this._form.Width;
                if (start.X + this._form.Width > workingArea.Right)
                {
                    // Right-aligning the form still overflows, so the form goes to the left of the
                    // owner.
                    switchSides = true;
                    start.X = ownerRect.Left - this._form.Width;
                }
            }
            if (start.Y + this._form.Height > workingArea.Bottom)
            {
                // On the left side the form's bottom edge aligns with the owner's bottom;
                // otherwise the form is flipped above the owner.
                if (switchSides)
                {
                    start.Y = ownerRect.Bottom - this._form.Height;
                }
                else
                {
                    start.Y = ownerRect.Y - this._form.Height;
                }
            }
            this._form.Location = start;

            // Installed before the form is shown, so clicks outside the form can hide it from the
            // start.
            this._msgFilter.Install();

            if (this._window != null)
            {
                this._window.TriggerBeforePopupOpen(this._form);
            }

            if (envWindow != null)
            {
                // Makes the environment window the owner, which keeps the popup above that window.
                Hwnds.SetWindowLong(this._form.Handle, Hwnds.GWL_HWNDPARENT, (int)envWindow.Handle);
            }
            // Shows the form without taking focus from the owner.
            Hwnds.ShowWindow(this._form.Handle, Hwnds.SW_SHOWNOACTIVATE);
        }

        public void Dispose()
        {
            // A visible instance is first hidden; HidePopup then calls back here with _isVisible
            // cleared and the else branch runs.
            if (this._isVisible)
            {
                this.HidePopup();
            }
            else
            {
                // Breaks the filter's back-reference before the fields are cleared.
                this._msgFilter.Hideable = null;
                this._env = null;
                this._qthread = null;
                this._window = null;
                this._msgFilter = null;
                this._dsdoc = null;
                this._form.IsVisible = false;
                // Set before the form is disposed, so that Handle and IsOverHideableOrChildren
                // throw from this point on.
                this._disposed = true;
                this._form.Dispose();
                this._form = null;
            }
        }

        /// <summary>
        /// Hides the explorer's form popup.
        /// </summary>
        public void HidePopup()
        {
            // Repeated calls and calls after hiding do nothing.
            if (!this._isVisible)
            {
                return;
            }

            // Removed first, so the filter makes no further hide requests during teardown.
            this._msgFilter.UnInstall();

            this._isVisible = false;

            if (this._form.IsVisible)
            {
                // Clears the owner before hiding so the form is no longer tied to the environment
                // window.
                Hwnds.SetWindowLong(this._form.Handle, Hwnds.GWL_HWNDPARENT, 0);
                Hwnds.ShowWindow(this._form.Handle, Hwnds.SW_HIDE);

                if (this._window != null)
                {
                    this._window.TriggerAfterPopupClose(this._form);
                }
            }

            // Hiding ends the instance's life; a new explorer is needed to show the popup again.
            this.Dispose();
        }

        public IntPtr Handle
        {
            get
            {
                if (this._disposed)
                {
                    throw new ObjectDisposedException("DimensionExplorer", "Cannot request MVScope.Handle when object already disposed");
                }
                return this._form.Handle;
            }
        }


        public bool IsOverHideableOrChildren(Point mouseCoord)
        {
            if (this._disposed)
            {
                throw new ObjectDisposedException("DimensionExplorer", "Cannot request DimensionExplorer.IsOverHideableOrChildren when object already disposed");
            }
            // A hidden form never counts as under the mouse.
            return this._form.IsVisible && this._form.IsOverFormOrChildForm(mouseCoord);
        }

        #endregion

        public SlicerDocument SlicerDocument
        {
            // No slicer document is associated with this host.
            get { return null; }
        }

        public bool CanSelect(IAssignable assignable)
        {
            // Every assignable is accepted.
            return true;
        }

        /// <summary>
        /// Gets a value indicating the datasource that is targeted by this 
        /// dimension explorer.
        /// </summary>
        public DataSourceDocument Datasource
        {
            // Null after Dispose, as are Env and QueryThread; the dimension and level references
            // are kept.
            get { return this._dsdoc; }
        }

        /// <summary>
        /// Gets a value indicating the dimension that is targeted by this dimension
        /// explorer.
        /// </summary>
        public IDimension Dimensionality
        {
            get { return this._dimension; }
        }

        /// <summary>
        /// Gets a value indicating the environment relevant in this dimension
        /// explorer.
        /// </summary>
        public Runtime.AES.Host.Environment Env
        {
            get { return this._env; }
        }

        /// <summary>
        /// Gets a value indicating the query thread relevant in this dimension 
        /// explorer.
        /// </summary>
        public QueryThread QueryThread
        {
            get { return this._qthread; }
        }
    }
}
/// @endcond
