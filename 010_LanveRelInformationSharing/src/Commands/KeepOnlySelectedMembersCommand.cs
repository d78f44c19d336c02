/*
 * Hides every member in the selected member's dimension that is not selected, so only the
 * selection stays visible. ExecutionBody takes the dimension from the first selected range and
 * walks that dimension's slicer range. It collects each unselected, non-empty member both as a
 * range to hide and as a member kept for undo. After hiding, CheckAndRefreshForSubTotals either
 * refreshes the whole grid, when the slicer has calculations above or below, or removes just the
 * hidden ranges. Undo shows the stored members again, and Redo hides them again and refreshes.
 */
#region Using directives

using System.Collections.Generic;
using ISet = Prism.Libraries.QuestionComposition.Data.Sets.ISet;
using System.Windows.Forms;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

using LanveRel.GridServices; 
using LanveRel.RepositoryServices;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager;
using Prism.Runtime.AES; 
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common.Resources;

using Prism.Runtime.Common.Collections;

#endregion


namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("KeepOnlySelectedMembers", true, true)]
    public class KeepOnlySelectedMembersCommand : ManipulateDataCommand
    {
        #region Construction/Destruction

        protected MemberCollection undoListOfMembersToHide;

        public KeepOnlySelectedMembersCommand(IContext document) 
            : base(document)
        {
            this.SupportUndo = true;
        }

        public KeepOnlySelectedMembersCommand(IContext document, object[] args) 
            : base(document, args)
        {
            this.SupportUndo = true;
        }

        #endregion

        #region Command implementation

        public override void ExecutionBody()
        {
            GridDocument theDocument = this._document as GridDocument;
       
            // Requires at least one selected range, and the first one must be a MemberRange. Its
            // dimension decides which slicer range is scanned.
            MemberRange currentMemberRange = theDocument.MembersDocument.MemberRanges[0] as MemberRange;
            IDimension actualDimension = (currentMemberRange.Member as IMemberExpression).ParentDimension;
            ISet currentSet = theDocument.Report.FindSetByDimensionality(actualDimension);
            // Rebuilt on each run, so undo reflects only the latest execution.
            undoListOfMembersToHide = new MemberCollection();

            SlicerRange actualSlicerRange =
                theDocument.Report.Matrix.SlicerRanges.FindSlicerRangeByDimensionality(actualDimension);

            
            MemberRangeCollection listOfMembersToHide = new MemberRangeCollection();
            // Example: a slicer range with members A, B and C, where only B is selected and none
            // is empty, hides A and C and records both for undo.
            for (int m = 0; m < actualSlicerRange.Children.Count; m++)
            {
                currentMemberRange = actualSlicerRange.Children[m] as MemberRange;
                if (!currentMemberRange.Selected &&
                    !(currentMemberRange.Member is EmptyMember))
                {
                    listOfMembersToHide.Add(currentMemberRange);
                    undoListOfMembersToHide.Add(currentMemberRange.Member);
                }
            }

            theDocument.Report.HideMembers(listOfMembersToHide );
            CheckAndRefreshForSubTotals(listOfMembersToHide);
            
        }

        /// <summary>
        /// The dimension comes from the first hidden member that is neither empty nor calculated.
        /// If none qualifies, it stays null.
        /// </summary>
        private void CheckAndRefreshForSubTotals(MemberRangeCollection listOfMembersToHide)
        {
            GridDocument theDocument = this.Document as GridDocument;
            IDimension actualDimension = null;
            MemberRange currentMemberRange = null; 
            IMember currentMember = null; 

            for (int i = 0; i < listOfMembersToHide.Count; i++)
            {
                if (listOfMembersToHide[i] is MemberRange)
                {
                    currentMemberRange = listOfMembersToHide[i] as MemberRange; 
                    currentMember = currentMemberRange.Member;

                    if (!(currentMember is EmptyMember) && !(currentMember is CalculatedMember))
                    {
                        actualDimension = (currentMember as IMemberExpression).ParentDimension;
                        break;
                    }
                }
            }

            SlicerRange actualSlicerRange =
                theDocument.Report.Matrix.SlicerRanges.FindSlicerRangeByDimensionality(actualDimension);

            // When the slicer carries calculations above or below its members, the grid gets a
            // full forced refresh instead of having the ranges removed.
            if (actualSlicerRange != null &&
               ((actualSlicerRange.Slicer.CalculationsBelow != null &&
               actualSlicerRange.Slicer.CalculationsBelow.Count > 0) || 
               (actualSlicerRange.Slicer.CalculationsAbove != null &&
               actualSlicerRange.Slicer.CalculationsAbove.Count > 0)))
            {
                (new RefreshGridCommand(theDocument) { SupportUndo = false }).Execute(true); 
            }
            else
            {
                // Removal passes false here, while HideSelectedMembersCommand passes true. A false
                // result detaches report_MetaDataModified and runs FreezeGridView with false.
                bool successful =
                    theDocument.Report.RemoveMembers(listOfMembersToHide, false);

                if (successful == false)
                {
                    theDocument.Report.MetaDataModified -=
                        new LanveRel.GridServices.Report.ReportMetaDataModifiedEventHandler(report_MetaDataModified);
                    FreezeGridViewCommand ctxFreezer = theDocument.CreateContextCommand("FreezeGridView") as FreezeGridViewCommand;
                    ctxFreezer.Execute(false);
                }
            }
        }

        public override void Undo()
        {
            base.Undo();

            GridDocument theDocument = this._document as GridDocument;

            // Undo shows the members again without refreshing the grid, while Redo always
            // refreshes.
            if (undoListOfMembersToHide != null && undoListOfMembersToHide.Count > 0)
            {
                theDocument.Report.ShowMembers(undoListOfMembersToHide);
            }
        }

        public override void Redo()
        {
            base.Redo();

            GridDocument theDocument = this._document as GridDocument;
 
            if (undoListOfMembersToHide != null && undoListOfMembersToHide.Count > 0)
            {
                theDocument.Report.HideMembers(undoListOfMembersToHide);
            }

            (new RefreshGridCommand(theDocument) { SupportUndo = false }).Execute(true);
        }
        #endregion

        public override object Clone()
        {
            KeepOnlySelectedMembersCommand command = 
                new KeepOnlySelectedMembersCommand(this._document);
            return command;
        }

    }
}
