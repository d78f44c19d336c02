/*
 * Builds a display tree of publish session log entries that arrive one at a time through AddEntry,
 * under a fixed rank-0 root, with Current acting as the insertion cursor. Each new entry's rank is
 * compared with Current's rank to decide whether it becomes a child, a sibling, or the sibling of
 * an ancestor after climbing. Entries whose server ID is not past Current's instead refresh a
 * matching node on Current's ancestor chain. Consecutive chunk-input or indexing siblings collapse
 * into one node that carries the run's predecessors, and the rank-2 ancestor's title is rewritten
 * to report progress. Non-successful entries are gathered into FailedEntries, NodeAdded handlers
 * run after each insertion, and End finalises the start entry's title and times.
 */
using System;
using System.Linq;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus
{
    /// <summary>
    /// Iterates the publish session log's entries, creating a tree
    /// </summary>
    public class PublishSessionLogEntriesIterator : BindableObject
    {
        private const int StartingLogID = 1;
        private PublishSessionEntryBase _current;
        private PublishSessionEntryBase _root;
        private Cloud _cloud;
        private PublishSessionLogEntries _failedEntries;
        /// <summary>
        /// Holds the EntriesID of the last entry that only updated an existing node; -1 means no
        /// such update is pending, so LastIndexPopulated falls back to Current.
        /// </summary>
        private int _lastVirtualEntryIndex = -1;

        #region C'tor

        private PublishSessionLogEntriesIterator()
            : base(ThreadContextType.Owner)
        {
            // The root exists from construction on, so Current is the root until the first entry
            // is added.
            InitRoot();
        }

        public PublishSessionLogEntriesIterator(Cloud cloud)
            : this()
        {
            Cloud = cloud;
        }
        #endregion

        /// <summary>
        /// We are in virtual mode when the last added node has a smaller ID
        /// </summary>
        private bool _isVirtualMode
        {
            get
            {
                return (_lastVirtualEntryIndex > -1);
            }
        }

        public Cloud Cloud
        {
            get
            {
                return _cloud;
            }
            set
            {
                _cloud = value;
            }
        }

        /// <summary>
        /// Convenient root node - everyone know this node :)
        /// </summary>
        public PublishSessionEntryBase Root
        {
            get
            {
                return _root;
            }
        }

        /// <summary>
        /// The node that e.g. Next/Climb are directed to
        /// </summary>
        public PublishSessionEntryBase Current
        {
            get
            {
                return _current;
            }
            set
            {
                if (_current == value)
                {
                    return;
                }

                if (value != null)
                {
                    // The IsCurrent highlight is managed only for ranks 0 to 2; moving to a deeper
                    // node leaves the highlight on its rank-2 ancestor.
                    if (value.Rank <= 2)
                    {
                        // Clears the flag on the rank-2 ancestor of the node being left; when the
                        // old node is rank 0 or 1, or null (as on the very first assignment),
                        // there is nothing to clear.
                        PublishSessionEntryBase parent = GetParentFromDisplayLevel(_current);
                        if (parent != null)
                        {
                            parent.IsCurrent = false;
                        }

                        value.IsCurrent = true;
                    }
                }

                _current = value;
                // Raised even when the new value is null, after the IsCurrent flags have been
                // adjusted.
                RaisePropertyChanged("Current");
            }
        }

        public int CurrentRank
        {
            get
            {
                // Reads through Current without a null check, so it relies on Current having been
                // set, which the constructor does.
                return Current.Rank;
            }
        }

        /// <summary>
        /// Root.Children can be nullified if unitilezed
        /// </summary>
        public PublishSessionLogEntries DisplayLevel
        {
            get
            {
                return _root.Children;
            }
        }

        #region bool flags

        public int LastIndexPopulated
        {
            get
            {
                // After an update-only AddEntry, the reported index is that entry's EntriesID
                // rather than Current's; for example, Current.EntriesID 7 gives
                // NextIndexToPopulate 8, but an update with EntriesID 3 gives 4.
                if (_isVirtualMode)
                {
                    return _lastVirtualEntryIndex;
                }

                return Current.EntriesID;
            }
        }

        public bool AreNoEntries
        {
            get
            {
                // True while the root has no rank-1 children, which AddNode uses to treat the next
                // entry as the start of the build.
                return DisplayLevel.Count == 0;
            }
        }

        public int NextIndexToPopulate
        {
            get
            {
                return LastIndexPopulated + 1;
            }
        }

        #endregion

        public PublishSessionEntryBase StartEntry
        {
            get;
            set;
        }

        public PublishSessionLogEntries FailedEntries
        {
            get
            {
                return _failedEntries;
            }
        }

        public bool HasFailures
        {
            get
            {
                // False both before any non-successful entry has created the list and while it is
                // empty.
                return (_failedEntries != null) && (_failedEntries.Count > 0);
            }
        }

        #region Operators

        private PublishSessionEntryBase InitRoot()
        {
            // The root has ID 0 and rank 0, so Climb never goes above it for non-negative ranks,
            // and every real entry's rank is measured against it.
            _root = new PublishSessionLogEntry("Root", 0, rank: 0);
            _root.SetOwningThread(this);

            // Assigned through the property so the root gets IsCurrent and a Current change
            // notification.
            Current = _root;
            return Current;
        }

        public void End()
        {
            // Only acts when the start entry is a log entry that has at least one child.
            if (StartEntry != null &&
                StartEntry.Children != null &&
                StartEntry.Children.Count() > 0 &&
                StartEntry is PublishSessionLogEntry)
            {
                var publishEntry = StartEntry as PublishSessionLogEntry;
                // Clears the highlight on all direct children before retitling.
                publishEntry.Children.ForEach(ce => ce.IsCurrent = false);

                // Any failed direct child makes the whole build show as failed, otherwise it shows
                // as ended.
                if (publishEntry.Children.OfType<PublishSessionLogEntry>().Any(ce => ce.IsFailure))
                {
                    publishEntry.Title = "Build failed";
                }
                else
                {
                    publishEntry.Title = "Build ended";
                }

                var end = publishEntry.Children.LastOrDefault();
                if (end != null)
                {
                    // Copies the last child's EndTime into StartTime, falling back to its
                    // StartTime when the end time is not valid; when neither is valid, StartTime
                    // is left as it was.
                    if (end.IsValidEndTime)
                    {
                        publishEntry.StartTime = end.EndTime;
                    }
                    else
                        if (end.IsValidStartTime)
                        {
                            publishEntry.StartTime = end.StartTime;
                        }

                    // Recomputes the last child's duration up to its latest valid time, passing
                    // the child's own rank.
                    end.UpdateDuration(end.LatestValidTime, true, false, end.Rank);
                }
            }
        }

        #endregion

        #region Add

        private enum NodeRelaives
        {
            Bad = 0,
            Child = 1,
            Sibling = 2,
            Parent = 4,
            Ancestor = 8,
            Descendant = 16
        }

        private NodeRelaives GetRelation(PublishSessionEntryBase newNode)
        {
            // The five non-negative checks below are mutually exclusive and cover every rank, so
            // exactly one flag is set and AddNode can switch on single values; for example, with
            // CurrentRank 3, rank 5 gives Descendant, rank 1 gives Ancestor, and rank 4 gives
            // Child.
            int rank = newNode.Rank;

            NodeRelaives ret = NodeRelaives.Bad;
            if (rank < 0)
            {
                // A negative rank yields Bad, which AddNode's switch drops without inserting the
                // node.
                return ret;
            }

            if (rank > CurrentRank + 1)
            {
                ret |= NodeRelaives.Descendant;
            }

            if (rank < CurrentRank - 1)
            {
                ret |= NodeRelaives.Ancestor;
            }

            if (rank == CurrentRank)
            {
                ret |= NodeRelaives.Sibling;
            }

            if (rank == CurrentRank + 1)
            {
                ret |= NodeRelaives.Child;
            }

            if (rank == CurrentRank - 1)
            {
                ret |= NodeRelaives.Parent;
            }

            return ret;
        }

        private bool IsIt(NodeRelaives aggregated, NodeRelaives findOut)
        {
            return (aggregated | findOut) != NodeRelaives.Bad;
        }

        /// <summary>
        /// Climbs up the hierarchy to specified rank
        /// </summary>
        /// <param name="newRank"></param>
        private void Climb(int newRank)
        {
            // Walks parent links until Current's rank is no longer above newRank; for example,
            // from a rank-4 node with newRank 2, Current ends on its rank-2 ancestor.
            while (Current.Rank > newRank)
            {
                Current = Current.Parent;
            }
        }

        private PublishSessionLogEntry.CloudModelElements GetModelElement(PublishSessionLogEntry entry)
        {
            // With no model or no entry, nothing can be matched, so the entry is treated as
            // general.
            if (Cloud == null || entry == null)
            {
                return PublishSessionLogEntry.CloudModelElements.General;
            }

            if (Cloud == null || entry == null)
            {
                return PublishSessionLogEntry.CloudModelElements.General;
            }

            string table = entry.TableName;
            string column = entry.ColumnName;

            if (string.IsNullOrWhiteSpace(table))
            {
                return PublishSessionLogEntry.CloudModelElements.General;
            }

            // Table and column names are matched case-insensitively, and the first match wins.
            Table modelTable = Cloud.Tables.FirstOrDefault(t => table.Equals(t.Name, StringComparison.OrdinalIgnoreCase));

            // With no column name, the entry refers to a table: a known table is custom when
            // derived and physical otherwise, and an unknown name may still match a merged column.
            if (string.IsNullOrWhiteSpace(column))
            {
                if (modelTable != null)
                {
                    if (modelTable.IsDerived)
                    {
                        return PublishSessionLogEntry.CloudModelElements.CustomTable;
                    }

                    return PublishSessionLogEntry.CloudModelElements.PhysicalTable;
                }

                if (Cloud.MergedColumns.Columns.Any(c => table.Equals(c.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    return PublishSessionLogEntry.CloudModelElements.MergedDimension;
                }

                return PublishSessionLogEntry.CloudModelElements.General;
            }

            // With a column name, both the table and the column must be found; any miss falls back
            // to General.
            if (modelTable == null)
            {
                return PublishSessionLogEntry.CloudModelElements.General;
            }

            Column modelColumn = modelTable.Columns.FirstOrDefault(c => column.Equals(c.Name, StringComparison.OrdinalIgnoreCase));

            if (modelColumn == null)
            {
                return PublishSessionLogEntry.CloudModelElements.General;
            }

            if (modelColumn.IsCustom)
            {
                return PublishSessionLogEntry.CloudModelElements.CustomColumn;
            }

            return PublishSessionLogEntry.CloudModelElements.PhysicalColumn;
        }

        private void SetCurrentModelElement()
        {
            // Does nothing when Current is the root or any other node that is not a
            // PublishSessionLogEntry.
            SetEntryModelElement(Current as PublishSessionLogEntry);
        }

        private void SetEntryModelElement(PublishSessionLogEntry entry)
        {
            if (entry == null)
            {
                return;
            }

            entry.CloudModelElement = GetModelElement(entry);
        }

        private void SetStartEntry(PublishSessionEntryBase startEntry)
        {
            StartEntry = startEntry;
        }

        private void AddChild(PublishSessionEntryBase node)
        {
            // Links the node under Current and moves the cursor to it, so the next entry's rank is
            // compared with this node's rank.
            Current.Children.Add(node);
            node.Parent = Current;
            Current = node;

            var child = node as PublishSessionLogEntry;
            // Note: Entry may be groupig inconsistant, if begin entry is grouped and so it is till end
            if (child != null)
            {
                // A chunk-input or indexing entry added as a child starts a fresh group of its
                // own, which later sibling input entries can merge into.
                if (child.IsChunkInputLog || child.IsIndexingLog)
                {
                    CreateNewGroup(node as PublishSessionLogEntry);

                    // Only entries below rank 2 report progress to their rank-2 ancestor; a rank-2
                    // input entry would be its own display-level node.
                    if (node.Rank > 2) // "LOG APPLICATION"
                    {
                        ClimbGroupingNotifications(node as PublishSessionLogEntry);
                    }
                }
            }
        }

        private void AddAncestorSibling(PublishSessionEntryBase node)
        {
            // Captured before climbing so that the node being left can have its duration closed
            // off once the new node is placed.
            PublishSessionLogEntry publishCurrent = Current as PublishSessionLogEntry;
            Climb(node.Rank);
            // After the climb Current sits at the new node's rank, so the node joins the
            // ancestor's parent as a sibling, which also runs the grouping rules.
            AddSibling(node);
            if (publishCurrent != null)
            {
                // The duration is updated with the new node's rank rather than the old node's own
                // rank.
                publishCurrent.UpdateDuration(publishCurrent.LatestValidTime, true, true, node.Rank);
            }
        }

        private PublishSessionLogEntry GetParentByTitle(PublishSessionLogEntry entry, string startsWith)
        {
            // Returns the entry itself or the nearest ancestor whose title starts with the prefix,
            // ignoring case; the search stops with null at an empty title or at a parent that is
            // not a PublishSessionLogEntry.
            if (entry == null || string.IsNullOrWhiteSpace(entry.Title))
            {
                return null;
            }

            if (entry.Title.StartsWith(startsWith, StringComparison.OrdinalIgnoreCase))
            {
                return entry;
            }

            return GetParentByTitle(entry.Parent as PublishSessionLogEntry, startsWith);
        }

        private PublishSessionEntryBase GetParentFromDisplayLevel(PublishSessionEntryBase entry)
        {
            // Ranks 0 and 1 have no rank-2 ancestor; for a rank-4 entry the recursion goes through
            // its rank-3 parent and returns the rank-2 grandparent.
            if (entry == null || entry.Rank < 2)
            {
                return null;
            }

            if (entry.Rank == 2)
            {
                return entry;
            }

            return GetParentFromDisplayLevel(entry.Parent);
        }

        private bool IsToBeGrouped(PublishSessionLogEntry e1, PublishSessionLogEntry e2)
        {
            if (e1 == null || e2 == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(e1.Title) || string.IsNullOrWhiteSpace(e2.Title))
            {
                return false;
            }

            // Two titled entries group only when both are chunk-input logs or both are indexing
            // logs; mixing the two kinds never groups.
            if ((e1.IsChunkInputLog && e2.IsChunkInputLog) ||
                (e1.IsIndexingLog && e2.IsIndexingLog))
            {
                return true;
            }

            return false;
        }

        private void ClimbGroupingNotifications(PublishSessionLogEntry groupedEntry)
        {
            // Progress is written onto the entry's rank-2 ancestor; without one, or when that
            // ancestor has no title, nothing changes.
            var parent = GetParentFromDisplayLevel(groupedEntry) as PublishSessionLogEntry;
            if ((parent == null) || string.IsNullOrWhiteSpace(parent.Title))
            {
                return;
            }

            System.Console.WriteLine("PARENT: " + parent.Title);

            if (groupedEntry.IsChunkInputLog) // Chunk-input-log
            {
                // Chunk progress only replaces titles that still start with Building, so a title
                // already changed to something else is left alone.
                if (parent.Title.StartsWith("Building", StringComparison.OrdinalIgnoreCase))
                {
                    if (groupedEntry.IsValidChunkProperties)
                    {
                        // Rows can be summed only when this entry and every grouped predecessor
                        // carry valid chunk properties; for example, 1000 rows here plus 2000 and
                        // 500 before gives a total of 3500 passed to GetFriendlyRowCount.
                        if (groupedEntry.GroupedPrevSiblings.All(e => (e is PublishSessionLogEntry) && (e as PublishSessionLogEntry).IsValidChunkProperties))
                        {
                            long sum = groupedEntry.ChunkCountRecords.Value +
                                groupedEntry.GroupedPrevSiblings.OfType<PublishSessionLogEntry>().Sum(e => e.ChunkCountRecords.Value);

                            parent.Title = string.Format("Building ({0} rows imported)", PublishSessionLogEntry.GetFriendlyRowCount(sum));
                            return;
                        }
                    }

                    // Otherwise the count is the predecessors plus this entry; three predecessors
                    // give "Building (4 chunks imported)".
                    parent.Title = string.Format("Building ({0} chunks imported)", groupedEntry.GroupedPrevSiblings.Count() + 1);
                }
            }
            else if (groupedEntry.IsIndexingLog) //Index-input-log
            {
                // Indexing progress overwrites the ancestor title without checking its prefix, and
                // a percentage of 100 or more restores the plain Building title.
                if (groupedEntry.IndexingPercentage >= 100)
                {
                    parent.Title = "Building";
                }
                else
                {
                    parent.Title = string.Format("Indexing values ({0} {1}%)", groupedEntry.ColumnName, groupedEntry.IndexingPercentage);
                }
            }
        }

        /// <summary>
        /// The new input entry takes the current entry's place in the parent's Children, at
        /// the current entry's position. The replaced entry goes onto the shared GroupedPrevSiblings
        /// list, so a run of chunk or indexing entries shows as one node holding all of its
        /// predecessors.
        /// </summary>
        private void GroupToCurrent(PublishSessionLogEntry currentNode, PublishSessionLogEntry newNode)
        {
            // The group list is passed on to the new node before the old node is added to it, so
            // the new node's list ends with the entry it replaces.
            newNode.GroupedPrevSiblings = currentNode.GroupedPrevSiblings;
            newNode.GroupedPrevSiblings.Add(currentNode);
            // Requires the current node to still be in its parent's Children; the slot is
            // overwritten in place, so sibling order is kept.
            currentNode.Parent.Children[currentNode.Parent.Children.IndexOf(currentNode)] = newNode;
            newNode.Parent = currentNode.Parent;
            // The new node's duration and the ancestor's progress title are refreshed before the
            // cursor moves onto it.
            newNode.UpdateDuration(newNode.LatestValidTime, true, false, newNode.Rank);
            ClimbGroupingNotifications(newNode);
            Current = newNode;
        }

        private void FinishGrouping(PublishSessionLogEntry currentNode, PublishSessionLogEntry newNode)
        {
            if (currentNode == null || newNode == null)
            {
                return;
            }

            // Marks the group as finished and closes its duration, using the incoming node's rank.
            currentNode.IsClosedGroup = true;
            currentNode.UpdateDuration(currentNode.LatestValidTime, true, true, newNode.Rank);

            // The chunk-count title is used only when rows could not be summed and at least one
            // predecessor exists; it reports the predecessors plus two, so two predecessors give
            // "Imported 4 chunks".
            if (currentNode.IsChunkInputLog
                && !currentNode.IsValidChunkProperties
                && currentNode.GroupedPrevSiblings != null
                && currentNode.GroupedPrevSiblings.Count() > 0)
            {
                currentNode.Title = string.Format("Imported {0} chunks", currentNode.GroupedPrevSiblings.Count() + 2);
            }
        }

        //Called when a build root is about to be closes (read: a new build root is about to be added)
        private void TryCloseBuildNode(PublishSessionEntryBase currentNode, PublishSessionEntryBase newNode)
        {
            // Only a new rank-2 node closes the running build, because it starts a new
            // display-level node.
            if (currentNode == null || newNode == null || (newNode.Rank != 2))
            {
                return;
            }

            var parent = GetParentFromDisplayLevel(currentNode) as PublishSessionLogEntry;
            if (parent == null)
            {
                return;
            }

            // Titles beginning with Building become "Build finished" and titles beginning with
            // Indexing become "Indexing finished"; any other title is kept.
            if (parent.Title.StartsWith("Building", StringComparison.OrdinalIgnoreCase))
            {
                parent.Title = "Build finished";
                return;
            }

            if (parent.Title.StartsWith("Indexing", StringComparison.OrdinalIgnoreCase))
            {
                parent.Title = "Indexing finished";
            }
        }

        private void CreateNewGroup(PublishSessionLogEntry newNode)
        {
            // Each group starts with an empty list of predecessors, which GroupToCurrent extends
            // as further input entries merge in.
            newNode.GroupedPrevSiblings = new PublishSessionLogEntries();
        }

        private void AddSibling(PublishSessionEntryBase node)
        {
            // The grouping rules apply only when both the cursor and the new node are log entries;
            // any other pair falls through to a plain append at the end.
            if (Current is PublishSessionLogEntry && node is PublishSessionLogEntry)
            {
                var publishNode = node as PublishSessionLogEntry;
                var publishCurrent = Current as PublishSessionLogEntry;
                bool isNewNodeInput = publishNode != null && (publishNode.IsChunkInputLog || publishNode.IsIndexingLog);
                bool isCurrentInput = publishCurrent != null && (publishCurrent.IsChunkInputLog || publishCurrent.IsIndexingLog);

                if (isNewNodeInput)
                {
                    if (isCurrentInput)
                    {
                        // An indexing entry on iteration 1 starts a new indexing run, so the
                        // previous group is closed instead of being merged into.
                        if (publishNode.IsIndexingLog && publishNode.IndexingIteration == 1 && (publishNode.IndexingIteration != null))
                        {
                            FinishGrouping(publishCurrent, publishNode);
                            CreateNewGroup(publishNode);
                            Current.Parent.Children.Add(node);
                            node.Parent = Current.Parent;
                            Current = node;

                            // The ancestor title is refreshed for deeper entries, while a rank-2
                            // entry instead gets the chance to close the previous build node,
                            // using the cursor captured before it moved.
                            if (publishNode.Rank > 2) // "LOG APPLICATION"
                            {
                                ClimbGroupingNotifications(publishNode);
                            }
                            else
                            {
                                TryCloseBuildNode(publishCurrent, node);
                            }

                            return;
                        }

                        // Any other input entry that follows an input entry takes its place in the
                        // tree and joins its group.
                        GroupToCurrent(publishCurrent, publishNode);
                        return;
                    }

                    // The first input entry after a non-input sibling opens a new group and is
                    // appended normally.
                    CreateNewGroup(publishNode);
                    Current.Parent.Children.Add(node);
                    node.Parent = Current.Parent;
                    Current = node;

                    if (publishNode.Rank > 2) // "LOG APPLICATION"
                    {
                        ClimbGroupingNotifications(publishNode);
                    }
                    else
                    {
                        TryCloseBuildNode(publishCurrent, node);
                    }

                    return;
                }

                if (isCurrentInput) //New node is not input (which meanse it's not grouped)
                {
                    // A non-input entry ends a running group; the build node is checked for
                    // closing before the cursor moves, so it still sees the node being left.
                    FinishGrouping(publishCurrent, publishNode);
                    TryCloseBuildNode(Current, node);
                    Current.Parent.Children.Add(node);
                    node.Parent = Current.Parent;
                    Current = node;
                    return;
                }
            }

            // Plain append between non-grouped siblings; the closing check again runs while
            // Current is still the previous node.
            TryCloseBuildNode(Current, node);
            Current.Parent.Children.Add(node);
            node.Parent = Current.Parent;
            Current = node;

        }

        private void AddOrphanErrorLog(PublishSessionLogEntry entry)
        {
            // We must've already added a root, and hence changed the starting index to next node
            PublishSessionLogEntry root = new PublishSessionLogEntry(
                "Build failed", entry.EntriesID, 1)
                {
                    StartTime = DateTime.Now,
                    EndTime = DateTime.Now,
                    ResultState = PublishSessionLogEntry.Result.Fail
                };

            // The synthetic rank-1 node is added under the root, because AddNode only calls this
            // while Current is the root; it then becomes Current.
            AddChild(root);
            CallNodeAdded(root);


            // The orphan is renumbered one past the synthetic node, which took the orphan's
            // original EntriesID, and is then added as that node's child regardless of the
            // orphan's own rank.
            ++entry.EntriesID;
            AddChild(entry);
            // The highlight is removed again, since AddChild may have set it when the orphan's
            // rank is 2 or lower; StartEntry is not set on this path.
            entry.IsCurrent = false;
            AddToSummary(entry);
            CallNodeAdded(entry);
        }

        private void AddNode(PublishSessionEntryBase node)
        {

            // The first entry of a session becomes StartEntry unless it is a failure arriving at
            // the root, which is then wrapped by AddOrphanErrorLog.
            if (AreNoEntries)
            {
                if ((node is PublishSessionLogEntry) && (node as PublishSessionLogEntry).IsFailure && (Current == Root))
                {
                    AddOrphanErrorLog(node as PublishSessionLogEntry);
                    return;
                }

                SetStartEntry(node);
            }
            else
            {
                // The model element is assigned only to later entries; the start entry skips this
                // step.
                SetEntryModelElement(node as PublishSessionLogEntry);
            }

            if (node.IsFetchedWhileBuilt && (StartEntry != null))
            {
                // One entry fetched while building is enough to mark the whole start entry that
                // way.
                StartEntry.IsFetchedWhileBuilt = true;
            }

            // The relation is measured against the cursor's rank as it stands before insertion.
            NodeRelaives relation = GetRelation(node); //Might expand node so far back up the hierarchy

            switch (relation)
            {
                case NodeRelaives.Child:
                    AddChild(node);
                    break;
                case NodeRelaives.Parent:
                case NodeRelaives.Ancestor:
                    AddAncestorSibling(node);
                    break;
                case NodeRelaives.Sibling:
                    AddSibling(node);
                    break;
                // Descendants that skip a rank, and Bad ranks, are dropped with no summary entry
                // and no event.
                default:
                    return;
            }

            // Failures take precedence over warnings; either one expands the path from the root so
            // the node is visible, and updates the state along the way.
            if (node is PublishSessionLogEntry && (node as PublishSessionLogEntry).IsFailure)
            {
                node.ExpandPathFromRoot();
                node.UpdateFailFromRoot();
            }
            else
                if (node is PublishSessionLogEntry && (node as PublishSessionLogEntry).IsWarning)
                {
                    node.ExpandPathFromRoot();
                    node.UpdateWarningFromRoot();
                }

            // Called after the node is in place, so handlers and the summary see it already linked
            // into the tree.
            AddToSummary(node);
            CallNodeAdded(node);
        }

        #endregion

        #region NodeAdded Event

        public delegate void NodeAdded(PublishSessionEntryBase sender);

        public NodeAdded NodeAdded_Event
        {
            get;
            set;
        }

        private void CallNodeAdded(PublishSessionEntryBase node)
        {
            if (NodeAdded_Event != null)
            {
                // The iterator's own handler runs first, then the handler on the root's children
                // collection, when that collection exists.
                NodeAdded_Event(node);
            }

            if (DisplayLevel != null)
            {
                if (DisplayLevel.NodeAdded_Event != null)
                {
                    DisplayLevel.NodeAdded_Event(node);
                }
            }
        }

        #endregion NodeAdded Event

        #region StateChanged Event

        public delegate void StateChanged(PublishSessionLogEntriesIterator iterator, string newState, object stateChangedReturnedParameter);

        /// <summary>
        /// When AddEntry states that entry were added (and states which entry hierarchy level)
        /// </summary>
        public StateChanged StateChanged_Event
        {
            get;
            set;
        }

        public object StateChangedReturnedParameter
        {
            get;
            set;
        }

        private void CallStateChanged(string newState)
        {
            // Does nothing without a handler; otherwise the handler receives this iterator, the
            // state text and the current StateChangedReturnedParameter.
            if (StateChanged_Event == null)
            {
                return;
            }

            StateChanged_Event(this, newState, StateChangedReturnedParameter);
        }

        #endregion StateChanged Event

        //-----------------------------------------------------------------------------------
        
        private void UpdateEntry(PublishSessionLogEntry from, PublishSessionLogEntry to)
        {
            to.StartTime = from.StartTime;
            to.EndTime = from.EndTime;
            to.Duration = from.Duration;
            to.ResultState = from.ResultState;

            to.Title = from.Title;
            to.SubTitle = from.SubTitle;
            to.TableName = from.TableName;
            to.IsExpanded = from.IsExpanded;
            // Times, result, titles, table and expansion are copied from the incoming entry, and
            // the target is always marked selected.
            to.IsSelected = true;
        }

        private void UpdateAncestor(PublishSessionEntryBase entry)
        {
            PublishSessionEntryBase ancestor = Current;
            // Searches only Current and its ancestors for a matching ServerID, so an earlier
            // sibling branch is never refreshed; without a match nothing happens.
            for (; (ancestor != null) && (ancestor.ServerID != entry.ServerID) ; ancestor = ancestor.Parent) ;

            if (ancestor == null)
            {
                return;
            }

            // Summary entries locate an ancestor but are never copied onto it.
            if (!(entry is PublishSessionLogSummary))
            {
                UpdateEntry(entry as PublishSessionLogEntry, ancestor as PublishSessionLogEntry);
            }
        }

        public void AddEntry(PublishSessionEntryBase entry)
        {
            // An entry whose server ID is not past Current's is treated as a refresh of a node
            // already in the tree rather than a new node; for example, with Current.ServerID 12,
            // an entry with ServerID 9 or 12 takes this path.
            if (entry.ServerID <= Current.ServerID)
            {
                UpdateAncestor (entry);
                // Records the refreshed entry's index so LastIndexPopulated reports it instead of
                // Current's.
                _lastVirtualEntryIndex = entry.EntriesID;
                return;
            }

            // Only the entry with server ID 1 starts expanded, and every later entry starts
            // collapsed.
            if (entry.ServerID == 1) //Only first Expanded
            {
                entry.IsExpanded = true;
            }
            else
            {
                entry.IsExpanded = false;
            }

            AddNode(entry);
            // Adding a real node leaves update-only mode, so LastIndexPopulated again follows
            // Current.
            _lastVirtualEntryIndex = -1;
        }

        private void AddToSummary(PublishSessionEntryBase entry)
        {
            // Every log entry whose IsSuccess is false is collected here, whether it is a failure,
            // a warning or another state; the list is created on first use.
            if (entry == null || !(entry is PublishSessionLogEntry) || ((entry as PublishSessionLogEntry)).IsSuccess)
            {
                return;
            }

            if (_failedEntries == null)
            {
                _failedEntries = new PublishSessionLogEntries();
            }
            _failedEntries.Add(entry);
        }
    }
}
