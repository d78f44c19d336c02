/*
 * Hosts a formula editor view in a panel docked to the top of the window, and sizes and shows the
 * panel according to the editor's current mode. The constructor registers the view with the
 * environment, subscribes to the view's mode changes and to the splitter's moves, and then loads
 * settings. Loading settings restores the remembered expanded height and starts the pane hidden.
 * Later mode changes go through UpdateState, which picks either the fixed 25-pixel height or the
 * remembered height and enables the splitter only when the pane is expanded. Splitter moves record
 * the new expanded height, SaveSettings writes it back with the editor mode, and Dispose unhooks
 * both handlers.
 */
using System;
using System.Windows.Forms;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Drawing.Window;
using LanveRel.InformationSharing.Common;
using LanveRel.UALFormulaEditor;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Applications.Desktop.Common.AppWindow
{
    //==============================
    // CLASS: FormulaPane 
    //==============================
    public class FormulaPane : Panel, IDisposable
    {
        //===================
        // PRIVATE MEMBERS
        //===================

        private Environment _env;
        private FormulaEditorView _view;
        private Splitter _splitter;
        /// <summary>
        /// Height used in Expanded mode. The 44 is replaced by LoadSettings during construction and
        /// again by every splitter move.
        /// </summary>
        private int _expandedHeight = 44;


        //=========================
        // CONSTRUCTORS & DTORS
        //=========================

        /// <exception cref="Prism.Runtime.Base.Exceptions.PrismNullArgumentException"> Argument 'splitter' is a null reference.</exception>
        /// <exception cref="Prism.Runtime.Base.Exceptions.PrismNullArgumentException"> Argument 'env' is a null reference.</exception>
        public FormulaPane(Environment env, Splitter splitter)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(splitter, "splitter");

            _env = env;
            _splitter = splitter;

            this.Dock = DockStyle.Top;
            this.BackColor = Colors.TopBackgroundDark;

            // The view fills the panel and is registered with the environment's RVT as well as
            // added to this panel's controls.
            _view = new FormulaEditorView(env);
            _view.Dock = DockStyle.Fill;
            _view.EditorLineStyleChanged += _view_EditorLineStyleChanged;
            env.RVT.AddView(_view);           
            this.Controls.Add(_view);          

            // _splitter and _view are assigned before LoadSettings runs, because LoadSettings
            // calls UpdateState, which uses the splitter.
            _splitter.SplitterMoved += _splitter_SplitterMoved;
            // loading its expanded height from the settings
            LoadSettings(Settings__StudioWindow.Instance);
        }


        //-------------------
        // PROTECTED METHODS
        //-------------------
        //[::MethodStyle:: Overriden Functions]

        /// <summary>
        /// See <see cref="System.Windows.Forms.Panel.Dispose(Boolean)"/>
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The IsDisposed check keeps the handlers from being removed and the view and splitter
            // from being disposed a second time. The fields are nulled afterwards, so
            // RefreshColorScheme skips the view from then on.
            if (disposing && !IsDisposed)
            {
                _view.EditorLineStyleChanged -= _view_EditorLineStyleChanged;
                _view.Dispose();
                _view = null;

                _splitter.SplitterMoved -= _splitter_SplitterMoved;
                _splitter.Dispose();
                _splitter = null;

                _env = null;
            }
            base.Dispose(disposing);
        }


        //------------------
        // PRIVATE METHODS
        //------------------

        private void UpdateState(FormulaEditorMode editorMode)
        {
            // For example, with _expandedHeight at 120, Expanded gives a visible 120-pixel pane
            // with the splitter enabled, while Minimized gives a visible 25-pixel strip. The
            // Visible checks only assign the property when it would change, and an unlisted mode
            // leaves the pane untouched.
            switch (editorMode)
            {
                case FormulaEditorMode.Hidden:
                    // Hidden and Minimized both collapse the pane to the fixed 25-pixel strip and
                    // lock the splitter. Only Hidden also makes the pane invisible.
                    this.Height = 25;
                    _splitter.Enabled = false;
                    if (Visible) Visible = false;
                    break;
                case FormulaEditorMode.Expanded:
                    _splitter.Enabled = true;
                    this.Height = _expandedHeight;
                    if (!Visible) Visible = true;
                    break;
                case FormulaEditorMode.Minimized:
                    this.Height = 25;
                    _splitter.Enabled = false;
                    if (!Visible) Visible = true;
                    break;
                default:
                    break;
            }

        }


        //------------------
        // INTERNAL METHODS
        //------------------

        //[::NewMethod:: SettingsManager]
        internal void SaveSettings(Settings__StudioWindow settings)
        {
            // Stores the height captured from the splitter rather than the current Height, so a
            // pane saved while minimized still keeps its expanded size.
            settings.FormulaPaneHeight = _expandedHeight;
            // The mode is stored as its integer value.
            settings.FormulaPaneMode = (int)_view.CurrentEditorMode;
        }

        internal void LoadSettings(Settings__StudioWindow settings)
        {
            _expandedHeight = settings.FormulaPaneHeight;

            // The pane starts Hidden whatever mode was saved. Only a later EditorLineStyleChanged
            // from the view moves it to Expanded or Minimized.
            UpdateState(FormulaEditorMode.Hidden);
        }


        //-------------------
        // PUBLIC METHODS
        //-------------------
        public void RefreshColorScheme()
        {
            // _view is null after Dispose.
            if (_view != null)
            {
                _view.EmptyViewBackColor = Colors.TopBackgroundDark;
                _view.RefreshColorScheme();
            }
        }

        public void ActivateFrame()
        {
            _view.Activate();
        }


        //---------------------
        // PUBLIC PROPERTIES
        //---------------------


        public bool IsActive
        {
            get { return false; }
          
        }

        public String Title
        {
            get { return _view.Title; }
        }

        public Runtime.AES.Views.IView AttachedView
        {
            get { return _view; }
        }



        //----------------------
        // EVENT HANDLERS
        //----------------------


        //[::MethodStyle:: Default Prism Event Handler]
        private void _view_EditorLineStyleChanged(Object sender, FormulaEditorMode editorMode)
        {
            UpdateState(editorMode);
        }



        //[::MethodStyle:: Default Prism Event Handler]
        private void _splitter_SplitterMoved(Object sender, SplitterEventArgs e)
        {
            // A disabled splitter does not receive mouse input, and UpdateState enables it only in
            // Expanded mode, so the height captured here is the expanded one.
            _expandedHeight = this.Height;
        }
    }//end FormulaPane
}
