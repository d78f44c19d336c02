/*
 * Opens one selected calculated member from the repository for editing. Execute accepts only a
 * member selection holding exactly one member, and works on a deep clone rather than the selected
 * member itself. It hands the clone to the PreviewUALExpression command in edit mode, with
 * OnFormulaUpdated as the completion callback. FormulaViewCallback handles the result of a formula
 * editor dialog: on OK it writes the returned calculation to the metadata cache. It reopens the
 * editor when the cache reports that the calculation was not new.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Commands;
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSourceManager.Cache;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common;
    using Prism.Runtime.Common.Resources;
    using System.Windows.Forms;


    public class EditCalculation : CustomTreeMenuItem
    {
        public const string _Key = "DX_Menu_EditCalculation";

        public const string _ImageKey = @"InformationSharing.Commands.edit_calculation.png";       

        /// <summary>
        /// The environment that the selected nodes are living into
        /// </summary>
        private Environment _env;

        internal EditCalculation(Environment env)
            : base("&Edit...", ResourceExtractor.GetImage(_ImageKey), _Key)
        {
            if (env == null)
            {
                throw Exceptions.NullReference("env");
            }

            _env = env;
        }
               
        public void OnFormulaUpdated(CalculatedMember formula)
        {
        }

        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            if (!(filter is MemberSelectionFilter))
            {
                return;
            }

            MemberSelectionFilter MemberSelFilter = filter as MemberSelectionFilter;
            if (MemberSelFilter.Count != 1)
            {
                return;
            }

            // If the selected member is not a calculated member, the cast yields null and the
            // command does nothing.
            CalculatedMember formula = (MemberSelFilter.Member.DeepClone(true) as CalculatedMember);
            if (formula == null)
            {
                return;
            }

            PreviewUALExpressionCommand cmd = _env.CreateCommand("PreviewUALExpression") as PreviewUALExpressionCommand;

            // Marks the formula as a repository formula and opens it focused for editing rather
            // than for preview only.
            cmd.IsRepositoryFormula = true;

            cmd.FocusMode = LanveRel.InformationSharing.Common.FormulaFocusMode.InEditMode;
            cmd.Execute(formula, this.OnFormulaUpdated);
        }

        private void FormulaViewCallback(object sender, PrismDialogResultArgs e)
        {
            // Proceeds only on OK with a non-null first return value. The return values are an
            // object array whose first element is the edited calculation.
            if ((e.DialogResult == DialogResult.OK) &&
                (e.ReturnValues != null) &&
                (((object[])e.ReturnValues)[0] != null))
            {
                // Update the calculation in the cache
                CalculatedMember CM = ((object[])e.ReturnValues)[0] as CalculatedMember;

                // The update is keyed by the parent dimension's unique name and its data source
                // tag. The boolean result decides whether the editor is shown again.
                bool IsNewCalc = MetadataCache.Instance.UpdateObject(CM, CM.ParentDimension.UniqueName, CM.ParentDimension.ParentDataSource.Tag, false);

                if (!IsNewCalc)
                {
                    _env.FrameManager.ShowFloatingView("LanveRel.UALFormulaEditor.FormulaEditorView", new PrismDialogResultHandler(this.FormulaViewCallback), new object[] { CM });
                }
            }
        }
    }
}
