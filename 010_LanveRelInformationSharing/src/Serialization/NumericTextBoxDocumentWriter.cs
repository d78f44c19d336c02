using System.Xml;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Serialization;

namespace LanveRel.InformationSharing.Serialization
{
	/// <summary>
	/// Document Writer for NumericTextboxDocument
	/// Create a serialized XML version of the NumericTextBoxDocument
	/// </summary>
	public class NumericTextBoxDocumentWriter : WidgetDocumentV2Writer
	{
		#region Constructors (1)

		// <summary>
		// Constructor
		// </summary>
		// <param name="ssid">SessionState ID string</param>
		// <param name="document">NumericTextboxDocument to serialize</param>
		public NumericTextBoxDocumentWriter(string ssid, NumericTextBoxDocument document)
			: base(ssid, document)
		{
		}

		#endregion Constructors

		#region Properties (1)

		/// <summary>
		/// NumericTextboxDocument object to be serialized
		/// </summary>
		public NumericTextBoxDocument TextboxDocument
		{
			get { return this.objectToWrite as NumericTextBoxDocument; }
		}

		#endregion Properties

		#region Methods (1)

		/// <summary>
		/// Left empty so no visual host or view XML is written; NumericTextboxDocumentReader also
		/// skips DeserializeCustomNodes, keeping the two in step.
		/// </summary>
		protected override void SerializeCustomData(XmlTextWriter writer)
		{
		}

		#endregion Methods
	}
}
