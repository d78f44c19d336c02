/*
 * Shows a connection error for an unclassified failure: localized text naming the infosource, then
 * a bold underlined heading and the exception message. LoadView sets this markup on the label with
 * word wrap and auto size, then grows the whole view by however much the label grew, so long
 * messages stay visible.
 */
using System.Text;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Controls;

namespace LanveRel.InformationSourceManager.Controls
{
    public class UnkownErrorView : ConnectionErrorDialogBase
    {
        #region CTOR

        public UnkownErrorView(Environment env) : base(env) { }
        public UnkownErrorView() { }

        #endregion

        #region IControl Interface

        public override bool LoadView(params object[] args)
        {
            base.LoadView(args);

            StringBuilder sb = new StringBuilder();

            // The paragraph width is the control width less 32.
            TooltipData.AppendParagraphStart(sb, this.Width - 32);
            sb.Append(ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "NetworkError.CouldNotConnectTo") );
            sb.Append(" <b>");
            sb.Append(_args.Infosource.Title);
            sb.Append("</b> ");
            sb.Append(ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "UnknownError.DueTo") );

            sb.Append("<br></br>");
            sb.Append("<br></br>");
            sb.Append("<b><u>Detailed Error</u></b>");
            sb.Append("<br></br>");
            // Reads the exception from _args, so one must be present when this view is loaded.
            sb.Append(_args.Exception.Message);
            sb.Append("<br></br>");
            sb.Append(" ");
            TooltipData.AppendParagraphEnd(sb);

            // original size
            var originalSize = _label.Size;

            // The label's handle is created before auto size and text are set, ahead of reading
            // its new height below.
            _label.CreateControl();
            _label.WordWrap = true;
            _label.AutoSize = true;
            // Newlines become markup line breaks, so a multi-line message keeps its lines.
            _label.Text = sb.ToString().Replace("\n", "<br></br>");

            // resize to fit the label
            Size = MinSize = MaxSize = new System.Drawing.Size(Width, Height + _label.Height - originalSize.Height);

            return true;
        }
        #endregion
    }
}
