// Stand-in for DevComponents DotNetBar: ExpandablePanel, a panel with a title bar that collapses to the title.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eEventSource { Code, Mouse, Keyboard }

    public class ExpandedChangeEventArgs : EventArgs
    {
        public ExpandedChangeEventArgs(eEventSource source, bool newExpandedValue) { EventSource = source; NewExpandedValue = newExpandedValue; }
        public eEventSource EventSource { get; }
        public bool NewExpandedValue { get; }
        public bool Cancel { get; set; }
    }
    public delegate void ExpandChangeEventHandler(object sender, ExpandedChangeEventArgs e);

    public class ExpandablePanel : PanelEx
    {
        private bool _expanded = true;
        private readonly PanelEx _title = new PanelEx { Dock = DockStyle.Top, Height = 26 };

        public ExpandablePanel()
        {
            Controls.Add(_title);
            _title.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            // No expand button is drawn here; a left click in the rightmost 20 pixels of the title
            // toggles instead, whatever ExpandButtonAlignment says, unlike DotNetBar, which draws
            // the button on its chosen side.
            _title.MouseUp += (s, e) => { if (e.Button == MouseButtons.Left && (ExpandOnTitleClick || (ExpandButtonVisible && e.X > _title.Width - 20))) SetExpanded(!_expanded, eEventSource.Mouse); };
        }

        public PanelEx TitlePanel => _title;
        public ItemStyle TitleStyle => _title.Style;
        public ItemStyle TitleStyleMouseOver => _title.StyleMouseOver;
        public string TitleText { get => _title.Text; set => _title.Text = value; }
        public int TitleHeight { get => _title.Height; set => _title.Height = value; }
        /// <summary>
        /// AnimationTime is only stored; the size changes at once here, whereas DotNetBar animates
        /// the collapse.
        /// </summary>
        public int AnimationTime { get; set; }
        public eCollapseDirection CollapseDirection { get; set; } = eCollapseDirection.BottomToTop;
        public bool ExpandOnTitleClick { get; set; }
        public bool ExpandButtonVisible { get; set; } = true;
        public eTitleButtonAlignment ExpandButtonAlignment { get; set; } = eTitleButtonAlignment.Right;
        public bool HideControlsWhenCollapsed { get; set; } = true;
        /// <summary>Bounds the panel had when last expanded (kept while collapsed).</summary>
        public Rectangle ExpandedBounds { get; set; }

        public bool Expanded { get => _expanded; set => SetExpanded(value, eEventSource.Code); }

        public event ExpandChangeEventHandler ExpandedChanging, ExpandedChanged;

        private void SetExpanded(bool value, eEventSource src)
        {
            if (value == _expanded) return;
            var a = new ExpandedChangeEventArgs(src, value);
            ExpandedChanging?.Invoke(this, a);
            if (a.Cancel) return;
            _expanded = value;
            bool horiz = CollapseDirection == eCollapseDirection.LeftToRight || CollapseDirection == eCollapseDirection.RightToLeft;
            if (!value)
            {
                ExpandedBounds = Bounds;
                if (horiz) Width = TitleHeight; else Height = TitleHeight;
            }
            else if (!ExpandedBounds.IsEmpty) { if (horiz) Width = ExpandedBounds.Width; else Height = ExpandedBounds.Height; }
            if (HideControlsWhenCollapsed) foreach (Control c in Controls) if (c != _title) c.Visible = value;
            ExpandedChanged?.Invoke(this, a);
        }
    }
}
