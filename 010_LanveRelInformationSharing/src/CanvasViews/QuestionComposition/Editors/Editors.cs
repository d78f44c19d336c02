/*
 * Holds four canvas editors that sit inside parameterized question-composition elements and
 * connect a parameter document to a control. LevelsEditor and MeasureEditor show a combo box. When
 * the user changes the selection, they run AssignParameter or UnAssignParameter commands on the
 * parent ParameterDocument. Their Assign and UnAssign overrides push values back into the combo.
 * MembersEditor wraps a members list box, and MultipleInputEditor shows only an intersection or
 * union caption. All four share the base-class flag oFreezed, which suppresses minimum-width
 * updates or Assign calls while set. Each editor reports its minimum width to the parent element
 * only when that width changes.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Menus;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using LanveRel.Visualization.Canvas.Common;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

using LanveRel.InformationSharing.DimensionColorMapper;
using Menus = Prism.Runtime.Common.Resources.Menus;

#endregion // Using Directives

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors
{
	#region LevelsEditor

	/// <summary>
	/// Lets the user pick one level of the slicer's dimension from a combo box, and keeps the
	/// slicer's title and document name in line with the chosen level.
	/// </summary>
	public class LevelsEditor : GraphicEditorBase
	{
		#region Private Members

		/// <summary>
		/// Created in InitEditorElement. Only OnSizeChanged guards against it being null; every
		/// other member assumes it already exists.
		/// </summary>
		private SIComboContainer	oCombo;
		/// <summary>
		/// Starting combo width, also used as the lower bound for the combo's share of the minimum
		/// width.
		/// </summary>
		private int					cComboWidth = 80;
		internal static string		cLevelsCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "LEVELS_EDITOR_CAPTION");

		#endregion // Private Members

		#region Constructor

		public LevelsEditor(Canvas canvas, ParameterizedElementBase parent, string EID, Prism.Runtime.AES.Host.Environment env,
			string paramName, string dimensionality, string caption) : base (canvas, parent, EID, env, paramName)
		{		
			// The parent must consume a data source; a different parent is rejected before any
			// layout happens.
			if (!(parent is IDatasourceConsumerElement))
				throw new ArgumentException("LevelsEditor parent must be an IDatasourceConsumerElement");

			// Freezing makes UpdateMinWidth return early while the caption changes, so the parent
			// is notified once, by the explicit call after unfreezing.
			oFreezed = true;

			oCaption.Text = caption;
			// Centres the caption vertically, rounding up. For example, Height 28 and caption
			// height 13 give ceil(7.5) = 8.
			oCaption.Y = (int)Math.Ceiling ((float)(Height - oCaption.Height) / 2);

			oFreezed = false;
			UpdateMinWidth ();
		}

		#endregion // Constructor

		#region GraphicEditorBase Overrides
			
		#region Event Handlers

		protected override void OnEnableChanged(EventArgs e)
		{
			base.OnEnableChanged (e);
			// A disabled editor keeps the combo visible but stops the user from changing it.
			oCombo.ReadOnly = !this.Enabled;
		}

		/// <summary>
		/// Called when the calling object's Size has been changed
		/// </summary>
		/// <param name="e">A SizeChangedEventArgs that contains the event data.</param>
		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
			base.OnSizeChanged (e);
			if (oCombo == null)
				return;

			// Size editors always contain a little padding (for margins)
			int comboX	= EdgeAlignedX(oCombo.Width);
			// Keeps the combo aligned to the edge after a resize, and stretches the caption across
			// the full width.
			oCombo.X	= comboX;
			oCaption.Width = this.Width;
		}
		#endregion //Event Handlers
		#endregion // GraphicEditorBase Overrides

		#region Properties
			
		public override ItemsCollection ContextMenu	
		{ 
			get { return null; }
		}

		public override EditorTypes EditorType		{ get { return EditorTypes.Levels; } }
		/// <summary>
		/// The editor counts as assigned whenever the combo holds any selection.
		/// </summary>
		public override bool IsAssigned						{ get { return oCombo.SelectedItems.Count > 0; } }

		#endregion // Properties

		#region Public Methods

		public override void UnAssign ()
		{
			// Clears the combo and asks a colour-consuming parent to re-read the dimension
			// colours.
			oCombo.ClearSelection();

			// Set the color to white (no color mapping)
			if (this.Parent is IDimensionColorConsumer)
				(this.Parent as IDimensionColorConsumer).RefershDimensionColor (DimensionColorMapperDocument.GetInstance ());
		}

		public override void Assign (object[] values, ICommand cmd)
		{
			oCombo.ClearSelection();
			// Assumes values[0] is an ILevel. The item's Tag stores the level's UniqueName string,
			// which oCombo_SelectionChanged later resolves back into a level.
			ILevel level = values [0] as ILevel;
			oCombo.ResetSelection (new SIComboContainerItem (MetadataCaptions.ResolveLevelCaption (level), ISImages.GetLevelImageSmall (level), level.UniqueName));

			// Color the target slicer (dimension level colors)
			if (this.Parent is IDimensionColorConsumer)
				(this.Parent as IDimensionColorConsumer).RefershDimensionColor (DimensionColorMapperDocument.GetInstance ());

			// Only slicer parents get a title. The element takes the resolved caption first, and
			// the document is renamed only if its title does not already start with the level's
			// caption. For example, level "Year" with document title "Slicer1" triggers a rename,
			// while "Year (2)" does not.
			ParameterizedElementBase slicer = this.ParentElement;
			if (slicer is SlicerElementBase)
			{
                slicer.Title = MetadataCaptions.ResolveLevelCaption(level);

				SlicerDocument slicerDoc = oEnv.RDT.GetDocument(slicer.EID) as SlicerDocument;
                if (!slicerDoc.Title.StartsWith(level.Caption))
				{
					RenameDocumentCommand renameCmd = slicerDoc.CreateContextCommand("Document_Rename") as RenameDocumentCommand;
					// The rename is not undoable, so it does not add a separate undo step.
					renameCmd.SupportUndo = false;
					renameCmd.Execute(MetadataCaptions.ResolveLevelCaption(level));

				}
				// Copies the document's final title back so the element and the document agree
				// even when the rename was skipped.
				if (!slicer.Title.Equals(slicerDoc.Title))
					slicer.Title = slicerDoc.Title;
			}
		}

		#endregion // Public Methods

		#region Private Methods

		/// <summary>
		/// Builds the combo with a multi-line text-and-image view and derives the editor's height
		/// from the combo.
		/// </summary>
		protected override void InitEditorElement(ParameterizedElementBase parent)
		{
            #region Combo
            oCombo = new SIComboContainer(oCanvas);
            oCombo.VerticalPadding = 1;
            oCombo.ClearDropDownElementWhenComboClosed = false;
            oCombo.BackColor = GraphicEditorBase.cElementsBackColor; // never actually draws because of the view
            oCombo.MouseOverBackColor = cElementHoverColor;
            oCombo.MouseOverPen = oCombo.BorderPen = CPens.XPPanelBorder;
            
            ComboContainerMultiLineView view = new ComboContainerMultiLineView (oCanvas);
            view.LineCreator = new TextAndImageLineCreator (view);
            
            oCombo.View = view;

            // Adds 8 pixels of padding around the combo. A combo 20 high gives an editor 28 high,
            // and the combo's Y becomes ceil(8 / 2) = 4.
            Height = oCombo.Height + 8;
            oCombo.Width = cComboWidth;
            int comboX = EdgeAlignedX(cComboWidth);
            oCombo.X = comboX;

            oCombo.Y = (int)Math.Ceiling((float)(Height - oCombo.Height) / 2);
            // Anchoring left and right lets the combo follow later changes to the editor's width.
            oCombo.Anchor = AnchorType.Left | AnchorType.Right;
            oCombo.SelectionChanged += new SIComboSelectionChangedHandler ( oCombo_SelectionChanged );
            oCombo.SizeChanged += new SizeChangedHandler( oCombo_SizeChanged );
            oCombo.BeforeDropDown += new SIComboBeforeDropDownHandler ( oCombo_BeforeDropDown );

			Add( oCombo );
            #endregion // Combo
		}

		/// <summary>
		/// The minimum width is caption X + caption width + a 16-pixel gap + the larger of the
		/// combo's MinWidth and 80. For example, 4 + 50 + 16 + max(60, 80) = 150. The parent is
		/// told only when this value changes.
		/// </summary>
		public override void UpdateMinWidth()
		{
			if (oFreezed) return;
			int minWidth = oCaption.X + oCaptionWidth + 16 + Math.Max (oCombo.MinWidth, cComboWidth);
			if (minWidth != oMinWidth)
			{
				oMinWidth = minWidth;
				ParentElement.UpdateMinimalWidth (oMinWidth, this);
			}
		}

		#region Event Handlers
        
		/// <summary>
		/// Fills the drop-down from the slicer's dimensionality. The drop-down is cancelled when
		/// the parent is not a slicer, because target stays null, or when the slicer has no
		/// dimensionality yet.
		/// </summary>
		private void oCombo_BeforeDropDown(object sender, SIComboBeforeDropDownArgs e)
		{
			IDimension target = null;

			ParameterizedElementBase slicer = this.ParentElement;
			if (slicer is SlicerElementBase)
			{
				SlicerDocument slicerDoc = oEnv.RDT.GetDocument(slicer.EID) as SlicerDocument;
				ISlicer theSlicer = slicerDoc.Slicer;
                if (theSlicer.Dimensionality == null)
                {
                    e.Cancel = true;
                    return;
                }
                else
					target = theSlicer.Dimensionality;
            }

			if (target == null)
				e.Cancel = true;
			if (e.Cancel) return;

			string SelectedUniqueName = null;
			if ( !oCombo.SelectedItems.IsEmpty )
				SelectedUniqueName = (string)oCombo.SelectedItems[0].Tag;

			// The list is built only when no dropped-down element exists. Because the combo keeps
			// that element after closing, later drops reuse the list built the first time.
			if (oCombo.DroppedDownElement == null)
			{
				SIList lb = new SIList (oCanvas);
			    Image image = ISImages.GetLevelImageSmall (target);
				lb.BeginUpdate();
                // The loop starts at index 1, so the level at index 0 is never offered.
                for (int i = 1; i < target.Levels.Count; ++i)
                {
                    ILevel level = target.Levels[i];
                    string caption = MetadataCaptions.ResolveLevelCaption(level);
                    lb.Items.Add(caption, image, level.UniqueName);
                    // Pre-selects the level whose UniqueName matches the combo's current Tag, so
                    // the list opens on the current choice.
                    if (SelectedUniqueName != null && SelectedUniqueName.Equals(level.UniqueName))
                        lb.Items.LastItem.Select();
                }
				lb.EndUpdate();
					
				oCombo.DroppedDownElement = lb;
			}
		}

		/// <summary>
		/// Turns the selected items' Tag names into levels from the data source. An empty
		/// selection, or any item with a null Tag, unassigns the parameter. Otherwise
		/// AssignParameter runs only when the first level differs from the assigned one, which
		/// avoids adding an undoable command that changes nothing.
		/// </summary>
		private void oCombo_SelectionChanged(object sender, SIComboSelectionChangedEventArgs e)
		{
			Invalidate();
			ParameterDocument doc = ParentDocument;			
			// Requires the parameter document's parent to be a data-source consumer; the cast
			// result is used directly.
			DataSource dataSource = (doc.Parent as IDatasourceConsumer).DataSourceDocument.DataSource;
			AssignableCollection col = new AssignableCollection();
			bool isUnassigned = false;
			for (int i = 0; i < oCombo.SelectedItems.Count; ++i)
			{
				object uniqueNameObj = oCombo.SelectedItems[i].Tag;
				if (uniqueNameObj == null)
				{
					isUnassigned = true;
					break;
				}
				col.Add( dataSource.FindLevelByUniqueName( (string) uniqueNameObj ) );
			}
			if (col.Count == 0 || isUnassigned)
			{
				UnAssignParameterCommand unassignCmd = doc.CreateContextCommand ( "UnAssignParameter" ) as UnAssignParameterCommand;
				unassignCmd.SupportUndo = true;
				unassignCmd.Execute ();
			}
			else if (doc.Parameter.Value.AsIAssignable == null || !(col[0] as ILevel).UniqueName.Equals ((doc.Parameter.Value.AsIAssignable as ILevel).UniqueName))
			{
				AssignParameterCommand assignCmd = doc.CreateContextCommand ( "AssignParameter" ) as AssignParameterCommand;
				assignCmd.SupportUndo = true;
				assignCmd.Execute (col);
			}
            UpdateMinWidth();
		}

		private void oCombo_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Changes to height alone do not affect horizontal layout, so they are ignored.
			if (e.NewSize.Width == e.PreviousSize.Width)
				return;

			// Size editors always contain a little padding (for margins)
			int comboX = EdgeAlignedX(oCombo.Width);
			oCombo.X	= comboX;

			UpdateMinWidth ();
			
		}

		#endregion //Event Handlers

		#endregion

	}
	#endregion

    #region MeasureEditor

    /// <summary>
    /// A combo editor that offers the members of the data source's first measure dimension. Combo
    /// creation and wiring come from ComboEditorBase.
    /// </summary>
    public class MeasureEditor : ComboEditorBase
    {
        #region Constructor

        public MeasureEditor(Canvas canvas, ParameterizedElementBase parent, string EID, Prism.Runtime.AES.Host.Environment env,
            string paramName, string caption)
            : base(canvas, parent, EID, env, paramName, caption)
        {
            if (!(parent is IDatasourceConsumerElement))
                throw new ArgumentException("MeasureEditor parent must be an IDatasourceConsumerElement");
        }

        #endregion // Constructor

        #region Properties

        /// <summary>
        /// Builds a new menu on each read with a single unassign item. The item is enabled only
        /// when the UnAssignParameter command is enabled.
        /// </summary>
        public override ItemsCollection ContextMenu
        {
            get
            {
                ItemsCollection ret = new ItemsCollection();
                PrismContextMenuItem unassignItem = new PrismContextMenuItem(Menus.IS_QuestionComposition.Parameter_UnassignParameter,
                    Menus.IS_QuestionComposition.Parameter_UnassignParameter);
                unassignItem.Enabled = ParentDocument.ContextCommands["UnAssignParameter"].Enabled;
                ret.Add(unassignItem);
                return ret;
            }
        }

        public override EditorTypes EditorType { get { return EditorTypes.Measure; } }
        public override bool IsAssigned { get { return oCombo.SelectedItems.Count > 0; } }

        #endregion // Properties

        #region Public Methods

        public override void UnAssign()
        {
			oCombo.ClearSelection();
            Invalidate();
        }

        public override void Assign(object[] values, ICommand cmd)
        {
            oCombo.ClearSelection();
			// An empty values array leaves the combo cleared and shows no measure.
			if (values.Length == 0)
				return;

			IMeasure measure = values[0] as IMeasure;
			// Unlike LevelsEditor, the Tag holds the measure object itself rather than its unique
			// name.
			oCombo.ResetSelection(new SIComboContainerItem(measure.Caption, ISImages.GetMemberImageSmall(measure), measure));
        }

        #endregion // Public Methods


        #region Private Event Handlers
        /// <summary>
        /// Rebuilds the list on every drop-down from each member of each level. The drop-down is
        /// cancelled when the owning consumer has no data-source document.
        /// </summary>
        protected override void Combo_BeforeDropDown(object sender, SIComboBeforeDropDownArgs e)
        {
            IDatasourceConsumerElement datasourceConsumer = (this.Parent as IDatasourceConsumerElement);
            IDatasourceConsumer ds = datasourceConsumer.ParentDataSourceConsumer;
            DataSourceDocument doc = ds.DataSourceDocument;
            if (doc == null)
            {
                e.Cancel = true;
                return;
            }

			// Only the first measure dimension is listed; any further ones are not offered.
			IDimension dim = doc.DataSource.MeasureDimensions[0];
            SIList lb = new SIList(oCanvas);
            Image image = ISImages.GetMemberImageSmall(dim);
			lb.BeginUpdate();
			for (int i = 0; i < dim.Levels.Count; ++i)
				for (int j = 0; j < dim.Levels[i].Members.Count; ++j)
				{
					IMember member = dim.Levels[i].Members[j];
					lb.Items.Add(member.Caption, image, member);
				}

			lb.EndUpdate();
            oCombo.DroppedDownElement = lb;
        }

        protected override void Combo_SelectionChanged(object sender, SIComboSelectionChangedEventArgs e)
        {
        	Invalidate();

        	IDatasourceConsumerElement datasourceConsumer = (this.Parent as IDatasourceConsumerElement);
            IDatasourceConsumer ds = datasourceConsumer.ParentDataSourceConsumer;
            DataSourceDocument doc = ds.DataSourceDocument;
            if (doc == null)
                return;

            ParameterDocument pDoc = ParentDocument;
			pDoc.Parameter.Value.GetActualValues.ToCollection();

            // Compares by UniqueName against the assigned measure and reads e.Items[0] as an
            // IMember, so it expects at least one item. An identical choice runs no command.
            if (pDoc.Parameter.Value.AsIAssignable == null || !(e.Items[0].Tag as IMember).UniqueName.Equals((pDoc.Parameter.Value.AsIAssignable as IMeasure).UniqueName))
            {
				AssignParameterCommand cmd = (AssignParameterCommand)pDoc.CreateContextCommand("AssignParameter");
				cmd.SupportUndo = true;
                AssignableCollection col = new AssignableCollection();
                col.Add(e.Items[0].Tag as IMember);
                cmd.Execute(col);
            }
        }
        #endregion


    }
    #endregion

	#region MembersEditor

	/// <summary>
	/// Fills the editor with a members list box that grows with the editor. Members inserted
	/// through TriggerInsertToParameter go straight into the parameter.
	/// </summary>
	public class MembersEditor : GraphicEditorBase
	{
		#region Members

		private MembersListBox		oList;
		internal const int			cMinWidth = 250;

		#endregion

		#region Constructor

		public MembersEditor (Canvas canvas, ParameterizedElementBase parent, string EID, Prism.Runtime.AES.Host.Environment env,
			string paramName) : base (canvas, parent, EID, env, paramName)
		{			
			if (!(parent is IDatasourceConsumerElement))
				throw new ArgumentException("MembersEditor parent must be an IDatasourceConsumerElement");

			oFreezed = true;

			oCaption.Text = string.Empty;
			Height = MinHeight;
			oFreezed = false;
		}

		#endregion // Constructor

		#region Properties

		/// <summary>
		/// Looks up the slicer document registered under the parent's EID; the result is null if it
		/// is not a SlicerDocument.
		/// </summary>
		internal SlicerDocument ParentSlicerDocument
		{
			get { return oEnv.RDT.GetDocument(oParent.EID) as SlicerDocument; }
		}
		public TextualListItems Items	{ get { return oList.Items; } }

		#endregion // Properties

		#region Public Methods

		/// <summary>
		/// Freezes the editor while InsertToParameter runs, so any Assign call during execution
		/// returns early instead of rebuilding the list.
		/// </summary>
		internal void TriggerInsertToParameter (int index, AssignableCollection members)
		{
			oFreezed = true;
			InsertToParameterCommand cmd = (InsertToParameterCommand)ParentDocument.CreateContextCommand ( "InsertToParameter" );
				cmd.SupportUndo = true;
			cmd.Execute (index, members);
			oFreezed = false;
		}

		#endregion // Public Methods

		#region GraphicEditorBase Overrides

		#region Properties
		

			
public override ItemsCollection ContextMenu		{ get { return null; } }
		public override EditorTypes EditorType	{ get { return EditorTypes.Members; } }
		/// <summary>
		/// Assigned means the list holds at least one member.
		/// </summary>
		public override bool IsAssigned					{ get { return oList.Items.Count > 0; } }

		#endregion // Properties

		#region Public Methods

		public override void UnAssign()
		{
			oList.ClearMembers();

			// Set the color to white (no color mapping)
			if (this.Parent is IDimensionColorConsumer)
				(this.Parent as IDimensionColorConsumer).RefershDimensionColor (DimensionColorMapperDocument.GetInstance ());
		}

		/// <summary>
		/// Null values throw, and a frozen editor ignores the call. The list is rebuilt inside
		/// Begin/EndUpdate. Colours are refreshed only when the list was empty beforehand.
		/// </summary>
		public override void Assign (object[] values, ICommand cmd)
		{
			if (values == null)
				throw new NullReferenceException();
			
			if (oFreezed)
				return;

			bool oldItemsCountEqualsZero = oList.Items.Count == 0;

			oList.BeginUpdate();
			oList.ClearMembers();
			oList.AddMembers (values);
			oList.EndUpdate();

			// If there were no members assigned to the editor before, it's changing color
			if (oldItemsCountEqualsZero && this.Parent is IDimensionColorConsumer)
				(this.Parent as IDimensionColorConsumer).RefershDimensionColor (DimensionColorMapperDocument.GetInstance ());
		}

		protected override void InitEditorElement (ParameterizedElementBase parent)
		{
            // The list fills the editor and the caption is hidden, so the editor shows only
            // members.
            oList = new MembersListBox(oCanvas, this);
			oCaption.Visible = false;
            Add(oList);
			oList.Width = this.Width;
			oList.Height = this.Height;
        }

		/// <summary>
		/// Always reports the constant 250 and, unlike the other editors, does not check oFreezed.
		/// </summary>
		public override void UpdateMinWidth ()
			{
			if (oMinWidth != cMinWidth)
				{
				oMinWidth = cMinWidth;
				ParentElement.UpdateMinimalWidth (oMinWidth, this);
				}
			}
		#endregion // Methods

		#region Properties

		public override int MinHeight
		{
		    // Fixed height bounds of 60 and 1000 pixels; the constructor starts the editor at the
		    // minimum.
		    get { return 60; }
		}

		public override int MaxHeight
		{
			get { return 1000; }
		}

		#endregion // Properties

		#region Event Handlers
		protected override void OnSizeChanged (SizeChangedEventArgs e)
		{
			base.OnSizeChanged (e);
			// Keeps the list exactly the size of the editor.
			oList.Size = e.NewSize;
		}
			
		#endregion //Event Handlers

		#endregion
	}
	#endregion

	#region MultipleInputEditor

	/// <summary>
	/// Has no input control. It shows a centred caption naming the input type, and on Assign it
	/// refreshes colours and brings the slicer's children into context.
	/// </summary>
	public class MultipleInputEditor : GraphicEditorBase
	{
		#region Members

		/// <summary>
		/// Fixed minimum width and height, applied in UpdateMinWidth and InitEditorElement.
		/// </summary>
		protected const int cMinWidth = 120, cHeight = 32;
		/// <summary>
		/// Read by IsAssigned and cleared by UnAssign.
		/// </summary>
		private bool	oIsAssigned;

		#endregion
		#region Constructor

		/// <summary>
		/// The base receives the slicer element plus an extra 0 argument. oParent is then replaced
		/// with the SlicerElementBase passed as parent.
		/// </summary>
		public MultipleInputEditor (Canvas canvas, ParameterizedElementBase slicer, string EID, Prism.Runtime.AES.Host.Environment env,
			string paramName, SlicerElementBase parent, MultipleInputType inputType) : base (canvas, slicer, EID, env,
			paramName, 0)
		{	
			oFreezed = true;
			oParent = parent;
			oCaption.ForeColor = CColors.ControlDarkDark;
			oCaption.AutoScale = true;
			// Input types other than Intersection and Union leave the caption text unchanged.
			switch (inputType)
			{
				case MultipleInputType.Intersection:
					oCaption.Text = ResourceExtractor.GetString ("Prism.Runtime.Common.Resources.UI.QuestionComposition.SlicerGeneral", "INTERSECTION");break;
				case MultipleInputType.Union:
					oCaption.Text = ResourceExtractor.GetString ("Prism.Runtime.Common.Resources.UI.QuestionComposition.SlicerGeneral", "UNION");break;
			}
			oFreezed = false;
			// Centres the caption vertically with integer division. For example, (32 - 13) / 2 =
			// 9.
			oCaption.Y = (Height - oCaption.Height) / 2;
			UpdateMinWidth ();
		}

		#endregion // Constructor
		#region Properties

		/// <summary>
		/// Casts oParent, so it is null when the parent is not a SlicerElementBase.
		/// </summary>
		internal SlicerElementBase ParentElement
		{
			get { return oParent as SlicerElementBase; }
		}

		#endregion // Properties

		#region Event Handlers

		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
			base.OnSizeChanged(e);
			// Centres the caption horizontally after each resize.
			oCaption.X = (Width - oCaption.Width) /2;
			
		}
			
		#endregion // Event Handlers
	
		#region GraphicEditorBase Overrides

		#region Properties
		public override ItemsCollection ContextMenu		{ get { return null; } }
		public override EditorTypes EditorType				{ get { return EditorTypes.MultipleInput; } }
		public override bool IsAssigned							{ get { return oIsAssigned; } }
		#endregion // Properties
		#region Methods

		public override void UnAssign ()
		{
			// Refreshes the slicer's dimension colours, repaints the whole canvas and marks the
			// editor as unassigned.
			SlicerElementBase slicer = ParentElement;
            slicer.RefershDimensionColor(DimensionColorMapperDocument.GetInstance());
            oCanvas.Invalidate();
			oIsAssigned= false;
		}

		/// <summary>
		/// Null values throw, a frozen editor returns early, and the EID must be registered in the
		/// RDT. The question document is found two levels above the parameter document.
		/// </summary>
		public override void Assign (object[] values, ICommand cmd)
		{
			if (oFreezed)
				return;
			if (values == null)
				throw new NullReferenceException();
			if (!oEnv.RDT.ContainsDocument(EID))
				throw new ArgumentException("{0} not found in RDT!", EID);
			
			ParameterDocument myparamdoc = ParentDocument;
			QuestionDocument question = myparamdoc.Parent.Parent as QuestionDocument;

            ParentElement.RefershDimensionColor(DimensionColorMapperDocument.GetInstance());

			// Runs SetChildrenInContext only when the canvas is not suspended, the parent element
			// is on the canvas and the parent is not currently selected.
			if (!this.Canvas.IsSuspended && 
				 oCanvas.Elements.Contains (this.Parent as GraphicElementBase) &&
				 !this.Canvas.Selections.Contains (this.Parent as MovableGraphicElement))
			{
				SetChildrenInContextCommand jambon = question.CreateContextCommand ( "SetChildrenInContext" ) as SetChildrenInContextCommand;
				jambon.SetDocumentIDInContext ((this.Parent as GraphicElementBase).EID);
				jambon.Execute();
			}
		}

		protected override void InitEditorElement (ParameterizedElementBase parent)
		{
			// The height is fixed at 32 and is not derived from any child control.
			Height = cHeight;
		}

		/// <summary>
		/// Reports the constant 120 to the parent the first time it differs from the stored
		/// minimum, unless the editor is frozen.
		/// </summary>
		public override void UpdateMinWidth ()
		{
			if (oFreezed) return;
			if (cMinWidth != oMinWidth)
			{
				oMinWidth = cMinWidth;
				ParentElement.UpdateMinimalWidth (oMinWidth, this);
			}
		}
		#endregion // Methods
		#endregion // GraphicEditorBase Overrides
	}
	#endregion
}
