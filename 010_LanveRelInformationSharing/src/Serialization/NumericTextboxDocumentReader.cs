using System;
using System.Drawing;
using System.Xml;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using Prism.Runtime.AES.Host;
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Serialization
{
	/// <summary>
	/// Document Reader for NumericTextboxDocument
	/// Creates a NumericTextboxDocument from a serialized NumericTextboxDocument
	/// </summary>
	public class NumericTextboxDocumentReader : WidgetDocumentV2Reader
	{
		#region Constructors (2)

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="ssid">SessionState ID string used to retrieve the SessionState from the Environment being used to deserialize</param>
		/// <param name="parent">Parent HierarchyDocument, which creates the Environment used to deserialize the documenta and contains the document</param>
		public NumericTextboxDocumentReader(string ssid, IContext parent)
			: base(ssid, parent)
		{

		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="ssid">SessionState ID string used to retrieve the SessionState from the Environment being used to deserialize</param>
		/// <param name="env">Environment under which to initialize Document during deserialization</param>
		public NumericTextboxDocumentReader(string ssid, Runtime.AES.Host.Environment env)
			: base(ssid, env)
		{
		}
		#endregion Constructors

		#region Properties (1)

		/// <summary>
		/// NumericTextboxDocument object to be deserialized
		/// </summary>
		public NumericTextBoxDocument TextboxDocument
		{
			// Null when the deserialized document is not a NumericTextBoxDocument.
			get { return this.objectToRead as NumericTextBoxDocument; }
		}

		#endregion Properties

		#region Methods (2)

		/// <summary>
		/// Relies on base.DeserializeWidget having assigned the theme; with no Theme element in the
		/// XML, Widget.Theme could be null here.
		/// </summary>
		protected override void DeserializeWidget(XmlTextReader reader)
		{
			// to deserialize UI properties
			base.DeserializeWidget(reader);

			// widget back color is removed: backgound is now set on text box back color and the panel serves as the border color.
			ThemeColorDef widgetBackColor =
				Widget.Theme.TryGetColorDef(ThemeBodyColorDefs.BackNormal);

			// Older files have a body back color. It is moved to a white text box background so
			// the panel color acts as the border. Files already in the new form skip this.
			if (widgetBackColor != null)
			{
				// Clears the old entry so the next save writes only the text box color and this
				// conversion does not repeat.
				Widget.Theme[ThemeBodyColorDefs.BackNormal] = null;
				Widget.Theme[ThemeBodyColorDefs.TextBoxBackNormal] = new ThemeColorDef(Widget.Theme,
																					   "Textbox background",
																					   (int)ThemeBodyColorDefs.TextBoxBackNormal,
																					   Color.White);
			}
		}

		/// <summary>
		/// We don't need this here, so make sure the parent is not called
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="document"></param>
		protected override void DeserializeCustomNodes(XmlTextReader reader, ElementDocument document)
		{
		}

		#endregion Methods
	}
}
