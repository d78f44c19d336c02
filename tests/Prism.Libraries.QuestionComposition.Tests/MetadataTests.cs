/*
 * Checks metadata definitions: their settings, CSV field descriptions and naming survive XML
 * writer and reader round trips, and dimensions are sorted into standard and measure collections
 * by their type. Two tests wrap a definition in a DataSource that uses the connection of
 * TranslationTests.SalesQuestion and inspect the measure it exposes.
 */
using System.Xml.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Libraries.QuestionComposition.Metadata.Serialization;
using Prism.Libraries.QuestionComposition.Serialization;
using Xunit;

namespace Prism.Libraries.QuestionComposition.Tests
{
    // Job: metadata definitions (how a source is turned into dimensions) and their XML form.
    public class MetadataTests
    {
        [Fact]
        public void DefinitionSettingsSurviveXmlRoundTrip()
        {
            var def = new MetaDataDefinition("Sales", "Sales_phys", "CSV", "db", "orders", null);
            // The CSV reading settings are set explicitly, so the round trip covers them along
            // with the naming fields.
            def.IgnoreFirstRows = 2;
            def.FirstRowAsFieldsName = false;

            string xml = new MetaDataDefinitionWriter().Write(def, new SerializationContext(), SerializationType.Deep);
            var back = (MetaDataDefinition)new MetaDataDefinitionReader().Read(xml, new SerializationContext());

            Assert.Equal("Sales", back.Name);
            Assert.Equal("Sales_phys", back.PhysicalName);
            Assert.Equal("CSV", back.Provider);
            Assert.Equal("orders", back.OriginalTable);
            Assert.Equal(2, back.IgnoreFirstRows);
            Assert.False(back.FirstRowAsFieldsName);
        }

        [Fact]
        public void DimensionsGoToTheirCollectionByType()
        {
            var def = new MetaDataDefinition("Sales", "Sales", "CSV", "db", "orders", null);
            def.CreateDimension("Region", "Region", DimensionTypes.Standard).CreateLevel("Region", "Region");
            // Only the standard dimension lands in Dimensions and the measure dimension goes to
            // MeasureDimensions, so each count is 1.
            def.CreateDimension("Amount", "Amount", DimensionTypes.Measure);

            Assert.Equal(1, def.Dimensions.Count);
            Assert.Equal(1, def.MeasureDimensions.Count);
        }

        [Fact]
        public void CsvFieldCaptionSurvivesXmlRoundTrip()
        {
            // The caption differs from the field name, so reading it back from GetXml shows that
            // the caption is stored on its own.
            var field = new CSVField("Region", "Sales Region", typeof(string).ToString(), true);

            Assert.Equal("Sales Region", new CSVField(field.GetXml()).FieldCaption);
        }

        [Fact]
        public void ServerMeasureKeepsItsWholeColumnName()
        {
            // The provider name here is that of a server source, and ContainsRealColumn must find
            // "unit_price" exactly as it was created, underscore included.
            var def = new MetaDataDefinition("Cube", "Cube", "MSOLAP9", "db", "Cube", null);
            MetaDataLevel level = def.CreateDimension("Measures", "Measures", DimensionTypes.Measure)
                .CreateLevel("Measures", "Measures", LevelTypes.Measures_Level);
            level.CreateMeasure("unit_price", "Unit Price", AggregationTypes.Sum);

            Assert.True(level.Measures.ContainsRealColumn("unit_price"));
        }

        // A data source over a server definition that names no provider serves its measure as a
        // server measure: read-only and under its plain column.
        [Fact]
        public void ServerDefinitionWithoutProviderGivesServerMeasures()
        {
            var def = new MetaDataDefinition("Cube", "Cube", "db", true, null);
            def.CreateDimension("Measures", "Measures", DimensionTypes.Measure)
                .CreateLevel("Measures", "Measures", LevelTypes.Measures_Level).CreateMeasure("amount", "Amount", AggregationTypes.Sum);
            var source = new DataSource(TranslationTests.SalesQuestion().DataSource.ParentConnection, def);

            // This is the first member of the last level of the first measure dimension, which is
            // the only measure created here.
            var amount = (Measure)source.MeasureDimensions[0].LastLevel.Members[0];
            Assert.True(amount.ReadOnly);
            Assert.Equal("amount", amount.BaseColumn);
        }

        [Fact]
        public void UnquotedCsvFieldSurvivesXmlText()
        {
            // The field must survive both the reader and writer pair and a text round trip of
            // GetXml through XElement.Parse.
            var field = new CSVField("Region", true);

            var back = (CSVField)new CSVFieldReader().Read(new CSVFieldWriter().Write(field));
            Assert.Equal("Region", back.FieldName);
            Assert.Equal("Region", new CSVField(XElement.Parse(field.GetXml().ToString())).FieldName);
        }

        [Fact]
        public void UnknownDataSourceIsNotFound()
        {
            // A new context has no data sources registered, so a lookup by name returns null
            // rather than throwing.
            Assert.Null(new SerializationContext().GetDataSource("Nowhere"));
        }
    }
}
