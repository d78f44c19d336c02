/*
 * Hides grid members in the report, either an explicit range collection or the current selection,
 * with undo and redo. Execute and SilentExecute store a clone of the given ranges and start the
 * base execution. ExecutionBody turns the ranges into a member list, which is both what gets
 * hidden and what Undo shows again. Redo hides that same list and then calls
 * CheckAndRefreshForSubTotals. That method asks the report to remove the selected ranges; when
 * removal fails, it detaches the metadata handler and runs FreezeGridView with false.
 */
#region Using directives

using System;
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
    [CommandSettings("HideSelectedMembers", true, true)]
    public class HideSelectedMembersCommand : ManipulateDataCommand
    {
        #region Construction/Destruction
        /// <summary>
        /// Clone of the ranges passed to Execute or SilentExecute. It is null when the command runs
        /// without them.
        /// </summary>
        private MatrixRangeCollection membersToHide;
        /// <summary>
        /// Members hidden by the first run. Once set, later runs of ExecutionBody skip hiding, and
        /// Undo and Redo reuse this list.
        /// </summary>
        private  MemberCollection undoListOfMembersToHide;
        private bool alreadyRefreshed;

        public HideSelectedMembersCommand(IContext document) 
            : base(document)
        {
            this.SupportUndo = true;
            this.SupportUI = true; //so that the ui can set the seAction to spMembers to prepare file for saving later
        }

        public HideSelectedMembersCommand(IContext document, object[] args) 
            : base(document, args)
        {
            this.SupportUndo = true;
            this.SupportUI = true; //so that the ui can set the seAction to spMembers to prepare file for saving later
        }
        #endregion

        #region Command implementation

        public override void ExecutionBody()
        {
            GridDocument theDocument = this._document as GridDocument;

            // A non-null list means this instance has already hidden its members, so ExecutionBody
            // only signals completion.
            if (undoListOfMembersToHide == null) //we didn't redo
            {
                // The selection is hidden only when no explicit member list was passed in. A list
                // passed to Execute is hidden instead of the selection.
                MatrixRangeCollection ranges = membersToHide;
                if (ranges == null || ranges.Count == 0)
                {
                    ranges = theDocument.MembersDocument.MemberRanges;
                }

                // Sized to the range count. Entries that are not MemberRange are skipped, so the
                // list can end up shorter.
                undoListOfMembersToHide = new MemberCollection(ranges.Count);

                for (int i = 0; i < ranges.Count; i++)
                {
                    MemberRange range = ranges[i] as MemberRange;
                    if (range != null)
                    {
                        undoListOfMembersToHide.Add(range.Member);
                    }
                }

                theDocument.Report.HideMembers(undoListOfMembersToHide);
            }

            // Completion is signalled in both cases, including when nothing new was hidden.
            this.TriggerExecutionFinished(); 
        }

        public void Execute(MatrixRangeCollection membersToHide)
        {
            // Cloning means later changes to the caller's collection do not alter what this
            // command hides.
            this.membersToHide = membersToHide.Clone() as MemberRangeCollection;
            base.Execute();
        }

        public void SilentExecute(MatrixRangeCollection membersToHide)
        {
            this.membersToHide = membersToHide.Clone() as MemberRangeCollection;
            base.SilentExecute();
        }
        public override void Undo()
        {
            base.Undo();

            //Need to force a refresh on the matrix and the SlicerRanges in the Report 
            GridDocument theDocument = this._document as GridDocument;

            // Only a non-empty list is shown again and followed by a forced grid refresh. An empty
            // list leaves the grid as it is.
            if (undoListOfMembersToHide != null && undoListOfMembersToHide.Count > 0)
            {
                theDocument.Report.ShowMembers(undoListOfMembersToHide);
                new RefreshGridCommand(theDocument) { SupportUndo = false }.Execute(true); 
            }
        }

        public override void Redo() 
        {
            base.Redo();

            GridDocument theDocument = this._document as GridDocument;
            HideSelectedMembersCommand command = theDocument.CreateContextCommand("HideSelectedMembers") as HideSelectedMembersCommand;

            if (undoListOfMembersToHide != null && undoListOfMembersToHide.Count > 0)
            {
                theDocument.Report.HideMembers(undoListOfMembersToHide);
            }

            CheckAndRefreshForSubTotals();
        }

        /// <summary>
        /// Takes the dimension of the first selected non-empty member and looks up its slicer
        /// range. It then asks the report to remove the selected ranges, with true as the second
        /// argument. A false result detaches report_MetaDataModified from the report and runs
        /// FreezeGridView with false.
        /// </summary>
        private void CheckAndRefreshForSubTotals()
        {
            GridDocument theDocument = this.Document as GridDocument;
            IDimension actualDimension = null;
            IMember currentMember = null;

            // EmptyMember placeholders are passed over. If every entry is empty or is not a
            // MemberRange, the dimension stays null.
            for (int i = 0; i < theDocument.MembersDocument.MemberRanges.Count; i++)
            {
                if (theDocument.MembersDocument.MemberRanges[i] is MemberRange)
                {
                    currentMember = (theDocument.MembersDocument.MemberRanges[i] as MemberRange).Member;

                    if (!(currentMember is EmptyMember))
                    {
                        actualDimension = (currentMember as IMemberExpression).ParentDimension;
                        break;
                    }
                }
            }

            SlicerRange actualSlicerRange =
                theDocument.Report.Matrix.SlicerRanges.FindSlicerRangeByDimensionality(actualDimension);

            bool successful = 
                theDocument.Report.RemoveMembers(theDocument.MembersDocument.MemberRanges, true);
            
            if (successful == false)
            {
                theDocument.Report.MetaDataModified -= 
                    new LanveRel.GridServices.Report.ReportMetaDataModifiedEventHandler(report_MetaDataModified);
                FreezeGridViewCommand ctxFreezer = theDocument.CreateContextCommand("FreezeGridView") as FreezeGridViewCommand; 
                ctxFreezer.Execute(false);
            }
        }

        #endregion

        #region Public properties

        public bool AlreadyRefreshed
        {
            get { return alreadyRefreshed; }
        }
        #endregion

        #region Icloneable Members

        public override object Clone()
        {
            HideSelectedMembersCommand command = new HideSelectedMembersCommand(this._document);
            return command;
        }

        #endregion
    }
}
