/*
 * Checks data panels and widget data with small in-memory inputs. It covers calendar selection
 * calls, cloning an item, refusing duplicate keys, saving widget outputs to XML text and reading
 * them back, and a members result with nothing loaded. Reader builds an XmlTextReader over a
 * string and leaves it on the root element, which is where the WidgetOutputs constructor is handed
 * it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Builders;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.UalClient.CachedExecution;
using Prism.Runtime.Base.Exceptions;
using Xunit;

namespace LanveRel.IntelliAppServices.Tests
{
    // Data panels and widget data: selection states, saved widget outputs and member results.
    public class DataPanelsTests
    {
        private static XmlTextReader Reader(string xml)
        {
            var reader = new XmlTextReader(new StringReader(xml));
            // MoveToContent skips any declaration or whitespace and stops on the root element.
            reader.MoveToContent();
            return reader;
        }

        [Fact]
        public void SelectingNothingOnACalendarIsNotTheClearedState()
        {
            var panel = new CalendarSelectionPanel();

            // Both calls return true one after the other, so after SelectNothing the panel is not
            // yet in the state that ClearSelection produces.
            Assert.True(panel.SelectNothing(SelectionChangedSources.ui, false, false, false));
            Assert.True(panel.ClearSelection(SelectionChangedSources.ui, false, false, false));
        }

        [Fact]
        public void AnItemBuiltWithAKeyClonesWithThatKey()
        {
            var panel = new DataPanel(new WidgetData());

            Assert.Equal("Region", new DataPanelItem(panel, "Region").Clone(panel).Key);
        }

        [Fact]
        public void AnItemRefusedForItsKeyLeavesTheItemsAsTheyWere()
        {
            var panel = new DataPanel(new WidgetData());
            var items = new DataPanelItems(panel) { new DataPanelItem(panel, "A"), new DataPanelItem(panel, "B") };

            // The key clash with "A" in slot 0 throws before anything is replaced, so slot 1 keeps
            // "B" and its key stays registered.
            Assert.Throws<KeyAlreadyExistsException>(() => items[1] = new DataPanelItem(panel, "A"));
            Assert.Equal("B", items[1].Key);
            Assert.True(items.ContainsKey("B"));
        }

        [Fact]
        public void WidgetOutputsKeepTheBackgroundFlagWhenSavedAndRead()
        {
            // AGB="1" is read as AffectGlobalBackground, and it must be written out again for the
            // second reader to see it.
            var outputs = new WidgetOutputs(Reader("<WidgetOutputs AGB=\"1\"/>"));
            var text = new StringWriter();
            using (var writer = new XmlTextWriter(text))
                outputs.Serialize(writer);

            Assert.True(new WidgetOutputs(Reader(text.ToString())).AffectGlobalBackground);
        }

        [Fact]
        public void UnloadedMembersResultReportsMembersAsMissing()
        {
            // A result built from null has no members loaded. Contains is therefore false, and
            // IntersectWith returns false with the member placed in missing.
            var result = new MembersQueryBuilder.Result(null);
            var member = new DummyMeasure("Sales", "Sales", "[Measures].[Sales]", null);
            IEnumerable<object> found, missing;

            Assert.False(result.Contains(null, (object)member));
            Assert.False(result.IntersectWith(null, new object[] { member }, out found, out missing));
            Assert.Same(member, missing.Single());
        }
    }
}
