/*
 * Refreshes the widgets chosen in its single parameter and asks the refresh to update their data
 * source and metadata as well. ExecutionBody resolves the parameter to IWidget values. Only when
 * at least one exists does it create the app's refresh context command, switch on both update
 * flags and run the command over those widgets. With no widgets nothing runs, but the action still
 * reports success.
 */
using System.Linq;

using LanveRel.InformationSharing.Actions.Resources;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Tools;


using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources.Branding;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Views.SlicerView;

namespace LanveRel.InformationSharing.Actions
{
    /// <summary>
    /// RefreshWidgets action class for refreshing the selected widgets along with their data source metadata
    /// </summary>
    [ImageFromResource("LanveRel.InformationSharing", "LanveRel.InformationSharing.Actions.Resources.Images.refresh.png")]
    [DeclareParameter(_ParameterName_Widgets,
                      "Widgets to Refresh",
                      "Select the widgets you wish to refresh.",
                      IntelliValueType.Widget,
                      true,
                      true)]
    public class RefreshWidgetsAction : ActionBase
    {
        #region nested
        #endregion
        #region data members
        /// <summary>
        /// The _ widgets
        /// </summary>
        public const string _ParameterName_Widgets = "Widgets to refresh";
        
        #endregion

        #region ctor
        /// <summary>
        /// Initializes the new instance of the refreshwidget action class
        /// </summary>
        public RefreshWidgetsAction(Environment env) : base(env)
        {
            // Caption and tooltip come from the shared action resources.
            Caption = ActionsResources.RefreshWidgetsCaption;
            Tooltip = ActionsResources.RefreshWidgetsTooltip;
        }

        #endregion

        #region properties
        /// <summary>Gets the widgets parameter.</summary>
        /// <value>The widgets parameter.</value>
        public IntelliParameter WidgetsParameter
        {
            get
            {
                // The lookup uses the same constant as the DeclareParameter attribute, so renaming
                // one without the other breaks it.
                return Parameters[_ParameterName_Widgets];
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Clears all the parameters.
        /// </summary>
        public override void ClearAfterPaste()
        {
            // The base state is cleared first, then every parameter, so a pasted copy carries no
            // widget selection.
            base.ClearAfterPaste();
            foreach (var p in Parameters)
            {
                p.Clear(true);
            }
        }

        /// <summary>
        /// Executes the body.
        /// </summary>
        /// <param name="args">The arguments.</param>
        /// <returns>The result of the Refresh command</returns>
        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            // Resolved values that are not IWidget are dropped.
            var widgets = WidgetsParameter.ResolvedValues.OfType<IWidget>();

            // When the filtered sequence is empty the command is never created.
            if (widgets.Count() > 0)
            {
                // The command is created on the IntelliApp reached through the host document's
                // root, and the as-casts assume the host is an IDocument whose root implements
                // IIntelliApp.
                var refreshCommand = ((this.Host as IDocument).Root as IIntelliApp).IntelliApp.CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
                // Both flags are set on this command instance before Execute, so they apply to
                // this run over the selected widgets.
                refreshCommand.UpdatePrismMetadata = true;
                refreshCommand.IsUpdatingDatasource = true;
                refreshCommand.Execute(widgets);
            }
            
            // Success is reported whether or not any widget was refreshed.
            return new ActionResult(this, true);
        }
        #endregion
    }
}
