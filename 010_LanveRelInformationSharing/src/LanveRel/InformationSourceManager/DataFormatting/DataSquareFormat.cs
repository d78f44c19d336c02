/*
 * Describes a data-square display format and carries its drawing style onto a DataSquareMetadata.
 * The constructor fixes the alignment defaults and ties the inherited MetadataType and
 * TargetProperty to DataSquareMetadata and its registered style property. ApplyExtendedAttributes
 * layers the square-specific style on top of the base attributes.
 */
using System.Windows;
using System.Xml.Serialization;


namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class DataSquareFormat : DataElementFormat
    {
        public static readonly StyleProperty DataSquareMetadataProperty = StyleProperty.Register(
           "DataSquareMetadata",
            typeof(DataSquareMetadata),
                typeof(DataSquareFormat),
                    new StylePropertyMetadata(
                        LanveRel.InformationSharing.Resources.DataboundProperties.DataSquareMetadataTitle,
                        LanveRel.InformationSharing.Resources.DataboundProperties.DataSquareMetadataGroup,
                        LanveRel.InformationSharing.Resources.DataboundProperties.DataSquareMetadataDesc));

        DataSquareDrawingStyle _drawingStyle;


        public DataSquareFormat()
        {
            // Alignment defaults are written straight to the inherited fields: left horizontally,
            // centred vertically.
            this._halign = HAlign.Left;
            this._valign = VAlign.Center;

            this.DefaultName = LanveRel.InformationSharing.Resources.DataboundProperties.DataSquareFormatName;
            MetadataType = typeof(DataSquareMetadata);
            TargetProperty = DataSquareMetadataProperty;
        }


        /// <summary>
        /// XmlSerializer writes this as an attribute of the format's element, not as a nested
        /// element.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public DataSquareDrawingStyle DrawingStyle
        {
            get { return _drawingStyle; }
            set
            {
                this.UpdateOnChangeAndRaise<DataSquareDrawingStyle>(ref _drawingStyle, value, "DrawingStyle");
            }
        }

        public override string DefaultName 
        { 
            get {
                return LanveRel.InformationSharing.Resources.DataboundProperties.DataSquareFormatName;
            }
            protected set
            {
                //not used
            }
        }

        protected override void ApplyExtendedAttributes(ContinuousDoubleAndColorFormatMetadata m)
        {
            // Base attributes are applied first so the shared values are in place before the
            // square-specific drawing style is set; the cast throws InvalidCastException for any
            // other metadata type.
            base.ApplyExtendedAttributes(m);
            DataSquareMetadata sm = (DataSquareMetadata)((object)m);
            sm.DrawingStyle = this.DrawingStyle;
        }
    }

}
