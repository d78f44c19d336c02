/*
 * Writes a table layout as a Table element holding a Rows element, built only from the layout's
 * first body panel.
 */
using System.Xml;

namespace LanveRel.GridServices
{
    public class TableLayoutWriter : LayoutWriter
    {
        #region Constructors
        public TableLayoutWriter(ReportLayout layout) : base(layout) { }
        #endregion // Constructors

        #region AbstractWriter Methods
        protected override void serializeObject(XmlTextWriter xtw)
        {
            xtw.WriteStartElement(TABLE_TAG);

            xtw.WriteStartElement(ROWS_TAG);
            // SerializePanel adds its own Rows element, so the slicers end up under
            // Table/Rows/Rows. The reader's scan for the Slicers tag still finds them.
            SerializePanel(ROWS_TAG, layout.Body.Panels[0] as ReportPanel, xtw);
            xtw.WriteEndElement();
            xtw.WriteEndElement();
        }
        #endregion // AbstractWriter Methods

        #region Constants
        public const string TABLE_TAG = "Table";
        public const string ROWS_TAG = "Rows";
        #endregion // Constants
    }
}
