/*
 * Shows a network connection error built from localized resource text around the infosource title
 * in bold, and sets it as markup on the base dialog's label.
 */
using System.Text;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSourceManager.Controls
{
    public class NetworkErrorView : ConnectionErrorDialogBase
    {
        #region CTOR

        public NetworkErrorView(Environment env) : base(env) { }
        public NetworkErrorView() { }

        #endregion

        #region IControl Interface

        public override bool LoadView(params object[] args)
        {
            // Runs first so _args is available.
            base.LoadView(args);

            StringBuilder sb = new StringBuilder();

            sb.Append(ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "NetworkError.CouldNotConnectTo"));
            sb.Append(" <b>");
            sb.Append(_args.Infosource.Title);
            sb.Append("</b> ");
            sb.Append(ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "NetworkError.DueTo"));

            _label.Text = sb.ToString();

            // Always reports success.
            return true;
        }

        #endregion
    }
}
