/*
 * Reads a Pivot layout element. It walks nodes until the closing Pivot tag and fills two lists
 * through ReadSlicersNames: the first Rows node gives rowSlicerNames and the first Columns node
 * gives columnSlicerNames. Either list stays null if its element never appears.
 */
using System;
using System.Xml;
using System.Collections;

namespace LanveRel.GridServices
{
    public class PivotLayoutReader : GridLayoutReader
    {
        #region Constructors
        public PivotLayoutReader() { this.tag = PIVOT_TAG; }
        public PivotLayoutReader(ReportLayout layout)
            : base(layout, PIVOT_TAG) { }
        #endregion // Constructors

        #region Accessors
        /// <summary>
        /// Null until a Columns node has been read by ReadElement.
        /// </summary>
        public ArrayList ColumnSlicerNames
        {
            get { return columnSlicerNames; }
        }
        #endregion //Accessors

        #region IElement Methods
        public override void ReadElement(XmlTextReader reader)
        {
            // Read the tags one by one until
            // we hit the </Pivot> tag
            while (reader.Read())
            {
                if (reader.Name.Equals(PIVOT_TAG) && reader.NodeType == XmlNodeType.EndElement)
                    break;

                // Each list is filled only once. The else-if means a single node can feed only one
                // list, with Rows checked first.
                if (reader.Name.Equals(ROWS_TAG) && rowSlicerNames == null) 
                    rowSlicerNames = ReadSlicersNames(ROWS_TAG, reader);

                else if (reader.Name.Equals(COLUMS_TAG) && columnSlicerNames == null) 
                    columnSlicerNames = ReadSlicersNames(COLUMS_TAG, reader);
            }
        }
        #endregion // IElement Methods

        #region Member Variables
        public const string PIVOT_TAG = "Pivot";
        public const string ROWS_TAG = "Rows";
        public const string COLUMS_TAG = "Columns";
        private ArrayList columnSlicerNames;
		#endregion
	}
}
