/*
 * Shows a connection error saying that the server of an infosource could not be found. LoadView
 * builds markup with the server in bold and sets it on the base dialog's label, using one branded
 * sentence for Abacus providers and localized resource text for all others.
 */
using System.Text;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Base.Branding;

namespace LanveRel.InformationSourceManager.Controls
{
    public class MissingServerView : ConnectionErrorDialogBase
    {
        #region CTOR

        public MissingServerView(Environment env) : base(env) { }
        public MissingServerView() { }

        #endregion

        #region IControl Interface

        public override bool LoadView(params object[] args)
        {
            // Runs first because _args is read below.
            base.LoadView(args);

            StringBuilder sb = new StringBuilder();

            // PRISM-5253: show a more user friendly message for 
            // connection errors if the infosource is an Abacus one
            if (ProvidersService.IsAbacusProvider(_args.Infosource))
            {
                // The format string holds the full sentence, so no "could not be found" resource
                // is appended in this branch.
                sb.Append(BrandStringFormatter.Convert("{0} server could not be found on address '<b>{1}</b>'.", Brand.Brand_prism, _args.Infosource.Server ));
            }
            else
            {
                // Message takes the form of the resource prefix, the server in bold between
                // commas, then the localized not-found text.
                sb.Append(ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ServerNotFound.Server"));
                sb.Append(", <b>");
                sb.Append(_args.Infosource.Server);
                sb.Append("</b>, ");
                sb.Append(ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ConnectionError.CouldNotBeFound") );
            }

            _label.Text = sb.ToString();

            return true;
        }

        #endregion
    }
}
