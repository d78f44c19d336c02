namespace LanveRel.InformationSharing.Commands
{
    using System.Xml.Serialization;
    using LanveRel.GridServices;
    using LanveRel.InformationSharing.Documents;
    using LanveRel.IntelliAppServices;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Common;

    /// <summary>
    /// Command to Clear a selection filter.
    /// </summary>
    [Prism.Runtime.AES.CommandSettings("ClearSetFilter", true, true)]
    public class ClearSetFilterCommand : Prism.Runtime.AES.Commands.DocCommand
    {
        /// <summary>
        /// undoFilterSet is read by Undo and Redo; nothing in this class assigns it.
        /// </summary>
        Prism.Libraries.QuestionComposition.Data.Sets.Set undoFilterSet;
        protected IDimension undoDimension;

        /// <summary>
        /// Initializes a new instance of ClearSetFilterCommand.
        /// </summary>
        public ClearSetFilterCommand(
            Prism.Runtime.AES.Documents.IContext document) : base(document)
        {
            // Set properties
            this.SupportUndo = false;
            // Undo is off, so the framework does not record this command in the undo history.
            this.SupportUI = true;
        }

        /// <summary>
        /// Initializes a new instance of ClearSetFilterCommand.
        /// </summary>
        public ClearSetFilterCommand(
            Prism.Runtime.AES.Documents.IContext document, object[] args) : base(document, args)
        {
            // Set properties
            this.SupportUndo = false;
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
            // The set to clear is found from the selection in the same way as in ApplySetFilter.
            Prism.Libraries.QuestionComposition.Data.Sets.Set targetSet = null;

            // Collect the set from the cell target
            if (gDoc.MembersDocument.MemberRanges.Count == 0)
            {
                // The selection is a Field Range
                if (gDoc.MembersDocument.FieldRanges[0] is DimensionFieldRange)
                {
                    // It is a dim filter
                    targetSet = gDoc.Report.FindSetByDimensionality((gDoc.MembersDocument.FieldRanges[0] as DimensionFieldRange).Dimensionality);
                }
                else if (!(gDoc.MembersDocument.FieldRanges[0] is DimensionFieldRange))
                {
                    // It is (All) or any Measure Formula
                    // The Filter Set is the Selected Member
                    LevelRange levelRange = gDoc.Report.Matrix.FindLevelRangeFromKey((gDoc.MembersDocument.FieldRanges[0] as FieldRange).Key);
                    // For (All) or a measure formula, the set is found through the level range's
                    // dimension.
                    targetSet = gDoc.Report.FindSetByDimensionality(levelRange.DimensionRange.Dimensionality);
                }
            }
            else
            {
                // The Members belong to an Field and arrive from another Dim
                // Which right now supports filters
                targetSet = gDoc.Report.FindSetByDimensionality((gDoc.MembersDocument.MemberRanges[0] as MemberRange).Member.ParentDimension);
            }

            // With no matching set the command does nothing.
            if (targetSet != null)
            {
                // Clear set

                //  Change the panels rather than the tables
                // Empty set
                ISlicer sl = SlicerBase.GetRootSlicer(targetSet.Slicer);
                // A new set on the root slicer with no selection is the cleared filter; it takes
                // the root slicer's caption.
                Prism.Libraries.QuestionComposition.Data.Sets.Set s2 = new Prism.Libraries.QuestionComposition.Data.Sets.Set(sl);
                s2.Caption = sl.Caption;

                // Find and update set
                WidgetPanel panel = null;

                // The panels are changed in place, without the copy that ApplySetFilter makes.
                WidgetPanel[] panels = gDoc.Panels;

                // Match on the root slicer's dimensionality.
                IDimension targetDim = sl.Dimensionality;
                bool added = false;
                panel = null;
                for (int p = 0; p < panels.Length; p++)
                {
                    panel = panels[p];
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
                                // Remove and insert at the same index so the set keeps its place
                                // in the panel.
                                panel.Sets.RemoveAt(s);
                                panel.Sets.Insert(s, s2);

                                // Continue to the next panel
                                break;
                            }
                        }
                    }

                    // Next panel
                    if (added)
                    {
                        // Only the first matching set is replaced.
                        break;
                    }
                }

                // Refresh TMD
                BatchUpdateWidgetDataCommand c_rgd = gDoc.CreateContextCommand("BatchUpdateWidgetData") as BatchUpdateWidgetDataCommand;
                c_rgd.SupportUndo = true;
                // Reload the data with the cleared set.
                c_rgd.Execute(panels, gDoc.DataSourceDID);
            }
        }

        /// <summary>
        /// This method is invoked when a command needs to use the opposite undo/redo state.
        /// </summary>
        public override void Undo()
        {
            base.Undo();
            GridDocument gDoc = _document as GridDocument;
            // Find the current set for the saved dimension, then apply a deep clone of the saved
            // set to it, so later edits do not change the saved copy.
            Prism.Libraries.QuestionComposition.Data.Sets.Set originalSet = gDoc.Report.FindSetByDimensionality(undoFilterSet.Dimensionality);
            gDoc.Report.ApplyFilterSet(originalSet, (undoFilterSet as IAssignable).DeepClone(true) as Prism.Libraries.QuestionComposition.Data.Sets.Set);
        }

        /// <summary>
        /// This method is invoked when a command needs to use the opposite undo/redo state.
        /// </summary>
        public override void Redo()
        {
            base.Redo();
            GridDocument gDoc = _document as GridDocument;
            // Redo clears the filter again on the saved set's dimension.
            gDoc.Report.ClearSetFilter((undoFilterSet as Prism.Libraries.QuestionComposition.Data.Sets.Set).Dimensionality);
        }

        /// <summary>
        /// Creates a logical copy of the object that called it.
        /// </summary>
        public override object Clone()
        {
            // The copy does not carry the saved undo state.
            ClearSetFilterCommand result = new ClearSetFilterCommand(_document);
            return result;
        }
    }
}
