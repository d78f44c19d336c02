/*
 * Base writer for grid layouts. The constructor sets the root element name to Layout and keeps the
 * ReportLayout. Subclasses override serializeObject to write their own nesting and call
 * SerializePanel once per panel. SerializePanel writes one element named by panelTag, and inside
 * it either an empty Slicers element or the slicer XML of every section in order. The explicit
 * ILayoutWriter.Serialize passes the call to AbstractWriter.Serialize.
 */
using System.Xml;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.GridServices
{
    public class LayoutWriter : AbstractWriter, ILayoutWriter
    {
        #region Constructors
        public LayoutWriter(ReportLayout layout)
            : base("SSID", layout)
        {
            this.StartElement = LAYOUT_TAG;
            this.layout = layout;
        }
        #endregion // Constructors

        #region Protected Methods
        /// <summary>
        /// panelTag becomes the element name, so callers choose whether the panel appears as Rows,
        /// Columns or another tag.
        /// </summary>
        protected virtual void SerializePanel(string panelTag, ReportPanel panel, XmlTextWriter xtw)
        {
            ReportSection section;

            xtw.WriteStartElement(panelTag);

            // A panel with zero sections still gets a Slicers child. For example, panelTag Rows
            // with no sections gives <Rows><Slicers/></Rows>.
            if (panel.Sections.Count == 0)    // Empty slicer structure
            {
                xtw.WriteStartElement(SLICERS_TAG);
                xtw.WriteEndElement();
            }
            else
            {
                for (int s = 0; s < panel.Sections.Count; s++)
                {
                    section = panel.Sections[s];
                    // Each section's slicer XML string is inserted as it stands, one after another
                    // in section order, inside the panel element.
                    this.AddSerializedXmlString(section.Slicers.Serialize(), xtw);
                }
            }

            xtw.WriteEndElement();
        }
        #endregion

        #region ILayoutWriter Methods
        string ILayoutWriter.Serialize()
        {
            return base.Serialize();
        }

        #endregion // ILayoutWriter Methods

        #region AbstractWriter Methods
        protected override void serializeObject(XmlTextWriter xtw)
        {
            base.Serialize();
        }
        #endregion // AbstractWriter Methods

        #region Accessors
        public ReportLayout Layout
        {
            get { return layout; }
        }
        #endregion // Accessors

        #region Constants
            /// <summary>
            /// These names match GridLayoutReader's constants, which is what the layout readers
            /// compare node names against.
            /// </summary>
            public const string LAYOUT_TAG = "Layout";
            public const string PANEL_TAG = "Panel";
            public const string SECTION_TAG = "Section";
            public const string SLICERS_TAG = "Slicers";
            public const string SLICER_TAG = "Slicer";
        #endregion

        #region Member Variables
        protected ReportLayout layout;
        #endregion // Member Variables
    }
}
