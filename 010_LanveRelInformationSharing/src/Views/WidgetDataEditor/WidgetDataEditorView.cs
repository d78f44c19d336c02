using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Prism.Runtime.AES;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.AES.Commands;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Commands;

namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
    [AttachDocument("LanveRel.InformationSharing.Documents.GridDocument")]
    public class WidgetDataEditorView : FloatingView, Prism.Runtime.Common.Controls.IPrismDroppableControl
    {
        #region Members
        private PrismCustomContextMenuItems oSetContextMenu;
        private Size oCurrentSize;
        private Button RemoveColsRowsButton;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private WidgetDataEditorControl oWidgetDataEditorControl;
        private System.ComponentModel.Container components = null;
        #endregion

        #region Constructors
        public WidgetDataEditorView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            // Set before InitializeComponent so any handlers from the base class stay off while
            // the child control is created.
            DisableAllHandlers = true;
            InitializeComponent();
            MinSize = new Size(300, 300);
            this.MaxSize = new Size(600, 600);
            this.oWidgetDataEditorControl.ShowCloseButton = false;
            oCurrentSize = new Size(300, 300); 
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.oWidgetDataEditorControl = new WidgetDataEditorControl(_env);
            this.Controls.Add(oWidgetDataEditorControl);
            this.oWidgetDataEditorControl.Dock = DockStyle.Fill;
            this.oWidgetDataEditorControl.Visible = true;
            this.ResumeLayout(false);
        }
        #endregion

        #region Events
        /// <summary>
        /// Only forwards to the base; kept as an override point.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
        }
        /// <summary>
        /// Reloads the view with the document that gained the context
        /// </summary>
        /// <param name="source">the context source</param>
        /// <param name="e">the arguments</param>
        public override void OnDocumentGainedContext(Prism.Runtime.AES.Documents.IContext source, EventArgs e)
        {
            base.OnDocumentGainedContext(source, e);
            // The context source must be an IWidget, or LoadView throws ArgumentException.
            LoadView(new object[] { source });
        }
        /// <summary>
        ///  Base event for data update, we just check what is the command that caused tne update, we want only to update when RefreshGridCommand is raised
        /// </summary>
        /// <param name="source">the update source</param>
        /// <param name="command">the command</param>
        /// <param name="e">the arguments</param>
        public override void OnDocumentUpdated(IDocument source, ICommand command, EventArgs e)
        {
            if (command is RefreshGridCommand)
            {
                // Hidden views skip the refresh and are not reloaded when shown again until the
                // next refresh or context change.
                if (this.Visible)
                {
                    oWidgetDataEditorControl.ClearView();
                    // source is cast with "as", so a refresh from a non-widget document ends in a
                    // NullReferenceException here.
                    oWidgetDataEditorControl.oEditorPanels = (source as IWidget).Panels;
                    // UpdateView gets false on refresh and true on the first load in LoadView.
                    oWidgetDataEditorControl.UpdateView(false);
                }
            }
        }

        #endregion

        #region Drag Drop Control
        /// <summary>
        /// Checks to see if the drag event was handled by this control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool ParentFormOnDragOver(object sender, DragEventArgs e)
        {
            // Always false, so the view never takes part in drag handling.
            return false;
        }
        #endregion

        #region FloatingView interface Members
        public override Size ViewDefaultSize
        {
            // Stays at 300 by 300; nothing here changes oCurrentSize.
            get { return oCurrentSize; }
        }
        public override PrismDialogResultArgs PrismDialogResult
        {
            get { return null; }
        }
        /// <summary>
        /// Virtual load to setup this document
        /// </summary>
        /// <param name="args">object[0] is the widget</param>
        /// <returns>flag to indicate if the load succeeded or not</returns>
        public override bool LoadView(params object[] args)
        {
            // Exactly one argument is accepted, the widget; anything else throws before the
            // control is touched.
            if (args.Length != 1)
            {
                throw new ArgumentException("Unexpected arguments at WidgetDataEditorView.LoadView");
            }
            if (!(args[0] is IWidget))
            {
                throw new ArgumentException("WidgetDataEditorView.LoadView: First Argument should be of type ElementDocument!");
            }
            // The widget is set before ClearView and UpdateView so that both work on the new
            // widget.
            this.oWidgetDataEditorControl._widget = ((IWidget)args[0]); 
            this.oWidgetDataEditorControl.ClearView();
            this.oWidgetDataEditorControl.oEditorPanels = ((IWidget)args[0]).Panels;
            this.oWidgetDataEditorControl.UpdateView(true);
            Title = Prism.Runtime.Common.Resources.ResourceExtractor.GetString("Prism.RunTime.Common.Resources.UI.ElementsView.DataLayoutEditor", "TITLE");
            return true;
        }
        #endregion
        #endregion
        #region IPrismDroppableControl Members
        /// <summary>
        /// Handle the Drag drop event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ControlDragDrop(object sender, DragEventArgs e)
        {
        }
        /// <summary>
        /// Check weather the drag drop should be handled or not
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool ControlDragOver(object sender, DragEventArgs e)
        {
            return false;
        }
        /// <summary>
        /// Handle setting up for the Drag drop event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ControlDragEnter(object sender, DragEventArgs e)
        {
        }
        /// <summary>
        ///  handle the drag leave event
        /// </summary>
        /// <param name="e"></param>
        public void ControlDragLeave(EventArgs e)
        {
        }
        #endregion
    }
}
