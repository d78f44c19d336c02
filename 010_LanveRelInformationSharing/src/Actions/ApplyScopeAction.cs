using System;
using System.Linq;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Common;
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.InformationSharing.Documents;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Actions
{
    /// <summary>
    /// A databound action for applying selection widget selection onto output widgets
    /// </summary>
    [DeclareParameter(_ParameterName_InputWidgets, "Input Widgets", "Select the widgets from which to get current selection.", IntelliValueType.Member, true, true)]
    [DeclareParameter(_ParameterName_DestinationWidgets, "Affected Widgets", "Select the output widgets on which to apply selection on.", IntelliValueType.Widget, true, true)]
    [ImageFromResource("Prism.Runtime.Common.Resources", "Prism.Runtime.Common.Resources.Images.Actions.apply_scope.png")]
    public class ApplyScopeAction : DataboundActionBase
    {
        #region Constants

        /// <summary>
        /// Name of destination widgets parameter
        /// </summary>
        public const string _ParameterName_DestinationWidgets = "Destination widgets";

        /// <summary>
        /// Name of input widgets parameter
        /// </summary>
        public const string _ParameterName_InputWidgets = "Input widgets";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyScopeAction"/> class.
        /// </summary>
        /// <param name="env">The environment within which this object will operate.</param>
        /// <inheritdoc/>
        public ApplyScopeAction(Environment env) : base(env)
        {
            Caption = InformationSharing.Actions.Resources.ActionsResources.ApplyScopeCaption;
            Tooltip = InformationSharing.Actions.Resources.ActionsResources.ApplyScopeTooltip;
        }

        #endregion

        /// <summary>
        /// Gets the input widgets <see cref="IntelliParameter"/>.
        /// </summary>
        /// <value>
        /// The input widgets <see cref="IntelliParameter"/>.
        /// </value>
        public IntelliParameter InputWidgetsParameter { get { return Parameters[_ParameterName_InputWidgets]; } }

        /// <summary>
        /// Gets the destination widgets <see cref="IntelliParameter"/>.
        /// </summary>
        /// <value>
        /// The destination widgets <see cref="IntelliParameter"/>.
        /// </value>
        public IntelliParameter DestinationWidgetsParameter { get { return Parameters[_ParameterName_DestinationWidgets]; } }

        #region ActionBase methods

        /// <summary>
        /// Clears parameter values after pasting
        /// </summary>
        /// <inheritdoc/>
        /// <seealso cref="ActionBase.ClearAfterPaste()"/>
        public override void ClearAfterPaste()
        {
            base.ClearAfterPaste();

            // Pasted copies keep no widget references from the source, so every parameter is
            // cleared.
            foreach (IntelliParameter prm in Parameters)
                prm.Clear(true);
        }

        /// <summary>
        /// Creates all selections in set on the defined output widgets
        /// </summary>
        /// <inheritdoc/>
        /// <seealso cref="ActionBase.ExecutionBody(IntelliAppServices.Actions.ActionArgs)"/>
        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            // Every selected member from all input widgets is merged into one flat sequence, so
            // the destination widgets all receive the same combined selection whichever input it
            // came from.
            var sets = InputWidgetsParameter.ResolvedValues.OfType<Prism.Libraries.QuestionComposition.Data.Sets.SetCollection>().SelectMany<Prism.Libraries.QuestionComposition.Data.Sets.SetCollection, Prism.Libraries.QuestionComposition.Data.Sets.Set>(collection => collection);
            var val = new IntelliValue(Env, IntelliValueType.Member, sets);

            PrismDocument doc = null;
            IIntelliQuery query;
            var queries = new IntelliQueryCollection();
            foreach (var widget in DestinationWidgetsParameter.ResolvedValues.OfType<IWidget>())
            {
                // The document is taken from the first destination widget only; all destination
                // widgets are assumed to share that root.
                if (doc == null)
                    doc = (PrismDocument)widget.Root;

                // Each widget gets its own clone of the value, so no two widgets share one
                // IntelliValue instance.
                widget.UpdateInput(val.Clone(), PanelType.Scope);
                query = IntelliQuery.Create(widget);
                if (query != null)
                    queries.Add(query);
            }
            // Only one refresh is issued, for all collected queries together. With no destination
            // widgets, or none that yield a query, nothing is refreshed, yet the action still
            // reports success.
            if (!queries.IsEmpty && doc != null)
                RefreshCommand.Execute(doc, queries, true, true, true);

            return new ActionResult(this, true);
        }

        #endregion
    }
}
