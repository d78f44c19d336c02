/*
 * Serializes an ImgDocument on top of the generic widget writer. The hash code and image type
 * become the hc and tp attributes, and the bitmap goes into an Image element. ImgDocumentReader
 * reads these back by the same names.
 */
using Prism.Runtime.AES.Documents;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace Prism.Service
{
    public class ImgDocumentWriter : WidgetXDocumentWriter<ImgDocument>
    {
        public ImgDocumentWriter(string ssid, ImgDocument document) : base(ssid, document)
        {
        }

        /// <summary>
        /// Gets the attributes of the document
        /// </summary>
        /// <param name="attributes">The attributes array.</param>
		protected override void GetAttributes(Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);

            var wx = WidgetX;

            // Null or empty values are left out rather than written blank. The reader's
            // TryGetValue then leaves the document's own value in place.
            if (!string.IsNullOrEmpty(wx.ImageHashCode))
            {
                attributes["hc"] = wx.ImageHashCode;
            }

            if (!string.IsNullOrEmpty(wx.ImageType))
            {
                attributes["tp"] = wx.ImageType;
            }
        }

        /// <summary>
        /// Serializes the custom data of the document.
        /// </summary>
        /// <param name="writer">The writer.</param>
        protected override void SerializeCustomData(XmlTextWriter writer)
        {
            base.SerializeCustomData(writer);
            System.Drawing.Image img;
            // No Image element is written when there is no bitmap, so the reader never sets the
            // Image property.
            if ((img = WidgetX.Image) != null)
            {
                writer.WriteStartElement("Image");
                img.WriteTo(writer);
                writer.WriteEndElement();
            }
        }
    }
}
