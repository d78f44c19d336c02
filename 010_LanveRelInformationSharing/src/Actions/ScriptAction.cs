using System;
using System.Windows.Forms;
using Prism.Runtime.AES.Host;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Actions;
using Prism.Runtime.Common;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSharing.Commands;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Actions
{
    /// <summary>
    /// a placeholder action for custom web scripts
    /// </summary>
    [ImageFromResource("Prism.Runtime.Common.Resources", "Prism.Runtime.Common.Resources.Images.Actions.browse_to.png")]
    public class ScriptAction : DataboundActionBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptAction"/> class.
        /// </summary>
        /// <param name="env">The environment within which this object will operate.</param>
        /// <inheritdoc/>
        public ScriptAction(Environment env)
            : base(env)
        {
            // These are literal strings, unlike the resource-based captions of the other actions.
            Caption = "Custom Web Script";
            Tooltip = "Uses as placeholder for custom Web Javascript Action";
        }

        #endregion

        #region DataBoundActionBase methods

        /// <summary>
        /// returns a successful result of the action execution.
        /// </summary>
        /// <inheritdoc/>
        /// <seealso cref="ActionBase.ExecutionBody(IntelliAppServices.Actions.ActionArgs)"/>
        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            // Does nothing in the desktop client. It only reports success, so a configured script
            // never blocks an action chain.
            return new ActionResult(this, true);
        }

        #endregion
    }
}
