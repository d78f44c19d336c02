using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.Common.Resources;
using Xunit;
using AbacusLocalized = LanveRel.Abacus.UI.Resources.Localized;

namespace LanveRel.InformationSharing.Tests
{
    // The string tables and images that the screens read by name, shipped in their parts.
    public class ResourcesReadByNameTests
    {
        // Job: each string table of 010 answers through its Designer class (a table that is not
        // embedded under the Designer's base name throws MissingManifestResourceException).
        [Fact]
        public void StringTables_AnswerThroughTheirDesignerClasses()
        {
            var answers = new[]
            {
                Actions.Resources.ActionsResources.ApplyScopeCaption,
                Resources.DataboundProperties.DataBarFormatName,
                Resources.WpfTooltulItems.SortHeader,
                Tools.MetadataMenu.Resources.Members.GroupToRepository_Caption,
                ViewModels.DimensionExplorer.resources.ViewModelNames.DimensionMemberListViewModel_Caption,
            };
            Assert.All(answers, answer => Assert.False(string.IsNullOrEmpty(answer)));
        }

        // Job: every entry the Designer classes of 003's string tables read is held by its table (a
        // missing key answers null, and a message formatted from it throws).
        [Fact]
        public void StringTables_Of003_HoldEveryEntryTheirDesignerClassesRead()
        {
            Type[] types;
            try { types = typeof(AbacusLocalized.Browser).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types; }
            var entries = types
                .Where(t => t != null && t.Namespace == typeof(AbacusLocalized.Browser).Namespace && t.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) != null)
                .SelectMany(t => t.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(p => p.Name != "ResourceManager" && p.Name != "Culture")
                .ToList();
            Assert.Equal(19, entries.Select(p => p.DeclaringType).Distinct().Count());
            Assert.All(entries, p => Assert.True(p.GetValue(null) != null, p.DeclaringType.Name + "." + p.Name));
        }

        // Job: a widget shown on the dashboard's canvas gets the header buttons of 010's package, whose
        // images 035's ResourceExtractor loads from its assembly (on a missing name it hands out a blank
        // bitmap and keeps nothing).
        [Fact]
        public void HeaderButtons_ImagesComeFromTheResourceAssembly()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                ViewJobTests.RegisterWidgets();
                var sheet = (SheetDocument)ViewJobTests.NewDashboard(app).Children[0];
                var view = (GraphicElementBase)ViewJobTests.ShowOnCanvas(Dashboards.AddWidget<TextSearchDocument>(sheet, 0));

                var header = view.Canvas.ElementsManager.CanvasHeader;
                var registered = (IDictionary<string, HeaderButtonBase>)typeof(CanvasHeader)
                    .GetField("_registeredButtonsMap", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(header);
                var buttons = registered.Values
                    .Where(b => b.GetType().Namespace == "LanveRel.InformationSharing.CanvasViews.HeaderButtons").ToList();
                Assert.Equal(8, buttons.Count);

                var loaded = (Hashtable)typeof(ResourceExtractor).GetField("_images", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                Assert.All(buttons, b => Assert.Contains(b.Image, loaded.Values.Cast<object>()));
            });
        }

        // Job: a parameter shown in a question's editors takes its image by type from the images that
        // InformationSharingImages reads from 035's InformationSharingGeneral table (the small image
        // scaled from the large).
        [Fact]
        public void ParameterImage_ComesByTypeFromTheInformationSharingTable()
        {
            var image = InformationSharingImages.GetImage(InformationSharingImageTypes.ParameterSmall);
            Assert.Equal(InformationSharingImages.cSmallImageSize, image.Size);
        }
    }
}
