/*
 * Context-menu item that starts a new calculated member on a dimension. Execute finds the
 * dimension from the type of the active selection filter, creates an empty calculated member on it
 * and opens the PreviewUALExpression command in edit mode for a new repository formula.
 * UpdateEnabledState disables the item while the formula editor view is loaded in the environment.
 */
using System;
using dos = Prism.Libraries.QuestionComposition.Data;
using doc = LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using dos_calc = Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using Prism.Runtime.Common;
using LanveRel.InformationSharing.Views.RenameView;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Common;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    #region AddCalculation

    /// <summary>
    /// Menu entry "&amp;New..." registered under _Key.
    /// </summary>
    public class AddCalculation : CustomTreeMenuItem
    {
        #region Constructor

        /// <summary>
        /// The environment is required, because Execute creates its command through it.
        /// </summary>
        internal AddCalculation(Runtime.AES.Host.Environment env)
            : base("&New...", Runtime.Common.Resources.ResourceExtractor.GetImage("InformationSharing.Commands.new_calculation.png"),
            _Key)
        {

            if (env == null)
                throw Exceptions.NullReference("env");

            _env = env;
        }

        #endregion Constructor

        #region Private methods

        /// <summary>
        /// Pairs a dimension with a level: the second level when the dimension has more than one,
        /// otherwise the only one. For a three-level dimension this returns Levels[1]; a null
        /// dimension gives null.
        /// </summary>
        private object[] CreateParameters(dos.IDimension dim)
        {
            if (dim == null)
                return null;

            // get from the first level as caption
            dos.ILevel newCalcLevel;
            if (dim.Levels.Count == 1)
                newCalcLevel = dim.Levels[0];
            else
                newCalcLevel = dim.Levels[1];

            return new object[] { dim, newCalcLevel };
        }

        /// <summary>
        /// Pairs a level with its parent dimension, in the same order as the overload above.
        /// </summary>
        private object[] CreateParameters(dos.ILevel lev)
        {
            if (lev == null)
                return null;

            return new object[] { lev.ParentDimension, lev };
        }

        #endregion Private methods

        #region Overrides

        #region Fields

        public const string _NewCalcCaptionPrefix = "Calculation";
        public const string _Key = "DX_Menu_AddCalculation";

        public const string _ImageKey = "InformationSharing.Commands.new_calculation.png";

        private Runtime.AES.Host.Environment _env;

        #endregion Fields

        #region Public methods

        /// <summary>
        /// Disabled while the view named "LanveRel.UALFormulaEditor.FormulaEditorView" is loaded in
        /// env.RVT, and enabled otherwise.
        /// </summary>
        internal void UpdateEnabledState(Runtime.AES.Host.Environment env)
        {
            Enabled = !(env.RVT.IsLoaded("LanveRel.UALFormulaEditor.FormulaEditorView"));
        }
        #endregion

        /// <summary>
        /// Dimension and calculations filters carry the dimension directly, and a level filter
        /// supplies its ParentDimension. Any other filter throws NotImplementedException.
        /// </summary>
        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            dos.IDimension parentDim = null;

            if (filter is DimensionSelectionFilter)
                parentDim = (filter as DimensionSelectionFilter).Dimension;
            else if (filter is CalculationsSelectionFilter)
                parentDim = (filter as CalculationsSelectionFilter).Dimension;
            else if (filter is LevelSelectionFilter)
                parentDim = (filter as LevelSelectionFilter).Level.ParentDimension;
            else
                throw new NotImplementedException("AddCalculation does not support execution from given selection");

            CustomTreeNode node = tree.GetNodeByKey(DimensionNode.GetKey(parentDim));

            // create the new calculation
            dos_calc.CalculatedMember newCalc = parentDim.CreateCalculatedMember("");
            newCalc.Tag = "0";


            // 3) Let the user edit the new calculation
            PreviewUALExpressionCommand command = _env.CreateCommand("PreviewUALExpression") as PreviewUALExpressionCommand;

            // All three flags are set before Execute so the command opens the member as a new
            // repository formula in edit mode.
            command.IsRepositoryFormula = true;
            command.IsNewFormula = true;
            command.FocusMode = FormulaFocusMode.InEditMode;

            command.Execute(newCalc);
        }

        #endregion Overrides
    }

    #endregion AddCalculation
}
