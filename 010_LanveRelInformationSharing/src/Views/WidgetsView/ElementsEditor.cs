/*
 * Edits a two-level widget tree: top-level group nodes with no Tag, and child item nodes whose Tag
 * is an LmntItem. The file-name constructor fills the tree from XML through
 * WidgetsView.ReadWidgets, and Save writes the tree back through WidgetsView.Save. Selection
 * changes enable the editing controls only when exactly one node is selected, and the text boxes
 * and checkbox write straight into the selected LmntItem as they change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.AES;
using System.Drawing;

namespace LanveRel.InformationSharing.Views.WidgetsView
{
	public class ElementsEditor : System.Windows.Forms.Form 
	{
		private CustomTree customTree1;
		private System.Windows.Forms.Button _addGroupButton;
		private System.Windows.Forms.Button _removeGroupButton;
		private System.Windows.Forms.Button _saveButton;
		private System.Windows.Forms.Button _loadButton;
		private System.Windows.Forms.Button _moveUp;
		private System.Windows.Forms.Button _moveDown;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button _removeItemButton;
		private System.Windows.Forms.Button _addItemButton;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button _loadImageBtn;
		private System.Windows.Forms.TextBox _captionBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox _doctypeBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox _additionalInfoBox;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.GroupBox _dataPanel;
		private System.Windows.Forms.CheckBox _showInInserWidgetMenu;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Null unless exactly one node is selected, because the editing controls act on a single
		/// node.
		/// </summary>
		CustomTreeNode CurrentSelection 
		{
			get
			{
				if (customTree1.SelectedNodes.Count != 1) return null;
				return customTree1.SelectedNodes[0];
			}
		}
		/// <summary>
		/// Null for group nodes, which have no Tag, and for any Tag that is not an LmntItem; this
		/// is how the handlers tell items from groups.
		/// </summary>
		LmntItem CurrentItem
		{
			get
			{
				if (customTree1.SelectedNodes.Count != 1) return null;
				if (customTree1.SelectedNodes[0].Tag == null) return null;
				return customTree1.SelectedNodes[0].Tag as LmntItem;
			}
		}

		public ElementsEditor() 
		{
			InitializeComponent();
			customTree1.RowHeight = 24;
			// Replaces the designer's SingleNode mode with multi-select, so CurrentSelection and
			// CurrentItem must allow for more than one node being selected.
			customTree1.SelectionType = CustomTreeSelectionTypes.RandomMultipleNodes;

			customTree1.SelectionChanged += new CustomTreeSelectionChangedHandler(customTree1_SelectionChanged);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.customTree1 = new CustomTree();
			this._addGroupButton = new System.Windows.Forms.Button();
			this._removeGroupButton = new System.Windows.Forms.Button();
			this._saveButton = new System.Windows.Forms.Button();
			this._loadButton = new System.Windows.Forms.Button();
			this._moveUp = new System.Windows.Forms.Button();
			this._moveDown = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this._removeItemButton = new System.Windows.Forms.Button();
			this._addItemButton = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._loadImageBtn = new System.Windows.Forms.Button();
			this._captionBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this._doctypeBox = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this._additionalInfoBox = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this._dataPanel = new System.Windows.Forms.GroupBox();
			this._showInInserWidgetMenu = new System.Windows.Forms.CheckBox();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this._dataPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// customTree1
			// 
			this.customTree1.AllowFocus = true;
			this.customTree1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)));
			this.customTree1.AutoVScrollOnDrag = true;
			this.customTree1.BackColor = System.Drawing.Color.White;
			this.customTree1.BorderColor = System.Drawing.Color.FromArgb(113, 111, 100);
			this.customTree1.CustomScrollPosition = new System.Drawing.Point(0, 0);
			this.customTree1.CustomScrollSize = new System.Drawing.Size(4, 0);
			this.customTree1.DisableHorizontalScrolling = false;
			this.customTree1.DrawUnfocusedSelection = true;
			this.customTree1.HighlightedNode = null;
			this.customTree1.Implementation = null;
			this.customTree1.Location = new System.Drawing.Point(8, 8);
			this.customTree1.Name = "customTree1";
			this.customTree1.RealSize = new System.Drawing.Size(4, 0);
			this.customTree1.RowHeight = 20;
			this.customTree1.ScrollPosition = new System.Drawing.Point(0, 0);
			this.customTree1.SelectionType = CustomTreeSelectionTypes.SingleNode;
			this.customTree1.ShowDragIndication = true;
			this.customTree1.Size = new System.Drawing.Size(328, 527);
			this.customTree1.TabIndex = 0;
			this.customTree1.Theme = null;
			this.customTree1.UseInternalMenuManager = true;
			// 
			// _addGroupButton
			// 
			this._addGroupButton.Location = new System.Drawing.Point(32, 24);
			this._addGroupButton.Name = "_addGroupButton";
			this._addGroupButton.Size = new System.Drawing.Size(96, 23);
			this._addGroupButton.TabIndex = 1;
			this._addGroupButton.Text = "Add Group";
			this._addGroupButton.Click += new System.EventHandler(this._addGroupButton_Click);
			// 
			// _removeGroupButton
			// 
			this._removeGroupButton.Enabled = false;
			this._removeGroupButton.Location = new System.Drawing.Point(136, 24);
			this._removeGroupButton.Name = "_removeGroupButton";
			this._removeGroupButton.Size = new System.Drawing.Size(96, 23);
			this._removeGroupButton.TabIndex = 2;
			this._removeGroupButton.Text = "Remove Group";
			this._removeGroupButton.Click += new System.EventHandler(this._removeGroupButton_Click);
			// 
			// _saveButton
			// 
			this._saveButton.Location = new System.Drawing.Point(572, 506);
			this._saveButton.Name = "_saveButton";
			this._saveButton.Size = new System.Drawing.Size(78, 23);
			this._saveButton.TabIndex = 5;
			this._saveButton.Text = "Save";
			this._saveButton.Click += new System.EventHandler(this._saveButton_Click);
			// 
			// _loadButton
			// 
			this._loadButton.Enabled = false;
			this._loadButton.Location = new System.Drawing.Point(484, 506);
			this._loadButton.Name = "_loadButton";
			this._loadButton.Size = new System.Drawing.Size(80, 23);
			this._loadButton.TabIndex = 6;
			this._loadButton.Text = "Load";
			// 
			// _moveUp
			// 
			this._moveUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._moveUp.Location = new System.Drawing.Point(340, 330);
			this._moveUp.Name = "_moveUp";
			this._moveUp.Size = new System.Drawing.Size(29, 23);
			this._moveUp.TabIndex = 7;
			this._moveUp.Text = "/\\";
			this._moveUp.Click += new System.EventHandler(this._moveUp_Click);
			// 
			// _moveDown
			// 
			this._moveDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._moveDown.Location = new System.Drawing.Point(340, 362);
			this._moveDown.Name = "_moveDown";
			this._moveDown.Size = new System.Drawing.Size(29, 23);
			this._moveDown.TabIndex = 8;
			this._moveDown.Text = "\\/";
			this._moveDown.Click += new System.EventHandler(this._moveDown_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this._removeGroupButton);
			this.groupBox2.Controls.Add(this._addGroupButton);
			this.groupBox2.Location = new System.Drawing.Point(396, 330);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(256, 64);
			this.groupBox2.TabIndex = 10;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Groups";
			// 
			// _removeItemButton
			// 
			this._removeItemButton.Enabled = false;
			this._removeItemButton.Location = new System.Drawing.Point(136, 24);
			this._removeItemButton.Name = "_removeItemButton";
			this._removeItemButton.Size = new System.Drawing.Size(96, 23);
			this._removeItemButton.TabIndex = 4;
			this._removeItemButton.Text = "Remove Item";
			this._removeItemButton.Click += new System.EventHandler(this._removeItemButton_Click);
			// 
			// _addItemButton
			// 
			this._addItemButton.Enabled = false;
			this._addItemButton.Location = new System.Drawing.Point(32, 24);
			this._addItemButton.Name = "_addItemButton";
			this._addItemButton.Size = new System.Drawing.Size(96, 23);
			this._addItemButton.TabIndex = 3;
			this._addItemButton.Text = "Add Item";
			this._addItemButton.Click += new System.EventHandler(this._addItemButton_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this._addItemButton);
			this.groupBox1.Controls.Add(this._removeItemButton);
			this.groupBox1.Location = new System.Drawing.Point(396, 410);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(256, 64);
			this.groupBox1.TabIndex = 9;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Items";
			// 
			// _loadImageBtn
			// 
			this._loadImageBtn.Enabled = false;
			this._loadImageBtn.Location = new System.Drawing.Point(208, 287);
			this._loadImageBtn.Name = "_loadImageBtn";
			this._loadImageBtn.Size = new System.Drawing.Size(96, 23);
			this._loadImageBtn.TabIndex = 7;
			this._loadImageBtn.Text = "Load Image";
			this._loadImageBtn.Click += new System.EventHandler(this._loadImageBtn_Click);
			// 
			// _captionBox
			// 
			this._captionBox.Enabled = false;
			this._captionBox.Location = new System.Drawing.Point(116, 16);
			this._captionBox.Name = "_captionBox";
			this._captionBox.Size = new System.Drawing.Size(188, 20);
			this._captionBox.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Caption";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(12, 80);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "Document Type";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _doctypeBox
			// 
			this._doctypeBox.Enabled = false;
			this._doctypeBox.Location = new System.Drawing.Point(117, 80);
			this._doctypeBox.Name = "_doctypeBox";
			this._doctypeBox.Size = new System.Drawing.Size(187, 20);
			this._doctypeBox.TabIndex = 2;
			this._doctypeBox.TextChanged += new System.EventHandler(this._doctypeBox_TextChanged);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(12, 142);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(100, 16);
			this.label5.TabIndex = 10;
			this.label5.Text = "Additional Info";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _additionalInfoBox
			// 
			this._additionalInfoBox.Enabled = false;
			this._additionalInfoBox.Location = new System.Drawing.Point(117, 142);
			this._additionalInfoBox.Name = "_additionalInfoBox";
			this._additionalInfoBox.Size = new System.Drawing.Size(187, 20);
			this._additionalInfoBox.TabIndex = 4;
			this._additionalInfoBox.TextChanged += new System.EventHandler(this._additionalInfoBox_TextChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(12, 175);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(100, 16);
			this.label6.TabIndex = 12;
			this.label6.Text = "Width/ Height";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _dataPanel
			// 
			this._dataPanel.Controls.Add(this._showInInserWidgetMenu);
			this._dataPanel.Controls.Add(this.label6);
			this._dataPanel.Controls.Add(this._additionalInfoBox);
			this._dataPanel.Controls.Add(this.label5);
			this._dataPanel.Controls.Add(this._doctypeBox);
			this._dataPanel.Controls.Add(this.label3);
			this._dataPanel.Controls.Add(this.label1);
			this._dataPanel.Controls.Add(this._captionBox);
			this._dataPanel.Controls.Add(this._loadImageBtn);
			this._dataPanel.Location = new System.Drawing.Point(344, 8);
			this._dataPanel.Name = "_dataPanel";
			this._dataPanel.Size = new System.Drawing.Size(312, 316);
			this._dataPanel.TabIndex = 0;
			this._dataPanel.TabStop = false;
			this._dataPanel.Text = "Data";
			// 
			// _showInInserWidgetMenu
			// 
			this._showInInserWidgetMenu.AutoSize = true;
			this._showInInserWidgetMenu.Location = new System.Drawing.Point(15, 212);
			this._showInInserWidgetMenu.Name = "_showInInserWidgetMenu";
			this._showInInserWidgetMenu.Size = new System.Drawing.Size(164, 17);
			this._showInInserWidgetMenu.TabIndex = 13;
			this._showInInserWidgetMenu.Text = "Show in 'Insert Widget Menu'";
			this._showInInserWidgetMenu.UseVisualStyleBackColor = true;
			this._showInInserWidgetMenu.CheckedChanged += new System.EventHandler(this._showInInserWidgetMenu_CheckedChanged);
			// 
			// ElementsEditor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(662, 541);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this._moveDown);
			this.Controls.Add(this._moveUp);
			this.Controls.Add(this._dataPanel);
			this.Controls.Add(this._loadButton);
			this.Controls.Add(this._saveButton);
			this.Controls.Add(this.customTree1);
			this.Controls.Add(this.groupBox2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ElementsEditor";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Elements Editor";
			this.groupBox2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this._dataPanel.ResumeLayout(false);
			this._dataPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		void customTree1_SelectionChanged(object sender, CustomTreeSelectionChangedArgs e)
		{
			if(e.Nodes.Count == 1)
			{
				_captionBox.Enabled = true;
                _loadImageBtn.Enabled = true;
				_captionBox.Text = CurrentSelection.Caption;

				// Group selected: item fields are disabled, but Add Item is allowed, and it adds
				// to this group.
				if(CurrentItem == null)
				{
					_removeGroupButton.Enabled = true;
					_addItemButton.Enabled = true;
					_removeItemButton.Enabled = false;
					_additionalInfoBox.Enabled = false;
					_doctypeBox.Enabled = false;
                    _showInInserWidgetMenu.Enabled = false;
				}
				else
				{
					_additionalInfoBox.Enabled = true;
					_doctypeBox.Enabled = true;
					_showInInserWidgetMenu.Enabled = true;

					// Loading these values raises the TextChanged and CheckedChanged handlers,
					// which write the same values back into CurrentItem.
					_showInInserWidgetMenu.Checked = CurrentItem.ShowInInsertWidgetMenu;
					_additionalInfoBox.Text = CurrentItem.Appearance.ToString();
					_doctypeBox.Text = CurrentItem.Type.ToString();
					_removeGroupButton.Enabled = true;
					_addItemButton.Enabled = true;
					_removeItemButton.Enabled = true;
				}
			}
			else
			{
				_showInInserWidgetMenu.Enabled = false;
                _captionBox.Enabled = false;
                _loadImageBtn.Enabled = false;
				_removeGroupButton.Enabled = false;
				_addItemButton.Enabled = false;
				_removeItemButton.Enabled = false;
			}
		}

		private void _doctypeBox_TextChanged(object sender, EventArgs e)
		{
			if(CurrentItem != null)
			{
				CurrentItem.Type = _doctypeBox.Text;
			}
		}

		private void _additionalInfoBox_TextChanged(object sender, EventArgs e)
		{
			if(CurrentItem != null)
			{
				int additionalInfo = 0;
				// On a parse failure TryParse leaves additionalInfo at 0, so typing "abc" turns
				// the text red and sets Appearance to 0.
				if(!int.TryParse(_additionalInfoBox.Text, out additionalInfo))
				{
					_additionalInfoBox.ForeColor = Color.Red;
				}
				else
				{
					_additionalInfoBox.ForeColor = Color.Black;
				}

				CurrentItem.Appearance = additionalInfo;
			}
		}

		string _fileName;
		public ElementsEditor(string fileName) : this() 
		{
			_fileName = fileName;
			// Loads only in debug builds, and only for an existing file that is not read-only;
			// otherwise the form stays empty and is not shown here.
			if (Runtime.Base.CommonConstants.IsDebug && 
				System.IO.File.Exists(fileName) && (System.IO.File.GetAttributes(fileName) & System.IO.FileAttributes.ReadOnly) == 0) 
			{
				System.Xml.Linq.XElement root = null;
				// The XML is read through AppTools.RunCultureSafe, and root is the first top-level
				// element of the loaded document.
				Prism.Runtime.Base.Tools.AppTools.RunCultureSafe(() =>
					{
						using (System.IO.Stream f = new System.IO.FileStream(fileName, System.IO.FileMode.Open,
							System.IO.FileAccess.Read))
						{
							using (System.Xml.XmlReader r = System.Xml.XmlReader.Create(f))
							{
								System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(r);
								root = doc.Elements().First();
							}
						}
					});
				WidgetsView.ReadWidgets(customTree1, root);
				// The form is shown modeless from the constructor only after a successful load.
				Show();
			}
		}

		/// <summary>
		/// Moves an item up within its group; when the item is already first in its group, it is
		/// appended to the end of the previous group. Example: the item at index 0 of group 2
		/// becomes the last item of group 1. Top-level groups have no parent and do not move.
		/// </summary>
		private void _moveUp_Click(object sender, EventArgs e)
		{
			if (customTree1.SelectedNodes.Count == 1) 
			{
				CustomTreeNode node = customTree1.SelectedNodes[0];
				int index = node.Index;
				CustomTreeNode parent = node.Parent;
				if (parent == null) return;
				if (index > 0) 
				{
					node.Remove();
					// Inserts at index - 1 after Remove, because removing the node shifts its
					// later siblings down by one.
					parent.Nodes.Insert(index - 1, node);
					node.Select();
				}
				else if (parent.Index > 0) 
				{
					node.Remove();
					parent.PrevNode.Nodes.Add(node);
					node.Select();
				}
			}
		}

		/// <summary>
		/// Mirror of move-up: the item moves one place down, or, when it is last in its group, it
		/// is inserted at index 0 of the next group. The group bound is checked against the
		/// top-level node count.
		/// </summary>
		private void _moveDown_Click(object sender, EventArgs e)
		{
			if (customTree1.SelectedNodes.Count == 1) 
			{
				CustomTreeNode node = customTree1.SelectedNodes[0];
				int index = node.Index;
				CustomTreeNode parent = node.Parent;
				if (parent == null) return;
				if (index < node.Parent.Nodes.Count - 1) 
				{
					node.Remove();
					parent.Nodes.Insert(index + 1, node);
					node.Select();
				}
				else if (parent.Index < customTree1.Nodes.Count - 1) 
				{
					node.Remove();
					parent.NextNode.Nodes.Insert(0, node);
					node.Select();
				}
			}
		
		}

		/// <summary>
		/// FileMode.Create overwrites any existing file before the tree is written.
		/// </summary>
		private void _saveButton_Click(object sender, EventArgs e)
		{
			System.IO.Stream s = new System.IO.FileStream(_fileName, System.IO.FileMode.Create, 
				System.IO.FileAccess.ReadWrite);
			WidgetsView.Save(s, customTree1.Nodes);
		}

        private void _loadImageBtn_Click(object sender, EventArgs e)
        {
            if (customTree1.SelectedNodes.Count == 1)
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Multiselect = false;
                openFileDialog.RestoreDirectory = true;
                openFileDialog.CheckPathExists = true;
                openFileDialog.ShowDialog();

                // A cancelled dialog leaves FileName empty, so nothing is loaded; an image that
                // fails to load is ignored and the node keeps its old image.
                if (!openFileDialog.FileName.Equals(string.Empty))
                {
                    try
                    {
                        Image img = Image.FromFile(openFileDialog.FileName, true);
                        customTree1.SelectedNodes[0].Image = img;
                    }
                    catch (Exception)
                    { }
                }
                openFileDialog.Dispose();
            } 
        }

		/// <summary>
		/// A new group always goes at the end of the top level, with the group visual
		/// implementation.
		/// </summary>
		private void _addGroupButton_Click(object sender, EventArgs e)
		{
			CustomTreeNode node = new CustomTreeNode("Group");
			node.Implementation = new Visualization.CustomControls.CustomTree.VisualImplementations.GroupImplementation();
			customTree1.Nodes.Add(node);
		}

		private void _removeGroupButton_Click(object sender, EventArgs e)
		{
			if(customTree1.SelectedNodes.Count == 1)
			{
				CustomTreeNode node = customTree1.SelectedNodes[0];
				// When an item (depth 1) is selected, its whole parent group is removed, together
				// with all of that group's items.
				if(node.Depth == 1)
				{
					node = node.Parent;
				}
				node.Remove();
			}
		}

		private void _removeItemButton_Click(object sender, EventArgs e)
		{
			if(customTree1.SelectedNodes.Count == 1)
			{
				CustomTreeNode node = customTree1.SelectedNodes[0];
				// Only depth-1 nodes (items) are removed; if a group is selected, nothing happens.
				if(node.Depth == 1)
				{
					node.Remove();
				}
			}
		}

		private void _addItemButton_Click(object sender, EventArgs e)
		{
			if(customTree1.SelectedNodes.Count == 1)
			{
				CustomTreeNode node = customTree1.SelectedNodes[0];
				// With an item selected, the new item goes into that item's group, not under the
				// item itself.
				if(node.Depth == 1)
				{
					node = node.Parent;
				}

				node.Expand();

				CustomTreeNode newNode  = new CustomTreeNode("Item");
				// New items start with the type "Document.Type" and appearance index 0.
				newNode.Tag = new LmntItem("Document.Type", 0);
				newNode.Implementation = new ListLargelIconWithDescriptionImplementation();
				node.Nodes.Add(newNode);
			}
		}

		private void _showInInserWidgetMenu_CheckedChanged(object sender, EventArgs e)
		{
			if(CurrentItem != null)
			{
				CurrentItem.ShowInInsertWidgetMenu = _showInInserWidgetMenu.Checked;
			}
		}
	}
}
