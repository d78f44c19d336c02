/*
 * Shows a widget panel's sets as nodes in a custom tree and keeps three things in step: the tree
 * nodes, two dictionaries keyed by dimensionality, and the panel's Sets list. Insert, update,
 * remove and clear all go through the dictionaries, so each dimensionality appears at most once
 * per tree. Most of these calls can notify the host, which tracks sets across several trees. Drag
 * and drop checks an incoming set in OnDragEnter, may offer a join menu in OnDragDrop, and finally
 * inserts through HandleSetDrop. Relationships dropped along with their sets are collected in a
 * list until the next LoadTree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Common.Tooltips;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Relationships;
using LanveRel.IntelliAppServices.iMenu;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSourceManager.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.DragAndDrop;
using Dimension = LanveRel.InformationSourceManager.Abacus.Model.Dimension;
namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
    public class DLESetsTree : DLETree, IDragSource
	{
		/// <summary>
		/// Only creates the lookup maps, the removed-relationship list and the context menu; the
		/// panel itself is attached later by LoadTree.
		/// </summary>
		internal DLESetsTree(WidgetDataEditorControl host, PanelType panel)
			: base(host, panel)
		{
			_setFromDim = new Dictionary<IDimension, Set>();
			_nodeFromDim = new Dictionary<IDimension, DLESetNode>();

			this._removedRelationships = new List<WidgetToWidgetRelationship>();
			this._menu = new SetMenu(this);
		}

		#region Disposable

		/// <summary>
		/// The menu reference is dropped after the base dispose has run.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				this._menu = null;
			}
		}

		#endregion

		#region Public Members

		/// <summary>
		/// Builds a new collection from the dictionary keys on every call, so changing the result
		/// does not change the tree.
		/// </summary>
		internal DimensionDictionary Dimensions
		{
			get
			{
				DimensionDictionary col = new DimensionDictionary(this._setFromDim.Count);
				foreach (KeyValuePair<IDimension, Set> kvp in this._setFromDim)
				{
					col.Add(kvp.Key);
				}
				return col;
			}
		}

        /// <summary>
        /// Filled by ClearSets and RemoveSetByDimensioanlity and emptied only by LoadTree, so it
        /// holds every relationship dropped since the panel was loaded.
        /// </summary>
        internal List<WidgetToWidgetRelationship> RemovedRelationships
        {
            get
            {
                return this._removedRelationships;
            }
        }

        /// <summary>
        /// Appends by inserting at the current node count.
        /// </summary>
        internal void AddSet(Set set, WidgetToWidgetRelationship relationship, bool addToPanel, bool notifyHost, bool updateHost)
        {
            this.InsertSet(base.Nodes.Count, set, relationship, addToPanel, notifyHost, updateHost);
        }

        /// <summary>
		/// Inserts set at index,
		/// Raises member modified events.
		/// </summary>
		internal void InsertSet(int index, Set set, WidgetToWidgetRelationship relationship, bool addToPanel, bool notifyHost, bool updateHost)
		{
			// A set whose dimensionality is already a key is rejected before anything changes. A
			// set from a data source other than the host's is rejected too; when the host has no
			// Datasource, any source is accepted.
			PrismNullArgumentException.VerifyNotNull(set, "set");

			if (this._nodeFromDim.ContainsKey(set.Dimensionality))
			{
				throw new InvalidOperationException("Dimensionality already exists: " + set.Dimensionality.Caption);
			}

			if ((this._host.Datasource != null) && (this._host.Datasource.DataSource != set.DataSource))
			{
				throw new InvalidOperationException("Expecting sets from " + this._host.Datasource.DID + " only, got from " + set.DataSource.Tag);
			}

			DLESetNode newNode = new DLESetNode(set, relationship);
			// The node and the panel set go in at the same index, so with addToPanel true the node
			// order and the panel's Sets order stay aligned.
			this.Nodes.Insert(index, newNode);
			this._nodeFromDim.Add(set.Dimensionality, newNode);
			this._setFromDim.Add(set.Dimensionality, set);

			if (addToPanel)
			{
				this._widgetPanel.Sets.Insert(index, set);
			}

			if (notifyHost)
			{
				this._host.InvokeSetAdded(this, set, updateHost);
			}
        }

        /// <summary>
        /// Replaces existing set at its current index,
        /// Raises member modified events.
        /// </summary>
        internal void UpdateSet(Set set, WidgetToWidgetRelationship relationship, bool notifyHost, bool updateHost)
        {
            // Falls back to appending when the dimensionality is not yet present. Otherwise the
            // old node's index is read before removal, because removal renumbers the nodes.
            PrismNullArgumentException.VerifyNotNull(set, "set");
            if (!this._nodeFromDim.ContainsKey(set.Dimensionality))
            {
                this.AddSet(set, relationship, true, notifyHost, updateHost);
            }
            else
            {
                DLESetNode oldNode = this._nodeFromDim[set.Dimensionality];
                int index = oldNode.Index;

                // The removal does not notify, so the host sees only the insert. If the old node
                // had a relationship, its other input dimensions are removed here too and are not
                // put back.
                this.RemoveSetByDimensioanlity(set.Dimensionality, false, false);
                this.InsertSet(index, set, relationship, true, notifyHost, updateHost);
            }
        }

		/// <summary>
		/// Clears this tree,
		/// Raises memmbers modified events.
		/// </summary>
		internal virtual void ClearSets(bool notifyHost, bool updateHost)
		{
			// The old sets are copied only when the host will be told about them; otherwise the
			// list stays empty.
			List<Set> oldSets = new List<Set>(this._widgetPanel.Sets.Count);
			if (notifyHost)
			{
				for (int i = 0; i < this._widgetPanel.Sets.Count; i++)
				{
					oldSets.Add(this._widgetPanel.Sets[i] as Set);
				}
			}
			this._widgetPanel.Sets.Clear();
			this._nodeFromDim.Clear();
			this._setFromDim.Clear();

            // Relationships are collected from the nodes before the nodes are cleared, because the
            // nodes are the only place they are held.
            for (int i = 0; i < this.Nodes.Count; i++)
            {
                WidgetToWidgetRelationship rel = (this.Nodes[i] as DLESetNode).Relationship;
                if (rel != null)
                {
                    this._removedRelationships.Add(rel);
                }
            }
			this.Nodes.Clear();

			if (notifyHost)
			{
				this._host.InvokeSetsCleared(this, oldSets, updateHost);
			}
		}

        /// <summary>
        /// Removes the set with relevant the dimensionality,
        ///		
        ///		Raises memmbers modified events.
        /// </summary>
        internal virtual void RemoveSetByDimensioanlity(IDimension dim,
													    bool notifyHost, bool updateHost)
		{
			// An unknown dimensionality is a no-op, with no notification.
			if (!this._nodeFromDim.ContainsKey(dim))
			{
				return;
			}

			// The node is read before the internal removal drops it from the map, so that its
			// Relationship is still reachable afterwards.
			DLESetNode roleNode = this._nodeFromDim[dim];

			this.RemoveSetByDimensioanlity_Internal(dim);

			if (roleNode.Relationship != null)
			{
				this._removedRelationships.Add(roleNode.Relationship);

				// Remove the other dimensions used by the relationship's input widget :
				DimensionDictionary inputDims = roleNode.Relationship.InputWidget(this._host.Environment).CurrentValue.ValueAsTuple.Dimensions;
				// Every other dimension of the relationship's input widget tuple is also taken out
				// of this tree. The host is notified only for the requested dimensionality.
				for (int i = 0; i < inputDims.Count; i++)
				{
					if (inputDims[i] != dim)
					{
						this.RemoveSetByDimensioanlity_Internal(inputDims[i]);
					}
				}
			}

			if (notifyHost)
			{
				this._host.InvokeSetRemoved(this, dim, updateHost);
			}
		}

        /// <summary>
        /// Removes the set with its dimensionality

        ///		Raises memmbers modified events.
        /// </summary>
        internal virtual void RemoveSet(Set set,
            bool notifyHost, bool updateHost)
        {
            this.RemoveSetByDimensioanlity(set.Dimensionality,
                notifyHost, updateHost);
        }

        /// <summary>
        /// Removes the dimensionality from both maps and from the tree. It then removes the first
        /// panel set whose Dimensionality is the same reference; it does not notify or record
        /// relationships.
        /// </summary>
        private void RemoveSetByDimensioanlity_Internal(IDimension dim)
        {
            if (!this._nodeFromDim.ContainsKey(dim))
            {
                return;
            }

            DLESetNode roleNode = this._nodeFromDim[dim];

            // Removed the dimensionality :
            this._setFromDim.Remove(dim);
            this._nodeFromDim.Remove(dim);
            roleNode.Remove();

            for (int j = 0; j < this._widgetPanel.Sets.Count; j++)
            {
                if ((this._widgetPanel.Sets[j] as Set).Dimensionality == dim)
                {
                    this._widgetPanel.Sets.RemoveAt(j);
                    break;
                }
            }
        }

		internal bool HasDimensionality(IDimension dim)
		{
			return this._nodeFromDim.ContainsKey(dim);
		}

		#endregion

		#region Protected Members

		// ====================MOUSE UP/DOWN MENUS====================================
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			// A right-click on empty space opens the menu with no node; a release over a node is
			// handled by OnMouseUpOnNode.
			if (base.CurrentNodeUnderCursor != null)
			{
				return;
			}

			if (e.Button != MouseButtons.Right)
			{
				return;
			}

			this._menu.ShowMenu(null);
		}
		protected override void OnMouseUpOnNode(CustomTreeNodeMouseArgs e, CustomTreeNodeElement element)
		{
			base.OnMouseUpOnNode(e, element);

			if (e.Button != MouseButtons.Right)
			{
				return;
			}

			this._menu.ShowMenu(e.TreeNode as DLESetNode);
		}

		#endregion

        #region Drag and Drop

        /// <summary>
        /// The dragged data carries a deep clone of the node's set, with this tree as the drag
        /// source. The mouse-down and hover state is cleared first, and the hovered node gets a
        /// leave call, so no hover or tooltip is left behind while DoDragDrop blocks until the drag
        /// ends.
        /// </summary>
        protected override void OnBeforeDragStart(CustomTreeNodeCancelableArgs e)
        {
            DLESetNode draggedNode = e.TreeNode as DLESetNode;
            DragData dragData = new DragData(this, draggedNode.Set.DeepClone(true), null);

            //	Clean up tooltip etc,..
            this.oCurrMouseDownElement = -1;
            this._mouseDownPoint = _OutOfBoundsPoint;
            if (this.oCurrElement > -1 && (this.oCurrElement < this.oElement.Count))
            {
                CustomTreeNodeElement oldElement = this.oElement[this.oCurrElement];
                if ((oldElement.Node != null) && oldElement.Node.Enabled)
                {
                    this.OnMouseLeaveNode(new CustomTreeNodeArgs(oldElement.Node), oldElement);
                }
                this.oCurrElement = -1;
            }

            base.DoDragDrop(dragData, DragDropEffects.All);
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);

            // Every early return below leaves _allowDrop false, so OnDragOver then shows no drop
            // effect.
            this._allowDrop = false;
            this.ShowDragIndication = true;

            // reset fields to default values
            this._replacedNode = null;
            this._draggedData = null;
            this._draggedSet = null;
            this._insertionIndex = -1;

            //  need to make sure that the UI Objects are not null
            if (this._widgetPanel == null)
            {
                return;
            }

            // get dragged data :
            object data = drgevent.Data.GetData(drgevent.Data.GetFormats()[0]);
            this.BorderColor = System.Drawing.Color.Red;

            // first, check if the data is not supported
            if (!(data is DragData))
            {
                this.ShowDropTooltip(new UnsupportedDragTooltip());

                this.Invalidate();
                return;
            }

            DragData dd = data as DragData;
            if (!(dd.Data is Set))
            {
                this.ShowDropTooltip(new UnsupportedDragTooltip());
                this.Invalidate();
                return;
            }


            // !! DATA ARRIVED WITH UNSET SOURCE !!
            Set set = dd.Data as Set;
            // A set with no parent source or no dimensionality is refused without a tooltip and
            // without a repaint.
            if (set.ParentDataSource == null ||
                (set.Dimensionality == null))
            {
                return;
            }

            // Make sure the arrived set is from the same datasource :
            if ((this._host.Datasource != null) &&
                (this._host.Datasource.DataSource != set.ParentDataSource))
            {
                this.ShowDropTooltip(new UnexpctedDatasourceDragTooltip(this._host.Datasource, InformationSourceManagerDocument.GetManager().GetDataSource(set.ParentDataSource)));
                this.Invalidate();
                return;
            }

            #region Validate and replace

            // Now validate that the arrived set is ok for our panel :
            if (this._widgetPanel.IsTime)
            {
                // 1. Validate that dimension is ok,
                if (!DimensionSettings.IsTimeDimension(set.Dimensionality))
                {
                    this.ShowDropTooltip(new ExpectingTimeDimensionTooltip(set.Dimensionality));
                    this.Invalidate();
                    return;
                }

                // 2. Validate that dimension contains minimum added levels
                if (DataSourceDocument.GetDayLevel(set.Dimensionality as ITimeDimension) == null)
                {
                    this.ShowDropTooltip(new ExpectingTimeDimensionWithDayLevelTooltip(set.Dimensionality));
                    this.Invalidate();
                    return;
                }
            }

            // Validate textual :
            if (this._widgetPanel.AcceptOnlyTextual)
            {
                if (!FilterTools.CanApplyLabelCriteria(set.Dimensionality))
                {
                    this.ShowDropTooltip(new ExpectingTextualDimensionTooltip(set.Dimensionality));
                    this.Invalidate();
                    return;
                }
            }

            // Make sure that the dimensionality was not already defined in other trees
            // (the same dim is allowed on *different* panels) :
            if ((!this._host.IsDLEDrag(dd)) || ((dd.DragSource as DLETree).PanelType == PanelType.Aggregation))
            {
                if (_host.ContainesDimentionalityOnOtherTrees(set.Dimensionality, this))
                {
                    this.ShowDropTooltip(new DimensionalityAlreadyDefinedTooltip(set.Dimensionality));
                    this.Invalidate();
                    return;
                }
            }

            // Make sure this tree is empty (in case we do not accept multi elements on 
            // this panel
            if ((!this._widgetPanel.AcceptMultiElements) &&
                (!this.IsEmpty))
            {
                // If the arrived dimensionality is the same then OK (this is the replace situation) :
                if (((this._widgetPanel.Sets[0] as Set).Dimensionality).Equals(set.Dimensionality) == false)
                {
                    this.ShowDropTooltip(new SingleDimensionalityDefinedTooltip(this._widgetPanel.HeaderCaption + " Panel", (this._widgetPanel.Sets[0] as Set).Dimensionality, set.Dimensionality));
                    this.Invalidate();
                    return;
                }
            }

            // Find current node in mouse position to replace
            this._replacedNode = null;
            // but first try to find by dimensionality :
            if (!this._nodeFromDim.TryGetValue(set.Dimensionality, out this._replacedNode))
            {
                // make sure that only one node is already in this tree and that the panel is single element accepted panel
                if ((!this._widgetPanel.AcceptMultiElements) &&
                    (!this.Nodes.IsEmpty))
                {
                    this._replacedNode = this.Nodes[0] as DLESetNode;
                }
            }
            if (this._replacedNode != null)
            {
                (this._replacedNode.Implementation as EditorViewCustomTreeNodeImplementation).Replaced = true;
                // Drop indication is hidden only when the replacement comes from another source; a
                // reorder inside this tree keeps it.
                if (dd.DragSource != this)
                {
                    ShowDragIndication = false;
                }
            }

            this._allowDrop = true;
            this._draggedSet = set;
            this._draggedData = dd;

            #endregion

            this.ShowDropTooltip(new DragSetSupportedTooltip(this._widgetPanel.HeaderCaption + " Panel",
                this._draggedSet));

            this.BorderColor = System.Drawing.Color.Green;
            this.Invalidate();
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            // The verdict from OnDragEnter is reused for every move, and nothing is re-validated
            // here.
            if (!this._allowDrop)
            {
                drgevent.Effect = DragDropEffects.None;
                return;
            }
            base.OnDragOver(drgevent);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            this.BorderColor = ThemedColors.ControlBorder;
            base.OnDragLeave(e);
            // Clears the drag state and the node's Replaced highlight, so a later enter starts
            // fresh.
            this._draggedSet = null;
            this._draggedData = null;
            this._insertionIndex = -1;

            if (this._replacedNode != null)
            {
                (this._replacedNode.Implementation as EditorViewCustomTreeNodeImplementation).Replaced = false;
                this._replacedNode = null;
            }
        }
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            this.BorderColor = ThemedColors.ControlBorder;
            base.OnDragDrop(drgevent);

            #region Selected Sets
            // A set dragged from another DLE tree onto the Aggregation panel, whose dimensionality
            // is the measures tree's supported dimension, first clears that tree's members.
            if (this._panel == PanelType.Aggregation && _host.IsDLEDrag(this._draggedData) && this._draggedData.DragSource != this && _draggedSet.Dimensionality == this._host.MeasuresTree.SupportedDimension)
            {
                _host.MeasuresTree.ClearMembers(true, false);
            }
            #endregion

            this._draggedData.DropDestination = this;
            if (this._replacedNode != null)
            {
                // Raise an event that a replacement was requested and to ask for join operation.
                // (if not refused, handle it with default implementation)
                Set replacedSet = this._replacedNode.Tag as Set;

                // Make sure that the set was replaced (and not this is a multi elements panel)
                if (this._draggedSet.UniqueID != replacedSet.UniqueID)
                {
                    #region Selected Sets
                    if (this._draggedData.DragSource != this)
                    {
                        // Sets from other sources take the replaced node's position. Drags inside
                        // this tree leave the index at -1, so HandleSetDrop uses the node under
                        // the cursor.
                        this._insertionIndex = this._replacedNode.Index; // apply drop location
                    }
                    // HandleSetDrop is passed as the menu's callback, so the insert happens only
                    // through the menu. Returning here keeps the default drop from also running.
                    SimpleJoinSetMenu join = new SimpleJoinSetMenu(replacedSet, _draggedSet, HandleSetDrop);
                    join.RootMenuClosedCallback = delegate(object sender, EventArgs e)
                    {
                        {
                            if (this._replacedNode != null)
                            {
                                (this._replacedNode.Implementation as EditorViewCustomTreeNodeImplementation).Replaced = false;
                            }
                            this.Invalidate();
                        }
                    };

                    Rectangle joinLocation = this._replacedNode.DisplayRect;
                    _host.Environment.GetEnvironmentWindow().ContextMenuHost
                        .ShowContextMenu(join, this, this.PointToScreen(new Point(joinLocation.Left + 2, joinLocation.Bottom + 2)));
                    return;
                    #endregion
                }
            }


            // Now perform drop :
            HandleSetDrop(this._draggedSet);
        }

        /// <summary>
        /// A null set skips the insert but still clears the Replaced flag and all drag state.
        /// </summary>
        private void HandleSetDrop(Set set)
        {
            if (set != null)
            {
                set = set.DeepClone() as Set;
                // End drag and drop session :
                if (this._draggedData.DragSource != null)
                {
                    // The drag source is told of the drop before inserting. A DLESetsTree source
                    // then removes its own copy in DragDropped unless the destination is itself.
                    this._draggedData.DragSource.DragDropped(this._draggedData);
                }

                // Perform add (insert)
                // Now raise the membersChanged signal :
                this.BeginUpdate();

                // -1 means no position was chosen: the set is appended when no node is under the
                // cursor, and otherwise goes to that node's index.
                if (this._insertionIndex == -1)
                {
                    if (base.CurrentNodeUnderCursor == null)
                    {
                        // Append to end
                        this._insertionIndex = this.Nodes.Count;
                    }
                    else
                    {
                        this._insertionIndex = base.CurrentNodeUnderCursor.Index;
                    }
                }

                if (this._replacedNode != null)
                {
                    // Removing the replaced node shifts later nodes up by one. For example, with
                    // the replaced node at 1 and insertion at 3, the set ends up at index 2.
                    if (this._replacedNode.Index < this._insertionIndex)
                    {
                        this._insertionIndex--;
                    }
                    // This removal happens before the caption check, so the replaced set's caption
                    // does not count as a clash.
                    this.RemoveSet(this._replacedNode.Tag as Set, false, false);
                }

                // Function that find a set with the specified caption (exact match)
                Func<Set, bool> findSetByCaption = s =>
                    s.Caption.Equals(set.Caption, StringComparison.OrdinalIgnoreCase);


                // need to change the caption of the set for the joined set to match all the criteria
                Set foundSet = this._setFromDim.Values.FirstOrDefault(findSetByCaption);
                // Only a case-insensitive caption clash triggers renaming. A dimension set whose
                // metadata Tag is a Dimension first gets its short dimension caption, and then the
                // caption is made unique among the remaining set captions. The set's Slicer gets
                // the same caption.
                if (foundSet != null)
                {
                    if (set.IsDimension && (set.Dimensionality.Metadata.Tag is Dimension))
                    {
                        set.Caption = MetadataCaptions.ResolveShortDimensionCaption(set.Dimensionality);
                    }
                    set.Caption = set.Slicer.Caption = StringTools.GetUnique(set.Caption, this._setFromDim.Values.Select(s => s.Caption));
                }

                // The caller passes no relationship and asks the host to be notified and updated.
                this.InsertSet(this._insertionIndex, set, null, true, true, true);

                this.EndUpdate();
            }

            if (this._replacedNode != null)
            {
                (this._replacedNode.Implementation as EditorViewCustomTreeNodeImplementation).Replaced = false;
            }

            // Reset for teh second use (like REPLACE CASE)
            this._replacedNode = null;
            this._draggedData = null;
            this._draggedSet = null;
            this._insertionIndex = -1;

            this.Invalidate();
        }

        #endregion

        protected override Runtime.Common.Controls.TooltipData GenerateTooltip(CustomTreeNode node,
            ref int delay)
        {
            DLESetNode dneNode = node as DLESetNode;
            // The delay is handed back to the caller through the ref parameter, taken from the
            // editor's settings.
            delay = WidgetDataEditorControl.Settings.TooltipDelay_Sets;
            return new SetTooltipData(dneNode.Set, dneNode.Relationship);
        }

        #region Internal methods

        #region Load Tree

        internal override void LoadTree(WidgetPanel panel)
        {
            this._widgetPanel = panel;
            bool endUpdate = false;
            // BeginUpdate and EndUpdate are paired only when this call started the update, so a
            // caller's own update batch is left open.
            if (!this.Updating)
            {
                endUpdate = true;
                this.BeginUpdate();
            }

            // Clear existing sets :
            this._setFromDim.Clear();
            this._nodeFromDim.Clear();
            this._removedRelationships.Clear();
            this.Nodes.Clear();

            // A null panel leaves the tree empty; this is how ClearTree unloads it.
            if (panel == null)
            {
                if (endUpdate)
                {
                    this.EndUpdate();
                }
                return;
            }

            if (panel.Type != this._panel)
            {
                throw new ArgumentException("Expecting " + this._panel + ", got " + panel.Type);
            }

            for (int i = 0; i < panel.Sets.Count; i++)
            {
                Set s = panel.Sets[i] as Set;
                // The sets already belong to the panel, so addToPanel is false. Each relationship
                // is looked up from the host by dimensionality and panel type, and the host is
                // notified without an update.
                this.AddSet(s, this._host.TryGetRelationship(s.Dimensionality, this._panel), false, true, false);
            }

            if (endUpdate)
            {
                this.EndUpdate();
            }
        }

        internal override void ClearTree()
        {
            // Does nothing unless a panel is loaded.
            if (!this.IsLoaded)
            {
                return;
            }
            this.LoadTree(null);
        }
        #endregion

        #endregion



        #region IDragSource Members

        public void DragDropped(DragData dd)
        {
            // The set is removed only when it was dropped on another destination, which turns a
            // cross-tree drag into a move; a drop onto this tree is handled by its own replace
            // logic.
            if (dd.DropDestination == null)
            {
                return;
            }

            if (dd.DropDestination == this)
            {
                return;
            }

            // Perform removal
            this.RemoveSet(dd.Data as Set, false, false);
        }

        /// <summary>
        /// A cancelled drag needs no cleanup, because nothing is removed until the drop.
        /// </summary>
        public void DragCanceled(DragData dd)
        {
        }

        #endregion

        /// <summary>
        /// -1 means no drop position chosen yet; HandleSetDrop resolves it from the cursor.
        /// </summary>
        private int _insertionIndex;
        private bool _allowDrop = false;
        private Set _draggedSet = null;
        private DragData _draggedData = null;
        /// <summary>
        /// The node a drop would replace; while a drag is over the tree, its Replaced flag is set
        /// for highlighting.
        /// </summary>
        private DLESetNode _replacedNode = null;

        /// <summary>
        /// Together with _nodeFromDim, this is keyed by the same dimensionalities; both maps are
        /// updated together on every add and remove.
        /// </summary>
        private Dictionary<IDimension, Set> _setFromDim;
        private Dictionary<IDimension, DLESetNode> _nodeFromDim;
        private SetMenu _menu;
        private List<WidgetToWidgetRelationship> _removedRelationships;
    }
}
