/*
 * Shows a fixed-size floating dialog that asks the user to pick a data source for a question that
 * has none. The environment constructor builds the designer controls and fixes the size limits to
 * the designed size. It also sets the default result to No and adds a data source combo below the
 * message. Choosing an entry in the combo enables Continue. Continue looks up the chosen source
 * through the information source manager, stores it in a Yes result and closes the frame. Cancel
 * closes the frame and leaves the No result in place.
 */
using LanveRel.InformationSourceManager.Controls;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LanveRel.InformationSharing.Dialogs.QuestionComposition
{
    public class DefineDatasourceView : FloatingView
    {
        private DSCombo _combo;
        private System.Windows.Forms.Label _content;
        private System.Windows.Forms.Button _cancelBtn;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button _continueBtn;

        public DefineDatasourceView(Prism.Runtime.AES.Host.Environment env) : base(env)
        {
            this.InitializeComponent();

            // Default, maximum and minimum size all equal the 408x129 size set by
            // InitializeComponent, so the frame keeps one fixed size.
            ViewDefaultSize = Size;
            MaxSize = Size;
            MinSize = Size;

            // Starts as No so that Cancel reports no selection; only continueBtnClick replaces it
            // with a Yes result carrying the source.
            PrismDialogResult = new PrismDialogResultArgs(System.Windows.Forms.DialogResult.No);
            FloatingFrameType = FloatingFrameType.FixedSizeDialog;
            Title = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Messages", "DefineDatasourceView.Title");
            SubTitle = "question has no data source defined";
            _content.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Messages", "DefineDatasourceView.Text");
            _cancelBtn.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "CANCEL");
            _continueBtn.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "CONTINUE");

            _combo = new DSCombo();
            _combo.Width = 200;
            // Right-aligned with a 16-pixel margin, directly under the message label. With the
            // designed width of 408, the left edge is 408 - 200 - 16 = 192, and the top is
            // _content.Bottom = 8 + 44 = 52.
            _combo.Location = new System.Drawing.Point(Width - _combo.Width - 16, _content.Bottom);
            _combo.SelectedDatasourceChanged += _combo_SelectedDatasourceChanged;

            SuspendLayout();
            Controls.Add(_combo);
            ResumeLayout(false);

            VisualStylesPainter.SetVisualStyleSupport(_cancelBtn, true);
            VisualStylesPainter.SetVisualStyleSupport(_continueBtn, true);
        }

        /// <summary>
        /// Creates only the designer layout; _combo, the texts and the dialog result stay unset.
        /// </summary>
        public DefineDatasourceView()
        {
            this.InitializeComponent();
        }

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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._content = new System.Windows.Forms.Label();
            this._cancelBtn = new System.Windows.Forms.Button();
            this._continueBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _content
            // 
            this._content.BackColor = System.Drawing.Color.Transparent;
            this._content.Location = new System.Drawing.Point(8, 8);
            this._content.Name = "_content";
            this._content.Size = new System.Drawing.Size(392, 44);
            this._content.TabIndex = 0;
            this._content.Text = "In order to continue, the Question must be defined with a Data Source. Please sele" +
    "ct a Data Source or Cancel.";
            // 
            // _cancelBtn
            // 
            this._cancelBtn.Location = new System.Drawing.Point(306, 99);
            this._cancelBtn.Name = "_cancelBtn";
            this._cancelBtn.Size = new System.Drawing.Size(78, 23);
            this._cancelBtn.TabIndex = 1;
            this._cancelBtn.Text = "button1";
            this._cancelBtn.Click += new System.EventHandler(this.cancelBtnClick);
            // 
            // _continueBtn
            // 
            this._continueBtn.Enabled = false;
            this._continueBtn.Location = new System.Drawing.Point(220, 99);
            this._continueBtn.Name = "_continueBtn";
            this._continueBtn.Size = new System.Drawing.Size(78, 23);
            this._continueBtn.TabIndex = 2;
            this._continueBtn.Text = "button2";
            this._continueBtn.Click += new System.EventHandler(this.continueBtnClick);
            // 
            // DefineDatasourceView
            // 
            this.Controls.Add(this._continueBtn);
            this.Controls.Add(this._cancelBtn);
            this.Controls.Add(this._content);
            this.Name = "DefineDatasourceView";
            this.Size = new System.Drawing.Size(408, 129);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        /// <summary>
        /// Reports success every time, once the base view has loaded its arguments.
        /// </summary>
        public override bool LoadView(params object[] args)
        {
            base.LoadView(args);
            return true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Prism.Runtime.Common.Drawing.CommonDrawingFunctions.DrawHorizontalXPLine(e.Graphics, 8, this.Width - 8, _continueBtn.Top - 8);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // The host form is reached through the parent, so Enter and Escape are mapped to
            // Continue and Cancel here rather than in the constructor.
            if (Parent != null)
            {
                ParentForm.AcceptButton = _continueBtn;
                ParentForm.CancelButton = _cancelBtn;
                ParentForm.BackColor = CColors.Control;
            }
        }

        /// <summary>
        /// Continue starts disabled in InitializeComponent and is enabled by the first selection
        /// change; nothing disables it again.
        /// </summary>
        private void _combo_SelectedDatasourceChanged(object sender, EventArgs e)
        {
            _continueBtn.Enabled = true;
        }

        private void continueBtnClick(object sender, EventArgs e)
        {
            // The combo's DataSource value is resolved by the manager into the DataSourceDocument
            // that travels with the Yes result.
            DataSourceDocument source = InformationSourceManagerDocument.GetManager().GetDataSource(_combo.DataSource);
            PrismDialogResult = new PrismDialogResultArgs(System.Windows.Forms.DialogResult.Yes, source);
            ParentFrame.Close();
        }

        private void cancelBtnClick(object sender, EventArgs e)
        {
            ParentFrame.Close();
        }
    }
}
