using System;
using DevComponents.DotNetBar;
using Prism.Runtime.AES.IntelliTheme;

namespace Prism.Applications.Desktop.Common.AppWindow.Menus
{
    /// <summary>
    /// The drop-down panel of the border width menu: one button per width in pixels, its Tag the
    /// int width that MenuTranslator sends with the ChangeBorderWidthsSelection command, its image
    /// a solid sample line of that width.
    /// </summary>
    internal class LineWidthSelectorsContainer : IDisposable
    {
        private ItemPanel _panel = new ItemPanel();

        public LineWidthSelectorsContainer()
        {
            for (int width = 1; width <= 5; width++)
            {
                var item = new ButtonItem("LineWidth" + width, width + " px");
                item.Tag = width;
                item.Image = LineStyleSelectorsContainer.DrawSample(LineStyle.Solid, width);
                _panel.Items.Add(item);
            }
        }

        public ItemPanel LineWidthPanel { get { return _panel; } }

        public SubItemsCollection Items { get { return _panel.Items; } }

        public void Dispose()
        {
            if (_panel == null) return;
            _panel.Dispose();
            _panel = null;
        }
    }
}
