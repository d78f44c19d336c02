/*
 * Sets an image item's picture and source path, either from a file the user picks in a dialog or
 * from a path passed to Execute(string). BeforeExecution opens the dialog only when no file was
 * supplied beforehand, and it keeps the loaded image and its path in the command. ExecutionBody
 * then pushes the path, the image and, when an image exists, its size onto the ImageDocument. Undo
 * is not supported.
 */
using Prism.Runtime.AES.Commands;
using Prism.Dravovex;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base;
using Prism.Runtime.AES;
using LanveRel.InformationSharing.Documents;

using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using Prism.Runtime.Common.Drawing;
using System.IO;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Load image command
    /// </summary>
    [CommandSettings(LoadImageCommand.Key, true, true)]
    public class LoadImageCommand : DocCommand
    {
        public LoadImageCommand(IContext document)
            : base(document)
        {
            SupportUndo = false;
        }

        public LoadImageCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = false;
        }

        public const string Key = "IMG_LoadImage";

        /// <summary>
        /// The BackImage setter stores a new Bitmap built from the given image, so the command
        /// holds its own bitmap rather than the caller's instance.
        /// </summary>
        private Image oNewImage = null;
        private string oImagePath = null;

        /// <summary>
        /// Only Execute(string) sets this. While it is true, BeforeExecution skips the file dialog
        /// because the path and image are already filled in.
        /// </summary>
        private bool oFileIsSet = false;

        public string BackImagePath
        {
            get
            {
                return oImagePath;
            }
            set
            {
                oImagePath = value;
            }
        }

        public Image BackImage
        {
            get
            {
                return oNewImage;
            }
            set
            {
                oNewImage = value == null ? null : new Bitmap(value);
            }
        }

        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);

            if (oFileIsSet)
            {
                return;
            }

            OpenFileDialog browseDialog = new OpenFileDialog();
            browseDialog.Multiselect = false;
            browseDialog.DefaultExt = ".jpg";
            // The filter has three entries: all supported formats, raster formats and metafiles.
            // FilterIndex is 1-based, so the dialog opens on the all-formats entry.
            browseDialog.Filter = "All image files (*.bmp,*.gif,*.jpg,*.jpeg,*.png,*.ico,*.emf,*.wmf)|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.ico;*.emf;*.wmf|Bitmap files (*.bmp,*.gif,*.jpg,*.jpeg,*.png,*.ico)|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.ico|Metafiles(*.emf,*.wmf)|*.emf;*.wmf";
            browseDialog.FilterIndex = 1;
            browseDialog.RestoreDirectory = true;                

            if (browseDialog.ShowDialog() == DialogResult.OK)
            {
                Image newImage = CommonDrawingFunctions.LoadImage(browseDialog.FileName);

                // LoadImage returns null for a file it cannot read as an image. The user is told,
                // the flag is cleared as when the dialog is dismissed, and no image is stored.
                if (newImage == null)
                {
                    MessageBox.Show(_env.GetEnvironmentWindow(), "The specified file is of unrecognized format.", "Invalid image file", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    cancel = false;
                }
                else
                {
                    BackImage = newImage;
                    BackImagePath = browseDialog.FileName;
                }
            }
            else
            {
                cancel = false;
            }

            browseDialog.Dispose();
        }

        public void Execute(string fileName)
        {
            // A missing file makes the call return without running the command.
            if (!File.Exists(fileName))
            {
                return;
            }

            oFileIsSet = true;

            BackImage = CommonDrawingFunctions.LoadImage(fileName);
            BackImagePath = fileName;

            base.Execute();
        }

        public override void ExecutionBody()
        {
            ImageDocument image = base.Document as ImageDocument;

            //Set the item's source
            image.SetImagePath(BackImagePath, true);

            image.SetImage(BackImage, true);

            // BackImage can be null when Execute(string) loaded a file LoadImage could not read,
            // so the size is only taken from a real image.
            if (BackImage != null)
            {
                image.SetSize(BackImage.Size, true);
            }
        }

        public override object Clone()
        {
            return new LoadImageCommand(_document);
        }
    }
}
