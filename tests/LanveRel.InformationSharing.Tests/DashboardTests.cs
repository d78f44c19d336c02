/*
 * Two tests on the dashboard package in a headless host. The first checks three things in a new
 * authoring environment: the package's manifest is listed, the New and Open dashboard commands can
 * be made, and sheet command types resolve by full name. It also checks that the messenger knows
 * two DataView messages. The second reads the sheet template embedded in the package assembly and
 * parses the start of it.
 */
using System.IO;
using System.Xml;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Serialization;
using Prism.Runtime.AES;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    public class DashboardTests
    {
        // Job: the dashboard package joins a host - its document template gives the New/Open
        // dashboard commands, the sheet commands its documents attach by name resolve, and its
        // messages reach the messenger.
        [Fact]
        public void Package_JoinsHeadlessHost()
        {
            var app = SharingApp.Start();
            Assert.Contains(app.PackageManager.Manifests, m => m.Name == "LanveRel.InformationSharing");

            // The environment is closed in the finally block, so it is closed even when an
            // assertion fails.
            var env = app.CreateEnvironment(PrismEnvironmentType.Authoring);
            try
            {
                Assert.IsType<NewPrismDocumentCommand>(NewPrismDocumentCommand.GetCommand(env));
                var template = env.RDT.GetDocumentTemplate(typeof(PrismDocumentTemplate));
                Assert.IsType<OpenPrismDocumentCommand>(template.CreateCommand("OpenPrismDocument"));

                // FindType looks the type up by its name as a string. If a command class is
                // renamed or moved, the typeof side still compiles, but the equality fails.
                Assert.Equal(typeof(AddSheetCommand), env.PackageManager.FindType("LanveRel.InformationSharing.Commands.AddSheetCommand"));
                Assert.Equal(typeof(RemoveSheetsCommand), env.PackageManager.FindType("LanveRel.InformationSharing.Commands.RemoveSheetsCommand"));
                Assert.Equal(typeof(SavePrismDocumentCommand), env.PackageManager.FindType("LanveRel.InformationSharing.Commands.SavePrismDocumentCommand"));

                Assert.True(app.Messenger.ContainsMessage("DataView.JumpTo"));
                Assert.True(app.Messenger.ContainsMessage("DataView.BeginUpdate"));
            }
            finally
            {
                app.CloseEnvironment(env);
            }
        }

        // Job: generate a sample dashboard - the generator reads its sheet template from this
        // assembly and parses it as a sheet element fragment.
        [Fact]
        public void Generator_TemplateIsASheetFragment()
        {
            var app = SharingApp.Start();
            string content;
            // GetManifestResourceStream returns null when no resource has this name, and the
            // NotNull check catches that before anything is read.
            using (Stream s = typeof(InformationSharingPackage).Assembly.GetManifestResourceStream("LanveRel.InformationSharing.Templates.Template1.xml"))
            {
                Assert.NotNull(s);
                content = new StreamReader(s).ReadToEnd();
            }

            // InitTextReader gives an XmlTextReader over the template text. The first Read must
            // land on the Sheet element, so the template has to start directly with it, carrying a
            // did and a title.
            XmlTextReader reader = new SheetDocumentReader("template", app.ActiveEnvironment).InitTextReader(content);
            reader.Read();
            Assert.Equal("Sheet", reader.Name);
            Assert.False(string.IsNullOrEmpty(reader.GetAttribute("did")));
            Assert.False(string.IsNullOrEmpty(reader.GetAttribute("title")));
            // ReadToFollowing moves forward to the next element named
            // PageDocumentWriter.ElementsNode. It returns false when none follows, so the template
            // must hold that element after the Sheet start.
            Assert.True(reader.ReadToFollowing(PageDocumentWriter.ElementsNode));
        }
    }
}
