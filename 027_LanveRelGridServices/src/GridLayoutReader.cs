using System;
using System.Xml;
using System.Collections;

using Prism.Libraries;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices
{
    /// <summary>
    /// Base for layout readers; subclasses read their own root element and fill the slicer name
    /// lists.
    /// </summary>
    public class GridLayoutReader : AbstractReader, ILayoutReader
    {
        #region Constructors
        public GridLayoutReader() : base("SSID") {}
        public GridLayoutReader(ReportLayout layout, string tag)
            : base("SSID", layout)
        {
            this.tag = tag;
        }
        #endregion // Constructors

        #region ILayoutReader Methods
        /// <summary>
        /// Always returns null here.
        /// </summary>
        public ReportLayout Read(XmlTextReader reader)
        {
            return null;
        }
        #endregion // ILayoutReader Methods

        #region IElement Methods
        public override void ReadElement(XmlTextReader reader)
        {   }
        #endregion // IElement Methods

        #region Protected Methods
        /// <summary>
        /// Collects the name attribute of consecutive Slicer elements after the next Slicers tag.
        /// The panel tag is not used. The first Read moves past the current node; if no Slicers tag
        /// follows, the search stops at the end of the input and an empty list is returned.
        /// </summary>
        protected virtual ArrayList ReadSlicersNames(string panelTag, XmlTextReader reader)
        {
            ArrayList list = new ArrayList();
            reader.Read();
            // Get to the Slicers tag...

            while (!reader.EOF && !reader.Name.Equals(SLICERS_TAG))
                reader.Read();

            reader.Read();
            // Stops at the first node that is not named Slicer, including whitespace nodes, so
            // only directly adjacent Slicer elements are collected.
            while (reader.Name.Equals(SLICER_TAG))
            {
                // Slicer nodes without attributes, such as end tags, are skipped without adding a
                // name.
                if (reader.HasAttributes)
                {
                    reader.MoveToAttribute(NAME_ATT);
                    list.Add(reader.Value.ToString());
                }
                reader.Read();
            }

            return list;
        }
        #endregion // Protected Methods

        #region Accessors

        public string Tag
        {
            get { return tag; }
        }

        public ArrayList RowSlicerNames
        {
            get { return rowSlicerNames; }
        }

        #endregion

        #region Constants
        public const string LAYOUT_TAG = "Layout";
        public const string PANEL_TAG = "Panel";
        public const string SECTION_TAG = "Section";
        public const string SLICERS_TAG = "Slicers";
        public const string SLICER_TAG = "Slicer";
        protected const string NAME_ATT = "name";
        protected const string TYPE_ATT = "type";
        #endregion // Constants

        #region Member Variables
        protected ArrayList rowSlicerNames;
        protected string tag = "NONE";
        #endregion // Member Variables

    }
}
