/*
 * Document that holds an Image. When a non-null image is assigned, it fills in ImageType, and for
 * a Bitmap the ImageHashCode, but only if those are still empty. Disposing the document runs the
 * base disposal and then disposes and clears the image.
 */
using System.Xml.Serialization;
using LanveRel.IntelliAppServices.Data;
using System.Drawing;
using Prism.Runtime.AES.Documents;

namespace Prism.Service
{
    [NotDataBound]
    public class ImgDocument : WidgetDocumentX
    {
        private Image _image;

        public ImgDocument(string title, IContext parent)
            : base(title, parent)
        {

        }

        public ImgDocument(IContext parent)
            : this(string.Empty, parent)
        {

        }
        public ImgDocument(IContext parent, string did)
            : base(parent, did)
        {

        }

        public string ImageType { get; set; }
        public string ImageHashCode { get; set; }
        public Image Image
        {
            get { return _image; }
            set
            {
                _image = value;

                // Only empty values are derived, so any type or hash already present is kept.
                // Assigning null leaves both properties as they were.
                if (_image != null)
                {
                    if (string.IsNullOrEmpty(ImageType))
                    {
                        ImageType = _image.GetImageType();
                    }

                    if (_image is Bitmap && string.IsNullOrEmpty(ImageHashCode))
                    {
                        ImageHashCode = ((Bitmap)_image).GetHash();
                    }
                }
            }
        }
        public override void Dispose()
        {
            base.Dispose();
            // Setting Image to null goes through the setter, which does nothing more when the
            // value is null.
            if (Image != null)
            {
                Image.Dispose();
                Image = null;
            }
        }
    }
}
