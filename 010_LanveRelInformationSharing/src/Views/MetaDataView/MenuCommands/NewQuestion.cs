/*
 * Starts a new question from the data explorer tree. Execute runs only when the filter is a
 * questions filter and exactly one node is selected. It then runs the NewQuestionEnvironment
 * command, created by the document template registered under PrismDocumentTemplate's full type
 * name.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Documents;
    using LanveRel.InformationSharing.Commands;
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common.Resources;

    public class NewQuestion : CustomTreeMenuItem
    {
        public const string _Key = "DX_Menu_NewQuestion";

        public const string _ImageKey = @"InformationSharing.Commands.new_question.png";       

        /// <summary>
        /// The environment that the selected nodes are living into
        /// </summary>
        private Environment _env;


        internal NewQuestion(Environment env)
            : base("&New...", ResourceExtractor.GetImage(_ImageKey), _Key)
        {
            if (env == null)
            {
                throw Exceptions.NullReference("env");
            }

            _env = env;
        }

        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            if (!(filter is QuestionsSelectionFilter))
            {
                return;
            }

            if (selection.Count != 1)
            {
                return;
            }
            
            NewQuestionEnvironmentCommand nqCmd = _env.RDT.GetDocumentTemplate(typeof(PrismDocumentTemplate).ToString()).CreateCommand("NewQuestionEnvironment") as NewQuestionEnvironmentCommand;
            // The selected node is not passed on; the command runs with a null argument.
            nqCmd.Execute(null);
        }
    }
}
