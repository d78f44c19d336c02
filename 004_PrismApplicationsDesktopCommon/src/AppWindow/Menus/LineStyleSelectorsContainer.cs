using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevComponents.DotNetBar;
using Prism.Runtime.AES.IntelliTheme;

namespace Prism.Applications.Desktop.Common.AppWindow.Menus
{
    /// <summary>
    /// The drop-down panel of the "Line Style" menu: one button per border line style, its Tag the
    /// LineStyle that MenuTranslator sends with the ChangeBorderStylesSelection command, its image
    /// a sample line (48x16; the menu shows the middle 16 pixels of it).
    /// </summary>
    internal class LineStyleSelectorsContainer : IDisposable
    {
        private ItemPanel _panel = new ItemPanel();

        public LineStyleSelectorsContainer()
        {
            foreach (LineStyle style in new[] { LineStyle.Solid, LineStyle.Dash, LineStyle.DashDot, LineStyle.None })
            {
                var item = new ButtonItem("LineStyle" + style, style.ToString());
                item.Tag = style;
                item.Image = DrawSample(style, 1);
                _panel.Items.Add(item);
            }
        }

        public ItemPanel LineStylePanel { get { return _panel; } }

        public SubItemsCollection Items { get { return _panel.Items; } }

        internal static Bitmap DrawSample(LineStyle style, int width)
        {
            var bmp = new Bitmap(48, 16);
            if (style == LineStyle.None)
                return bmp;
            using (Graphics g = Graphics.FromImage(bmp))
            using (var pen = new Pen(Color.Black, width))
            {
                pen.DashStyle = style == LineStyle.Dash ? DashStyle.Dash : style == LineStyle.DashDot ? DashStyle.DashDot : DashStyle.Solid;
                g.DrawLine(pen, 0, 8, 47, 8);
            }
            return bmp;
        }

        public void Dispose()
        {
            if (_panel == null) return;
            _panel.Dispose();
            _panel = null;
        }
    }
}
