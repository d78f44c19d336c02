/*
 * Describes a data-bar display format and copies its drawing style and orientation onto a
 * DataBarMetadata. The constructor sets left and centred alignment. It also points the inherited
 * MetadataType and TargetProperty at DataBarMetadata and at the statically registered style
 * property. Both settable properties store their values through the inherited change helper.
 * ApplyExtendedAttributes runs the shared base steps first and then adds the bar-specific values.
 */
using System.Windows;
using System.Xml.Serialization;


namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class DataBarFormat : DataElementFormat
    {
        /// <summary>
        /// Registered once, when the type is initialized, under the DataBarMetadata name and type,
        /// with the title, group and description resource strings as its metadata.
        /// </summary>
        public static readonly StyleProperty DataBarMetadataProperty = StyleProperty.Register(
           "DataBarMetadata",
            typeof(DataBarMetadata),
                typeof(DataBarFormat),
                    new StylePropertyMetadata(
                        LanveRel.InformationSharing.Resources.DataboundProperties.DataBarMetadataTitle,
                        LanveRel.InformationSharing.Resources.DataboundProperties.DataBarMetadataGroup,
                        LanveRel.InformationSharing.Resources.DataboundProperties.DataBarMetadataDesc));

        DataBarDrawingStyle _drawingStyle;
        Orientation _orientation;

        public DataBarFormat()
        {
            this._halign = HAlign.Left;
            this._valign = VAlign.Center;

            this.DefaultName = LanveRel.InformationSharing.Resources.DataboundProperties.DataBarFormatName;
            MetadataType = typeof(DataBarMetadata);
            TargetProperty = DataBarMetadataProperty;


        }


        /// <summary>
        /// With XmlSerializer this value is written as an XML attribute rather than as a child
        /// element.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public Orientation Orientation
        {
            get { return _orientation; }
            set
            {
                this.UpdateOnChangeAndRaise<Orientation>(ref _orientation, value, "Orientation");
            }
        }
        [System.Xml.Serialization.XmlAttribute]
        public DataBarDrawingStyle DrawingStyle
        {
            get { return _drawingStyle; }
            set
            {
                this.UpdateOnChangeAndRaise<DataBarDrawingStyle>(ref _drawingStyle, value, "DrawingStyle");
            }
        }
        public override string DefaultName
        {
            get
            {
                return LanveRel.InformationSharing.Resources.DataboundProperties.DataBarFormatName;
            }
            protected set
            {
                //not used
            }
        }

        protected override void ApplyExtendedAttributes(ContinuousDoubleAndColorFormatMetadata m)
        {
            base.ApplyExtendedAttributes(m);
            // Casting through object lets this compile even where the static types are unrelated;
            // at run time it throws InvalidCastException if m is not a DataBarMetadata.
            DataBarMetadata sm = (DataBarMetadata)((object)m);
            sm.DrawingStyle = this.DrawingStyle;
            sm.Orientation = this.Orientation;
        }
    }

}
