/*
 * A fixed-size Yes/No floating dialog names one or more documents whose data sources are already
 * defined and asks a localized question about them. The constructor fixes the size, loads
 * localized texts and preselects No as the result. LoadView must then receive exactly one
 * DocumentsCollection, from which it builds the sentence of titles. Only the Yes button changes
 * the result. Enter, Escape and the No button all leave it at No.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSourceManager.Controls
{
    public class DatasourcesAlreadyExistsMessageBox : FloatingView
    {
        private Button _noButton;
        private Button _yesButton;
        private System.ComponentModel.Container components;
        private System.Windows.Forms.Label _content;
        private System.Windows.Forms.Label _question;

        /// <summary>
        /// Min, max and default size are all set to the designer size, so the dialog cannot be
        /// resized. The result starts as No, so any close other than Yes reports No.
        /// </summary>
        public DatasourcesAlreadyExistsMessageBox(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            InitializeComponent();

            FloatingFrameType = FloatingFrameType.Normal;
            this.ViewDefaultSize = this.Size;
            this.MaxSize = this.Size;
            this.MinSize = this.Size;
            this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.No);

            _question.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager",
                "DatasourcesAlreadyExists.Question");
            Title = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "DatasourcesAlreadyExists.Title");
            SubTitle = "the data source already defined";

            _noButton.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "NO");
            _yesButton.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "YES");
        }

        /// <summary>
        /// Builds the controls only; titles, texts and the default result are not set on this path.
        /// </summary>
        public DatasourcesAlreadyExistsMessageBox()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._content = new System.Windows.Forms.Label();
            this._noButton = new System.Windows.Forms.Button();
            this._yesButton = new System.Windows.Forms.Button();
            this._question = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // _content
            this._content.BackColor = System.Drawing.Color.Transparent;
            this._content.Location = new System.Drawing.Point(8, 8);
            this._content.Name = "_content";
            this._content.Size = new System.Drawing.Size(392, 24);
            this._content.TabIndex = 0;
            // _noButton
            this._noButton.Location = new System.Drawing.Point(312, 80);
            this._noButton.Name = "_noButton";
            this._noButton.Size = new System.Drawing.Size(78, 23);
            this._noButton.TabIndex = 1;
            this._noButton.Text = "NO";
            this._noButton.Click += new System.EventHandler(this._noButton_Click);
            // _yesButton
            this._yesButton.Location = new System.Drawing.Point(224, 80);
            this._yesButton.Name = "_yesButton";
            this._yesButton.Size = new System.Drawing.Size(78, 23);
            this._yesButton.TabIndex = 2;
            this._yesButton.Text = "YES";
            this._yesButton.Click += new System.EventHandler(this._yesButton_Click);
            // _question
            this._question.BackColor = System.Drawing.Color.Transparent;
            this._question.Location = new System.Drawing.Point(8, 40);
            this._question.Name = "_question";
            this._question.Size = new System.Drawing.Size(392, 16);
            this._question.TabIndex = 4;
            // DatasourcesAlreadyExistsMessageBox
            this.Controls.Add(this._question);
            this.Controls.Add(this._yesButton);
            this.Controls.Add(this._noButton);
            this.Controls.Add(this._content);
            this.Name = "DatasourcesAlreadyExistsMessageBox";
            this.Size = new System.Drawing.Size(408, 112);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Titles are quoted and joined with ", " except before the last, which gets " and ", e.g.
        /// A, B, C becomes 'A', 'B' and 'C' followed by a space and the localized text. One title
        /// gets no separator, because Count-2 is -1. An empty collection yields only the space and
        /// the text.
        /// </summary>
        public override bool LoadView(params object[] args)
        {
            base.LoadView(args);

            if (args == null)
            {
                throw Exceptions.NullReference("args");
            }
            // Exactly one argument is accepted; extra arguments are an error, not ignored.
            if (args.Length != 1)
            {
                throw Exceptions.ArgumentException("args", "Expecting DocumentsCollection");
            }
            if (!(args[0] is DocumentsCollection))
            {
                throw TypeErrorException.Generate(args[0].GetType(), typeof(DocumentsCollection));
            }

            DocumentsCollection collection = args[0] as DocumentsCollection;

            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < collection.Count; ++i)
            {
                builder.Append('\'');
                builder.Append(collection[i].Title);
                builder.Append('\'');
                // Checked before the general case so that the next-to-last title is followed by "
                // and " rather than a comma.
                if (i == collection.Count - 2)
                {
                    builder.Append(" and ");
                }
                else if (i < collection.Count - 1)
                {
                    builder.Append(", ");
                }
            }
            builder.Append(' ');

            builder.Append(ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager",
                "DatasourcesAlreadyExists.Text"));

            _content.Text = builder.ToString();

            return true;
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            if (Parent != null)
            {
                // Here Enter and Escape both answer No.
                ParentForm.AcceptButton = this._noButton;
                ParentForm.CancelButton = this._noButton;
                ParentForm.BackColor = CColors.Control;
            }
        }
        
        /// <summary>
        /// The only place the result becomes Yes; it is set before closing so the host reads Yes.
        /// </summary>
        private void _yesButton_Click(object sender, EventArgs e)
        {
            PrismDialogResult = new PrismDialogResultArgs(DialogResult.Yes);
            FindForm().Close();
        }

        /// <summary>
        /// Closes with the No result preset in the constructor.
        /// </summary>
        private void _noButton_Click(object sender, EventArgs e)
        {
            this.FindForm().Close();
        }
    }
}
