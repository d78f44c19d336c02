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
using LanveRel.InformationSharing.Actions.Resources;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Actions.Datasource
{
    /// <summary>
    /// an action for managing the content of a Data source;
    /// reports that the content of a remote Data source cannot be managed
    /// </summary>
    [DeclareParameter(_ParameterName_Datasource, "Datasource to Manage", "Set a Data source to Manage on Click.", IntelliValueType.DataSource, true, false)]
    [ImageFromResource("LanveRel.InformationSharing", "LanveRel.InformationSharing.Actions.Resources.Images.manageDatasourceContent.png")]
    public class ManageDatasourceContent : ActionBase
    {
        #region Constants

        /// <summary>
        /// Name of Datasource parameter
        /// </summary>
        public const string _ParameterName_Datasource = "Datasource to Manage";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageDatasourceContent"/> class.
        /// </summary>
        /// <param name="env">The environment within which this object will operate.</param>
        /// <inheritdoc/>
        public ManageDatasourceContent(Environment env) : base(env)
        {
            Caption = ActionsResources.ManageDatasourceContentCaption;
            Tooltip = ActionsResources.ManageDatasourceContentTooltip;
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
        /// Reports that the Data source content cannot be managed
        /// </summary>
        /// <inheritdoc/>
        /// <seealso cref="ActionBase.ExecutionBody(IntelliAppServices.Actions.ActionArgs)"/>
        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            // Only the first resolved data source document is used; other resolved values are
            // ignored.
            DataSourceDocument dataSourceDoc = Parameters[_ParameterName_Datasource]
                .ResolvedValues.OfType<DataSourceDocument>().FirstOrDefault();
            if (dataSourceDoc == null)
            {
                // The message names the product brand through the brand formatter rather than a
                // fixed name.
                string message = BrandStringFormatter.Convert("The defined Data source doesn't exists in {0}.", Brand.Brand_prism);
                Env.FrameManager.ShowMessageBox(message, "Missing Data Source", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return ActionResult.CreateError(this, "datasource not found");
            }

            // Every data source that is found ends here, so this action always returns an error
            // result: one for a missing source, another for any existing one.
            string errorMessage = "The Data source, '" + dataSourceDoc.Title + "', works against Remote server and it's content cannot be managed.";
            Env.FrameManager.ShowMessageBox(errorMessage, "Non Local Data Source", MessageBoxButtons.OK, MessageBoxIcon.Error);
            
            return ActionResult.CreateError(this, "datasource cannot be synchronized");
        }

        #endregion
    }
}
