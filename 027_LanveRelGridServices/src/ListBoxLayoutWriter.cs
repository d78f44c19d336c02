/*
 * Writes a list box layout as a ListBox element holding a Rows element, built only from the
 * layout's first body panel.
 */
using System.Xml;

namespace LanveRel.GridServices
{
	public class ListBoxLayoutWriter : LayoutWriter
	{
		#region Constructors
		public ListBoxLayoutWriter(ReportLayout layout) : base(layout) {}
		#endregion // Constructors

		#region AbstractWriter Methods
		protected override void serializeObject(XmlTextWriter xtw)
		{
			xtw.WriteStartElement(LISTBOX_TAG);

			xtw.WriteStartElement(ROWS_TAG);
			// SerializePanel opens its own element named Rows, so the slicers end up nested as
			// ListBox/Rows/Rows/Slicers.
			SerializePanel(ROWS_TAG, layout.Body.Panels[0] as ReportPanel, xtw);
			xtw.WriteEndElement();
			xtw.WriteEndElement();
		}
		#endregion // AbstractWriter Methods

		#region Constants
		protected const string LISTBOX_TAG = "ListBox";
		protected const string ROWS_TAG = "Rows";
		#endregion // Constants
	}
}
