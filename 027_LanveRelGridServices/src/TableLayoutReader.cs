/*
 * Reads a Table layout element. It walks nodes until the closing Table tag and, on the first Rows
 * node, collects the row slicer names into rowSlicerNames through ReadSlicersNames.
 */
using System;
using System.Xml;

using Prism.Libraries.QuestionComposition;

namespace LanveRel.GridServices
{
    public class TableLayoutReader : GridLayoutReader
    {
        #region Constructors
        /// <summary>
        /// The parameterless form sets the tag to Table after the base default constructor has run.
        /// </summary>
        public TableLayoutReader() { this.tag = TABLE_TAG; }
        public TableLayoutReader(ReportLayout layout)
            : base(layout, TABLE_TAG) { }
        #endregion // Constructors

        #region IElement Methods
        public override void ReadElement(XmlTextReader reader)
        {
            // Read the tags one by one until
            // we hit the </Table> tag
            while (reader.Read())
            {
                if (reader.Name.Equals(TABLE_TAG) && reader.NodeType == XmlNodeType.EndElement)
                    break;

                // The literal "Rows" matches TableLayoutWriter.ROWS_TAG. Only the first Rows node
                // is read, because rowSlicerNames is no longer null afterwards.
                if (reader.Name.Equals("Rows") && rowSlicerNames == null)
                    rowSlicerNames = ReadSlicersNames("Rows", reader);
            }
        }
        #endregion // IElement Methods

        #region Member Variables
        public const string TABLE_TAG = "Table";
        private bool rowSupport = false;
        #endregion // Member Variables
	}
}
