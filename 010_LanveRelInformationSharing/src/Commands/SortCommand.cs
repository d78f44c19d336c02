/*
 * Defines grid document commands. Most of the work is in a sort command that edits the report
 * matrix's ordered collection of SortingInformation entries, after which a refresh rebuilds the
 * grid. That collection holds textual entries, matched to a dimension by reference, and numeric
 * entries, matched to a column tuple by the tuple's string form. SortCommand.ExecutionBody works
 * out the target dimension and column from an explicit range or from the current selection and
 * applies a numeric or textual sort. It keeps clones of the entry it added and of any entry it
 * displaced, and Undo and Redo swap those clones in and out before refreshing. The other commands
 * mostly have empty bodies and at most record a flag, query or page count before calling the base
 * Execute; one shows a formula dialog and stores a new calculated member in the metadata cache.
 */
using System;
using System.Collections.Generic;
using LanveRel.InformationSharing.Common;
using LanveRel.InformationSharing.Documents;
using LanveRel.GridServices;
using LanveRel.GridServices.Sorting;
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Sorting;
using LanveRel.Repository;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Query;
using LanveRel.RepositoryServices;
using Prism.Runtime.Common.Interfaces;
using LanveRel.Visualization.SIGrid;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSourceManager.Cache;


namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Sort state lives on the instance: the sort type for this run, plus cloned entries that Undo
    /// and Redo put back into the matrix collection.
    /// </summary>
    [CommandSettings("Sort", true, true)]
    public class SortCommand : DocCommand, IStateCommand
    {
        #region Eventual primenjena sortiranja

        /// <summary>
        /// ExecutionBody replaces this value whenever CommandParameter is non-empty, so a value set
        /// here only counts when the parameter is empty.
        /// </summary>
        public SortingType SortingType { get { return sortingType; } set { sortingType = value; } }


        /// <summary>
        /// Read and written only through the State property.
        /// </summary>
        protected bool state = false;
        protected SortingType sortingType = SortingType.None;
        protected SortingType undoSortingType;
        protected string undoColumnTupleKey = string.Empty;
        /// <summary>
        /// Clone of the entry the last Apply call took out of the collection. It stays null when
        /// nothing was displaced, and both Undo and Redo choose their path on that.
        /// </summary>
        protected SortingInformation undoSortinginfo = null;
        /// <summary>
        /// Clone of the entry ExecutionBody added. Redo appends or inserts copies of it, and Undo
        /// reads its dimension when no displaced entry was saved.
        /// </summary>
        protected SortingInformation redoSortinginfo = null;
        protected SortingInformation undoSortInfoNumeric = null;
        /// <summary>
        /// A further clone of the added entry. Undo reads its kind, dimension and tuple to decide
        /// which entry to remove before restoring undoSortinginfo.
        /// </summary>
        protected SortingInformation sortingInfo = null;

        protected internal SortingInformation SortingInformation { get { return sortingInfo; } set { sortingInfo = value; } } 
        
        #endregion

        #region Constructors

        public static string Key = "Sort";
        /// <summary>
        /// Both constructors turn on undo and UI support; the args overload passes its arguments on
        /// to the base.
        /// </summary>
        public SortCommand(IContext document)
            : base(document)
        {
            base.SupportUndo = true;
            base.SupportUI = true;
        }

        public SortCommand(IContext document, object[] args)
            : base(document, args)
        {
            base.SupportUndo = true;
            base.SupportUI = true;
        }
        #endregion

        /// <summary>
        /// ExecutionBody uses these instead of the selection only when the range is non-null and
        /// the position is not empty. It reads only the position's Column, and only for a member
        /// range.
        /// </summary>
        public Position ExplicitPosition { get; set; }
        public IMatrixRange ExplicitRange { get; set; }

        #region IStateCommand Members

        /// <summary>
        /// Kept empty: no per-group state is updated, and GetState always returns null.
        /// </summary>
        public virtual void UpdateState(int groupIndex, object obj)
        {
        }

        public virtual object GetState(int groupIndex)
        {
            return null;
        }

        #endregion

        public override void ExecutionBody()
        {
            GridDocument gridDocument = _document as GridDocument;

            // A non-empty CommandParameter must name a SortingType member, because Enum.Parse
            // throws on any other text. The parsed value overrides the SortingType property.
            if (this.CommandParameter!="")
            {
                sortingType = (SortingType)Enum.Parse(typeof(SortingType), (this.CommandParameter).ToString());
            }
            
            DimensionRange selDR = null;
            MatrixRangeCollection firstColumn = null;
            // An explicit range sets both the dimension (selDR) and the column tuple
            // (firstColumn). A level range sets only the column, so selDR is left to the selection
            // fallback below. A field range is replaced by its parent field range in the column,
            // and a member range takes the whole member tuple at the explicit position's column.
            if (ExplicitRange != null && !ExplicitPosition.IsEmpty())
            {
                if (ExplicitRange is DimensionRange)
                {
                    selDR = ExplicitRange as DimensionRange;
                    firstColumn = new MatrixRangeCollection();
                    firstColumn.Add(ExplicitRange);
                }
                else if (ExplicitRange is LevelRange)
                {
                    firstColumn = new MatrixRangeCollection();
                    firstColumn.Add(ExplicitRange);
                }
                else if (ExplicitRange is DimensionFieldRange)
                {
                    selDR = gridDocument.Report.Matrix.DimensionRanges[(ExplicitRange as DimensionFieldRange).Dimensionality.UniqueName] as DimensionRange;
                    firstColumn = new MatrixRangeCollection();
                    firstColumn.Add(ExplicitRange);
                }
                else if (ExplicitRange is FieldRange)
                {
                    selDR = gridDocument.Report.Matrix.DimensionRanges[(ExplicitRange as FieldRange).ParentFieldRange.Dimensionality.UniqueName] as DimensionRange;
                    firstColumn = new MatrixRangeCollection();
                    firstColumn.Add((ExplicitRange as FieldRange).ParentFieldRange);
                }
                else if (ExplicitRange is MemberRange)
                {
                    selDR = gridDocument.Report.Matrix.DimensionRanges[((ExplicitRange as MemberRange).Member as IMemberExpression).ParentDimension.UniqueName] as DimensionRange;
                    firstColumn = gridDocument.Report.Matrix.GetRangeTupleByColumn(ExplicitPosition.Column, LanveRel.GridServices.Appearance.RangeTypes.Members);
                }
            }
            else
            {
                // Without an explicit range, the member selection decides the dimension. The three
                // checks run in order and each hit overwrites the one before, so a selected
                // dimension range wins over a member range, which wins over a field range. The
                // column always comes from the matrix's selected column tuple.
                if (gridDocument.MembersDocument.FieldRanges.Count > 0)
                {
                    // A first field range that is not a DimensionFieldRange is treated as a
                    // FieldRange and resolved through its parent's dimensionality.
                    if (gridDocument.MembersDocument.FieldRanges[0] is DimensionFieldRange)
                    {
                        selDR = gridDocument.Report.Matrix.DimensionRanges[(gridDocument.MembersDocument.FieldRanges[0] as DimensionFieldRange).Dimensionality.UniqueName] as DimensionRange;
                    }
                    else
                    {
                        selDR = gridDocument.Report.Matrix.DimensionRanges[(gridDocument.MembersDocument.FieldRanges[0] as FieldRange).ParentFieldRange.Dimensionality.UniqueName] as DimensionRange;
                    }
                }
                if (gridDocument.MembersDocument.MemberRanges.Count > 0)
                {
                    selDR = gridDocument.Report.Matrix.DimensionRanges[((gridDocument.MembersDocument.MemberRanges[0] as MemberRange)
                        .Member as IMemberExpression).ParentDimension.UniqueName] as DimensionRange;
                }
                if (gridDocument.MembersDocument.DimensionRanges.Count > 0)
                {
                    selDR = gridDocument.MembersDocument.DimensionRanges[0] as DimensionRange;
                }

                firstColumn = gridDocument.Report.Matrix.SelectedColumnTuple;
            }

            // When no dimension was found but a column is known, the first member range in the
            // selector's ranges, in order, supplies the dimension through its level range.
            if (selDR == null && firstColumn != null)
            {
                MatrixRangeCollection mrc = gridDocument.Selector.GetSelectedRanges();

                for (int i = 0; i < mrc.Count; i++)
                {
                    if (mrc[i] is MemberRange)
                    {
                        selDR = (mrc[i] as MemberRange).LevelRange.DimensionRange;
                        break;
                    }
                }
            }
            
            // LowToHigh and HighToLow sort rows by the values in firstColumn. Ascending,
            // Descending and None sort the members of selDR's dimension by text, so those three
            // need a dimension. The entry placed in the collection is cloned twice, for redo and
            // for undo lookups.
            if (sortingType == SortingType.LowToHigh || sortingType == SortingType.HighToLow)
            {
                redoSortinginfo = (ApplyNumericSort(sortingType, firstColumn)).Clone() as SortingInformation;
            }
            else if (sortingType == SortingType.Ascending || sortingType == SortingType.Descending || sortingType == SortingType.None)
            {
                redoSortinginfo = (ApplyTextSort(sortingType, selDR.Dimensionality)).Clone() as SortingInformation;
            }
            sortingInfo = redoSortinginfo.Clone() as SortingInformation;
            // Only a grid whose parent is a chart document is refreshed here: the chart is
            // refreshed with both flags false.
            if (gridDocument.Parent is ChartDocument)
            {
                ChartDocument Doc = gridDocument.Parent as ChartDocument;
                bool propDoc = false;
                bool resortChart = false;
                
                LanveRel.IntelliAppServices.RefreshCommand.Execute(Doc, new IWidget[] { Doc}, true, propDoc, resortChart);
            }
        }

        /// <summary>
        /// With no displaced entry saved, a textual sort is reverted by removing the dimension's
        /// entry and appending a None entry for it. A numeric sort instead only appends a None
        /// entry for the vertical panel's last dimension, and only when that dimension has no
        /// textual entry. With a saved entry, the entry this command added is removed, by dimension
        /// or by tuple, and a copy of the saved entry is appended at the end.
        /// </summary>
        public override void Undo()
        {
            GridDocument gridDocument = _document as GridDocument;
            SortingInformation si = null;
            if (undoSortinginfo == null)
            {
                if (sortingInfo.IsTextualSort)
                {
                    RemoveTextualSortingInfo(redoSortinginfo.DimensionForTextualSort);
                    si = new SortingInformation();
                    si.Type = SortingType.None;
                    si.DimensionForTextualSort = redoSortinginfo.DimensionForTextualSort;

                    gridDocument.Report.Matrix.SortingInfoCollection.Add(si);
                }
                else
                    if (sortingInfo.IsNumericSort)
                    {
                        // The vertical panel's last dimension range gives the innermost row
                        // dimension; an empty panel skips this step.
                        PanelRange pr = gridDocument.Report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
                        IDimension idDim = null;
                        if (pr.DimensionRanges.Count>0)
                        {
                            idDim = (pr.DimensionRanges[pr.DimensionRanges.Count - 1] as DimensionRange).Dimensionality;
                            if (FindTextualSortInfo(idDim)==null)
                            {
                                si = new SortingInformation();
                                si.Type = SortingType.None;
                                si.DimensionForTextualSort = idDim;

                                gridDocument.Report.Matrix.SortingInfoCollection.Add(si);
                            }
                        }
                    }

            }
            else
            {
                if (undoSortinginfo.IsNumericSort)
                {
                    if (sortingInfo.IsTextualSort)
                    {
                        RemoveTextualSortingInfo(sortingInfo.DimensionForTextualSort);
                    }
                    else if (sortingInfo.IsNumericSort)
                    {
                        RemoveNumericSortInfo(sortingInfo.ValuesTuple);
                    }
                    gridDocument.Report.Matrix.SortingInfoCollection.Add(undoSortinginfo.Clone() as SortingInformation);
                }
                else if (undoSortinginfo.IsTextualSort)
                {
                    if (sortingInfo.IsTextualSort)
                    {
                        RemoveTextualSortingInfo(sortingInfo.DimensionForTextualSort);
                    }
                    else if (sortingInfo.IsNumericSort)
                    {
                        RemoveNumericSortInfo(sortingInfo.ValuesTuple);
                    }
                    gridDocument.Report.Matrix.SortingInfoCollection.Add(undoSortinginfo.Clone() as SortingInformation);

                }
            }
            // The grid is rebuilt by a separate refresh command whose own undo support is turned
            // off, after the collection is already in its final state.
            RefreshGridCommand refreshGridCommand = new RefreshGridCommand(gridDocument);
            refreshGridCommand.SupportUndo = false;
            refreshGridCommand.Execute(false);
        }

        public override void Redo()
        {
            GridDocument gridDocument = _document as GridDocument;
            SortingInformation si = null;
            int index = -1;

            // A numeric redo removes every numeric entry and the inner vertical dimension's
            // textual entry before appending a copy, so the restored numeric sort is the only one
            // on the rows.
            if (redoSortinginfo.IsNumericSort)
            {
                RemoveAllNumericSorts();
                IDimension innerDim = gridDocument.Report.Matrix.FindInnerVerticalDimension();
                if (innerDim == null)
                {
                    // A missing inner dimension is only reported through an assertion; the numeric
                    // entry is still appended below.
                    ErrorReporting.Assert(false, "SortCommand", "Redo", "FindInnerVerticalDimension() == null");
                }
                else
                {
                    RemoveTextualSortingInfo(innerDim);
                }
                gridDocument.Report.Matrix.SortingInfoCollection.Add(redoSortinginfo.Clone() as SortingInformation);
            }
            else if (redoSortinginfo.IsTextualSort)
            {
                // When no entry was displaced, the copy is simply appended. When the displaced
                // entry was numeric, that entry is first removed by its tuple key.
                if (undoSortinginfo != null)
                {
                    if (undoSortinginfo.IsNumericSort)
                    {
                        RemoveNumericSortInfo(undoSortinginfo.ValuesTuple);
                        gridDocument.Report.Matrix.SortingInfoCollection.Add(redoSortinginfo.Clone() as SortingInformation);
                    }
                    else if (undoSortinginfo.IsTextualSort)
                    {
                        // This removes the dimension's first textual entry. The loop then looks
                        // for a second one and replaces it at the same index, so the entry keeps
                        // its place in the collection order; with no second one, the redo entry
                        // is added at the end, as the sort itself added it.
                        RemoveTextualSortingInfo(redoSortinginfo.DimensionForTextualSort);

                        for (int i = 0; i < gridDocument.Report.Matrix.SortingInfoCollection.Count; i++)
                        {
                            si = gridDocument.Report.Matrix.SortingInfoCollection[i];
                            if (si.IsTextualSort && si.DimensionForTextualSort == redoSortinginfo.DimensionForTextualSort)
                            {
                                index = i;
                                break;
                            }
                        }
                        if (index >= 0)
                        {
                            gridDocument.Report.Matrix.SortingInfoCollection.RemoveAt(index);
                            gridDocument.Report.Matrix.SortingInfoCollection.Insert(index, redoSortinginfo.Clone() as SortingInformation);

                        }
                        else
                        {
                            gridDocument.Report.Matrix.SortingInfoCollection.Add(redoSortinginfo.Clone() as SortingInformation);
                        }
                    }
                }
                else
                {
                    gridDocument.Report.Matrix.SortingInfoCollection.Add(redoSortinginfo.Clone() as SortingInformation);
                }
            }
            RefreshGridCommand refreshGridCommand = new RefreshGridCommand(gridDocument);
            refreshGridCommand.SupportUndo = false;
            refreshGridCommand.Execute(false);
        }

        /// <summary>
        /// Collects the indexes of numeric entries front to back, then removes them back to front
        /// so the indexes still waiting stay valid. For numeric entries at 1 and 3, index 3 goes
        /// first, then 1; removing 1 first would move the other entry to index 2.
        /// </summary>
        protected void RemoveAllNumericSorts()
        {
            GridDocument gridDocument = _document as GridDocument;
            List<int> indexToDelete = new List<int>();
            SortingInformation si = null;
            for (int i = 0; i < gridDocument.Report.Matrix.SortingInfoCollection.Count; i++)
            {
                si = gridDocument.Report.Matrix.SortingInfoCollection[i];
                if (si.IsNumericSort)
                {
                    indexToDelete.Add(i);
                }
            }
            if (indexToDelete.Count > 0)
            {
                for (int i = indexToDelete.Count - 1; i >= 0; i--)
                {
                    gridDocument.Report.Matrix.SortingInfoCollection.RemoveAt(indexToDelete[i]);
                }
            }
        }

        /// <summary>
        /// The sortingType argument is overridden by CommandParameter when that is non-empty. The
        /// collection is rebuilt from every non-numeric entry except the textual entries of the
        /// vertical panel's last dimension, and the new numeric entry is appended. Each dropped
        /// entry overwrites undoSortinginfo, so afterwards it holds the last dropped entry in
        /// collection order; if nothing was dropped, it keeps its previous value.
        /// </summary>
        protected SortingInformation ApplyNumericSort(SortingType sortingType, MatrixRangeCollection columnTuple)
        {
            GridDocument gridDocument = _document as GridDocument;
            if (this.CommandParameter != "")
            {
                sortingType = (SortingType)Enum.Parse(typeof(SortingType), (this.CommandParameter).ToString());
            }
            SortingInformation si = null;

            SortingInformationCollection sic = new SortingInformationCollection();
            PanelRange pr = gridDocument.Report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);//get vertical panel
            IDimension innerDim = null;
            // With no dimension ranges in the panel, innerDim stays null, and then only
            // non-numeric entries whose dimension is null are dropped.
            if (pr.DimensionRanges.Count > 0)
                innerDim = (pr.DimensionRanges[pr.DimensionRanges.Count - 1] as DimensionRange).Dimensionality;//get last dimension in vertical panel

            string key = columnTuple.ToString();
            for (int i = 0; i < gridDocument.Report.Matrix.SortingInfoCollection.Count; i++)
            {
                si = gridDocument.Report.Matrix.SortingInfoCollection[i];
                if (!si.IsNumericSort)
                {
                    if (si.DimensionForTextualSort != innerDim)
                    {
                        sic.Add(si);
                    }
                    else
                    {
                        undoSortinginfo = si.Clone() as SortingInformation;
                    }
                }
                else if (si.IsNumericSort)
                {
                    undoSortinginfo = si.Clone() as SortingInformation;
                }
            }
            gridDocument.Report.Matrix.SortingInfoCollection = sic;//overshadow all existing sortings

            SortingInformation info = new SortingInformation();
            info.Type = sortingType;
            // The entry keeps its own clone of the column tuple. FindNumericSortInfo and
            // RemoveNumericSortInfo later match it by the tuple's string form.
            info.ValuesTuple = columnTuple.Clone() as MatrixRangeCollection;

            gridDocument.Report.Matrix.SortingInfoCollection.Add(info);

            return info;
        }

        /// <summary>
        /// Appends a textual entry for the dimension at the end of the collection. When the pivot
        /// document's matrix has ApplyNumericRowSorting set, the whole collection is cleared first
        /// and nothing is saved for undo. Otherwise only the dimension's first textual entry is
        /// removed, and its clone becomes undoSortinginfo, with found recording that.
        /// </summary>
        protected SortingInformation ApplyTextSort(SortingType sortingType, IDimension dimension)
        {
            GridDocument gridDocument = _document as GridDocument;
            IDimension innerDim = gridDocument.Report.Matrix.FindInnerVerticalDimension();
            
            // Compared by reference, since == on interface-typed operands is reference equality.
            bool isInnerDim = innerDim == dimension;
            bool found = false;

            int index = -1;
            SortingInformation si = null;

            if ((Document as PivotDocument).Report.Matrix.ApplyNumericRowSorting)
            {
                gridDocument.Report.Matrix.SortingInfoCollection.Clear();
            }
            else
            {
                for (int i = 0; i < gridDocument.Report.Matrix.SortingInfoCollection.Count; i++)
                {
                    si = gridDocument.Report.Matrix.SortingInfoCollection[i];
                    if (si.IsTextualSort && dimension == si.DimensionForTextualSort)
                    {
                        index = i;
                        found = true;
                        break;
                    }
                }
                if (index >= 0)
                {
                    undoSortinginfo = gridDocument.Report.Matrix.SortingInfoCollection[index].Clone() as SortingInformation;
                    gridDocument.Report.Matrix.SortingInfoCollection.RemoveAt(index);
                }
            }

            SortingInformation info = new SortingInformation();
            info.Type = sortingType;
            info.DimensionForTextualSort = dimension;

            gridDocument.Report.Matrix.SortingInfoCollection.Add(info);

            index = -1;

            // A second pass handles numeric entries, but only when the sorted dimension is the
            // inner vertical one. In numeric-row mode it removes the first numeric entry and saves
            // it for undo only when no textual entry was saved already.
            if ((Document as PivotDocument).Report.Matrix.ApplyNumericRowSorting)
            {
                if (isInnerDim)
                {
                    for (int i = 0; i < gridDocument.Report.Matrix.SortingInfoCollection.Count; i++)
                    {
                        si = gridDocument.Report.Matrix.SortingInfoCollection[i];
                        if (si.IsNumericSort)
                        {
                            index = i;
                            break;
                        }
                    }
                    if (index >= 0)
                    {
                        if (!found)
                        {
                            undoSortinginfo = gridDocument.Report.Matrix.SortingInfoCollection[index].Clone() as SortingInformation;
                        }
                        gridDocument.Report.Matrix.SortingInfoCollection.RemoveAt(index);
                    }
                }
            }
            else
            {
                // Otherwise every numeric entry is dropped by rebuilding the collection. For
                // example, [text A, numeric T] becomes [text A, numeric T, text B] after an
                // ascending sort of inner dimension B, and then [text A, text B]. undoSortinginfo
                // is not touched by this step.
                if (isInnerDim)
                {
                    SortingInformationCollection sic = new SortingInformationCollection();
                    for (int i = 0; i < gridDocument.Report.Matrix.SortingInfoCollection.Count; i++)
                    {
                        si = gridDocument.Report.Matrix.SortingInfoCollection[i];
                        if (!si.IsNumericSort)
                        {
                            sic.Add(si);
                        }
                    }
                    gridDocument.Report.Matrix.SortingInfoCollection = sic;//overshadow all existing numeric sortings
                }
            }    

            return info;
        }

        /// <summary>
        /// Uses the same removal and undo capture as ApplyTextSort's path without numeric-row mode,
        /// but always appends a None entry for the dimension and leaves numeric entries in place.
        /// </summary>
        protected SortingInformation ApplyNoSort(IDimension dimension)
        {
            GridDocument gridDocument = _document as GridDocument;
            
            int index = -1;
            SortingInformation si = null;
            for (int i = 0; i < gridDocument.Report.Matrix.SortingInfoCollection.Count; i++)
            {
                si = gridDocument.Report.Matrix.SortingInfoCollection[i];
                if (si.IsTextualSort && dimension == si.DimensionForTextualSort)
                {
                    index = i;
                    break;
                }
            }
            if (index >= 0)
            {
                undoSortinginfo = gridDocument.Report.Matrix.SortingInfoCollection[index].Clone() as SortingInformation;
                gridDocument.Report.Matrix.SortingInfoCollection.RemoveAt(index);
            }
            
            SortingInformation info = new SortingInformation();
            info.Type = SortingType.None;
            info.DimensionForTextualSort = dimension;
            gridDocument.Report.Matrix.SortingInfoCollection.Add(info);

            return info;
        }

        /// <summary>
        /// Numeric entries are matched by comparing the string forms of tuples, so two different
        /// tuple objects with equal strings match. Returns the first match or null.
        /// </summary>
        protected SortingInformation FindNumericSortInfo(MatrixRangeCollection columnTuple)
        {
            GridDocument gridDocument = _document as GridDocument;
            SortingInformation si = null;
            string key = columnTuple.ToString();
            for (int i = 0; i < gridDocument.Report.Matrix.SortingInfoCollection.Count; i++)
            {
                si = gridDocument.Report.Matrix.SortingInfoCollection[i];
                if (si.IsNumericSort && ((MatrixRangeCollection)si.ValuesTuple).ToString() == key)
                {
                    return si;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first textual entry whose dimension is the very same object, or null.
        /// </summary>
        protected SortingInformation FindTextualSortInfo(IDimension dimension)
        {
            GridDocument gridDocument = _document as GridDocument;

            SortingInformation si = null;
            for (int i = 0; i < gridDocument.Report.Matrix.SortingInfoCollection.Count; i++)
            {
                si = gridDocument.Report.Matrix.SortingInfoCollection[i];
                if (si.IsTextualSort && si.DimensionForTextualSort == dimension)
                {
                    return si;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes only the first numeric entry whose tuple string equals the given one and reports
        /// whether one was found; a second entry with the same key stays.
        /// </summary>
        protected bool RemoveNumericSortInfo(MatrixRangeCollection columnTuple)
        {
            GridDocument gridDocument = _document as GridDocument;
            SortingInformation si = null;
            int index = -1;
            bool removed = false;
            string key = columnTuple.ToString();
            for (int i = 0; i < gridDocument.Report.Matrix.SortingInfoCollection.Count; i++)
            {
                si = gridDocument.Report.Matrix.SortingInfoCollection[i];
                if (si.IsNumericSort && ((MatrixRangeCollection)si.ValuesTuple).ToString() == key)
                {
                    index = i;
                    break;
                }
            }
            if (index >= 0)
            {
                gridDocument.Report.Matrix.SortingInfoCollection.RemoveAt(index);
                removed = true;
            }
            return removed;
        }

        /// <summary>
        /// Removes only the first textual entry for that dimension object and reports whether one
        /// was found. Redo relies on a second entry surviving this call.
        /// </summary>
        protected bool RemoveTextualSortingInfo(IDimension dimension)
        {
            GridDocument gridDocument = _document as GridDocument;

            SortingInformation si = null;
            int index = -1;
            bool removed = false;

            for (int i = 0; i < gridDocument.Report.Matrix.SortingInfoCollection.Count; i++)
            {
                si = gridDocument.Report.Matrix.SortingInfoCollection[i];
                if (si.IsTextualSort && si.DimensionForTextualSort == dimension)
                {
                    index = i;
                    break;
                }
            }
            if (index >= 0)
            {
                gridDocument.Report.Matrix.SortingInfoCollection.RemoveAt(index);
                removed = true;
            }
            return removed;
        }

        #region ICloneable Members
        /// <summary>
        /// Builds a new command on the same document only. The sort type, explicit range and
        /// position, and the saved undo and redo entries start empty again.
        /// </summary>
        public override object Clone()
        {
            return new SortCommand(_document);
        }
        #endregion

        /// <summary>
        /// Exposes the state field and nothing more; no other member of this class reads it.
        /// </summary>
        public bool State
        {
            get { return state; }
            set { state = value; }
        }
    }

    /// <summary>
    /// Every body is empty, so executing, undoing or redoing it changes nothing here.
    /// </summary>
    [CommandSettings("RenameRange", true, true)]
    public class RenameRangeCommand : DocCommand
    {
        public static string Key = "RenameRange";

        public RenameRangeCommand(IContext document)
            : base(document) 
        { }

        public RenameRangeCommand(IContext document, object[] args)
            : base(document, args)
        { }

        public override void ExecutionBody()
        { }

        public override object Clone()
        {
            return new RenameRangeCommand(_document);
        }

        public override void Undo()
        { }

        public override void Redo()
        { }
    }

    /// <summary>
    /// The constructors mark it as not changing the document, with no undo and no UI. ExecutionBody
    /// is empty, so running it only sets IsFreezed and then goes through the base Execute.
    /// </summary>
    [CommandSettings("FreezeGridView", true, true)]
    public class FreezeGridViewCommand : DocCommand
    {
        bool isFreezed = false;
        public bool IsFreezed { get { return isFreezed; } }

        public FreezeGridViewCommand(IContext document) : base(document)
        {
            _isChangingDocument = false;
            SupportUndo = false;
            SupportUI = false;
        }
        public FreezeGridViewCommand(IContext document, object[] args)
            : base(document, args)
        {
            _isChangingDocument = false;
            SupportUndo = false;
            SupportUI = false;
        }
        /// <summary>
        /// The parameterless Execute always sets the flag to true; Execute(bool) sets it to the
        /// given value. In both, the flag is set before base.Execute runs.
        /// </summary>
        public override void Execute()
        {
            this.isFreezed = true;
            base.Execute();
        }
        public void Execute(bool freeze)
        {
            this.isFreezed = freeze;
            base.Execute();
        }

        public override void ExecutionBody(){}

        #region ICloneable Members
        /// <summary>
        /// The flag is not copied; a clone starts with IsFreezed false.
        /// </summary>
        public override object Clone()
        {
            return new FreezeGridViewCommand(_document);
        }

        #endregion
    }

    /// <summary>
    /// The parameterless Execute sets HasCachedQuery to true. Execute(query) stores the query and
    /// leaves the flag as it was. Both then call base.Execute, whose body here is empty.
    /// </summary>
    [CommandSettings("PopulateReport", true, true)]
    public class PopulateReportCommand : DocCommand
    {
        public static string Key = "PopulateReport";

        IntelliQuery query;
        public IntelliQuery Query { get { return query; } }

        bool hasCachedQuery = false;
        public bool HasCachedQuery { get { return hasCachedQuery; } set { hasCachedQuery = value; } }

        public PopulateReportCommand(IContext document)
            : base(document)
        {
            SupportUndo = false;
            SupportUI = true;
            _isChangingDocument = false;
        }

        public PopulateReportCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = false;
            SupportUI = true;
            _isChangingDocument = false;
        }

        public override void Execute()
        {
            this.hasCachedQuery = true;
            base.Execute();
        }

        public void Execute(IntelliQuery query)
        {
            this.query = query;
            base.Execute();
        }

        public override void ExecutionBody()
        {
        }

        #region ICloneable Members
        /// <summary>
        /// Neither the query nor the flag is copied into the clone.
        /// </summary>
        public override object Clone()
        {
            return new PopulateReportCommand(_document);
        }
        #endregion
    }

    [CommandSettings("AddFormulaIntoRepository", true, true)]
    public class AddFormulaIntoRepositoryCommand : DocCommand
    {
        public static string Key = "AddFormulaIntoRepository";

        CalculatedMember formula;
        public CalculatedMember Formula { get { return formula; } }

        public AddFormulaIntoRepositoryCommand(IContext document)
            : base(document)
        { }

        public AddFormulaIntoRepositoryCommand(IContext document, object[] args)
            : base(document, args)
        { }

        public override void ExecutionBody()
        {
            GridDocument doc = Document as GridDocument;
            // Takes the last member range of the member selection, so at least one must exist. Its
            // member is cast with as, which gives null for any member that is not a
            // CalculatedMember.
            MemberRange rangeMember = doc.MembersDocument.MemberRanges[doc.MembersDocument.MemberRanges.Count - 1] as MemberRange;

            formula = rangeMember.Member as CalculatedMember;
            // The formula goes to the formula dialog in repository mode. Any result other than OK
            // leaves everything unchanged.
            PrismDialogResultArgs result = _env.FrameManager.ShowFloatingModal("LanveRel.UALFormulaEditor.Dialogs.NewFormulaDialog", new object[] { formula, NewFormulaMode.Repository });
            if (result.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // On OK, a new calculated member with the same caption is created in the
                // original's parent dimension. It gets the formula text read from the original
                // member after the dialog has closed.
                CalculatedMember newFormula = ((MemberBase)formula).ParentDimension.CreateCalculatedMember(((MemberBase)this.formula).Caption);
                newFormula.Formula = this.formula.Formula;

                // The data source is looked up by the new member's DataSource value. Its DID,
                // together with the dimension's unique name, keys the cache update.
                DataSourceDocument dataSource = InformationSourceManagerDocument.GetManager().GetDataSource(((MemberBase)newFormula).DataSource);
                MetadataCache.Instance.UpdateObject(newFormula, ((MemberBase)newFormula).ParentDimension.UniqueName, dataSource.DID, true);

                return;
            }
        }

        #region ICloneable Members
        public override object Clone()
        {
            return new AddFormulaIntoRepositoryCommand(_document);
        }
        #endregion
    }

    /// <summary>
    /// Execute(int) stores the page count before base.Execute runs, and the property exposes it.
    /// ExecutionBody is empty, and a clone starts with a count of zero.
    /// </summary>
    [CommandSettings("PopulateNextPages", true, true)]
    public class PopulateNextPagesCommand : DocCommand
    {
        public static string Key = "PopulateNextPages";

        int numberOfPagesToPopulate;

        public PopulateNextPagesCommand(IContext document)
            : base(document)
        { }

        public PopulateNextPagesCommand(IContext document, object[] args)
            : base(document, args)
        { }

        public void Execute(int numberOfPagesToPopulate)
        {
            this.numberOfPagesToPopulate = numberOfPagesToPopulate;
            base.Execute();
        }

        public override void ExecutionBody()
        {
        }

        #region ICloneable Members
        public override object Clone()
        {
            return new PopulateNextPagesCommand(_document);
        }
        #endregion
        public int NumberOfPagesToPopulate { get { return numberOfPagesToPopulate; } set { numberOfPagesToPopulate = value; } }
    }
}
