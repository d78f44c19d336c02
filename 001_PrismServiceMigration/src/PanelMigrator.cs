/*
 * Converts a rectangle widget's theme into a panel widget's style. It marks the service widget as
 * a panel, builds a dynamic style object from the body fill and the border theme, stores it on the
 * options as "style", and then passes on to the base conversion.
 */
using LanveRel.InformationSharing.Documents;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Drawing;
using Prism.Runtime.Common.Drawing;

namespace Prism.Service.Migration
{
    public class PanelMigrator : WidgetMigratorBase<RectangleDocument, PanelDocument>
    {

        protected override object ConvertOptions(RectangleDocument desktopWidget, PanelDocument serviceWidget, object options)
        {
            serviceWidget.Type = "formatting/panel";
            serviceWidget.WidgetTypeTEMPSUPPORT = WidgetType.Panel;

            var bodyTheme = desktopWidget.Theme[Prism.Runtime.AES.IntelliTheme.ThemeBodyColorDefs.Body];
            var borderTheme = desktopWidget.Theme[Prism.Runtime.AES.IntelliTheme.ThemeBorderDefs.BorderLeft, Prism.Runtime.AES.IntelliTheme.ThemeBorderDefs.BorderMixedColor];
           
            dynamic panel = new ExpandoObject();
            // The same object is viewed as a dictionary so that keys with hyphens, such as
            // "fill-opacity", can be set, which dynamic member syntax cannot express.
            var panelStyle = (IDictionary<string, object>)panel;

            if (bodyTheme.IsGradient)
            {
                var angle = bodyTheme.Angle;
                // A focus of 1 reverses the gradient direction: 90 becomes 270, and 270 becomes 90
                // because 450 % 360 is 90.
                if (bodyTheme.LinearFocus == 1) angle = (angle+180)%360;
                panel.fill = angle + "-" + bodyTheme.C1.ToWebColorHexString() + "-" + bodyTheme.C2.ToWebColorHexString();
                // Alpha is scaled to 0–1 and rounded to two places, so an alpha of 128 gives 0.5.
                // Fully opaque colours get no opacity key.
                if (bodyTheme.C1.A < 255) panel.startOpacity = (float)Math.Round(bodyTheme.C1.A / 255.0, 2);
                if (bodyTheme.C2.A < 255) panel.endOpacity = (float)Math.Round(bodyTheme.C2.A / 255.0, 2);                
            }
            else 
            {
                var color = bodyTheme.MainColor;
                // A fully transparent main colour falls back to C1.
                if (color.A == 0)
                {
                    color = bodyTheme.C1;
                }
                panel.fill = color.ToWebColor();
                if (color.A < 255) panelStyle["fill-opacity"] = (float)Math.Round(color.A / 255.0, 2);                
            }        
         
            // A stroke is written only when the border is both visible and wider than zero.
            if(borderTheme.Color.A > 0 && borderTheme.Width > 0) {
             
                panelStyle["stroke"] = borderTheme.Color.ToWebColor();
                // Fractional widths are rounded up, so 1.2 becomes 2.
                panelStyle["stroke-width"] = (int)Math.Ceiling(borderTheme.Width);
                if (borderTheme.Color.A < 255) panelStyle["stroke-opacity"] = (float)Math.Round(borderTheme.Color.A / 255.0, 2);
                if (borderTheme.RoundedCorners != Corners.None && borderTheme.Diameter > 0)
                {
                    var r = borderTheme.Diameter;
                    panel.rx = r;
                    panel.ry = r;
                }
            }
            else
            {
                // Otherwise the stroke is explicitly set to none with zero width.
                panelStyle["stroke"] = "none";
                panelStyle["stroke-width"] = "0px";
            }

            ((dynamic)options).style = panel;

            return base.ConvertOptions(desktopWidget, serviceWidget, options);
        }
    }
}
