/*
 * Opens a question stored as a repository file inside a PrismDocument, or switches to it when it
 * is already open. Execute(IFile) stores the file before running, because BeforeExecution derives
 * the document key from it. That check cancels execution when any environment already holds the
 * key. For a question with a root document, it also activates that root, puts the question in
 * context and activates its environment. Otherwise ExecutionBody finds or creates the host
 * document, reads the file content into it and updates its remove commands.
 */
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.AES.Documents;
using LanveRel.Repository.Interfaces;
using LanveRel.RepositoryServices;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, true, false)]
    public class OpenQuestionFromRepositoryCommand : DocTemplateCommand
    {
        public const string Key = "OpenQuestionFromRepository";
        /// <summary>
        /// Must be set through Execute(IFile) before the base execution runs; Clone does not copy
        /// it.
        /// </summary>
        private IFile oFile;

        public override bool AlreadyExecuted
        {
            get
            {
                // Always false, so the same instance can later open another file.
                return false;
            }
        }

        public OpenQuestionFromRepositoryCommand(Environment env, IDocumentTemplate docTemplate)
            : base(env, docTemplate)
        {
        }

        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);


            if (!ApplicationInstance.Instance.CanCreateEnvironment(PrismEnvironmentType.PrismDocument))
            {
                continueExecution = false;
                return;
            }

            // The file's repository key is the document ID looked up in each environment's
            // document table.
            string did = RepositoryDocument.GetObjectKey(oFile);

            foreach (Prism.Runtime.AES.Host.Environment environment in ApplicationInstance.Instance.Environments)
            {
                if (environment.RDT.ContainsDocument(did))
                {
                    // Execution is cancelled as soon as a match is found, even when the match is
                    // not a usable question below; in that case the loop keeps searching the other
                    // environments.
                    continueExecution = false;
                    QuestionDocument question = environment.RDT.GetDocument(did) as QuestionDocument;
                    if (question == null)
                        continue;

                    PrismDocument pdf = question.Root;
                    if (pdf == null)
                    {
                        continue;
                    }

                    pdf.ActivateContext();
                    pdf.UpdateContext(question.DID);

                    pdf.GetEnvironment().Activate();

                    // Stops at the first environment whose question could be shown.
                    break;
                }
            }
        }



        public void Execute(IFile file)
        {
            oFile = file;
            base.Execute();
        }

        public override void ExecutionBody()
        {
            bool bToCreate = false;
            PrismDocument activeDoc = null;
            Environment environment = _env;
            // Same host selection as for a new question: a new environment always gets a new
            // document, and an existing PrismDocument environment reuses its active document if it
            // has one.
            if (_env.Type != PrismEnvironmentType.PrismDocument)
            {
                environment = _env.ApplicationInstance.CreateEnvironment(PrismEnvironmentType.PrismDocument);
                bToCreate = true;
            }
            else
            {
                if (_env.IntelliContext.ActiveEnvDocument != null)
                    activeDoc = _env.IntelliContext.ActiveEnvDocument as PrismDocument;
                else
                    bToCreate = true;
            }

            if (bToCreate)
            {
                activeDoc = new PrismDocument(environment);
                environment.RDT.AddDocument(activeDoc);
                activeDoc.CreateContextCommand("PDoc_LoadedCommand").Execute();
                activeDoc.Activate();
            }

            // The host document is passed to the reader as its only argument; the "as" cast gives
            // null if the content read is not a QuestionDocument.
            QuestionDocument question = RepositoryDocument.GetInstance().ReadFileContent(oFile, new object[] { activeDoc }) as QuestionDocument;


            SetChildrenInContextCommand setChildrenInContextCommand = environment.IntelliContext.ActiveEnvDocument.CreateContextCommand("SetChildrenInContext") as SetChildrenInContextCommand;
            setChildrenInContextCommand.SetDocumentsIDInContext(question.DID);
            setChildrenInContextCommand.Execute();

            // Both remove commands are enabled only while the document has more than one child: 1
            // child disables both, 2 children enable both.
            activeDoc.UpdateCommandState("RemoveQuestions", activeDoc.Children.Count > 1);
            activeDoc.UpdateCommandState("RemoveSheets", activeDoc.Children.Count > 1);

            environment.Activate();
        }

        public override object Clone()
        {
            return new OpenQuestionFromRepositoryCommand(_env, _docTemplate);
        }
    }
}
