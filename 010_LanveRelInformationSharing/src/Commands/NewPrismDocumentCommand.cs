/*
 * Creates a new, empty PrismDocument with one first sheet and brings it to the front. GetCommand
 * fetches the command from the PrismDocumentTemplate registered in an environment. BeforeExecution
 * refuses to run in a read-only environment. ExecutionBody picks an environment and builds the
 * document and its sheet while the document is flagged as loading. It then puts the sheet in
 * context, runs the document's loaded command and activates the document, the environment and the
 * data view.
 */
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools;
using LanveRel.InformationSharing.Views.MetaDataView;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, true, false)]
    public class NewPrismDocumentCommand : DocTemplateCommand
    {
        public new const string Key = "NewPrismDocument";

        private PrismDocument _pdoc = null;

        public NewPrismDocumentCommand(Environment env, IDocumentTemplate docTemplate)
            : base(env, docTemplate)
        {
            ShowHourGlass = true;
        }

        public PrismDocument CreatedDocument
        {
            get { return _pdoc; }
        }

        public static NewPrismDocumentCommand GetCommand(Environment env)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismDocumentTemplate template = env.RDT.GetDocumentTemplate(typeof(PrismDocumentTemplate)) as PrismDocumentTemplate;
            // The template builds the command from Key, so the result is this type only if the
            // template maps Key to it; the "as" cast gives null otherwise.
            return template.CreateCommand(Key) as NewPrismDocumentCommand;
        }

        public override bool AlreadyExecuted
        {
            get
            {
                // Returning false lets the same instance run again for another new document.
                return false;
            }
        }

        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            if (_env.ReadOnly)
            {
                continueExecution = false;
                return;
            }
        }

        public override void ExecutionBody()
        {
            Environment environment = null;
            // An environment that holds no documents yet is reused; otherwise a fresh environment
            // of the same type is created for the new document.
            if (_env.RDT.EnvironmentDocsCount == 0)
                environment = _env;
            else
                environment = ApplicationInstance.Instance.CreateEnvironment(_env.Type);

            _pdoc = environment.RDT.GetDocumentTemplate(typeof(PrismDocumentTemplate).ToString()).CreateDocument() as PrismDocument;
            // Loading stays true while the title, registration and first sheet are set up, and is
            // cleared before the sheet is put in context.
            _pdoc.Loading = true;

            _pdoc.Title = _docTemplate.GenerateTitle();
            environment.RDT.AddDocument(_pdoc);

            // The sheet gets _pdoc as its second argument, and its title is generated from the
            // document's current children and the sheet hierarchy label.
            SheetDocument sheet = new SheetDocument(
                TitleGeneratorFactory.GenerateNewTitle(_pdoc.Children, Prism.Runtime.Common.Resources.UI.DocumentHeirarchy.Sheet), _pdoc);


            _pdoc.Loading = false;
            // Puts the new sheet in the document's context by its DID.
            _pdoc.UpdateContext(sheet.DID);

            _pdoc.IsEmpty = true;

            environment.GetEnvironmentWindow().UpdateTitle(_pdoc);
            _pdoc.CreateContextCommand("PDoc_LoadedCommand").Execute();
            _pdoc.Activate();
            environment.Activate();


            // The data view is optional; it is activated only when the environment's view table
            // returns one.
            IView dataview = environment.RVT.GetView(typeof(DataView));

            if(dataview != null)
                dataview.Activate();

        }


        public override object Clone()
        {
            return new NewPrismDocumentCommand(_env, _docTemplate);
        }
    }
}
