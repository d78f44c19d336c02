using System;
using System.Reflection;
using System.Xml;

using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Serialization
{
	/// <summary>
	/// Base Document Reader for Hierarchical V2 Widgets
	/// </summary>
	public abstract class WidgetDocumentV2Reader : ElementDocumentReader
	{

		#region Constructors (2)

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="ssid"></param>
		/// <param name="parent"></param>
		public WidgetDocumentV2Reader(string ssid, IContext parent)
			: base(ssid, ((IHierarchy)parent).GetEnvironment(), parent, false)
		{

		}

		/// <summary>
		/// Without a parent this goes through the base constructor that passes false for history.
		/// </summary>
		public WidgetDocumentV2Reader(string ssid, Prism.Runtime.AES.Host.Environment env)
			: base (ssid, env)
		{
		}

		#endregion Constructors

		#region Properties (1)

		/// <summary>
		/// WidgetDocumentV2 object to be deserialized
		/// </summary>
		public WidgetDocumentV2 Widget
		{
			// Null until CreateDocument runs, so the finally block in ReadElement has to check it.
			get { return this.objectToRead as WidgetDocumentV2; }
		}

		#endregion Properties

		#region Methods (4)

		/// <summary>
		/// Requires the assembly, type and did attributes that DeserializeRequiredValues has
		/// collected; the type needs a constructor taking the parent or environment, plus the did.
		/// </summary>
		protected virtual void CreateDocument()
		{
			//GET OBJECT ASSEMBLY FROM REFERENCE
			Assembly a = Runtime.Base.Assemblies.Get(_atts["assembly"]);

			// A missing key in _atts throws KeyNotFoundException here, before this check is
			// reached.
			if (a == null)
				throw new InvalidOperationException("Error Creating Assembly (" + this._atts["assembly"] + ") from XML");

			//GET OBJECT TYPE FROM ASSEMBLY
			Type t = a.GetType(this._atts["type"]);
			if (t == null)
				throw new InvalidOperationException("Error getting " + this._atts["type"] + " from assembly: " + this._atts["assembly"]);

			//CREATE NEW OBJECT
			WidgetDocumentV2 newWidget = null;
			// A parent takes precedence over an environment.
			if (this.parentDocument != null)
				newWidget = (WidgetDocumentV2)Activator.CreateInstance(t, parentDocument, _atts["did"]);
			else if (this.environment != null)
				newWidget = (WidgetDocumentV2)Activator.CreateInstance(t, environment, _atts["did"]);
			else
				throw new InvalidOperationException("A Parent or Environment must be set in order to create " + t.Name);

			// Sets both fields so the base SetDocumentValues applies its values to this widget and
			// does not create another document.
			this.objectToRead = newDocument = newWidget;
		}

		/// <summary>
		/// Deserializes the widget parts of the xml into the new WidgetDocumentV2
		/// </summary>
		/// <param name="reader">XmlTextReader of Widget xml</param>
		protected virtual void DeserializeWidget(XmlTextReader reader)
		{
			//GET THEME
			if (reader.Name.Equals("Theme"))
			{
				// The Theme constructor reads from the stream, so InitThemeContext runs only after
				// the theme has been fully loaded.
				this.Widget.Theme = new Theme(Widget.GetEnvironment(), reader);
                this.Widget.InitThemeContext();
			}

			//GET DATA FROM XML
			if (IobjectTools.IsAt(reader, typeof(WidgetData)))
				Widget.Data = (WidgetData)IobjectTools.Create(reader, this.SSID, new object[] { this.Widget });
		}

		/// <summary>
		/// This method will set a WidgetDocumentV2 Tooltip in addition to the base ElementDocument values
		/// </summary>
		/// <param name="atts">Dictionary of attributes</param>
		/// <param name="doc">the wrapping document object being deserialized </param>
		protected override void SetAttributes(System.Collections.Generic.Dictionary<string, string> atts, IDocument doc)
		{
			base.SetAttributes(atts, doc);

			// Optional, so an absent attribute leaves the tooltip the widget was constructed with.
			if (atts.ContainsKey("Tooltip"))
				((WidgetDocumentV2)doc).Tooltip = atts["Tooltip"];
		}

		/// <summary>
		/// Reads and Deserializes the WidgetDocumentV2 xml from a serialized document into a WidgetDocumentV2
		/// object to be initialized
		/// 
		/// This method: 
		/// Deserializes the required values which are the attributes of the document tag, 
		/// then does the widget deserialization: Theme and Data Binding,
		/// then deserializes custom nodes, deserializes the history
		/// 
		/// </summary>
		/// <param name="reader">XmlTextReader to read and deserialize to the new WidgetDocumentV2</param>
		public override void ReadElement(XmlTextReader reader)
		{
			// Steps run in stream order: required values, then document creation, theme and data,
			// custom nodes, history. Reordering desynchronizes the reader.
			PrismNullArgumentException.VerifyNotNull(reader, "reader");
			// Kept so the closing tag is found wherever the custom nodes and history leave the reader.
			string elementName = reader.Name;
			int elementDepth = reader.Depth;

			try
			{
				// Fills _atts, which CreateDocument and BeginDataDeserialization read.
				DeserializeRequiredValues(reader);

				CreateDocument();

				// Set before the values are applied and cleared in finally, so no error can leave
				// the widget stuck in the initializing state.
				Widget.IsInitializing = true;
				SetDocumentValues();

				// Opened before DeserializeWidget so the WidgetData created there can use the
				// datasource's SerializationContext.
				BeginDataDeserialization(_atts["dsdid"]);
				DeserializeWidget(reader);
				DeserializeCustomNodes(reader, Widget);

				DeserializeHistory(reader);

				// Consumes the document's closing tag.
				ReadAfterSt(reader, elementName, XmlNodeType.EndElement, elementDepth);
			}
			finally
			{
				// Null when CreateDocument threw, in which case there is nothing to finish but the
				// data context must still be ended.
				if (Widget != null)
				{
					Widget.IsInitializing = false;
					Widget.HandleDeserializationEnd();
				}
				// Runs even on failure, so the serialization context opened by this reader is
				// always released.
				EndDataDeserialization();
			}
		}

		#endregion Methods
	}
}
