using Prism.Libraries.QuestionComposition.Databases;
using Xunit;

namespace LanveRel.InformationSourceManager.Tests
{
    public class ProvidersServiceTests
    {
        // Job: provider catalogue - RegisterProviders (first call of the programs' Mains) gives
        // registered ids friendly names; unknown ids have none.
        [Fact]
        public void RegisterProviders_FriendlyNames()
        {
            ProvidersService.RegisterProviders();
            Assert.Equal(ProvidersService.PROVIDER_FRIENDLYNAME_MSOLAP, ProvidersService.GetProviderFriendlyName("msolap9"));
            Assert.Equal(ProvidersService.PROVIDER_FRIENDLYNAME_MSSQL, ProvidersService.GetProviderFriendlyName("SQL2005"));
            Assert.Null(ProvidersService.GetProviderFriendlyName("NoSuchProvider"));
        }

        // Provider checks ignore case, and each provider id yields its own connection
        // properties type (unknown ids get generic ones carrying the id).
        [Fact]
        public void ProviderChecks_AndConnectionProperties()
        {
            Assert.True(ProvidersService.IsOlapProvider("MSOLAP8"));
            Assert.False(ProvidersService.IsOlapProvider("sql"));
            Assert.True(ProvidersService.IsExcelProvider("microsoft excel 2007"));

            Assert.IsType<FileConnectionProperties>(ProvidersService.GetConnectionProperties("csv"));
            var generic = ProvidersService.GetConnectionProperties("sql");
            Assert.IsType<DatabaseConnectionProperties>(generic);
            Assert.Equal("sql", generic.Provider);
        }
    }
}
