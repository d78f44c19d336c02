using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using System.Collections.Generic;

namespace Prism.Service
{
	/// <summary>
	/// Reads a GenericWidgetDocument and its data selection flag.
	/// </summary>
	public class GenericWidgetDocumentReader : WidgetXDocumentReader<GenericWidgetDocument>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GenericWidgetDocumentReader" /> class.
		/// </summary>
		/// <param name="ssid">The SSID.</param>
		/// <param name="parent">The parent.</param>
		public GenericWidgetDocumentReader(string ssid, IContext parent)
			: base(ssid, parent)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="GenericWidgetDocumentReader" /> class.
		/// </summary>
		/// <param name="ssid">The SSID.</param>
		/// <param name="env">The env.</param>
		public GenericWidgetDocumentReader(string ssid, Environment env)
			: base(ssid, env)
		{ }

		protected override void SetAttributes(Dictionary<string, string> atts, IDocument doc)
		{
			base.SetAttributes(atts, doc);

			string strAllowDataSelection;
			// If "ads" is missing, the document keeps its default value. Any value other than "1"
			// reads as false.
			if (atts.TryGetValue("ads", out strAllowDataSelection))
			{
				WidgetX.AllowDataSelection = strAllowDataSelection == "1";
			}
		}
	}
}
