/*
 * Opens a dialog that lists the members already hidden in one dimension and applies the user's
 * changes to the report. ExecutionBody picks the dimension from the first selected member, or from
 * the first selected field range when no member is selected. It gathers that slicer's excluded
 * members as ranges and passes them to FrmHiddenMembers. On OK with changes, it takes the dialog's
 * hidden and visible ranges and shows the visible ones; otherwise it turns undo off. Undo hides
 * the shown ranges again together with the hidden ones, Redo shows them again, and both act only
 * when the dialog reported changes.
 */
#region Using directives

using System;
using System.Collections.Generic;
using ISet = Prism.Libraries.QuestionComposition.Data.Sets.ISet;
using System.Windows.Forms;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;

using LanveRel.GridServices; 
using LanveRel.RepositoryServices;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Dialogs;
using LanveRel.InformationSourceManager;
using Prism.Runtime.AES; 
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents; 
using Prism.Runtime.Common.Resources;

using Prism.Runtime.Common.Collections;

#endregion


namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("ManageHiddenMembers", true, true)]
    public class ManageHiddenMembersCommand : ManipulateDataCommand
    {
        #region Members

        protected MemberCollection undoMembersToHide;
        protected MemberCollection undoMembersToShow;

        /// <summary>
        /// Copied from the dialog after it closes. Undo and Redo do nothing while it is false.
        /// </summary>
        protected bool hiddenMembersModified; 

        /// <summary>
        /// Filled in ExecutionBody with ranges for the slicer's excluded members before the dialog
        /// opens. On OK with changes it is replaced by the dialog's hidden ranges.
        /// </summary>
        private MatrixRangeCollection membersToHide = new MatrixRangeCollection(); 
        private MatrixRangeCollection membersToShow = new MatrixRangeCollection(); 

        #endregion

        #region Construnction

        public ManageHiddenMembersCommand(IContext document) 
            : base(document)
        {
            this.SupportUndo = true;
            this.SupportUI = true; //so that the ui can set the seAction to spMembers to prepare file for saving later
        }

        public ManageHiddenMembersCommand(IContext document, object[] args)  
            : base(document, args)
        {
            this.SupportUndo = true;
            this.SupportUI = true; //so that the ui can set the seAction to spMembers to prepare file for saving later
        }
        #endregion

        #region Methods
        public override void ExecutionBody()
        {
            GridDocument theDocument = this._document as GridDocument;
            IDimension actualDimension = null;
            // With neither member ranges nor field ranges selected, the dimension stays null and
            // the lookups below run with null.
            if (theDocument.MembersDocument.MemberRanges.Count > 0)
            {
                actualDimension = ((theDocument.MembersDocument.MemberRanges[0] as MemberRange).Member as IMemberExpression).ParentDimension;
            }
                
            else if (theDocument.MembersDocument.FieldRanges.Count > 0)
            {
                FieldRange actualFieldRange = 
                    theDocument.MembersDocument.FieldRanges[0] as FieldRange;
                actualDimension = theDocument.Report.Matrix.FindDimensionFromFieldRange(
                    actualFieldRange);
            }

            SlicerRange actualSlicerRange =
                theDocument.Report.Matrix.SlicerRanges.FindSlicerRangeByDimensionality(actualDimension);

            ISlicer actualSlicer =
                theDocument.Report.FindSetByDimensionality(actualDimension).Slicer;

            IMember currentMember = null;
            MemberRange currentMemberRange = null;
            MemberRange originalMemberRange = null; 

            
            // A non-empty member range is looked for first, so that ranges built below take its
            // direction. If every child is empty the first child is used, and with no children the
            // reference stays null.
            for (int m = 0; m < actualSlicerRange.Children.Count; m++)
            {
                currentMemberRange = actualSlicerRange.Children[m] as MemberRange;
                if (!(currentMemberRange.Member is EmptyMember))
                {
                    originalMemberRange = currentMemberRange;
                    break;
                }
            }
            if (originalMemberRange == null && actualSlicerRange.Children.Count > 0)
            {
                originalMemberRange = actualSlicerRange.Children[0] as MemberRange;
            }

            //already hidden memebers
            for (int n = 0; n < actualSlicer.MembersToExclude.Count; n++)
            {
                currentMember = actualSlicer.MembersToExclude[n];
                // An excluded member found among the slicer range's children reuses that range.
                // Any other gets a new MemberRange in the direction found above.
                currentMemberRange = actualSlicerRange.Children[currentMember.UniqueName] as MemberRange;
                if (currentMemberRange != null)
                {
                    this.membersToHide.Add(currentMemberRange);
                }
                else
                {
                    currentMemberRange = new MemberRange(currentMember, originalMemberRange.Direction);
                    this.membersToHide.Add(currentMemberRange);
                }
            }

            FrmHiddenMembers frm = null;

            {
                // The dialog receives the collection of hidden ranges built above.
                frm = new FrmHiddenMembers(this.membersToHide, theDocument); 
                DialogResult dr = frm.ShowDialog();

                this.hiddenMembersModified = frm.HiddenMembersModified;

                // Cancel, or OK without changes, goes to the else branch.
                if (dr.Equals(DialogResult.OK) && frm.HiddenMembersModified)
                {
                    ISet currentSet = theDocument.Report.FindSetByDimensionality(actualDimension);

                    MemberCollection currentHiddenMembers = new MemberCollection();

                    undoMembersToHide =
                        this.membersToHide.Clone() as MemberCollection;

                    this.membersToShow = this.membersToShow.Clone() as MatrixRangeCollection; 

                    // The stored collections are replaced by the dialog's result, so Undo and Redo
                    // work on the final hidden and visible sets.
                    this.membersToHide = frm.GetHiddenMemberRanges();
                    this.membersToShow = frm.GetVisibleMemberRanges();

                        bool success = false;
                        // Nothing is shown when the visible list is empty. In that case success
                        // stays false and the branch below runs FreezeGridView too.
                        if (this.membersToShow.Count > 0)
                        {
                            success = theDocument.Report.ShowMembers(this.membersToShow);
                        }

                        if (success == false)
                        {
                            // When showing fails or nothing was shown, report_MetaDataModified is
                            // detached and FreezeGridView runs with false, the same steps as the
                            // cancel path.
                            theDocument.Report.MetaDataModified -= new LanveRel.GridServices.Report.ReportMetaDataModifiedEventHandler(report_MetaDataModified);
                            FreezeGridViewCommand ctxFreezer = theDocument.CreateContextCommand("FreezeGridView") as FreezeGridViewCommand;
                            ctxFreezer.Execute(false);
                        }
                }
                else
                {
                    this.SupportUndo = false; //No need to execute since nothing was modified
                    theDocument.Report.MetaDataModified -= new LanveRel.GridServices.Report.ReportMetaDataModifiedEventHandler(report_MetaDataModified);
                    FreezeGridViewCommand ctxFreezer = theDocument.CreateContextCommand("FreezeGridView") as FreezeGridViewCommand;
                    ctxFreezer.Execute(false);
                }

                // The form is disposed on both paths after its results have been read.
                frm.Dispose();
            }

        }

        /// <summary>
        /// The given collection becomes the starting list. ExecutionBody then adds the slicer's
        /// excluded members to it before opening the dialog.
        /// </summary>
        public void Execute(MemberRangeCollection membersToHide)
        {
            this.membersToHide = membersToHide;
            this.Execute();
        }

        public void SilentExecute(MemberRangeCollection membersToHide)
        {
            this.membersToHide = membersToHide;
            this.SilentExecute();
        }
        public override void Undo()
        {
            if (this.hiddenMembersModified)
            {
                GridDocument doc = this._document as GridDocument;
                for (int i = 0; i < this.membersToShow.Count; i++)
                {
                    // Merges each shown range into the hidden list by key, skipping any already
                    // present, so one HideMembers call hides both sets.
                    if (!this.membersToHide.ContainsKey(this.membersToShow[i].Key))
                    {
                        this.membersToHide.Add(this.membersToShow[i]); 
                    }
                }

                doc.Report.HideMembers(this.membersToHide);
                (new RefreshGridCommand(doc) { SupportUndo = false }).Execute(true); 
            }
        }
        public override void Redo()
        {
            if (this.hiddenMembersModified)
            {
                GridDocument doc = this._document as GridDocument;

                // Redo shows only the visible list and does not reapply the hidden list.
                doc.Report.ShowMembers(this.membersToShow);
                (new RefreshGridCommand(doc) { SupportUndo = false }).Execute(true);
            }
        }

        #endregion

        #region Public properties
        public MatrixRangeCollection MembersToHide
        {
            get { return this.membersToHide; }
        }

        public MatrixRangeCollection MembersToShow
        {
            get { return this.membersToShow; }
        }

        public bool HiddenMembersModified
        {
            get { return hiddenMembersModified; }
        }

        #endregion

        #region Icloneable Members

        public override object Clone()
        {
            ManageHiddenMembersCommand command = new ManageHiddenMembersCommand(this._document);
            return command;
        }

        #endregion
    }
}
