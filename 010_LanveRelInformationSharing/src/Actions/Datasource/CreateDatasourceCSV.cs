using System;
using System.Windows.Forms;

using Prism.Runtime;
using Prism.Runtime.Common;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;

using LanveRel.IntelliAppServices.Actions;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Actions.Datasource
{
    /// <summary>
    /// an action that opens a file dialog to look for and create a new CSV datasource
    /// </summary>
    [ImageFromResource("Prism.Runtime.Common.Resources", "Prism.Runtime.Common.Resources.Images.TaskpaneViews.Actions.png")]
    [Caption("Create CSV Data source")]
    public class CreateDatasourceCSV : ActionBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateDatasourceCSV"/> class.
        /// </summary>
        /// <param name="env">The environment within which this object will operate.</param>
        /// <inheritdoc/>
        public CreateDatasourceCSV(Environment env) : base(env)
        {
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
        /// Perform the action
        /// </summary>
        /// <inheritdoc/>
        /// <seealso cref="ActionBase.ExecutionBody(IntelliAppServices.Actions.ActionArgs)"/>
        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            dlg.Multiselect = false;
            dlg.DefaultExt = ".csv";
            // Only .csv files can be picked, and DefaultExt adds .csv to a name typed without an
            // extension.
            dlg.Filter = "CSV files (*.csv)|*.csv";
            dlg.RestoreDirectory = true;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The import itself is handled by the "ISW_Open_CSV" message, which receives only
                // the chosen file path.
                MessageParameters parameters = Messenger.Instance.GetMessageParameters("ISW_Open_CSV");
                parameters.SetValue("FILE_NAME", dlg.FileName);
                Messenger.Instance.ExecuteMessage(parameters, Env);
            }
            // The dialog is disposed after any import has started. Cancelling still returns a
            // successful result.
            dlg.Dispose();
        
            return new ActionResult(this, true);
        }

        #endregion
    }
}
