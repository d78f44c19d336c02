/*
 * Edits a slicer's level-restriction parameter through a check box, a caption and a drop-down
 * combo of levels. The combo lists only levels deeper than the last level of the slicer's "From"
 * operand, and ticking the check box assigns the first of those levels. User actions go through
 * undoable assign and unassign parameter commands on the parent document. Assign and UnAssign
 * mirror a parameter value into the combo and notify the sibling From editor. RecalcEditor works
 * out from the From operand which controls are enabled; it runs after these changes and whenever
 * the editor's enabled state changes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.AES.Host;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Resources;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSharing.Documents.Slicers;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Commands;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Common.Menus;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas;
using Prism.Runtime.Common.Collections;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors
{
    /// <summary>
    /// This editor is a combination of a bool editor and the multi-LevelEditor. see FromEditor class.
    /// It allows to select a set of levels to be used as a restriction. It does this only if the bool
    /// parameter is true.
    /// </summary>
    public class RestrictToLevelsEditor : GraphicEditorBase
    {
        internal static string cRTLCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors",
          "RESTRICT_TO_LEVELS_EDITOR_CAPTION");
        /// <summary>
        /// Initial combo width in pixels, also used as the combo's MinWidth and as the floor in
        /// UpdateMinWidth.
        /// </summary>
        private int cComboWidth = 80;

        private SICheckBox oCheckBox;
        private SIComboContainer oCombo;

        /// <summary>
        /// Constructor
        /// </summary>
        public RestrictToLevelsEditor(Canvas canvas, SlicerElementBase slicer, string EID, Prism.Runtime.AES.Host.Environment env, string paramName, string caption)
            : 
          base(canvas, slicer, EID, env, paramName, 1)
        {
            // UpdateMinWidth returns early while oFreezed is true, so the layout steps below do
            // not each report a width; the single call at the end reports the final value.
            oFreezed = true;
            oCaption.Text = caption;
            // Centres the caption vertically, rounding up, plus one pixel: Height 30 and caption
            // height 15 give Y = ceil(7.5) + 1 = 9.
            oCaption.Y = (int)Math.Ceiling((float)(Height - oCaption.Height) / 2) + 1;

            oCheckBox = new SICheckBox(oCanvas);
            oCheckBox.Location = CheckBoxLocation;
            oCheckBox.CheckChanged += oCheckBox_CheckChanged;
            Add(oCheckBox);

            // Clicking the caption text toggles the check box as well.
            oCaption.MouseDownOnText += oCaption_MouseDownOnText;
            // The caption starts two pixels right of the check box and fills the remaining width.
            oCaption.X = oCheckBox.Right + 2;
            oCaption.Width = Width - oCaption.X;

            oFreezed = false;
            // UpdateMinWidth reads oCombo, so the combo must already exist by the end of
            // construction.
            UpdateMinWidth();
        }

        /// <summary>
        /// Adds right elements after parent's Slicer Editor is properly initialized
        /// </summary>
        internal void RecalcEditor()
        {
            // A variable-bound parameter is shown as fixed: the box is forced on and locked, the
            // combo becomes read-only, and the From-based checks below are skipped.
            if (ParentDocument.Parameter.Value.IsVariableAssigned)
            {
                oCheckBox.Checked = true;
                oCheckBox.Enabled = false;
                oCombo.ReadOnly = true;
                return;
            }
            oCombo.ReadOnly = false;

            // The restriction applies only when the slicer's From parameter holds a valid slicer;
            // otherwise the else branch unchecks and disables the box and combo.
            Parameter from = ParentSlicerDocument.Parameters["From"];
            if (from.IsAssigned && ((ISlicer)(from.Value.AsIAssignable)).IsValid)
            {
                ISlicer slicer = ((ISlicer)(from.Value.AsIAssignable));
                LevelReadOnlyCollection operandLevels = slicer.GetLevels();
                // Ordinal just below the From slicer's deepest level; this assumes GetLevels
                // returns at least one level. For example, ordinals 0 and 1 give 2, so a 2-level
                // dimension leaves nothing below and disables the editor, while a 3-level one
                // keeps level 2 selectable.
                long firstLevelIndex = operandLevels[operandLevels.Count - 1].Ordinal + 1;

                if (slicer.Dimensionality.Levels.Count == firstLevelIndex || slicer.Dimensionality.Levels.Count == 1 ||
                    //Forbid when if a layer and only in one level
                  !Enabled)  //forbid if a parent is on last level
                {
                    oCheckBox.Checked = false;
                    oCheckBox.Enabled = false;
                    oCaption.Enabled = false;
                    oCombo.Enabled = false;
                    Enabled = false;
                }
                else
                {
                    oCheckBox.Enabled = true;
                    oCaption.Enabled = true;
                    oCombo.Enabled = true;

                }

                // The box reflects whether the combo holds a non-default selection, not the
                // parameter value directly.
                oCheckBox.Checked = IsAssigned;
            }
            else
            {
                oCheckBox.Checked = false;
                oCheckBox.Enabled = false;
                oCombo.Enabled = false;
            }
        }
        /// <summary>
        /// Places the check box 6 px from the left, or 4 px from the right edge in right-to-left
        /// layouts. It is centred with integer division: Height 30 and box height 13 give top 8.
        /// </summary>
        protected Point CheckBoxLocation
        {
            get
            {
                int left = 6;
                int top = (Height - oCheckBox.Height) / 2;

                if (IsRightToLeft())
                {
                    left = Width - oCheckBox.Width - 4;
                }

                return new Point(left, top);
            }
        }
        /// <summary>
        /// Runs an undoable unassign only when the parameter holds a value. It always clears the
        /// combo and recalculates, so the view is reset even if nothing was assigned.
        /// </summary>
        internal void TriggerUnassign()
        {
            ParameterDocument parameterDocument = ParentDocument;
            if (parameterDocument.Parameter.IsAssigned)
            {
                UnAssignParameterCommand cmdUnAssign = (UnAssignParameterCommand)
                  parameterDocument.CreateContextCommand("UnAssignParameter");
                cmdUnAssign.SupportUndo = true;
                cmdUnAssign.Execute();
            }
            oCombo.ClearSelection();

            RecalcEditor();
            ParentElement.Invalidate();
        }
        /// <summary>
        /// A null level is treated as unassignment. Otherwise an undoable assign runs only if the
        /// parameter is unassigned or holds a level with a different UniqueID, so reselecting the
        /// current level executes no command; the combo itself is not touched here.
        /// </summary>
        internal void TriggerAssign(ILevel level)
        {
            if (level == null)
            {
                TriggerUnassign();
            }
            else
            {
                ParameterDocument parameterDocument = ParentDocument;
                AssignableCollection assignable = new AssignableCollection();
                assignable.Add(level);

                if (!parameterDocument.Parameter.IsAssigned ||
                  (parameterDocument.Parameter.IsAssigned && !parameterDocument.Parameter.Value.AsIAssignable.UniqueID.Equals(level.UniqueID)))
                {
                    AssignParameterCommand cmdAssign = (AssignParameterCommand)parameterDocument.CreateContextCommand("AssignParameter");
                    cmdAssign.SupportUndo = true;
                    cmdAssign.Execute(assignable);
                }
            }
            ParentElement.Invalidate();
        }
        internal SlicerDocument ParentSlicerDocument
        {
            // Looks up the parent element's document by its EID in the environment's RDT; the as
            // cast yields null if that document is not a SlicerDocument.
            get { return oEnv.RDT.GetDocument(oParent.EID) as SlicerDocument; }
        }
        protected override void OnEnableChanged(EventArgs e)
        {
            base.OnEnableChanged(e);
            // Enabling the editor re-runs the From-based checks, which can switch it straight back
            // off.
            RecalcEditor();
        }
        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            // The combo is created in InitEditorElement, so a size change that arrives before it
            // exists is ignored.
            if (oCombo == null)
                return;

            int left = EdgeAlignedX(oCombo.Width);
            oCombo.X = left;
        }
        public override ItemsCollection ContextMenu
        {
            get
            {
                // This editor offers no context-menu items; an empty collection is returned.
                ItemsCollection baseItems = new ItemsCollection();
                return baseItems;
            }
        }
        public override EditorTypes EditorType
        {
            get { return EditorTypes.RestrictToLevels; }
        }

        public override bool IsAssigned
        {
            get
            {
                // Assigned means the combo shows something other than the default "..." selection
                // set in InitEditorElement.
                return !oCombo.IsDefaultAssigned;
            }
        }
        /// <summary>
        /// Mirrors an unassigned parameter: it clears the combo, tells the From editor its level
        /// restriction is gone, and recalculates enabled states. No command is executed here.
        /// </summary>
        public override void UnAssign()
        {
            oCombo.ClearSelection();

            FromEditor from = ParentElement.GetEditor("From") as FromEditor;
            from.TriggerLevelUnAssignment();

            RecalcEditor();
            Invalidate();
        }
        public override void Assign(object[] values, ICommand cmd)
        {
            oCombo.ClearSelection();

            Parameter parameter = ParentDocument.Parameter;
            IDimension dim = null;
            // A variable-bound value is shown as the variable caption followed by the parameter
            // caption, with the parameter icon and tagged by UniqueID. Its dimensionality is what
            // the From editor receives.
            if (parameter.Value.IsVariableAssigned)
            {
                LevelVariable variable = (LevelVariable)parameter.Value.GetActualValues[0];
                oCombo.ResetSelection(new SIComboContainerItem(
                  variable.Caption + " " + cParameterCaption, InformationSharingImages.GetImage(
                  InformationSharingImageTypes.ParameterSmall), variable.UniqueID));
                dim = variable.Dimensionality;
            }
            else
            {
                // For a direct value the dimension comes from the parent slicer. An empty value
                // array is handled as unassignment and returns before the From editor is told of
                // any assignment.
                dim = ParentSlicerDocument.Slicer.Dimensionality;
                if (values.Length == 0)
                {
                    UnAssign();
                    return;
                }
                ILevel level = values[0] as ILevel;
                // Only the first value is shown; its UniqueName becomes the item tag that the
                // drop-down and the selection handler match on.
                oCombo.ResetSelection(new SIComboContainerItem(
                  level.Caption, ISImages.GetLevelImageSmall(level), level.UniqueName));
            }

            FromEditor from = ParentElement.GetEditor("From") as FromEditor;
            from.TriggerLevelAssignment(dim);

            RecalcEditor();
            Invalidate();
        }
        protected override void InitEditorElement(ParameterizedElementBase parent)
        {
            oCombo = new SIComboContainer(oCanvas);
            oCombo.MinWidth = cComboWidth;
            oCombo.ClearDropDownElementWhenComboClosed = true;
            // IsAssigned compares against this default item, so it must be set before any
            // selection is made.
            oCombo.DefaultSelection = new SIComboContainerItem("...");
            oCombo.BackColor = cElementsBackColor;
            oCombo.MouseOverBackColor = cElementHoverColor;
            oCombo.BorderPen = oCombo.MouseOverPen = CPens.XPPanelBorder;

            //It is important to assign the view
            ComboContainerMultiLineView cmbView = new ComboContainerMultiLineView(oCanvas);
            cmbView.LineCreator = new TextAndImageLineCreator(cmbView);
            oCombo.View = cmbView;

            // The height leaves 4 px above and below the combo. The combo sits 2 px from the left
            // in right-to-left layouts, otherwise 4 px from the right edge: Width 200 gives X =
            // 200 - 80 - 4 = 116.
            Height = oCombo.Height + 8;
            oCombo.Width = cComboWidth;
            if (IsRightToLeft())
            {
                oCombo.X = 2;
            }
            else
            {
                oCombo.X = Width - cComboWidth - 4;
            }
            oCombo.Y = (int)Math.Ceiling((float)(Height - oCombo.Height) / 2);
            oCombo.Anchor = AnchorType.Top | AnchorType.Right;

            // These handlers keep the parameter, the layout and the drop-down contents in step
            // with the combo.
            oCombo.SelectionChanged += oCombo_SelectionChanged;
            oCombo.SizeChanged += oCombo_SizeChanged;
            oCombo.BeforeDropDown += oCombo_BeforeDropDown;
            Add(oCombo);
        }
        public override void UpdateMinWidth()
        {
            if (oFreezed)
            {
                return;
            }
            // Sums caption position and width, a 16 px gap, the combo at no less than 80 px, and a
            // 4 px margin. Caption X 21 and width 60 give 21 + 60 + 16 + 80 + 4 = 181, and the
            // parent is told only when the value changes.
            int minWidth = oCaption.X + oCaptionWidth + 16 + Math.Max(oCombo.MinWidth, cComboWidth) + 4;

            if (minWidth != oMinWidth)
            {
                oMinWidth = minWidth;
                ParentElement.UpdateMinimalWidth(oMinWidth, this);
            }
        }

        private void oCombo_BeforeDropDown(object sender, SIComboBeforeDropDownArgs e)
        {
            SlicerDocument parentDoc = ParentSlicerDocument;
            ISlicer parentSlicer = parentDoc.Slicer;

            IDimension dim = null;
            // With no dimensionality on the parent slicer there are no levels to offer, so the
            // drop-down is cancelled.
            if (parentSlicer.Dimensionality == null)
            {
                e.Cancel = true;
            }
            else
            {
                dim = parentSlicer.Dimensionality;
            }
            if (e.Cancel)
                return;

            //Load all child levels
            Parameter parameter = parentSlicer.Parameters["From"];
            // Without an assigned From operand, listing starts at level 0; otherwise it starts
            // just below the operand's deepest level, so a last ordinal of 1 gives startLevel 2.
            int startLevel = 0;
            if (parameter.IsAssigned)
            {
                ISlicer operandSlicer = ((ISlicer)(parameter.Value.AsIAssignable));
                LevelReadOnlyCollection operandLevels = operandSlicer.GetLevels();

                startLevel = (int)operandLevels[operandLevels.Count - 1].Ordinal + 1;
            }

            // The list is created on the first drop-down and reused afterwards.
            if (oCombo.DroppedDownElement == null)
            {
                oCombo.DroppedDownElement = new SIList(oCanvas);
            }

            string assignedLevelName = null;
            SIList list = (SIList)oCombo.DroppedDownElement;
            list.SetCanvas(base.Canvas);
            // The current item's tag is used to reselect the matching level in the rebuilt list.
            if (!oCombo.SelectedItems.IsEmpty)
            {
                assignedLevelName = (string)oCombo.SelectedItems[0].Tag;
            }
            list.BeginUpdate();
            {
                list.ClearSelection();
                // Every listed level uses the same small image, taken from the dimension.
                Image img = ISImages.GetLevelImageSmall(dim);
                for (int i = startLevel; i < dim.Levels.Count; i++)
                {

                    list.Items.Add(dim.Levels[i].Caption, img, dim.Levels[i].UniqueName);
                    if (assignedLevelName != null && assignedLevelName.Equals(dim.Levels[i].UniqueName))
                    {
                        list.Items.LastItem.Select();
                    }
                }
            }
            list.EndUpdate();
        }
        private void oCombo_SelectionChanged(object sender, SIComboSelectionChangedEventArgs e)
        {
            Invalidate();

            ParameterDocument parameterDocument = ParentDocument;
            DataSource ds = ParentSlicerDocument.DataSourceDocument.DataSource;

            // Only a level-collection parameter is written back; for other value types the handler
            // just repaints and updates the minimum width.
            if (parameterDocument.Parameter.ValueType == ParameterValueTypes.ILevelCollection)
            {
                AssignableCollection assignable = new AssignableCollection();

                bool nullLevelsFound = false;
                for (int i = 0; i < oCombo.SelectedItems.Count; i++)
                {
                    // Each tag is a level unique name resolved through the data source. An item
                    // without a tag stops the loop, and that or an empty selection runs an
                    // undoable unassign instead of an assign.
                    object levelUName = oCombo.SelectedItems[i].Tag;
                    if (levelUName == null)
                    {
                        nullLevelsFound = true;
                        break;
                    }
                    assignable.Add(ds.FindLevelByUniqueName((string)levelUName));
                }

                if (assignable.Count == 0 || nullLevelsFound)
                {
                    UnAssignParameterCommand cmdUnAssign = (UnAssignParameterCommand)
                      parameterDocument.CreateContextCommand("UnAssignParameter");
                    cmdUnAssign.SupportUndo = true;
                    cmdUnAssign.Execute();
                }
                else
                {
                    AssignParameterCommand cmdAssign = (AssignParameterCommand)parameterDocument.CreateContextCommand("AssignParameter");
                    cmdAssign.SupportUndo = true;
                    cmdAssign.Execute(assignable);
                }
            }
            UpdateMinWidth();
        }
        private void oCombo_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A change in height alone needs no realignment.
            if (e.NewSize.Width == e.PreviousSize.Width)
            {
                return;
            }
            int left = EdgeAlignedX(oCombo.Width);
            oCombo.X = left;
            UpdateMinWidth();
        }

        private void oCheckBox_CheckChanged(object sender, EventArgs e)
        {
            FromEditor from = ParentElement.GetEditor("From") as FromEditor;
            // Reads the levels of the slicer held by the From editor's parameter. Ticking assigns
            // the level just below its deepest ordinal, so a last ordinal of 0 assigns Levels[1].
            LevelReadOnlyCollection levels = ((ISlicer)from.ParentDocument.Parameter.Value.AsIAssignable).GetLevels();

            if (oCheckBox.Checked)
            {
                TriggerAssign(ParentSlicerDocument.Slicer.Dimensionality.Levels[levels[levels.Count - 1].Ordinal + 1]);
            }
            else
            {
                TriggerUnassign();
            }
        }
        private void oCaption_MouseDownOnText(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A click on the caption does nothing while the box is locked.
            if (!oCheckBox.Enabled)
            {
                return;
            }
            oCheckBox.Checked = !oCheckBox.Checked;
            // After flipping the state, the check handler is called directly so the assignment
            // follows the new value.
            oCheckBox_CheckChanged(oCheckBox, new EventArgs());
        }

    }
}
