/*
 * Rebuilds an ImageDocument from its XML element, mirroring ImageDocumentWriter. ReadElement first
 * collects the required fields into the shared values dictionary and uses the stored did to create
 * the document. SetDocumentValues then copies those values onto the document while IsInitializing
 * is set. Custom nodes, optional history and the closing tag are read after that. SetAttributes
 * applies the TTIP, hc and tp attributes, and StringToImage decodes the image text in a format
 * chosen by the document version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.AES.Documents;
using System.Drawing;
using Prism.Runtime.AES.Host;
using System.IO;
using System.Drawing.Imaging;
using System.Xml;
using System.Windows;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.IntelliTheme;

namespace LanveRel.InformationSharing.Serialization
{
    //
    //<ImageDocument did="ImageDocument1a21a6c3-eb13-4825-9cc3-f754f521e4a9">
    //  <Documentation />
    //  <Tag />
    //  <Description />
    //  <Id>ImageDocument</Id>
    //</ImageDocument>
    //
    public class ImageDocumentReader : ElementDocumentReader
    {
        /// <summary>
        /// Passes true as the last base argument, the same flag the four-argument overload exposes
        /// as shouldSerializeHistoy.
        /// </summary>
        public ImageDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment, IContext parentDocument)
            : base(ssid, environment, parentDocument, true)
        {
        }

        public ImageDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment, IContext parentDocument, bool shouldSerializeHistoy)
            : base(ssid, environment, parentDocument, shouldSerializeHistoy)
        {
        }

        public ImageDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment)
            : base(ssid, environment)
        {
        }

        protected override void SetAttributes(Dictionary<string, string> atts, IDocument doc)
        {
            base.SetAttributes(atts, doc);

            ImageDocument img = doc as ImageDocument;
            // Each attribute is optional; a missing key leaves that property unchanged.
            if (atts.ContainsKey("TTIP"))
                img.SetTooltipMarkup(atts["TTIP"],false);
            if (atts.ContainsKey("hc"))
                img.ImageHashCode = atts["hc"];
            if (atts.ContainsKey("tp"))
                img.ImageType = atts["tp"];
        }

        public override void ReadElement(XmlTextReader reader)
        {
            ImageDocument document = null;

            // Any other element name creates no document and leaves the reader where it is.
            if (reader.Name.Equals("ImageDocument") )
            {
                // Must run before construction, because the did key it fills is used as the new
                // document's id.
                DeserializeRequiredValues(reader);

                // Without a parent the document is bound to the environment; otherwise the parent
                // is passed as a SheetDocument.
                if (this.parentDocument == null)
                {
                    document = new ImageDocument(this.environment, (string)this.values["did"]);
                }
                else
                {
                    document = new ImageDocument(this.parentDocument as SheetDocument, (string)this.values["did"]);
                }
                // SetDocumentValues reads newDocument, so it has to be assigned before that call.
                this.objectToRead = this.newDocument = document;
                ((Document)document).IsInitializing = true;
                SetDocumentValues();

                DeserializeCustomNodes(reader, document);
                if (this.IsDeserializeHistory)
                    DeserializeHistory(reader);

                // Moves the reader to the closing ImageDocument end element, so the caller
                // continues after this element.
                ReadAfter(reader, "ImageDocument", XmlNodeType.EndElement);
                if (document != null)
                {
                    ((Document)document).IsInitializing = false;
                }
            }

        }

        protected override void DeserializeRequiredValues(XmlTextReader reader)
        {
            base.DeserializeRequiredValues(reader);

            // Each field is found by skipping forward to its element name, then one Read moves
            // onto its text node. Missing fields make these skips stop at the end of the stream,
            // so the writer's order and names must match.
            SkipTo(reader, "AppearanceType");
            reader.Read(); // read the actual value now
            // The writer's AppearanceType text must be an integer, or int.Parse throws.
            values.Add("Image:AppearanceType", int.Parse(reader.Value));

            SkipTo(reader, "HasImage");
            reader.Read();
            // bool.Parse accepts the True/False text produced by bool.ToString in the writer.
            bool hasImage = bool.Parse(reader.Value);
            this.values.Add("Image:HasImage", hasImage);
            if (hasImage)
            {
                SkipTo(reader, "Image");
                reader.Read();
                string BytesAsString = reader.Value;
                this.values.Add("Image:Image", StringToImage(BytesAsString));

                SkipTo(reader, "ImagePath");
                // A self-closing ImagePath has no text node and no end tag, so it is not read into
                // and an empty path is stored instead.
                bool pathIsEmpty = reader.IsEmptyElement;
                if (!pathIsEmpty)
                    reader.Read();
                values.Add("Image:ImagePath", pathIsEmpty ? string.Empty : reader.Value);

                if (!pathIsEmpty)
                    reader.Read(); // to go past this EndTag
            }
            else
            {
                reader.Read(); // to go past the HasImage EndTag
            }

            // In every branch the reader now sits on the last node of the previous field, so one
            // Read reaches the next element.
            reader.Read(); // theme's start tag
            // If this element is not Theme, nothing is stored and SetDocumentValues falls back to
            // a new default Theme.
            if ((reader.Name.Equals("Theme")))
            {
                this.values.Add("Theme", new Theme(environment, reader));
            }
        }

        protected override void SetDocumentValues()
        {
            base.SetDocumentValues();
            ImageDocument document = this.newDocument as ImageDocument;
            document.SetAppearanceType((int)this.values["Image:AppearanceType"], false);
            if ((bool)this.values["Image:HasImage"])
            {
                document.SetImage((Image)(this.values["Image:Image"]), false);
                document.SetImagePath((string)this.values["Image:ImagePath"],false);
                // Hash and type are derived from the image only while still empty, so values
                // already set, such as from the hc and tp attributes, are kept. The hash is only
                // taken when the image is a Bitmap.
                if (string.IsNullOrEmpty(document.ImageHashCode) && document.Image is Bitmap)
                    document.ImageHashCode = (document.Image as Bitmap).GetHash();

                if (string.IsNullOrEmpty(document.ImageType))
                    document.ImageType = document.Image.GetImageType();
            }
            if (this.values.Contains("Theme"))
            {
                // The theme was built from the reader without this document, so its Host is set
                // here.
                document.Theme = this.values["Theme"] as Theme;
                document.Theme.Host = document;
            }
            else
                document.Theme = new Theme(document);
        }


        /// <summary>
        /// A hack for a transitory period, after the process of this function was corrected because
        /// it was double-encoding images from their .GIF format
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private Image StringToImage(string str)
        {
            Version fixedVesion = new Version(0, 80, 1212);
            // CompareTo returns -1 only for older versions. Documents at or after 0.80.1212 take
            // the Base64 path, and older ones take the comma-separated path.
            if (this.DocumentVersion.CompareTo(fixedVesion)  > -1)
            {
                MemoryStream ms = new MemoryStream(Convert.FromBase64String(str));
                // GDI+ needs the source stream for as long as a Bitmap built from it lives.
                // Copying into a second Bitmap lets the first Bitmap and the stream be disposed.
                Image image1 = new Bitmap(ms);
                Image image2 = new Bitmap(image1);
                image1.Dispose();
                ms.Dispose();
                return image2;
            }
            else
            {
                MemoryStream ms = new MemoryStream();
                char[] delimiter = { ',' };
                string[] strBytes = str.Split(delimiter);
                for (int i = 0; i < strBytes.Length; i++)
                {
                    // Empty pieces, as from a trailing comma, are skipped. For example, "12,34,"
                    // splits into "12", "34" and "", giving the two bytes 12 and 34. A piece above
                    // 255 makes byte.Parse throw.
                    if (strBytes[i].Length > 0)
                        ms.WriteByte(byte.Parse(strBytes[i].ToString()));
                }

                // Writing left the position at the end, and FromStream must start at byte zero.
                // The stream is not disposed because the returned Image keeps using it.
                ms.Position = 0;
                Image returnValue = Image.FromStream(ms, true);
                return returnValue;
            }
        }
    }
}
