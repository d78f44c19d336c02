/*
 * Builds a submenu that sets what a calculated member yields when members do not intersect with
 * it: either null or a typed-in number. UpdateCalculatedMember must be called first. It stores the
 * member that every click handler later reads and writes, and it syncs the two choice items and
 * the text box to the member's ValueIfNull. Each handler first updates the check marks, then
 * changes ValueIfNull only when the new value differs. On a change it pushes the member to
 * MetadataCache, with JumpWhenAddingRepositoryNodes switched off around that call, and then jumps
 * the tree to the calculation node found by the member's caption.
 */
using System;

using System.Windows.Forms;

using Prism.Runtime.AES.Host;

using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Controls;

using LanveRel.Visualization.CustomControls.CustomTree;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations;


using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Views;

using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;

using LanveRel.InformationSourceManager.Controls.DimensionView;
using LanveRel.InformationSourceManager.Documents;

using LanveRel.InformationSourceManager.Cache;

using LanveRel.InformationSourceManager.Tools;

using LanveRel.InformationSourceManager.Dimensions;

using LanveRel.InformationSharing.Views.RenameView;

using Prism.Runtime.Common;

using LanveRel.IntelliAppServices.iMenu;

using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands{
    public class CalcDefaultValue : CustomTreeMenuItem
    {
        // Identifies the specific item on the menu. This is error free and easier
        // to edit than a hardcoded ID or some other static name
        public const string _Key = "DX_CalcDefaultValue";

        private Environment _env;
        protected DataExplorer _dataExplorer;

        private PrismContextMenuItem _nullItem;
        private PrismContextMenuItem _defaultValueItem;
        private PrismTextboxItem _defaultValueBox;

        /// <summary>
        /// The member being edited stays null until UpdateCalculatedMember supplies one; the click
        /// handlers dereference it without a check, so they rely on that call having passed a
        /// non-null member.
        /// </summary>
        private CalculatedMember _editedMember = null;

        internal CalcDefaultValue(Environment env, DataExplorer dataExplorer)
            : base("Default Value", null, _Key)
        {
            // Only env is checked for null; dataExplorer is stored as given and is used by all
            // three handlers whenever they save a change.
            if (env == null) throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("env");

            _env = env;
            _dataExplorer = dataExplorer;

            #region Items

            _nullItem = new PrismContextMenuItem("Empty/Null (Faster)", "NullValue");
            _nullItem.IsStateControl = true;
            _nullItem.AutoCollapsOnClick = false;
            _nullItem.SupportUI = true;
            _nullItem.ExecutionCallback = new EventHandler(NullClicked);
            _nullItem.Tooltip = "This formula will evaluate to an empty value (null) when members do not intersect with it." + System.Environment.NewLine +
                                "Members that evaluate to an empty value will not be returned by most filters.";

            _defaultValueItem = new PrismContextMenuItem("Custom Value (Might be slower)", "DefaultValue");
            _defaultValueItem.IsStateControl = true;
            _defaultValueItem.IsFirstInGroup = true;
            _defaultValueItem.SupportUI = true;
            _defaultValueItem.AutoCollapsOnClick = false;
            _defaultValueItem.ExecutionCallback = new EventHandler(DefaultValueClicked);
            _defaultValueItem.Tooltip = "This formula will evaluate to the specified value when members do not intersect with it.";

            _defaultValueBox = new PrismTextboxItem(string.Empty, "DefaultValueBox");
            _defaultValueBox.SupportUI = true;
            _defaultValueBox.AutoCollapsOnClick = false;
            _defaultValueBox.ExecutionCallback = new EventHandler(DefaultValueBoxClicked);

            PrismLabelItem labelSequenceItem = new PrismLabelItem("Define how to handle empty values");
            labelSequenceItem.Tooltip = "Empty values result when members do not intersect with this formula";

            // The order of adding fixes the layout: the explanatory label, then the null choice,
            // then the custom-value choice directly followed by its text box.
            Items = new PrismCustomContextMenuItems();

            Items.Add(labelSequenceItem);

            Items.Add(_nullItem);

            Items.Add(_defaultValueItem);
            Items.Add(_defaultValueBox);

            #endregion
        }

        internal void UpdateCalculatedMember(CalculatedMember member)
        {
            _editedMember = member;

            // A null member only clears the stored reference; the check marks and the text box
            // keep whatever state they last showed.
            if (_editedMember == null) return;

            if (member.ValueIfNull == null)     // It has default Null value
            {
                _nullItem.Checked = true;

                _defaultValueBox.Enabled = false;
                _defaultValueItem.Checked = false;
                // Resetting the text to "0" means that choosing the custom option later applies 0
                // unless the user types something else first.
                _defaultValueBox.Text = "0";
            }
            else
            {
                _nullItem.Checked = false;

                _defaultValueItem.Checked = true;
                _defaultValueBox.Enabled = true;
                // Only int and double values are written to the box; any other non-null type still
                // checks the custom option but leaves the box showing its previous text.
                if ((member.ValueIfNull is int) ||
                    (member.ValueIfNull is double))
                {
                    _defaultValueBox.Text = member.ValueIfNull.ToString();
                }
            }
        }

        /// <summary>
        /// Does nothing; all work happens in the three item callbacks wired up in the constructor.
        /// </summary>
        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
        }

        private void DefaultValueBoxClicked(object sender, EventArgs e)
        {
            double val = 0;
            // Text that does not parse falls back to 0 and the box is rewritten, so typing "abc"
            // yields a default of 0.
            if (!double.TryParse(_defaultValueBox.Text, out val))
            {
                val = 0;
                _defaultValueBox.Text = "0";
            }
            
            // The value is saved only when it differs. A null value always counts as a change, a
            // double is compared exactly, and an int is compared against the truncated input, so a
            // stored 5 and the text "5.7" give (int)5.7 = 5 and nothing is saved. A non-null value
            // of any other type never triggers a save.
            if (_editedMember.ValueIfNull == null ||
                (_editedMember.ValueIfNull is double && (double)_editedMember.ValueIfNull != val) ||
                (_editedMember.ValueIfNull is int && (int)_editedMember.ValueIfNull != (int)val))
            {
                // The new value is always boxed as a double, so after the first save the double
                // branch of the comparison applies.
                _editedMember.ValueIfNull = val;
                // The flag is cleared only for the duration of the cache update and is set back
                // right after; the explicit JumpTo below then moves the tree to the node.
                _dataExplorer.JumpWhenAddingRepositoryNodes = false;
                MetadataCache.Instance.UpdateCalculatedMember(_editedMember);
                _dataExplorer.JumpWhenAddingRepositoryNodes = true;

                // The node is looked up by caption; when none is found, the tree stays where it
                // is.
                CustomTreeNode toJumpTo = _dataExplorer.GetCalculationNode(_editedMember.Caption);

                if (toJumpTo != null)
                    _dataExplorer.Tree.JumpTo(toJumpTo, ShowNodeType.AddNodes);
            }
        }

        /// <summary>
        /// Choosing the custom option both enables the box and applies whatever number the box
        /// currently holds, using the same parse, compare and save steps as DefaultValueBoxClicked.
        /// </summary>
        private void DefaultValueClicked(object sender, EventArgs e)
        {
            _defaultValueBox.Enabled = true;

            _nullItem.Checked = false;
            _defaultValueItem.Checked = true;

            double val = 0;
            if (!double.TryParse(_defaultValueBox.Text, out val))
            {
                val = 0;
                _defaultValueBox.Text = "0";
            }

            if (_editedMember.ValueIfNull == null ||
                (_editedMember.ValueIfNull is double && (double)_editedMember.ValueIfNull != val) ||
                (_editedMember.ValueIfNull is int && (int)_editedMember.ValueIfNull != (int)val))
            {
                _editedMember.ValueIfNull = val;
                _dataExplorer.JumpWhenAddingRepositoryNodes = false;
                MetadataCache.Instance.UpdateCalculatedMember(_editedMember);
                _dataExplorer.JumpWhenAddingRepositoryNodes = true;

                CustomTreeNode toJumpTo = _dataExplorer.GetCalculationNode(_editedMember.Caption);

                if (toJumpTo != null)
                    _dataExplorer.Tree.JumpTo(toJumpTo, ShowNodeType.AddNodes);
            }
        }

        private void NullClicked(object sender, EventArgs e)
        {
            _nullItem.Checked = true;
            _defaultValueBox.Enabled = false;
            _defaultValueItem.Checked = false;

            // Switching to null saves only when the member currently has a value; clicking it
            // while the value is already null just refreshes the check marks.
            if (_editedMember.ValueIfNull != null)
            {
                _editedMember.ValueIfNull = null;
                _dataExplorer.JumpWhenAddingRepositoryNodes = false;
                MetadataCache.Instance.UpdateCalculatedMember(_editedMember);
                _dataExplorer.JumpWhenAddingRepositoryNodes = true;

                CustomTreeNode toJumpTo = _dataExplorer.GetCalculationNode(_editedMember.Caption);

                if (toJumpTo != null)
                    _dataExplorer.Tree.JumpTo(toJumpTo, ShowNodeType.AddNodes);
            }
        }
    }
}
