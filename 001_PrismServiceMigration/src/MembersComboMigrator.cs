namespace Prism.Service.Migration
{
    using System;
    using System.Drawing;
    using System.Linq;

    using LanveRel;
    using LanveRel.IntelliAppServices;
    using LanveRel.IntelliAppServices.Data;
    using LanveRel.IntelliAppServices.Data.Builders;
    using LanveRel.IntelliAppServices.Data.Panels;
    using LanveRel.IntelliAppServices.Data.Panels.Items;
    using LanveRel.InformationSharing.Documents;
    using LanveRel.InformationSharing.Documents.Widgets;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Runtime.AES.IntelliTheme;
    using Prism.Runtime.Common;
    using Prism.Runtime.Common.Collections;

    /// <summary>
    ///     Class MembersComboMigrator.
    /// </summary>
    public class MembersComboMigrator : WidgetMigratorBase<MembersComboBoxDocument, MemberListDocument>
    {
        #region Methods

        /// <summary>
        ///     Gets the widget's size.
        /// </summary>
        /// <param name="desktopWidget">The widget document.</param>
        /// <returns>The widget's minimal size.</returns>
        protected override Size GetWidgetSize(MembersComboBoxDocument desktopWidget)
        {
            // The height is fixed at 22 so the drop-down keeps a single-row height whatever the
            // desktop widget's height was; only the width is carried over.
            return new Size(desktopWidget.Width, 22);
        }

        /// <summary>
        ///     Converts the desktop widget to a server widget.
        /// </summary>
        /// <param name="desktopWidget">The desktop widget.</param>
        /// <param name="serviceWidget">The service widget.</param>
        protected override void ConvertData(MembersComboBoxDocument desktopWidget, MemberListDocument serviceWidget)
        {
            serviceWidget.Type = "selector/combobox";

#pragma warning disable 0618
            serviceWidget.WidgetTypeTEMPSUPPORT = WidgetType.MdData;
#pragma warning restore 0618
            var selectedItem = serviceWidget.SelectionPanel;
            var query = serviceWidget.QueryBuilder;

            // Convert fixed parameters
            selectedItem.IsMultiSelection = desktopWidget.ComboType == ComboType.Checkbox;
            query.IsShowingSets = desktopWidget.ShowTotal;
            if (desktopWidget.AutoselectionType == AutoSelectionType.SingleCategory)
            {
                // Both auto-select options use the same behaviour and differ only in the default
                // selection mode.
                selectedItem.AutoSelectionBehavior = SelectionBehavior.AutoselectSingleCategory;
                selectedItem.DefaultSelectionMode = SelectionMode.AutomaticNetOrSingleCategory;
            }
            else if (desktopWidget.AutoselectionType == AutoSelectionType.SingleCardinalCategory)
            {
                selectedItem.AutoSelectionBehavior = SelectionBehavior.AutoselectSingleCategory;
                selectedItem.DefaultSelectionMode = SelectionMode.AutomaticNetOrSingleCat_Net;
            }
            else
            {
                // Any other auto-selection type turns auto-selection off and falls back to net or
                // all.
                selectedItem.AutoSelectionBehavior = SelectionBehavior.Nothing;
                selectedItem.DefaultSelectionMode = SelectionMode.AutomaticNetOrAll;
            }

            // Initialize panels
            serviceWidget.Data.BeginLoad();
            if (desktopWidget.Set != null)
            {
                // Work on a deep clone so clearing members below never alters the desktop
                // document's set.
                var set = desktopWidget.Set.DeepClone();
                if (!set.IsGroup)
                {
                    // Members in a combolist come from the input fileset. Remove any members from the set that comes
                    // from the desktop widget if any.
                    set.ClearMembers();
                }

                // The ROWS panel takes at most this one set, which is the set the initial
                // selection is later searched on.
                serviceWidget.Data.Panels.Get<ListPanel>("ROWS").Add(set);
            }

            // Add copy of banner. Banner ANDS should NEVER slice the member list.
            serviceWidget.Data.Panels.Get<BgPanel>("BG").AddRange(desktopWidget.Inputs[PanelType.Banner]
                .Data.OfType<Set>().Select(s => s.DeepClone()));
            // Panel changes made between BeginLoad and EndLoad are applied as one load, so EndLoad
            // must run before any selection is set on the loaded items.
            serviceWidget.Data.EndLoad();

            // Set initial selection
            if (desktopWidget.IsTotalSelected)
            {
                // Selecting the total wins over any stored current selection.
                selectedItem.SelectAll(SelectionChangedSources.Initialization, false, false, false);
            }
            else if (desktopWidget.CurrentSelection == null || desktopWidget.CurrentSelection.Count == 0)
            {
                // A null or empty stored selection both lead to an explicit empty selection rather
                // than leaving the default in place.
                selectedItem.SelectNothing(SelectionChangedSources.Initialization, false, false, false);
            }
            else
            {
                // Search for initial selection on the unique source set
                var uniqueSet = serviceWidget.Data.Panels.Get<ListPanel>().Items.OfType<SetItem>().FirstOrDefault();
                // Without a source set in ROWS there is nothing to bind the stored members to, so
                // the initial selection is left as it is.
                if (uniqueSet != null)
                {
                    // NOTE: No need to reselect banner total.
                    var items =
                        desktopWidget.CurrentSelection.OfType<IMemberExpression>()
                            .Select(m => new MDTSelectionItem(uniqueSet, m));
                    // Only entries that are member expressions are carried over; any others in the
                    // stored selection are dropped.
                    selectedItem.ReplaceSelection(items, false, false, false);
                }
            }
        }

        /// <summary>
        ///     Converts the options of the desktop widget to a service widget.
        /// </summary>
        /// <param name="desktopWidget">The desktop widget.</param>
        /// <param name="serviceWidget">The service widget.</param>
        /// <param name="options">The options of the service widget.</param>
        /// <returns>The new options object.</returns>
        protected override dynamic ConvertOptions(MembersComboBoxDocument desktopWidget, MemberListDocument serviceWidget, dynamic options)
        {
            ThemeFontDef font = desktopWidget.Theme.TryGetFontDef(ThemeFontDefs.ExpMemberList);
            ThemeBorderDef border = desktopWidget.Theme.TryGetBorderDef(ThemeBorderDefs.WidgetMemberList);
            ThemeColorDef color = desktopWidget.Theme.TryGetColorDef(ThemeBodyColorDefs.ExpMemberList);
            // The font definition is used without a null check, unlike the border and colour, so
            // the theme must provide it.
            dynamic css = font.ToCss();
            if (border != null)
            {
                // Border colour uses the RGB transparent mode while the background below uses
                // RGBA.
                css.borderColor = border.Color.ToWebColor(WebColorTransparentMode.TransparentRgb);
            }

            if (color != null)
            {
                css.backgroundColor = color.MainColor.ToWebColor(WebColorTransparentMode.TransparentRgba);
            }

            options.style = css;
            options.isDropdownArrowVisible = desktopWidget.IsDropdownArrowVisible;
            // The base implementation receives the options after style and arrow visibility are
            // set, and its result is what gets returned.
            return base.ConvertOptions(desktopWidget, serviceWidget, (object)options);
        }

        #endregion
    }
}
