/*
 * Shows the measure currently assigned to a parent MeasuredValueSummeryElement and lets the user
 * replace it, either by picking from a drop-down tree or by dragging a measure onto the combo.
 * Before each drop-down the tree is rebuilt from the data source's first measure dimension and the
 * cached calculated measures, and the current measure is selected in it. Drag-and-drop works
 * through shared state: AllowDrop decides whether a measure can be taken from the drag data and
 * stores it in oDraggedMeasure. DragEnter then previews it and remembers the old selection in
 * oPreviousItem, DragLeave restores that selection, and DragDrop hands the measure to the parent.
 * DrawObjectBorder reads oDraggedMeasure to highlight the combo while a usable measure is over it.
 */
#region using

using System;
using System.Drawing;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization;
using LanveRel.InformationSourceManager;
using LanveRel.RepositoryServices;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;
using Prism.Runtime.Common.DragAndDrop;

using IMetadataElement = Prism.Libraries.QuestionComposition.Data.IMetadataElement;
using TreeNode = LanveRel.Visualization.Canvas.GraphicElements.TreeNode;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Common.Collections;
#endregion

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
    public class MeasuredValueMeasuresCombo : SIComboContainer, IDropable
    {
        #region internal

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal MeasuredValueMeasuresCombo(Canvas canvas)
            : base(canvas)
        {
            // Items are drawn by a multi-line view whose lines show both text and an image.
            ComboContainerMultiLineView multiView = new ComboContainerMultiLineView(oCanvas);
            multiView.LineCreator = new TextAndImageLineCreator(multiView);
            View = multiView;

            AutoScale = false;
            Anchor = AnchorType.Left | AnchorType.Top | AnchorType.Right;
            VerticalPadding = 1;
            // Keeping the dropped-down element after the combo closes lets OnBeforeDropDown reuse
            // the same tree instead of creating a new one each time.
            ClearDropDownElementWhenComboClosed = false;
            BackColor = GraphicEditorBase.cElementsBackColor;
            MouseOverBackColor = GraphicEditorBase.cElementHoverColor;
            // No built-in border pens are used; DrawObjectBorder paints the border itself.
            BorderPen = null;
            MouseOverPen = null;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Updates the combo's calculated measures sub-tree.
        /// </summary>
        /// <returns>True if the selected calculation was found in the list.</returns>
        private bool UpdateCalculatedMeasures(TreeNodes nodes, 
            Prism.Libraries.QuestionComposition.Data.IDimension measures,
            string dsdid,
            string selectedId)
        {
            // Rebuilds the given node list from the cache's sorted calculated measures for this
            // data source. The list is cleared first, so repeated calls do not pile up duplicates.
            MemberCollection calcs = MetadataCache.Instance.GetCalculatedMeasuresSorted(dsdid);
            nodes.Clear();
            bool retVal = false;

            for (int i = 0; i < calcs.Count; i ++)
            {
                // Each node's tag is a deep clone of the cached member, not the cached instance.
                TreeNode n = new TreeNode(
                    calcs[i].Caption, 
                    ISImages.GetCalculationImageSmall(calcs[i] as CalculatedMember),
                    calcs[i].DeepClone(true));
                nodes.Add(n);
                // Matching is by UniqueName; a null or empty selectedId never matches, so the
                // method then returns false.
                if (!string.IsNullOrEmpty(selectedId) && calcs[i].UniqueName.Equals(selectedId))
                {
                    retVal = true;
                    n.Select();
                }
            }

            return retVal;
        }

        #endregion

        #region public API

        public bool MeasureAssigned
        {
            // A measure counts as assigned as soon as any item is selected.
            get { return !SelectedItems.IsEmpty; }
        }

        public string MeasureCaption
        {
            get
            {
                if (!MeasureAssigned)
                    return null;
                // The caption comes from the first selected item; with no selection the property
                // returns null.
                return SelectedItems[0].Text;
            }
        }

        #endregion

        #region MeasuredValueMeasuresCombo

        #region Private members

        private IMember oDraggedMeasure = null;
        private SIComboContainerItem oPreviousItem = null;
        #endregion

        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
            // Without a MeasuredValueSummeryElement parent there is no scheme to take a pen from,
            // so no border is drawn.
            if (Parent == null)
            {
                return;
            }

            // The normal border uses the parent scheme's dark line. A 2-pixel black pen replaces
            // it while AllowDrop has accepted a dragged measure.
            Pen borderPen = Parent.SlicerEditorsHost.Scheme.LineDark1;
            if (oDraggedMeasure != null)
            {
                borderPen = CPens.GetPen(2, Color.Black);
            }

            eg.Graphics.DrawPath(borderPen, oGraphicsPath);
        }

        /// <summary>
        /// Gives a reference to 'this' object's parent.
        /// </summary>
        public MeasuredValueSummeryElement Parent
        {
            get
            {
                return base.Parent as MeasuredValueSummeryElement;
            }
            set
            {
                base.Parent = value;
            }
        }

        protected override void OnBeforeDropDown(SIComboBeforeDropDownArgs e)
        {
            base.OnBeforeDropDown(e);

            RepositoryDocument repDoc = RepositoryDocument.GetInstance();

            string dsdid = Parent.ParentSlicerDocument.DataSourceDID;

            SITree dropTree = null;

            // The tree is created on the first drop-down and reused afterwards. Its nodes are
            // cleared on every drop-down, so the list always reflects the current cache and data
            // source.
            if (DroppedDownElement == null)
            {
                dropTree = new SITree(oCanvas);
                dropTree.DisableHorizontalScrolling = true;
                dropTree.HostedWithinComboContainer = true;
                dropTree.DrawCheckBoxes = false;
                DroppedDownElement = dropTree;
            }
            else
            {
                dropTree = DroppedDownElement as SITree;
            }

            // BeginUpdate here is paired with EndUpdate near the end, so the tree is repainted
            // once after all nodes are added.
            dropTree.BeginUpdate();
            dropTree.Nodes.Clear();
            
            oCanvas.Cursor = Cursors.WaitCursor;

            // Only the first measure dimension of the slicer's data source is offered.
            Prism.Libraries.QuestionComposition.Data.IDimension measures = Parent.Slicer.DataSource.MeasureDimensions[0];

            bool wasExistingAssignmentFound = false;
            bool isDataSourceAbacus = ProvidersService.IsAbacusProvider(Parent.Slicer.DataSource);

            // Initialize current measure, use default if none is assigned
            IMember currentMeasure = measures.DefaultMember;
            
            // Starts from the dimension's default member. If an item is selected, its Tag is read
            // as the IMember to highlight instead.
            string currentMeasureUID = measures.DefaultMember.UniqueName;
            if (!SelectedItems.IsEmpty)
            {
                currentMeasure = SelectedItems[0].Tag as IMember;
                currentMeasureUID = currentMeasure.UniqueName;
            }

            // For an Abacus data source only the calculated measures are listed, at the top level.
            // Otherwise they go under a non-selectable folder node, followed by the visible
            // members of the first level.
            if (isDataSourceAbacus)
            {
                wasExistingAssignmentFound = UpdateCalculatedMeasures(dropTree.Nodes, measures, dsdid, currentMeasureUID);
            }
            else
            {
                TreeNode calcMeasures = new TreeNode(DimensionCalculationsNode.CalcMeasuresCaption,
                    RepositoryImages.FolderImage);
                calcMeasures.Selectable = false;
                wasExistingAssignmentFound = UpdateCalculatedMeasures(calcMeasures.Nodes, measures, dsdid, currentMeasureUID);
                dropTree.Nodes.Add(calcMeasures);

                for (int i = 0; i < measures.Levels[0].Members.Count; i ++)
                {
                    IMeasure currentMet = measures.Levels[0].Members[i] as IMeasure;

                    // Hidden measures are skipped. A hidden measure that is currently assigned is
                    // therefore not matched here and is added separately below.
                    if (!currentMet.Visible)
                        continue;
                    
                    TreeNode n = new TreeNode(currentMet.Caption, ISImages.GetMeasureImageSmall(currentMet), currentMet);
                    n.Type = TreeNodeType.Node;
                    dropTree.Nodes.Add(n);
                    if (currentMeasureUID != null && measures.Levels[0].Members[i].UniqueName.Equals(currentMeasureUID))
                    {
                        wasExistingAssignmentFound = true;
                        n.Select();
                    }
                }
                // Sorts the top-level nodes by caption once the folder and all measure nodes are
                // present.
                dropTree.Nodes.SortByCaption(1);
            }

            // The current measure may be missing from the list, for example when it is hidden or,
            // for Abacus, not a calculated measure. It then gets its own preselected node so the
            // user still sees what is assigned.
            if (currentMeasure != null && !wasExistingAssignmentFound)
            {
                TreeNode measureNode = new TreeNode(currentMeasure.Caption, ISImages.GetMemberImageSmall(currentMeasure), currentMeasure);

                measureNode.Type = TreeNodeType.Node;
                measureNode.Selected = true;
                // The extra node is inserted at index 1, after the first top-level node, or at
                // index 0 for Abacus, where it becomes the first node.
                int index = 1;
                if (isDataSourceAbacus)
                {
                    index = 0;
                }
                dropTree.Nodes.Insert(index, measureNode);
            }

            oCanvas.Cursor = Cursors.Default;
            
            dropTree.EndUpdate();
            // The width is recalculated after EndUpdate so the drop-down fits the longest new
            // caption.
            dropTree.RecalcWidth();
        }

        /// <summary>
        /// Puts back the selection saved by DragEnter and clears the drag state, so the border
        /// returns to the scheme pen.
        /// </summary>
        public void DragLeave()
        {
            if (oPreviousItem != null)
            {
                ResetSelection(oPreviousItem);
                Invalidate();
            }

            oPreviousItem = null;
            oDraggedMeasure = null;
        }

        /// <summary>
        /// A slicer was dragged check if it has only one measure inside, and if so - if it has only one measure inside permit dragging it.
        /// </summary>
        private void CheckForSlicerDrag(ISlicer input)
        {
            if (input != null)
            {
                MemberSlicer memberSlicer = input as MemberSlicer;
                if (memberSlicer != null)
                {
                    if (memberSlicer.Dimensionality != null && memberSlicer.Dimensionality.DimensionType == DimensionTypes.Measure && memberSlicer.Members.Count == 1)
                    {
                        oDraggedMeasure = memberSlicer.Members[0];
                    }
                }
            }
        }

        /// <summary>
        /// Resets the drag state, then looks for one measure in the drag data. It accepts a member
        /// of a measure dimension, a single slicer, a one-element slicer array, a Set or a
        /// one-element Set array; for sets, their Members are checked. Returns true only if a
        /// measure was found, so a slicer array of length two, for example, is refused.
        /// </summary>
        public bool AllowDrop(DragData dd, Point mousePos)
        {
            if (dd == null)
            {
                return false;
            }

            oDraggedMeasure = null;
            if (dd.Data is IMember)
            {
                IMember member = dd.Data as IMember;
                if (member.ParentDimension.DimensionType == DimensionTypes.Measure)
                {
                    oDraggedMeasure = member;
                }
            }
            else if (dd.Data is ISlicer)
            {
                CheckForSlicerDrag(dd.Data as ISlicer);
            }
            else if (dd.Data is ISlicer[])
            {
                ISlicer[] slicers = dd.Data as ISlicer[];
                if (slicers.Length == 1)
                {
                    CheckForSlicerDrag(slicers[0]);
                }
            }
            else if (dd.Data is Set)
            {
                CheckForSlicerDrag((dd.Data as Set).Members);
            }
            else if (dd.Data is Set[])
            {
                Set[] sets = dd.Data as Set[];
                if (sets.Length == 1)
                {
                    CheckForSlicerDrag(sets[0].Members);
                }
            } 

            return oDraggedMeasure != null;
        }

        /// <summary>
        /// Nothing changes while the drag moves over the combo; the preview is set once in
        /// DragEnter.
        /// </summary>
        public void DragOver(DragData dd, Point mousePos)
        {
        }

        /// <summary>
        /// Passes the accepted measure to the parent's TriggerMeasureUpdated. The saved previous
        /// item is then dropped rather than restored, so the previewed measure stays shown.
        /// </summary>
        public void DragDrop(DragData dd, Point mousePos)
        {
            if (oDraggedMeasure != null)
            {
                Parent.TriggerMeasureUpdated(oDraggedMeasure);
            }
            oPreviousItem = null;
            oDraggedMeasure = null;
        }

        /// <summary>
        /// Saves the current selection for DragLeave, then shows the dragged measure as the
        /// selected item. This relies on AllowDrop having set oDraggedMeasure first.
        /// </summary>
        public void DragEnter(DragData dd)
        {
            if (!SelectedItems.IsEmpty)
            {
                oPreviousItem = SelectedItems[0];
            }

            if (oDraggedMeasure != null)
            {
                ResetSelection(new SIComboContainerItem(oDraggedMeasure.Caption, ISImages.GetMemberImageSmall(oDraggedMeasure), oDraggedMeasure));
                Invalidate();
            }
        }

        #endregion
    }
}
