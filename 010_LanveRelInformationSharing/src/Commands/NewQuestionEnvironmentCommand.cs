/*
 * Adds a new question to a PrismDocument, optionally bound to a data source given by its DID.
 * Execute(string) stores the DID and runs the command. BeforeExecution cancels when the
 * application cannot create a PrismDocument environment. ExecutionBody finds or creates the host
 * document, runs its AddQuestion command without undo and binds the data source if the environment
 * knows it. It then puts the new question in the active document's context.
 */
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Views;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, true, false)]
    public class NewQuestionEnvironmentCommand : DocTemplateCommand
    {
        public new const string Key = "NewQuestionEnvironment";
        /// <summary>
        /// Set only by Execute(string); a plain Execute() leaves the value from a previous run or
        /// null, and Clone does not copy it.
        /// </summary>
        private string oDatasourceDid;
        private QuestionDocument _questionDocument = null;

        public NewQuestionEnvironmentCommand(Environment env, IDocumentTemplate docTemplate)
            : base(env, docTemplate)
        {
        }

        public QuestionDocument QuestionDocument
        {
            get { return _questionDocument; }
        }

        public void Execute(string dataSourceDID)
        {
            oDatasourceDid = dataSourceDID;
            base.Execute();
        }

        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);
            
            // This check runs before anything is created because ExecutionBody may need to create
            // a PrismDocument environment.
            if (!ApplicationInstance.Instance.CanCreateEnvironment(PrismEnvironmentType.PrismDocument))
                continueExecution = false;
        }

        public override void ExecutionBody()
        {
            bool bToCreate = false;
            PrismDocument activeDoc = null;
            Environment environment = _env;
            // Outside a PrismDocument environment, a new one is created and always gets a new host
            // document. Inside one, the active document is reused, or a new one is created when
            // none is active.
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
                // Only a newly created host document gets the branded question title; a reused
                // active document keeps its own.
                activeDoc.Title = BrandStringFormatter.Convert("{0} Question", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);
                environment.RDT.AddDocument(activeDoc);
                activeDoc.CreateContextCommand("PDoc_LoadedCommand").Execute();
                activeDoc.Activate();
            }

            AddQuestionCommand command = activeDoc.CreateContextCommand("AddQuestion") as AddQuestionCommand;
            command.SupportUndo = false;
            command.Execute();
            _questionDocument = command.NewDocument as QuestionDocument;

            // A DID that the target environment's document table does not contain is ignored
            // without error.
            if (oDatasourceDid != null)
            {
                if (environment.RDT.ContainsDocument(oDatasourceDid))
                {
                    _questionDocument.SetDataSource(oDatasourceDid);                    
                }
            }

            // The environment's active document, which need not be activeDoc, is activated and
            // then receives the SetChildrenInContext command for the new question.
            environment.IntelliContext.ActiveEnvDocument.Activate();
            

            SetChildrenInContextCommand setChildrenInContextCommand = environment.IntelliContext.ActiveEnvDocument.CreateContextCommand("SetChildrenInContext") as SetChildrenInContextCommand;
            setChildrenInContextCommand.SetDocumentsIDInContext(_questionDocument.DID);
            setChildrenInContextCommand.Execute();

            environment.Activate();
        }

        public override object Clone()
        {
            return new NewQuestionEnvironmentCommand(_env, _docTemplate);
        }
    }
}
