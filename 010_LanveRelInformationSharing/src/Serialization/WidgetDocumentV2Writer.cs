using System.Collections.Generic;
using System.Xml;
using Prism.Runtime.AES.Serialization;
using LanveRel.InformationSharing.Documents.Widgets;

namespace LanveRel.InformationSharing.Serialization
{
 
	/// <summary>
	/// Base Document Writer for Hierarchical V2 Widgets
	/// </summary>
	public abstract class WidgetDocumentV2Writer : ElementDocumentWriter
	{
		#region Constructors (1)

		/// <summary>
		/// History serialization is off for V2 widgets.
		/// </summary>
		public WidgetDocumentV2Writer(string ssid, WidgetDocumentV2 document)
			: base(ssid, document, false)
		{
		}

		#endregion Constructors

		#region Properties (1)

		/// <summary>
		/// WidgetDocumentV2 object to be serialized
		/// </summary>
		public WidgetDocumentV2 Widget
		{
			get { return this.objectToWrite as WidgetDocumentV2; }
		}

		#endregion Properties

		#region Methods (3)

		/// <summary>
		/// The theme must come before the data, because DeserializeWidget reads Theme first.
		/// </summary>
		private void SerializeWidget(XmlTextWriter writer)
		{
			if (Widget.Theme != null)
			{
				Widget.Theme.Serialize(writer);
			}

			//SERIALIZE DATABOUND ASSOCIATION
			if (Widget.IsDataBound && Widget.Data != null)
			{
				// Only bound widgets write data; the reader creates WidgetData only when the next
				// element is one.
				Widget.Data.Serialize(writer, SSID, IsSavingQueryResult);
			}
		}

		protected override void serializeObject(XmlTextWriter writer)
		{
			try
			{
				// finally ensures a context opened here is ended even when a write fails.
				BeginDataSerialization();

				serializeRequiredValues(writer);
				SerializeWidget(writer);
				SerializeCustomData(writer);
				serializeHistory(writer);
			}
			finally
			{
				EndDataSerialization();
			}
		}

		/// <summary>
		/// This method writes out the required values for the WidgetDocumentV2 class
		/// in addition to the values serialized by ElementDocumentWriter
		/// </summary>
		protected override void GetAttributes(System.Collections.Generic.Dictionary<string, string> attributes)
		{
			base.GetAttributes(attributes);

			// Required on read: ReadElement indexes _atts["dsdid"] without a check.
			attributes.Add("dsdid", Widget.DataSourceDID);
			attributes.Add("Tooltip", Widget.Tooltip);
		}

		#endregion Methods
	}
}
