using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Service
{
	/// <summary>
	/// Reads an ImgDocument: hash and type attributes, then the embedded image.
	/// </summary>
	public class ImgDocumentReader : WidgetXDocumentReader<ImgDocument>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ImgDocumentReader" /> class.
		/// </summary>
		/// <param name="ssid">The SSID.</param>
		/// <param name="parent">The parent.</param>
		public ImgDocumentReader(string ssid, IContext parent)
			: base(ssid, parent)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="ImgDocumentReader" /> class.
		/// </summary>
		/// <param name="ssid">The SSID.</param>
		/// <param name="env">The env.</param>
		public ImgDocumentReader(string ssid, Environment env)
			: base(ssid, env)
		{ }

		/// <summary>
		/// Deserializes the attributes of the document
		/// </summary>
		/// <param name="atts">The attributes array.</param>
		/// <param name="doc">The document.</param>
		protected override void SetAttributes(Dictionary<string, string> atts, IDocument doc)
		{
			base.SetAttributes(atts, doc);

			// Parse hash code attribute
			string hc = null;
			if (atts.TryGetValue("hc", out hc))
			{
				WidgetX.ImageHashCode = hc;
			}

			// Parse image type attribute
			string tp = null;
			if (atts.TryGetValue("tp", out tp))
			{
				WidgetX.ImageType = tp;
			}
		}

		/// <summary>
		/// Rebuilds the image from the base64 node the writer produced.
		/// </summary>
		protected override void DeserializeCustomNodes(XmlTextReader reader, LanveRel.InformationSharing.Documents.ElementDocument document)
		{
			base.DeserializeCustomNodes(reader, document);

			if (reader.Name.Equals("Image"))
			{
				// Move from the element node to its text content.
				reader.Read();

				// Convert.FromBase64String throws FormatException on invalid base64.
				byte[] bytes = Convert.FromBase64String(reader.Value);

				using (MemoryStream ms = new MemoryStream(bytes))
				{
					// Copying into a new Bitmap keeps the image usable after the stream is
					// disposed, since Image.FromStream needs its stream to stay open.
					WidgetX.Image = new Bitmap(Image.FromStream(ms));
				}

				// Advances past the image content.
				reader.Read();
			}
		}
	}
}
