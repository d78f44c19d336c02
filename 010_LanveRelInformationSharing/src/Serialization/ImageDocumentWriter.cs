/*
 * Writes an ImageDocument as XML in the layout ImageDocumentReader expects. GetAttributes always
 * adds the tooltip, and adds the hash and type only when set. serializeObject then writes required
 * values, custom data and optional history in that order. serializeRequiredValues emits
 * AppearanceType, HasImage and, only when an image exists, its Base64 data and path, followed by
 * the theme. The reader finds each field by scanning forward in exactly this order.
 */
using System;
using System.Collections.Generic;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Documents;
using System.Xml;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using LanveRel.InformationSharing;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// Creates an output similar to:
    /// <ImageDocument did="ImageDocument8e0c95aa-9f51-4a33-9339-5dc3540c05d9">
    ///    <Documentation/>
    ///    <Tag/>
    ///    <Description/>
    ///    <Theme>
    ///        <ThemeId i="manhattanImage" />
    ///    </Theme>
    ///    <Id>ImageDocument</Id>
    /// </ImageDocument>
    /// </summary>
    public class ImageDocumentWriter : ElementDocumentWriter
    {
        /// <summary>
        /// Attribute name that the reader's SetAttributes looks up.
        /// </summary>
        public const string TooltipAtt = "TTIP";

        public ImageDocumentWriter(string ssid, ImageDocument document)
            : base(ssid, document, true)
        {
            // The reader only handles elements whose name equals this value.
            this.StartElement = "ImageDocument";
        }

        public ImageDocumentWriter(string ssid, ImageDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
            this.StartElement = "ImageDocument";
        }

        protected override void GetAttributes(Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);

            ImageDocument doc = this.ObjectToWrite as ImageDocument;
            attributes.Add(TooltipAtt, doc.TooltipMarkup);
            // An empty hash or type is omitted, and the reader then derives it from the image when
            // one is present.
            if (!string.IsNullOrEmpty(doc.ImageHashCode))
                attributes.Add("hc", doc.ImageHashCode);
            if (!string.IsNullOrEmpty(doc.ImageType))
                attributes.Add("tp", doc.ImageType);
        }

        protected override void serializeObject(XmlTextWriter xtw)
        {
            this.serializeRequiredValues(xtw);
            this.SerializeCustomData(xtw);
            if (this.ShouldSerializeHistory)
                this.serializeHistory(xtw);
        }

        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            base.serializeRequiredValues(xtw);
            ImageDocument doc = this.ObjectToWrite as ImageDocument;
            
            xtw.WriteElementString("AppearanceType", doc.AppearanceType.ToString());
            // HasImage decides whether Image and ImagePath are written, and the reader branches on
            // the same flag.
            bool hasImage = !((this.document as ImageDocument).Image == null);
            xtw.WriteElementString("HasImage", hasImage.ToString());
            if (hasImage)
            {
                xtw.WriteElementString("Image", ImageToString());
                xtw.WriteElementString("ImagePath", doc.ImagePath);
            }
            // Written last, because the reader checks for Theme only after the image fields.
            doc.Theme.Serialize(xtw);
        }

        private string ImageToString()
        {
            string returnValue = string.Empty;
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                ((this.document as ImageDocument).Image).Save(ms);
                // This Base64 text is what StringToImage decodes for documents at or above its
                // version threshold.
                returnValue = Convert.ToBase64String(ms.GetBuffer());
            }
            return returnValue;
        }
        
    }
}
