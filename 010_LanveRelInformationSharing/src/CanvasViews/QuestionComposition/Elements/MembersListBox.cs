/*
 * Implements a canvas list of dimension members that accepts drops of list rows, member slicers
 * and group sets, and mirrors every change into the owning editor's parameter. The public
 * AllowDrop validates a drop and caches its result and drag data, so repeated checks for the same
 * data return the cached answer until the drag ends. DropItems clamps the index, handles reorders
 * within the list, converts the data to member rows and inserts them. Rows removed by any route go
 * through OnItemsRemoved, which keeps the UniqueID dictionary in step and runs an undoable removal
 * command. DragDropped and DragCanceled reset the per-drag state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;




using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.DragAndDrop;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;
using LanveRel.InformationSharing.Commands;
using Prism.Libraries.QuestionComposition.Data.Sets;
using System.Windows.Threading;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
    /// <summary>
    /// Extension of SIList with functionalities needed in the PROMISE UI.
    /// </summary>
    public class MembersListBox : SIList
    {
        /// <summary>
        /// Maps each member's UniqueID to the member shown in a row; drop validation uses it to
        /// reject members already listed.
        /// </summary>
        Dictionary<string, IMember> _members;
        /// <summary>
        /// Supplies the slicer that drops are checked against, receives inserted members, and
        /// provides the document used to create the removal command.
        /// </summary>
        MembersEditor _owner;

        public MembersListBox(Canvas canvas, MembersEditor owner)
            : base(canvas)
        {
            _owner = owner;

            AllowDragDrop = true;
            AllowDragOut = true;

            // Background colors for every state are set to Color.Empty and both pens to null.
            FocusedBackColor = MouseOverBackColor = BackColor = Color.Empty;
            BorderPen = MouseOverPen = null;
    
            _members = new Dictionary<string, IMember>();
        }

        #region Drop logic

        /// <summary>
        /// Checks list rows by rebuilding them as a member slicer, so rows from other lists pass
        /// the same rules as a dropped slicer.
        /// </summary>
        private bool AllowDrop(TextualListItem[] items)
        {
            // Returns the cached answer when this data was already checked during the current
            // drag.
            if (_dragDataCache != null && _dragDataCache.Data == items)
                return _lastDragResult;

            // Check whether it is internal or external drag.
            if (Canvas.DragManager.CurrentDragData.DragSource == this)
                return true;

            MemberSlicer mSlicerDrag = new MemberSlicer();

            // Rows whose tag is not an IMember are skipped and take no part in the check.
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].Tag is IMember)
                    mSlicerDrag.Parameters["Members Of The Same Dimension"].Value.Append(items[i].Tag as IMember);
            }

            return AllowDrop(mSlicerDrag);
        }

        /// <summary>
        /// Accepts the slicer only if it is valid, matches the owner slicer's dimensionality, has
        /// at most one level, uses the owner's first level when the owner has levels, and repeats
        /// no member already in the list.
        /// </summary>
        private bool AllowDrop(MemberSlicer dragSlicer)
        {
            if (_dragDataCache != null && _dragDataCache.Data == dragSlicer)
                return _lastDragResult;

            if (!dragSlicer.IsValid)
                return false;

            // Check dimension
            ISlicer Slicer = _owner.ParentSlicerDocument.Slicer;

            if (dragSlicer.Dimensionality != Slicer.Dimensionality)
                return false;

            // Check if all the Levels are the same (Only ONE level is allowed)
            LevelReadOnlyCollection dragSlicerLevels = dragSlicer.GetLevels();

            if (dragSlicerLevels.Count > 1)
                return false;

            LevelReadOnlyCollection oSlicerLevels = Slicer.GetLevels();
            if (oSlicerLevels.Count > 0 && oSlicerLevels[0] != dragSlicerLevels[0])
                return false;

            // Check that no members are repeating
            MemberReadOnlyCollection ml = dragSlicer.Members;

            for (int i = 0; i < ml.Count; i++)
            {
                // A single duplicate UniqueID rejects the whole drop, since Dictionary.Add in Drop
                // would otherwise throw.
                if (_members.ContainsKey(ml[i].UniqueID))
                    return false; 
            }

            return true;
        }

        private bool AllowDrop(Set set)
        {
            if (_dragDataCache != null && _dragDataCache.Data == set)
                return _lastDragResult;

            // Only group sets are accepted; their members then go through the matching overload.
            if (!set.IsGroup)
                return false;

            return AllowDrop(set.Members);
        }

        /// <summary>
        /// Builds one row per member and registers each member in the dictionary, then inserts all
        /// members into the owner's parameter at the same index as the rows.
        /// </summary>
        private TextualListItem[] Drop(MemberSlicer slicer, int index)
        {
            // Takes the members from the slicer's first parameter, by position.
            Parameter p = slicer.Parameters[0];
            AssignableCollection ac = new AssignableCollection();
            TextualListItem[] tla = new TextualListItem[p.Value.Count];

            for (int i = 0; i < p.Value.Count; i++)
            {
                if (p.Value[i] is IMember)
                {
                    // Dictionary.Add throws on a repeated UniqueID; AllowDrop screens for this,
                    // and a reorder has already removed the moved rows and their ids.
                    _members.Add((p.Value[i] as IMember).UniqueID, p.Value[i] as IMember);
                    ac.Add(p.Value[i] as IMember);
                    tla[i] = CreateMemberItem(p.Value[i] as IMember);
                }
            }

            _owner.TriggerInsertToParameter(index, ac);
            return tla;
        }

        /// <summary>
        /// Wraps the rows' member tags in a temporary slicer so that both drop paths share the same
        /// insertion code.
        /// </summary>
        private TextualListItem[] Drop(TextualListItem[] items, int index)
        {
            MemberSlicer tMSlicer = new MemberSlicer();

            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].Tag is IMember)
                    tMSlicer.Parameters["Members Of The Same Dimension"].Value.Append(items[i].Tag as IMember);
            }

            return Drop(tMSlicer, index);
        }

        private TextualListItem[] Drop(Set set, int index)
        {
            return Drop(set.Members, index);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clears the rows and the dictionary together so the two stay in step.
        /// </summary>
        internal void ClearMembers()
        {
            Items.Clear();
            _members.Clear();
        }

        internal void AddMember(IMember m)
        {
            Items.Add(CreateMemberItem(m));
            // Throws if the member's UniqueID is already listed.
            _members.Add(m.UniqueID, m);
        }

        /// <summary>
        /// Entries that are not IMember are ignored.
        /// </summary>
        internal void AddMembers(object[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] is IMember)
                {
                    AddMember(values[i] as IMember);
                }
            }
        }

        internal TextualListItem CreateMemberItem(IMember m)
        {
            // Rejects a null member before Caption is read.
            if (m == null)
                throw new NullReferenceException();

            return new TextualListItem(m.Caption, m) { Image = LanveRel.InformationSourceManager.ISImages.GetMemberImageSmall(m) };
        }

        #endregion

        #region Events

        /// <summary>
        /// Ends a cancelled drag by clearing the selection, the selection backup and the cached
        /// drag check.
        /// </summary>
        public override void DragCanceled(DragData dd)
        {
            ClearSelection();
            oSelectionBackup = null;

            _dragDataCache = null;
        }

        public override void DragDropped(Prism.Runtime.Common.DragAndDrop.DragData dd)
        {
            // When this list was the source and the rows were dropped elsewhere, they are removed
            // here so the drag acts as a move. A reorder already removed them in DropItems, so the
            // flag prevents a second removal.
            if (dd.Data is TextualListItem[] && !_movedInternally)
            {
                Items.Remove(dd.Data as TextualListItem[]);
            }

            _movedInternally = false;
            ClearSelection();
            oSelectionBackup = null;

            _dragDataCache = null;
        }

        protected override void OnFocusLost(EventArgs e)
        {
            base.OnFocusLost(e);
            ClearSelection();
        }

        /// <summary>
        /// The last drop verdict, the drag data it belongs to, and whether the current drop was a
        /// reorder within this list.
        /// </summary>
        bool _lastDragResult;
        DragData _dragDataCache;
        bool _movedInternally;

        /// <summary>
        /// Dispatches on the drag data's type; any other type is refused.
        /// </summary>
        public override bool AllowDrop(DragData dd, Point mousePos)
        {
            bool result = false;

            if (dd.IsTypeOf(typeof(TextualListItem[])))
            {
                result = AllowDrop(dd.Data as TextualListItem[]);
            }
            else if (dd.IsTypeOf(typeof(MemberSlicer)))
            {
                result = AllowDrop(dd.Data as MemberSlicer);
            }
            else if (dd.IsTypeOf(typeof(Set)))
            {
                result = AllowDrop(dd.Data as Set);
            }

            // Caches the verdict with its data so that the private overloads can return it on
            // later checks of the same data.
            _lastDragResult = result;
            _dragDataCache = dd;
            return result;
        }

        protected override void OnItemsRemoved(TextualListItemsEventArgs e)
        {
            base.OnItemsRemoved(e);

            IMember m;
            AssignableCollection ac = new AssignableCollection();
            
            for (int i = 0; i < e.Items.Count; i++)
            {
                // Each removed row's tag is read as an IMember so it can be collected and dropped
                // from the dictionary.
                m = e.Items[i].Tag as IMember;
                ac.Add(m);
                _members.Remove(m.UniqueID);
            }

            // The removal is sent to the document as an undoable RemoveFromParameter command.
            RemoveFromParameterCommand rfp = _owner.ParentDocument.CreateContextCommand("RemoveFromParameter") as RemoveFromParameterCommand;
            rfp.SupportUndo = true;
            rfp.Execute(ac);
        }

        protected override void OnAfterItemsRemoved(TextualListItemsEventArgs e)
        {
            base.OnAfterItemsRemoved(e);
        }

        public override void DropItems(Prism.Runtime.Common.DragAndDrop.DragData dd, int index, object data)
        {
            // Clamps the index to the filled rows, so -3 becomes 0 and 10 becomes 4 when four rows
            // are filled.
            index = Math.Min(Math.Max(index, 0), oFilledRowsCount);
            TextualListItem[] dropB = null;

            if (data is TextualListItem[] && dd.DragSource == this)
            {
                // A reorder within this list removes the originals first and shifts the index
                // past the rows that were taken out above it.
                TextualListItem[] moved = data as TextualListItem[];
                // Counts moved rows above the target. Example: rows A,B,C,D, moving B and D to
                // index 3 gives before=1; after removal the rows are A,C and the index is 2, so
                // the result is A,C,B,D.
                int before = 0;
                for (int i = 0; i < index; i++)
                {
                    if (Array.IndexOf(moved, Items[i]) >= 0)
                        before++;
                }
                Items.Remove(moved);
                index -= before;
                _movedInternally = true;
            }

            // Reordered rows also go through this branch and are rebuilt as new rows for the same
            // members.
            if (data is TextualListItem[])
            {
                dropB = Drop((data as TextualListItem[]), index);
                
            }
            else if (data is MemberSlicer)
            {
                dropB = Drop(data as MemberSlicer, index);
            }
            else if (data is Set)
            {
                dropB = Drop(data as Set, index);
            }

            if (dropB != null)
            {
                ClearSelection();

                for (int i = 0; i < dropB.Length; i++)
                {
                    // Each new row is inserted right after the previous one, keeping the dropped
                    // order starting at index.
                    Items.Insert(index + i, dropB[i]);
                }

                ResetDropIndex();
            }

            // Clears the cached check so the next drag is validated afresh.
            _lastDragResult = false;
            _dragDataCache = null;
        }

        #endregion
    }
}
