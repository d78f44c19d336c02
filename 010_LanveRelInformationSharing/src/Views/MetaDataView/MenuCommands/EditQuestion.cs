/*
 * Opens the question selected in the data explorer tree for editing. Execute acts only when the
 * filter is a question filter and exactly one node, a question node, is selected. It then asks the
 * Prism document template for the OpenQuestionFromRepository command. That command is run on the
 * file of the node's cached object.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Commands;
    using LanveRel.InformationSharing.Documents;
    using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common.Resources;


    public class EditQuestion : CustomTreeMenuItem
    {
        public const string _Key = "DX_Menu_EditQuestion";

        public const string _ImageKey = @"InformationSharing.Commands.edit_question.png";

        /// <summary>
        /// The environment that the selected nodes are living into
        /// </summary>
        private Environment _env;


        internal EditQuestion(Environment env)
            : base("E&dit...", ResourceExtractor.GetImage(_ImageKey), _Key)
        {
            if (env == null)
            {
                throw Exceptions.NullReference("env");
            }

            _env = env;
        }


        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            if (!(filter is QuestionSelectionFilter))
            {
                return;
            }

            // A selection of zero or several nodes ends the command with no action.
            if (selection.Count != 1)
            {
                return;
            }            

            QuestionNode question = selection[0] as QuestionNode;
            if (question == null)
            {
                return;
            }

            // The command comes from the document template registered under the full type name of
            // PrismDocumentTemplate.
            OpenQuestionFromRepositoryCommand cmd = _env.RDT.GetDocumentTemplate(typeof(PrismDocumentTemplate).ToString()).CreateCommand("OpenQuestionFromRepository") as OpenQuestionFromRepositoryCommand;
            cmd.Execute(question.CachedObject.File);        
        }
    }
}
