using System;
using System.IO;
using System.Reflection;
using LanveRel.InformationSourceWizard.Views.ODBC;
using Xunit;

public class WizardTests
{
    // Job: pick tables and write delimited/custom queries.
    [Fact]
    public void TableQueries_DelimitAndOverride()
    {
        var queries = new TableQueries(new[] {
            new TableQueries.TableNameToSchemaTuple("Orders", "dbo"),
            new TableQueries.TableNameToSchemaTuple("Items", null) });
        Assert.Equal("SELECT * FROM [dbo].[Orders]", queries["Orders"].Query);

        queries.ApplyAll(new TableQueryDelimiter(TableQueryDelimiter.AvailableDelimiter.DoubleQuatation));
        Assert.Equal("SELECT * FROM \"Items\"", queries["Items"].Query);

        // A user query wins until it is cleared; an unknown table changes nothing.
        var q = queries["Orders"];
        q.UserDefinedQuery = "SELECT Id FROM Orders";
        Assert.True(q.IsUserDefined);
        Assert.Equal("SELECT Id FROM Orders", q.Query);
        queries.ApplyTable("Nope", "x");
        q.Delimiter = null;
        Assert.Equal(string.Empty, q.DelimitedDefinedQuery);
    }

    // Job: 32/64-bit platform handling (PE machine type of a native dll).
    [Fact]
    public void PlatformHandler_ReadsMachineType_AndResolvesBadFiles()
    {
        Type handler = typeof(TableQuery).Assembly.GetType("LanveRel.InformationSourceWizard.Handlers.PlatformHandler");
        MethodInfo get = handler.GetMethod("GetUnmanagedDllIsPlatform", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
        MethodInfo safe = handler.GetMethod("GetUnmanagedDllIsPlatform", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(string), handler.GetNestedType("Platforms", BindingFlags.NonPublic).MakeByRefType() }, null);

        // This test assembly is an AnyCPU image: machine type I386.
        Assert.Equal("x86", get.Invoke(null, new object[] { typeof(WizardTests).Assembly.Location }).ToString());

        string notPe = Path.GetTempFileName();
        File.WriteAllBytes(notPe, new byte[128]);
        try
        {
            var ex = Assert.Throws<TargetInvocationException>(() => get.Invoke(null, new object[] { notPe }));
            Assert.Equal("Can't find PE header", ex.InnerException.Message);
            object[] args = { notPe, null };
            safe.Invoke(null, args);
            Assert.Equal("Unresolved", args[1].ToString());
        }
        finally { File.Delete(notPe); }
    }
}
