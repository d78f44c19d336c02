/*
 * Applies client-supplied values as a widget's selection, and reports whether a widget has one.
 * The arr overload of SelectMembersCompound builds MDTSelectionItems from each object's dataItem
 * and items list. The obj overload handles calendar ranges itself and otherwise wraps its argument
 * in an array for the arr overload. SelectMembers first checks the first value against two
 * sentinel strings for select-all and clear, then lets the panel's concrete type decide how the
 * values are applied.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Dynamic;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.InformationSourceManager.Tools;

namespace Prism.Service
{
    public static class WidgetExtensions
    {
        #region Selection Property

        public static bool HasSelection(this IWidgetV2 widget)
        {
            if (widget == null || widget.Data == null || widget.Data.SelectionPanel == null)
                return false;

            var value = widget.Data.SelectionPanel.Selection;
            // A selection counts only with a non-null value, and, if it carries a tuple, a
            // non-empty one; a value with no tuple counts as selected.
            return value != null && value.Value != null && (value.ValueAsTuple == null || !value.ValueAsTuple.IsEmpty);
        }

        #endregion Selection Property

        #region Selection Methods

        public static void SelectMembersCompound(this IWidgetV2 widget, arr membersByDimensionality, IFormatProvider formatProvider, bool refresh)
        {
            // Only MDT selection panels are handled; any other panel type throws
            // NotImplementedException.
            if (widget.Data.SelectionPanel is MDTSelectionPanel)
            {
                var items = new List<MDTSelectionItem>();

                foreach (obj d in membersByDimensionality.OfType<obj>())
                {
                    var dataItem = d.Get<string>("dataItem");

                    // Non-string entries are skipped by OfType. Example: {dataItem:"d",
                    // items:["a","b"]} yields items (d,a) and (d,b), each kept only if IsValid.
                    var dims = ((System.Collections.IEnumerable)d["items"]).OfType<string>();

                    foreach (var item in dims.Select(name => new MDTSelectionItem(dataItem, name)).Where(selectionItem => selectionItem.IsValid))
                    {
                        items.Add(item);
                    }

                }

                ((MDTSelectionPanel)widget.Data.SelectionPanel).ReplaceSelection(items, true, true, refresh);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public static void SelectMembersCompound(this IWidgetV2 widget, obj membersByDimensionality, IFormatProvider formatProvider, bool refresh)
        {
            if (widget.Data.SelectionPanel is CalendarSelectionPanel)
            {
                // A missing or null isRange counts as false.
                var isRange = membersByDimensionality.Get<bool?>("isRange") ?? false;

                if (isRange)
                {
                    ((CalendarSelectionPanel)widget.Data.SelectionPanel).SetRange(
                        start: membersByDimensionality.Get<string>("rangeStart"),
                        end: membersByDimensionality.Get<string>("rangeEnd"),
                        formatProvider: formatProvider,
                        format: null,
                        updateOutgoingWidgets: true,
                        updateScopeHierarchy: true,
                        refresh: refresh);

                    return;
                }
            }

            // Non-range calendar input and every other panel type fall through here as a
            // one-element array.
            SelectMembersCompound(widget, new arr(membersByDimensionality), formatProvider, refresh);
        }

        public static void SelectMembers(this IWidgetV2 widget, IEnumerable<string> selection, IFormatProvider formatProvider, bool refresh)
        {
            // The list is used only by the calendar branch; display is the first value, the only
            // one checked for sentinels.
            var items = selection.ToList();
            var display = selection.FirstOrDefault();

            // An empty sequence gives a null display and so selects all, just like the first
            // sentinel.
            if (display == null || display == "{ALL-3DADB302-6726-4825-9C42-8C53AE1B6A51}")
            {
                widget.Data.SelectionPanel.SelectAll(SelectionChangedSources.Host, true, true, refresh);
                return;
            }

            if (display == "{CLEAR-3DADB302-6726-4825-9C42-8C53AE1B6A51}")
            {
                widget.Data.SelectionPanel.ClearSelection(SelectionChangedSources.Host, true, true, refresh);
                return;
            }

            // Calendar panels read every value as a day in the given pattern, text and numeric
            // panels use only the first value, and panels of other types are left unchanged.
            if (widget.Data.SelectionPanel is MDTSelectionPanel)
            {
                // A non-empty rows panel is preferred over a columns panel; with neither, the
                // selection stays as it is.
                DataPanel panel = widget.Data.Panels.OfType<RowsPanel>().Where(p => !p.IsEmpty).FirstOrDefault();

                if (panel == null)
                    panel = widget.Data.Panels.OfType<ColumnsPanel>().Where(p => !p.IsEmpty).FirstOrDefault();

                if (panel == null) return;

                var item = panel.Items.FirstOrDefault();

                // A first value equal to the widget title, the first item's caption or its
                // assignable's caption is treated as a header and selects all.
                if (display == widget.Title || item.Caption == display || item.Assignable.GetCaption() == display)
                {
                    widget.Data.SelectionPanel.SelectAll(SelectionChangedSources.Host, true, true, refresh);
                    return;
                }

                // Each value becomes a member keyed by the first item's caption; unlike the
                // compound path, no IsValid filter is applied.
                var selectionItems = selection.Select(member => new MDTSelectionItem(item.Caption, member));


                ((MDTSelectionPanel)widget.Data.SelectionPanel).ReplaceSelection(selectionItems, true, true, refresh);
            }
            else if (widget.Data.SelectionPanel is SingleDimensionSelectionPanel)
            {
                // Single-dimension panels are not supported and throw.
                throw new NotImplementedException();
            }
            else if (widget.Data.SelectionPanel is CalendarSelectionPanel)
            {
                ((CalendarSelectionPanel)widget.Data.SelectionPanel).SetDays(items, formatProvider, "YYYY,MM,DD", true, true, true, refresh);
            }
            else if (widget.Data.SelectionPanel is TextSelectionPanel)
            {
                ((TextSelectionPanel)widget.Data.SelectionPanel).Text = display;
            }
            else if (widget.Data.SelectionPanel is NumericSelectionPanel)
            {
                ((NumericSelectionPanel)widget.Data.SelectionPanel).FromString(display, formatProvider);
            }
        }

        #endregion Selection Methods
    }
}
