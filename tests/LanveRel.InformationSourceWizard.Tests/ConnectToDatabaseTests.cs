using LanveRel.InformationSourceWizard.Views.ConnectToDatabase;
using Xunit;

public class ConnectToDatabaseTests
{
    // Job: connect to a database server. Windows authentication is offered for SQL Server only
    // (an empty user turns it on); a provider nobody serves fails silently and opens nothing.
    [Fact]
    public void LoginForm_AuthenticationAndFailedConnect()
    {
        using (var form = new ConnectToDatabase())
        {
            form.InitNewUser("sql", "srv", "", "", "Sales", "My sales", false, null, -1);
            Assert.True(form.IsWindowsAuthentication);
            Assert.Equal("My sales", form.ConnectionName);
            Assert.Equal("Sales", form.SelectedDatabaseAbacusName);

            form.InitNewUser("Oracle", "srv", "scott", "tiger", "", "", true, "ORCL", 1521);
            Assert.False(form.IsWindowsAuthentication);
            Assert.Equal("scott", form.UserName);
            Assert.Equal(1521, form.Port);

            form.InitNewUser("NoSuchProvider", "srv", "u", "p", "db", "", false, null, -1);
            Assert.False(form.FormIsValid(true));
            Assert.Null(form.DB);
            Assert.Null(form.DBServer);
        }
    }
}
