/*
 * Checks that the hours and minutes date formats keep 3 o'clock and 15 o'clock apart. It also
 * checks that cloning a widget panel and a menu item carries their settings over.
 */
using System;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Xunit;

namespace LanveRel.IntelliAppServices.Tests
{
    // Time labels tell the hours apart, and clones of panels and menu items keep what their source holds.
    public class QueryAndMenuTests
    {
        [Fact]
        public void HourLabelsTellAfternoonFromMorning()
        {
            // 3:00 and 15:00 must give different labels. A 12-hour hour without an AM/PM marker
            // would print both as 3 and fail this assertion.
            Assert.NotEqual(new DateTime(2020, 1, 1, 3, 0, 0).ToString(DateTimeFormats.hours), new DateTime(2020, 1, 1, 15, 0, 0).ToString(DateTimeFormats.hours));
            Assert.NotEqual(new DateTime(2020, 1, 1, 3, 30, 0).ToString(DateTimeFormats.minutes), new DateTime(2020, 1, 1, 15, 30, 0).ToString(DateTimeFormats.minutes));
        }

        [Fact]
        public void PanelCloneKeepsWhatThePanelAccepts()
        {
            var panel = new WidgetPanel(PanelType.Rows) { CanBeEmpty = false, AcceptOnlyTextual = true, IsSingleDimension = true };
            var clone = (WidgetPanel)panel.Clone();

            Assert.False(clone.CanBeEmpty);
            Assert.True(clone.AcceptOnlyTextual);
            Assert.True(clone.IsSingleDimension);
        }

        [Fact]
        public void MenuItemCloneKeepsItsDimensions()
        {
            var dims = new DimensionDictionary();
            var item = new IntelliMenuItem("Sales", "prm") { Dimensions = dims };

            // Same, not just equal: the clone shares the source's dimensions dictionary, so a
            // change through one shows through the other.
            Assert.Same(dims, ((IntelliMenuItem)item.Clone()).Dimensions);
        }
    }
}
