/*
 * Collapses member ranges in the grid document's report and refreshes the grid, with undo and
 * redo. The ranges come from Execute(MemberRange[]) or the MemberRanges property. When none are
 * given, ExecutionBody copies the current selection into the field, so the stored ranges are what
 * Undo and Redo later act on. Undo runs an ExpandMemberCommand and Redo a CollapseMemberCommand
 * over those same ranges, each with SupportUndo off.
 */
#region Using directives

using LanveRel.GridServices; 

using Prism.Runtime.AES; 
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;

#endregion

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("CollapseMember", true, true)]
    public class CollapseMemberCommand : ManipulateDataCommand
    {
        #region Members

        private MemberRange[] memberRanges; 

        #endregion

        #region Construction/Destruction

        public CollapseMemberCommand(IContext document) 
            : base(document)
        {
            this.SupportUndo = true;
        }

        public CollapseMemberCommand(IContext document, object[] args) 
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

            // The selection is copied here rather than read at undo time, so undo stays tied to
            // what was collapsed even if the selection changes later. An empty selection gives an
            // empty array.
            if (memberRanges == null)
            {
                memberRanges = new MemberRange[theDocument.MembersDocument.MemberRanges.Count];
                for (int i = 0; i < theDocument.MembersDocument.MemberRanges.Count; i++)
                {
                    memberRanges[i] = theDocument.MembersDocument.MemberRanges[i] as MemberRange;
                }
            }

            theDocument.Report.CollapseMembers(memberRanges);

            (theDocument.CreateContextCommand("RefreshGrid") as RefreshGridCommand).Execute(true);
        }

        public override void Undo()
        {
            (new ExpandMemberCommand(this.Document)
            {
                MemberRanges = this.MemberRanges,
                SupportUndo = false
            }).Execute();
             
        }

        public override void Redo()
        {
            (new CollapseMemberCommand(this.Document)
            {
                MemberRanges = this.MemberRanges,
                SupportUndo = false
            }).Execute();
            
        }

        #endregion

        /// <summary>
        /// The copy shares the same ranges array.
        /// </summary>
        public override object Clone()
        {
            CollapseMemberCommand command = new CollapseMemberCommand(this._document);
            command.MemberRanges = this.MemberRanges;
            return command;
        }

        #region Public properties

        public MemberRange[] MemberRanges
        {
            get { return memberRanges; }
            set { memberRanges = value; }
        }
        #endregion
    }
}
