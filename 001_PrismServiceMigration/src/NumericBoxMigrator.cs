/*
 * Turns a desktop numeric text box widget into a service numeric box widget. ConvertOptions adds a
 * CSS-like style object to the options, built from the desktop widget's theme body color, border
 * and font for selector control text, and then passes the same options object to the base class.
 * ConvertData sets the service widget's type, then copies the selection panel's range, number
 * settings, defaults and current selection between BeginLoad and EndLoad on its data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Dynamic;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.AES.IntelliTheme;

namespace Prism.Service.Migration
{
    public class NumericBoxMigrator : WidgetMigratorBase<NumericTextBoxDocument, NumericBoxDocument>
    {
        protected override object ConvertOptions(NumericTextBoxDocument desktopWidget, NumericBoxDocument serviceWidget,
            object options)
        {
            // A new expando object is attached as the options' style member; style and
            // styleEntries are two views of that one object, and the dictionary view allows
            // hyphenated CSS keys that cannot be written as dynamic member names.
            dynamic dynamicOptions = options;
            dynamic style = new ExpandoObject();
            dynamicOptions.style = style;
            var styleEntries = (IDictionary<string, object>)style;
            var bodyColor = desktopWidget.Theme[ThemeBodyColorDefs.SelectorControlText];
            // A fully transparent body color (alpha 0) leaves backgroundColor unset.
            if (bodyColor.MainColor.A > 0)
                style.backgroundColor = bodyColor.MainColor.ToWebColor();
            var borderColor = desktopWidget.Theme[ThemeBorderDefs.SelectorControlText,
                ThemeBorderDefs.BorderStyleDefault];
            if (borderColor.Color.A > 0)
                style.border = $"{borderColor.Color.ToWebColorString()} {(int)borderColor.Width}px solid";
            var fontDef = desktopWidget.Theme.GetFontDef(ThemeFontDefs.SelectorControlText);
            style.fontFamily = fontDef.FontName;
            style.fontSize = fontDef.FontSize;
            styleEntries["text-align"] = "right";
            style.color = fontDef.Color.ToWebColorString();
            // Each font flag is tested on its own, so bold italic text gets both font-weight and
            // font-style entries.
            if ((fontDef.FontStyle & System.Drawing.FontStyle.Bold) != 0)
                styleEntries["font-weight"] = "bold";
            if ((fontDef.FontStyle & System.Drawing.FontStyle.Italic) != 0)
                styleEntries["font-style"] = "italic";
            if ((fontDef.FontStyle & System.Drawing.FontStyle.Underline) != 0)
                styleEntries["text-decoration"] = "underline";
            // The base class receives the options object that now carries the style.
            return base.ConvertOptions(desktopWidget, serviceWidget, options);
        }

        protected override void ConvertData(NumericTextBoxDocument desktopWidget, NumericBoxDocument serviceWidget)
        {
            serviceWidget.Type = "selector/numericbox";
            serviceWidget.WidgetTypeTEMPSUPPORT = WidgetType.SelectorNumericBox;
            serviceWidget.Data.BeginLoad();
            serviceWidget.SelectionPanel.MinValue = desktopWidget.SelectionPanel.MinValue;
            serviceWidget.SelectionPanel.MaxValue = desktopWidget.SelectionPanel.MaxValue;
            serviceWidget.SelectionPanel.NumberTransformation = desktopWidget.SelectionPanel.NumberTransformation;
            serviceWidget.SelectionPanel.Number = desktopWidget.SelectionPanel.Number;
            serviceWidget.SelectionPanel.DefaultAll = desktopWidget.SelectionPanel.DefaultAll;
            serviceWidget.SelectionPanel.DefaultNothing = desktopWidget.SelectionPanel.DefaultNothing;
            serviceWidget.SelectionPanel.DefaultReset = desktopWidget.SelectionPanel.DefaultReset;
            // Range, number and default settings are copied first, and the desktop selection is
            // applied last with the initial-connections source.
            serviceWidget.SelectionPanel.SetSelection(SelectionChangedSources.InitialConnections,
                desktopWidget.SelectionPanel.Selection, false, false, false);
            serviceWidget.Data.EndLoad();
        }
    }
}
