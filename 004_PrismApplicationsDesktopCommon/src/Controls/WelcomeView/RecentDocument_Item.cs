/*
 * Shows one recent document as a list entry labelled with its file name without extension and, on
 * hover, gives a tooltip with the full path and the last-used date and time. The tooltip markup is
 * built on the first mouse enter and kept for later hovers. Showing and hiding go through the
 * tooltip manager of the environment passed to the internal constructor.
 */
namespace Prism.Applications.Desktop.Common.Controls.WelcomeView
{
    using System;
    using System.Drawing;
    using Prism.Runtime.Base;
    using Prism.Runtime.Common.Controls;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Online;
    using Prodige.Drawing;

    public class RecentDocument_Item : SimpleItem
    {
        /// <summary>
        /// Runs the parameterless constructor first, so its 24-unit height is set and then replaced
        /// by 26 here.
        /// </summary>
        internal RecentDocument_Item(Prism.Runtime.AES.Host.Environment env, string filename, DateTime lastUsed)
            : this()
        {
            this._env = env;
            this._lastUsed = lastUsed;

            Filename = filename;
            _back.Height = 26f;
            _Desc.Visible = false;
        }
        public RecentDocument_Item()
        {
            _back.Height = 24f;
            _Desc.Visible = false;
        }

        private Prism.Runtime.AES.Host.Environment _env;
        private string _filename;
        private DateTime _lastUsed;
        private TooltipData _ttip;

        public string Filename 
        {
            get { return _filename; }
            internal set 
            { 
                _filename = value;
                // Only the label drops the folder and extension, so "C:\docs\plan.psms" shows as
                // "plan"; the full path stays in _filename for the tooltip.
                Text = System.IO.Path.GetFileNameWithoutExtension(value); 
            } 
        }

        public override void OnMouseEnter(Prodige.Drawing.InputEventArgs args)
        {
            base.OnMouseEnter(args);

            // Adds the parent's, this item's and the description element's offsets to get a canvas
            // point, then converts it to screen coordinates; Parent must be an Element here.
            Vector po = (Parent as Element).Location;
            Vector t = Location;
            Vector p = _Desc.Location;

            Point pos = new Point((int)(po.X + t.X + p.X), (int)(po.Y + t.Y + p.Y));
            Point np = GetCanvas().PointToScreen(pos);

            // Built once and reused, so it keeps the _filename and _lastUsed seen at the first
            // hover even if Filename is set again later.
            if (_ttip == null)
            {
                System.Text.StringBuilder _sb = new System.Text.StringBuilder();
                TooltipData.AppendBoldStart(_sb);
                TooltipData.AppendFontSizeColorStart(_sb, Color.Black, 7f);
                TooltipData.AppendText(_sb, "Path");
                TooltipData.AppendFontEnd(_sb);
                TooltipData.AppendBoldEnd(_sb);
                TooltipData.AppendNewLine(_sb);
                TooltipData.AppendBodyText(_sb, _filename);
                TooltipData.AppendNewLine(_sb);
                TooltipData.AppendNewLine(_sb);

                TooltipData.AppendBoldStart(_sb);
                TooltipData.AppendFontSizeColorStart(_sb, Color.Black, 7f);
                TooltipData.AppendText(_sb, "Last used on");
                TooltipData.AppendFontEnd(_sb);
                TooltipData.AppendBoldEnd(_sb);
                TooltipData.AppendBodyStart(_sb);
                TooltipData.AppendNewLine(_sb);
                TooltipData.AppendText(_sb, _lastUsed.ToLongDateString());
                TooltipData.AppendText(_sb, ", at ");
                TooltipData.AppendText(_sb, _lastUsed.ToLongTimeString());
                TooltipData.AppendBodyEnd(_sb);

                _ttip = new TooltipData(_sb.ToString());
            }

            // Appears after a 497 ms delay; OnMouseLeave hides it.
            _env.TooltipManager.ShowDelayed(Controls.WelcomeView.WelcomePicture.PrepareTooltip(_ttip, np, Parent), 497);
        }
        public override void OnMouseLeave(Prodige.Drawing.InputEventArgs args)
        {
            base.OnMouseLeave(args);

            _env.TooltipManager.Hide();
        }
    }
}
