using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using System.Collections.Generic;

namespace Prism.Service
{
	/// <summary>
	/// Reads a ChartDocument and restores its selection orientation attribute.
	/// </summary>
	public class ChartDocumentReader : WidgetXDocumentReader<ChartDocument>
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="ChartDocumentReader" /> class.
		/// </summary>
		/// <param name="ssid">The SSID.</param>
		/// <param name="parent">The parent.</param>
		public ChartDocumentReader(string ssid, IContext parent)
			: base(ssid, parent)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="ChartDocumentReader" /> class.
		/// </summary>
		/// <param name="ssid">The SSID.</param>
		/// <param name="env">The env.</param>
		public ChartDocumentReader(string ssid, Environment env)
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

			// Documents without the attribute fall back to Data orientation.
			ChartSelectionOrientation selectionOrientation = ChartSelectionOrientation.Data;

			if (atts.ContainsKey(ChartDocumentWriter.SelectionOrientationAtt))
			{
				// int.Parse throws on malformed text. The integer is cast without a range check,
				// so an unknown number becomes an undefined enum value.
				selectionOrientation = (ChartSelectionOrientation)int.Parse(atts[ChartDocumentWriter.SelectionOrientationAtt]);
			}

			WidgetX.SelectionOrientation = selectionOrientation;
		}
	}
}
