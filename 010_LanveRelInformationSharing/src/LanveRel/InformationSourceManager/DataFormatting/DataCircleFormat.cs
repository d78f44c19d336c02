/*
 * Describes a data-circle display format and carries its drawing style onto a DataCircleMetadata.
 * The constructor sets left, centred alignment and points the inherited MetadataType and
 * TargetProperty at DataCircleMetadata and the registered style property. ApplyExtendedAttributes
 * runs the base steps before it adds the circle-specific style.
 */
using System.Windows;
using System.Xml.Serialization;


namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class DataCircleFormat : DataElementFormat
    {
        public static readonly StyleProperty DataCircleMetadataProperty = StyleProperty.Register(
           "DataCircleMetadata",
            typeof(DataCircleMetadata),
                typeof(DataCircleFormat),
                    new StylePropertyMetadata(
                        LanveRel.InformationSharing.Resources.DataboundProperties.DataCircleMetadataTitle,
                        LanveRel.InformationSharing.Resources.DataboundProperties.DataCircleMetadataGroup,
                        LanveRel.InformationSharing.Resources.DataboundProperties.DataCircleMetadataDesc));

        DataCircleDrawingStyle _drawingStyle;


        public DataCircleFormat()
        {
            this._halign = HAlign.Left;
            this._valign = VAlign.Center;

            this.DefaultName = LanveRel.InformationSharing.Resources.DataboundProperties.DataCircleFormatName;
            MetadataType = typeof(DataCircleMetadata);
            TargetProperty = DataCircleMetadataProperty;
        }


        [System.Xml.Serialization.XmlAttribute]
        public DataCircleDrawingStyle DrawingStyle
        {
            get { return _drawingStyle; }
            set
            {
                // The field goes by ref to the inherited helper along with the property name as a
                // string literal, so renaming the property means changing the literal too.
                this.UpdateOnChangeAndRaise<DataCircleDrawingStyle>(ref _drawingStyle, value, "DrawingStyle");
            }
        }

        public override string DefaultName
        {
            get
            {
                return LanveRel.InformationSharing.Resources.DataboundProperties.DataCircleFormatName;
            }
            protected set
            {
                //not used
            }
        }

        protected override void ApplyExtendedAttributes(ContinuousDoubleAndColorFormatMetadata m)
        {
            base.ApplyExtendedAttributes(m);
            // Throws InvalidCastException if m is not a DataCircleMetadata; the detour through
            // object only satisfies the compiler.
            DataCircleMetadata sm = (DataCircleMetadata)((object)m);
            sm.DrawingStyle = this.DrawingStyle;
        }
    }

}
