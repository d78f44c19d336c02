using System.Collections.Generic;
using System.Linq;
using LanveRel.Abacus.UI.Diagram.Views;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.Tools;
using Prism.Dravovex.Managers.Edges;
using Prism.Dravovex.ViewModels;

namespace LanveRel.Abacus.UI.Diagram.Edges
{
    /// <summary>
    /// Decides whether dropping an edge from one column onto another is allowed, forbidden with a
    /// message, or needs user confirmation.
    /// </summary>
    public class EdgeDropValidator : IEdgeDropValidator
    {
        public static readonly EdgeDropValidator Instance = new EdgeDropValidator();

        private bool IsSameColumn(Column source, Column target)
        {
            return source == target;
        }

        private bool IsSameTable(Column source, Column target)
        {
            return source.Table == target.Table;
        }

        private bool IsSameType(Column source, Column target)
        {
            return source.DataType == target.DataType;
        }

        /// <summary>
        ///  returns true if source and  target contains in the same merged column
        /// </summary>
        private bool IsMerged(Column source, Column target)
        {
            //  if there are no merged columns at all
            if (source.Cloud.MergedColumns.Columns.Count == 0)
                return false;

            //  if  exists merged columns check them
            foreach (MergedColumn mergedColumn in source.Cloud.MergedColumns.Columns)
            {
                if (mergedColumn.Columns.Contains(source) && mergedColumn.Columns.Contains(target))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// only one of our columns is contained in the merged column. So we need to check
        /// whether  we can add second column or we need to warn the user about duplicate merge.
        /// </summary>
        private bool IsMergedWhithinOneAnother(MergedColumn mergedColumn, Column unmergedColumn)
        {
            return mergedColumn.Columns.Contains(unmergedColumn);
        }

        /// <summary>
        /// returns true if source table or target table already contains any merge
        /// </summary>
        private bool IsMergedToTable(Column source, Column target)
        {
            // Two unconnected columns can never clash with an existing merge.
            if (!source.IsConnected && !target.IsConnected)
                return false;

            var columns = new List<Column> { source, target };
            columns.AddRange(source.ConnectedColumns);
            columns.AddRange(target.ConnectedColumns);

            // Groups the pair and all their connected columns by table; any table that appears
            // twice means a table would take part in two merges. Example: four columns spread over
            // three tables fail the check.
            return columns.Distinct(c => c.Table).Count() != columns.Count();
        }

        /// <summary>
        /// returns true if merged column already contains the table of the unmerged column or of its connected columns
        /// </summary>
        private bool IsDuplicateMergeForSameTable(MergedColumn mergedColumn, Column unmergedColumn)
        {
            // Forbids the merge when the merged column already holds a column from the unmerged
            // column's table or from a table of any column connected to it.
            return mergedColumn.Columns.Any(c => c.Table == unmergedColumn.Table || ( unmergedColumn.IsConnected && unmergedColumn.ConnectedColumns.Any(cc => cc.Table == c.Table)));
        }

        /// <summary>
        /// returns true if merged column already contains a column of the table
        /// </summary>
        private bool IsTableInMerge(MergedColumn mergedColumn, Table table)
        {
            return mergedColumn.Columns.Any(c => c.Table == table);
        }

        /// <summary>
        /// when we do not have any merged column
        /// </summary>
        private EdgeDropValidationResult ValidateUnmergedColumns(Column unmergedColumn1, Column unmergedColumn2)
        {
            //  first case is when we allow dependence on itself
            if (IsSameColumn(unmergedColumn1, unmergedColumn2))
            {
                // Dropping a column onto itself, or onto another column of the same table, is
                // allowed without any type check.
                return new EdgeDropValidationResult(EdgeDropValidationResult.ResultType.Allowed);
            }

            //  first case is when we allow to merge within one table
            if (IsSameTable(unmergedColumn1, unmergedColumn2))
            {
                return new EdgeDropValidationResult(EdgeDropValidationResult.ResultType.Allowed);
            }

            //  third case is when we do not allow to build dependency between columns of different types
            if (!IsSameType(unmergedColumn1, unmergedColumn2))
            {
                return new EdgeDropValidationResult(EdgeDropValidationResult.ResultType.Forbidden,
                    Resources.Localized.Diagram.DND_merged_notSameType);
            }

            //  fourth case is when both columns are already in the same merged column
            if (IsMerged(unmergedColumn1, unmergedColumn2))
            {
                // Checked before the table-merge test, so re-linking columns that are already
                // merged is not reported as a duplicate.
                return new EdgeDropValidationResult(EdgeDropValidationResult.ResultType.Allowed);
            }

            //  fifth case is when one of tables already contains merge
            if (IsMergedToTable(unmergedColumn1, unmergedColumn2))
            {
                return new EdgeDropValidationResult(EdgeDropValidationResult.ResultType.Forbidden,
                    Resources.Localized.Diagram.DND_SourceTableAlreadyHaveMerge);
            }

            //  all false then allowed
            return new EdgeDropValidationResult(EdgeDropValidationResult.ResultType.Confirm,
                Resources.Localized.Diagram.DND_merged_allowed);
        }

        public static MergedColumn GetFirstMergedColumn(params Column[] columns)
        {
            return columns.OfType<MergedColumn>().FirstOrDefault();
        }

        public static Column GetFirstUnmergedColumn(params Column[] columns)
        {
            return
                columns.FirstOrDefault(c => !(c is MergedColumn));
        }

        public static int NumberOfMergedColumns(params Column[] columns)
        {
            return columns.OfType<MergedColumn>().Count();
        }

        /// <summary>
        ///  Validates the drop of a source-to-target edge drag
        /// </summary>
        public EdgeDropValidationResult Validate(EdgeDropValidationArgs args)
        {
            // A null result means this validator has no opinion, for example when either view is
            // not a column.
            if (null == args)
                return null;

            //  if columns have some another views the return null
            if (null == args.Source || !(args.Source is ColumnView) || null == args.DropTarget ||
                !(args.DropTarget is ColumnView))
                return null;

            var sourceColumn = (args.Source as ColumnView).ViewModel.Model;
            var targetColumn = (args.DropTarget as ColumnView).ViewModel.Model;


            //  we need to check temporal tables
            if (targetColumn.Table.BuildBehavior == TableBuildBehavior.Temporary)
            {
                return new EdgeDropValidationResult(EdgeDropValidationResult.ResultType.Forbidden,
                    Resources.Localized.Diagram.DND_merged_temporaryTable);
            }

            // case for the validation is a different number of merged columns
            switch (NumberOfMergedColumns(sourceColumn, targetColumn))
            {
                // when no merged columns return unmerged columns validation
                case 0:
                    return ValidateUnmergedColumns(sourceColumn, targetColumn);

                // when one merged column and one unmerged column
                case 1:
                    //  take merged and unmerged column
                    var mergedColumn = GetFirstMergedColumn(sourceColumn, targetColumn);
                    var unmergedColumn = GetFirstUnmergedColumn(sourceColumn, targetColumn);
                    return ValidateMergedAndUnmergedColumns(mergedColumn, unmergedColumn);

                case 2:
                    return ValidateMergedColumns(sourceColumn as MergedColumn, targetColumn as MergedColumn);
            }


            // Unreachable in practice, because the count is always between 0 and 2.
            return new EdgeDropValidationResult(EdgeDropValidationResult.ResultType.Confirm, Resources.Localized.Diagram.DND_merged_allowed);
        }


        private EdgeDropValidationResult ValidateMergedAndUnmergedColumns(MergedColumn mergedColumn,
                                                                          Column column)
        {
            // first test types
            if (!IsSameType(mergedColumn, column))
            {
                return new EdgeDropValidationResult(EdgeDropValidationResult.ResultType.Forbidden,
                    Resources.Localized.Diagram.DND_merged_notSameType);
            }

            // second test to find containg
            if (IsMergedWhithinOneAnother(mergedColumn, column))
            {
                // we can work without any harm
                return new EdgeDropValidationResult(EdgeDropValidationResult.ResultType.Allowed);
            }

            // test whether  we have duplicate merges
            if (IsDuplicateMergeForSameTable(mergedColumn, column))
            {
                return new EdgeDropValidationResult(EdgeDropValidationResult.ResultType.Forbidden,
                    Resources.Localized.Diagram.DND_SourceTableAlreadyHaveMerge);
            }

            // else return that all is OK
            return new EdgeDropValidationResult(EdgeDropValidationResult.ResultType.Confirm, Resources.Localized.Diagram.DND_merged_allowed);
        }

        private EdgeDropValidationResult ValidateMergedColumns(MergedColumn mergedColumn1, MergedColumn mergedColumn2)
        {
            // first case is when we allow to merge merged column with itself
            if (IsSameColumn(mergedColumn1, mergedColumn2))
            {
                return new EdgeDropValidationResult(EdgeDropValidationResult.ResultType.Allowed);
            }

            // second case is when we forbid user from merging columns of different  type
            if (!IsSameType(mergedColumn1, mergedColumn2))
            {
                return new EdgeDropValidationResult(EdgeDropValidationResult.ResultType.Forbidden,
                    Resources.Localized.Diagram.DND_merged_notSameType);
            }

            // else return that all is OK
            return new EdgeDropValidationResult(EdgeDropValidationResult.ResultType.Confirm, Resources.Localized.Diagram.DND_merged_allowed);
        }
    }
}
