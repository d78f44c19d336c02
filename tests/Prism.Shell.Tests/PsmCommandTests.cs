/*
 * Each test writes a fresh .psm project through AESStorage and puts one XML file in it. It then
 * runs "psm replace Prev=Sales New=Revenue" through DebugEnvironment, reopens the file and checks
 * how the name was rewritten. ReplaceSalesWithRevenue fixes the order: create the file and write
 * its key, reopen it to fill it, run the command, reopen it to check, and delete it in finally.
 * The tests cover attribute values, a title with two occurrences, and XML held as hex text inside
 * a repository block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Prism.Runtime.AES.Serialization;
using Prism.Shell;
using Xunit;

namespace Prism.Shell.Tests
{
    public class PsmCommandTests
    {
        // Writes a new project file (the storage key as AESStorage writes it), fills it, runs
        // "psm replace Prev=Sales New=Revenue" on it and hands the reopened file to check.
        static void ReplaceSalesWithRevenue(Action<AESStorage> fill, Action<AESStorage> check)
        {
            // The "N" format gives 32 hex digits with no dashes, so each run gets its own file
            // name.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".psm");
            try
            {
                using (var storage = new AESStorage(path))
                {
                    storage.Activate(false);
                    // WriteKey is non-public and is reached by reflection; the key is 48 random
                    // bytes, three GUIDs of 16 bytes each.
                    typeof(AESStorage).GetMethod("WriteKey", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(storage, new object[] { Guid.NewGuid().ToByteArray().Concat(Guid.NewGuid().ToByteArray()).Concat(Guid.NewGuid().ToByteArray()).ToArray() });
                }
                // A second instance opens the file with its key in place, and it disconnects
                // before the command opens the same file.
                using (var psm = new AESStorage(path))
                {
                    psm.Connect(false);
                    fill(psm);
                    psm.Disconnect(false, false);
                }

                var errors = new List<string>();
                new DebugEnvironment { ErrorHandler = errors.Add }.Run(new[] { "psm", "replace", "File=" + path, "Prev=Sales", "New=Revenue" });
                // Any message sent to ErrorHandler fails the test, so the replace must have run
                // without reporting an error.
                Assert.Empty(errors);

                using (var psm = new AESStorage(path))
                {
                    psm.Connect(true);
                    check(psm);
                }
            }
            finally
            {
                // Runs even when an assertion or the command throws, so no temp project is left
                // behind.
                File.Delete(path);
            }
        }

        [Fact]
        public void ReplaceRenamesTheDataSourceInPlace()
        {
            // "Sales" appears both as a whole attribute value and inside a bracketed member name,
            // and both must become "Revenue".
            ReplaceSalesWithRevenue(
                psm => psm.SetXml(psm.GetFolder("widgets", true).GetFile("w1", true),
                    new XElement("Widget", new XAttribute("Source", "Sales"), new XAttribute("Field", "[Sales].[Amount]"))),
                psm =>
                {
                    var w = psm.GetXml(psm.GetFolder("widgets", false).GetFile("w1", false));
                    Assert.Equal("Revenue", (string)w.Attribute("Source"));
                    Assert.Equal("[Revenue].[Amount]", (string)w.Attribute("Field"));
                });
        }

        [Fact]
        public void ReplaceKeepsTheTextBeforeATrailingName()
        {
            // Only the trailing "Sales" is expected to change; the earlier "Sales" inside the text
            // stays.
            ReplaceSalesWithRevenue(
                psm => psm.SetXml(psm.GetFolder("widgets", true).GetFile("w1", true),
                    new XElement("Widget", new XAttribute("Title", "Total Sales of Sales"))),
                psm => Assert.Equal("Total Sales of Revenue",
                    (string)psm.GetXml(psm.GetFolder("widgets", false).GetFile("w1", false)).Attribute("Title")));
        }

        [Fact]
        public void ReplaceSavesANameFoundOnlyInsideRepositoryContent()
        {
            ReplaceSalesWithRevenue(
                psm =>
                {
                    // a CONTENT block holds its XML as BinHex text
                    var ms = new MemoryStream();
                    XmlTextWriter w = ms.CreateXmlWriter();
                    new XElement("Widget", new XAttribute("Source", "Sales")).WriteTo(w);
                    w.Flush();
                    // BitConverter writes dash-separated pairs, for example bytes 0x3C 0x57 as
                    // "3C-57", so removing the dashes leaves two hex digits per byte.
                    string hex = BitConverter.ToString(ms.ToArray()).Replace("-", "");
                    // The name exists only in hex form here, so the command has to decode CONTENT
                    // to find it and write it back.
                    psm.SetXml(psm.GetFile("repository.dat", true),
                        new XElement("Repository", new XElement("Item", new XElement("CONTENT", hex))));
                },
                psm =>
                {
                    string hex = psm.GetXml(psm.GetFile("repository.dat", false)).Descendants("CONTENT").Single().Value;
                    // Reads the hex back two digits per byte: "3C57" has length 4, giving i = 0
                    // and 1 and the bytes 0x3C and 0x57.
                    byte[] bytes = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
                    Assert.Equal("Revenue", (string)XElement.Load(new MemoryStream(bytes)).Attribute("Source"));
                });
        }
    }
}
