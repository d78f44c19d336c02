/*
 * A drop-down combo lets the user pick one data source from a two-level tree of information
 * sources and their data sources. The tree is built when the control is constructed (skipped in
 * design mode), or rebuilt by RecreateTree from the manager document's current list. The pick is
 * held in _selectedSource and reported through SelectedDatasourceChanged. Whether the user clicks
 * a data source node in the drop-down or code sets DataSource, the same field is updated and the
 * same event is raised. The tree is both the drop-down content and a child drawn on this control,
 * so its canvas is handed back when the drop-down closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;

using Canvas = LanveRel.Visualization.Canvas.Canvas;
using Element = LanveRel.Visualization.Canvas.GraphicElements.GraphicElementBase;
using SIComboContainer = LanveRel.Visualization.Canvas.GraphicElements.ComboContainer.SIComboContainer;
using ComboContainerMultiLineView = LanveRel.Visualization.Canvas.GraphicElements.ComboContainer.ComboContainerMultiLineView;
using ElementContainer = LanveRel.Visualization.Canvas.ElementContainer;
using SIComboSelectionChangedEventArgs = LanveRel.Visualization.Canvas.Common.SIComboSelectionChangedEventArgs;
using SITree = LanveRel.Visualization.Canvas.GraphicElements.SITree;
using TextLineCreator = LanveRel.Visualization.Canvas.GraphicElements.ComboContainer.TextLineCreator;
using TreeNode = LanveRel.Visualization.Canvas.GraphicElements.TreeNode;

namespace LanveRel.InformationSourceManager.Controls
{
    public class DSCombo : ElementContainer
    {
        #region Members
        /// <summary>
        /// Tree shown as the combo's drop-down; each node's Tag holds the document it represents,
        /// and the selection code finds nodes by comparing those Tags by reference.
        /// </summary>
        SITree oDSTree;
        /// <summary>
        /// Data source document last chosen by the user or through DataSource; null until one of
        /// those happens.
        /// </summary>
        DataSourceDocument _selectedSource;

        #endregion

        #region Constructors
        /// <summary>
        /// Setup order matters: the view and event handlers are attached to the combo first, then
        /// the tree is configured and made the drop-down element, and only then filled.
        /// </summary>
        public DSCombo()
            : base(Visualization.Canvas.Common.SIElementType.Column)
        {
            this.BorderPen = new Pen(ThemedColors.ControlBorder, 1);
            // Relies on the base constructor having created an SIComboContainer as Element; the
            // Combo property and both handlers make the same assumption.
            SIComboContainer oCombo = this.Element as SIComboContainer;

            // make sure combo doesn't stand out anymore
            oCombo.FillMouseOverGradient = false;

            // scale and color
            oCombo.AutoScale = false;

            // line creater
            ComboContainerMultiLineView oView = new ComboContainerMultiLineView(this, new TextLineCreator());
            oCombo.View = oView;

            // register selection event
            oCombo.SelectionChanged += new Visualization.Canvas.Common.SIComboSelectionChangedHandler(siCombo_SelectionChanged);
            oCombo.DropDownChanged += new EventHandler(siCombo_DropDownChanged);

            // report same height
            this.Height = oCombo.Height;

            // The tree is created with this control as its canvas, the same canvas it is reset to
            // whenever the drop-down closes.
            oDSTree = new SITree(this);
            oDSTree.DisplaySelection = false;
            oDSTree.HighlightEntireRow = true;
            oDSTree.ImageSize = new System.Drawing.Size(16, 16);
            oDSTree.NodeDistance = 8;
            oDSTree.RowHeight = 20;
            // From here on, opening the combo shows this tree instead of a plain item list.
            oCombo.DroppedDownElement = oDSTree;

            // recreate tree
            if (!this.DesignMode)
                RecreateTree();
        }

        /// <summary>
        /// Adds one child per data source in list order, with its title and small image, and stores
        /// the document itself in Tag so the DataSource setter can find it by reference.
        /// </summary>
        private void CreateDataSourceNodes(InformationSourceDocument isdoc, TreeNode isnode)
        {
            List<DataSourceDocument> datasources = isdoc.Datasources;
            for (int j = 0; j < datasources.Count; j++)
            {
                isnode.Nodes.Add(new TreeNode(datasources[j].Title, ISImages.GetDataSourceImageSmall(datasources[j]), datasources[j]));
            }
        }

        /// <summary>
        /// Discards all existing nodes and rebuilds both levels; BeginUpdate/EndUpdate keep the
        /// tree from redrawing once per added node. _selectedSource is left as it was.
        /// </summary>
        protected void RecreateTree()
        {
            InformationSourceManagerDocument isManager = InformationSourceManagerDocument.GetManager();

            this.oDSTree.BeginUpdate();
            this.oDSTree.Nodes.Clear();
            SIComboContainer oCombo = this.Combo;

            TreeNode isnode;

            List<InformationSourceDocument> infosources = isManager.Infosources;
            for (int i = 0; i < infosources.Count; i++)
            {
                isnode = new TreeNode(infosources[i].Title, ISImages.GetISImagesmall(infosources[i]), infosources[i]);
                // Information source rows are headers only, so a pick always lands on a data
                // source node, whose Tag the selection handler reads as a DataSourceDocument.
                isnode.Selectable = false;

                CreateDataSourceNodes(infosources[i], isnode);

                this.oDSTree.Nodes.Add(isnode);
            }

            this.oDSTree.EndUpdate();
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised both after a user pick in the drop-down and after every assignment to DataSource.
        /// </summary>
        public event EventHandler SelectedDatasourceChanged;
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
        /// Getter returns the DataSource wrapped by the selected document, or null while nothing is
        /// selected.
        /// </summary>
        public Prism.Libraries.QuestionComposition.Data.DataSource DataSource
        {
            get
            {
                if (_selectedSource != null)
                {
                    return _selectedSource.DataSource;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Null is rejected; there is no way to clear the selection through this property.
                if (value == null)
                    throw Exceptions.NullReference("datasource");

                InformationSourceManagerDocument isManager = InformationSourceManagerDocument.GetManager();
                // The manager maps the raw data source to its document, whose Parent is the
                // information source node to look for.
                _selectedSource = isManager.GetDataSource(value);

                TreeNode isnode = null;
                // Only top-level nodes are searched, since parents are always information sources.
                for (int i = 0; i < oDSTree.Nodes.Count; i++)
                {
                    if (oDSTree.Nodes[i].Tag == _selectedSource.Parent)
                    {
                        isnode = oDSTree.Nodes[i];
                        break;
                    }
                }

                // If no parent node matches, nothing is selected in the tree, yet _selectedSource
                // keeps the new value and the event below still fires.
                if (isnode != null)
                {
                    isnode.Expand();

                    for (int i = 0; i < isnode.Nodes.Count; i++)
                    {
                        if (isnode.Nodes[i].Tag == _selectedSource)
                        {
                            isnode.Nodes[i].Select();
                            (this.Element as SIComboContainer).ResetSelection(isnode.Nodes[i]);
                            break;
                        }
                    }
                }

                if (SelectedDatasourceChanged != null)
                    SelectedDatasourceChanged(this, EventArgs.Empty);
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

            // Only the first selected item is used; the "as" cast gives null if its Tag is not a
            // DataSourceDocument.
            _selectedSource = e.Items[0].Tag as DataSourceDocument;

            if (this.SelectedDatasourceChanged != null)
                this.SelectedDatasourceChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// When the drop-down has just closed, the tree is returned to this control as its canvas.
        /// </summary>
        private void siCombo_DropDownChanged(object sender, EventArgs e)
        {
            SIComboContainer oCombo = this.Element as SIComboContainer;

            if (!oCombo.IsDroppedDown)
                oDSTree.SetCanvas(this);
        }
    }
}
