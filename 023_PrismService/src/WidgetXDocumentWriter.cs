using LanveRel.InformationSharing.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using System.Collections.Generic;
using System.Xml;

namespace Prism.Service
{
	/// <summary>
	/// Serializes a <see cref="WidgetDocumentX"/> into xml format.
	/// </summary>
	public class WidgetXDocumentWriter : WidgetDocumentV2Writer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WidgetXDocumentWriter"/> class.
		/// </summary>
		/// <param name="ssid">The SSID.</param>
		/// <param name="document">The document.</param>
		public WidgetXDocumentWriter(string ssid, WidgetDocumentX document)
			: base(ssid, document)
		{
			// Widget documents are written without cached query results.
			IsSavingQueryResult = false;
		}

		/// <summary>
		/// Adds the widget-level attributes on top of the base set; "wt" is written only when a
		/// type is set.
		/// </summary>
		protected override void GetAttributes(Dictionary<string, string> attributes)
		{
			base.GetAttributes(attributes);

			WidgetDocumentX w = (WidgetDocumentX)Widget;

			if (!string.IsNullOrEmpty(w.Type))
			{
				// Dictionary.Add throws if the base already added this key, so these names must
				// not clash with base attributes.
				attributes.Add("wt", w.Type);
			}

			// Written as the enum's integer value, so renumbering the enum changes the meaning of
			// saved files.
			attributes.Add("WidgetType", ((int)w.WidgetTypeTEMPSUPPORT).ToString());
			attributes.Add("ShowTitle", w.ShowTitle ? "1" : "0");
			attributes.Add("IsPerWidgetDocument", "1");
		}

		/// <summary>
		/// Optional text elements are written only when they are non-empty, so a missing element
		/// means empty or null.
		/// </summary>
		protected override void SerializeCustomData(XmlTextWriter writer)
		{
			WidgetDocumentX w = (WidgetDocumentX)Widget;

			if (!string.IsNullOrEmpty(w.Style))
			{
				writer.WriteElementString("WidgetDocumentX.Style", w.Style);
			}

			if (!string.IsNullOrEmpty(w.TitleStyle))
			{
				writer.WriteElementString("WidgetDocumentX.TitleStyle", w.TitleStyle);
			}

			if (!string.IsNullOrEmpty(w.Options))
			{
				writer.WriteElementString("WidgetDocumentX.Options", w.Options);
			}
		}
	}

	/// <summary>
	/// Serializes a <see cref="IWidgetDocument"/> and its corresponding <see cref="IDocument"/> into xml format.
	/// </summary>
	/// <typeparam name="TWidget">The type of the widget.</typeparam>
	public class WidgetXDocumentWriter<TWidget> : WidgetXDocumentWriter
		where TWidget : WidgetDocumentX
	{
		/// <summary>
		/// The XML root name is the widget class name, so renaming the class changes the root of
		/// saved documents.
		/// </summary>
		public static readonly string XmlRoot = typeof(TWidget).Name;

		/// <summary>
		/// Initializes a new instance of the <see cref="WidgetXDocumentWriter{TWidget}"/> class.
		/// </summary>
		/// <param name="ssid">The SSID.</param>
		/// <param name="document">The document.</param>
		public WidgetXDocumentWriter(string ssid, TWidget document)
			: base(ssid, document)
		{ }

		/// <summary>
		/// Gets the widget document being serialized
		/// </summary>
		public TWidget WidgetX
		{
			get { return (TWidget)document; }
		}
	}

	/// <summary>
	/// Serializes a <see cref="ActionDocument"/> and its corresponding <see cref="IDocument"/> into xml format.
	/// </summary>
	public class ActionDocumentWriter : WidgetXDocumentWriter<ActionDocument>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ActionDocumentWriter"/> class.
		/// </summary>
		/// <param name="ssid">The SSID.</param>
		/// <param name="document">The document.</param>
		public ActionDocumentWriter(string ssid, ActionDocument document)
			: base(ssid, document)
		{ }
		/// <summary>
		/// Shared with ActionDocumentReader to match the element name on read.
		/// </summary>
		internal const string ActionProperty = "ActionDocument.Action";

		/// <summary>
		/// Serializes the custom data of the document
		/// </summary>
		/// <param name="writer">The writer.</param>
		protected override void SerializeCustomData(XmlTextWriter writer)
		{
			// Base data comes first, so the action element always follows the style and option
			// elements.
			base.SerializeCustomData(writer);

			if (WidgetX.Action != null)
			{
				writer.WriteStartElement(ActionProperty);
				WidgetX.Action.Serialize(SSID, writer);
				writer.WriteEndElement();
			}
		}
	}
}
