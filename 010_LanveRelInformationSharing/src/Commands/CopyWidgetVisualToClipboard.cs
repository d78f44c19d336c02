/*
 * Places a bitmap on the Windows Forms clipboard through a static helper. The registered command
 * shows the hourglass while it runs, has undo off and has an empty execution body.
 */
using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.AES;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, CommandSettingsAttribute.RegisterIn.PackageManager, CommandSettingsAttribute.ClearMrbOnExecut.Yes)]
    public class CopyWidgetVisualToClipboard : DocCommand
    {
        public const string Key = "Widget_CopyVisualToClipboard";
        public CopyWidgetVisualToClipboard(IContext document) : base(document)
        {
            SupportUndo = false;
            this.ShowHourGlass = true;
        }
        public CopyWidgetVisualToClipboard(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = false;
            this.ShowHourGlass = true;
        }

        /// <summary>
        /// A null image returns early and leaves the clipboard unchanged. Otherwise the bitmap is
        /// stored in the Bitmap clipboard format.
        /// </summary>
        public static void CopyToClipboard(Bitmap image)
        {
            if (image == null)
            {
                return;
            }

            Clipboard.SetData(System.Windows.Forms.DataFormats.Bitmap, image);
        }

        public override void ExecutionBody()
        {
        }

        public override object Clone()
        {
            return new CopyWidgetVisualToClipboard(_document);
        }
    }
}
