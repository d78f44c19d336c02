/*
 * Shows a connection error saying that the target database or file could not be found. Its
 * LoadView builds the message as markup with the missing name in bold and puts it on the label
 * used by the base dialog.
 */
using System.Text;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Base.Branding;

namespace LanveRel.InformationSourceManager.Controls
{
    public class MissingDatabaseView : ConnectionErrorDialogBase
    {
        #region CTOR

        public MissingDatabaseView(Prism.Runtime.AES.Host.Environment env)
            : base(env) { }
        public MissingDatabaseView() { }

        #endregion

        #region IControl Interface

        public override bool LoadView(params object[] args)
        {
            // The base call comes first because the message below reads _args.
            base.LoadView(args);

            StringBuilder sb = new StringBuilder();

            // PRISM-6419: show a more user friendly message for 
            // connection errors if the database does not exist 
            if (_args.Datasource != null && _args.Datasource.IsAbacus)
            {
                // For Abacus data sources the name shown is the cloud name of the data source,
                // after a branded prefix.
                sb.Append(BrandStringFormatter.Convert("The {0}", Brand.Brand_rennetia));
                sb.Append(", <b>");
                sb.Append(_args.Datasource.AbacusData.Cloud.Name);
                sb.Append("</b>, ");
            }
            else
            {
                // File providers are called "The file", all others "The database", followed by the
                // infosource's Database value in bold.
                if (ProvidersService.IsFileProvider(_args.Infosource))
                {
                    sb.Append("The file");
                }
                else
                {
                    sb.Append("The database");
                }
                sb.Append(", <b>");
                sb.Append(_args.Infosource.Database);
                sb.Append("</b>, ");
            }
            // The localized "could not be found" text ends the sentence in every branch.
            sb.Append(ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.InformationSourceManager", "ConnectionError.CouldNotBeFound"));

            _label.Text = sb.ToString();

            // Always reports success.
            return true;
        }

        #endregion
    }
}
