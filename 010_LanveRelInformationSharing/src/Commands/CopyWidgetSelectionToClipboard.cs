/*
 * A widget command registered under Widget_CopySelectionToClipboard with undo turned off. Its
 * execution body is empty, so running it changes no document state.
 */
using System.Windows.Forms;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, CommandSettingsAttribute.RegisterIn.PackageManager, CommandSettingsAttribute.ClearMrbOnExecut.Yes)]
    public class CopyWidgetSelectionToClipboard : DocCommand
    {
        public const string Key = "Widget_CopySelectionToClipboard";
        public CopyWidgetSelectionToClipboard(IContext document)
            : base(document)
        {
            SupportUndo = false;
        }

        public CopyWidgetSelectionToClipboard(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = false;
        }

        public override void ExecutionBody()
        {   
        }

        /// <summary>
        /// The clone is a new command bound to the same document. There are no other fields to
        /// carry over.
        /// </summary>
        public override object Clone()
        {
            return new CopyWidgetSelectionToClipboard(_document);
        }
    }
}
