// Stand-in for DevComponents DotNetBar: ItemContainer, an item that lays out its sub items in a row or column.
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class ItemContainer : HostItem
    {
        private ItemControl _panel;
        public ItemContainer() { }
        public ItemContainer(string name) : base(name, "") { }

        private ItemControl Panel => _panel ?? (_panel = new ItemControl(this));
        /// <summary>
        /// Item alignment and ResizeItemsToFit never reach the panel, so they leave the layout
        /// unchanged here, unlike DotNetBar, which aligns and stretches items by them.
        /// </summary>
        internal override Control HostedControl { get { var p = Panel; p.LayoutOrientation = LayoutOrientation; p.MultiLine = MultiLine; p.ItemSpacing = ItemSpacing; p.Size = p.GetPreferredSize(Size.Empty); if (!MinimumSize.IsEmpty) p.Size = new Size(System.Math.Max(p.Width, MinimumSize.Width), System.Math.Max(p.Height, MinimumSize.Height)); return p; } }
        protected override void Dispose(bool disposing) { if (disposing) { _panel?.Dispose(); _panel = null; } base.Dispose(disposing); }
        internal override bool OwnsControl => false;
        public eOrientation LayoutOrientation { get; set; } = eOrientation.Horizontal;
        public bool MultiLine { get; set; }
        public int ItemSpacing { get; set; }
        public Size MinimumSize { get; set; }
        public ElementStyle BackgroundStyle => Panel.BackgroundStyle;
        public eHorizontalItemsAlignment HorizontalItemAlignment { get; set; }
        public eVerticalItemsAlignment VerticalItemAlignment { get; set; }
        public bool ResizeItemsToFit { get; set; } = true;

        protected override void CopyToItem(BaseItem c)
        {
            base.CopyToItem(c);
            var i = (ItemContainer)c;
            i.LayoutOrientation = LayoutOrientation; i.MultiLine = MultiLine; i.ItemSpacing = ItemSpacing; i.MinimumSize = MinimumSize;
            i.HorizontalItemAlignment = HorizontalItemAlignment; i.VerticalItemAlignment = VerticalItemAlignment;
        }
    }
}
