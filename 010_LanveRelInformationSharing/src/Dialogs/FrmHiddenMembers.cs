/*
 * Lets the user tick hidden members to show again and returns the resulting hidden and visible
 * range sets. The constructor lists each non-EmptyMember range as an unchecked row and records in
 * table which range each row index stands for. GetHiddenMemberRanges and GetVisibleMemberRanges
 * read the checkboxes back through that index mapping. Clicking OK compares the new hidden set
 * with the original by UniqueName, sets HiddenMembersModified and closes, so callers read the flag
 * and ranges after the dialog returns.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using System.Drawing.Drawing2D;

using Prism.Libraries.QuestionComposition.Data;

using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.Visualization.CustomControls.GlacialList;
using LanveRel.InformationSharing.Documents;
using LanveRel.GridServices;

namespace LanveRel.InformationSharing.Dialogs
{
	public class FrmHiddenMembers : System.Windows.Forms.Form
	{
		/// <summary>
		/// Column 0 is the column InitializeComponent sets up with CheckBoxes = true; column 1
		/// holds the caption.
		/// </summary>
		private const int CHECKBOX_COLUMN_INDEX	= 0;
		private const int CAPTION_COLUMN_INDEX	= 1;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label lblTitle;
		private PrismRoundRectangleControl prismRoundRectangleControl1;
		private GlacialList listboxHiddenMembers;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.CheckBox checkAllMembers;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Maps row index (boxed int) to its MemberRange; rows and keys are added together, so row
		/// i always pairs with table[i].
		/// </summary>
		protected Hashtable table;
		
		protected MatrixRangeCollection originalHiddenMembers;
		protected bool hiddenMembersModified;
		/// <summary>
		/// Row indices already ticked when Select All was turned on, restored when it is turned
		/// off.
		/// </summary>
		protected ArrayList checkedMemberRanges = new ArrayList();

		protected GridDocument gridDoc;

		public FrmHiddenMembers( MatrixRangeCollection hiddenMembers, GridDocument gridDoc)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			GLItem item = null;

			this.gridDoc = gridDoc;
			table = new Hashtable( hiddenMembers.Count );

			originalHiddenMembers = hiddenMembers;


			int idx = 0;
			for ( int i = 0; i < hiddenMembers.Count; ++i )
			{
				// EmptyMember ranges get no row, so idx counts listed rows only; input [Empty, A,
				// B] gives table {0: A, 1: B}.
				if ( (((MemberRange)hiddenMembers[ i ]).Member is EmptyMember) == false )
				{
					table.Add( idx++, hiddenMembers[i] );

					item = new GLItem( listboxHiddenMembers );
					item.Text = hiddenMembers[i].Value;
					item.SubItems[CHECKBOX_COLUMN_INDEX].Checked = false;
					item.SubItems[CAPTION_COLUMN_INDEX].Text = hiddenMembers[i].Value;

					listboxHiddenMembers.Items.Add( item );
				}
			}

			// Set styles
			VisualStylesPainter.SetVisualStyleSupport( this, true );			
			VisualStylesPainter.SetVisualStyleSupport( listboxHiddenMembers, true );
			VisualStylesPainter.SetVisualStyleSupport( btnOK, true );
			VisualStylesPainter.SetVisualStyleSupport( btnCancel, true );
			VisualStylesPainter.SetVisualStyleSupport( btnApply, true );
			VisualStylesPainter.SetVisualStyleSupport( tabControl1, true );
			VisualStylesPainter.SetVisualStyleSupport( checkAllMembers, true );
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

				private void Apply()
				{
					MatrixRangeCollection newHiddenMembers = GetHiddenMemberRanges();
					hiddenMembersModified = false;
			
					// Check if there has been any modification.
					for ( int i = 0; i < newHiddenMembers.Count; ++i )
					{
						// Any position whose UniqueName differs marks a change. Indexing the
						// original stays in range because the new set holds at most one
						// EmptyMember plus listed rows.
						if ( ((MemberRange)newHiddenMembers[i]).Member.UniqueName.Equals( ( (MemberRange)originalHiddenMembers[i] ).Member.UniqueName ) == false )
						{
							hiddenMembersModified = true;
							break;
						}
					}
			
					// table.Count is the number of listed rows, so a count differing from it also
					// sets the flag.
					if ( newHiddenMembers.Count != table.Count ) 
					{
						hiddenMembersModified = true;
					}
				}
		/// <summary>
		/// Get hidden member ranges (the ones that are not checked in the Visible property).
		/// </summary>
		public MemberRangeCollection GetHiddenMemberRanges()
		{
			// The extra slot leaves room for a leading EmptyMember range.
			MemberRangeCollection hiddenRanges = new MemberRangeCollection(listboxHiddenMembers.Items.Count + 1);

			// Only an EmptyMember at position 0 is carried over, and it stays first: original
			// [Empty, A, B] with A ticked gives [Empty, B].
			if ( originalHiddenMembers.Count > 0 && ((MemberRange)originalHiddenMembers[0]).Member is EmptyMember )
				hiddenRanges.Add( (MemberRange)originalHiddenMembers[0] );

			for ( int i = 0; i < this.listboxHiddenMembers.Items.Count ; ++i )
			{
				// Unticked rows are appended in row order, which is the original order without
				// EmptyMember entries.
				if ( listboxHiddenMembers.Items[i].SubItems[CHECKBOX_COLUMN_INDEX].Checked == false )
				{
					hiddenRanges.Add( (MemberRange)table[ i ] );
				}
			}

			return hiddenRanges;
		}

		/// <summary>
		/// Get "visible" member ranges (the ones that are checked in the Visible property).
		/// </summary>
		public MemberRangeCollection GetVisibleMemberRanges()
		{
			MemberRangeCollection visibleRanges = new MemberRangeCollection(listboxHiddenMembers.Items.Count);

			for ( int i = 0; i < this.listboxHiddenMembers.Items.Count ; ++i )
			{
				if ( listboxHiddenMembers.Items[i].SubItems[CHECKBOX_COLUMN_INDEX].Checked )
				{
					visibleRanges.Add( (MemberRange)table[ i ] );
				}
			}

			return visibleRanges;
		}		

		public bool HiddenMembersModified
		{
			get
			{
				return this.hiddenMembersModified;
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			LanveRel.Visualization.CustomControls.GlacialList.GLColumn glacialListColumn1 = new LanveRel.Visualization.CustomControls.GlacialList.GLColumn();
			LanveRel.Visualization.CustomControls.GlacialList.GLColumn glacialListColumn2 = new LanveRel.Visualization.CustomControls.GlacialList.GLColumn();
			this.btnApply = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.lblTitle = new System.Windows.Forms.Label();
			this.prismRoundRectangleControl1 = new Prism.Runtime.Common.Controls.PrismRoundRectangleControl();
			this.listboxHiddenMembers = new LanveRel.Visualization.CustomControls.GlacialList.GlacialList();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.checkAllMembers = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Location = new System.Drawing.Point(126, 246);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(75, 23);
			this.btnApply.TabIndex = 14;
			this.btnApply.Text = "&Apply";
			this.btnApply.Visible = false;
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(340, 218);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 13;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(256, 218);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 12;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// lblTitle
			// 
			this.lblTitle.BackColor = System.Drawing.Color.Transparent;
			this.lblTitle.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblTitle.Location = new System.Drawing.Point(14, 18);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(220, 16);
			this.lblTitle.TabIndex = 18;
			this.lblTitle.Text = "Select hidden members you wish to display:";
			// 
			// prismRoundRectangleControl1
			// 
			this.prismRoundRectangleControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.prismRoundRectangleControl1.ArcSize = 1;
			this.prismRoundRectangleControl1.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(150)), ((System.Byte)(178)), ((System.Byte)(222)));
			this.prismRoundRectangleControl1.BorderWidth = 2F;
			this.prismRoundRectangleControl1.ButtomLeftArc = true;
			this.prismRoundRectangleControl1.ButtomRightArc = true;
			this.prismRoundRectangleControl1.Location = new System.Drawing.Point(14, 66);
			this.prismRoundRectangleControl1.Name = "prismRoundRectangleControl1";
			this.prismRoundRectangleControl1.Size = new System.Drawing.Size(364, 134);
			this.prismRoundRectangleControl1.TabIndex = 75;
			this.prismRoundRectangleControl1.TopLeftArc = true;
			this.prismRoundRectangleControl1.TopRightArc = true;
			this.prismRoundRectangleControl1.Visible = false;
			// 
			// listboxHiddenMembers
			// 
			this.listboxHiddenMembers.AllowColumnResize = false;
			this.listboxHiddenMembers.AllowMultiselect = false;
			this.listboxHiddenMembers.AlternateBackground = System.Drawing.Color.DarkGreen;
			this.listboxHiddenMembers.AlternatingColors = false;
			this.listboxHiddenMembers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listboxHiddenMembers.AutoHeight = true;
			this.listboxHiddenMembers.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.listboxHiddenMembers.BackgroundStretchToFit = true;
			glacialListColumn1.ActivatedEmbeddedType = LanveRel.Visualization.CustomControls.GlacialList.GLActivatedEmbeddedTypes.Normal;
			glacialListColumn1.CenteredCheckboxes = true;
			glacialListColumn1.CheckAndComboBoxes = false;
			glacialListColumn1.CheckBoxes = true;
			glacialListColumn1.ImageIndex = -1;
			glacialListColumn1.Name = "Column1";
			glacialListColumn1.NumericSort = false;
			glacialListColumn1.Text = "";
			glacialListColumn1.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glacialListColumn1.Width = 30;
			glacialListColumn2.ActivatedEmbeddedType = LanveRel.Visualization.CustomControls.GlacialList.GLActivatedEmbeddedTypes.Normal;
			glacialListColumn2.CenteredCheckboxes = true;
			glacialListColumn2.CheckAndComboBoxes = false;
			glacialListColumn2.CheckBoxes = false;
			glacialListColumn2.ImageIndex = -1;
			glacialListColumn2.Name = "Column2";
			glacialListColumn2.NumericSort = false;
			glacialListColumn2.Text = "";
			glacialListColumn2.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glacialListColumn2.Width = 250;
			this.listboxHiddenMembers.Columns.AddRange(new LanveRel.Visualization.CustomControls.GlacialList.GLColumn[] {
																															  glacialListColumn1,
																															  glacialListColumn2});
			this.listboxHiddenMembers.ControlStyle = LanveRel.Visualization.CustomControls.GlacialList.GLControlStyles.Explorer;
			this.listboxHiddenMembers.FullRowSelect = true;
			this.listboxHiddenMembers.GridColor = System.Drawing.Color.Transparent;
			this.listboxHiddenMembers.GridLines = LanveRel.Visualization.CustomControls.GlacialList.GLGridLines.None;
			this.listboxHiddenMembers.GridLineStyle = LanveRel.Visualization.CustomControls.GlacialList.GLGridLineStyles.Solid;
			this.listboxHiddenMembers.GridTypes = LanveRel.Visualization.CustomControls.GlacialList.GLGridTypes.Both;
			this.listboxHiddenMembers.HeaderHeight = 0;
			this.listboxHiddenMembers.HeaderVisible = false;
			this.listboxHiddenMembers.HeaderWordWrap = false;
			this.listboxHiddenMembers.HotColumnTracking = false;
			this.listboxHiddenMembers.HotItemTracking = false;
			this.listboxHiddenMembers.HotTrackingColor = System.Drawing.Color.LightGray;
			this.listboxHiddenMembers.HoverEvents = false;
			this.listboxHiddenMembers.HoverTime = 1;
			this.listboxHiddenMembers.ImageList = null;
			this.listboxHiddenMembers.ItemHeight = 17;
			this.listboxHiddenMembers.ItemWordWrap = false;
			this.listboxHiddenMembers.Location = new System.Drawing.Point(11, 37);
			this.listboxHiddenMembers.Name = "listboxHiddenMembers";
			this.listboxHiddenMembers.Selectable = true;
			this.listboxHiddenMembers.SelectedTextColor = System.Drawing.Color.White;
			this.listboxHiddenMembers.SelectionColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(71)), ((System.Byte)(117)));
			this.listboxHiddenMembers.ShowBorder = true;
			this.listboxHiddenMembers.ShowFocusRect = false;
			this.listboxHiddenMembers.Size = new System.Drawing.Size(388, 163);
			this.listboxHiddenMembers.SortType = LanveRel.Visualization.CustomControls.GlacialList.SortTypes.SortByIndex;
			this.listboxHiddenMembers.SuperFlatHeaderColor = System.Drawing.Color.White;
			this.listboxHiddenMembers.TabIndex = 76;
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.tabControl1.Location = new System.Drawing.Point(4, 4);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(412, 206);
			this.tabControl1.TabIndex = 78;
			// 
			// checkAllMembers
			// 
			this.checkAllMembers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.checkAllMembers.BackColor = System.Drawing.SystemColors.Control;
			this.checkAllMembers.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkAllMembers.Location = new System.Drawing.Point(6, 218);
			this.checkAllMembers.Name = "checkAllMembers";
			this.checkAllMembers.Size = new System.Drawing.Size(122, 20);
			this.checkAllMembers.TabIndex = 79;
			this.checkAllMembers.Text = "Select All";
			this.checkAllMembers.UseVisualStyleBackColor = false;
			this.checkAllMembers.CheckedChanged += new System.EventHandler(this.checkAllMembers_CheckedChanged);
			// 
			// FrmHiddenMembers
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(420, 248);
			this.Controls.Add(this.checkAllMembers);
			this.Controls.Add(this.listboxHiddenMembers);
			this.Controls.Add(this.prismRoundRectangleControl1);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tabControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(426, 280);
			this.Name = "FrmHiddenMembers";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Hidden Members Dialog";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			MatrixRangeCollection newHiddenMembers = GetHiddenMemberRanges();
			hiddenMembersModified = false;
			
			// Check if there has been any modification.
			if ( originalHiddenMembers.Count == newHiddenMembers.Count )
			{
				for ( int i = 0; i < newHiddenMembers.Count; ++i )
				{
					if ( ((MemberRange)newHiddenMembers[i]).Member.UniqueName.Equals( ( (MemberRange)originalHiddenMembers[i] ).Member.UniqueName ) == false )
					{
						hiddenMembersModified = true;
						break;
					}
				}
			}
			else
			{
				// The next line sets the flag to true whatever Apply computed. Example: original
				// [A, B, C] with B ticked gives [A, C], count 2 versus 3, so modified.
				Apply();
				hiddenMembersModified = true;
			}

			this.DialogResult = DialogResult.OK;
			
			this.Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			
			this.Close();
		}

		private void btnApply_Click(object sender, System.EventArgs e)
		{
			Apply();
		}

		private void checkAllMembers_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( checkAllMembers.Checked == true )
			{
				// Indices from an earlier Select All are dropped so only the current ticks are
				// remembered.
				checkedMemberRanges.Clear();

				for ( int i = 0 ; i < listboxHiddenMembers.Items.Count ; ++i )
				{
					if ( listboxHiddenMembers.Items[i].SubItems[CHECKBOX_COLUMN_INDEX].Checked == true )
						checkedMemberRanges.Add(i);
					else
						listboxHiddenMembers.Items[i].SubItems[CHECKBOX_COLUMN_INDEX].Checked = true;
				}
			}
			else
			{
				for ( int i = 0 ; i < listboxHiddenMembers.Items.Count ; ++i )
				{
					listboxHiddenMembers.Items[i].SubItems[CHECKBOX_COLUMN_INDEX].Checked = false;
				}

				// Example: with row 1 ticked beforehand, turning Select All on and then off leaves
				// only row 1 ticked.
				for ( int i = 0 ; i < checkedMemberRanges.Count ; ++i )
					listboxHiddenMembers.Items[ (int)checkedMemberRanges[i] ].SubItems[CHECKBOX_COLUMN_INDEX].Checked = true;
			}

		}

	}
}
