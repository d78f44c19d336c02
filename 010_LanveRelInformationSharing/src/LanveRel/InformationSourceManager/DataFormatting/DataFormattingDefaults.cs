/*
 * Defines the concrete format types used by charts, lists and pivot tables, along with the
 * metadata types that carry data-element settings. Each chart, list and pivot format only supplies
 * a default name from the DataboundProperties resources; its behavior comes from ConditionalFormat
 * or ConditionalHighlightFormat. DataElementFormat adds horizontal and vertical alignment to a
 * continuous double-and-color format. It copies both values into a DataElementMetadata when
 * extended attributes are applied. The metadata classes form a hierarchy of element, square,
 * circle and bar, and each value is serialized as an XML attribute.
 */
using LanveRel.InformationSharing;
using LanveRel.InformationSourceManager.Expressions;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.DataFormatting;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class ChartDataPointFormat : ConditionalFormat
    {
        public ChartDataPointFormat()
            : base()
        {
        }

        /// <summary>
        /// The name is read from the resources on every get and is not stored in the instance, so
        /// it cannot drift from the resource text.
        /// </summary>
        public override string DefaultName
        {
            get
            {
                return LanveRel.InformationSharing.Resources.DataboundProperties.ChartDataPointFormatName;
            }
        }
    }

    public class ChartDataPointHighlightFormat : ConditionalHighlightFormat
    {
        public ChartDataPointHighlightFormat()
            : base()
        {
        }

        public override string DefaultName
        {
            get
            {
                return LanveRel.InformationSharing.Resources.DataboundProperties.ChartDataPointHighlightFormatName;
            }
        }
    }


    public class ListItemHighlightFormat : ConditionalHighlightFormat
    {
        public ListItemHighlightFormat()
            : base()
        {
        }

        public override string DefaultName
        {
            get
            {
                return LanveRel.InformationSharing.Resources.DataboundProperties.ListItemHighlightFormatName;
            }
        }
    }

    public class ListItemFormat : ConditionalFormat
    {
        public ListItemFormat()
            : base()
        {
        }

        public override string DefaultName
        {
            get
            {
                return LanveRel.InformationSharing.Resources.DataboundProperties.ListItemFormatName;
            }
        }
    }
    public class PivotCellHighlightFormat : ConditionalHighlightFormat
    {
        public PivotCellHighlightFormat()
            : base()
        {
        }

        public override string DefaultName
        {
            get
            {
                return LanveRel.InformationSharing.Resources.DataboundProperties.PivotCellHighlightFormatName;
            }
        }
    }
    public class DataElementFormat : ContinuousDoubleAndColorFormat
    {
        /// <summary>
        /// The field is protected, so a subclass can assign it directly. A direct write skips the
        /// change notification that the property setter raises.
        /// </summary>
        protected HAlign _halign;
        [System.Xml.Serialization.XmlAttribute]
        public HAlign HorizontalAlignment
        {
            get
            {
                return this._halign;
            }
            set
            {
                // The field is passed by ref together with the property name. The name string must
                // match the property, or bound views listening for "HorizontalAlignment" will not
                // refresh.
                this.UpdateOnChangeAndRaise<HAlign>(ref this._halign, value, "HorizontalAlignment");
            }
        }

        protected VAlign _valign;
        [System.Xml.Serialization.XmlAttribute]
        public VAlign VerticalAlignment
        {
            get
            {
                return this._valign;
            }
            set
            {
                this.UpdateOnChangeAndRaise<VAlign>(ref this._valign, value, "VerticalAlignment");
            }
        }

        /// <summary>
        /// The base class runs first, so the continuous double and color attributes are already
        /// filled in before the alignment values are added.
        /// </summary>
        protected override void ApplyExtendedAttributes(ContinuousDoubleAndColorFormatMetadata m)
        {
            base.ApplyExtendedAttributes(m);

            // This is a hard cast, so the caller must pass a DataElementMetadata or a subclass
            // such as DataBarMetadata. Any other metadata type throws InvalidCastException here.
            DataElementMetadata em = (DataElementMetadata)m;

            em.VerticalAlignment = VerticalAlignment;
            em.HorizontalAlignment = HorizontalAlignment;
        }
    }

    public class PivotCellFormat : ConditionalFormat
    {
        public PivotCellFormat()
            : base()
        {
        }

        public override string DefaultName
        {
            get
            {
                return LanveRel.InformationSharing.Resources.DataboundProperties.PivotCellFormatName;
            }
        }
    }

    /// <summary>
    /// Holds only alignment. The square, circle and bar subclasses below add their own drawing
    /// style, and the bar also adds orientation.
    /// </summary>
    public class DataElementMetadata : ContinuousDoubleAndColorFormatMetadata
    {
        [System.Xml.Serialization.XmlAttribute]
        public VAlign VerticalAlignment { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public HAlign HorizontalAlignment { get; set; }
    }

    public class DataSquareMetadata : DataElementMetadata
    {
        [System.Xml.Serialization.XmlAttribute]
        public DataSquareDrawingStyle DrawingStyle { get; set;}
    }

    public class DataCircleMetadata : DataElementMetadata
    {
        [System.Xml.Serialization.XmlAttribute]
        public DataCircleDrawingStyle DrawingStyle { get; set;}
    }

    /// <summary>
    /// This is the only metadata type that carries an orientation as well as a drawing style.
    /// </summary>
    public class DataBarMetadata : DataElementMetadata
    {
        [System.Xml.Serialization.XmlAttribute]
        public Orientation Orientation { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public DataBarDrawingStyle DrawingStyle { get; set;}
    }
}
