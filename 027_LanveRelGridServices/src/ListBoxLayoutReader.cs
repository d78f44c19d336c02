/*
 * Reads a ListBox layout element. It advances one node at a time until the closing ListBox tag or
 * the end of input. On the first Rows node it passes the reader to ReadSlicersNames, which
 * collects the row slicer names into rowSlicerNames.
 */
using System;
using System.Xml;

namespace LanveRel.GridServices
{
    public class ListBoxLayoutReader : GridLayoutReader
    {
        #region Constructors
        /// <summary>
        /// The parameterless form sets the tag to ListBox after the base default constructor has
        /// run.
        /// </summary>
        public ListBoxLayoutReader() { this.tag = LISTBOX_TAG; }
        public ListBoxLayoutReader(ReportLayout layout)
            : base(layout, LISTBOX_TAG) { }
        public ListBoxLayoutReader(ReportLayout layout, string tag)
            : base(layout, tag) { }
        #endregion // Constructors

        #region IElement Methods
        public override void ReadElement(XmlTextReader reader)
        {
            // Read the tags one by one until
            // we hit the </ListBox> tag
            while (reader.Read())
            {
                // Only an end tag ends the loop here, so a start tag named ListBox is skipped like
                // any other node.
                if (reader.Name.Equals(LISTBOX_TAG) && reader.NodeType == XmlNodeType.EndElement)
                    break;

                // The null check means only the first Rows node triggers a read. Once names are
                // set, later Rows nodes, including their end tags, are passed over.
                if (reader.Name.Equals(ROWS_TAG) && rowSlicerNames == null)
                    rowSlicerNames = ReadSlicersNames(ROWS_TAG, reader);
            }
        }
        #endregion // IElement Methods

        #region Member Variables
        public const string LISTBOX_TAG = "ListBox";
        public const string ROWS_TAG = "Rows";
        private bool rowSupport = false;
        #endregion // Member Variables
    }
}
