/*
 * Hosts a drag-and-drop editor with four trees (rows, columns, background, measures) that shows
 * the data layout of one selected widget and writes edits back to it. Loading goes through the
 * Widget setter. SetWidget moves the call to the UI thread and clears the view. Then either
 * SetWidgetV2 (for non-hybrid V2 widgets) or the legacy path fills oEditorPanels, oPanels,
 * Datasource and the relationship map, and calls UpdateView to load each tree. The trees report
 * edits through the Invoke* methods, which mark _dataChanged, keep the measures tree in step with
 * the measure set in rows or columns, and in auto-update mode call UpdateWidget. UpdateWidget
 * pushes the panels back through a batch command, or rewrites a V2 widget's panels, and then
 * reloads the editor from the widget while _updatingWidget blocks reloads in between.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using LanveRel.Visualization.CustomControls;
using Prism.Runtime.AES;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Runtime.Common;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Commands;
using Prism.Runtime.Common.Resources;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Relationships;
using LanveRel.InformationSharing.UI;
using LanveRel.InformationSharing.UI.DataEditor;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Drawing;
using DataTable = System.Data.DataTable;

using System.Linq;



namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
    /// <summary>
    /// Summary description for WidgetDataEditorControl.
    /// </summary>
    public class WidgetDataEditorControl : Control
    {

        #region CTOR

        /// <summary>
        /// Default CTOR
        /// </summary>
        public WidgetDataEditorControl(Prism.Runtime.AES.Host.Environment env)
            : base()
        {
            // These styles make the control paint itself double-buffered on a transparent
            // background; they are set before any child control is created.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ContainerControl, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);

            this.BackColor = Color.Transparent;

            // InitializeComponent creates the header label, buttons, check box and empty label, so
            // it has to run before the lines below touch oHeaderLabel, _emptyLabel or btnUpdate.
            InitializeComponent();

            this.oEnv = env;
            // Each tree gets this control as owner; the Invoke* methods and IsDLEDrag identify a
            // tree by comparing it against these four instances.
            this.oRowsTree = new DLESetsTree(this, PanelType.Rows);
            this.oRowsTree.Name = "ROWS";
            this.oColumnsTree = new DLESetsTree(this, PanelType.Columns);
            this.oColumnsTree.Name = "COLUMNS";
            this.oBackgroundTree = new DLESetsTree(this, PanelType.Background);
            this.oBackgroundTree.Name = "BACKGROUND";
            this.oMeasuresTree = new DLEMembersTree(this, PanelType.Measures);
            this.oMeasuresTree.Name = "MEASURES";
            // The measures tree only takes members of measure-type dimensions; its
            // SupportedDimension itself is set later by the Datasource setter.
            this.oMeasuresTree.SupportedDimensionType = DimensionTypes.Measure;

            this.oRowsLabel = new Label();
            this.oRowsLabel.AutoSize = true;
            this.oRowsLabel.Text = "Rows";
            this.oRowsLabel.Font = new Font("Microsoft Sans Serif", 8.0f);
            this.oRowsLabel.BackColor = Color.Transparent;
            this.oColumnsLabel = new Label();
            this.oColumnsLabel.AutoSize = true;
            this.oColumnsLabel.Text = "Columns";
            this.oColumnsLabel.Font = new Font("Microsoft Sans Serif", 8.0f);
            this.oColumnsLabel.BackColor = Color.Transparent;
            this.oBackgroundLabel = new Label();
            this.oBackgroundLabel.AutoSize = true;
            this.oBackgroundLabel.Text = "Background";
            this.oBackgroundLabel.Font = new Font("Microsoft Sans Serif", 8.0f);
            this.oBackgroundLabel.BackColor = Color.Transparent;
            this.oMeasuresLabel = new Label();
            this.oMeasuresLabel.AutoSize = true;
            this.oMeasuresLabel.Text = "Measures";
            this.oMeasuresLabel.Font = new Font("Microsoft Sans Serif", 8.0f);
            this.oMeasuresLabel.BackColor = Color.Transparent;
            this.oHeaderLabel.Location = new Point(PANEL_MARGIN, 5);

            this.Controls.AddRange(new Control[] { this.oRowsTree,
                                                   this.oColumnsTree,
                                                   this.oBackgroundTree,
                                                   this.oMeasuresTree,
                                                   this.oRowsLabel,
                                                   this.oColumnsLabel,
                                                   this.oBackgroundLabel,
                                                   this.oMeasuresLabel});

            // The header text comes from the shared resource table and replaces the designer
            // default.
            this.oHeaderLabel.Text = ResourceExtractor.GetString("Prism.RunTime.Common.Resources.UI.ElementsView.DataLayoutEditor", "MAIN_HEADER");
            // The empty-state label starts visible and on top; RecalcControlsLayout stretches it
            // over the whole control, and the loaders show it only while oEditorPanels is null.
            this._emptyLabel.BringToFront();
            this._emptyLabel.Location = Point.Empty;
            this._emptyLabel.Visible = true;
            this._emptyLabel.TextAlign = ContentAlignment.MiddleCenter;
            // The starting enabled state follows the stored AutoRefresh setting;
            // RefreshUpdateButtonEnabledState recomputes it whenever a widget is loaded.
            btnUpdate.Enabled = Settings.AutoRefresh;

            // ClearView resets oPanels to None, so RecalcControlsVisibility hides all four trees
            // and their labels until a widget with panels is loaded.
            this.ClearView();
            this.RecalcControlsVisibility();

        }

        #endregion

        #region IDisposable

        /// <summary>
        /// cleans up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the four trees and the environment reference are released here; the base class
            // disposes the remaining child controls held in Controls.
            if (disposing)
            {
                if (oRowsTree != null)
                {
                    oRowsTree.Dispose();
                    oRowsTree = null;
                }
                if (oColumnsTree != null)
                {
                    oColumnsTree.Dispose();
                    oColumnsTree = null;
                }
                if (oBackgroundTree != null)
                {
                    oBackgroundTree.Dispose();
                    oBackgroundTree = null;
                }
                if (oMeasuresTree != null)
                {
                    oMeasuresTree.Dispose();
                    oMeasuresTree = null;
                }
                oEnv = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Internal


        /// <summary>
        /// Inset in pixels that RecalcControlsLayout uses for outer margins and for the gaps
        /// between trees.
        /// </summary>
        private const int PANEL_MARGIN = 4;
        /// <summary>
        /// Maps a single panel flag to its tree. Any other value, including None or a combined mask
        /// such as Rows | Columns, yields null.
        /// </summary>
        private DLETree TreeFromPanel(PanelType panel)
        {
            DLETree oReturn = null;
            if (panel == PanelType.Rows)
            {
                oReturn = this.oRowsTree;
            }
            else if (panel == PanelType.Columns)
            {
                oReturn = this.oColumnsTree;
            }
            else if (panel == PanelType.Background)
            {
                oReturn = this.oBackgroundTree;
            }
            else if (panel == PanelType.Measures)
            {
                oReturn = this.oMeasuresTree;
            }
            return oReturn;
        }

        /// <summary>
        /// Builds the panel bit mask by OR-ing the Type of every entry in oEditorPanels, so
        /// oEditorPanels must be assigned before this call, as both loaders do. Example: panels
        /// Rows and Measures give Rows | Measures; an empty array gives None.
        /// </summary>
        private PanelType GetPanelTypes(LanveRel.IntelliAppServices.WidgetPanel[] panels)
        {
            PanelType oReturn = PanelType.None;
            for (int i = 0; i < this.oEditorPanels.Length; i++)
            {
                oReturn |= this.oEditorPanels[i].Type;
            }
            return oReturn;
        }

        /// <summary>
        /// For each entry in panels, copies CanBeEmpty and HeaderCaption from the first panel of
        /// the same type in widget.Panels; entries with no matching type keep their values. The
        /// legacy loader calls this when the selected widget is linked, so the link source supplies
        /// the sets while the selected widget supplies captions and required flags.
        /// </summary>
        private void UpdatePanels(LanveRel.IntelliAppServices.WidgetPanel[] panels, LanveRel.IntelliAppServices.IWidget widget)
        {
            //replace the panel settings with the ones from the given widget where the panel types match

            LanveRel.IntelliAppServices.WidgetPanel[] sourcePanels = widget.Panels;
            for (int i = 0; i < panels.Length; i++)
            {
                for (int j = 0; j < sourcePanels.Length; j++)
                {
                    if (panels[i].Type == sourcePanels[j].Type)
                    {
                        panels[i].CanBeEmpty = sourcePanels[j].CanBeEmpty;
                        panels[i].HeaderCaption = sourcePanels[j].HeaderCaption;
                        break;
                    }

                }
            }
        }

        /// <summary>
        /// Gets the relationship registered for the given dimensionality, limited to the panel
        /// the relationship outputs to on the loaded widget.
        /// </summary>
        /// <param name="dim">The dimensionality's dataset from which the relationship is being queried.</param>
        /// <param name="panel"> The panel which will hold this relationship.</param>
        /// <returns>Null if no relationship for the input dataset exists</returns>
        internal LanveRel.IntelliAppServices.Relationships.WidgetToWidgetRelationship TryGetRelationship(Prism.Libraries.QuestionComposition.Data.IDimension dim, PanelType panel)
        {
            // A null dimension never has a relationship.
            if (dim == null)
                return null;

            LanveRel.IntelliAppServices.Relationships.WidgetToWidgetRelationship oReturn = null;
            // A missing key leaves oReturn null. When a legacy widget is loaded, a relationship
            // whose output axis for that widget's DID differs from the requested panel is
            // discarded. Example: a relationship that feeds Background is not returned for a Rows
            // query.
            this._relationships.TryGetValue(dim, out oReturn);

            //Ensure the return is about the same widget we are modifying now
            if (this._widget != null && oReturn != null && oReturn.Outputs[this._widget.DID].Axis != panel)
                oReturn = null;

            return oReturn;
        }

        /// <summary>
        /// True only when the drag started from one of this editor's four trees.
        /// </summary>
        internal bool IsDLEDrag(DragData ddata)
        {
            return (ddata.DragSource == this.oRowsTree || ddata.DragSource == this.oColumnsTree ||
                ddata.DragSource == this.oMeasuresTree || ddata.DragSource == this.oBackgroundTree);
        }

        /// <summary>  Determines whether the dimensionality is held by the opposite rows or columns tree.  </summary>
        /// <param name="dim">The dimensionality to be checked for existence in the other trees</param>
        /// <param name="ct">The tree the dimensionality belongs to</param>
        /// <returns> <c>true</c> if the dimensionality exists in the other tree, otherwise <c>false</c>.</returns>
        internal bool ContainesDimentionalityOnOtherTrees(IDimension dim, DLETree ct)
        {
            // Only rows and columns are checked against each other. For the background tree, the
            // measures tree or any other tree the result is false.
            bool oReturn = false;
            if (ct != this.oBackgroundTree)
            {
                if (ct == this.oRowsTree)
                    oReturn = (this.oColumnsTree.HasDimensionality(dim));
                else if (ct == this.oColumnsTree)
                    oReturn = (this.oRowsTree.HasDimensionality(dim));
            }
            return oReturn;
        }

        internal void RefreshUpdateButtonEnabledState()
        {
            // In auto-update mode the button stays disabled, since the Invoke* methods push edits
            // themselves. In manual mode it is enabled only while AllowUpdate holds, that is,
            // while no visible required panel is empty.
            bool oEnabled = false;
            if (this.AutoUpdate == false)
            {
                // enable the update button only when the widget can be updated
                oEnabled = (this.AllowUpdate == true);
            }
            this.btnUpdate.Enabled = oEnabled;
        }

        internal void InvokeMembersAdded(DLEMembersTree tree, int index, List<IMember> members, bool update)
        {
            // A null or empty list returns before _dataChanged is set, so nothing is marked as
            // changed.
            if (members == null || members.Count == 0)
                return;

            this._dataChanged = true;
            // The first member's data source becomes the editor's data source when none is set
            // yet; through the setter this also fixes the measures tree's supported dimension.
            if (this.Datasource == null)
                this.Datasource = InformationSourceManagerDocument.GetManager().GetDataSource(members[0].ParentDataSource);
            // Members dropped on the measures tree are mirrored as one custom-group set of all
            // current measures into whichever of rows or columns already holds the measure
            // dimension, with rows checked first. If neither holds it, the set is added to columns
            // when that tree is loaded; otherwise it is placed nowhere.
            if (tree == this.oMeasuresTree)
            {
                var oSet = new Set(tree.Members);
                oSet.IsCustomGroup = true;


                if (this.oRowsTree.IsLoaded && this.oRowsTree.HasDimensionality(this.oMeasuresTree.SupportedDimension))
                    this.oRowsTree.UpdateSet(oSet, null, false, false);
                else if (this.oColumnsTree.IsLoaded && this.oColumnsTree.HasDimensionality(this.oMeasuresTree.SupportedDimension))
                    this.oColumnsTree.UpdateSet(oSet, null, false, false);
                else if (this.oColumnsTree.IsLoaded)
                    this.oColumnsTree.AddSet(oSet, null, true, false, false);

            }

            // With update false only the editor state changes. With true the button state is
            // recomputed and, in auto mode, the widget is updated at once.
            if (update)
            {
                this.RefreshUpdateButtonEnabledState();
                if (this.AutoUpdate)
                    this.UpdateWidget();
            }
        }
        internal void InvokeMembersRemoved(DLEMembersTree tree, List<IMember> members, bool update)
        {
            // Unlike the add path there is no empty-list check, so _dataChanged is set even for an
            // empty list.
            this._dataChanged = true;
            if (tree == this.oMeasuresTree)
            {
                // Removing the last measure also removes the measure set from rows or columns,
                // rows first. If the whole editor is then empty the data source is dropped, which
                // the setter ignores while a legacy widget is loaded.
                if (this.oMeasuresTree.IsEmpty)
                {
                    if (this.oRowsTree.HasDimensionality(this.oMeasuresTree.SupportedDimension))
                        this.oRowsTree.RemoveSetByDimensioanlity(this.oMeasuresTree.SupportedDimension, false, false);
                    else if (this.oColumnsTree.HasDimensionality(this.oMeasuresTree.SupportedDimension))
                        this.oColumnsTree.RemoveSetByDimensioanlity(this.oMeasuresTree.SupportedDimension, false, false);
                    if (this.IsEmpty)
                        this.Datasource = null;
                }
                else
                {
                    // When measures remain, they are re-sent as a custom-group set to the tree
                    // that holds the measure dimension; unlike the add path, no new set is created
                    // in columns.
                    var oSet = new Set(tree.Members);
                    oSet.IsCustomGroup = true;

                    if (this.oRowsTree.IsLoaded && this.oRowsTree.HasDimensionality(this.oMeasuresTree.SupportedDimension))
                        oRowsTree.UpdateSet(oSet, null, false, false);
                    else if (this.oColumnsTree.IsLoaded && this.oColumnsTree.HasDimensionality(this.oMeasuresTree.SupportedDimension))
                        this.oColumnsTree.UpdateSet(oSet, null, false, false);
                }
            }

            if (update)
            {
                this.RefreshUpdateButtonEnabledState();
                if (this.AutoUpdate)
                    this.UpdateWidget();
            }
        }
        /// <summary>
        /// Wraps one member in a one-element list and forwards it to InvokeMembersRemoved;
        /// InvokeMemberAdded below does the same for additions.
        /// </summary>
        internal void InvokeMemberRemoved(DLEMembersTree tree, IMember member, bool update)
        {
            List<IMember> oList = new List<IMember>(1);
            oList.Add(member);
            this.InvokeMembersRemoved(tree, oList, update);
        }
        internal void InvokeMemberAdded(DLEMembersTree tree, int index, IMember member, bool update)
        {
            List<IMember> oList = new List<IMember>(1);
            oList.Add(member);
            this.InvokeMembersAdded(tree, index, oList, update);
        }
        internal void InvokeSetAdded(DLESetsTree tree, Set set, bool update)
        {
            //If the Measures tree is loaded and the set being added is a measure dimensionality
            //and the the tree is not the background tree then update the measures tree
            //else leave the measures constant
            this._dataChanged = true;
            // For the first set dropped into an empty editor, the set's data source becomes the
            // editor's.
            if (this.Datasource == null)
                this.Datasource = InformationSourceManagerDocument.GetManager().GetDataSource(set.ParentDataSource);
            // A measure-dimension set placed in rows or columns replaces the measures tree's
            // contents with the set's members; background sets never change the measures tree.
            // Example: adding a set of Sales and Cost to rows leaves exactly Sales and Cost in
            // measures.
            if (oMeasuresTree.IsLoaded && tree != this.oBackgroundTree && set.Dimensionality == this.oMeasuresTree.SupportedDimension)
            {
                this.MeasuresTree.ClearMembers(false, false);
                this.MeasuresTree.AddMembers(set.Members, false, false);
            }

            if (update)
            {
                this.RefreshUpdateButtonEnabledState();
                if (this.AutoUpdate)
                    this.UpdateWidget();
            }
        }
        internal void InvokeSetsCleared(DLESetsTree tree, List<Set> sets, bool update)
        {
            this._dataChanged = true;
            //for every removed set check the same conditions as in the previous method, if a measures
            //set is removed then clear the measures
            for (int i = 0; i < sets.Count; i++)
            {
                // Each cleared measure-dimension set that did not come from the background tree
                // empties the measures tree.
                if (oMeasuresTree.IsLoaded && sets[i].Dimensionality == this.oMeasuresTree.SupportedDimension && tree != this.oBackgroundTree)
                    this.MeasuresTree.ClearMembers(false, false);
            }

            // Once all trees are empty the data source is dropped, so the next drop picks a new
            // one through the null checks above. The setter keeps the data source while a legacy
            // widget is loaded.
            if (this.IsEmpty)
                this.Datasource = null;

            if (update)
            {
                this.RefreshUpdateButtonEnabledState();
                if (this.AutoUpdate)
                    this.UpdateWidget();
            }
        }
        internal void InvokeSetRemoved(DLESetsTree tree, IDimension dim, bool update)
        {
            this._dataChanged = true;
            // Same rule as for cleared sets: removing the measure dimension from rows or columns
            // empties the measures tree.
            if (oMeasuresTree.IsLoaded && dim == this.oMeasuresTree.SupportedDimension && tree != this.oBackgroundTree)
            {
                this.MeasuresTree.ClearMembers(false, false);
            }

            if (this.IsEmpty)
                this.Datasource = null;

            if (update)
            {
                this.RefreshUpdateButtonEnabledState();
                if (this.AutoUpdate)
                    this.UpdateWidget();
            }
        }

        /// <summary>
        /// Overlay placed over the trees when the loaded source V2 widget has a non-leaf set item.
        /// SetWidget creates it, RecalcControlsLayout sizes it and ClearView disposes it.
        /// </summary>
        private WidgetNavigatedWarningControl _widgetNavigatedWarningControl;

        private void RecalcControlsLayout()
        {
            // Positions the child controls for the current oPanels combination. Layout is
            // suspended for the whole pass and resumed in finally, which also runs on the early
            // return for very small sizes.
            try
            {
                this.SuspendLayout();
                // The empty-state label is sized before the size check, so it covers the control
                // even when the trees are not laid out.
                this._emptyLabel.Size = Size;
                // Below 32 pixels in either direction the trees are left where they are.
                if (Width < 32 || Height < 32)
                    return;

                if (_widgetNavigatedWarningControl != null)
                {
                    _widgetNavigatedWarningControl.SetBounds(PANEL_MARGIN, PANEL_MARGIN, Width - 2 * PANEL_MARGIN, Height - 2 * PANEL_MARGIN);
                }
                if (_widgetV2EditorHost != null)
                {
                    _widgetV2EditorHost.Size = Size;
                }

                // Vertical room for the label above each tree; every label is placed oLGap above
                // its tree. Example: a 15-pixel label gives a gap of 13.
                int oLGap = this.oRowsLabel.Height - 2;

                // Set size constraints
                this._mainPanel.Location = new Point(PANEL_MARGIN, PANEL_MARGIN);
                // _mainPanel is a plain Rectangle that serves only as the layout area, and its
                // width drives the tree widths. Its height is the control height minus the update
                // button and three margins, for example 300 - 23 - 12 = 265.
                this._mainPanel.Size = new Size(this.Width - (2 * PANEL_MARGIN),
                    this.Height - PANEL_MARGIN - this.btnUpdate.Height - (2 * PANEL_MARGIN));
                // With the header label shown, the area's top moves to y 24 instead of the margin.
                if (this.ShowHeaderLabel)
                {
                    this.oHeaderLabel.Location = new Point(PANEL_MARGIN, 5);
                    this._mainPanel.Location = new Point(PANEL_MARGIN, 24);
                }
                else
                {
                    this._mainPanel.Location = new Point(PANEL_MARGIN, PANEL_MARGIN);
                }
                // The update button has to be placed before oHalfHeight is computed, because that
                // value reads btnUpdate.Top.
                this.btnUpdate.Location = new Point(Width - btnUpdate.Width - PANEL_MARGIN, Height - btnUpdate.Height - (2 * PANEL_MARGIN));
                this._autoUpdateBox.Location = new Point(PANEL_MARGIN, Height - btnUpdate.Height - (2 * PANEL_MARGIN));
                // Each of two stacked trees gets half the height above the update button, less two
                // label gaps and 16 pixels. Example: a height of 300 and a 23-pixel button put Top
                // at 269; with oLGap 13, (269 - 26) / 2 - 16 = 105.
                int oHalfHeight = (this.btnUpdate.Top - (2 * oLGap)) / 2 - 16;
                // Only the exact combinations listed below have a layout; any other mask leaves
                // the trees at their earlier bounds. With all four panels the trees form a 2 x 2
                // grid. Example: an area width of 392 gives oHalfWidth (392 - 12) / 2 = 190, rows
                // at x 8 and columns at 8 + 190 + 4 = 202.
                if (oPanels == (PanelType.Columns | PanelType.Background | PanelType.Rows | PanelType.Measures))
                {
                    int oHalfWidth = (this._mainPanel.Width - 3 * PANEL_MARGIN) / 2;

                    // Rows left, Columns right
                    this.oRowsTree.Size = new Size(oHalfWidth, oHalfHeight);
                    this.oRowsTree.Location = new Point(2 * PANEL_MARGIN, 2 * PANEL_MARGIN + oLGap);
                    // A label sits just above its tree: tree top minus label height plus 2, which
                    // is oLGap above.
                    this.oRowsLabel.Location = new Point(this.oRowsTree.Location.X, this.oRowsTree.Location.Y - this.oRowsLabel.Height + 2);

                    this.oColumnsTree.Size = new Size(oHalfWidth, oHalfHeight);
                    this.oColumnsTree.Location = new Point(this.oRowsTree.Right + PANEL_MARGIN, this.oRowsTree.Location.Y);
                    this.oColumnsLabel.Location = new Point(this.oColumnsTree.Location.X, this.oColumnsTree.Location.Y - this.oColumnsLabel.Height + 2);

                    // The second row starts below the first, one label gap and two margins further
                    // down.
                    int oSpotY = this.oColumnsTree.Top + this.oColumnsTree.Height;

                    // Background left, Measures right
                    this.oBackgroundTree.Size = new Size(oHalfWidth, oHalfHeight);
                    this.oBackgroundTree.Location = new Point(2 * PANEL_MARGIN, oSpotY + oLGap + 2 * PANEL_MARGIN);
                    this.oBackgroundLabel.Location = new Point(this.oBackgroundTree.Location.X, this.oBackgroundTree.Location.Y - this.oBackgroundLabel.Height + 2);

                    this.oMeasuresTree.Size = new Size(oHalfWidth, oHalfHeight);
                    this.oMeasuresTree.Location = new Point(this.oRowsTree.Right + PANEL_MARGIN, oSpotY + oLGap + 2 * PANEL_MARGIN);
                    this.oMeasuresLabel.Location = new Point(this.oMeasuresTree.Location.X, this.oMeasuresTree.Location.Y - this.oMeasuresLabel.Height + 2);

                }
                else if (oPanels == (PanelType.Rows | PanelType.Measures | PanelType.Background))
                {
                    // Rows spans the full width on top; background and measures share the lower
                    // row at half width each.
                    int oHalfWidth = (this._mainPanel.Width - 3 * PANEL_MARGIN) / 2;

                    // Rows big (top) , Background left bottom, Measures right bottom
                    this.oRowsTree.Size = new Size(this._mainPanel.Width - 2 * PANEL_MARGIN, oHalfHeight);
                    this.oRowsTree.Location = new Point(2 * PANEL_MARGIN, 2 * PANEL_MARGIN + oLGap);
                    this.oRowsLabel.Location = new Point(2 * PANEL_MARGIN, 2 * PANEL_MARGIN);

                    int oSpotY = this.oRowsTree.Top + this.oRowsTree.Height;

                    // Background left, Measures right
                    this.oBackgroundTree.Size = new Size(oHalfWidth, oHalfHeight);
                    this.oBackgroundTree.Location = new Point(2 * PANEL_MARGIN, oSpotY + oLGap + 2 * PANEL_MARGIN);
                    this.oBackgroundLabel.Location = new Point(2 * PANEL_MARGIN, this.oBackgroundTree.Location.Y - oLGap);

                    this.oMeasuresTree.Size = this.oBackgroundTree.Size;
                    this.oMeasuresTree.Location = new Point(this.oBackgroundTree.Right + PANEL_MARGIN, oSpotY + oLGap + 2 * PANEL_MARGIN);
                    this.oMeasuresLabel.Location = new Point(this.oMeasuresTree.Location.X, this.oMeasuresTree.Location.Y - oLGap);

                }
                else if (oPanels == PanelType.Rows)
                {
                    // A single-panel layout gives the one tree the full width and both half
                    // heights.
                    this.oRowsTree.Size = new Size(this._mainPanel.Width - 2 * PANEL_MARGIN, 2 * oHalfHeight);
                    this.oRowsTree.Location = new Point(2 * PANEL_MARGIN, 2 * PANEL_MARGIN + oLGap);
                    this.oRowsLabel.Location = new Point(2 * PANEL_MARGIN, 2 * PANEL_MARGIN);
                }
                else if (oPanels == PanelType.Columns)
                {
                    this.oColumnsTree.Size = new Size(this._mainPanel.Width - 2 * PANEL_MARGIN, 2 * oHalfHeight);
                    this.oColumnsTree.Location = new Point(2 * PANEL_MARGIN, 2 * PANEL_MARGIN + oLGap);
                    this.oColumnsLabel.Location = new Point(2 * PANEL_MARGIN, 2 * PANEL_MARGIN);
                }
                else if (oPanels == (PanelType.Columns | PanelType.Background | PanelType.Measures))
                {
                    // Columns big top, Background left bottom, Measures right bottom
                    this.oColumnsTree.Size = new Size(this._mainPanel.Width - 2 * PANEL_MARGIN, oHalfHeight);
                    this.oColumnsTree.Location = new Point(2 * PANEL_MARGIN, 2 * PANEL_MARGIN + oLGap);
                    this.oColumnsLabel.Location = new Point(2 * PANEL_MARGIN, 2 * PANEL_MARGIN);

                    int oSpotY = this.oColumnsTree.Top + this.oColumnsTree.Height;

                    // Background left, Measures right
                    this.oBackgroundTree.Size = new Size((int)(this._mainPanel.Width / 2) - 2 * PANEL_MARGIN, oHalfHeight);
                    this.oBackgroundTree.Location = new Point(2 * PANEL_MARGIN, oSpotY + oLGap + 2 * PANEL_MARGIN);
                    this.oBackgroundLabel.Location = new Point(2 * PANEL_MARGIN, this.oBackgroundTree.Location.Y - oLGap);

                    this.oMeasuresTree.Size = this.oBackgroundTree.Size;
                    // Measures is right-aligned in the area: x is the area width minus the tree
                    // width minus two margins. Example: an area width of 392 makes both lower
                    // trees 392 / 2 - 8 = 188 wide, so measures starts at 392 - 188 - 8 = 196.
                    this.oMeasuresTree.Location = new Point(this._mainPanel.Width - this.oMeasuresTree.Width - 2 * PANEL_MARGIN, oSpotY + oLGap + 2 * PANEL_MARGIN);
                    this.oMeasuresLabel.Location = new Point(this.oMeasuresTree.Location.X + PANEL_MARGIN, this.oMeasuresTree.Location.Y - oLGap);
                }
                else if (oPanels == (PanelType.Background | PanelType.Measures))
                {
                    // Measures goes on top and background below, both at full width.
                    this.oMeasuresTree.Size = new Size(this._mainPanel.Width - 2 * PANEL_MARGIN, oHalfHeight);
                    this.oMeasuresTree.Location = new Point(2 * PANEL_MARGIN, 2 * PANEL_MARGIN + oLGap);
                    this.oMeasuresLabel.Location = new Point(2 * PANEL_MARGIN, 2 * PANEL_MARGIN);

                    int oSpotY = this.oMeasuresTree.Top + this.oMeasuresTree.Height;

                    this.oBackgroundTree.Size = new Size(this._mainPanel.Width - 2 * PANEL_MARGIN, oHalfHeight);
                    this.oBackgroundTree.Location = new Point(2 * PANEL_MARGIN, oSpotY + oLGap + 2 * PANEL_MARGIN);
                    this.oBackgroundLabel.Location = new Point(2 * PANEL_MARGIN, this.oBackgroundTree.Location.Y - oLGap);
                }
                else if (oPanels == (PanelType.Rows | PanelType.Background))
                {
                    // Rows goes on top and background below, both at full width.
                    this.oRowsTree.Size = new Size(this._mainPanel.Width - 2 * PANEL_MARGIN, oHalfHeight);
                    this.oRowsTree.Location = new Point(2 * PANEL_MARGIN, 2 * PANEL_MARGIN + oLGap);
                    this.oRowsLabel.Location = new Point(2 * PANEL_MARGIN, 2 * PANEL_MARGIN);

                    int oSpotY = this.oRowsTree.Top + this.oRowsTree.Height;
                    this.oBackgroundTree.Size = new Size(this._mainPanel.Width - 2 * PANEL_MARGIN, oHalfHeight);
                    this.oBackgroundTree.Location = new Point(2 * PANEL_MARGIN, oSpotY + oLGap + 2 * PANEL_MARGIN);
                    this.oBackgroundLabel.Location = new Point(2 * PANEL_MARGIN, this.oBackgroundTree.Location.Y - oLGap);
                }
            }
            finally
            {
                // ResumeLayout(false) lifts the suspension without running a layout pass, since
                // every bound was set explicitly above.
                this.ResumeLayout(false);
            }
        }
        /// <summary>
        /// Shows each tree and its label only when its flag is in oPanels, so None hides all of
        /// them.
        /// </summary>
        private void RecalcControlsVisibility()
        {
            bool oShowRows = (this.oPanels & PanelType.Rows) != 0;
            bool oShowColumns = (this.oPanels & PanelType.Columns) != 0;
            bool oShowBackground = (this.oPanels & PanelType.Background) != 0;
            bool oShowMeasures = (this.oPanels & PanelType.Measures) != 0;
            this.oRowsTree.Visible = oShowRows;
            this.oColumnsTree.Visible = oShowColumns;
            this.oBackgroundTree.Visible = oShowBackground;
            this.oMeasuresTree.Visible = oShowMeasures;
            this.oRowsLabel.Visible = oShowRows;
            this.oColumnsLabel.Visible = oShowColumns;
            this.oBackgroundLabel.Visible = oShowBackground;
            this.oMeasuresLabel.Visible = oShowMeasures;
        }




        #endregion

        #region Component Designer generated code


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._autoUpdateBox = new System.Windows.Forms.CheckBox();
            this.oHeaderLabel = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnUpdate = new System.Windows.Forms.Button();
            this._emptyLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();

            //
            // _autoUpdateBox
            // 
            this._autoUpdateBox.Location = new System.Drawing.Point(4, 244);
            this._autoUpdateBox.Name = "_autoUpdateBox";
            this._autoUpdateBox.Size = new System.Drawing.Size(96, 20);
            this._autoUpdateBox.TabIndex = 2;
            this._autoUpdateBox.Text = "Auto Update";
            this._autoUpdateBox.CheckStateChanged += new System.EventHandler(this.BatchCheckEditor_CheckStateChanged);

            //
            // oHeaderLabel
            // 
            this.oHeaderLabel.BackColor = System.Drawing.Color.Transparent;
            this.oHeaderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.oHeaderLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.oHeaderLabel.Location = new System.Drawing.Point(24, 16);
            this.oHeaderLabel.Name = "oHeaderLabel";
            this.oHeaderLabel.Size = new System.Drawing.Size(208, 16);
            this.oHeaderLabel.TabIndex = 0;
            this.oHeaderLabel.Text = "Assign members\\sets to the widget";

            //
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnClose.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnClose.Location = new System.Drawing.Point(248, 234);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(64, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);

            //
            // btnUpdate
            //
            btnUpdate.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnUpdate.Location = new System.Drawing.Point(176, 234);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(64, 23);
            this.btnUpdate.TabIndex = 0;
            this.btnUpdate.Text = "Update";
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);


            //
            // _emptyLabel
            //
            _emptyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            _emptyLabel.ForeColor = System.Drawing.SystemColors.ControlDark;
            _emptyLabel.Location = new System.Drawing.Point(75, 86);
            _emptyLabel.Name = "_emptyLabel";
            _emptyLabel.Size = new System.Drawing.Size(165, 88);
            _emptyLabel.TabIndex = 3;
            _emptyLabel.Text = "No Widget Selected";
            _emptyLabel.TextAlign = ContentAlignment.MiddleCenter;
            _emptyLabel.Visible = false;
            Controls.Add(_emptyLabel);
            Controls.Add(this.btnUpdate);
            Controls.Add(this.btnClose);
            Controls.Add(this.oHeaderLabel);
            Controls.Add(this._autoUpdateBox);

            //
            // WidgetDataEditorControl
            //
            Name = "WidgetDataEditorControl";
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.WidgetDataEditorView_KeyUp);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Read from the settings manager on every access, under the client key IS_DLESettings;
        /// writes such as AutoRefresh go to the object returned.
        /// </summary>
        internal static DLESettings Settings { get { return ApplicationInstance.Instance.SettingsManager.GetSettings<DLESettings>(PrismEnvironmentType.Client, "IS_DLESettings"); } }

        #region Color Scheme

        /// <summary>
        /// Applies the themed border colour to all four trees.
        /// </summary>
        public void RefreshColorScheme()
        {
            oRowsTree.BorderColor = oColumnsTree.BorderColor = oMeasuresTree.BorderColor = oBackgroundTree.BorderColor = ThemedColors.ControlBorder;
        }

        #endregion

        #region Widget Loading

        /// <summary>
        /// Loads a non-hybrid V2 widget. The widget references are cleared before ClearView so that
        /// its Datasource = null is not ignored by the setter. With a null widget the method
        /// returns once the view is cleared.
        /// </summary>
        private void SetWidgetV2(IWidgetV2 widget)
        {
            try
            {
                this._widget = null;
                this._widgetV2 = null;
                this._sourceLinkedWidget = null;

                this.SuspendLayout();
                this.oRowsTree.BeginUpdate();
                this.oColumnsTree.BeginUpdate();
                this.oBackgroundTree.BeginUpdate();
                this.oMeasuresTree.BeginUpdate();
                this.ClearView();
                this._widgetV2 = widget;

                if (_widgetV2 == null)
                    return;

                // V2 widgets carry their own data source; setting it also fixes the measures
                // tree's supported dimension.
                this.Datasource = _widgetV2.Data.Datasource;

                // The V2 panels are turned into the legacy WidgetPanel form so the same trees and
                // UpdateView can load them. oEditorPanels is set before GetPanelTypes, which reads
                // it.
                this.oEditorPanels = _widgetV2.Data.Panels.oToOldPanels();
                this.oPanels = this.GetPanelTypes(this.oEditorPanels);
                LanveRel.IntelliAppServices.Collections.WidgetToWidgetRelationshipCollection _relationships
                    = _widgetV2.IntelliApp.GetInputRelationships(_widgetV2);
                this._relationships = new Dictionary<IDimension, LanveRel.IntelliAppServices.Relationships.WidgetToWidgetRelationship>();
                // Every dimension in an input widget's current value is mapped to that
                // relationship. A dimension already claimed by an earlier relationship raises an
                // assertion and keeps the first mapping. Example: input A with {Region} and input
                // B with {Region, Year} map Region to A and Year to B, with one assertion.
                for (int i = 0; i < _relationships.Count; i++)
                {
                    // The V2 path reads the dimensions as they are, without TryMigrate, and
                    // skips input widgets that have no current value yet.
                    IntelliValue oInputValue = _relationships[i].InputWidget(oEnv).CurrentValue;
                    if (oInputValue == null)
                        continue;
                    DimensionDictionary dd = (oInputValue.ValueAsTuple.Dimensions);

                    for (int j = 0; j < dd.Count; j++)
                    {
                        if (this._relationships.ContainsKey(dd[j]))
                        {
                            ErrorReporting.Assert(false, "DLE", "LoadWidget", "Two or more relationships defined by different dimensionalities but the actual selection has same dimensionality");
                        }
                        else
                        {
                            this._relationships.Add(dd[j], _relationships[i]);
                        }
                    }
                }
                // Load the view
                this.UpdateView(true);
                // Visibility and layout depend on oPanels, so they run after it is set.
                this.RecalcControlsVisibility();
                this.RecalcControlsLayout();

                // The empty label is shown only when no panels were loaded.
                this._emptyLabel.Visible = (this.oEditorPanels == null);
                this.oRowsTree.EndUpdate();
                this.oColumnsTree.EndUpdate();
                this.oBackgroundTree.EndUpdate();
                this.oMeasuresTree.EndUpdate();


                // _dataChanged is reset last, after the trees were filled, so a freshly loaded
                // widget starts as unchanged.
                this.RefreshUpdateButtonEnabledState();
                this._dataChanged = false;
            }
            finally
            {
                this.ResumeLayout(false);
            }
        }

        /// <summary>
        /// True as soon as any item in any SetsPanel of the V2 widget is not a leaf; the loop body
        /// returns on the first match. A null widget, or one with no such item, gives false.
        /// </summary>
        private bool IsWidgetNavigatedWarningDisplayed(IWidgetV2 w)
        {
            if (w == null)
            {
                return false;
            }

            foreach (DataPanelItem set in from panel in w.Data.Panels.OfType<SetsPanel>()
                                          from set in panel.Items
                                          where false == set.IsLeaf
                                          select set)
            {
                return true;
            }
            return false;
        }

        private void SetWidget(object widget)
        {
            // Reload requests that arrive while UpdateWidget runs are ignored; UpdateWidget
            // reloads once from its finally block after clearing _updatingWidget.
            if (_updatingWidget)
            {
                return;
            }

            // Calls from other threads are passed synchronously to the UI thread that owns the
            // trees.
            if (this.InvokeRequired)
            {
                this.Invoke((ObjectHandler)this.SetWidget, new object[] { widget });
                return;
            }

            // Only non-hybrid V2 widgets take the V2 path; hybrid V2 widgets and legacy widgets go
            // through the IWidget path below.
            IWidgetV2 oV2asWidgetV2 = widget as IWidgetV2;
            if (oV2asWidgetV2 != null && !oV2asWidgetV2.Data.IsHybridMode)
            {
                this.SetWidgetV2(oV2asWidgetV2);
                return;
            }

            // step records progress for the error report: 0 to 7 while loading, then -1 to -7
            // while finishing, and each value marks the group of statements that was running.
            // Example: step -4 means oColumnsTree.EndUpdate threw.
            int step = 0;

            WidgetPanel[] oOldEditorPanels = null;

            IWidget oWidget = widget as IWidget;
            IWidget oSourceWidget = oWidget;
            try
            {
                // Follows the LinkedWidget chain to its end; the last widget supplies the panels
                // and sets. Without a link, the source and the selected widget are the same
                // object.
                while (!(oSourceWidget == null) && oSourceWidget.LinkedWidget != null)
                    oSourceWidget = oSourceWidget.LinkedWidget;

                step++;

                // The references are cleared before ClearView so that its Datasource = null is not
                // ignored by the setter.
                this._widget = null;
                this._widgetV2 = null;
                this._sourceLinkedWidget = null;
                this.oEditorPanels = null;

                this.SuspendLayout();
                this.oRowsTree.BeginUpdate();
                this.oColumnsTree.BeginUpdate();
                this.oBackgroundTree.BeginUpdate();
                this.oMeasuresTree.BeginUpdate();
                this.ClearView();

                step++;

                //Set the loaded widget
                this._widget = oWidget;
                this._sourceLinkedWidget = oSourceWidget;

                // The warning overlay is created only when the source is a V2 widget with a
                // non-leaf set item; ClearView above has already disposed any earlier overlay.
                if (IsWidgetNavigatedWarningDisplayed(this._sourceLinkedWidget as IWidgetV2))
                {
                    this._widgetNavigatedWarningControl = new WidgetNavigatedWarningControl(this._sourceLinkedWidget as IWidgetV2, oWidget);
                    this.Controls.Add(this._widgetNavigatedWarningControl);
                    this._widgetNavigatedWarningControl.BringToFront();
                }

                step++;

                //Get Panels
                if (this._sourceLinkedWidget != null)
                {
                    // The panels come from the end of the link chain, not from the selected
                    // widget.
                    oOldEditorPanels = ((IWidget)this._sourceLinkedWidget).Panels;
                    // When the assertion on null panels fails, all references are dropped so the
                    // editor shows its empty state.
                    if (!ErrorReporting.Assert(oOldEditorPanels != null, "DLE", "LoadWidget", this._sourceLinkedWidget.GetType().Name + " Returned null Panels"))
                    {
                        this._widget = null;
                        this._widgetV2 = null;
                        this._sourceLinkedWidget = null;
                        this.oEditorPanels = null;
                    }
                }
                // Initialize fields from the widget
                if ((this._widget != null) && (this._sourceLinkedWidget != null) && oOldEditorPanels != null)
                {
                    step++;

                    // The data source is resolved from the selected widget, not from the link
                    // source.
                    this.Datasource = InformationSourceManagerDocument.GetManager().GetDataSource(oWidget);

                    this.oEditorPanels = oOldEditorPanels;
                    this.oPanels = GetPanelTypes(this.oEditorPanels);

                    step++;
                    // When the selected widget is linked to another, its own captions and
                    // CanBeEmpty flags overwrite those on the source's panels.
                    if (this._widget != this._sourceLinkedWidget)
                        this.UpdatePanels(this.oEditorPanels, oWidget);

                    step++;

                    // Relationships are gathered only when the widget's root is an IIntelliApp;
                    // otherwise _relationships stays null from ClearView.
                    IIntelliApp oParentIntelliApp = this._widget.Root as IIntelliApp;
                    if (oParentIntelliApp != null)
                    {
                        LanveRel.IntelliAppServices.Collections.WidgetToWidgetRelationshipCollection _relationships
                            = oParentIntelliApp.IntelliApp.GetInputRelationships(this._widget);
                        this._relationships = new Dictionary<IDimension, LanveRel.IntelliAppServices.Relationships.WidgetToWidgetRelationship>();
                        for (int i = 0; i < _relationships.Count; i++)
                        {
                            IntelliValue oInputParameterSet = _relationships[i].InputWidget(oEnv).CurrentValue;
                            if (oInputParameterSet != null)
                            {
                                // The input value is migrated to the editor's data source before
                                // its dimensions are read.
                                DimensionDictionary dd = oInputParameterSet.TryMigrate(Datasource).ValueAsTuple.Dimensions;

                                for (int j = 0; j < dd.Count; j++)
                                {

                                    // A dimension that is already mapped raises an assertion
                                    // naming both input widget types and whether they are the same
                                    // object; the first mapping is kept.
                                    if (this._relationships.ContainsKey(dd[j]))
                                    {
                                        string _name1 = this._relationships[dd[j]].InputWidget(oEnv).GetType().Name;
                                        string _name2 = _relationships[i].InputWidget(oEnv).GetType().Name;
                                        bool _same = _relationships[i].InputWidget(oEnv) == this._relationships[dd[j]].InputWidget(oEnv);

                                        ErrorReporting.Assert(false, "DLE", string.Format("LoadWidget_{0}", this._widget.GetType().Name)
                                            , "Two or more relationships defined by different dimensionalities. curr:" + _name2 + " existing: " + _name1 + " are same: " + _same);
                                    }
                                    else
                                    {
                                        this._relationships.Add(dd[j], _relationships[i]);
                                    }
                                }
                            }
                        }

                    }

                    step++;

                    // Load the view
                    this.UpdateView(true);
                }

                // Negative steps mark the finishing phase, which runs whether or not a widget was
                // loaded.
                step = -1;
                this.RecalcControlsVisibility();
                this.RecalcControlsLayout();

                step--;
                // The empty label is shown only when no panels were loaded.
                this._emptyLabel.Visible = (this.oEditorPanels == null);

                step--;
                this.oRowsTree.EndUpdate();

                step--;
                this.oColumnsTree.EndUpdate();

                step--;
                this.oBackgroundTree.EndUpdate();

                step--;
                this.oMeasuresTree.EndUpdate();


                step--;
                // _dataChanged is reset last, so a freshly loaded widget starts as unchanged.
                this.RefreshUpdateButtonEnabledState();
                this._dataChanged = false;
            }
            catch (Exception ex)
            {
                // A failure is wrapped together with a diagnostic text listing the step, the
                // widget type and every panel's sets with their dimensionality caption and type.
                // Example: it starts with "<Widget step=-4" and has one Panel block per panel.
                PrismExceptionWrap newex = new PrismExceptionWrap(ex, true, "DLE.LoadWidget");
                StringBuilder exceptionMessage = new StringBuilder();
                exceptionMessage.Append("<Widget step="); exceptionMessage.Append(step); exceptionMessage.Append(System.Environment.NewLine);
                if (widget != null) { exceptionMessage.Append("name = "); exceptionMessage.Append(widget.GetType().Name); exceptionMessage.Append(">"); exceptionMessage.Append(System.Environment.NewLine); }

                if (oOldEditorPanels != null)
                {
                    for (int panNum = 0; panNum < oOldEditorPanels.Length; panNum++)
                    {
                        exceptionMessage.Append("<Panel name ="); exceptionMessage.Append(oOldEditorPanels[panNum].HeaderCaption); exceptionMessage.Append(">"); exceptionMessage.Append(System.Environment.NewLine);
                        for (int j = 0; j < oOldEditorPanels[panNum].Sets.Count; j++)
                        {
                            var set = oOldEditorPanels[panNum].Sets[j] as Set;
                            // A null entry and an entry that is not a Set both print as Null Set,
                            // since the as cast yields null for either.
                            if (set == null)
                            {
                                exceptionMessage.Append("<Null Set/>");
                            }
                            else
                            {
                                exceptionMessage.Append("<Set dimc=");
                                if (set.Dimensionality == null)
                                {
                                    exceptionMessage.Append("NULL");
                                }
                                else
                                {
                                    exceptionMessage.Append(set.Dimensionality.Caption); exceptionMessage.Append(" dimt="); exceptionMessage.Append(set.Dimensionality.DimensionType);
                                }
                                exceptionMessage.Append(">");
                                exceptionMessage.Append(System.Environment.NewLine);
                            }

                        }
                        exceptionMessage.Append("</Panel>"); exceptionMessage.Append(System.Environment.NewLine);
                    }
                }
                exceptionMessage.Append("</Widget>");

                newex.AdditionalInfo = exceptionMessage.ToString();

                ErrorReporting.Assert(false, newex);
                // After reporting, the editor is reset by loading null, which clears all trees and
                // shows the empty label.
                this.SetWidget(null);
            }
            finally
            {
                // Layout resumes in every case that reached the try block, including after an
                // exception.
                this.ResumeLayout(false);
            }
        }

        /// <summary>
        /// Empties all trees, hides the V2 editor host if it is shown, and resets panels, panel
        /// mask, relationships, overlay and change flag. Datasource = null has no effect while a
        /// legacy widget is still set, so the loaders clear _widget first.
        /// </summary>
        internal void ClearView()
        {
            this.oRowsTree.ClearTree();
            this.oColumnsTree.ClearTree();
            this.oBackgroundTree.ClearTree();
            this.oMeasuresTree.ClearTree();
            if (_widgetV2EditorHost != null && _widgetV2EditorHost.Visible)
            {
                _widgetV2EditorHost.Visible = false;
                _widgetV2EditorHost.SendToBack();
                _widgetV2Editor.Widget = null;
            }
            this.oEditorPanels = null;
            this.Datasource = null;
            this._relationships = null;
            this.oPanels = PanelType.None;

            // The warning overlay belongs to one widget, so it is disposed here before the next
            // load decides whether to create one.
            if (this._widgetNavigatedWarningControl != null)
            {
                this._widgetNavigatedWarningControl.Dispose();
                this._widgetNavigatedWarningControl = null;
            }

            this._dataChanged = false;
        }
        internal void UpdateView(bool replaceLabelsNames)
        {
            if (this.oEditorPanels == null)
                return;

            // The measures panel is loaded in a first pass, before the rows, columns and
            // background trees in the second pass. When replaceLabelsNames is true, each label
            // takes its panel's HeaderCaption.
            for (int i = 0; i < this.oEditorPanels.Length; i++)
            {
                if (this.oEditorPanels[i].Type == PanelType.Measures)
                {
                    oMeasuresLabel.Visible = true;

                    this.oMeasuresTree.LoadTree(this.oEditorPanels[i]);
                    if (replaceLabelsNames)
                        this.oMeasuresLabel.Text = this.oEditorPanels[i].HeaderCaption;
                }
            }
            for (int i = 0; i < this.oEditorPanels.Length; i++)
            {
                if (this.oEditorPanels[i].Type != PanelType.Measures)
                {
                    // Every panel that is not Measures must be Rows, Columns or Background, since
                    // TreeFromPanel returns null for anything else.
                    this.TreeFromPanel(this.oEditorPanels[i].Type).LoadTree(this.oEditorPanels[i]);

                    if (this.oEditorPanels[i].Type == PanelType.Rows)
                    {
                        if (replaceLabelsNames)
                            this.oRowsLabel.Text = this.oEditorPanels[i].HeaderCaption;
                    }
                    else if (this.oEditorPanels[i].Type == PanelType.Columns)
                    {
                        if (replaceLabelsNames)
                            this.oColumnsLabel.Text = this.oEditorPanels[i].HeaderCaption;
                    }
                    else if (this.oEditorPanels[i].Type == PanelType.Background)
                    {
                        if (replaceLabelsNames)
                            this.oBackgroundLabel.Text = this.oEditorPanels[i].HeaderCaption;
                    }
                }
            }
        }

        private void UpdateWidgetV2(IWidgetV2 w)
        {
            // Finds the first panel of each kind on the V2 widget; a missing kind yields null, and
            // UpdateWidgetV2Panel then skips it.
            var rows = from panel in w.Data.Panels.OfType<RowsPanel>()
                       select panel;
            var columns = from panel in w.Data.Panels.OfType<ColumnsPanel>()
                          select panel;
            var measures = from panel in w.Data.Panels.OfType<MeasuresPanel>()
                           select panel;
            var backgrounds = from panel in w.Data.Panels.OfType<BgPanel>()
                              select panel;
            //
            // Push DL Editor UI to Widget + issue rules verification
            //
            RowsPanel oRowsPanel = rows.FirstOrDefault();
            ColumnsPanel oColumnsPanel = columns.FirstOrDefault();
            MeasuresPanel oMeasurePanel = measures.FirstOrDefault();
            BgPanel oBgPanel = backgrounds.FirstOrDefault();

            // Collects the dimensionalities of the rows and columns sets only; background and
            // measures are not part of the validity check below.
            DimensionDictionary dimsWithSet = new DimensionDictionary();

            if (this.oRowsTree.WidgetPanel != null && this.oRowsTree.WidgetPanel.Sets != null)
            {
                oRowsTree.WidgetPanel.Sets.OfType<Set>().ForEach(s => dimsWithSet.Add(s.Dimensionality));
                this.UpdateWidgetV2Panel(oRowsPanel, this.oRowsTree.WidgetPanel.Sets.OfType<Set>(), true);
            }
            if (this.oColumnsTree.WidgetPanel != null && this.oColumnsTree.WidgetPanel.Sets != null)
            {
                oColumnsTree.WidgetPanel.Sets.OfType<Set>().ForEach(s => dimsWithSet.Add(s.Dimensionality));
                this.UpdateWidgetV2Panel(oColumnsPanel, this.oColumnsTree.WidgetPanel.Sets.OfType<Set>(), true);
            }
            if (this.oMeasuresTree.WidgetPanel != null && this.oMeasuresTree.Members != null)
            {
                // Measures are read as the member expressions in the first parameter of the
                // measures tree's slicer.
                this.UpdateWidgetV2Panel(oMeasurePanel, ((SlicerBase)oMeasuresTree.Members).Parameters[0].Value.OfType<IMemberExpression>());
            }
            if (this.oBackgroundTree.WidgetPanel != null && this.oBackgroundTree.WidgetPanel.Sets != null)
            {
                // Background items are written without updating hierarchy captions.
                this.UpdateWidgetV2Panel(oBgPanel, this.oBackgroundTree.WidgetPanel.Sets.OfType<Set>(), false);
            }

            if (this.oBackgroundTree.IsLoaded)
            {
                // Relationships removed from the background tree are deleted from the app one at a
                // time, without UI, undo or refresh.
                for (int i = 0; i < this.oBackgroundTree.RemovedRelationships.Count; i++)
                {
                    RemoveWidgetFromWidgetCommand cmd = _widgetV2.IntelliApp.CreateContextCommand("IntelliApp.RemoveWidgetFromWidget") as RemoveWidgetFromWidgetCommand;
                    cmd.SupportUI = false;
                    cmd.SupportUndo = false;
                    cmd.AutoRefresh = false;
                    cmd.Execute(((WidgetToWidgetRelationship)this.oBackgroundTree.RemovedRelationships[i]).InputWidgetId
                        , this._widgetV2.DID, this.oBackgroundTree.PanelType);
                }
            }

            // verify rules
            if (!OverloadingRelationshipView.CheckValidity(_widgetV2, dimsWithSet))
            {
                // When the check fails, the panels already hold the new items but the widget data
                // is not refreshed; in manual mode the button is enabled again for another
                // attempt.
                if (this.AutoUpdate == false) { this.btnUpdate.Enabled = true; };
                this._updatingWidget = false;
                return;
            }

            // The refresh runs only after the rules pass.
            w.Data.Refresh(false, false, false);
        }


        private void UpdateWidgetV2Panel(LanveRel.IntelliAppServices.Data.Panels.DataPanel panel, IEnumerable<IMemberExpression> members)
        {
            // Rewrites a measures panel from member expressions. A null panel is skipped; null
            // members leave the panel empty after Clear.
            if (panel == null)
                return;

            DataPanelItem oInternalDPI;
            // Snapshot of the old items by caption, taken before Clear. The captions of the
            // existing items must be distinct, because ToDictionary throws on a repeated key.
            Dictionary<string, DataPanelItem> oFormatsTable = panel.ToDictionary(item => item.Caption);
            DataPanelItem[] caches = panel.ToArray();

            panel.Clear();

            if (members == null)
                return;

            IMemberExpression[] oToRead = members.ToArray();
            for (int i = 0; i < oToRead.Length; i++)
            {
                // A new item whose caption matches an old item takes that item's formats when the
                // old item had any. Example: old items Cost (with formats) and Sales, new items
                // Cost and Profit: Cost gets the old Cost formats and Profit gets none.
                var dpi = panel.Add(oToRead[i]);

                if (!oFormatsTable.TryGetValue(dpi.Caption, out oInternalDPI) && i < caches.Length && !oFormatsTable.ContainsKey(caches[i].Caption))
                {
                    oInternalDPI = caches[i];
                }

                // If there are any format changes then reassign them
                if (oInternalDPI != null)
                {
                    if (oInternalDPI.HasFormats)
                        dpi.Formats.Reset(oInternalDPI.Formats);
                }
            }
        }
        /// <summary>
        /// Adds one set as a panel item and resets its formats to those gathered for its
        /// dimensionality. For a SetItem with updateHierarchies, the matching hierarchy item's
        /// caption is set to the item's caption.
        /// </summary>
        private void UpdateWidgetV2SetItem(LanveRel.IntelliAppServices.Data.Panels.DataPanel panel, Set set, Dictionary<IDimension, VisualFormats> formats, bool updateHierarchies)
        {
            VisualFormats oFormats;

            // Add the item to the panel
            var item = panel.Add(set);
            if (formats.TryGetValue(item.Dimensionality, out oFormats))
            {
                // Associate the dimensionality formats with the newly added item
                item.Formats.Reset(oFormats);
            }

            if (updateHierarchies && item is SetItem)
            {
                HierarchyItem hierarchyItem = WidgetDataNavigationService.GetHierarchyItem((SetItem)item);
                if (hierarchyItem != null)
                {
                    // Synch the names
                    hierarchyItem.Caption = item.Caption;
                }
            }

            GridDocument oSourceGrid = panel.Host.Host as GridDocument;
        }
        private void UpdateWidgetV2Panel(LanveRel.IntelliAppServices.Data.Panels.DataPanel panel, IEnumerable<Set> sets, bool updateHierarchies)
        {
            if (panel == null)
                return;

            // The formats of all formatted items are merged per dimensionality before the panel is
            // cleared, so every new set on that dimensionality gets the combined formats. Example:
            // two old Product items with formats A and B give each new Product set A plus B.
            VisualFormats oFormats;
            Dictionary<IDimension, VisualFormats> formats = new Dictionary<IDimension, VisualFormats>();

            // Update the format dictionary
            foreach (var oPanelItem in panel.Where(item => item.HasFormats))
            {
                if (!formats.TryGetValue(oPanelItem.Dimensionality, out oFormats))
                {
                    oFormats = new VisualFormats();
                    formats[oPanelItem.Dimensionality] = oFormats;
                }

                oFormats.AddRange(oPanelItem.Formats);
            }

            // Clear the panel in preparation for the panel update
            panel.Clear();

            if (sets == null)
                return;

            foreach (Set oSet in sets)
            {
                // On a ListPanel a custom union is split into its embedded sets, and each is added
                // as its own item; on other panels the union stays one item.
                if (oSet.IsCustomUnion && panel is ListPanel)
                {
                    foreach (Set oEmbeddedSet in Set.ExtractEmbeddedSets(oSet).OfType<Set>())
                        this.UpdateWidgetV2SetItem(panel, oEmbeddedSet, formats, updateHierarchies);

                    continue;
                }

                UpdateWidgetV2SetItem(panel, oSet, formats, updateHierarchies);
            }
        }



        #endregion

        #region User Support

        /// <summary> Updates the Widget's data and refreshes it. </summary>
        /// <remarks> This method collects the sets and members from the loaded trees and pushes the new data to the widget.
        /// The process is performed only if the AllowUpdate property is true, this is, if no required
        /// panel is left empty.</remarks>
        internal void UpdateWidget()
        {
            // Nothing is pushed without a widget or a data source, or while a visible required
            // panel is empty.
            if (!AllowUpdate || this.Widget == null || this.Datasource == null)
                return;

            List<WidgetPanel> actsets = new List<WidgetPanel>(4);
            DimensionDictionary dims = new DimensionDictionary();
            // Blocks SetWidget while the update runs; the finally block clears the flag and then
            // reloads.
            this._updatingWidget = true;
            try
            {
                IWidgetV2 oWidgetV2 = this._widgetV2;
                if (oWidgetV2 != null)
                {
                    // V2 widgets are rewritten in place; the return still runs the finally block.
                    UpdateWidgetV2(oWidgetV2);
                    return;
                }

                IntelliAppManagerDocument oState = (this._widget.Root as IIntelliApp).IntelliApp;
                // Panels are collected only for loaded trees, in the order columns, rows,
                // background, measures.
                if (this.oColumnsTree.IsLoaded)
                {
                    actsets.Add(this.oColumnsTree.WidgetPanel);
                    dims.Add(this.oColumnsTree.Dimensions);
                }
                if (this.oRowsTree.IsLoaded)
                {
                    actsets.Add(this.oRowsTree.WidgetPanel);
                    dims.Add(this.oRowsTree.Dimensions);
                }
                if (this.oBackgroundTree.IsLoaded)
                {
                    IntelliAppManagerDocument oDocState = (this._widget.Root as PrismDocument).IntelliApp;
                    // Relationships removed from the background tree are deleted first, one
                    // command each, without UI, undo or refresh.
                    for (int i = 0; i < this.oBackgroundTree.RemovedRelationships.Count; i++)
                    {
                        RemoveWidgetFromWidgetCommand cmd = oDocState.CreateContextCommand("IntelliApp.RemoveWidgetFromWidget") as RemoveWidgetFromWidgetCommand;
                        cmd.SupportUI = false;
                        cmd.SupportUndo = false;
                        cmd.AutoRefresh = false;
                        cmd.Execute(((WidgetToWidgetRelationship)this.oBackgroundTree.RemovedRelationships[i]).InputWidgetId
                            , this._widget.DID, this.oBackgroundTree.PanelType);
                    }
                    actsets.Add(this.oBackgroundTree.WidgetPanel);
                }
                if (this.oMeasuresTree.IsLoaded)
                {
                    actsets.Add(this.oMeasuresTree.WidgetPanel);
                }

                // The batch command sends all panels at once together with the data source DID;
                // DataChanged tells it whether any set or member was edited since the load.
                BatchUpdateWidgetDataCommand oCommand = this._widget.CreateContextCommand("BatchUpdateWidgetData") as BatchUpdateWidgetDataCommand;
                oCommand.DataChanged = this._dataChanged;


                // Don't send UI layout undo commands if the widget is not a direct GridDocument or ChartDocument.
                oCommand.SupportUndo = (_sourceLinkedWidget is GridDocument) || (_sourceLinkedWidget is ChartDocument);
                oCommand.Execute(actsets.ToArray(), ((ApplicationDocument)this.Datasource).DID);

            }
            catch (Exception ex)
            {
                // Errors are reported, not rethrown, with the widget type added to the report
                // name.
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "DLE.UpdateWidget" + (this._widgetV2 != null ? this._widgetV2.GetType().Name : this._widget.GetType().Name)));
            }
            finally
            {
                this._updatingWidget = false;

                // Whether the push succeeded or failed, the editor is reloaded from the widget, so
                // the trees show what the widget now holds and _dataChanged starts again as false.
                if (_widgetV2 != null)
                {
                    SetWidget(_widgetV2);
                }
                else
                {
                    SetWidget(_widget);
                }
            }
        } //end function
        #endregion

        #region DLE Instance Methods

        //Display trigger
        private bool _isDraggingDataMode;
        /// <summary>
        /// Setting the flag repaints this control and its children.
        /// </summary>
        public bool IsDragDataMode
        {
            get { return _isDraggingDataMode; }
            set
            {
                _isDraggingDataMode = value;
                this.Invalidate(true);
            }
        }

        public IQuery Query
        {
            get
            {
                // Builds a query from the loaded trees. Each rows set and each columns set becomes
                // its own section holding that set's slicer, and background slicers go into the
                // scope. Returns null without a legacy _widget or without a data source. Example:
                // rows {A, B}, columns {C} and background {D} give two row sections, one column
                // section and a scope of D.
                if (this._widget == null)
                    return null;

                if (this.Datasource == null)
                    return null;

                Query oQuery = new Query(this.Datasource.DataSource);
                Set[] oSetsRows = new Set[0];
                Set[] oSetsColumns = new Set[0];
                Set[] oSetsBackground = new Set[0];
                if (this.oRowsTree.IsLoaded)
                    oSetsRows = (Set[])this.oRowsTree.WidgetPanel.Sets.ToArray(typeof(Set));
                if (this.oColumnsTree.IsLoaded)
                    oSetsColumns = (Set[])this.oColumnsTree.WidgetPanel.Sets.ToArray(typeof(Set));
                if (this.oBackgroundTree.IsLoaded)
                    oSetsBackground = (Set[])this.oBackgroundTree.WidgetPanel.Sets.ToArray(typeof(Set));

                for (int i = 0; i < oSetsRows.Length; i++)
                {
                    QuerySection oTupleSet = new QuerySection();
                    oTupleSet.Slicers.Add(oSetsRows[i].Slicer);
                    oQuery.Rows.Add(oTupleSet);
                }

                for (int i = 0; i < oSetsColumns.Length; i++)
                {
                    QuerySection oTupleSet = new QuerySection();
                    oTupleSet.Slicers.Add(oSetsColumns[i].Slicer);
                    oQuery.Columns.Add(oTupleSet);
                }

                for (int i = 0; i < oSetsBackground.Length; i++)
                    oQuery.Scope.Add(oSetsBackground[i].Slicer);

                return oQuery;
            }
        }

        public Prism.Runtime.AES.Host.Environment Environment
        {
            get { return oEnv; }
        }

        private bool AllowUpdate
        {
            get
            {
                // Without any widget nothing can be updated.
                if (this._widget == null && this._widgetV2 == null)
                    return false;

                bool oReturn = true;
                // Any visible tree whose panel may not be empty blocks the update while it is
                // empty; hidden trees are ignored. Example: a visible, required and empty rows
                // tree gives false.
                if (this.oBackgroundTree.Visible && !this.oBackgroundTree.WidgetPanel.CanBeEmpty && this.oBackgroundTree.IsEmpty)
                    oReturn = false;
                if (this.oRowsTree.Visible && !this.oRowsTree.WidgetPanel.CanBeEmpty && this.oRowsTree.IsEmpty)
                    oReturn = false;
                if (this.oColumnsTree.Visible && !this.oColumnsTree.WidgetPanel.CanBeEmpty && this.oColumnsTree.IsEmpty)
                    oReturn = false;
                if (this.oMeasuresTree.Visible && !this.oMeasuresTree.WidgetPanel.CanBeEmpty && this.oMeasuresTree.IsEmpty)
                    oReturn = false;
                return oReturn;
            }
        }



        public bool IsEmpty
        {
            // All four trees count, visible or not.
            get { return ((this.oRowsTree.IsEmpty) && (this.oColumnsTree.IsEmpty) && (this.oMeasuresTree.IsEmpty) && (this.oBackgroundTree.IsEmpty)); }
        }
        public IWidget Widget
        {
            get
            {
                // A V2 widget takes precedence over the legacy reference.
                if (this._widgetV2 != null)
                    return _widgetV2;
                return this._widget;
            }
            set
            {
                // Setting a widget goes through SetWidget, which reloads the whole editor.
                SetWidget(value);
            }
        }

        public DataSourceDocument Datasource
        {
            get { return this._datasource; }
            internal set
            {
                // A null value is ignored while a legacy widget is loaded, so that widget keeps
                // its data source even when the trees are emptied.
                if (value == null && this._widget != null)
                    return;

                this._datasource = value;
                // A non-null source makes its first measure dimension the measures tree's
                // supported dimension, so the source needs at least one measure dimension.
                if (value == null)
                    this.oMeasuresTree.SupportedDimension = null;
                else
                    this.oMeasuresTree.SupportedDimension = this._datasource.DataSource.MeasureDimensions[0];
            }
        }

        public bool ShowCloseButton
        {
            get { return this.btnClose.Visible; }
            set { this.btnClose.Visible = value; }
        }

        public bool ShowHeaderLabel
        {
            get { return this.oHeaderLabel.Visible; }
            set { this.oHeaderLabel.Visible = value; }
        }

        internal DLEMembersTree MeasuresTree
        {
            get { return this.oMeasuresTree; }
        }

        public bool AutoUpdate
        {
            get
            {
                return this._autoUpdateBox.Checked;
            }
            set
            {
                // Changing Checked raises CheckStateChanged, so setting this property also runs
                // BatchCheckEditor_CheckStateChanged, which may push an update and saves the
                // setting.
                _autoUpdateBox.Checked = value;
            }
        }
        #endregion

        #region UI Event Handlers

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The layout is recomputed on every resize.
            this.RecalcControlsLayout();
        }

        private void WidgetDataEditorView_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            // Closes the hosting form only when the top-level control is a Form; otherwise nothing
            // happens.
            if ((this.TopLevelControl != null) && (this.TopLevelControl is Form))
                ((Form)this.TopLevelControl).Close();
        }

        private void btnUpdate_Click(object sender, System.EventArgs e)
        {
            this.UpdateWidget();
        }

        private void BatchCheckEditor_CheckStateChanged(object sender, System.EventArgs e)
        {
            // Switching to auto mode pushes pending edits at once when the widget can be updated;
            // the choice is then saved as the AutoRefresh setting.
            this.RefreshUpdateButtonEnabledState();
            if (this.AutoUpdate && this.AllowUpdate)
                this.UpdateWidget();
            Settings.AutoRefresh = this.AutoUpdate;
        }
        #endregion

        #region Integration

        /// <summary>
        /// Set by every Invoke* method and passed to the batch command as DataChanged; reset on
        /// each load and in ClearView.
        /// </summary>
        private bool _dataChanged;
        /// <summary>
        /// True while UpdateWidget runs; makes SetWidget return at once.
        /// </summary>
        private bool _updatingWidget;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Maps each dimension of an input widget's current value to its relationship; null when no
        /// widget is loaded or the root is not an IIntelliApp.
        /// </summary>
        private Dictionary<IDimension, LanveRel.IntelliAppServices.Relationships.WidgetToWidgetRelationship> _relationships;
        /// <summary>
        /// Panel descriptors of the loaded widget; null means nothing is loaded and shows the empty
        /// label.
        /// </summary>
        internal LanveRel.IntelliAppServices.WidgetPanel[] oEditorPanels;
        /// <summary>
        /// Layout rectangle only, not a child control.
        /// </summary>
        private Rectangle _mainPanel;
        private DataEditorTreeItem oItemAppearance;
        /// <summary>
        /// OR of the loaded panel types; decides visibility and which layout is used.
        /// </summary>
        private PanelType oPanels;
        private Prism.Runtime.AES.Host.Environment oEnv;
        private DataSourceDocument _datasource;
        private DLESetsTree oRowsTree;
        private DLESetsTree oColumnsTree;
        private DLESetsTree oBackgroundTree;
        private DLEMembersTree oMeasuresTree;
        private Label _emptyLabel;
        private CheckBox _autoUpdateBox;
        private Label oHeaderLabel;
        private Label oRowsLabel;
        private Label oColumnsLabel;
        private Label oBackgroundLabel;
        private Label oMeasuresLabel;
        private Button btnClose;
        private Button btnUpdate;
        private DataEditorControl _widgetV2Editor;
        private System.Windows.Forms.Integration.ElementHost _widgetV2EditorHost;

        #endregion

        #region Widget References

        /// <summary>
        /// The widget the user selected; null while a non-hybrid V2 widget is loaded.
        /// </summary>
        internal IWidget _widget;
        /// <summary>
        /// End of the LinkedWidget chain that starts at _widget; its panels feed the trees and its
        /// type decides undo support.
        /// </summary>
        internal IWidget _sourceLinkedWidget;
        /// <summary>
        /// Set only for non-hybrid V2 widgets, which are updated by rewriting their panels.
        /// </summary>
        internal IWidgetV2 _widgetV2;
        #endregion


    } // class
} // namespace
