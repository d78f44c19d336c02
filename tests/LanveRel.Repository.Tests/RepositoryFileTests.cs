using System;
using System.IO;
using Xunit;
using HddRepository = LanveRel.Repository.Hdd.Repository;
using File = LanveRel.Repository.Common.File;

namespace LanveRel.Repository.Tests
{
    // The repository joins paths with "\\": run under Mono with MONO_IOMAP=all.
    public class RepositoryFileTests : IDisposable
    {
        private readonly string dir;

        public RepositoryFileTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "lrrepo_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(dir, true); } catch { }
        }

        [Fact]
        public void ConnectsToAFolderWhoseNameHoldsAnEqualsSign()
        {
            string path = Path.Combine(dir, "a=b");
            Directory.CreateDirectory(path);
            HddRepository repo = new HddRepository();
            repo.Connect("Path=" + path);
            Assert.Equal(path, repo.Path);
        }

        [Fact]
        public void CorruptManifestIsReplacedByItsBackupAndLoaded()
        {
            HddRepository repo = new HddRepository();
            repo.Connect("Path=" + dir);
            File a = repo.Files.AddNew("A", "xml", "<a/>");
            repo.Save();
            repo.Save();
            System.IO.File.WriteAllText(repo.ManifestFile, "<manifest");

            HddRepository again = new HddRepository();
            again.Connect("Path=" + dir);
            Assert.Equal("<a/>", again.GetFileByName(a.Name).GetStringContent());
        }
    }
}
