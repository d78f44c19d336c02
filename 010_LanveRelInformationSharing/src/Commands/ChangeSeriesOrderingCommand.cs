/*
 * Defines the "ChangeSeriesOrdering" document command with undo support off and UI support on; it
 * carries no data and its own body does nothing.
 */
using System;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
    #region ChangeSeriesOrderingCommand

    [CommandSettings("ChangeSeriesOrdering", true, true)]
    public class ChangeSeriesOrderingCommand : DocCommand
    {
        public ChangeSeriesOrderingCommand(IContext document) : base(document)
        {
            SupportUndo = false;
            SupportUI = true;
        }

        public ChangeSeriesOrderingCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = false;
            SupportUI = true;
        }

        public override void ExecutionBody()
        {
        }

        public override Object Clone()
        {
            return new ChangeSeriesOrderingCommand(_document);
        }

        #region Data

        /// <summary>
        /// Holds the same name given to CommandSettings above, so code can refer to the command
        /// without repeating the literal. The two must stay equal.
        /// </summary>
        public const string key = "ChangeSeriesOrdering";

        #endregion
    }

    #endregion
}
