/*
 * Adds a new question document under a PrismDocument. The question is either created fresh with a
 * generated title or read back from XML. The base add command calls one of the two CreateDocument
 * overloads. The first overload places the new child just after the first context document and
 * settles its title, while the second hands parsing to QuestionDocumentReader. RemoveCommandName
 * pairs this command with RemoveQuestionsCommand, which in turn names this command as its add
 * command.
 */
namespace LanveRel.InformationSharing.Commands
{
    using System.Xml;

    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.AES.Tools;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common.Resources;
	using LanveRel.InformationSharing.Documents;
    using LanveRel.InformationSharing.Serialization;

    // ====================================================================================================
    [CommandSettings(Key, true, true)]
    public class AddQuestionCommand : AddDocumentCommand
    {
        #region Constants

        public const string Key = "AddQuestion";

        #endregion Constants

        #region Constructors

        // ====================================================================================================
        public AddQuestionCommand(IContext document)
            : base(document)
        {
            // Both constructors reject any context that is not a PrismDocument, because Document
            // and CreateDocument rely on that cast.
            if (!(document is PrismDocument))
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(PrismDocument));
            }
            InsertToOriginalIndex = true;
            ShowHourGlass = true;
			SupportUndo = true;
        }

        // ====================================================================================================
        public AddQuestionCommand(IContext document, object[] args)
            : base(document, args)
        {
            if (!(document is PrismDocument))
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(PrismDocument));
            }
            InsertToOriginalIndex = true;
            ShowHourGlass = true;
			SupportUndo = true;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Optional title set before execution. CreateDocument replaces a null or empty value with
        /// the default question label and then overwrites it with the generated title, so
        /// afterwards it holds the final name.
        /// </summary>
        public string Title { get; set; }

        public QuestionDocument NewQuestionDocument
        {
            get { return NewDocument as QuestionDocument; }
        }

        public PrismDocument Document
        {
            get { return base.Document as PrismDocument; }
        }

        // ====================================================================================================
        protected override string RemoveCommandName
        {
            // Tells the base add command which command key acts as the inverse of this one.
            get { return RemoveQuestionsCommand.Key; }
        }

        #endregion Properties

        #region Methods

        // ====================================================================================================
        protected override IContext CreateDocument()
        {
            // When something is selected, the question goes right after the first selected
            // document. If that document is at index 2 among the children, _insersionIndex becomes
            // 3. With no context documents, the field keeps whatever value it already had.
            if (Document.ContextDocuments.Count > 0)
            {
                _insersionIndex = Document.Children.IndexOf((IDocument)Document.ContextDocuments[0]) + 1;
            }

            if (string.IsNullOrEmpty(Title))
            {
                Title = Prism.Runtime.Common.Resources.UI.DocumentHeirarchy.Question;
            }

            // The title is passed to TitleGeneratorFactory together with the current children, and
            // the result is written back into Title.
            Title = TitleGeneratorFactory.GenerateNewTitle(Document.Children, Title);

            return new QuestionDocument(Title, (IDocument)_document);
        }

        // ====================================================================================================
        protected override IContext CreateDocument(XmlTextReader reader)
        {
            // The reader is bound to this command's CID, the environment and the parent document.
            // Its ObjectToRead is cast with as, so a result that is not an IContext comes back as
            // null.
            QuestionDocumentReader qdr = new QuestionDocumentReader(this.CID, _env, Document, true);
            qdr.ReadElement(reader);
            return qdr.ObjectToRead as IContext;
        }

        // ====================================================================================================
        public override object Clone()
        {
            // The clone carries only the context document, so Title and any insertion index are
            // not copied.
            return new AddQuestionCommand(_document);
        }

        #endregion Methods
    }
}
