/*
 * A WinForms user control that edits which data an indicator shows. It takes a measure or
 * calculated formula dropped onto one box, an optional date/time hierarchy dropped onto a second
 * box, a tree of scope sets, and start/end boundaries with a value multiplier. SetDocument loads
 * an IndicatorDocument, with a separate path for a DateTimeDocument, into three places: the
 * controls, the single "MeasureScope" entry of oValueScopes (which carries the measure, time and
 * scope nodes), and the oOriginal* fields, which record the loaded state as a baseline. Drag
 * handlers then update the boxes, the tree and that entry, and CompareAndSynqScopes later diffs
 * the current state against the baseline to report added and deleted keys and a changed measure or
 * time. Boundary and multiplier edits are parsed as they are typed, kept consistent with each
 * other, and pushed to the threshold control of the IndicatorMainControl three parents up, which
 * also gets the measure flag and the Apply button state.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections.Specialized;

using DSUtils = LanveRel.InformationSourceManager.Documents.DataSourceDocument;
using Prism.Runtime.AES;
using LanveRel.IntelliAppServices;
using LanveRel.Visualization.CustomControls;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Views.WidgetDataEditor;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.Visualization.Widgets;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Data.Time;
using LanveRel.Visualization;
using Prism.Runtime.Common.Drawing;


namespace LanveRel.InformationSharing.Views.IndicatorDataEditor
{
	/// <summary>
	/// Must be hosted exactly three parent levels below an IndicatorMainControl, because most
	/// handlers cast this.Parent.Parent.Parent to it and call into it without a null check.
	/// </summary>
	public class IndicatorData : System.Windows.Forms.UserControl
	{
		#region CONSTANTS

		private const string ADD_NEW_VALUE = "New Value...";
		private const string VALUE_DESCRIPTION = "ValueDescription";
		/// <summary>
		/// Key of the only context menu item, built in the constructor; MenuItemClicked compares
		/// the clicked item's Key against it to remove the selected scope node.
		/// </summary>
		private const string REMOVE_SET_MENU_ITEM = "RemoveSet";
		/// <summary>
		/// Placeholder caption shown in the measure box when no measure is loaded, written by
		/// LoadDataFromDateTimeDoc and FillScopeTree.
		/// </summary>
		private const string DROP_MEASURE = "Drop Measure/Formula Here...";

		internal const string SCOPES = "Scopes";
		internal const string WIDGET_RELATIONS = "WidgetRelations";

		#endregion

		#region WINDOWS DESIGNER CONTROLS

		private System.Windows.Forms.Label MeasureFormulaLabel;
		/// <summary>
		/// Created in the constructor rather than in InitializeComponent; holds one node per scope
		/// set, each tagged with its Set and keyed by the dimensionality's UniqueID.
		/// </summary>
		private CustomTree oScopeTree;
		private WidgetPanel oScopePanel;
		private System.Windows.Forms.Label ScopeLabel;
		private DataEditorTreeItem oItemAppearance;
		/// <summary>
		/// Holds at most one entry, under the key "MeasureScope", whose MeasureScope value carries
		/// the measure Set, the time Set and a Hashtable mapping each scope node to itself. Drop
		/// handlers replace the entry instead of editing its Measure or Time, but the replacement
		/// keeps the same Scopes Hashtable object.
		/// </summary>
		private HybridDictionary oValueScopes;
		/// <summary>
		/// Created empty in the constructor; the drag handlers ask its ContainsDimensionality to
		/// refuse dimensionalities it already holds.
		/// </summary>
		private WidgetEditorDataItems oWidgetEditorDataItems;
		private System.Windows.Forms.Label TimeDateLabel;
		private System.Windows.Forms.GroupBox IndicatorValueGroupBox;
		private System.Windows.Forms.RadioButton AutoBoundariesRadioButton;
		private System.Windows.Forms.RadioButton ManualBoundariesRadioButton;
		private System.Windows.Forms.Label StartLabel;
		private System.Windows.Forms.Label EndLabel;
		private System.Windows.Forms.Label ValueMultipierLabel;
		private System.Windows.Forms.ComboBox ValueMultipierComboBox;
		/// <summary>
		/// Removed from Controls in the constructor, so it never draws itself; its Visible flag,
		/// Text, Font, Location and Size drive the gray hint that oScopeTree_Paint draws in the
		/// middle of the empty tree.
		/// </summary>
		private System.Windows.Forms.Label DropScopeHereLabel;
		private PrismCustomContextMenuItems oScopeItemContextMenu;
		private System.Windows.Forms.Panel MeasureFormulaTextbox;
		private System.Windows.Forms.Label MeasureFormulaTextboxText;
		/// <summary>
		/// Its Tag holds the Set of the chosen time hierarchy, which CompareAndSynqScopes compares
		/// by key against oOriginalTime.
		/// </summary>
		internal System.Windows.Forms.Panel TimeDataTextBox;
		private System.Windows.Forms.Label TimeDataTextBoxLabel;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ComboBox StartNumericUpDown;
		/// <summary>
		/// Needed to open the node context menu; set by the parameterised constructor or
		/// SetEnvironment, and must be set before a scope node is clicked.
		/// </summary>
		private Prism.Runtime.AES.Host.Environment oEnvironment;
		/// <summary>
		/// Set to true by every drop on the time box or on the control itself; nothing in this
		/// class sets it back to false.
		/// </summary>
		internal bool DateTimeChanged = false;
		/// <summary>
		/// Backing values of MinValue and MaxValue, starting at 0 and 100; the start and end text
		/// handlers keep the start strictly below the end.
		/// </summary>
		private double oMinValue, oMaxValue;
		private IndicatorDocument oIdoc;
		private System.Windows.Forms.ComboBox EndNumericUpDown;
		private CustomTreeNode oSelectedNode;
		private string oOriginalMeasure;
		/// <summary>
		/// Guard that the text and selection handlers check first, so text they or UpdateMinMaxText
		/// write back into a combo does not re-enter a handler.
		/// </summary>
		private bool oEnableEvents = true;
		
		/// <summary>
		/// Baseline of scope node keys as last loaded, refilled by FillScopeTree and the load
		/// methods and compared with the live tree by CompareAndSynqScopes.
		/// </summary>
		private List<String> oOriginalScopes = new List<String>();
		/// <summary>
		/// Key of the time slicer loaded from a DateTimeDocument; stays empty for other documents.
		/// </summary>
		private string oOriginalTime = string.Empty;
		/// <summary>
		/// Cleared whenever the tree is reloaded; CompareAndSynqScopes treats its keys as part of
		/// the baseline together with oOriginalScopes.
		/// </summary>
		private Dictionary<string, ISelectionWidget> oOriginalWidgetRelations = new Dictionary<string, ISelectionWidget>();

		/// <summary>
		/// Set by drops and node removals and exposed through IsDataChanged; this class itself
		/// never clears it.
		/// </summary>
		private bool oIsDataChanged = false;

		public event MinMaxValuesDelegate MinMaxValuesChanged; 
		
		public delegate void MinMaxValuesDelegate();
		#endregion

		#region Constructor/Destructor

		/// <summary>
		/// Runs the parameterless constructor first, then records the environment used to show
		/// context menus; the 0 and 100 defaults repeat those already set there.
		/// </summary>
		public IndicatorData(Prism.Runtime.AES.Host.Environment env) : this()
		{
			oMinValue = 0;
			oMaxValue = 100;
			oEnvironment = env;
			EndNumericUpDown.LostFocus += new EventHandler(EndNumericUpDown_LostFocus);
			StartNumericUpDown.LostFocus += new EventHandler(StartNumericUpDown_LostFocus);

		}
		
		/// <summary>
		/// Builds the designer controls, then creates the scope tree in code, wires its drag and
		/// mouse events, fills the multiplier list and places the tree between the value rows and
		/// the boundaries group.
		/// </summary>
		public IndicatorData()
		{
			//
			// Required for Windows Form Designer support
			//

			InitializeComponent();

			oMinValue = 0;
			oMaxValue = 100;

			oItemAppearance = new DataEditorTreeItem();
			oValueScopes = new HybridDictionary();
			oWidgetEditorDataItems = new WidgetEditorDataItems();

			int a;
			int b;

			// Turns on visual style support for every top-level control and for each of its direct
			// children, except radio buttons among those children.
			for (a = 0; a < this.Controls.Count; a++)
			{
				VisualStylesPainter.SetVisualStyleSupport(this.Controls[a], true);

				for (b = 0; b < this.Controls[a].Controls.Count; b++)
				{
					if (! (this.Controls[a].Controls[b] is RadioButton))
					{
						VisualStylesPainter.SetVisualStyleSupport(this.Controls[a].Controls[b], true);
					}
				}
			}

			this.oScopePanel = new WidgetPanel(LanveRel.IntelliAppServices.PanelType.Scope);
			this.oScopeTree = new CustomTree();

			this.oScopeTree.SelectionType = CustomTreeSelectionTypes.Normal;
			this.oScopeTree.AllowDrop = true;
			this.oScopeTree.AllowDragOut = false;
			
			this.oScopeTree.DragOverNode += new CustomTreeNodeDragHandler(oScopeTree_DragOverNode);
			this.oScopeTree.DragDrop += new DragEventHandler(oScopeTree_DragDrop);
			this.oScopeTree.MouseUpOnNode += new CustomTreeNodeMouseHandler(oScopeTree_MouseUpOnNode);
			// The PanelType.Scope carried by this Tag is read back in oScopeTree_DragDrop when
			// WidgetEditorDataItem objects are built.
			this.oScopeTree.Tag = new WidgetPanel(LanveRel.IntelliAppServices.PanelType.Scope);
			this.oScopeTree.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			this.oScopeTree.TabStop = true;
			this.oScopeTree.TabIndex = 2;
			
			this.oScopeTree.Paint += new System.Windows.Forms.PaintEventHandler(this.oScopeTree_Paint);
			this.oScopeTree.BorderColor = CColors.XPControlBorderColor;
			// The hint label leaves the control tree so it cannot cover the scope tree; its text
			// is painted onto the tree instead.
			this.Controls.Remove(DropScopeHereLabel);

			this.Controls.Add(this.oScopeTree);
			
			
			this.oScopeItemContextMenu = new PrismCustomContextMenuItems("WidgetDataEditorView.NodeContextMenu", "WidgetDataEditorView.NodeContextMenu", new EventHandler(MenuItemClicked));
			this.oScopeItemContextMenu.Add(new PrismContextMenuItem("Remove Set", REMOVE_SET_MENU_ITEM));

			// The list starts with "None [1]" for a factor of 1, then ten powers of ten from 0.001
			// to 1,000,000, so factor 1 appears twice with two different captions.
			this.ValueMultipierComboBox.Items.Add(new MultiplierItem("None [1]", 1f));

			float multiplier = .001f;
			this.ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(multiplier), multiplier));

			multiplier = .01f;
			this.ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(multiplier), multiplier));

			multiplier = .1f;
			this.ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(multiplier), multiplier));

			multiplier = 1f;
			this.ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(multiplier), multiplier));

			multiplier = 10f;
			this.ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(multiplier), multiplier));

			multiplier = 100f;
			this.ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(multiplier), multiplier));

			multiplier = 1000f;
			this.ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(multiplier), multiplier));

			multiplier = 10000f;
			this.ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(multiplier), multiplier));

			multiplier = 100000f;
			this.ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(multiplier), multiplier));

			multiplier = 1000000f;
			this.ValueMultipierComboBox.Items.Add(new MultiplierItem(Common.GetMultiplierReperesentation(multiplier), multiplier));

			this.SizeChanged += new EventHandler(IndicatorData_SizeChanged);


			// oIdoc is still null here, so only the scope tree is disabled; a load with data or a
			// measure or time drop enables it again.
			this.EnableControls(false);

			// Places the scope label 16 px below the time box when that box is visible, otherwise
			// on the Date/Time label's row, and sizes the tree to end 16 px above the boundaries
			// group; SetDocument redoes this layout through IndicatorData_SizeChanged.
			if (this.TimeDataTextBox.Visible)
			{
				ScopeLabel.Location = new System.Drawing.Point(MeasureFormulaLabel.Location.X, TimeDataTextBox.Location.Y+TimeDataTextBox.Height+16);
				oScopeTree.Location = new System.Drawing.Point(TimeDataTextBox.Location.X, ScopeLabel.Location.Y);
				oScopeTree.Size = new System.Drawing.Size(MeasureFormulaTextbox.Width, IndicatorValueGroupBox.Top - ScopeLabel.Location.Y - 16);
			}
			else
			{
				ScopeLabel.Location = TimeDateLabel.Location;
				oScopeTree.Location = new System.Drawing.Point(MeasureFormulaTextbox.Location.X, ScopeLabel.Location.Y);
				oScopeTree.Size = new System.Drawing.Size(MeasureFormulaTextbox.Width, IndicatorValueGroupBox.Top - ScopeLabel.Location.Y - 16);
			}

			// Centres the hint label inside the tree; with the tree 232 wide and the label 144
			// wide the X offset is 116 - 72 = 44.
			DropScopeHereLabel.Location = new Point((oScopeTree.Width / 2) - (DropScopeHereLabel.Width / 2),
				(oScopeTree.Height / 2) - (DropScopeHereLabel.Height / 2));

			DropScopeHereLabel.BackColor = oScopeTree.BackColor;

			this.EndNumericUpDown.LostFocus += new EventHandler(EndNumericUpDown_LostFocus);
			this.StartNumericUpDown.LostFocus += new EventHandler(StartNumericUpDown_LostFocus);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here; the child controls, including the
			// scope tree added in code, are disposed by base.Dispose through the Controls
			// collection.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.MeasureFormulaLabel = new System.Windows.Forms.Label();
			this.ScopeLabel = new System.Windows.Forms.Label();
			this.TimeDateLabel = new System.Windows.Forms.Label();
			this.IndicatorValueGroupBox = new System.Windows.Forms.GroupBox();
			this.EndNumericUpDown = new System.Windows.Forms.ComboBox();
			this.StartNumericUpDown = new System.Windows.Forms.ComboBox();
			this.ValueMultipierComboBox = new System.Windows.Forms.ComboBox();
			this.ValueMultipierLabel = new System.Windows.Forms.Label();
			this.EndLabel = new System.Windows.Forms.Label();
			this.StartLabel = new System.Windows.Forms.Label();
			this.ManualBoundariesRadioButton = new System.Windows.Forms.RadioButton();
			this.AutoBoundariesRadioButton = new System.Windows.Forms.RadioButton();
			this.DropScopeHereLabel = new System.Windows.Forms.Label();
			this.MeasureFormulaTextbox = new System.Windows.Forms.Panel();
			this.MeasureFormulaTextboxText = new System.Windows.Forms.Label();
			this.TimeDataTextBox = new System.Windows.Forms.Panel();
			this.TimeDataTextBoxLabel = new System.Windows.Forms.Label();
			this.IndicatorValueGroupBox.SuspendLayout();
			this.MeasureFormulaTextbox.SuspendLayout();
			this.TimeDataTextBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// MeasureFormulaLabel
			// 
			this.MeasureFormulaLabel.BackColor = System.Drawing.Color.Transparent;
			this.MeasureFormulaLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.MeasureFormulaLabel.ForeColor = System.Drawing.Color.Black;
			this.MeasureFormulaLabel.Location = new System.Drawing.Point(8, 16);
			this.MeasureFormulaLabel.Name = "MeasureFormulaLabel";
			this.MeasureFormulaLabel.Size = new System.Drawing.Size(96, 16);
			this.MeasureFormulaLabel.TabIndex = 73;
			this.MeasureFormulaLabel.Text = "Value:";
			// 
			// ScopeLabel
			// 
			this.ScopeLabel.BackColor = System.Drawing.Color.Transparent;
			this.ScopeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.ScopeLabel.ForeColor = System.Drawing.Color.Black;
			this.ScopeLabel.Location = new System.Drawing.Point(8, 78);
			this.ScopeLabel.Name = "ScopeLabel";
			this.ScopeLabel.Size = new System.Drawing.Size(88, 16);
			this.ScopeLabel.TabIndex = 74;
			this.ScopeLabel.Text = "Indicator Scope:";
			// 
			// TimeDateLabel
			// 
			this.TimeDateLabel.BackColor = System.Drawing.Color.Transparent;
			this.TimeDateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.TimeDateLabel.ForeColor = System.Drawing.Color.Black;
			this.TimeDateLabel.Location = new System.Drawing.Point(8, 47);
			this.TimeDateLabel.Name = "TimeDateLabel";
			this.TimeDateLabel.Size = new System.Drawing.Size(56, 16);
			this.TimeDateLabel.TabIndex = 79;
			this.TimeDateLabel.Text = "Date/Time";
			// 
			// IndicatorValueGroupBox
			// 
			this.IndicatorValueGroupBox.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.IndicatorValueGroupBox.BackColor = System.Drawing.Color.Transparent;
			this.IndicatorValueGroupBox.Controls.Add(this.EndNumericUpDown);
			this.IndicatorValueGroupBox.Controls.Add(this.StartNumericUpDown);
			this.IndicatorValueGroupBox.Controls.Add(this.ValueMultipierComboBox);
			this.IndicatorValueGroupBox.Controls.Add(this.ValueMultipierLabel);
			this.IndicatorValueGroupBox.Controls.Add(this.EndLabel);
			this.IndicatorValueGroupBox.Controls.Add(this.StartLabel);
			this.IndicatorValueGroupBox.Controls.Add(this.ManualBoundariesRadioButton);
			this.IndicatorValueGroupBox.Controls.Add(this.AutoBoundariesRadioButton);
			this.IndicatorValueGroupBox.ForeColor = System.Drawing.Color.Black;
			this.IndicatorValueGroupBox.Location = new System.Drawing.Point(8, 192);
			this.IndicatorValueGroupBox.Name = "IndicatorValueGroupBox";
			this.IndicatorValueGroupBox.Size = new System.Drawing.Size(336, 144);
			this.IndicatorValueGroupBox.TabIndex = 81;
			this.IndicatorValueGroupBox.TabStop = false;
			this.IndicatorValueGroupBox.Text = "Indicator Value Boundaries";
			// 
			// EndNumericUpDown
			// 
			this.EndNumericUpDown.Enabled = false;
			this.EndNumericUpDown.Items.AddRange(new object[] {
																  "0",
																  "10",
																  "100",
																  "1000",
																  "10000",
																  "100000",
																  "1000000"});
			this.EndNumericUpDown.Location = new System.Drawing.Point(232, 77);
			this.EndNumericUpDown.Name = "EndNumericUpDown";
			this.EndNumericUpDown.Size = new System.Drawing.Size(96, 21);
			this.EndNumericUpDown.TabIndex = 6;
			this.EndNumericUpDown.TextChanged += new EventHandler(this.EndNumericUpDown_ValueChanged);
			// 
			// StartNumericUpDown
			// 
			this.StartNumericUpDown.Enabled = false;
			this.StartNumericUpDown.Items.AddRange(new object[] {
																	"0",
																	"10",
																	"100",
																	"1000",
																	"10000",
																	"100000",
																	"1000000"});
			this.StartNumericUpDown.Location = new System.Drawing.Point(48, 77);
			this.StartNumericUpDown.Name = "StartNumericUpDown";
			this.StartNumericUpDown.Size = new System.Drawing.Size(96, 21);
			this.StartNumericUpDown.TabIndex = 5;
			this.StartNumericUpDown.TextChanged += new EventHandler(this.StartNumericUpDown_ValueChanged);
			// 
			// ValueMultipierComboBox
			// 
			this.ValueMultipierComboBox.Enabled = false;
			this.ValueMultipierComboBox.Location = new System.Drawing.Point(232, 108);
			this.ValueMultipierComboBox.Name = "ValueMultipierComboBox";
			this.ValueMultipierComboBox.Size = new System.Drawing.Size(96, 21);
			this.ValueMultipierComboBox.TabIndex = 7;
			this.ValueMultipierComboBox.Text = "1";
			this.ValueMultipierComboBox.SelectedIndexChanged += new System.EventHandler(this.ValueMultipierComboBox_SelectedIndexChanged);
			this.ValueMultipierComboBox.TextChanged += new System.EventHandler(this.ValueMultipierComboBox_TextChanged);
			// 
			// ValueMultipierLabel
			// 
			this.ValueMultipierLabel.Enabled = false;
			this.ValueMultipierLabel.Location = new System.Drawing.Point(144, 112);
			this.ValueMultipierLabel.Name = "ValueMultipierLabel";
			this.ValueMultipierLabel.Size = new System.Drawing.Size(88, 16);
			this.ValueMultipierLabel.TabIndex = 131;
			this.ValueMultipierLabel.Text = "Value Multiplier:";
			// 
			// EndLabel
			// 
			this.EndLabel.Enabled = false;
			this.EndLabel.Location = new System.Drawing.Point(192, 81);
			this.EndLabel.Name = "EndLabel";
			this.EndLabel.Size = new System.Drawing.Size(40, 16);
			this.EndLabel.TabIndex = 3;
			this.EndLabel.Text = "End:";
			// 
			// StartLabel
			// 
			this.StartLabel.Enabled = false;
			this.StartLabel.Location = new System.Drawing.Point(8, 81);
			this.StartLabel.Name = "StartLabel";
			this.StartLabel.Size = new System.Drawing.Size(40, 16);
			this.StartLabel.TabIndex = 2;
			this.StartLabel.Text = "Start:";
			// 
			// ManualBoundariesRadioButton
			// 
			this.ManualBoundariesRadioButton.Location = new System.Drawing.Point(8, 48);
			this.ManualBoundariesRadioButton.Name = "ManualBoundariesRadioButton";
			this.ManualBoundariesRadioButton.Size = new System.Drawing.Size(136, 24);
			this.ManualBoundariesRadioButton.TabIndex = 4;
			this.ManualBoundariesRadioButton.TabStop = true;
			this.ManualBoundariesRadioButton.Text = "Manual boundaries:";
			this.ManualBoundariesRadioButton.CheckedChanged += new System.EventHandler(this.ManualBoundariesRadioButton_CheckedChanged);
			// 
			// AutoBoundariesRadioButton
			// 
			this.AutoBoundariesRadioButton.Checked = true;
			this.AutoBoundariesRadioButton.Location = new System.Drawing.Point(8, 24);
			this.AutoBoundariesRadioButton.Name = "AutoBoundariesRadioButton";
			this.AutoBoundariesRadioButton.Size = new System.Drawing.Size(304, 24);
			this.AutoBoundariesRadioButton.TabIndex = 3;
			this.AutoBoundariesRadioButton.TabStop = true;
			this.AutoBoundariesRadioButton.Text = "Automatic boundaries with respect to the current value.";
			this.AutoBoundariesRadioButton.CheckedChanged += new System.EventHandler(this.AutoBoundariesRadioButton_CheckedChanged);
			// 
			// DropScopeHereLabel
			// 
			this.DropScopeHereLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.DropScopeHereLabel.BackColor = System.Drawing.Color.Transparent;
			this.DropScopeHereLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.DropScopeHereLabel.ForeColor = System.Drawing.Color.Black;
			this.DropScopeHereLabel.Location = new System.Drawing.Point(144, 108);
			this.DropScopeHereLabel.Name = "DropScopeHereLabel";
			this.DropScopeHereLabel.Size = new System.Drawing.Size(144, 52);
			this.DropScopeHereLabel.TabIndex = 82;
			this.DropScopeHereLabel.Text = "Drop Scope Data from the tree or right click to assign a widget...";
			// 
			// MeasureFormulaTextbox
			// 
			this.MeasureFormulaTextbox.AllowDrop = true;
			this.MeasureFormulaTextbox.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.MeasureFormulaTextbox.BackColor = System.Drawing.Color.White;
			this.MeasureFormulaTextbox.Controls.Add(this.MeasureFormulaTextboxText);
			this.MeasureFormulaTextbox.ForeColor = System.Drawing.Color.Black;
			this.MeasureFormulaTextbox.Location = new System.Drawing.Point(112, 16);
			this.MeasureFormulaTextbox.Name = "MeasureFormulaTextbox";
			this.MeasureFormulaTextbox.Size = new System.Drawing.Size(232, 20);
			this.MeasureFormulaTextbox.TabIndex = 0;
			this.MeasureFormulaTextbox.TabStop = true;
			this.MeasureFormulaTextbox.DragOver += new System.Windows.Forms.DragEventHandler(this.MeasureFormulaTextbox_DragOver);
			this.MeasureFormulaTextbox.DragDrop += new System.Windows.Forms.DragEventHandler(this.MeasureFormulaTextbox_DragDrop);
			this.MeasureFormulaTextbox.Paint += new System.Windows.Forms.PaintEventHandler(this.MeasureFormulaTextbox_Paint);
			// 
			// MeasureFormulaTextboxText
			// 
			this.MeasureFormulaTextboxText.BackColor = System.Drawing.Color.Transparent;
			this.MeasureFormulaTextboxText.ForeColor = System.Drawing.Color.Black;
			this.MeasureFormulaTextboxText.Location = new System.Drawing.Point(1, 3);
			this.MeasureFormulaTextboxText.Name = "MeasureFormulaTextboxText";
			this.MeasureFormulaTextboxText.Size = new System.Drawing.Size(208, 13);
			this.MeasureFormulaTextboxText.TabIndex = 0;
			this.MeasureFormulaTextboxText.Text = "Drop Measure/ Formula here... ";
			// 
			// TimeDataTextBox
			// 
			this.TimeDataTextBox.AllowDrop = true;
			this.TimeDataTextBox.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.TimeDataTextBox.BackColor = System.Drawing.Color.White;
			this.TimeDataTextBox.Controls.Add(this.TimeDataTextBoxLabel);
			this.TimeDataTextBox.ForeColor = System.Drawing.Color.Black;
			this.TimeDataTextBox.Location = new System.Drawing.Point(112, 48);
			this.TimeDataTextBox.Name = "TimeDataTextBox";
			this.TimeDataTextBox.Size = new System.Drawing.Size(232, 20);
			this.TimeDataTextBox.TabIndex = 1;
			this.TimeDataTextBox.TabStop = true;
			this.TimeDataTextBox.DragOver += new System.Windows.Forms.DragEventHandler(this.TimeDataTextBox_DragOver);
			this.TimeDataTextBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.TimeDataTextBox_DragDrop);
			this.TimeDataTextBox.Paint += new System.Windows.Forms.PaintEventHandler(this.TimeDataTextBox_Paint);
			// 
			// TimeDataTextBoxLabel
			// 
			this.TimeDataTextBoxLabel.BackColor = System.Drawing.Color.Transparent;
			this.TimeDataTextBoxLabel.ForeColor = System.Drawing.Color.Black;
			this.TimeDataTextBoxLabel.Location = new System.Drawing.Point(1, 3);
			this.TimeDataTextBoxLabel.Name = "TimeDataTextBoxLabel";
			this.TimeDataTextBoxLabel.Size = new System.Drawing.Size(208, 13);
			this.TimeDataTextBoxLabel.TabIndex = 0;
			this.TimeDataTextBoxLabel.Text = "Drop Time date here... ";
			// 
			// IndicatorData
			// 
			this.AllowDrop = true;
			this.Controls.Add(this.TimeDataTextBox);
			this.Controls.Add(this.MeasureFormulaTextbox);
			this.Controls.Add(this.DropScopeHereLabel);
			this.Controls.Add(this.IndicatorValueGroupBox);
			this.Controls.Add(this.TimeDateLabel);
			this.Controls.Add(this.ScopeLabel);
			this.Controls.Add(this.MeasureFormulaLabel);
			this.ForeColor = System.Drawing.Color.Black;
			this.Name = "IndicatorData";
			this.Size = new System.Drawing.Size(352, 344);
			this.DragOver += new System.Windows.Forms.DragEventHandler(this.TimeDataTextBox_DragOver);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.TimeDataTextBox_DragDrop);
			this.Load += new System.EventHandler(this.IndicatorData_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.IndicatorData_Paint);
			this.IndicatorValueGroupBox.ResumeLayout(false);
			this.MeasureFormulaTextbox.ResumeLayout(false);
			this.TimeDataTextBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region METHODS

		/// <summary>
		/// Both overloads defer to CustomTree.ContainsKey; the tree's nodes are created with their
		/// dimensionality's UniqueID as key.
		/// </summary>
		internal bool ContainsNode(IDimension dimension)
		{
			return this.oScopeTree.ContainsKey(dimension);
		}

		internal bool ContainsNode(string id)
		{
			return this.oScopeTree.ContainsKey(id);
		}

		/// <summary>
		/// Linear scan of the top-level nodes comparing each node's Set dimensionality with ==;
		/// every node Tag must be a Set, or the cast yields null and the property access throws.
		/// </summary>
		private bool ContainsDimensionality(LanveRel.Visualization.CustomControls.CustomTree.CustomTree ct, IDimension dimension)
		{
			for (int a = 0; a < ct.Nodes.Count; a++)
			{
				if ((ct.Nodes[a].Tag as Set).Slicer.Dimensionality == dimension)
				{
					return true;
				}
			}

			return false;
		}

		internal void SetEnvironment(Prism.Runtime.AES.Host.Environment env)
		{
			oEnvironment = env;
		}

		/// <summary>
		/// For a DateTimeDocument the time row is shown and moved to the top, otherwise it is
		/// hidden; in both cases the matching load method fills the controls and the layout is
		/// recomputed because the measure row may have moved.
		/// </summary>
		internal void SetDocument(IndicatorDocument doc)
		{
			oIdoc = doc;

			if (doc is DateTimeDocument)
			{
				TimeDataTextBox.Visible = true;
				TimeDataTextBoxLabel.Visible = true;
				TimeDateLabel.Visible = true;

				// Exchanges the positions of the time row and the measure row; with the designer
				// positions the time box moves to y 16 and the measure box to y 48.
				Point tempLocation = TimeDataTextBox.Location;
				Point tempLabelLocation = TimeDataTextBoxLabel.Location;
				Point tempTimeLabelLocation = TimeDateLabel.Location;

				TimeDataTextBox.Location = MeasureFormulaTextbox.Location;
				TimeDataTextBoxLabel.Location = MeasureFormulaTextboxText.Location;
				TimeDateLabel.Location = MeasureFormulaLabel.Location;

				MeasureFormulaTextbox.Location = tempLocation;
				MeasureFormulaTextboxText.Location = tempLabelLocation;
				MeasureFormulaLabel.Location = tempTimeLabelLocation;


				LoadDataFromDateTimeDoc();
			}
			else
			{
				TimeDataTextBox.Visible = false;
				TimeDataTextBoxLabel.Visible = false;
				TimeDateLabel.Visible = false;

				LoadDataFromDocument();
			}

			// Re-lays out the scope label and tree under whichever row now holds the measure box.
			this.IndicatorData_SizeChanged(this, new EventArgs());

			this.DropScopeHereLabel.Visible = (this.oScopeTree.Nodes.Count == 0);
		}

		/// <summary>
		/// Fills the control from a DateTimeDocument: boundaries, multiplier, time box, measure
		/// box, scope tree, and then the filter inputs as extra scope nodes. MeasuredValue
		/// parameter 0 holds the measure or calculated member and parameter 1 the scope sets.
		/// </summary>
		private void LoadDataFromDateTimeDoc()
		{
			IIndicator ind = oIdoc.IndicatorElement;
			DateTimeDocument dtDoc = oIdoc as DateTimeDocument;

			if (dtDoc.ThresholdAutoRangeValues)
			{
				AutoBoundariesRadioButton.Checked = true;
			}
			else
			{
				ManualBoundariesRadioButton.Checked = true;
			}

			IDictionaryEnumerator vsEnum = oIdoc.ValueScopes.GetEnumerator();

			oValueScopes.Clear();

			// Setting Text raises TextChanged, so the start and end handlers run here as well and
			// push the values to the threshold control, which is why the control must already be
			// hosted under its IndicatorMainControl.
			StartNumericUpDown.SelectedIndex = -1;
			EndNumericUpDown.SelectedIndex = -1;			
			
			StartNumericUpDown.Text = ind.MinScale.ToString();
			EndNumericUpDown.Text = ind.MaxScale.ToString();
			MaxValue = oIdoc.IndicatorElement.MaxScale;
			MinValue = oIdoc.IndicatorElement.MinScale;

			if (ind is IGauge)
			{
				ValueMultipierComboBox.Text = (ind as IGauge).Multiplier.ToString();
			}

			// Without a current time slicer the time box keeps whatever caption and Tag it had
			// before.
			if (dtDoc.CurrentTimeSlicer != null)
			{
				string currentTime = dtDoc.CurrentTimeSlicer.Dimensionality.Caption;

				TimeDataTextBoxLabel.Text = currentTime;
				TimeDataTextBox.Tag = new Set(dtDoc.CurrentTimeSlicer);
				// This key is the baseline that CompareAndSynqScopes checks the time box Tag
				// against.
				oOriginalTime = dtDoc.CurrentTimeSlicer.Key.ToString(); 
				
				this.oScopeTree.Enabled = true;
			}

			this.oScopeTree.Nodes.Clear();
			oOriginalWidgetRelations.Clear();
			oOriginalScopes.Clear();
			oOriginalMeasure = string.Empty;

			string measureName;
			object valueIdKey = null;
			ISet measure = null;
					
			// A null MeasuredValue still yields an empty MeasureScope, so after this method
			// FillScopeTree and the drop handlers can rely on the "MeasureScope" key being
			// present.
			if (dtDoc.MeasuredValue != null)
			{
				if (dtDoc.MeasuredValue.Parameters[0].Value.AsIAssignable != null)
				{
					// A calculated member supplies its own caption and key; a measure is first
					// wrapped in a MemberSlicer, and its caption and key are read back from that
					// slicer's first parameter.
					if (dtDoc.MeasuredValue.Parameters[0].Value.AsIAssignable is CalculatedMember)
					{
						CalculatedMember p_Calculation = (dtDoc.MeasuredValue.Parameters[0].Value.AsIAssignable as CalculatedMember);
						measureName = p_Calculation.Caption;
						valueIdKey = p_Calculation.Key;

						MemberSlicer measureSlicer = new MemberSlicer();
						measureSlicer.Parameters[0].Assign(p_Calculation);
						measure = new Set(measureSlicer);
					}
					else
					{
						IMeasure p_Measure = (dtDoc.MeasuredValue.Parameters[0].Value.AsIAssignable as IMeasure);
						MemberSlicer measureSlicer = new MemberSlicer();
						measureSlicer.Parameters[0].Assign(p_Measure);
						measure = new Set(measureSlicer);
						valueIdKey = ((IParameterized)measure.Slicer).Parameters[0].Value[0].Key;
						measureName = (((IParameterized)measure.Slicer).Parameters[0].Value.AsIAssignableArray[0] as IMember).Caption;
					}

					MeasureFormulaTextboxText.Text = measureName;
					// This Tag goes on the inner caption label; MeasureFormulaTextbox.Tag, which
					// CompareAndSynqScopes and ScopeFromSameDataSource read, is not set here.
					MeasureFormulaTextboxText.Tag = measure;
					oOriginalMeasure = valueIdKey.ToString();

					(this.Parent.Parent.Parent as IndicatorMainControl).oIndicatorThreshold.HasMeasure = true;
				}
				else
				{
					MeasureFormulaTextboxText.Text = DROP_MEASURE;
					(this.Parent.Parent.Parent as IndicatorMainControl).oIndicatorThreshold.HasMeasure = false;
				}

				MeasureScope ms;
				ms = new MeasureScope();
				ms.Scopes = new Hashtable();
				ms.Measure = measure;

				// Each parameter-1 wrapper is cast to Set and becomes a node keyed by its
				// dimensionality's UniqueID; the node is both key and value in ms.Scopes.
				AssignableWrapperCollection wrappers = dtDoc.MeasuredValue.Parameters[1].Value.Wrappers;

				for (int c = 0; c < wrappers.Count; c++)
				{
					Set	dimensionality = wrappers[c] as Set;
					CustomTreeNode node = new CustomTreeNode(dimensionality.Dimensionality.Caption, dimensionality.Dimensionality.UniqueID);
					node.Tag = dimensionality;					

					EditorViewCustomTreeNodeImplementation implementation = new EditorViewCustomTreeNodeImplementation(new EventHandler(this.NodeClicked));
					node.Implementation = implementation;
					ms.Scopes.Add(node, node);
				}

				oValueScopes.Add("MeasureScope", ms);
				
			}			
			else
			{
				MeasureScope ms;
				ms = new MeasureScope();
				ms.Scopes = new Hashtable();

				oValueScopes.Add("MeasureScope", ms);			
			}
			

			// FillScopeTree then rebuilds the tree from ms.Scopes and makes those nodes the
			// baseline in oOriginalScopes.
			if(dtDoc.MeasuredValue != null)
			{
				this.EnableControls(true);
				
				this.FillScopeTree();
			}

			// Filter inputs are appended after the measure's scopes and also recorded as original
			// keys, so CompareAndSynqScopes does not report them as added; they are not put into
			// ms.Scopes.
			if (dtDoc.Inputs[PanelType.Filter].DynamicInput.HasData)
			{			
				for (int c = 0; c < dtDoc.Inputs[PanelType.Filter].DynamicInput.Data.Count; c++)
				{
					Set slicerItems;
									
					slicerItems = dtDoc.Inputs[PanelType.Filter].DynamicInput.Data[c];

					string	itemName;
					
					itemName = slicerItems.Slicer.Dimensionality.Caption;
					
					
					CustomTreeNode inode;
	
					inode = new CustomTreeNode(itemName, slicerItems.Slicer.Dimensionality.UniqueID);
					inode.Tag = slicerItems;

					DataEditorTreeItem m_Item = new DataEditorTreeItem();

					m_Item.IsWidget = false;

					EditorViewCustomTreeNodeImplementation impTreeNode = new EditorViewCustomTreeNodeImplementation(new EventHandler(this.NodeClicked));
					inode.Implementation = impTreeNode;

					this.oScopeTree.Nodes.Add(inode);
					oOriginalScopes.Add(inode.Key.ToString());

					this.oScopeTree.Enabled = true;

				}

			}

			this.DropScopeHereLabel.Visible = (this.oScopeTree.Nodes.Count == 0);

			// The method always ends with manual boundaries selected, whatever
			// ThresholdAutoRangeValues chose above, which enables the start, end and multiplier
			// rows through ManualBoundariesRadioButton_CheckedChanged.
			this.ManualBoundariesRadioButton.Checked = true;
		}

		/// <summary>
		/// Fills the control from a plain IndicatorDocument whose ValueScopes entries are
		/// MeasuredValue objects; parameter 0 of each gives the measure and parameter 1 the scope
		/// sets.
		/// </summary>
		private void LoadDataFromDocument()
		{
			IIndicator ind = oIdoc.IndicatorElement;
			IDictionaryEnumerator vsEnum = oIdoc.ValueScopes.GetEnumerator();

			if (oIdoc.ThresholdAutoRangeValues)
			{
				AutoBoundariesRadioButton.Checked = true;
			}
			else
			{
				ManualBoundariesRadioButton.Checked = true;
			}

			StartNumericUpDown.SelectedIndex = -1;
			StartNumericUpDown.Text = oIdoc.IndicatorElement.MinScale.ToString();
			MinValue = oIdoc.IndicatorElement.MinScale;
			EndNumericUpDown.SelectedIndex = -1;
			EndNumericUpDown.Text = oIdoc.IndicatorElement.MaxScale.ToString();
			MaxValue = oIdoc.IndicatorElement.MaxScale;

			// A 0 to 0 range is widened to 0 to 100; setting Text raises TextChanged, so
			// EndNumericUpDown_ValueChanged parses it into MaxValue and notifies the threshold
			// control.
			if (EndNumericUpDown.Text == "0" && StartNumericUpDown.Text == "0")
			{
				EndNumericUpDown.Text = "100";
			}

			// Only gauges carry a multiplier, so the multiplier row is hidden for other
			// indicators.
			if (oIdoc.IndicatorElement is IGauge)
			{
				IGauge ig = oIdoc.IndicatorElement as IGauge;
				ValueMultipierComboBox.Text = Common.GetMultiplierReperesentation(ig.Multiplier);
				ValueMultipierComboBox.Visible = true;
				ValueMultipierLabel.Visible = true;
			}
			else
			{
				ValueMultipierLabel.Visible = false;
				ValueMultipierComboBox.Visible = false;
			}

			oValueScopes.Clear();

			// i counts the remaining entries and is decremented before the node loop, so inside
			// that loop i == 1 holds for the second-to-last entry. With a single entry, i goes
			// from 1 to 0 and no nodes are added there; the tree is filled afterwards by
			// FillScopeTree from the stored MeasureScope.
			int i = oIdoc.ValueScopes.Count;

			while (vsEnum.MoveNext())
			{
				if (i == 1)
				{
					this.oScopeTree.Nodes.Clear();
					this.oOriginalWidgetRelations.Clear();
					oOriginalScopes.Clear();
					oOriginalMeasure = string.Empty;
				}

				i--;

				MeasuredValue measures = (MeasuredValue)vsEnum.Value;

				string measureName;
				object valueIdKey;
				ISet measure;

				if (measures.Parameters[0].Value.AsIAssignable is CalculatedMember)
				{
					CalculatedMember c_Calculation = (measures.Parameters[0].Value.AsIAssignable as CalculatedMember);
					measureName = c_Calculation.Caption;
					valueIdKey = c_Calculation.Key;

					MemberSlicer measureSlicer = new MemberSlicer();	
					measureSlicer.Parameters[0].Assign(c_Calculation);

					measure = new Set(measureSlicer);
				}
				else
				{
					IMeasure c_Measure = (measures.Parameters[0].Value.AsIAssignable as IMeasure);
					MemberSlicer measureSlicer = new MemberSlicer();	
					measureSlicer.Parameters[0].Assign(c_Measure);

					measure = new Set(measureSlicer);
					measureName = ((((IParameterized)measure.Slicer).Parameters[0].Value.AsIAssignableArray[0]) as Member).Caption;
					valueIdKey = ((IParameterized)measure.Slicer).Parameters[0].Value[0].Key;
				}

				// Clearing on every entry drops what earlier entries added, and the measure
				// baseline becomes this entry's key, so after the loop both match the last entry.
				this.oScopeTree.Nodes.Clear();
				this.oOriginalWidgetRelations.Clear();
				this.oOriginalScopes.Clear();
				oOriginalMeasure = valueIdKey.ToString();

				MeasureFormulaTextboxText.Text = measureName;
				(this.Parent.Parent.Parent as IndicatorMainControl).oIndicatorThreshold.HasMeasure = true;

				MeasureScope ms;
				ms = new MeasureScope();
				ms.Scopes = new Hashtable();
				ms.Measure = measure;

				IAssignable[] wrappers = measures.Parameters[1].Value.AsIAssignableArray;

				for (int c = 0; c < wrappers.Length; c++)
				{
					ISet dimensionality;

					// A scope parameter may hold a Set or a bare slicer; a slicer is wrapped in a
					// new Set so every node Tag is a Set, which ContainsDimensionality and
					// ScopeFromSameDataSource cast to.
					if (wrappers[c] is ISet)
					{
						dimensionality = (wrappers[c] as ISet);
					}
					else
					{
						dimensionality = new Set(wrappers[c] as ISlicer);
					}
					
					CustomTreeNode node = new CustomTreeNode(dimensionality.Dimensionality.Caption, dimensionality.Dimensionality.UniqueID);
					node.Tag = dimensionality;					

					EditorViewCustomTreeNodeImplementation implementation = new EditorViewCustomTreeNodeImplementation(new EventHandler(this.NodeClicked));
					node.Implementation = implementation;
					ms.Scopes.Add(node, node);

					if (i == 1)
					{
						this.oScopeTree.Nodes.Add(node);
						oOriginalScopes.Add(node.Key.ToString());
					}
				}

				// This stores under a fixed key, so with more than one value scope the last
				// entry is kept.
				oValueScopes["MeasureScope"] = ms;
			}
			

			// With no value scopes the controls stay disabled and FillScopeTree is skipped, so it
			// never reads a missing "MeasureScope" key.
			if (oValueScopes.Count > 0)
			{
				this.EnableControls(true);
				
				this.FillScopeTree();
			}
		}

		/// <summary>
		/// The only action is removing oSelectedNode, which oScopeTree_MouseUpOnNode or NodeClicked
		/// set just before the menu opened.
		/// </summary>
		private void MenuItemClicked(object sender, EventArgs e)
		{
			PrismContextMenuItem oItem = sender as PrismContextMenuItem;

			if (oItem == null)
			{
				return;
			}

			if (oItem.Key.Equals(false))
			{
				return;
			}

			if (oItem.Key.Equals(REMOVE_SET_MENU_ITEM))
			{
				// Nodes held in ms.Scopes are removed from it and from the tree by their
				// dimensionality caption; other nodes, such as the filter inputs of a
				// DateTimeDocument, are removed from the tree only, by FullPath.
				if (((MeasureScope)oValueScopes["MeasureScope"]).Scopes.ContainsKey(this.oSelectedNode))
				{
					((MeasureScope)oValueScopes["MeasureScope"]).Scopes.Remove(this.oSelectedNode);
					
					this.oScopeTree.Nodes.RemoveByCaption((this.oSelectedNode.Tag as Set).Slicer.Dimensionality.Caption);
				}
				else
				{
					this.oScopeTree.Nodes.RemoveByCaption(this.oSelectedNode.FullPath);	
				}

				this.oIsDataChanged = true;
				this.DropScopeHereLabel.Visible = (this.oScopeTree.Nodes.Count == 0);

				(this.Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
			}
		}

		/// <summary>
		/// The time box follows the flag only for date/time documents; the measure box is never
		/// disabled here.
		/// </summary>
		private void EnableControls(bool check)
		{
			this.oScopeTree.Enabled = check;
			if (this.oIdoc is DateTimeDocument)
			{
				this.TimeDataTextBox.Enabled = check;
				this.TimeDataTextBoxLabel.Enabled = check;
			}
		}

		/// <summary>
		/// Draws the hint label's text in light gray at its centred position while the hint is
		/// marked visible.
		/// </summary>
		private void oScopeTree_Paint(object sender, PaintEventArgs e)
		{
			if (DropScopeHereLabel.Visible)
			{
				e.Graphics.DrawString(DropScopeHereLabel.Text, DropScopeHereLabel.Font, Brushes.LightGray, new RectangleF(DropScopeHereLabel.Location, DropScopeHereLabel.Size));
			}
		}

		private void IndicatorData_Load(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Also wired to the control's own DragOver. Only the first data format is read. A single
		/// Set must be a time dimension with date/time members, share the measure box's data
		/// source, have exactly one level that is not the day level, and not be in
		/// oWidgetEditorDataItems; arrays and bare slicers pass on looser tests.
		/// </summary>
		private void TimeDataTextBox_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			object data;

			data = e.Data.GetData(e.Data.GetFormats()[0]);

			if (data is DragData)
			{
				if ((data as DragData).Data is Set)
				{
					ISet set = (data as DragData).Data as ISet;



					if (!(set.Slicer.Dimensionality is ITimeDimension) || !((ITimeDimension)(set.Slicer.Dimensionality)).HasDateTimeMembers)
					{
						e.Effect = DragDropEffects.None;
						return;
					}

					if (MeasureFormulaTextbox.Tag != null && (MeasureFormulaTextbox.Tag as Set).Slicer.DataSource != set.Slicer.DataSource)
					{
						e.Effect = DragDropEffects.None;
						return;
					}

					ITimeDimension tmp = set.Slicer.Dimensionality as ITimeDimension;
					
					// An ITimeDimension whose DimensionType is not Time falls through to the None
					// at the end.
					if (set.Slicer.Dimensionality.DimensionType == DimensionTypes.Time)
					{
						Prism.Libraries.QuestionComposition.Data.LevelReadOnlyCollection levels = set.Slicer.GetLevels();
						
						// Example: a set on a single month level passes, while one on the day
						// level or one spanning two levels is refused.
						if (levels.Count == 1 && !levels.Contains(DSUtils.GetDayLevel(tmp)) 
							&& !this.oWidgetEditorDataItems.ContainsDimensionality(set.Dimensionality))
						{
							e.Effect = DragDropEffects.All;
							return;
						}
						else
						{
							e.Effect = DragDropEffects.None;
							return;
						}
					}
				}
				else if ((data as DragData).Data is Array)
				{
					object[] objArray; 
					objArray = (data as DragData).Data as Object[];

					// The first qualifying element accepts the whole drop: a set holding exactly
					// one calculated member, matched by type name, or a time set not already in
					// oWidgetEditorDataItems.
					for (int i = 0; i < objArray.Length; i++)
					{
						if (objArray[i] is Set)
						{
							Set set2 = objArray[i] as Set;

							if (set2.Slicer is MemberSlicer)
							{
								MemberReadOnlyCollection ICollection2 = (set2.Slicer as MemberSlicer).GetMemberCollection();

								if (ICollection2.Count == 1 && (ICollection2[0]).GetType().Name == "CalculatedMember")
								{
									e.Effect = DragDropEffects.All;
									return;
								}

							}

							if (!this.oWidgetEditorDataItems.ContainsDimensionality(set2.Dimensionality) && set2.Dimensionality.DimensionType == DimensionTypes.Time)
							{
								e.Effect = DragDropEffects.All;
								return;
							}
						}				 		
					}
				}
				else if ((data as DragData).Data is ISlicer)
				{
					if (!this.oWidgetEditorDataItems.ContainsDimensionality(((data as DragData).Data as ISlicer).Dimensionality)
						&& ((data as DragData).Data as ISlicer).Dimensionality.DimensionType == DimensionTypes.Time)
					{
						e.Effect = DragDropEffects.All;
						return;
					}
				}

			}

			e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Applies a time drop, also wired to drops on the control itself. The dropped Set, or a
		/// bare slicer wrapped in a new Set, becomes the time box Tag and its caption the box text.
		/// The MeasureScope entry is created or replaced with the new Time while Measure and Scopes
		/// are kept. The wait cursor is restored in the finally.
		/// </summary>
		private void TimeDataTextBox_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				object data;

				data = e.Data.GetData(e.Data.GetFormats()[0]);

				if (data is DragData)
				{
					if ((data as DragData).Data is Set)
					{
						Set set2 = (data as DragData).Data as Set;

						string currentTime = set2.Slicer.Dimensionality.Caption;

						string tagValue = set2.Slicer.Dimensionality.Caption;

						this.TimeDataTextBoxLabel.Text = currentTime;
						TimeDataTextBox.Tag = set2;

						// The first drop creates the entry; later drops build a new MeasureScope
						// that shares the old Scopes Hashtable and Measure.
						if (oValueScopes.Count == 0)
						{
							this.TimeDataTextBoxLabel.Text = currentTime;
														
							MeasureScope ms;
							ms = new MeasureScope();
							ms.Scopes = new Hashtable();
							ms.Time = set2;
							oValueScopes.Add("MeasureScope", ms);
						}
						else
						{						

							MeasureScope ms = (MeasureScope)oValueScopes["MeasureScope"];
							
							MeasureScope newMs;
							newMs = new MeasureScope();
							newMs.Scopes = ms.Scopes;
							newMs.Time = set2;
							newMs.Measure = ms.Measure;
							oValueScopes["MeasureScope"] = newMs;

							this.TimeDataTextBoxLabel.Text = currentTime;
							TimeDataTextBox.Tag = set2;
						}

						this.oScopeTree.Enabled = true;
						TimeDataTextBox.Enabled = true;

						this.UpdateAutomaticValues();

					}
					else if ((data as DragData).Data is Array)
					{
						object[] objArray; 
						objArray = (data as DragData).Data as Object[];

						// Each accepted element replaces the time in turn, so the last Set not
						// already in oWidgetEditorDataItems is the one kept.
						for (int i = 0; i < objArray.Length; i++)
						{
							if (objArray[i] is Set)
							{
								if (this.oWidgetEditorDataItems.ContainsDimensionality((objArray[i] as Set).Slicer.Dimensionality))
								{
									continue;
								}
									
									
								Set set2 = objArray[i] as Set;

								string hierarchyName;
								string memberName;

								if (set2.Slicer is MemberSlicer)
								{
									MemberReadOnlyCollection members = (set2.Slicer as MemberSlicer).GetMemberCollection();
									IAssignable[] meas = ((IParameterized)set2.Slicer).Parameters[0].Value.AsIAssignableArray;
									// With several members the caption joins them with " , ", so
									// members captioned Q1 and Q2 give "Q1 , Q2".
									if (meas.Length == 1)
									{
										hierarchyName = (meas[0] as Member).Caption;
									}
									else
									{
										string titles = "";

										for (int k=0; k<meas.Length;k++)
										{
											if (k == meas.Length - 1)
											{
												titles += (meas[k] as Member).Caption;
											}
											else
											{
												titles += (meas[k] as Member).Caption + " , ";
											}
										}

										hierarchyName = titles;
									}

									memberName = members[0].Key.ToString();
								}
								else
								{
									// For other slicers the first assigned member supplies both
									// the caption and the key, and the tree and time box are
									// enabled at once.
									hierarchyName = ((((IParameterized)set2.Slicer).Parameters[0].Value.AsIAssignableArray[0])  as Member).Caption;
									memberName = (((IParameterized)set2.Slicer).Parameters[0].Value.AsIAssignableArray[0] as IMember).Key.ToString();
									this.oScopeTree.Enabled = true;
									this.TimeDataTextBox.Enabled = true;
								}

								// On this branch the new MeasureScope is built and stored in
								// oValueScopes.
								if (oValueScopes.Count == 0)
								{
									this.oScopeTree.Nodes.Clear();
									this.oOriginalWidgetRelations.Clear();
									this.oOriginalScopes.Clear();
									this.TimeDataTextBoxLabel.Text = hierarchyName;
									TimeDataTextBox.Tag = set2;


									MeasureScope ms;
									ms = new MeasureScope();
									ms.Scopes = new Hashtable();
									ms.Time = set2;
									oValueScopes.Add("MeasureScope", ms);
								}
								else
								{

									MeasureScope ms = (MeasureScope)oValueScopes["MeasureScope"];
							
									MeasureScope newMs;
									newMs = new MeasureScope();
									newMs.Scopes = ms.Scopes;
									newMs.Time = set2;
									newMs.Measure = ms.Measure;
									oValueScopes["MeasureScope"] = newMs;

									this.TimeDataTextBoxLabel.Text = hierarchyName;
									TimeDataTextBox.Tag = set2;

								}

								this.UpdateAutomaticValues();

							}
						}

					}
					else if ((data as DragData).Data is ISlicer)
					{
						// The bare slicer is wrapped in a new Set below, so the time box Tag is a
						// Set on every path.
						string hierarchyName = ((((IParameterized)((data as DragData).Data as ISlicer)).Parameters[0].Value.AsIAssignableArray[0]) as Member).Caption;

						string memberName = (((IParameterized)((data as DragData).Data as ISlicer)).Parameters[0].Value[0]).Key.ToString();
								
						this.TimeDataTextBoxLabel.Text = hierarchyName;

						Set set2 = new Set((data as DragData).Data as ISlicer);

						TimeDataTextBox.Tag = set2;

						if (oValueScopes.Count == 0)
						{
							this.oScopeTree.Nodes.Clear();
							this.oOriginalWidgetRelations.Clear();
							this.oOriginalScopes.Clear();
							this.TimeDataTextBoxLabel.Text = hierarchyName;

							MeasureScope ms;
							ms = new MeasureScope();
							ms.Scopes = new Hashtable();
							ms.Time = set2;
							oValueScopes.Add("MeasureScope", ms);

						}
						else
						{

							MeasureScope ms = (MeasureScope)oValueScopes["MeasureScope"];
							
							MeasureScope newMs;
							newMs = new MeasureScope();
							newMs.Scopes = ms.Scopes;
							newMs.Time = set2;
							newMs.Measure = ms.Measure;
							oValueScopes["MeasureScope"] = newMs;

							this.TimeDataTextBoxLabel.Text = hierarchyName;
							TimeDataTextBox.Tag = set2;

						}

						this.oScopeTree.Enabled = true;
						this.TimeDataTextBox.Enabled = true;

						this.UpdateAutomaticValues();
					}
					// Only a DragData payload marks the data as changed; the Apply button,
					// UpdateAutomaticValues and DateTimeChanged below run for any payload.
					this.oIsDataChanged = true;
				}

				(this.Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
				this.UpdateAutomaticValues();

				DateTimeChanged = true;

			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void TimeDataTextBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			e.Graphics.DrawRectangle(CPens.XPPanelBorder,new Rectangle(Point.Empty, new Size(TimeDataTextBox.Size.Width - 1, TimeDataTextBox.Size.Height - 1)));
		}

		
		private void MeasureFormulaTextbox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			e.Graphics.DrawRectangle(CPens.XPPanelBorder,new Rectangle(Point.Empty, new Size(MeasureFormulaTextbox.Size.Width - 1, MeasureFormulaTextbox.Size.Height - 1)));
		}

		/// <summary>
		/// Compares the current measure, time and scope tree with the baseline recorded at load and
		/// returns true when nothing differs. Keys of new tree nodes go into addedKeys and keys
		/// missing from the tree into deletedKeys; both lists are appended to, not cleared. Each
		/// out pair is the new Set with true, or null with false when unchanged.
		/// </summary>
		internal bool CompareAndSynqScopes(List<string> deletedKeys, List<string> addedKeys, out bool isNewMeasure,
			out Prism.Libraries.QuestionComposition.Data.Sets.Set theMeasure, out bool isNewTime, out Prism.Libraries.QuestionComposition.Data.Sets.Set theTime)
		{
			bool notChanged = true;

			// Check if the measure is changed
			theMeasure = null;
			isNewMeasure = false;
			if (MeasureFormulaTextbox.Tag is Set)
			{
				// The measure's identity is the key of the first value of its slicer's first
				// parameter, the same kind of key the load methods store in oOriginalMeasure.
				if (oOriginalMeasure == null || !oOriginalMeasure.Equals((((IParameterized)(MeasureFormulaTextbox.Tag as Set).Slicer).Parameters[0].Value[0]).Key.ToString()))
				{
					isNewMeasure = true;
					theMeasure = MeasureFormulaTextbox.Tag as Set;
					notChanged = false;
				}
			}

			// Check if the Time is changed		
			theTime = null;
			isNewTime = false;
			// Only a Set tag counts.
			if (TimeDataTextBox.Tag is Set)
			{
				if (!oOriginalTime.Equals((TimeDataTextBox.Tag as Set).Key.ToString()))
				{
					isNewTime = true;
					theTime = TimeDataTextBox.Tag as Set;
					notChanged = false;
				}
			}

			// Check if there are new scopes.
			foreach (CustomTreeNode node in oScopeTree.Nodes)
			{
				// A node counts as added only when its key is in neither baseline; for example,
				// baseline scopes A and B with a tree holding B and C gives added C, deleted A and
				// a false result.
				bool value1 = this.oOriginalScopes.Contains(node.Key.ToString());
				bool value2 = this.oOriginalWidgetRelations.ContainsKey(node.Key.ToString());
				if(!value1 && !value2)
				{
					addedKeys.Add(node.Key.ToString());
					notChanged = false;
				}
			}

			// Check if there are deleted scopes.
			for(int i=0; i < oOriginalScopes.Count; i++)
			{
				// Deletions cover baseline scopes, and below baseline widget relations, whose keys
				// are no longer in the tree.
				if (!oScopeTree.Nodes.ContainsKey(oOriginalScopes[i]))
				{
					deletedKeys.Add(oOriginalScopes[i]);
					notChanged = false;
				}
			}

			// Check if there are deleted relations.
			foreach (KeyValuePair<string, ISelectionWidget> entry in this.oOriginalWidgetRelations)
			{
				if (!oScopeTree.Nodes.ContainsKey(entry.Key.ToString()))
				{
					deletedKeys.Add(entry.Key.ToString());
					notChanged = false;
				}
			}


			return notChanged;
		}

		/// <summary>
		/// Rebuilds the tree from the stored MeasureScope's nodes, makes them the new baseline and
		/// shows the measure caption. It needs a "MeasureScope" entry in oValueScopes, since with
		/// none ms is null and the Scopes access throws.
		/// </summary>
		private void FillScopeTree()
		{
			oScopeTree.Nodes.Clear();
			oOriginalWidgetRelations.Clear();
			oOriginalScopes.Clear();

			MeasureScope ms = (MeasureScope)oValueScopes["MeasureScope"];

			// Hashtable enumeration does not follow insertion order, so the tree may list the
			// scopes in a different order than the document holds them.
			if (ms.Scopes != null)
			{
				IDictionaryEnumerator msEnum = ms.Scopes.GetEnumerator();

				while (msEnum.MoveNext())
				{
					CustomTreeNode scopesNode = msEnum.Value as CustomTreeNode;
				
					oScopeTree.Nodes.Add(scopesNode);
					oOriginalScopes.Add(scopesNode.Key.ToString());
				}
			}

			if (ms.Measure != null)
			{
				// Reads the caption through the Set's first slicer parameter, so Measure must be a
				// Set whose slicer is IParameterized and whose first value is an IMember.
				MeasureFormulaTextboxText.Text = ((((IParameterized)(ms.Measure as Set).Slicer).Parameters[0].Value.AsIAssignableArray[0]) as IMember).Caption;
			}
			else
			{
				MeasureFormulaTextboxText.Text = DROP_MEASURE;
			}
		}

		private void oMainPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Color darkBlue = Color.FromArgb(183, 183, 183);
			Color lightBlue = Color.FromArgb(217, 217, 217);
				
			if (this.oScopeTree.Visible)
			{
				Rectangle rect = new Rectangle(new Point(this.oScopeTree.Location.X, this.ScopeLabel.Top - 3), new Size(this.oScopeTree.Width - 1, 20));
				LinearGradientBrush bkBrush = new LinearGradientBrush(rect, lightBlue, darkBlue, 0f);
				e.Graphics.FillRectangle(bkBrush, rect);
				e.Graphics.DrawRectangle(Pens.Gray, rect);
			}
		}
		
		/// <summary>
		/// A Set must share the time box's data source and be a measure not in
		/// oWidgetEditorDataItems. An array passes on its first qualifying element, including a set
		/// of a single calculated member. A bare slicer must be a measure not already present.
		/// </summary>
		private void MeasureFormulaTextbox_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			object data;

			data = e.Data.GetData(e.Data.GetFormats()[0]);

			if (data is DragData)
			{
				if ((data as DragData).Data is Set)
				{
					Set set = (data as DragData).Data as Set;

					if (TimeDataTextBox.Tag != null && (TimeDataTextBox.Tag as Set).Slicer.DataSource != set.Slicer.DataSource)
					{
						e.Effect = DragDropEffects.None;
						return;
					}

					if (!this.oWidgetEditorDataItems.ContainsDimensionality(set.Dimensionality)&& set.Dimensionality.DimensionType == DimensionTypes.Measure)
					{
						e.Effect = DragDropEffects.All;
						return;
					}
				}
				else if ((data as DragData).Data is Array)
				{
					object[] objArray; 
					objArray = (data as DragData).Data as Object[];

					for (int i = 0; i < objArray.Length; i++)
					{
						if (objArray[i] is Set)
						{
							Set set2 = objArray[i] as Set;

							if (set2.Slicer is MemberSlicer)
							{
								MemberReadOnlyCollection ICollection2 = (set2.Slicer as MemberSlicer).GetMemberCollection();

								if (ICollection2.Count == 1 && (ICollection2[0]).GetType().Name == "CalculatedMember")
								{
									e.Effect = DragDropEffects.All;
									return;
								}

							}
							
							if (!this.oWidgetEditorDataItems.ContainsDimensionality(set2.Dimensionality) && set2.Dimensionality.DimensionType == DimensionTypes.Measure)
							{
								e.Effect = DragDropEffects.All;
								return;
							}
						} 
					}
				}
				else if ((data as DragData).Data is ISlicer)
				{
					if (!this.oWidgetEditorDataItems.ContainsDimensionality(((data as DragData).Data as ISlicer).Dimensionality) && ((data as DragData).Data as ISlicer).Dimensionality.DimensionType == DimensionTypes.Measure)
					{
						e.Effect = DragDropEffects.All;
						return;
					}
				}

			}

			e.Effect = DragDropEffects.None;
		}


		/// <summary>
		/// Applies a measure drop. The dropped Set, or a bare slicer wrapped in a new Set, becomes
		/// MeasureFormulaTextbox.Tag and its caption the box text. The MeasureScope entry is
		/// created or replaced with the new Measure while Time and Scopes are kept. The threshold
		/// control is told that a measure now exists.
		/// </summary>
		private void MeasureFormulaTextbox_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;

			object data;

			data = e.Data.GetData(e.Data.GetFormats()[0]);

			if (data is DragData)
			{
				if ((data as DragData).Data is Set)
				{
					Set set2 = (data as DragData).Data as Set;

					// The caption comes from the first member assigned to the slicer's first
					// parameter.
					string hierarchyName = (((IParameterized)set2.Slicer).Parameters[0].Value.AsIAssignableArray[0] as IMember).Caption;

					string memberName = ((((IParameterized)set2.Slicer).Parameters[0].Value[0]).Key.ToString());
								

					MeasureFormulaTextboxText.Text = hierarchyName;

					MeasureFormulaTextbox.Tag = set2;

					if (oValueScopes.Count == 0)
					{
						MeasureFormulaTextboxText.Text = hierarchyName;
						(this.Parent.Parent.Parent as IndicatorMainControl).oIndicatorThreshold.HasMeasure = true;
						MeasureScope ms;
						ms = new MeasureScope();
						ms.Scopes = new Hashtable();
						ms.Measure = set2;
						oValueScopes.Add("MeasureScope", ms);
					}
					else
					{
						MeasureScope ms = (MeasureScope)oValueScopes["MeasureScope"];
							
						MeasureScope newMs;
						newMs = new MeasureScope();
						newMs.Scopes = ms.Scopes;
						newMs.Measure = set2;
						newMs.Time = ms.Time;
						oValueScopes["MeasureScope"] = newMs;

						MeasureFormulaTextboxText.Text = hierarchyName;
						MeasureFormulaTextbox.Tag = set2;
						(this.Parent.Parent.Parent as IndicatorMainControl).oIndicatorThreshold.HasMeasure = true;
					}

					this.oScopeTree.Enabled = true;
					(this.Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
					TimeDataTextBox.Enabled = true;

					this.UpdateAutomaticValues();

				}
				else if ((data as DragData).Data is Array)
				{
					object[] objArray; 
					objArray = (data as DragData).Data as Object[];

					for (int i = 0; i < objArray.Length; i++)
					{
						if (objArray[i] is Set)
						{
							if (this.oWidgetEditorDataItems.ContainsDimensionality((objArray[i] as Set).Slicer.Dimensionality))
							{
								continue;
							}

							Set set2 = objArray[i] as Set;

							string hierarchyName;
							string memberName;

							// For a member slicer the first member gives caption and key, and the
							// tree and time box are enabled only when that member is a Measure, so
							// a calculated member leaves them disabled.
							if (set2.Slicer is MemberSlicer)
							{
								MemberReadOnlyCollection members = (set2.Slicer as MemberSlicer).GetMemberCollection();
								hierarchyName = members[0].Caption;
								memberName = members[0].Key.ToString();

								//Scope tree enabled.
								this.oScopeTree.Enabled = members[0] is Measure;
								this.TimeDataTextBox.Enabled = members[0] is Measure;
							}
							else
							{
								hierarchyName = (((IParameterized)set2.Slicer).Parameters[0].Value.AsIAssignableArray[0] as IMember).Caption;
								memberName = ((((IParameterized)set2.Slicer).Parameters[0].Value.AsIAssignableArray[0]) as IMember).Key.ToString();

								//Scope tree enabled.
								this.oScopeTree.Enabled = true;
								this.TimeDataTextBox.Enabled = true;
							}

							// An empty oValueScopes also resets the tree and both baselines before
							// the new entry is added.
							if (oValueScopes.Count == 0)
							{
								this.oScopeTree.Nodes.Clear();
								this.oOriginalWidgetRelations.Clear();
								this.oOriginalScopes.Clear();
								MeasureFormulaTextboxText.Text = hierarchyName;
								MeasureFormulaTextbox.Tag = set2;
								(this.Parent.Parent.Parent as IndicatorMainControl).oIndicatorThreshold.HasMeasure = true;

								MeasureScope ms;
								ms = new MeasureScope();
								ms.Scopes = new Hashtable();
								ms.Measure = set2;
								oValueScopes.Add("MeasureScope", ms);
							}
							else
							{
								MeasureScope ms = (MeasureScope)oValueScopes["MeasureScope"];
							
								MeasureScope newMs;
								newMs = new MeasureScope();
								newMs.Scopes = ms.Scopes;
								newMs.Measure = set2;
								newMs.Time = ms.Time;
								oValueScopes["MeasureScope"] = newMs;

								MeasureFormulaTextboxText.Text = hierarchyName;
								// Here the tag becomes the dropped Set, so later "as Set" reads
								// of MeasureFormulaTextbox.Tag see it.
								MeasureFormulaTextbox.Tag = set2;								
								(this.Parent.Parent.Parent as IndicatorMainControl).oIndicatorThreshold.HasMeasure = true;
							}

							this.UpdateAutomaticValues();
						}
					}
					

				}
				else if ((data as DragData).Data is ISlicer)
				{
					string hierarchyName = (((IParameterized)((data as DragData).Data as ISlicer)).Parameters[0].Value.AsIAssignableArray[0] as IMember).Caption;

					string memberName = ((((IParameterized)((data as DragData).Data as ISlicer)).Parameters[0].Value[0]).Key.ToString());

					MeasureFormulaTextboxText.Text = hierarchyName;

					Set set2 = new Set((data as DragData).Data as ISlicer);
					
					MeasureFormulaTextbox.Tag = set2;
					(this.Parent.Parent.Parent as IndicatorMainControl).oIndicatorThreshold.HasMeasure = true;

					if (oValueScopes.Count == 0)
					{
						this.oScopeTree.Nodes.Clear();
						this.oOriginalWidgetRelations.Clear();
						this.oOriginalScopes.Clear();
						MeasureFormulaTextboxText.Text = hierarchyName;
						MeasureScope ms;
						ms = new MeasureScope();
						ms.Scopes = new Hashtable();
						ms.Measure = set2;
						oValueScopes.Add("MeasureScope", ms);
					}
					else
					{
						MeasureScope ms = (MeasureScope)oValueScopes["MeasureScope"];
							
						MeasureScope newMs;
						newMs = new MeasureScope();
						newMs.Scopes = ms.Scopes;
						newMs.Measure = set2;
						newMs.Time = ms.Time;
						oValueScopes["MeasureScope"] = newMs;

						MeasureFormulaTextboxText.Text = hierarchyName;
						MeasureFormulaTextbox.Tag = set2;
					}

					this.oScopeTree.Enabled = true;

					TimeDataTextBox.Enabled = true;
					this.UpdateAutomaticValues();
				}

				// Only a DragData payload marks the data as changed.
				this.oIsDataChanged = true;

			}

			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Its only effect is to set Cursor.Current back to the default cursor; the drop handlers
		/// and the automatic radio button call it after changing data.
		/// </summary>
		private void UpdateAutomaticValues()
		{
			try
			{
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}


		
		/// <summary>
		/// Lays the scope label out 16 px below the measure row and stretches the tree from there
		/// to 16 px above the boundaries group. Example at the designer size without a time row:
		/// label Y = 16 + 20 + 16 = 52 and tree height = 192 - 52 - 16 = 124.
		/// </summary>
		private void IndicatorData_SizeChanged(object sender, EventArgs e)
		{
			ScopeLabel.Location = new System.Drawing.Point(MeasureFormulaLabel.Location.X, MeasureFormulaLabel.Location.Y + MeasureFormulaTextbox.Height + 16);
			this.oScopeTree.Location = new System.Drawing.Point(MeasureFormulaTextbox.Location.X, ScopeLabel.Location.Y);
			this.oScopeTree.Size = new System.Drawing.Size(MeasureFormulaTextbox.Width, IndicatorValueGroupBox.Top - ScopeLabel.Location.Y - 16);

			DropScopeHereLabel.Location = new Point((this.oScopeTree.Width / 2) - (DropScopeHereLabel.Width / 2),
				(this.oScopeTree.Height / 2) - (DropScopeHereLabel.Height / 2));
		}

		/// <summary>
		/// Clears and repaints the previously selected node, selects the node under the mouse, and
		/// opens the Remove Set menu on a left or right button release; oEnvironment must be set by
		/// then.
		/// </summary>
		private void oScopeTree_MouseUpOnNode(object sender, CustomTreeNodeMouseArgs e)
		{
            if (this.oSelectedNode != null)
		    {
                this.oSelectedNode.Selected = false;
                if (this.oSelectedNode.TreeView != null)
                {
                    this.oSelectedNode.TreeView.Refresh();
                }
		    }

            this.oSelectedNode = e.TreeNode;


			if (e.Button == MouseButtons.Right || e.Button == MouseButtons.Left)
			{
                this.oSelectedNode.Selected = true;
				object dd = this.oSelectedNode.Tag;

				this.oEnvironment.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(this.oScopeItemContextMenu, (sender as CustomTree));
			}
		}

		/// <summary>
		/// Setting e.Cancel to false accepts the drag. A set must come from the same data source as
		/// the current data, not be a measure, and not already be in the tree. An array passes on
		/// its first such set. A bare slicer is checked against oWidgetEditorDataItems and the
		/// tree, but not against the data source.
		/// </summary>
		private void oScopeTree_DragOverNode(object sender, CustomTreeNodeDragArgs e)
		{
			CustomTreeNode node = e.TreeNode;

			object data;

			data = e.Data.GetData(e.Data.GetFormats()[0]);

			if (data is DragData)
			{
				if ((data as DragData).Data is Set) 
				{
					Set set2 = (data as DragData).Data as Set;

					if (this.ScopeFromSameDataSource(set2.Slicer)
						&& set2.Dimensionality.DimensionType != DimensionTypes.Measure
						&& (!this.ContainsDimensionality(this.oScopeTree, set2.Dimensionality)))
					{
						e.Cancel = false;
						return;
					}
				}
				else if ((data as DragData).Data is Array)
				{
					object[] objArray; 
					objArray = (data as DragData).Data as Object[];

					for (int i = 0; i < objArray.Length; i++)
					{
						if (objArray[i] is Set && this.ScopeFromSameDataSource(((objArray[i]) as Set).Slicer))
						{
							Set set2 = objArray[i] as Set;

							//Check if the dimensionality already exists on the tree.
							if (set2.Dimensionality.DimensionType != DimensionTypes.Measure && 
								(!this.ContainsDimensionality(this.oScopeTree, set2.Dimensionality)))
							{
								e.Cancel = false;
								return;
							}
						} 
					}
				}
				else if ((data as DragData).Data is ISlicer)
				{
					if (!this.oWidgetEditorDataItems.ContainsDimensionality(((data as DragData).Data as ISlicer).Dimensionality)
						&& ((data as DragData).Data as ISlicer).Dimensionality.DimensionType != DimensionTypes.Measure
						&& (!this.ContainsDimensionality(this.oScopeTree, ((data as DragData).Data as ISlicer).Dimensionality)))
					{
						e.Cancel = false;
						return;
					}
				}

			}

			e.Cancel = true;
		}

		/// <summary>
		/// Picks the reference data source in order: the first scope node, then the measure box
		/// Tag, then the time box Tag; when none is set, any source is accepted. Sources are
		/// compared with ==.
		/// </summary>
		private bool ScopeFromSameDataSource(ISlicer slicer)
		{
			if (this.oScopeTree.Nodes.Count > 0)
			{
				return ((this.oScopeTree.Nodes[0].Tag as Set).Slicer.DataSource == slicer.DataSource);
			}
			else if (this.MeasureFormulaTextbox.Tag != null)
			{
				return ((this.MeasureFormulaTextbox.Tag as Set).Slicer.DataSource == slicer.DataSource);
			}
			else
			{
				return !(this.TimeDataTextBox.Tag != null)||((this.TimeDataTextBox.Tag as Set).Slicer.DataSource == slicer.DataSource);
			}
		}

		/// <summary>
		/// Called through each node's implementation object; makes the sender the selected node and
		/// opens the Remove Set menu on its tree.
		/// </summary>
		private void NodeClicked(object sender, EventArgs e)
		{
			this.oSelectedNode = sender as CustomTreeNode;
			this.oEnvironment.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(this.oScopeItemContextMenu, (sender as CustomTreeNode).TreeView);
		}

		/// <summary>
		/// Adds the dropped set or sets as scope nodes, before the node under the cursor when there
		/// is one, otherwise at the end. Set and array drops also register each node in ms.Scopes,
		/// so a "MeasureScope" entry must exist.
		/// </summary>
		private void oScopeTree_DragDrop(object sender, DragEventArgs e)
		{
			CustomTree ct = sender as CustomTree;

			CustomTreeNode node = ct.CurrentNodeUnderCursor;

			object data;

			data = e.Data.GetData(e.Data.GetFormats()[0]);

			if (data is DragData)
			{
				if ((data as DragData).Data is Set)
				{
					Set set2 = (data as DragData).Data as Set;

					WidgetEditorDataItem insertBefore = null;

					if(node != null)
					{
						insertBefore = new WidgetEditorDataItem(node.Tag as Set, (node.Tag as Set).UniqueID, (ct.Tag as WidgetPanel).Type); 
					}

					WidgetEditorDataItem item = new WidgetEditorDataItem(set2, set2.UniqueID, (ct.Tag as WidgetPanel).Type);
					
					CustomTreeNode inode;

					inode = new CustomTreeNode(set2.Dimensionality.Caption, set2.Dimensionality.UniqueID);
					inode.Tag = set2;

					EditorViewCustomTreeNodeImplementation impTreeNode = new EditorViewCustomTreeNodeImplementation(new EventHandler(this.NodeClicked));
					inode.Implementation = impTreeNode;
					
					((MeasureScope)this.oValueScopes["MeasureScope"]).Scopes.Add(inode, inode);

					if(insertBefore != null)
					{
						// Insert at node.Index puts the new node just before the hovered one;
						// insertBefore only records that a node was hovered.
						ct.Nodes.Insert(node.Index, inode);
					}
					else
					{
						ct.Nodes.Add(inode);
					}
				}
				else if ((data as DragData).Data is Array)
				{
					object[] objArray; 
					objArray = (data as DragData).Data as Object[];
					
					for (int i = 0; i < objArray.Length; i++)
					{
						if (objArray[i] is Set && !this.oWidgetEditorDataItems.ContainsDimensionality((objArray[i] as Set).Slicer.Dimensionality))
						{			
							Set set2 = objArray[i] as Set;

							WidgetEditorDataItem item = new WidgetEditorDataItem(set2, set2.UniqueID, (ct.Tag as WidgetPanel).Type);

							WidgetEditorDataItem insertBefore = null;

							if(node != null)
							{
								insertBefore = new WidgetEditorDataItem(node.Tag as Set, (node.Tag as Set).UniqueID, (ct.Tag as WidgetPanel).Type); 
							}

							CustomTreeNode inode;
			
							inode = new CustomTreeNode(set2.Dimensionality.Caption, set2.Dimensionality.UniqueID);
							inode.Tag = set2;

							EditorViewCustomTreeNodeImplementation impTreeNode = new EditorViewCustomTreeNodeImplementation(new EventHandler(this.NodeClicked));
							inode.Implementation = impTreeNode;

							((MeasureScope)this.oValueScopes["MeasureScope"]).Scopes.Add(inode, inode);
							
							if(insertBefore != null)
							{
								ct.Nodes.Insert(node.Index, inode);
							}
							else
							{
								ct.Nodes.Add(inode);
							}
						}
					}
					this.UpdateAutomaticValues();
				}
				else if ((data as DragData).Data is ISlicer)
				{
					// The bare slicer is wrapped in a new Set so the node Tag is a Set, which
					// ContainsDimensionality and ScopeFromSameDataSource cast to.
					if (!this.oWidgetEditorDataItems.ContainsDimensionality(((data as DragData).Data as ISlicer).Dimensionality))
					{
						Set set2 = new Set((data as DragData).Data as ISlicer);

						WidgetEditorDataItem item = new WidgetEditorDataItem(set2, set2.UniqueID, (ct.Tag as WidgetPanel).Type);
						
						WidgetEditorDataItem insertBefore = null;

						if(node != null)
						{
							insertBefore = new WidgetEditorDataItem(node.Tag as Set, (node.Tag as Set).UniqueID, (ct.Tag as WidgetPanel).Type); 
						}

						CustomTreeNode inode;

						inode = new CustomTreeNode(set2.Dimensionality.Caption, set2.Dimensionality.UniqueID);
						inode.Tag = set2;

						EditorViewCustomTreeNodeImplementation impTreeNode = new EditorViewCustomTreeNodeImplementation(new EventHandler(this.NodeClicked));
						inode.Implementation = impTreeNode;
					
						if(insertBefore != null)
						{
							ct.Nodes.Insert(node.Index, inode);
						}
						else
						{
							ct.Nodes.Add(inode);
						}
					}
					this.UpdateAutomaticValues();
				}

				(this.Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
			}

			// An empty tree after the drop brings back the hint; a non-empty one hides it and
			// marks the data changed.
			if (this.oScopeTree.Nodes.Count > 0)
			{
				this.DropScopeHereLabel.Visible = false;
				this.oIsDataChanged = true;
			}
			else
			{
				this.DropScopeHereLabel.Visible = true;
				this.DropScopeHereLabel.BackColor = this.oScopeTree.BackColor;
			}
		}


		#endregion

		#region OVERRIDES

		/// <summary>
		/// Fills the background with a vertical gradient between the XP panel colours and disposes
		/// the brush after use.
		/// </summary>
		private void IndicatorData_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Rectangle rect = new Rectangle(this.Location, this.Size);
			LinearGradientBrush bkBrush = new LinearGradientBrush(rect, CColors.XPPanelLightColor, CColors.XPPanelDarkColor, 270f);
			
			bkBrush.SetSigmaBellShape(0.0f);

			e.Graphics.FillRectangle(bkBrush, rect);

			bkBrush.Dispose();
		}


		#endregion

		/// <summary>
		/// Only the switch to automatic acts here; disabling the manual rows is left to the manual
		/// button's handler.
		/// </summary>
		private void AutoBoundariesRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.AutoBoundariesRadioButton.Checked)
			{
				this.UpdateAutomaticValues();
			}
		}

		/// <summary>
		/// Both buttons sit in the same group box, so checking automatic unchecks this one and its
		/// handler disables the start, end and multiplier rows again.
		/// </summary>
		private void ManualBoundariesRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			this.EnableManualBoundaries(this.ManualBoundariesRadioButton.Checked);
		}

		private void EnableManualBoundaries(bool enable)
		{
			this.StartNumericUpDown.Enabled = enable;
			this.EndNumericUpDown.Enabled = enable;
			this.StartLabel.Enabled = enable;
			this.EndLabel.Enabled = enable;
			this.ValueMultipierComboBox.Enabled = enable;
			this.ValueMultipierLabel.Enabled = enable;
		}

		/// <summary>
		/// Parses the start text. A valid start at or above the end pushes the end to start + 1, so
		/// start 150 with end 100 gives end 101. Valid values go to the threshold control as (end,
		/// start) and enable Apply; unparseable text is replaced by the current MinValue.
		/// </summary>
		private void StartNumericUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!oEnableEvents)
				return;

			try
			{
				oEnableEvents = false;
				double num;
			
				if (ValidateNumber(this.StartNumericUpDown.Text, NumberStyles.Float, out num))
				{
					this.MinValue = num;
				
					if (this.MinValue >= this.MaxValue)
					{
						this.MaxValue = this.MinValue + 1;
					}	

					(this.Parent.Parent.Parent as IndicatorMainControl).oIndicatorThreshold.SetStartEndValues((float)this.MaxValue, (float)this.MinValue);
					(this.Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
										
				}
				else
				{
					if (!this.StartNumericUpDown.Text.Equals(MinValue.ToString()))
					{
						this.StartNumericUpDown.Text = this.MinValue.ToString();	
					}
				}
			}
			finally
			{
				oEnableEvents = true;
			}
			
		}

		private void EndNumericUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!oEnableEvents)
				return;

			try
			{
				oEnableEvents = false;
				double num;

				if (ValidateNumber(this.EndNumericUpDown.Text, NumberStyles.Float, out num))
				{
					// The new end value is compared before it is stored. Typing an end at or
					// below the current start moves the start just below it.
					// For example, with start 50, end 100 and a new end of 20, the result is start
					// 19, end 20.
					if (num <= this.MinValue)
					{
						this.MinValue = num - 1;
					}


					this.MaxValue = num;
					(this.Parent.Parent.Parent as IndicatorMainControl).oIndicatorThreshold.SetStartEndValues((float)this.MaxValue, (float)this.MinValue);
					(this.Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
				}
				else
				{
					// Unparseable end text is replaced by the current MaxValue, so "abc" with
					// MaxValue 100 becomes "100".
					if (!this.EndNumericUpDown.Text.Equals(MaxValue.ToString()))
					{
						this.EndNumericUpDown.Text = this.MaxValue.ToString();	
					}
				}
			}
			finally
			{
				oEnableEvents = true;
			}
		}

		/// <summary>
		/// Re-sends the current bounds so the threshold control picks up the new multiplier, and
		/// enables Apply.
		/// </summary>
		private void ValueMultipierComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!oEnableEvents)
				return;

			(this.Parent.Parent.Parent as IndicatorMainControl).oIndicatorThreshold.SetStartEndValues((float)this.MaxValue, (float)this.MinValue);
			(this.Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
		}
		
		/// <summary>
		/// Parses with the current culture; NumberStyles.Float allows a sign, a decimal point, an
		/// exponent and surrounding spaces but no thousands separator, so "1e3" gives 1000 and
		/// "1,000" fails.
		/// </summary>
		private bool ValidateNumber(string val, NumberStyles style, out double result)
		{
			return double.TryParse(val, style, null, out result);
		}

		/// <summary>
		/// Rewrites the start and end text when it differs numerically from MinValue or MaxValue,
		/// with the change handlers suppressed; empty text is left alone, and it leaves
		/// oEnableEvents true on exit. double.Parse throws on non-numeric text.
		/// </summary>
		private void  UpdateMinMaxText()
		{
			oEnableEvents = false;

			if (this.EndNumericUpDown.Text.Length > 0 && double.Parse(EndNumericUpDown.Text) != this.MaxValue)
			{
				this.EndNumericUpDown.Text = this.MaxValue.ToString();
			}

			if (this.StartNumericUpDown.Text.Length > 0 && double.Parse(StartNumericUpDown.Text) != this.MinValue)
			{
				this.StartNumericUpDown.Text = this.MinValue.ToString();
			}

			oEnableEvents = true;
		}

		#region PROPERTIES

		internal bool IsDataChanged
		{
			get
			{
				return this.oIsDataChanged;
			}
			set
			{
				this.oIsDataChanged = value;
			}
		}

		
		/// <summary>
		/// Mirrors the automatic radio button; setting it raises the radio buttons' CheckedChanged
		/// handlers.
		/// </summary>
		public bool AutoRangeValues
		{
			get
			{
				return this.AutoBoundariesRadioButton.Checked;
			}
			set
			{
				this.AutoBoundariesRadioButton.Checked = value;
			}
		}

		/// <summary>
		/// Converts between the combo text and a numeric factor through Common's representation
		/// helpers; setting it writes the text and so raises TextChanged.
		/// </summary>
		public float Multiplier
		{
			get
			{
				return Common.GetValueFromMultiplierReperesentation(this.ValueMultipierComboBox.Text);
			}
			set
			{
				this.ValueMultipierComboBox.Text = Common.GetMultiplierReperesentation(value);
			}
		}

		/// <summary>
		/// Needs a selected list item; with none, SelectedItem is null and the cast yields null.
		/// </summary>
		internal string MultiplierText
		{
			get
			{
				return (this.ValueMultipierComboBox.SelectedItem as MultiplierItem).Caption;
			}
		}

		/// <summary>
		/// Setting either bound also rewrites its combo text through UpdateMinMaxText; the
		/// start-below-end rule is kept by the text handlers, not by these setters.
		/// </summary>
		public double MinValue
		{
			get
			{
				return oMinValue;
			}
			set
			{
				oMinValue = value;
				UpdateMinMaxText();
			}
		}

		public double MaxValue
		{
			get
			{
				return oMaxValue;
			}
			set
			{
				oMaxValue = value;
				UpdateMinMaxText();
			}
		}

		internal HybridDictionary ValueScopes
		{
			// Returns the live dictionary, so changes made through it and later drops affect each
			// other.
			get {return oValueScopes;}
			// Every entry is stored under the single "MeasureScope" key. If the source holds more
			// than one entry, the last one is kept.
			set
			{
				IDictionaryEnumerator enm = value.GetEnumerator();

				oValueScopes.Clear();

				while (enm.MoveNext())
				{
					oValueScopes["MeasureScope"] = enm.Value;
				}
			}
		}
		#endregion

		private void EndNumericUpDown_LostFocus(object sender, EventArgs e)
		{
		}

		private void StartNumericUpDown_LostFocus(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Accepts a plain number first; otherwise it asks
		/// Common.GetValueFromMultiplierReperesentation to read the text as a multiplier caption
		/// and uses that result only when it is zero or more. Both paths re-send the bounds and
		/// enable Apply.
		/// </summary>
		private void ValueMultipierComboBox_TextChanged(object sender, EventArgs e)
		{
			if (!oEnableEvents)
				return;

			try
			{
				oEnableEvents = false;
				double num;

				if (ValidateNumber(this.ValueMultipierComboBox.Text, NumberStyles.Float, out num))
				{
					// Writing Multiplier replaces the typed number with its caption; the
					// TextChanged this raises is ignored because oEnableEvents is false.
					this.Multiplier = (float)num;
					(this.Parent.Parent.Parent as IndicatorMainControl).oIndicatorThreshold.SetStartEndValues((float)this.MaxValue, (float)this.MinValue);
					(this.Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
				}
				else
				{
					float n = Common.GetValueFromMultiplierReperesentation(this.ValueMultipierComboBox.Text);

					if (n >= 0)
					{
						this.Multiplier = n;
						(this.Parent.Parent.Parent as IndicatorMainControl).oIndicatorThreshold.SetStartEndValues((float)this.MaxValue, (float)this.MinValue);
						(this.Parent.Parent.Parent as IndicatorMainControl).EnableApplyButton(true);
					}
				}
			}
			finally
			{
				oEnableEvents = true;
			}
		}
	}
}
