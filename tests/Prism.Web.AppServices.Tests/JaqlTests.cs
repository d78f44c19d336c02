using System.Dynamic;
using Prism.Web.AppServices;
using Prism.Web.AppServices.Jaql;
using Xunit;

public class JaqlTests
{
	// JAQL query job: a query that names no datasource is refused with 400 before anything runs.
	[Fact]
	public void QueryWithoutDatasourceIsABadRequest()
	{
		var missing = Assert.Throws<DynamicUalException>(() => JaqlQuery.Create(obj.FromJson("{\"metadata\":[]}")));
		Assert.Equal(400, missing.ErrorCode);
	}
}
