namespace LanveRel.InformationSharing.Commands
{
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using LanveRel.GridServices;
    using LanveRel.InformationSharing.Documents;
    using LanveRel.IntelliAppServices;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Common;

    /// <summary>
    /// Command to apply a selection filter.
    /// </summary>
    [Prism.Runtime.AES.CommandSettings("ApplySetFilter", true, true)]
    public class ApplySetFilterCommand : ManipulateDataCommand
    {
        /// <summary>
        /// Unique key of the command
        /// </summary>
        public const string Key = "ApplySetFilter";

        /// <summary>
        /// Initializes a new instance of ApplySetFilterCommand.
        /// </summary>
        public ApplySetFilterCommand(Prism.Runtime.AES.Documents.IContext document)
            : base(document)
        {
            // Set properties
            this.SupportUndo = true;
            // SupportUI is on because the command opens the slicer dialog.
            this.SupportUI = true;
        }

        /// <summary>
        /// Initializes a new instance of ApplySetFilterCommand.
        /// </summary>
        public ApplySetFilterCommand(
            Prism.Runtime.AES.Documents.IContext document, object[] args)
            : base(document, args)
        {
            // Set properties
            this.SupportUndo = true;
            this.SupportUI = true;
        }

        /// <summary>
        /// Main body of the execution of this command. This method does the command's real work.
        /// In derived classes, this method must be overridden to extend the base class execution.
        /// </summary>
        public override void ExecutionBody()
        {
            // Local Variables
            GridDocument gDoc = _document as GridDocument;
            // The filter set is found from the grid's current selection, either field ranges or
            // member ranges.
            Prism.Libraries.QuestionComposition.Data.Sets.Set setFilter = null;
            LevelRange levelRange;

            // Collect the set from the cell target
            if (gDoc.MembersDocument.MemberRanges.Count == 0)
            {
                // The selection is a Field Range
                if (gDoc.MembersDocument.FieldRanges[0] is DimensionFieldRange)
                {
                    // A dimension field selects the set through its dimensionality.
                    setFilter = gDoc.Report.FindSetByDimensionality((gDoc.MembersDocument.FieldRanges[0] as DimensionFieldRange).Dimensionality);
                }
                else if (!(gDoc.MembersDocument.FieldRanges[0] is DimensionFieldRange))
                {
                    // It is (All) or any Measure Formula
                    // The Filter Set is the Selected Member
                    levelRange = gDoc.Report.Matrix.FindLevelRangeFromKey((gDoc.MembersDocument.FieldRanges[0] as FieldRange).Key);
                    // For (All) or a measure formula, the level range found from the field key
                    // leads to its dimension, and from there to the set.
                    setFilter = gDoc.Report.FindSetByDimensionality(levelRange.DimensionRange.Dimensionality);
                }
            }
            else
            {
                // The selection is a Members Range => The Member Range make the Set Filter

                // The Members belong to an Field and arrive from another Dim
                // Which right now supports filters
                setFilter = gDoc.Report.FindSetByDimensionality((gDoc.MembersDocument.MemberRanges[0] as MemberRange).Member.ParentDimension);
            }


            // We have extracted the setFilter object

            // Call Global filter modal
            LanveRel.InformationSharing.Views.SlicerView.SlicerViewArgs view_args = new Views.SlicerView.SlicerViewArgs(gDoc, setFilter.Slicer);
            // The slicer dialog is shown without the caption box.
            view_args.ShowCaptionBox = false;

            // Show modal view
            Prism.Runtime.Common.PrismDialogResultArgs result_args = _env.FrameManager.ShowFloatingModal(typeof(LanveRel.InformationSharing.Views.SlicerView.SlicerAESView).ToString(), new object[] { view_args });

            // Verify that the user has approved
            if (!result_args.DialogResult.Equals(DialogResult.OK))
            {
                // Revert Freeze
                this.SupportUndo = false;
                // When the user cancels, undo is turned off so this run leaves no history entry,
                // and the grid view is unfrozen.
                FreezeGridViewCommand c_fgv1 = gDoc.CreateContextCommand("FreezeGridView") as FreezeGridViewCommand;
                c_fgv1.Execute(false);
                this.TriggerExecutionFinished();
                return;
            }

            // Freeze Grid
            FreezeGridViewCommand c_fgv0 = gDoc.CreateContextCommand("FreezeGridView") as FreezeGridViewCommand;
            // Freeze the grid while the panels are changed and refreshed.
            c_fgv0.Execute();

            // Modify Panels

            //  Change the panels rather than the tables
            WidgetPanel panel = null;

            // Clone the panels
            WidgetPanel[] panels = new WidgetPanel[gDoc.Panels.Length];
            // originalPanels keeps the panel order as it was before any set is replaced.
            this.originalPanels = new WidgetPanel[panels.Length];
            gDoc.Panels.CopyTo(panels, 0);
            // Both arrays are filled from gDoc.Panels, whose panels may share the grid's own set
            // lists; originalPanels gets copies of those lists, so replacing a set through panels
            // leaves it as it was.
            gDoc.Panels.CopyTo(originalPanels, 0);
            for (int k = 0; k < originalPanels.Length; k++)
            {
                originalPanels[k].Sets = originalPanels[k].Sets.Clone() as System.Collections.ArrayList;
            }

            // Collect the set selected
            Prism.Libraries.QuestionComposition.Data.Sets.Set selectedSet = ((object[])result_args.ReturnValues)[0] as Prism.Libraries.QuestionComposition.Data.Sets.Set;

            // Copy calculations
            Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember calc = null;
            // Rebuild each calculation below the old set on the new set's slicer, keeping its
            // aggregation type and caption, so the totals survive the filter change.
            for (int c = 0; c < setFilter.CalculationsBelow.Count; c++)
            {
                calc = setFilter.CalculationsBelow[c];
                calc = selectedSet.Slicer.Aggregate(calc.AggregationType, calc.Caption);
                selectedSet.CalculationsBelow.Add(calc);
            }

            // Copy Aboves
            for (int c = 0; c < setFilter.CalculationsAbove.Count; c++)
            {
                // Calculations above the set are rebuilt the same way.
                calc = setFilter.CalculationsAbove[c];
                calc = selectedSet.Slicer.Aggregate(calc.AggregationType, calc.Caption);
                selectedSet.CalculationsAbove.Add(calc);
            }

            // Find and update set
            IDimension targetDim = selectedSet.Dimensionality;
            // Stop after the first replacement; at most one set in one non-calculation panel is
            // replaced.
            bool added = false;
            panel = null;
            for (int p = 0; p < panels.Length; p++)
            {
                panel = panels[p];
                // Calculation panels hold no dimension sets, so they are skipped.
                if (panel.Type != PanelType.Calculations)
                {
                    // Replace the set
                    for (int s = panel.Sets.Count - 1; s >= 0; s--)
                    {
                        if ((panel.Sets[s] as Prism.Libraries.QuestionComposition.Data.Sets.Set).Dimensionality == targetDim)
                        {
                            // Found

                            // Substitute
                            added = true;
                            // Remove and insert at the same index so the set keeps its place in
                            // the panel.
                            panel.Sets.RemoveAt(s);
                            panel.Sets.Insert(s, selectedSet);

                            // Continue to the next panel
                            break;
                        }
                    }
                }

                // Next panel
                if (added)
                {
                    break;
                }
            }

            // Clone the modified panels
            this.modifiedPanels = panels.Clone() as WidgetPanel[];

            // Refresh TMD
            BatchUpdateWidgetDataCommand c_rgd = gDoc.CreateContextCommand("BatchUpdateWidgetData") as BatchUpdateWidgetDataCommand;
            // The data refresh is recorded for undo.
            c_rgd.SupportUndo = true;
            c_rgd.Execute(panels, gDoc.DataSourceDID);

            this.TriggerExecutionFinished();
        }


        /// <summary>
        /// This method is invoked when a command needs to use the opposite undo/redo state.
        /// </summary>
        public override void Redo()
        {
            // Redo applies the panels saved after the change, with undo off so the redo itself is
            // not recorded.
            new BatchUpdateWidgetDataCommand(this.Document) { SupportUndo = false }.Execute(this.modifiedPanels, (_document as GridDocument).DataSourceDID);
        }

        /// <summary>
        /// Creates a logical copy of the object that called it.
        /// </summary>
        public override object Clone()
        {
            // The copy does not carry the saved panel arrays.
            return new ApplySetFilterCommand(this._document);
        }
    }
}
