using LanveRel.IntelliAppServices.Actions;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using System.Xml;

namespace Prism.Service
{
	/// <summary>
	/// Typed base for widget readers; exposes the document being built as TWidget so subclasses
	/// avoid repeated casts.
	/// </summary>
	public class WidgetXDocumentReader<TWidget> : WidgetXDocumentReader
		where TWidget : WidgetDocumentX
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WidgetXDocumentReader{TWidget}" /> class.
		/// </summary>
		/// <param name="ssid">The SSID.</param>
		/// <param name="parent">The parent.</param>
		public WidgetXDocumentReader(string ssid, IContext parent)
			: base(ssid, parent)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="WidgetXDocumentReader{TWidget}" /> class.
		/// </summary>
		/// <param name="ssid">The SSID.</param>
		/// <param name="env">The env.</param>
		public WidgetXDocumentReader(string ssid, Environment env)
			: base(ssid, env)
		{ }

		/// <summary>
		/// Gets the widget document being serialized
		/// </summary>
		public TWidget WidgetX
		{
			// The cast throws InvalidCastException if the base reader created a document that is
			// not a TWidget.
			get { return (TWidget)base.newDocument; }
		}
	}

	/// <summary>
	/// Reads an ActionDocument, adding the nested action element to the base widget fields.
	/// </summary>
	public class ActionDocumentReader : WidgetXDocumentReader<ActionDocument>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ActionDocumentReader" /> class.
		/// </summary>
		/// <param name="ssid">The SSID.</param>
		/// <param name="parent">The parent.</param>
		public ActionDocumentReader(string ssid, IContext parent)
			: base(ssid, parent)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="ActionDocumentReader" /> class.
		/// </summary>
		/// <param name="ssid">The SSID.</param>
		/// <param name="env">The env.</param>
		public ActionDocumentReader(string ssid, Environment env)
			: base(ssid, env)
		{ }

		/// <summary>
		/// Deserializes the custom nodes of the document
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="document">The document.</param>
		protected override void DeserializeCustomNodes(XmlTextReader reader, LanveRel.InformationSharing.Documents.ElementDocument document)
		{
			// Base nodes are handled first; the action check then looks at whatever node the
			// reader is on.
			base.DeserializeCustomNodes(reader, document);

			// The element name must match what ActionDocumentWriter writes, so both sides share
			// one constant.
			if (reader.Name.Equals(ActionDocumentWriter.ActionProperty))
			{
				// Steps from the wrapper element into its child, which CreateAction consumes.
				reader.Read();
				WidgetX.Action = ActionBase.CreateAction(SSID, environment, reader);
				// Moves past the action content so the next custom node is read from the right
				// position.
				reader.Read();
			}
		}
	}
}
