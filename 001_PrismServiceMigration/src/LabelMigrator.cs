/*
 * Converts an RTBElementDocument widget into a LabelDocument. ConvertOptions takes the widget's
 * RTF through RTData.Generate, writes its text as HTML into options.text, and builds a style
 * object from the theme's main and border colours and from the first rich-text element's
 * formatting. It then passes options on to the base migrator. ConvertStyle only sets the label
 * type fields.
 */
using System.Drawing;
using System.Dynamic;
using System.Net;
using LanveRel.Visualization.Canvas.GraphicElements.RichEdit;
using Prism.Service.Migration;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager;
using DataFormatting = LanveRel.InformationSourceManager.DataFormatting;

namespace Prism.Service.Migration
{
    public class LabelMigrator : WidgetMigratorBase<RTBElementDocument, LabelDocument>
    {
        protected override object ConvertOptions(RTBElementDocument desktopWidget, LabelDocument serviceWidget,
            dynamic options)
        {
            var RTC = RTData.Generate(desktopWidget.RTF);
            // Encoding runs before the newline replacement, so markup characters in the text are
            // escaped while the added <br/> tags stay as markup.
            options.text = WebUtility.HtmlEncode(RTC.Text).Replace("\n", "<br/>");

            dynamic style = newd.Activate().style();
            options.style = style;


            var colorMain = desktopWidget.Theme[Prism.Runtime.AES.IntelliTheme.ThemeBodyColorDefs.MainColor];
            // An alpha of zero is treated as transparent, so no backgroundColor is written.
            if (colorMain.MainColor.A > 0)
                style.backgroundColor = colorMain.MainColor.ToWebColor();
            var colorBorder =
                desktopWidget.Theme[Prism.Runtime.AES.IntelliTheme.ThemeBorderDefs.BorderLocalKind1];
            if (colorBorder.Color.A > 0)
                style.border = string.Format("{0} {1}px solid", colorBorder.Color.ToWebColorString(),
                    (int) colorBorder.Width);

            // Only the first element's font, alignment and colour become label-wide style. With no
            // elements, the style holds at most background and border.
            if (RTC.ElementCount>0)
            {
                style.fontFamily = RTC[0].Font.FontFamily.Name;
                style.fontSize = RTC[0].Font.Size;
                style.lineHeight = RTC[0].Font.Height;
                style["text-align"] = DataFormatting.HAligns.ToHorizontalAlignment(RTC[0].HAlign).ToString().ToLower();
                style.color = RTC[0].ForeColor.ToWebColorString();
                
                // Each flag is tested on its own bit, so a bold italic font sets both properties.
                if ((RTC[0].Font.Style & FontStyle.Bold) != 0)
                    style["font-weight"] = "bold";
                if ((RTC[0].Font.Style & FontStyle.Italic) != 0)
                    style["font-style"] = "italic";
                if ((RTC[0].Font.Style & FontStyle.Underline) != 0)
                    style["text-decoration"] = "underline";
            }

            // The cast to object makes this call bind at compile time instead of through dynamic
            // dispatch.
            return base.ConvertOptions(desktopWidget, serviceWidget, (object)options);
        }

        
        protected override void ConvertStyle(RTBElementDocument desktopWidget, LabelDocument serviceWidget)
        {
            serviceWidget.Type = "formatting/label";
            serviceWidget.WidgetTypeTEMPSUPPORT = Prism.Service.WidgetType.Label;
        }
    }
}
