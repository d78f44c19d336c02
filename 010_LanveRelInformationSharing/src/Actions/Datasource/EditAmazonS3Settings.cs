using System.Linq;
using System.Windows.Forms;

using Prism.Runtime;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources.Branding;

using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Parameters;

using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSharing.Actions.Datasource
{
    /// <summary>
    /// an action that checks that the selected Data source to edit is an Amazon S3 Data source
    /// </summary>
    [DeclareParameter(_ParameterName_Datasource, "Amazon S3 Data-source to Edit", "Set an Amazon S3 Data source to Edit on Click.", IntelliValueType.DataSource, true, false)]
    [ImageFromResource("LanveRel.InformationSharing", "LanveRel.InformationSharing.Actions.Resources.Images.manageDatasourceContent.png")]
    public class EditAmazonS3Settings : ActionBase
    {
        #region Constants

        /// <summary>
        /// Name of the datasource parameter
        /// </summary>
        public const string _ParameterName_Datasource = "Amazon S3 Datasource to Edit";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EditAmazonS3Settings"/> class.
        /// </summary>
        /// <param name="env">The environment within which this object will operate.</param>
        /// <inheritdoc/>
        public EditAmazonS3Settings(Environment env) : base(env)
        {
            Caption = Resources.ActionsResources.ManageAmazonS3Caption;
            Tooltip = Resources.ActionsResources.ManageAmazonS3Tooltip;
        }

        #endregion

        #region ActionBase methods

        /// <summary>
        /// Refreshes the action
        /// </summary>
        /// <inheritdoc/>
        /// <seealso cref="ActionBase.Refresh()"/>
        public override void Refresh()
        {
            base.Refresh();
        }

        /// <summary>
        /// Performs the execution body of the current action
        /// Validates the selected Data source
        /// </summary>
        /// <inheritdoc/>
        /// <seealso cref="ActionBase.ExecutionBody(IntelliAppServices.Actions.ActionArgs)"/>
        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            DataSourceDocument dataSourceDoc = Parameters[_ParameterName_Datasource]
                .ResolvedValues.OfType<DataSourceDocument>().FirstOrDefault();
            if (dataSourceDoc == null)
            {
                // The brand placeholder {0} is filled by the brand formatter.
                string message = BrandStringFormatter.Convert("The defined Data source doesn't exists in {0}.", Brand.Brand_prism);
                Env.FrameManager.ShowMessageBox(message, "Missing Data Source", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return ActionResult.CreateError(this, "datasource not found");
            }

            // Only data sources that ProvidersService recognises as Amazon S3 pass; any other
            // provider is rejected with a message box.
            if (!ProvidersService.IsAmazonS3Provider(dataSourceDoc))
            {
                string errorMessage = "The Data source '" + dataSourceDoc.Title + "' isn't Amazon S3 Data source.";
                Env.FrameManager.ShowMessageBox(errorMessage, "Amazon S3 Data Source Required", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return ActionResult.CreateError(this, "not an AmazonS3 datasource");
            }
            // Success here means only that the check passed. The action itself opens no editor.
            return new ActionResult(this, true);
        }

        #endregion
    }
}
