/*
 * Expands member ranges in the grid document's report, optionally into a given slicer, then forces
 * a grid refresh, with undo and redo. A non-empty ranges array passed in is expanded directly.
 * Otherwise the current selection is copied into the field and expanded, through ExpandSlicer when
 * one is set. Undo collapses the stored ranges and Redo expands them again, each followed by a
 * forced RefreshGrid. For that reason the stored array has to match the ranges that were actually
 * expanded.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers; 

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
    [CommandSettings("ExpandMember", true, true)]
    public class ExpandMemberCommand : ManipulateDataCommand
    {
        #region Members

        private MemberRange[] memberRanges;
        private ISlicer expandSlicer; 

        #endregion

        #region Construction/Destruction

        public ExpandMemberCommand(IContext document) 
            : base(document)
        {
            this.SupportUndo = true;
        }

        public ExpandMemberCommand(IContext document, object[] args) 
            : base(document, args)
        {
            this.SupportUndo = true;
        }
        #endregion

        #region Public methods

        public void Execute(MemberRange[] memberRanges)
        {
            this.memberRanges = memberRanges; 
            this.Execute(); 
        }

        #endregion

        #region Command implementation

        public override void ExecutionBody()
        {
            GridDocument theDocument = this._document as GridDocument;

            // Snapshots the document's panels into originalPanels before the expansion changes
            // anything.
            originalPanels = new WidgetPanel[theDocument.Panels.Length];
            theDocument.Panels.CopyTo(originalPanels, 0); 
            
            // Example: Execute with two ranges expands exactly those two and leaves the selection
            // unused.
            if (memberRanges != null && memberRanges.Length > 0)
            {
                theDocument.Report.ExpandMembers(memberRanges);
            }
            else
            {
                // A null or empty array is filled from the selection so that Undo and Redo act on
                // the same ranges.
                if (memberRanges == null || memberRanges.Length == 0)
                {
                    memberRanges = new MemberRange[theDocument.MembersDocument.MemberRanges.Count];
                    for (int i = 0; i < theDocument.MembersDocument.MemberRanges.Count; i++)
                    {
                        memberRanges[i] = theDocument.MembersDocument.MemberRanges[i] as MemberRange; 
                    }
                }

                // Without a slicer, the live selection is expanded. Its count matches the array
                // just copied from it, so the inner else branch only runs with an empty array.
                if (expandSlicer == null)
                {
                    //Here we need to make the current selected members expanded;
                    if (theDocument.MembersDocument.MemberRanges.Count > 0)
                    {
                        theDocument.Report.ExpandMembers(theDocument.MembersDocument.MemberRanges);
                    }
                    else
                    {
                        theDocument.Report.ExpandMembers(memberRanges);
                    }
                }
                else
                {
                    // With a slicer, the slicer's caption is set first, and then the selection is
                    // expanded into that slicer with true as the extra argument.
                    expandSlicer.Caption = "Drilled members";
                    theDocument.Report.ExpandMembers(theDocument.MembersDocument.MemberRanges,
                        expandSlicer, true);
                }
            }

            // The refresh runs with undo off and true passed to Execute, the same argument Undo
            // and Redo pass.
            RefreshGridCommand ctxRefresh = theDocument.CreateContextCommand("RefreshGrid") as RefreshGridCommand;
            ctxRefresh.SupportUndo = false; 
            ctxRefresh.Execute(true); 
        }

        public override void Undo()
        {
            //Need to force a refresh on the matrix and the SlicerRanges in the Report 
            GridDocument theDocument = this._document as GridDocument;

            // Undo collapses only the stored memberRanges and does not refer to ExpandSlicer.
            theDocument.Report.CollapseMembers(memberRanges);

            (theDocument.CreateContextCommand("RefreshGrid") as RefreshGridCommand).Execute(true); 
        }

        public override void Redo()
        {
            //Need to force a refresh on the matrix and the SlicerRanges in the Report 
            GridDocument theDocument = this._document as GridDocument;

            theDocument.Report.ExpandMembers(memberRanges);
            
            (theDocument.CreateContextCommand("RefreshGrid") as RefreshGridCommand).Execute(true); 
        }

        #endregion

        #region Icloneable Members

        /// <summary>
        /// The copy keeps the ranges but not ExpandSlicer, so a clone expands without a slicer.
        /// </summary>
        public override object Clone()
        {
            ExpandMemberCommand command = new ExpandMemberCommand(this._document);
            command.MemberRanges = this.MemberRanges;
            return command;
        }

        #endregion

        #region Public properties

        public MemberRange[] MemberRanges
        {
            get { return memberRanges; }
            set { memberRanges = value; }
        }

        public ISlicer ExpandSlicer 
        { 
            get { return expandSlicer; }
            set { expandSlicer = value; }
        }
        #endregion
    }
}
