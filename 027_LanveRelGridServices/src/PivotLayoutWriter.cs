/*
 * Writes a pivot layout as a Pivot element holding Rows from body panel 0 and Columns from body
 * panel 1.
 */
using System.Xml;

namespace LanveRel.GridServices
{
	public class PivotLayoutWriter : LayoutWriter
	{
		#region Constructors
		public PivotLayoutWriter(ReportLayout layout) : base(layout) {}
		#endregion // Constructors

		#region AbstractWriter Methods
		protected override void serializeObject(XmlTextWriter xtw)
		{
			xtw.WriteStartElement(PIVOT_TAG);
		
			xtw.WriteStartElement(ROWS_TAG);
			SerializePanel(ROWS_TAG, layout.Body.Panels[0] as ReportPanel, xtw);
			xtw.WriteEndElement();

			xtw.WriteStartElement(COLUMS_TAG);
			// Requires the layout body to have at least two panels, because index 1 is read
			// directly.
			SerializePanel(COLUMS_TAG, layout.Body.Panels[1] as ReportPanel, xtw);
			xtw.WriteEndElement();

			xtw.WriteEndElement();
		}
		#endregion // AbstractWriter Methods

		#region Constants
		protected const string PIVOT_TAG = "Pivot";
		protected const string ROWS_TAG = "Rows";
		protected const string COLUMS_TAG = "Columns";
		#endregion // Constants
	}
}
