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
    /// an action that opens a file dialog to look for and create a new Excel Data Source
    /// </summary>
    [ImageFromResource("Prism.Runtime.Common.Resources", "Prism.Runtime.Common.Resources.Images.TaskpaneViews.Actions.png")]
    [Caption("Create Excel Data source")]
    public class CreateDatasourceExcel : ActionBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateDatasourceExcel"/> class.
        /// </summary>
        /// <param name="env">The environment within which this object will operate.</param>
        /// <inheritdoc/>
        public CreateDatasourceExcel(Environment env) : base(env)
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
        /// Performs the action
        /// </summary>
        /// <inheritdoc/>
        /// <seealso cref="ActionBase.ExecutionBody(IntelliAppServices.Actions.ActionArgs)"/>
        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            dlg.Multiselect = false;
            dlg.DefaultExt = ".xls";
            // Both .xls and .xlsx are offered under one filter entry; DefaultExt supplies .xls
            // when the user types a name without an extension.
            dlg.Filter = "Excel files (*.xls,*.xlsx)|*.xls;*.xlsx";
            dlg.RestoreDirectory = true;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The import itself is handled by the "ISW_Open_Excel" message, which receives
                // only the chosen file path.
                MessageParameters parameters = Messenger.Instance.GetMessageParameters("ISW_Open_Excel");
                parameters.SetValue("FILE_NAME", dlg.FileName);
                Messenger.Instance.ExecuteMessage(parameters, Env);
            }
            // Dispose runs whether or not a file was chosen. Cancelling still returns success, so
            // a cancel is not treated as an error.
            dlg.Dispose();
        
            return new ActionResult(this, true);
        }

        #endregion
    }
}
