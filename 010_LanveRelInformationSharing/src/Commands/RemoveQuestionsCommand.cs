/*
 * Removes question documents from a PrismDocument, building on RemoveDocumentsCommand and adding a
 * confirmation step. The user is asked only when exactly one question is being removed outside
 * undo or redo, that question has children, and the command is not running silently.
 * AddCommandName pairs it with AddQuestionCommand as its inverse.
 */
namespace LanveRel.InformationSharing.Commands
{
    using System.Windows.Forms;

    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common.Resources;
	using LanveRel.InformationSharing.Documents;

    // ====================================================================================================
    [CommandSettings(Key, true, true)]
    public class RemoveQuestionsCommand : RemoveDocumentsCommand
    {
        #region Constants

        /// <summary>
        /// Declared with new, so this type's Key hides the inherited one and the attribute
        /// registers the command under RemoveQuestions.
        /// </summary>
        public new const string Key = "RemoveQuestions";

        #endregion Constants

        #region Constructors

        // ====================================================================================================
        public RemoveQuestionsCommand(IContext document)
            : base(document)
        {
            if (!(document is PrismDocument))
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(PrismDocument));
            }
            ShowHourGlass = true;
			// The one-argument constructor enables undo; the args constructor below leaves it off.
			SupportUndo = true;
            SupportUI = true;
        }

        // ====================================================================================================
        public RemoveQuestionsCommand(IContext document, object[] args)
            : base(document, args)
        {
            if (!(document is PrismDocument))
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(PrismDocument));
            }
            ShowHourGlass = true;
			SupportUndo = false;
            SupportUI = true;
        }

        #endregion Constructors

        #region Methods

        // ====================================================================================================
        protected override void BeforeExecution(ref bool cancel)
        {
            // The base check runs first and can already stop the command.
            base.BeforeExecution(ref cancel);

            // When the base left cancel false, there is nothing to ask.
            if (!cancel)
            {
                return;
            }

            // Replays during undo or redo skip the prompt.
            if (undoRedoState != UndoRedoState.None)
            {
                return;
            }

            // Only single-document removals are confirmed; removing two or more questions never
            // prompts.
            if (IdsToRemove.Length == 1)
            {
                IDocument docToremove = _env.RDT.GetDocument(IdsToRemove[0]);

                // A question with no children, or a silent execution, goes ahead without asking.
                if (docToremove.Children.Count > 0 && !_executedSilentrly)
                {
                    // Built from localized text, a space, the question's title and a question
                    // mark.
                    string message = ResourceExtractor.GetString("Prism.RunTime.Common.Resources.UI.PrismDocument", "RemoveQuestionMessage.Text") + " " + docToremove.Title + "?";
                    string title = ResourceExtractor.GetString("Prism.RunTime.Common.Resources.UI.PrismDocument", "RemoveQuestionMessage.Title");

                    DialogResult res = _env.FrameManager.ShowWarningMessageBox(message, title, MessageBoxButtons.YesNo);

                    // Yes keeps cancel true and No sets it to false, the value the other checks
                    // here write when the command should not go on.
                    cancel = (res != DialogResult.No);
                }
            }
        }

        // ====================================================================================================
        protected override string AddCommandName
        {
            // Names AddQuestionCommand as the command the base class uses to re-add removed
            // questions.
            get { return AddQuestionCommand.Key; }
        }

        // ====================================================================================================
        public override object Clone()
        {
            // The clone uses the one-argument constructor, so it supports undo.
            return new RemoveQuestionsCommand(_document);
        }

        #endregion Methods
    }
}
