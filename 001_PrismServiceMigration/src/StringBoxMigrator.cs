/*
 * Converts a desktop string text box into a service text box selector. ConvertOptions builds a
 * style object from the desktop theme's background, border and content font and attaches it to the
 * options before the base class handles them. ConvertData sets the selector type and copies the
 * selection panel's trimming, default flags and current selection inside a BeginLoad/EndLoad pair
 * on the data.
 */
using System;
using System.Dynamic;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices;
using Prism.Runtime.AES;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common;

namespace Prism.Service.Migration
{
    public class StringBoxMigrator : WidgetMigratorBase<LanveRel.InformationSharing.Documents.Widgets.StringTextBoxDocument, Prism.Service.StringBoxDocument>
    {
        protected override object ConvertOptions(StringTextBoxDocument desktopWidget, StringBoxDocument serviceWidget, object options)
        {
            var myoptions = options as dynamic;
            // The style is attached before it is filled; properties added later still show on
            // options.style because the same object is referenced.
            dynamic style = new ExpandoObject();
            myoptions.style = style;

            Prism.Runtime.AES.IntelliTheme.ThemeColorDef themePair = desktopWidget.Theme[ThemeBodyColorDefs.ContentBackground];
            // A background color with alpha 0 adds no backgroundColor entry at all.
            if (themePair.MainColor.A > 0)
            {
                style.backgroundColor = themePair.MainColor.ToWebColor();
            }
            Prism.Runtime.AES.IntelliTheme.ThemeBorderDef themeBorderDef = desktopWidget.Theme[ThemeBorderDefs.ContentBorder, ThemeBorderDefs.WidgetBorder];
            if (themeBorderDef.Color.A > 0)
            {
                // The width is cast to int, so a border width of 1.6 is written as "1px".
                style.border = String.Format("{0} {1}px solid", themeBorderDef.Color.ToWebColorString(WebColorTransparentMode.ARGB), (int)themeBorderDef.Width);
            }
            var themeFontDef = desktopWidget.Theme.GetFontDef(ThemeFontDefs.ContentFont);
            style.fontFamily = themeFontDef.FontName;
            style.fontSize = themeFontDef.FontSize;
            // Keys with hyphens cannot be dynamic member names, so they are set through the
            // dictionary view of the same object.
            var styleEntries = (System.Collections.Generic.IDictionary<string, object>)style;
            styleEntries["text-align"] = "left";
            style.color = themeFontDef.Color.ToWebColorString(WebColorTransparentMode.ARGB);
            // Each flag is tested separately; Bold | Italic adds both font-weight and font-style.
            if ((themeFontDef.FontStyle & System.Drawing.FontStyle.Bold) != 0) styleEntries["font-weight"] = "bold";
            if ((themeFontDef.FontStyle & System.Drawing.FontStyle.Italic) != 0) styleEntries["font-style"] = "italic";
            if ((themeFontDef.FontStyle & System.Drawing.FontStyle.Underline) != 0) styleEntries["text-decoration"] = "underline";
            // The base class receives the same options object, now carrying the style.
            return base.ConvertOptions(desktopWidget, serviceWidget, options);
        }

        protected override void ConvertData(StringTextBoxDocument desktopWidget, StringBoxDocument serviceWidget)
        {
            // For this widget the type is set here in ConvertData, with no ConvertStyle override.
            serviceWidget.Type = "selector/textbox";
            serviceWidget.WidgetTypeTEMPSUPPORT = WidgetType.Selector_TextSelector;


            serviceWidget.Data.BeginLoad();

            //data panel
            serviceWidget.SelectionPanel.TrimWhiteSpaces = desktopWidget.SelectionPanel.TrimWhiteSpaces;
            serviceWidget.SelectionPanel.DefaultAll = desktopWidget.SelectionPanel.DefaultAll;
            serviceWidget.SelectionPanel.DefaultNothing = desktopWidget.SelectionPanel.DefaultNothing;
            serviceWidget.SelectionPanel.DefaultReset = desktopWidget.SelectionPanel.DefaultReset;
            // The desktop selection is applied with Selector as the change source.
            serviceWidget.SelectionPanel.SetSelection(SelectionChangedSources.Selector, desktopWidget.SelectionPanel.Selection, false, false, false);


            serviceWidget.Data.EndLoad();

        }

    }
}
