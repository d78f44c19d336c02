/*
 * Lets the user pick a value format category and its options, builds an IValueMask from those
 * choices and previews how a negative sample value looks under it. Every change handler calls
 * GenerateValueMaskFromDialog, which asks ValueMaskFactory for a mask of the selected category,
 * copies the control values into it and stores it as the current mask.
 * GenerateDialogUIFromGivenMask runs the other way: it pushes an existing mask into the controls,
 * then rebuilds the current mask from them. ActivateCategory only shows or hides controls and
 * refreshes the preview. Two CustomTree controls stand in for two hidden list boxes, and their
 * selected node indexes drive both directions.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.ValueMasks;
using LanveRel.Visualization.CustomControls;
using LanveRel.Visualization.CustomControls.CustomTree;

namespace LanveRel.InformationSharing.Dialogs
{
	/// <summary>
	/// Dialog page whose IsModified flag turns true after any user or programmatic change that
	/// reaches an event handler.
	/// </summary>
	public class Mask : System.Windows.Forms.UserControl , IDialogPage
	{
		private System.ComponentModel.Container components;
		private System.Windows.Forms.GroupBox SampleGroup;
		private System.Windows.Forms.Label labelDecimalPlaces;
		private System.Windows.Forms.NumericUpDown selectDecimalPlaces;
		private System.Windows.Forms.ListBox selectCategories;
		private System.Windows.Forms.ComboBox selectSymbol;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label PreviewLabel;
		private System.Windows.Forms.Label labelSymbol;
		private System.Windows.Forms.Label labelNegativePatterns;
		private System.Windows.Forms.Label labelCategories;
        private System.Windows.Forms.CheckBox selectThousands;
        private System.Windows.Forms.ListBox selectNegativeMask;

		#region Data members
		/// <summary>
		/// Last mask built from the dialog. It stays null until GenerateValueMaskFromDialog first
		/// finds a selected category, and UpdatePreviewLabel dereferences it without a check.
		/// </summary>
		protected IValueMask currentValueMask;
		/// <summary>
		/// Category list built by ValueMaskEditorHelper; a node's Index is cast to MaskCategory, so
		/// node order must follow the enum's numeric values.
		/// </summary>
		protected LanveRel.Visualization.CustomControls.CustomTree.CustomTree categoriesControl;
        /// <summary>
        /// Four nodes whose indexes 0 to 3 map to negative patterns through the two Translate
        /// methods.
        /// </summary>
        protected LanveRel.Visualization.CustomControls.CustomTree.CustomTree negativeControl;
        protected Font defaultFont;
        /// <summary>
        /// Each entry is a String[] with the symbol at [0] and its description at [1]; the combo
        /// box items use the same order, so a combo index is also an index here.
        /// </summary>
        protected ArrayList symbols;
		#endregion
        /// <summary>
        /// Set by every event handler and never reset here.
        /// </summary>
        protected bool isModified = false;
        #region IDialogPage Members
        //Bool indicating whether the page has been modified
        public bool IsModified
        {
            get
            {
                return isModified;
            }
        }
        //Returns the caption to be used for the tree node caption
        public string Caption
        {
            get
            {
                return("Values");
            }
        }
        #endregion

        #region Properties
        public LanveRel.Visualization.CustomControls.CustomTree.CustomTree CategoriesControl
		{
			get { return categoriesControl; }
		}
		/// <summary>
		/// When no category is selected, GenerateValueMaskFromDialog returns null and leaves this
		/// as the previously built mask.
		/// </summary>
		public IValueMask ValueMask
		{
			get { return currentValueMask; } 
        }

        #endregion
		#region Public methods

		/// <summary>
		/// Changes only which controls are visible; it does not build a new mask, so the preview
		/// redraws from whatever mask is current.
		/// </summary>
		public void ActivateCategory(MaskCategory mask)
		{
			// Gives the hidden negative list a valid index. Setting it raises
			// selectNegativeMask_SelectedIndexChanged, which rebuilds the mask.
			if(selectNegativeMask.SelectedIndex == -1)
				selectNegativeMask.SelectedIndex = 0;
			switch(mask)
			{
				case MaskCategory.General:
					selectDecimalPlaces.Visible = false;
					this.labelDecimalPlaces.Visible = false;
					this.selectThousands.Visible = false;
					this.selectSymbol.Visible = false;
					this.labelSymbol.Visible = false;
					negativeControl.Visible = false;
					labelNegativePatterns.Visible = false;
					break;
				case MaskCategory.Number:
					selectDecimalPlaces.Visible = true;
					this.labelDecimalPlaces.Visible = true;
					this.selectThousands.Visible = true;
					this.selectSymbol.Visible = false;
					this.labelSymbol.Visible = false;
					negativeControl.Visible = true;
					labelNegativePatterns.Visible = true;
					break;
				case MaskCategory.Currency:
					selectDecimalPlaces.Visible = true;
					this.labelDecimalPlaces.Visible = true;
					this.selectThousands.Visible = false;
					this.selectSymbol.Visible = true;
					this.labelSymbol.Visible = true;
					negativeControl.Visible = true;
					labelNegativePatterns.Visible = true;
					break;
				case MaskCategory.Accounting:
					selectDecimalPlaces.Visible = true;
					this.labelDecimalPlaces.Visible = true;
					this.selectThousands.Visible = false;
					this.selectSymbol.Visible = true;
					this.labelSymbol.Visible = true;
					negativeControl.Visible = false;
					labelNegativePatterns.Visible = false;
					// Accounting always uses a fixed negative pattern, so the list is reset to its
					// first entry to match.
					selectNegativeMask.SelectedIndex = 0;
					break;
				case MaskCategory.Percentage:
					selectDecimalPlaces.Visible = true;
					selectThousands.Visible = false;
					this.selectSymbol.Visible = false;
					selectNegativeMask.Visible = false;
					break;
				case MaskCategory.Scientific:
					selectDecimalPlaces.Visible = true;
					selectThousands.Visible = false;
					this.selectSymbol.Visible = false;
					selectNegativeMask.Visible = false;
					break;
				case MaskCategory.Special:
					selectDecimalPlaces.Visible = false;
					this.selectThousands.Visible = false;
					this.selectSymbol.Visible = false;
					selectNegativeMask.Visible = false;
					break;
				case MaskCategory.Custom:
                   
					break;
				default:
					break;
			}
			//Check if preview must be set red or not
			UpdatePreviewLabel();
        }

        /// <summary>
        /// Returns null when no category node is selected. Otherwise the factory supplies a mask
        /// with defaults, and only the Number, Currency and Accounting cases overwrite its fields;
        /// other categories keep the factory values.
        /// </summary>
        public IValueMask GenerateValueMaskFromDialog()
        {
			if(categoriesControl.SelectedNodes.Count > 0)
			{
				IValueMask mask = null;
				// The Int16 cast turns a node index into the enum. Going by the node indexes in
				// GenerateDialogUIFromGivenMask, node 2 yields Currency.
				mask = ValueMaskFactory.GetMask(	(MaskCategory)(Int16)categoriesControl.SelectedNodes[0].Index,
					true);
				switch((MaskCategory)(Int16)categoriesControl.SelectedNodes[0].Index)
				{
					case MaskCategory.Number:
						NumberMask numberMask = mask as NumberMask;

						//Decimal Places
						numberMask.DecimalPlaces = (int)selectDecimalPlaces.Value;
						
						//Thousands
						numberMask.UseTousandSeperators = selectThousands.Checked;

						//Negative mask
						numberMask.NegativePattern = TranslateNegativeControlToNegativePattern();
						break;
					case MaskCategory.Currency:
						CurrencyMask currencyMask = mask as CurrencyMask;
						currencyMask.DecimalPlaces = (int)selectDecimalPlaces.Value;
						// Currency always uses separators; the checkbox is hidden for this
						// category, and its state is ignored.
						currencyMask.UseTousandSeperators = true;

						currencyMask.NegativePattern = TranslateNegativeControlToNegativePattern();

						// SymbolIndex is stored next to the symbol text so
						// GenerateDialogUIFromGivenMask can restore the combo selection later.
						currencyMask.Symbol = ((String[])symbols[selectSymbol.SelectedIndex])[0];
						currencyMask.SymbolIndex = selectSymbol.SelectedIndex;
						break;
					case MaskCategory.Accounting:
						CurrencyMask accountMask = mask as CurrencyMask;
						accountMask.DecimalPlaces = (int)selectDecimalPlaces.Value;
						accountMask.UseTousandSeperators = true;

						// Accounting ignores the negative pattern controls and always uses
						// SignSpace.
						accountMask.NegativePattern = NumberNegativePattern.SignSpace;
						
						accountMask.Symbol = ((String[])symbols[selectSymbol.SelectedIndex])[0];
						accountMask.SymbolIndex = selectSymbol.SelectedIndex;
						break;
					case MaskCategory.Percentage:
						
						break;
					case MaskCategory.Scientific:
						
						break;
					case MaskCategory.Special:
						
						break;
					case MaskCategory.Custom:
						
						break;
					case MaskCategory.General:
					default:
						break;
				}
			
				currentValueMask = mask;

				UpdatePreviewLabel();
				return(mask);
			}
			return(null);
        }

		/// <summary>
		/// Each value assignment can raise a handler that rebuilds the mask from a half-updated
		/// dialog; the final call produces the finished mask.
		/// </summary>
		public void GenerateDialogUIFromGivenMask(IValueMask mask)
		{
			// Set visibility first. The mask is rebuilt from the dialog at the end, once the values
			// and the category are in place.
			ActivateCategory(mask.Category);

			// Clears the category selection so that the single node chosen below is the only one
			// GenerateValueMaskFromDialog sees.
			for(int i=0 ; i < categoriesControl.SelectedNodes.Count ; i++)
			{
				categoriesControl.SelectedNodes[i].Selected = false;
			}

			switch(mask.Category)
			{
				case MaskCategory.General:
					categoriesControl.Nodes[0].Select();
					break;
				case MaskCategory.Number:
                    NumberMask numberMask = mask as NumberMask;
                    // Each assignment here can raise a change handler that marks the page
                    // modified; the mask is built once the node is selected below.
                    selectDecimalPlaces.Value = numberMask.DecimalPlaces;
                    selectThousands.Checked = numberMask.UseTousandSeperators;
                    // For example, PostSign maps to list index 3, and node 3 of negativeControl is
                    // then selected to match.
                    selectNegativeMask.SelectedIndex = TranslateNegativePatternToListIndex(numberMask.NegativePattern);
                    // The mask reads the negative style from negativeControl, so its node follows
                    // the list.
                    negativeControl.SelectedNodes[0].Selected = false;
                    negativeControl.Nodes[selectNegativeMask.SelectedIndex].Select();
                    categoriesControl.Nodes[1].Select();
					break;
				case MaskCategory.Currency:
					CurrencyMask currencyMask = mask as CurrencyMask;
					selectDecimalPlaces.Value = currencyMask.DecimalPlaces;
                    selectThousands.Checked = currencyMask.UseTousandSeperators;
                    selectNegativeMask.SelectedIndex = TranslateNegativePatternToListIndex(currencyMask.NegativePattern);
                    negativeControl.SelectedNodes[0].Selected = false;
                    negativeControl.Nodes[selectNegativeMask.SelectedIndex].Select();
                    // The stored index must lie within the symbols list filled in the constructor.
                    selectSymbol.SelectedIndex = currencyMask.SymbolIndex;
					categoriesControl.Nodes[2].Select();
					break;
				case MaskCategory.Accounting:
					CurrencyMask accountMask = mask as CurrencyMask;
					selectDecimalPlaces.Value = accountMask.DecimalPlaces;
                    selectThousands.Checked = accountMask.UseTousandSeperators;
                    selectNegativeMask.SelectedIndex = TranslateNegativePatternToListIndex(accountMask.NegativePattern);
                    // The negative pattern controls are not synced here, because Accounting's
                    // pattern is fixed when the mask is built.
                    selectSymbol.SelectedIndex = accountMask.SymbolIndex;
					categoriesControl.Nodes[3].Select();
					break;
				case MaskCategory.Percentage:
					
					break;
				case MaskCategory.Scientific:
					
					break;
				case MaskCategory.Special:
					
					break;
				case MaskCategory.Custom:
					
					break;
				default:
					break;
			}
			// The value assignments above ran while no category was selected, so the mask is
			// built from the dialog once the category node is selected again.
			GenerateValueMaskFromDialog();
        }

        /// <summary>
        /// Formats the sample -1234.10 with the current mask. Red text is used for PostSign and
        /// PostSignSpace, matching the red captions on negativeControl nodes 3 and 1.
        /// </summary>
        public void UpdatePreviewLabel()
        {
            PreviewLabel.Text = currentValueMask.GetValue("-1234.10");
            PreviewLabel.ForeColor = Color.Black;
			if(currentValueMask is NumberMask)
			{
				if((currentValueMask as NumberMask).NegativePattern.Equals(NumberNegativePattern.PostSign) ||
					(currentValueMask as NumberMask).NegativePattern.Equals(NumberNegativePattern.PostSignSpace))
				{
					PreviewLabel.ForeColor = Color.Red;
				}
			}
        }
        /// <summary>
        /// Inverse of TranslateNegativeControlToNegativePattern for the four listed patterns; any
        /// other pattern, SignSpace included, gives index 0.
        /// </summary>
        public int TranslateNegativePatternToListIndex(NumberNegativePattern pattern)
		{
			switch(pattern)
			{
				case NumberNegativePattern.Sign:
					return(0);
				case NumberNegativePattern.PostSignSpace:
					return(1);
				case NumberNegativePattern.Brackets:
					return(2);
				case NumberNegativePattern.PostSign:
					return(3);
				default:
					return(0);
			}
		}

        /// <summary>
        /// Maps node indexes 0 to 3 to Sign, PostSignSpace, Brackets and PostSign. Any other index
        /// yields SignSpace.
        /// </summary>
        public NumberNegativePattern TranslateNegativeControlToNegativePattern()
        {
            switch(negativeControl.SelectedNodes[0].Index)
            {
                case 0:
                    return(NumberNegativePattern.Sign);
                case 1:
                    return(NumberNegativePattern.PostSignSpace);
                case 2:
                    return(NumberNegativePattern.Brackets);
                case 3:
                    return(NumberNegativePattern.PostSign);
                default:
                    return(NumberNegativePattern.SignSpace);
            }
        }
		#endregion

		#region Constructor/Destructor
		/// <summary>
		/// Order matters here. Both trees need a selected node, and symbols must be filled, before
		/// any control change reaches GenerateValueMaskFromDialog.
		/// </summary>
		public Mask()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;

			ValueMaskEditorHelper vmeh = new ValueMaskEditorHelper();
            defaultFont = new Font("Microsoft Sans Serif", 8.0f);
            categoriesControl = vmeh.GenerateCategoriesControl();
            // Selecting Number first means the first mask built has a category to read.
            categoriesControl.Nodes[1].Select();
            // The tree takes the place and size of the hidden designer list box.
            categoriesControl.Location = selectCategories.Location;
            categoriesControl.Size = selectCategories.Size;
            categoriesControl.Visible = true;
            categoriesControl.AllowDrop = false;
            categoriesControl.AllowDragOut = false;
            categoriesControl.SelectionType = CustomTreeSelectionTypes.SingleSelect;
            this.Controls.Add(categoriesControl);
            categoriesControl.MouseUpOnNode += new CustomTreeNodeMouseHandler(categoriesControl_MouseUpOnNode);

            negativeControl = new CustomTree();
            negativeControl.SelectionType = CustomTreeSelectionTypes.SingleSelect;
            negativeControl.AllowDrop = false;
            ListSmallIconImplementation impl = new ListSmallIconImplementation();
            impl.SetCaptionFont(defaultFont);
            negativeControl.BorderColor = CColors.XPControlBorderColor;
            // Captions show the four negative styles in node-index order, so the order must match
            // the Translate methods.
            CustomTreeNode node = new CustomTreeNode("-1234.10");
            node.Implementation = impl;
            negativeControl.Nodes.Add(node);
            // Each node gets its own cloned implementation, so changing a caption color affects
            // only the next node.
            impl = impl.Clone() as ListSmallIconImplementation;
            impl.CaptionColor = Color.Red;
            node = new CustomTreeNode("1234.10");
            node.Implementation = impl;
            negativeControl.Nodes.Add(node);
            impl = impl.Clone() as ListSmallIconImplementation;
            impl.CaptionColor = Color.Black;
            node = new CustomTreeNode("(1234.10)");
            node.Implementation = impl;
            negativeControl.Nodes.Add(node);
            impl = impl.Clone() as ListSmallIconImplementation;
            impl.CaptionColor = Color.Red;
            node = new CustomTreeNode("(1234.10)");
            node.Implementation = impl;
            negativeControl.Nodes.Add(node);
            // A default selection is needed because building a Number or Currency mask reads
            // SelectedNodes[0] from this tree.
            negativeControl.Nodes[0].Select();
            negativeControl.MouseUpOnNode += new CustomTreeNodeMouseHandler(negativeControl_MouseUpOnNode);
            negativeControl.Location = selectNegativeMask.Location;
            negativeControl.Size = selectNegativeMask.Size;
            negativeControl.Visible = true;
            this.Controls.Add(negativeControl);

            symbols = vmeh.GetCurrencySymbols();
			for(int i=0 ; i < symbols.Count ; i++)
			{
				// Each item shows the symbol followed by its description.
				selectSymbol.Items.Add(((String[])symbols[i])[0] + " " + ((string[])symbols[i])[1]);
			}
			// Setting the index raises selectSymbol_SelectedIndexChanged, which builds the first
			// mask. This ensures currentValueMask is set before ActivateCategory refreshes the
			// preview.
			selectSymbol.SelectedIndex = 1;

			ActivateCategory(MaskCategory.Number);

			VisualStylesPainter.SetVisualStyleSupport(selectDecimalPlaces, true);
			VisualStylesPainter.SetVisualStyleSupport(selectSymbol, true);
			VisualStylesPainter.SetVisualStyleSupport(SampleGroup, true);
			VisualStylesPainter.SetVisualStyleSupport(labelDecimalPlaces, true);
			VisualStylesPainter.SetVisualStyleSupport(selectThousands, true);
			VisualStylesPainter.SetVisualStyleSupport(labelSymbol, true);
			VisualStylesPainter.SetVisualStyleSupport(labelCategories, true);
			VisualStylesPainter.SetVisualStyleSupport(labelNegativePatterns, true);
			VisualStylesPainter.SetVisualStyleSupport(labelTitle, true);
			VisualStylesPainter.SetVisualStyleSupport(PreviewLabel, true);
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
            // The font created in the constructor belongs to this control and is released here.
            defaultFont.Dispose();
			base.Dispose( disposing );
		}
		#endregion
		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.

		/// </summary>
		private void InitializeComponent()
		{
			this.SampleGroup = new System.Windows.Forms.GroupBox();
			this.PreviewLabel = new System.Windows.Forms.Label();
			this.labelDecimalPlaces = new System.Windows.Forms.Label();
			this.selectDecimalPlaces = new System.Windows.Forms.NumericUpDown();
			this.selectCategories = new System.Windows.Forms.ListBox();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelCategories = new System.Windows.Forms.Label();
			this.selectSymbol = new System.Windows.Forms.ComboBox();
			this.labelSymbol = new System.Windows.Forms.Label();
            this.selectNegativeMask = new System.Windows.Forms.ListBox();
            this.labelNegativePatterns = new System.Windows.Forms.Label();
            this.selectThousands = new System.Windows.Forms.CheckBox();
			this.SampleGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.selectDecimalPlaces)).BeginInit();
			this.SuspendLayout();
			// 
			// SampleGroup
			// 
			this.SampleGroup.Controls.Add(this.PreviewLabel);
			this.SampleGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.SampleGroup.Location = new System.Drawing.Point(148, 242);
			this.SampleGroup.Name = "SampleGroup";
			this.SampleGroup.Size = new System.Drawing.Size(204, 52);
			this.SampleGroup.TabIndex = 1;
			this.SampleGroup.TabStop = false;
			this.SampleGroup.Text = "Preview:";
			// 
			// PreviewLabel
			// 
			this.PreviewLabel.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.PreviewLabel.AutoSize = true;
            this.PreviewLabel.BackColor = Color.Transparent;
			this.PreviewLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.PreviewLabel.Location = new System.Drawing.Point(52, 20);
			this.PreviewLabel.Name = "PreviewLabel";
			this.PreviewLabel.Size = new System.Drawing.Size(96, 16);
			this.PreviewLabel.TabIndex = 7;
			this.PreviewLabel.Text = "Format values:";
			// 
			// labelDecimalPlaces
			// 
			this.labelDecimalPlaces.AutoSize = true;
            this.labelDecimalPlaces.BackColor = Color.Transparent;
			this.labelDecimalPlaces.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelDecimalPlaces.Location = new System.Drawing.Point(144, 60);
			this.labelDecimalPlaces.Name = "labelDecimalPlaces";
			this.labelDecimalPlaces.Size = new System.Drawing.Size(83, 13);
			this.labelDecimalPlaces.TabIndex = 4;
			this.labelDecimalPlaces.Text = "&Decimal Places:";
			this.labelDecimalPlaces.Visible = false;
			// 
			// selectDecimalPlaces
			// 
			this.selectDecimalPlaces.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.selectDecimalPlaces.Location = new System.Drawing.Point(248, 56);
			this.selectDecimalPlaces.Maximum = new System.Decimal(new int[] {
																				30,
																				0,
																				0,
																				0});
			this.selectDecimalPlaces.Name = "selectDecimalPlaces";
			this.selectDecimalPlaces.Size = new System.Drawing.Size(104, 20);
			this.selectDecimalPlaces.TabIndex = 4;
			this.selectDecimalPlaces.Value = new System.Decimal(new int[] {
																			  2,
																			  0,
																			  0,
																			  0});
			this.selectDecimalPlaces.Visible = false;
			this.selectDecimalPlaces.ValueChanged += new System.EventHandler(this.selectDecimalPlaces_ValueChanged);
			// 
			// selectCategories
			// 
			this.selectCategories.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.selectCategories.Items.AddRange(new object[] {
																 "General",
																 "Number",
																 "Currency",
																 "Accounting",
																 "Percentage",
																 "Scientific",
																 "Special",
																 "Custom"});
			this.selectCategories.Location = new System.Drawing.Point(4, 56);
			this.selectCategories.Name = "selectCategories";
			this.selectCategories.Size = new System.Drawing.Size(128, 238);
			this.selectCategories.TabIndex = 5;
			this.selectCategories.Visible = false;
			// 
			// labelTitle
			// 
			this.labelTitle.AutoSize = true;
            this.labelTitle.BackColor = Color.Transparent;
			this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelTitle.Location = new System.Drawing.Point(4, 8);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(76, 13);
			this.labelTitle.TabIndex = 6;
			this.labelTitle.Text = "Format values:";
			this.labelTitle.Visible = false;
			// 
			// labelCategories
			// 
			this.labelCategories.AutoSize = true;
            this.labelCategories.BackColor = Color.Transparent;
			this.labelCategories.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelCategories.Location = new System.Drawing.Point(4, 36);
			this.labelCategories.Name = "labelCategories";
			this.labelCategories.Size = new System.Drawing.Size(52, 13);
			this.labelCategories.TabIndex = 8;
			this.labelCategories.Text = "&Category:";
			// 
			// selectSymbol
			// 
			this.selectSymbol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.selectSymbol.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.selectSymbol.Location = new System.Drawing.Point(204, 88);
			this.selectSymbol.Name = "selectSymbol";
			this.selectSymbol.Size = new System.Drawing.Size(148, 21);
			this.selectSymbol.TabIndex = 5;
			this.selectSymbol.Visible = false;
			this.selectSymbol.SelectedIndexChanged += new System.EventHandler(this.selectSymbol_SelectedIndexChanged);
			// 
			// labelSymbol
			// 
			this.labelSymbol.AutoSize = true;
			this.labelSymbol.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.labelSymbol.Location = new System.Drawing.Point(144, 92);
			this.labelSymbol.Name = "labelSymbol";
			this.labelSymbol.Size = new System.Drawing.Size(51, 15);
			this.labelSymbol.TabIndex = 13;
			this.labelSymbol.Text = "&Symbol:";
			this.labelSymbol.Visible = false;
			// 
			// selectNegativeMask
			// 
			this.selectNegativeMask.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.selectNegativeMask.Items.AddRange(new object[] {
																		"-$1,234.10",
																		"$1,234.10",
																		"($1,234.10)",
																		"($1,234.10)"});
			this.selectNegativeMask.Location = new System.Drawing.Point(144, 148);
			this.selectNegativeMask.Name = "selectNegativeMask";
			this.selectNegativeMask.Size = new System.Drawing.Size(208, 82);
			this.selectNegativeMask.TabIndex = 14;
			this.selectNegativeMask.Visible = false;
			this.selectNegativeMask.SelectedIndexChanged += new System.EventHandler(this.selectNegativeMask_SelectedIndexChanged);
			// 
			// labelNegativePatterns
			// 
			this.labelNegativePatterns.AutoSize = true;
            this.labelNegativePatterns.BackColor = Color.Transparent;
			this.labelNegativePatterns.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelNegativePatterns.Location = new System.Drawing.Point(144, 128);
			this.labelNegativePatterns.Name = "labelNegativePatterns";
			this.labelNegativePatterns.Size = new System.Drawing.Size(138, 13);
			this.labelNegativePatterns.TabIndex = 15;
			this.labelNegativePatterns.Text = "Display &Negative values as:";
			this.labelNegativePatterns.Visible = false;
			// 
			// selectThousands
			// 
            this.selectThousands.BackColor = SystemColors.Control;
			this.selectThousands.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.selectThousands.Location = new System.Drawing.Point(144, 88);
			this.selectThousands.Name = "selectThousands";
			this.selectThousands.Size = new System.Drawing.Size(208, 21);
			this.selectThousands.TabIndex = 16;
			this.selectThousands.Text = "&Use 1000 Separator (,)";
			this.selectThousands.UseVisualStyleBackColor = false;
			this.selectThousands.Visible = false;
			this.selectThousands.CheckedChanged += new System.EventHandler(this.selectThousands_CheckedChanged);
			// 
			// Mask
            // 
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.selectThousands);
            this.Controls.Add(this.labelNegativePatterns);
            this.Controls.Add(this.selectNegativeMask);
			this.Controls.Add(this.labelSymbol);
			this.Controls.Add(this.labelCategories);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.selectCategories);
			this.Controls.Add(this.SampleGroup);
			this.Controls.Add(this.selectDecimalPlaces);
			this.Controls.Add(this.labelDecimalPlaces);
			this.Controls.Add(this.selectSymbol);
			this.Name = "Mask";
			this.Size = new System.Drawing.Size(366, 320);
			this.SampleGroup.ResumeLayout(false);
			this.SampleGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.selectDecimalPlaces)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#region Event handlers
        /// <summary>
        /// Category clicks switch the visible controls, and the click counts as a change to the
        /// page.
        /// </summary>
        private void categoriesControl_MouseUpOnNode(object sender, CustomTreeNodeMouseArgs e)
        {
            ActivateCategory((MaskCategory)(Int16)e.TreeNode.Index);
            isModified = true;
        }

        /// <summary>
        /// This and the following value handlers rebuild the mask from the whole dialog rather than
        /// patching one field, and then mark the page as modified.
        /// </summary>
        private void selectDecimalPlaces_ValueChanged(object sender, System.EventArgs e)
        {
            GenerateValueMaskFromDialog();
            isModified = true;
        }

        private void selectSymbol_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            GenerateValueMaskFromDialog();
            isModified = true;
        }

        private void selectNegativeMask_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            GenerateValueMaskFromDialog();
            isModified = true;
        }

        void selectThousands_CheckedChanged(object sender, System.EventArgs e)
        {
            GenerateValueMaskFromDialog();
            isModified = true;
        }

        /// <summary>
        /// The visible negative-style tree drives the pattern; its click rebuilds the mask in the
        /// same way as the other value handlers.
        /// </summary>
        void negativeControl_MouseUpOnNode(object sender, CustomTreeNodeMouseArgs e)
        {
            GenerateValueMaskFromDialog();
            isModified = true;
        }
		#endregion
    }
}
