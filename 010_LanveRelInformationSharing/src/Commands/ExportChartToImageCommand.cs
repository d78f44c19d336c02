/*
 * Holds the target path for exporting a chart as an image, with undo support off. Both
 * constructors start the path as an empty string, and the command's own execute, undo and redo
 * bodies do no work.
 */
using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
    #region ExportChartToImageCommand

    [CommandSettings("ExportChartToImage", true, true)]
    public class ExportChartToImageCommand : DocCommand
    {
        public ExportChartToImageCommand(IContext document) : base(document)
        {
            SupportUndo = false;
            // An unset path reads as an empty string rather than null.
            this.oExportPath = "";
        }

        public ExportChartToImageCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = false;
            this.oExportPath = "";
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

        public string ExportPath
        {
            get { return oExportPath; }
            set { oExportPath = value; }
        }

        #region data
        string oExportPath;
        #endregion
        public override Object Clone()
        {
            // The clone starts with an empty path again, so the path has to be set on it before
            // use.
            return new ExportChartToImageCommand(_document);
        }
    }

    #endregion
}
