using System.Globalization;
using LanveRel.InformationSourceWizard.Views.Database;
using LanveRel.InformationSourceWizard.Views.ODBC;
using Microsoft.Win32;
using Prism.Libraries.QuestionComposition.Databases;
using Xunit;
using TableQuery = LanveRel.InformationSourceWizard.Views.ODBC.TableQuery;

public class WizardViewTests
{
    // Job: a table picked with its query keeps the schema fetched for that query.
    [Fact]
    public void TableWithQuery_KeepsItsSchema()
    {
        var schema = new TableSchema();
        var tables = new Tables();
        tables.Add(schema, "Orders", "dbo", CultureInfo.InvariantCulture, null, new TableQuery("Orders", "dbo"));
        Assert.Same(schema, tables.GetTable("Orders", "dbo").TableSchema);
    }

    // Job: a typed delimited query survives the copy the delimiter editor edits.
    [Fact]
    public void TableQueryClone_KeepsTypedDelimitedQuery()
    {
        var query = new TableQuery("Orders", "dbo");
        query.DelimitedDefinedQuery = "SELECT Id FROM [dbo].[Orders]";
        var copy = (TableQuery)query.Clone();
        Assert.Equal("SELECT Id FROM [dbo].[Orders]", copy.Query);
    }

    // Job: list the ODBC data sources, including those of the 32-bit registry view.
    [Fact]
    public void DsnList_Includes32BitDataSources()
    {
        const string path = @"Software\Wow6432Node\ODBC\ODBC.INI\ODBC Data Sources";
        using (var key = Registry.CurrentUser.CreateSubKey(path))
            key.SetValue("Sales32", "SQL Server");
        try
        {
            Assert.Equal(HKEY.CurrentUser, RegistryUtils.GetDSNs(HKEY.CurrentUser)["Sales32"]);
        }
        finally
        {
            using (var key = Registry.CurrentUser.OpenSubKey(path, true))
                key.DeleteValue("Sales32");
        }
    }
}
