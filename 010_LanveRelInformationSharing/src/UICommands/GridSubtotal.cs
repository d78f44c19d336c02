/*
 * A toggle command that turns a subtotal of one aggregation type on or off for a set in a grid.
 * The constructor finds the report set that matches the set item's dimensionality; without one,
 * the command can never execute. The caption and tooltip are read by reflection from resource
 * properties named after the subtotal command. The initial checked state is true when a calculated
 * member below the set already uses that aggregation type. Executing the command flips the checked
 * state and sends it to the grid's named TotalCommand.
 */
using Prism.Runtime.Base.ObjectModel;
using System.Linq;
using System;
using Prism.Runtime.AES.Host;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Resources;

namespace LanveRel.InformationSharing.UICommands
{
    public class GridSubtotal : SetCommandBase
    {
        private bool _isChecked;
        private Libraries.QuestionComposition.Data.Sets.Set _reportSet;
        private AggregationTypes _aggType;

        public static readonly Uri SubtitalIamgeUri = new Uri("/LanveRel.InformationSharing;component/Resources/images/gridSubtotal_16.png", UriKind.RelativeOrAbsolute);

        public GridSubtotal(Prism.Runtime.AES.Host.Environment env, GridDocument grid, SetItem setItem, string subtotalCommandName, AggregationTypes aggType, ICommandHierarchyMember host)
            : base(env, setItem, host)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(grid, "grid");

            // SetItem is already assigned and checked for null by the base constructor, so it can
            // be used here.
            _reportSet = grid.Report.FindSetByDimensionality(SetItem.Dimensionality);
            if (_reportSet == null)
            {
                CanExecuteHandler = c => false;
            }

            ExecuteHandler = ExecutionBodyCore;
            _aggType = aggType;
            Grid = grid;
            Environment = env;
            SubtotalGridCommandName = subtotalCommandName;

            // For a command name N, this reads the static properties GridSubtotal_N and
            // GridSubtotal_N_Tooltip. If either property does not exist, GetProperty returns null
            // and the GetValue call throws.
            Caption = (string)typeof(LanveRel.InformationSharing.Resources.WpfTooltulItems).GetProperty("GridSubtotal_" + SubtotalGridCommandName).GetValue(null, null);
            Tooltip = (string)typeof(LanveRel.InformationSharing.Resources.WpfTooltulItems).GetProperty("GridSubtotal_" + SubtotalGridCommandName + "_Tooltip").GetValue(null, null);

           // Must run after _aggType is assigned, because InitCheckedState compares against it.
           InitCheckedState();
        }


        protected virtual void InitCheckedState()
        {
            if (_reportSet == null)
            {
                return;
            }

            // Checked when any CalculatedMember among the set's CalculationsBelow has the same
            // aggregation type.
            IsChecked = _reportSet.CalculationsBelow.OfType<CalculatedMember>()
                 .Any(c => c.AggregationType == _aggType);
        }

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

        public string SubtotalGridCommandName { get; private set; }

        public Prism.Runtime.AES.Host.Environment Environment { get; private set; }

        public GridDocument Grid { get; private set; }

        protected virtual object ExecutionBodyCore(object o)
        {
            // The state is flipped before the command is built, so State carries the new value. It
            // is not read back from the report afterwards. The cast throws if the named context
            // command is not a TotalCommand.
            IsChecked = !IsChecked;
            TotalCommand cmd = (TotalCommand)Grid.CreateContextCommand(SubtotalGridCommandName);
            cmd.Dimension = SetItem.Dimensionality;
            cmd.State = IsChecked;
            cmd.Execute();            
            return null;
        }
    }
}
