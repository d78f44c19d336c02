using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Prism.Runtime.AES.Serialization;
using Prism.Shell;
using Xunit;

namespace Prism.Shell.Tests
{
    public class PsmTests
    {
        [Fact]
        public void ReplaceRenamesTheDataSourceInPlace()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".psm");
            try
            {
                // a new project file: a compound file holding the storage key (written as AESStorage writes it)
                using (var storage = new AESStorage(path))
                {
                    storage.Activate(false);
                    typeof(AESStorage).GetMethod("WriteKey", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(storage, new object[] { Guid.NewGuid().ToByteArray().Concat(Guid.NewGuid().ToByteArray()).Concat(Guid.NewGuid().ToByteArray()).ToArray() });
                }
                using (var psm = new AESStorage(path))
                {
                    psm.Connect(false);
                    psm.SetXml(psm.GetFolder("widgets", true).GetFile("w1", true),
                        new XElement("Widget", new XAttribute("Source", "Sales"), new XAttribute("Field", "[Sales].[Amount]")));
                    psm.Disconnect(false, false);
                }

                var errors = new List<string>();
                new DebugEnvironment { ErrorHandler = errors.Add }.Run(new[] { "psm", "replace", "File=" + path, "Prev=Sales", "New=Revenue" });
                Assert.Empty(errors);

                using (var psm = new AESStorage(path))
                {
                    psm.Connect(true);
                    var w = psm.GetXml(psm.GetFolder("widgets", false).GetFile("w1", false));
                    Assert.Equal("Revenue", (string)w.Attribute("Source"));
                    Assert.Equal("[Revenue].[Amount]", (string)w.Attribute("Field"));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
