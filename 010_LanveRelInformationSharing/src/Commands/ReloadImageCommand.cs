using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using LanveRel.InformationSharing.Documents;

using System.IO;
using System.Windows.Forms;
using System.Drawing;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Reload image command
    /// </summary>
    [CommandSettings(ReloadImageCommand.Key, true, true)]
    public class ReloadImageCommand : DocCommand
    {
        public ReloadImageCommand(IContext document)
            : base(document)
        {
            SupportUndo = false;
            SupportUI = true;
        }

        public ReloadImageCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = false;
            SupportUI = true;
        }

        public const string Key = "IMG_ReloadImage";

        private Image oNewImage = null;

        public Image BackImage
        {
            get
            {
                return oNewImage;
            }
            set
            {
                // The loaded image is stored as a Bitmap copy.
                oNewImage = value == null ? null : new Bitmap(value);
            }
        }

        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);
            

            // Reads the path saved on the image element. No dialog is shown.
            string path = (base.Document as ImageDocument).ImagePath;

            if (!File.Exists(path))
            {                
                // The message shows the full path that could not be found.
                MessageBox.Show(path + " Could not be found.");
                cancel = false;
            }
        }

        public override void ExecutionBody()
        {
            // Loads again from the saved path. The result is kept on the command and is not
            // applied to the document here.
            BackImage = CommonDrawingFunctions.LoadImage((base.Document as ImageDocument).ImagePath);            
        }

        public override object Clone()
        {
            return new ReloadImageCommand(_document);
        }
    }
}
