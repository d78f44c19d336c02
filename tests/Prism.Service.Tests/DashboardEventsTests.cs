/*
 * Tests the JSON shape of dashboard event arguments and the helpers that check event names.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace Prism.Service.Tests
{
    public class DashboardEventsTests
    {
        [Fact]
        public void EventsReachClientsAsNamedJson()
        {
            var selection = new WidgetSelectionChangedEventArgs("w1", "id1", "add", "user", new[] { "2024" });
            JObject json = JObject.FromObject(selection);

            Assert.Equal(DashboardEvents.WidgetSelectionChangedEventName, (string)json["Name"]);
            // The widget id is serialized under the key "widgetdid", and the selection values as
            // an array.
            Assert.Equal("w1", (string)json["widgetdid"]);
            Assert.Equal("2024", (string)json["Selection"][0]);

            var error = JObject.FromObject(new DashboardErrorEventArgs("Error_X", "failed", "inner"));
            Assert.True((bool)error["IsError"]);
            Assert.Equal("failed", (string)error["ErrorMessage"]);
        }

        [Fact]
        public void NameChecksMatchExactlyAndTolerateNull()
        {
            Assert.True(new WidgetEventArgs(DashboardEvents.WidgetBeginUpdateEventName, "w", "i").IsWidgetBeginUpdate());
            // The lower-case name does not match, so the checks are exact. On a null argument the
            // check returns false instead of throwing.
            Assert.False(new DashboardEventArgs("widget_beginupdate").IsWidgetBeginUpdate());
            Assert.False(((DashboardEventArgs)null).IsDashboardRefreshStarted());
        }
    }
}
