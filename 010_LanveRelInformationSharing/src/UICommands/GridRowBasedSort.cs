using System;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Resources;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.UICommands
{
    /// <summary>
    /// Class that describes Row Based Sort command
    /// </summary>
    public class GridRowBasedSort : UICommand
    {
        /// <summary>
        /// Backing field for IsChecked; it is not raised as a change notification.
        /// </summary>
        private bool _isChecked;

        /// <summary>
        ///  Static readonly field that returns standard row based sorting image
        /// </summary>
        public static readonly Uri SortImageUri = new Uri("/LanveRel.InformationSharing;component/Resources/images/sortRowBased_16.png", UriKind.RelativeOrAbsolute);

        /// <summary>
        /// Creates instance of Row Based Sort command class
        /// </summary>
        /// <param name="env">Reference to open environment</param>
        /// <param name="grid">Grid document to which this command belongs</param>
        /// <param name="host">Host object</param>
        public GridRowBasedSort(Environment env, GridDocument grid, ICommandHierarchyMember host)
            : base(host, null, null)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(grid, "grid");

            Grid = grid;
            Environment = env;

            ImageUri = SortImageUri;
            Caption = WpfTooltulItems.RowBasedSortCaption;
            Tooltip = WpfTooltulItems.RowBasedSortTooltip;

            ExecuteHandler = ExecutionBodyCore;
            CanExecuteHandler = CanExecuteCore;
            
            InitCheckedState();
        }

        /// <summary>
        /// Checked means numeric row sorting is off, so the check mark is the inverse of the matrix
        /// flag.
        /// </summary>
        private void InitCheckedState()
        {
            IsChecked = (!Grid.Report.Matrix.ApplyNumericRowSorting);
        }

        /// <summary>
        /// Gets bool flag value of <see cref="GridRowBasedSort"/> command which describes whether 
        /// this command is checked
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
        /// Returns reference to open environment 
        /// </summary>
        public Environment Environment { get; private set; }

        /// <summary>
        /// Gets reference to owner grid document
        /// </summary>
        public GridDocument Grid { get; private set; }

        /// <summary>
        /// Row-based sorting is offered only when the COLUMNS panel holds exactly one item.
        /// </summary>
        private bool CanExecuteCore(object o)
        {
            return (Grid.Data.Panels["COLUMNS"].Count == 1);
        }

        /// <summary>
        /// Handles Execute action(See <see cref="Command.Execute(object)"/>).
        /// </summary>
        /// <param name="o">Optional parameter</param>
        /// <returns>Command state ticket</returns>
        private object ExecutionBodyCore(object o)
        {
            // The check state and the matrix flag are both inverted, which keeps the inverse
            // relation set up in InitCheckedState.
            IsChecked = (!IsChecked);
            Grid.Report.Matrix.ApplyNumericRowSorting = !Grid.Report.Matrix.ApplyNumericRowSorting;
            // Goes through the grid's "RefreshGrid" context command so the new flag takes effect
            // in the displayed data.
            Grid.CreateContextCommand("RefreshGrid").Execute();
            return null;
        }
    }

}
