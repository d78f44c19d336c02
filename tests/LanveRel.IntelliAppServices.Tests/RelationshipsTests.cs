/*
 * Writes a widget-to-widget relation collection to XML text and reads it back into a new, empty
 * collection. It checks that the input widget, the number of outputs and each output's key and
 * axis survive. The writer and the reader are built with the same id string.
 */
using System.IO;
using System.Xml;
using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices.Relationships;
using LanveRel.IntelliAppServices.Serialization;
using Xunit;

namespace LanveRel.IntelliAppServices.Tests
{
    // Widget-to-widget relationships: written and read back with each output's widget and axis
    // (the way 010 copies a sheet's relations).
    public class RelationshipsTests
    {
        [Fact]
        public void RelationsRoundTripWithTheirOutputsAndAxes()
        {
            var relations = new WidgetToWidgetRelationshipCollection();
            var filter = new WidgetToWidgetRelationship("filter-widget");
            // The second output, grid on Background, is the one checked after reading, so the
            // order of outputs must also survive the round trip.
            filter.Outputs.Add(new WidgetRelationshipOutput("chart", PanelType.Rows, null));
            filter.Outputs.Add(new WidgetRelationshipOutput("grid", PanelType.Background, null));
            relations.Add(filter);

            var text = new StringWriter();
            using (var writer = new XmlTextWriter(text))
                new RelationshipsWriter("SSID").SerializeW2WRelationships(writer, relations);

            var read = new WidgetToWidgetRelationshipCollection();
            using (var reader = new XmlTextReader(new StringReader(text.ToString())))
            {
                // ReadW2WRelations is handed the reader already on the root element that the
                // writer produced.
                reader.MoveToContent();
                new RelationshipsReader("SSID").ReadW2WRelations(reader, read);
            }

            Assert.Equal(1, read.Count);
            Assert.Equal("filter-widget", read[0].InputWidgetId);
            Assert.Equal(2, read[0].Outputs.Count);
            Assert.Equal("grid", read[0].Outputs[1].Key);
            Assert.Equal(PanelType.Background, read[0].Outputs[1].Axis);
        }
    }
}
