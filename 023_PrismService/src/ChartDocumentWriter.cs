using Prism.Runtime.AES.Documents;
using System.Collections.Generic;

namespace Prism.Service
{
	/// <summary>
	/// Serializes a <see cref="ChartDocument"/> and its corresponding <see cref="PrismDocument"/> into xml format.
	/// </summary>
	public class ChartDocumentWriter : WidgetXDocumentWriter<ChartDocument>
	{
		/// <summary>
		/// Short attribute name, also read by ChartDocumentReader.
		/// </summary>
		public const string SelectionOrientationAtt = "se";

		/// <summary>
		/// Initializes a new instance of the <see cref="ChartDocumentWriter"/> class.
		/// </summary>
		/// <param name="ssid">The SSID.</param>
		/// <param name="document">The document.</param>
		public ChartDocumentWriter(string ssid, ChartDocument document)
			: base(ssid, document)
		{ }

		/// <summary>
		/// Gets the attributes of the document
		/// </summary>
		/// <param name="attributes">The attributes array.</param>
		protected override void GetAttributes(Dictionary<string, string> attributes)
		{
			base.GetAttributes(attributes);

			// The indexer overwrites any existing key, unlike Add in the base class. The value is
			// the enum's integer, for example "0".
			attributes[SelectionOrientationAtt] = ((int)WidgetX.SelectionOrientation).ToString();
		}
	}
}
