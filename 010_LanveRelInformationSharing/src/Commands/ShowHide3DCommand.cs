/*
 * Carries a show or hide 3D flag for a chart with undo support off. Execute(bool) stores the flag
 * and then runs the command, whose execute, undo and redo bodies are empty, and ShowHide3D reads
 * the flag back.
 */
using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
namespace LanveRel.InformationSharing.Commands
{
    #region ShowHide3DCommand

    [CommandSettings("ShowHide3D", true, true)]
    public class ShowHide3DCommand : DocCommand
    {
        public ShowHide3DCommand(IContext document) : base(document)
        {
            SupportUndo = false;
        }

        public ShowHide3DCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = false;
        }

        public void Execute(bool check)
        {
            // The flag is stored before Execute, so ShowHide3D already reflects it while the
            // command runs.
            oShowHide3D = check;
            Execute();
        }

        public override void ExecutionBody()
        {
        }
        public override void Undo()
        {
        }

        public override void Redo()
        {
        }

        /// <summary>
        /// Starts false, so the parameterless Execute on a fresh instance reports false.
        /// </summary>
        bool oShowHide3D = false;
        public bool ShowHide3D
        {
            get { return oShowHide3D; }
        }
        #region Data

        public const string key = "ShowHide3D";

        #endregion

        public override Object Clone()
        {
            // The clone does not copy the flag and starts at false.
            return new ShowHide3DCommand(_document);
        }
    }

    #endregion
}
