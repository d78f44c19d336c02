/*
 * Exercises the disk-backed repository end to end. Each test connects to a fresh temporary folder,
 * adds folders, files and properties, and then queries by property, removes items or saves.
 * Reopening the same folder with a second Repository instance checks what the manifest keeps, and
 * also checks that a damaged manifest falls back to its ".bak" copy. Other tests cover the
 * exceptions for bad connection strings, calls made before Connect and duplicate names, and the
 * round trip of NameFixer.
 */
using System;
using System.IO;
using LanveRel.Repository.Common;
using LanveRel.Repository.Exceptions;
using Xunit;
using HddRepository = LanveRel.Repository.Hdd.Repository;
using File = LanveRel.Repository.Common.File;

namespace LanveRel.Repository.Tests
{
    // The repository joins paths with "\\": run under Mono with MONO_IOMAP=all.
    public class RepositoryTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own empty
        /// folder, and tests cannot see each other's files.
        /// </summary>
        private readonly string dir;

        public RepositoryTests()
        {
            // The "N" format gives 32 hex digits with no dashes, so the folder name is unique and
            // holds no separator characters.
            dir = Path.Combine(Path.GetTempPath(), "lrrepo_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Any failure while deleting is swallowed, so cleanup never turns a passing test into
            // a failure.
            try { Directory.Delete(dir, true); } catch { }
        }

        private HddRepository Open()
        {
            HddRepository r = new HddRepository();
            r.Connect("Path=" + dir);
            return r;
        }

        [Fact]
        public void FolderAndFileAreFoundByPropertyAndReloadedFromManifest()
        {
            HddRepository repo = Open();
            // Connect alone must leave a manifest file on disk, before any Save.
            Assert.True(System.IO.File.Exists(repo.ManifestFile));
            int added = 0, folders = 0;
            repo.OnFileAdded += e => added++;
            repo.OnFolderAdded += e => folders++;

            // The folder event fires once, and the file event fires for the file inside the folder
            // as well as for the root file, giving counts of 1 and 2.
            Folder reports = repo.Folders.AddNew("Reports");
            File sales = reports.Files.AddNew("Sales", "xml", "<sales/>");
            sales.Properties.AddNew("Region", "South");
            File top = repo.Files.AddNew("Top", "xml", "<top/>");
            top.Properties.AddNew("Region", "North");
            Assert.Equal(2, added);
            Assert.Equal(1, folders);
            // The lookup must return the very instance that was added, and it must find a file
            // that sits inside a folder.
            Assert.Same(sales, repo.GetFilesByPropertyValue("Region", "South")[0]);
            repo.Save();

            // A second instance on the same folder has only the saved manifest to go on, so names
            // and content are compared rather than instances.
            HddRepository again = Open();
            FileDictionary south = again.GetFilesByPropertyValue("Region", "South");
            Assert.Equal(1, south.Count);
            Assert.Equal(sales.Name, south[0].Name);
            Assert.Equal("<sales/>", south[0].GetStringContent());
            Assert.NotNull(again.GetFolderByName(reports.Name));
            Assert.Equal("<top/>", again.GetFileByName(top.Name).GetStringContent());
            // A lookup by property name matches both files whatever their Region value is.
            Assert.Equal(2, again.GetFilesByPropertyName("Region").Count);
        }

        [Fact]
        public void QueriesByValuesIntersectAndRemovalUnindexes()
        {
            HddRepository repo = Open();
            File a = repo.Files.AddNew("A", "xml", "<a/>");
            a.Properties.AddNew("Type", "Report");
            a.Properties.AddNew("Region", "South");
            File b = repo.Files.AddNew("B", "xml", "<b/>");
            b.Properties.AddNew("Type", "Report");
            b.Properties.AddNew("Region", "North");

            // Names and values pair up by position, and a file must match every pair, so only B
            // (Report, North) is returned and "East" matches nothing.
            FileDictionary hit = repo.GetFilesByPropertyValues(new[] { "Type", "Region" }, new[] { "Report", "North" });
            Assert.Equal(1, hit.Count);
            Assert.Same(b, hit[0]);
            Assert.Equal(0, repo.GetFilesByPropertyValues(new[] { "Type", "Region" }, new[] { "Report", "East" }).Count);

            int removed = 0;
            repo.OnFileRemoved += e => removed++;
            // Removing B must raise the event, drop B from the property index (only A remains a
            // Report) and delete its file on disk.
            b.RemoveFromRepository();
            Assert.Equal(1, removed);
            Assert.Equal(1, repo.GetFilesByPropertyValue("Type", "Report").Count);
            Assert.False(System.IO.File.Exists(b.FullPath));
        }

        [Fact]
        public void SaveKeepsBackupOfPreviousManifest()
        {
            HddRepository repo = Open();
            repo.Files.AddNew("A", "xml", "<a/>");
            repo.Save();
            // Saving twice means a previous manifest exists when the backup is expected, under the
            // manifest's name plus ".bak".
            repo.Save();
            Assert.True(System.IO.File.Exists(repo.ManifestFile + ".bak"));
        }

        [Fact]
        public void ErrorPaths()
        {
            // An unconnected repository: Connect rejects a string with no path key, a missing
            // folder and a blank string, and Save and Reload refuse to run.
            HddRepository repo = new HddRepository();
            Assert.Throws<RepositoryConnectionException>(() => repo.Connect("user=x"));
            Assert.Throws<RepositoryConnectionException>(() => repo.Connect("path=" + Path.Combine(dir, "missing")));
            Assert.Throws<ArgumentException>(() => repo.Connect(" "));
            Assert.Throws<RepositoryInvalidOperation>(() => repo.Save());
            Assert.Throws<InvalidOperationException>(() => repo.Reload());

            repo = Open();
            repo.Files.AddNew("A", "xml", "<a/>");
            // With the last argument false, a second file under an existing name is refused. A
            // duplicate folder name is refused the same way.
            Assert.Throws<RepositoryItemCreationException>(() => repo.Files.AddNew("A", "xml", "<a/>", false));
            repo.Folders.AddNew("F");
            Assert.Throws<RepositoryItemCreationException>(() => repo.Folders.AddNew("F"));
            // A list of names and a list of values with different lengths are rejected.
            Assert.Throws<ArgumentException>(() => repo.GetFilesByPropertyValues(new[] { "a" }, new string[0]));
        }

        [Fact]
        public void NameFixerEscapesInvalidFileCharacters()
        {
            // Fix replaces characters that are not allowed in file names with escape sequences,
            // and Unfix must restore the original exactly.
            string fixedName = NameFixer.Fix("a/b:c?");
            Assert.Equal("a@DV@b@LO@c@QM@", fixedName);
            Assert.Equal("a/b:c?", NameFixer.Unfix(fixedName));
        }

        [Fact]
        public void ConnectsToAFolderWhoseNameHoldsAnEqualsSign()
        {
            // The folder name holds an "=", so the value after "Path=" must be kept whole and not
            // split a second time.
            string path = Path.Combine(dir, "a=b");
            Directory.CreateDirectory(path);
            HddRepository repo = new HddRepository();
            repo.Connect("Path=" + path);
            Assert.Equal(path, repo.Path);
        }

        [Fact]
        public void CorruptManifestIsReplacedByItsBackupAndLoaded()
        {
            HddRepository repo = Open();
            File a = repo.Files.AddNew("A", "xml", "<a/>");
            repo.Save();
            repo.Save();
            // An unfinished XML tag overwrites the manifest. Opening the folder again must still
            // find A, which only the backup from the earlier saves can supply.
            System.IO.File.WriteAllText(repo.ManifestFile, "<manifest");

            HddRepository again = Open();
            Assert.Equal("<a/>", again.GetFileByName(a.Name).GetStringContent());
        }
    }
}
