using Prism.Runtime.AES.Documents;
using System.Collections.Generic;

namespace Prism.Service
{
	/// <summary>
	/// Serializes a <see cref="GenericWidgetDocument"/> and its corresponding <see cref="PrismDocument"/> into xml format.
	/// </summary>
	public class GenericWidgetDocumentWriter : WidgetXDocumentWriter<GenericWidgetDocument>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GenericWidgetDocumentWriter"/> class.
		/// </summary>
		/// <param name="ssid">The SSID.</param>
		/// <param name="document">The document.</param>
		public GenericWidgetDocumentWriter(string ssid, GenericWidgetDocument document)
			: base(ssid, document)
		{ }

		/// <summary>
		/// Always writes "ads" as "1" or "0", matching the reader's check against "1".
		/// </summary>
		protected override void GetAttributes(Dictionary<string, string> attributes)
		{
			base.GetAttributes(attributes);

			attributes["ads"] = WidgetX.AllowDataSelection ? "1" : "0";
		}
	}
}
