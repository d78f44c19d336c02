/*
 * Carries a System.Drawing.Font for a chart's default font, with undo support off. Execute(Font)
 * stores the font and then runs the command, whose execute, undo and redo bodies are empty.
 * GetFont reads the stored font back.
 */
using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
    #region SetChartDefaultFontCommand

    [CommandSettings("SetChartDefaultFont", true, true)]
    public class SetChartDefaultFontCommand : DocCommand
    {
        System.Drawing.Font oFont;
        public SetChartDefaultFontCommand(IContext document) : base(document)
        {
            SupportUndo = false;
        }

        public SetChartDefaultFontCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = false;
        }

        public void Execute(System.Drawing.Font font)
        {
            // The font is stored before Execute, so GetFont already returns it during execution.
            // The command keeps a reference to the caller's font and does not dispose it.
            oFont = font;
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

        public System.Drawing.Font GetFont
        {
            get
            {
                return oFont;
            }
        }
        public override Object Clone()
        {
            // The clone does not copy the stored font, so its GetFont returns null until
            // Execute(Font) is called on it.
            return new SetChartDefaultFontCommand(_document);
        }
    }

    #endregion
}
