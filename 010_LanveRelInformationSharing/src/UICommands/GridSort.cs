using System;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Sorting;
using LanveRel.Visualization.SIGrid;
using LanveRel.GridServices;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.InformationSharing.Commands;
using LanveRel.IntelliAppServices.Data;
using LanveRel.InformationSharing.Resources;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.UICommands
{
    /// <summary>
    /// Class that describes Grid sort command
    /// </summary>
    public class GridSort : UICommand
    {
        private bool _isChecked;

        /// <summary>
        ///  Static readonly field that returns standard sorting image
        /// </summary>
        public static readonly Uri SortImageUri = new Uri("/LanveRel.InformationSharing;component/Resources/images/sort_16.png", UriKind.RelativeOrAbsolute);

        /// <summary>
        ///  Static readonly field that returns ascending sorting image
        /// </summary>
        public static readonly Uri SortAscesndingImageUri = new Uri("/LanveRel.InformationSharing;component/Resources/images/sortAscending_16.png", UriKind.RelativeOrAbsolute);

        /// <summary>
        ///  Static readonly field that returns descending sorting image
        /// </summary>
        public static readonly Uri SortDescendingImageUri = new Uri("/LanveRel.InformationSharing;component/Resources/images/sortDescending_16.png", UriKind.RelativeOrAbsolute);

        /// <summary>
        /// Creates instance of Grid Sort command class
        /// </summary>
        /// <param name="env">Reference to open environment</param>
        /// <param name="grid">Grid document to which this command belongs</param>
        /// <param name="range">Set of members to which this command is applicable to</param>
        /// <param name="cellPosition">Position of the cell to which this command belongs</param>
        /// <param name="sortType">Sort type for this command</param>
        /// <param name="host">Host object</param>
        public GridSort(Environment env, GridDocument grid, IMatrixRange range, Position cellPosition, SortingType sortType, ICommandHierarchyMember host)
            : base(host, null, null)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(grid, "grid");

            ExecuteHandler = ExecutionBodyCore;

            Grid = grid;
            Range = range;
            Environment = env;
            SortingType = sortType;
            CellPosition = cellPosition;

            InitGuiAttributes();
            InitCheckedState();
        }

        /// <summary>
        /// Initilizes GUI attributes of sort command according to this sort command type
        /// </summary>
        protected virtual void InitGuiAttributes()
        {
            // Any sorting type that is neither ascending nor None is shown with the descending
            // caption and image. Natural order sets no image, so it keeps the base default.
            if (IsSettingAscending)
            {
                Caption = WpfTooltulItems.SortAscendingCaption;
                Tooltip = WpfTooltulItems.SortAscendingTooltip;
                ImageUri = SortAscesndingImageUri;
            }
            else if(IsSettingNaturalSortOrder)
            {
                Caption = WpfTooltulItems.SortNaturalCaption;
                Tooltip = WpfTooltulItems.SortNaturalTooltip;
            }
            else
            {
                Caption = WpfTooltulItems.SortDescendingCaption;
                Tooltip = WpfTooltulItems.SortDescendingTooltip;
                ImageUri = SortDescendingImageUri;
            }
        }

        /// <summary>
        /// Initilizes checked statet of sort command according to grid's sort state
        /// </summary>
        protected virtual void InitCheckedState()
        {
            // The command is checked only when the range's current sort direction matches the
            // direction this command sets.
            IsChecked = (IsRangeAscending && IsSettingAscending) || (IsRangeDescending && IsSettingDescending) || 
                        (IsRangeNaturalSortOrder && IsSettingNaturalSortOrder);
        }
       
        /// <summary>
        /// Gets bool flag value of <see cref="GridSort"/> command which describes whether any 
        /// of the sorting commands belonging to this row is checked
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
            }
        }

        /// <summary>
        /// Gets bool flag value of <see cref="GridSort"/> command which describes whether 
        /// sort command range (See <see cref="Range"/>) is already ascending
        /// </summary>
        public bool IsRangeAscending
        {
            get
            {
                TupleSortType rangeSortType = TupleSortType.None;

                // The same range lookup is repeated in the three IsRange properties. A range that
                // is neither a MemberRange nor a DimensionFieldRange reads as None, which counts
                // as natural order.
                if (Range is MemberRange)
                {
                    rangeSortType = (Range as MemberRange).GetSortType(Grid.Report, CellPosition.Row, CellPosition.Column);
                }
                else if (Range is DimensionFieldRange)
                {
                    rangeSortType = (Range as DimensionFieldRange).GetSortType(Grid.Report);
                }

                // Explicit, explicit-numeric and implicit ascending all count as ascending for the
                // check mark.
                return (rangeSortType == TupleSortType.ExplicitAscending || rangeSortType == TupleSortType.ExplicitAscendingNumeric ||
                        rangeSortType == TupleSortType.ImplicitAscending);
            }
        }

        /// <summary>
        /// Gets bool flag value of <see cref="GridSort"/> command which describes whether 
        /// sort command range (See <see cref="Range"/>) is already descending
        /// </summary>
        public bool IsRangeDescending
        {
            get
            {
                TupleSortType rangeSortType = TupleSortType.None;

                if (Range is MemberRange)
                {
                    rangeSortType = (Range as MemberRange).GetSortType(Grid.Report, CellPosition.Row, CellPosition.Column);
                }
                else if (Range is DimensionFieldRange)
                {
                    rangeSortType = (Range as DimensionFieldRange).GetSortType(Grid.Report);
                }
                
                return (rangeSortType == TupleSortType.ExplicitDescending || rangeSortType == TupleSortType.ExplicitDescendingNumeric ||
                        rangeSortType == TupleSortType.ImplicitDescending);
            }
        }

        /// <summary>
        /// Gets bool flag value of <see cref="GridSort"/> command which describes whether 
        /// grids sort order is natural
        /// </summary>
        public bool IsRangeNaturalSortOrder
        {
            get
            {
                TupleSortType rangeSortType = TupleSortType.None;

                if (Range is MemberRange)
                {
                    rangeSortType = (Range as MemberRange).GetSortType(Grid.Report, CellPosition.Row, CellPosition.Column);
                }
                else if (Range is DimensionFieldRange)
                {
                    rangeSortType = (Range as DimensionFieldRange).GetSortType(Grid.Report);
                }

                return rangeSortType == TupleSortType.None;
            }
        }

        /// <summary>
        /// Gets bool flag value of <see cref="GridSort"/> command which describes whether 
        /// it is sort command that sorts ascending
        /// </summary>
        public bool IsSettingAscending
        {
            get
            {
                return (SortingType == SortingType.Ascending || SortingType == SortingType.LowToHigh);
            }
        }

        /// <summary>
        /// Gets bool flag value of <see cref="GridSort"/> command which describes whether 
        /// it is sort command that sorts descending
        /// </summary>
        public bool IsSettingDescending
        {
            get
            {
                // Everything except the ascending kinds and None is treated as descending.
                return (!IsSettingAscending && SortingType != SortingType.None);
            }
        }

        /// <summary>
        /// Gets bool flag value of <see cref="GridSort"/> command which describes whether 
        /// it is sort command that sets natural sort order
        /// </summary>
        public bool IsSettingNaturalSortOrder
        {
            get
            {
                return SortingType == SortingType.None;
            }
        }

        /// <summary>
        /// Gets referece to position to which it belongs
        /// </summary>
        public Position CellPosition { get; private set; }

        /// <summary>
        /// Gets reference to open environment 
        /// </summary>
        public Environment Environment { get; private set; }

        /// <summary>
        /// Gets reference to sort command owner grid document
        /// </summary>
        public GridDocument Grid { get; private set; }

        /// <summary>
        /// Gets reference to members to which this sort command could be applied to
        /// </summary>
        public IMatrixRange Range { get; private set; }

        /// <summary>
        /// Sorting type for this sort command
        /// </summary>
        public SortingType SortingType { get; private set; }


        protected virtual object ExecutionBodyCore(object o)
        {
            IsChecked = !IsChecked;

            // Parsed as (!IsChecked && Range is MemberRange) || IsSettingNaturalSortOrder.
            // Unchecking a member sort, or choosing natural order, clears every sort on the
            // matrix, not only this range's.
            if (!IsChecked && Range is MemberRange || IsSettingNaturalSortOrder)
            {
                Grid.Report.Matrix.SortingInfoCollection.Clear();

                // A grid hosted in a chart is refreshed through the chart widget so the chart
                // redraws as well.
                if (Grid.Parent is ChartDocument)
                {
                    RefreshCommand.Execute((Prism.Runtime.AES.Documents.IContext)Grid.Parent, new IWidget[] { (IWidget)Grid.Parent }, true, false, false);
                }
                else
                {
                    Grid.Data.Refresh(false, false);
                }

                return null;
            }

             var sort = (LanveRel.InformationSharing.Commands.SortCommand)Grid.CreateContextCommand(LanveRel.InformationSharing.Commands.SortCommand.Key);
            
                sort.ExplicitRange = Range;
                // Defaults to None, so unchecking a non-member range sends a natural-order sort
                // for that range only.
                sort.SortingType = SortingType.None;
                sort.ExplicitPosition = CellPosition;

                if (IsChecked)
                {
                    sort.SortingType = SortingType;
                }

                sort.Execute();

            return null;
        }
    }
}
