using System.Windows.Forms;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Xunit;

public class CsvPropertiesTests
{
    // Job: open flat files (CSV). The properties form shows the file's delimited schema, writes
    // each edit back into it, and keeps OK disabled while no field is kept.
    [Fact]
    public void CsvForm_EditsGoIntoTheSchema()
    {
        var schema = new DelimitedCSVSchema { Delimiter = ";", FirstRowAsFieldsNames = true };
        var db = new CSVDatabase("/nonexistent/x.csv", null) { CSVSchema = schema };
        using (var ok = new Button())
        using (var form = new LanveRel.InformationSourceWizard.Views.CSV.CSV { OKButton = ok })
        {
            form.Init(db, "sub");
            Assert.Equal(";", form.Delimeter);
            Assert.True(form.FieldsInFirstRow);
            Assert.False(form.WasChanged);
            Assert.False(ok.Enabled);

            form.Delimeter = "|";
            form.IgnoreFirstRows = 2;
            form.DecimalSymbol = ',';
            Assert.True(form.WasChanged);
            Assert.Equal("|", schema.Delimiter);
            Assert.Equal(2, schema.IgnoreFirst);
            Assert.Equal(',', schema.DecimalSymbol);
        }
    }
}
