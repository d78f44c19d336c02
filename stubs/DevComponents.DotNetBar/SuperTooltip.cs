// Stand-in for DevComponents DotNetBar: SuperTooltip (header/body/footer tooltips set per control), shown with a WinForms ToolTip.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class SuperTooltipInfo
    {
        public SuperTooltipInfo() { }
        public SuperTooltipInfo(string headerText, string footerText, string bodyText, Image bodyImage, Image footerImage, eTooltipColor color)
        { HeaderText = headerText; FooterText = footerText; BodyText = bodyText; BodyImage = bodyImage; FooterImage = footerImage; Color = color; }
        public SuperTooltipInfo(string headerText, string footerText, string bodyText, Image bodyImage, Image footerImage, eTooltipColor color, bool headerVisible, bool footerVisible, Size customSize)
            : this(headerText, footerText, bodyText, bodyImage, footerImage, color) { HeaderVisible = headerVisible; FooterVisible = footerVisible; CustomSize = customSize; }
        public string HeaderText { get; set; }
        public string BodyText { get; set; }
        public string FooterText { get; set; }
        public Image BodyImage { get; set; }
        public Image FooterImage { get; set; }
        public eTooltipColor Color { get; set; }
        public bool HeaderVisible { get; set; } = true;
        public bool FooterVisible { get; set; } = true;
        public Size CustomSize { get; set; }
        /// <summary>
        /// Header, body and footer are joined as plain text with blank lines between them.
        /// BodyImage, FooterImage, Color and CustomSize are dropped, unlike the library, which
        /// draws them in its own styled tooltip window.
        /// </summary>
        internal string Compose() => string.Join(Environment.NewLine + Environment.NewLine, new[] { HeaderVisible ? HeaderText : null, BodyText, FooterVisible ? FooterText : null }.WhereNotEmpty());
    }

    internal static class StrExt
    {
        public static string[] WhereNotEmpty(this string[] a) => Array.FindAll(a, s => !string.IsNullOrEmpty(s));
    }

    public class SuperTooltipEventArgs : EventArgs
    {
        public SuperTooltipEventArgs(object source, SuperTooltipInfo info, Point location) { Source = source; TooltipInfo = info; Location = location; }
        public object Source { get; }
        public SuperTooltipInfo TooltipInfo { get; set; }
        public Point Location { get; set; }
        public bool Cancel { get; set; }
    }
    public delegate void SuperTooltipEventHandler(object sender, SuperTooltipEventArgs e);

    public class SuperTooltip : Component, IExtenderProvider
    {
        private readonly ToolTip _tip = new ToolTip();
        private readonly Dictionary<object, SuperTooltipInfo> _infos = new Dictionary<object, SuperTooltipInfo>();

        public SuperTooltip() { _tip.Popup += (s, e) => { if (!Enabled) { e.Cancel = true; return; } var a = new SuperTooltipEventArgs(e.AssociatedControl, GetSuperTooltip(e.AssociatedControl), Control.MousePosition); BeforeTooltipDisplay?.Invoke(this, a); e.Cancel = a.Cancel; }; }
        public SuperTooltip(IContainer container) : this() { container?.Add(this); }

        public bool Enabled { get => _tip.Active; set => _tip.Active = value; }
        public bool AntiAlias { get; set; }
        public SuperTooltipInfo DefaultTooltipSettings { get; set; } = new SuperTooltipInfo();
        public int DelayTooltipHideDuration { get => _tip.AutoPopDelay; set => _tip.AutoPopDelay = value; }
        public int TooltipDuration { get => _tip.AutoPopDelay / 1000; set => _tip.AutoPopDelay = value * 1000; }
        /// <summary>
        /// CheckTooltipPosition, CheckOnScreenPosition, PositionBelowControl, DefaultFont,
        /// DefaultTooltipSettings and MinimumTooltipSize are only stored. The WinForms ToolTip
        /// places and sizes the text by itself.
        /// </summary>
        public bool CheckTooltipPosition { get; set; } = true;
        public bool ShowTooltipImmediately { get => _tip.InitialDelay == 0; set => _tip.InitialDelay = value ? 0 : 500; }
        public bool CheckOnScreenPosition { get; set; } = true;
        public Font DefaultFont { get; set; }
        public string LicenseKey { get; set; }
        public Size MinimumTooltipSize { get; set; }
        public bool PositionBelowControl { get; set; } = true;
        public bool IsTooltipVisible { get; private set; }

        public event SuperTooltipEventHandler BeforeTooltipDisplay;
        public event EventHandler TooltipClosed;

        public bool CanExtend(object extendee) => extendee is Control;
        public SuperTooltipInfo GetSuperTooltip(object c) => c != null && _infos.TryGetValue(c, out var i) ? i : null;
        public void SetSuperTooltip(object c, SuperTooltipInfo info)
        {
            if (info == null) _infos.Remove(c); else _infos[c] = info;
            if (c is Control ctl) _tip.SetToolTip(ctl, info?.Compose());
        }
        public void ShowTooltip(object c) => ShowTooltip(c, Control.MousePosition);
        public void ShowTooltip(object c, Point screenLocation)
        {
            if (!(c is Control ctl) || GetSuperTooltip(c) == null) return;
            _tip.Show(GetSuperTooltip(c).Compose(), ctl, ctl.PointToClient(screenLocation));
            IsTooltipVisible = true;
        }
        public void HideTooltip()
        {
            foreach (var c in _infos.Keys) if (c is Control ctl) _tip.Hide(ctl);
            if (IsTooltipVisible) { IsTooltipVisible = false; TooltipClosed?.Invoke(this, EventArgs.Empty); }
        }
        protected override void Dispose(bool disposing) { if (disposing) _tip.Dispose(); base.Dispose(disposing); }
    }
}
