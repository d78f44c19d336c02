/*
 * A drop-down combo lets the user pick one information source from a flat, one-level tree built
 * from the manager document's list. While nothing is picked, it shows a placeholder item. A user
 * pick updates _selectedSource and raises SelectedInfosourceChanged. Setting InfoSource in code
 * selects the matching node, or clears the selection and field when none matches, and does not
 * raise the event. The tree is both the drop-down content and drawn on this control, so its canvas
 * is returned here when the drop-down closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using Prism.Runtime.Common.Drawing;

using TreeNode = LanveRel.Visualization.Canvas.GraphicElements.TreeNode;

namespace LanveRel.InformationSourceManager.Controls
{
    public class ISCombo : ElementContainer
    {
        #region Constants
        /// <summary>
        /// Text of the default item the combo displays whenever its selection is empty, including
        /// after the InfoSource setter clears it.
        /// </summary>
        const string _SelectDS = "Select Information Source..";
        #endregion

        #region Members
        SITree oDSTree;
        /// <summary>
        /// Information source currently shown as selected; null when nothing matched or nothing was
        /// picked.
        /// </summary>
        InformationSourceDocument _selectedSource;
        #endregion

        #region Constructors
        /// <summary>
        /// Builds and fills the tree immediately, with no design-mode check, so constructing the
        /// control needs the manager document to be available.
        /// </summary>
        public ISCombo()
            : base(SIElementType.Column)
        {
            this.BorderPen = new Pen(ThemedColors.ControlBorder, 1);
            SIComboContainer oCombo = this.Element as SIComboContainer;

            // make sure combo doesn't stand out anymore
            oCombo.FillMouseOverGradient = false;

            // default dataset
            oCombo.DefaultSelection = new SIComboContainerItem(_SelectDS);

            // scale and color
            oCombo.AutoScale = false;

            // line creater
            ComboContainerMultiLineView oView = new ComboContainerMultiLineView(this, new TextAndImageLineCreator());
            // The multi-line view uses a creator that draws each line with both image and text,
            // matching the image given to every node.
            oCombo.View = oView;

            // register selection event
            oCombo.SelectionChanged += new SIComboSelectionChangedHandler(siCombo_SelectionChanged);
            oCombo.DropDownChanged += new EventHandler(siCombo_DropDownChanged);

            // report same height
            this.Height = oCombo.Height;

            oDSTree = new SITree(this);
            oDSTree.DisplaySelection = false;
            oDSTree.HighlightEntireRow = true;
            oDSTree.ImageSize = new System.Drawing.Size(16, 16);
            oDSTree.NodeDistance = 8;
            oDSTree.RowHeight = 20;
            oCombo.DroppedDownElement = oDSTree;

            // recreate tree
            RecreateTree();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Public so callers can refresh the list after information sources change. All old nodes
        /// are removed, and one node per information source is added in list order with its
        /// document as Tag.
        /// </summary>
        public void RecreateTree()
        {
            InformationSourceManagerDocument isManager = InformationSourceManagerDocument.GetManager();
            this.oDSTree.BeginUpdate();
            this.oDSTree.Nodes.Clear();
            SIComboContainer oCombo = this.Combo;

            TreeNode isnode;
            System.Collections.Generic.List<InformationSourceDocument> infosources = isManager.Infosources;

            for (int i = 0; i < infosources.Count; i++)
            {
                isnode = new TreeNode(infosources[i].Title, ISImages.GetISImagesmall(infosources[i]), infosources[i]);
                this.oDSTree.Nodes.Add(isnode);
            }

            this.oDSTree.EndUpdate();
        }
        #endregion

        #region Events

        public event EventHandler SelectedInfosourceChanged;
        #endregion

        #region Properties
        public SIComboContainer Combo
        {
            get
            {
                return this.Element as SIComboContainer;
            }
        }

        /// <summary>
        /// Setter looks up the node whose Tag is the given document. A match is selected in the
        /// tree and in the combo; anything else, null included, resets the field to null and shows
        /// the placeholder.
        /// </summary>
        public InformationSourceDocument InfoSource
        {
            get { return _selectedSource; }
            set
            {
                _selectedSource = value;

                InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();
                TreeNode isnode = null;
                for (int i = 0; i < oDSTree.Nodes.Count; i++)
                {
                    // The cast to object makes this a reference comparison, so only the very
                    // instance placed in the tree matches.
                    if (oDSTree.Nodes[i].Tag == (object)_selectedSource)
                    {
                        isnode = oDSTree.Nodes[i];
                        break;
                    }
                }

                if (isnode != null)
                {
                    isnode.Select();
                    Combo.ResetSelection(isnode);
                }
                else
                {
                    _selectedSource = null;
                    Combo.ClearSelection();
                }

                // Repaints so the new selection or placeholder shows at once.
                Invalidate();
            }
        }
        #endregion

        /// <summary>
        /// A click while the drop-down is open only closes it and is not passed to the base
        /// handler.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Combo.IsDroppedDown)
                Combo.PullUp();
            else
                base.OnMouseDown(e);
        }

        private void siCombo_SelectionChanged(object sender, SIComboSelectionChangedEventArgs e)
        {
            // hack to get rid of sitree mouse events
            oDSTree.TriggerMouseLeave(new EventArgs());

            // Only the first selected item is used; a Tag that is not an InformationSourceDocument
            // yields null.
            _selectedSource = e.Items[0].Tag as InformationSourceDocument;

            if (this.SelectedInfosourceChanged != null)
                this.SelectedInfosourceChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// When the drop-down has just closed, the tree's canvas is set back to this control.
        /// </summary>
        private void siCombo_DropDownChanged(object sender, EventArgs e)
        {
            SIComboContainer oCombo = this.Element as SIComboContainer;

            if (!oCombo.IsDroppedDown)
            {
                oDSTree.SetCanvas(this);
            }
        }
    }
}
