/*
 * Runs the local file-system definitions store through a full set, list, get and remove cycle in a
 * fresh temporary folder. It checks that an unknown id reads as null, and it deletes the folder
 * afterwards even when an assertion fails.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace LanveRel.InformationSourceManager.Tests
{
    public class LocalStorageTests
    {
        // Job: local definitions store - one stored element per data source id, found again by id.
        [Fact]
        public void FileStore_SetGetListRemove()
        {
            // The "N" format gives 32 hex digits with no dashes, so each run gets its own folder
            // and no other run's files can appear in DatasourceIds.
            string folder = Path.Combine(Path.GetTempPath(), "ism-" + System.Guid.NewGuid().ToString("N"));
            try
            {
                IISS store = new LocalFileSystemStorage(folder, false);
                Assert.True(store.CanRead && store.CanWrite);
                Assert.Null(store.GetDatasource("ds1"));

                store.SetDatasource("ds1", new XElement("DataSourceDocument", new XElement("A", "1")));
                store.SetDatasource("ds2", new XElement("DataSourceDocument"));
                // The ids are sorted before the comparison, so the test does not depend on the
                // order the store lists them in.
                Assert.Equal(new[] { "ds1", "ds2" }, store.DatasourceIds.OrderBy(s => s).ToArray());
                Assert.Equal("1", store.GetDatasource("ds1").Element("A").Value);

                store.Remove("ds1");
                Assert.Equal(new[] { "ds2" }, store.DatasourceIds.ToArray());
            }
            finally
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }
    }
}
