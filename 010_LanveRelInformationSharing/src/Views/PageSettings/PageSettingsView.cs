/*
 * Hosts the page-settings editor as a fixed-size side panel, with Apply to All, Apply, Ok and
 * Cancel buttons around a PageSize control. LoadView must run first: it checks that exactly one
 * PageDocument is passed, keeps it, and builds and fills the PageSize child. The buttons forward
 * to that child's Apply or Cancel, and Ok and Cancel then close the parent frame. Apply to All
 * also copies the page's settings to sibling pages of the same type. The _isDirty flag and the
 * Apply button's enabled state change together through SetDirty and Apply.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using LanveRel.InformationSharing.Commands;

namespace LanveRel.InformationSharing.Views.PageSettings
{
	/// <summary>
	/// Summary description for PageSettingsView.
	/// </summary>
	public class PageSettingsView : Runtime.AES.Views.FloatingView
	{
		#region Fields

        /// <summary>
        /// True between a SetDirty call and the next Apply, matching whether the Apply button is
        /// enabled.
        /// </summary>
        private bool _isDirty = false;
        private PageSize _pageSize;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _applyButton;
        private System.Windows.Forms.Button _applyToAll;
        /// <summary>
        /// Page being edited; set by LoadView and read by PageSize through the Page property.
        /// </summary>
        private PageDocument _page;

		#endregion

		#region - Constructor -

		public PageSettingsView()
		{
            this.InitializeComponent();
        }

		public PageSettingsView(Prism.Runtime.AES.Host.Environment env) : base(env)
        {
            this.InitializeComponent();
			this.Title = "Page Properties";
			this.FloatingFrameType = FloatingFrameType.SidePanel;
            this.SubTitle = "change page size and orientation";
			// The chained assignment gives the default, minimum and maximum size the same value:
			// the 375 by 348 set in InitializeComponent.
			this.ViewDefaultSize = this.MinSize = this.MaxSize = this.Size;
            // The Ok/Cancel hookup waits for a parent, because ParentForm can only be reached once
            // the view sits inside a form.
            this.ParentChanged += new EventHandler(PageSettingsView_ParentChanged);
        }

		#endregion

		#region - Dispose -

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region - InitializeComponent -
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._applyButton = new System.Windows.Forms.Button();
			this._applyToAll = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _okButton
			// 
			this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this._okButton.Location = new System.Drawing.Point(197, 318);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new System.Drawing.Size(78, 23);
			this._okButton.TabIndex = 3;
			this._okButton.Text = "&Ok";
			this._okButton.Click += new System.EventHandler(this._okButton_Click);
			// 
			// _cancelButton
			// 
			this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this._cancelButton.Location = new System.Drawing.Point(285, 318);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(78, 23);
			this._cancelButton.TabIndex = 4;
			this._cancelButton.Text = "&Cancel";
			this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
			// 
			// _applyButton
			// 
			this._applyButton.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this._applyButton.Enabled = false;
			this._applyButton.Location = new System.Drawing.Point(109, 318);
			this._applyButton.Name = "_applyButton";
			this._applyButton.Size = new System.Drawing.Size(78, 23);
			this._applyButton.TabIndex = 2;
			this._applyButton.Text = "&Apply";
			this._applyButton.Click += new System.EventHandler(this._applyButton_Click);
			// 
			// _applyToAll
			// 
			this._applyToAll.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this._applyToAll.Location = new System.Drawing.Point(21, 318);
			this._applyToAll.Name = "_applyToAll";
			this._applyToAll.Size = new System.Drawing.Size(78, 23);
			this._applyToAll.TabIndex = 1;
			this._applyToAll.Text = "A&pply to All";
			this._applyToAll.Click += new System.EventHandler(this._applyToAll_Click);
			// 
			// PageSettingsView
			// 
			this.Controls.Add(this._applyToAll);
			this.Controls.Add(this._applyButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Name = "PageSettingsView";
			this.Size = new System.Drawing.Size(375, 348);
			this.ResumeLayout(false);

		}

		#endregion

        /// <summary>
        /// Commits the child's edits, then resets the dirty flag and disables Apply until the next
        /// SetDirty.
        /// </summary>
        internal void Apply()
        {
            this._pageSize.Apply();
            this._isDirty = false;
            this._applyButton.Enabled = false;
        }

        internal void Cancel()
        {
            this._pageSize.Cancel();
        }

        internal void SetDirty()
        {
            // Returns early, so calls after the first change do nothing more.
            if(this._isDirty == true)
                return;

            this._isDirty = true;
            this._applyButton.Enabled = true;
        }

		#region - Properties -

		internal PageDocument Page
		{
			get
			{
				return this._page;
			}
		}

		#endregion

		#region - Customization -
        public override bool LoadView(params object [] args)
        {
            // check arguments
            // ---------------
            if(args == null)
                throw Exceptions.NullReference("args");

            if(args.Length != 1)
                throw Exceptions.ArgumentException("args", "Expecting array containing a PageDocument");

            if(args[0] is PageDocument == false)
                throw TypeErrorException.Generate(args[0].GetType(), typeof(PageDocument));

            base.LoadView(args);

            this._page = args[0] as PageDocument;

            this._pageSize = new PageSize(this);
            // Fills the width less 8 pixels and stops 24 pixels above the Ok button; with the
            // designer layout that is 367 by 294.
            this._pageSize.Size = new Size(this.Width - 8, this._okButton.Top - 24);
            this._pageSize.Location = new Point(0, 0);
			this.Controls.Add(this._pageSize);

            // set data
            this._pageSize.LoadData(this._page);
	
			return true;
		}
        #endregion

        private void _applyToAll_Click(object sender, EventArgs e)
        {
            // Applies first, so the edited page holds the final settings before they are copied.
            this.Apply();

            for(int index = 0; index < this._page.Parent.Children.Count; index++)
            {
                PageDocument doc = this._page.Parent.Children[index] as PageDocument;

                // Skips children that are not pages, the edited page itself, and pages whose
                // runtime type is not exactly this page's type.
                if(doc == null || doc == this._page || this._page.GetType().Equals(doc.GetType()) == false)
                    continue;

                UpdatePageSettingsCommand cmd = doc.CreateContextCommand("Page_UpdateSizeSettings") as UpdatePageSettingsCommand;
                // Each sibling gets its own clone of the edited page's settings, run through that
                // sibling's own context command.
                cmd.Execute(this._page.SizeSettings.Clone());
            }
        }

        private void _applyButton_Click(object sender, EventArgs e)
        {
            this.Apply();
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            this.Cancel();
            this.ParentFrame.Close();
        }

        private void _okButton_Click(object sender, EventArgs e)
        {
            this.Apply();
            this.ParentFrame.Close();
        }

        private void PageSettingsView_ParentChanged(object sender, EventArgs e)
        {
            if(this.Parent != null)
            {
                // Lets Enter trigger Ok and Escape trigger Cancel in the hosting form.
                this.ParentForm.AcceptButton = this._okButton;
                this.ParentForm.CancelButton = this._cancelButton;
            }
        }
    }
}
