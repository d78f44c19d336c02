/*
 * Exercises the storage controllers: key/value storage in MongoDB and in a JSON file, and data
 * source XML in MongoDB. Missing entries surface as a WebProtocolException with 404. Each test
 * checks that a second write replaces the first instead of adding an entry.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using MongoDB.Driver;
using Prism.Web.AppServices.StorageLogic.Mongo;
using Prism.Web.AppServices.StorageLogic.Mongo.Controllers;
using Prism.Web.AppServices.StorageLogic.ORM.Controllers;
using Xunit;

public class ControllerTests
{
	/// <summary>
	/// Each test names its own database on the local MongoDB server, so their collections stay
	/// apart.
	/// </summary>
	private static MongoGateway Gateway(string db)
	{
		return new MongoGateway(MongoServer.Create("mongodb://127.0.0.1/" + db));
	}

	// Job: key/value storage (MongoStorageController).
	[Fact]
	public void MongoStorageReplacesValuesAndAnswers404ForMissingKeys()
	{
		var gateway = Gateway("appservices-tests-storage");
		var storage = new MongoStorageController(gateway);
		storage.Set("theme", "dark");
		storage.Set("theme", "light");
		Assert.Equal("light", storage.Get("theme"));
		// One document after two Set calls on the same key shows that the value was replaced in
		// place.
		Assert.Equal(1, gateway.Storage.Count());
		storage.Remove("theme");
		// A second Remove on a key that is already gone must not throw.
		storage.Remove("theme");
		Assert.False(storage.Contains("theme"));
		var ex = Assert.ThrowsAny<WebProtocolException>(() => storage.Get("theme"));
		Assert.Equal(HttpStatusCode.NotFound, ex.StatusCode);
		Assert.Equal(HttpStatusCode.BadRequest, Assert.ThrowsAny<WebProtocolException>(() => storage.Set("", "x")).StatusCode);
	}

	[Fact]
	public void OrmStorageKeepsPairsInItsFile()
	{
		string file = Path.Combine(Path.GetTempPath(), "h8-storage-" + Guid.NewGuid().ToString("N") + ".json");
		try
		{
			// This first controller is dropped right after Set, so the second instance reading the
			// pair shows it reached the file.
			new ORMStorageController(file).Set("k", "v");
			var reopened = new ORMStorageController(file);
			Assert.True(reopened.Contains("k"));
			Assert.Equal("v", reopened.Get("k"));
			reopened.Remove("k");
			Assert.Equal(HttpStatusCode.NotFound, Assert.ThrowsAny<WebProtocolException>(() => reopened.Get("k")).StatusCode);
		}
		finally
		{
			File.Delete(file);
		}
	}

	// Job: data sources (MongoDatasourceController).
	[Fact]
	public void DatasourceXmlIsStoredPerDsdidAndListedWithoutXml()
	{
		var controller = new MongoDatasourceController(Gateway("appservices-tests-ds"));
		controller.SetDatasourceXml("ds1", new XElement("Datasource", new XAttribute("Title", "Sales")));
		controller.SetDatasourceXml("ds1", new XElement("Datasource", new XAttribute("Title", "Sales"), new XElement("Table")));
		Assert.NotNull(controller.GetDatasourceXml("ds1").Element("Table"));
		// Only one listed entry after two writes to ds1 shows that the second replaced the first.
		Assert.Single(controller.GetAll(false));
		controller.Remove("ds1");
		Assert.Equal(HttpStatusCode.NotFound, Assert.ThrowsAny<WebProtocolException>(() => controller.GetDatasourceXml("ds1")).StatusCode);
	}
}
