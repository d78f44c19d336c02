using System;
using LanveRel.InformationSourceWizard.Views.ODBC;
using LanveRel.InformationSourceWizard.Views.OleDb;
using Xunit;

public class ConnectionStringTests
{
    // Job: build connection strings; the password never shows in the displayed string.
    [Fact]
    public void Display_StripsPassword()
    {
        Assert.Equal("Server=a;Db=b", ConnectionStringHandler.GetConnectionStringForDisplay("Server=a;Pwd=x;Db=b"));
        Assert.Equal("Server=a;", ConnectionStringHandler.GetConnectionStringForDisplay("Server=a;Password=x"));
        Assert.Equal("Server=a", ConnectionStringHandler.GetConnectionStringForDisplay("Server=a"));
    }

    // A cancelled Data Link dialog keeps the ODBC string and gives an empty OLE DB one.
    [Fact]
    public void CancelledDataLink()
    {
        var odbc = new ConnectionStringHandler("DSN=Sales", ConnectionStringHandler.ProviderTypes.ODBC);
        Assert.Equal("DSN=Sales", odbc.CreateConnectionString());
        bool missing = true;
        Assert.Equal(string.Empty, OleDbConnectionStringHandler.CreateConnectionString(IntPtr.Zero, "Provider=SQLOLEDB;User ID=u", ref missing));
        Assert.False(missing);
    }
}
