/*
 * Adds a question for a slicer Set, or reuses the Set's existing document. Execute(Set) stores the
 * Set, BeforeExecution stops execution when none is stored, and ExecutionBody looks the Set up by
 * UniqueID. When a document is found, its hierarchy is set in context. Otherwise a new question is
 * created through the document's "AddQuestion" context command, titled after the Set's data
 * source, and the Set is opened for editing at an offset that grows with the depth of its slicer
 * chain.
 */
using System;
using System.Drawing;
using System.Linq;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace LanveRel.InformationSharing.Commands
{
    [Prism.Runtime.AES.CommandSettingsAttribute(AddQuestionFromSetCommand.Key, true, true)]
    public class AddQuestionFromSetCommand : DocCommand
    {
        #region Static Fields
        public const string Key = "AddQuestionFromSetCommand";

        #endregion


        public AddQuestionFromSetCommand(PrismDocument document)
          : base(document)
        {
            if(document == null)
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(PrismDocument));
            }
            // Undo is switched off for this command in both constructors.
            this.SupportUndo = false;
        }

        public AddQuestionFromSetCommand(PrismDocument document, Object[] args)
          : base(document, args)
        {
            if(document == null)
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(PrismDocument));
            }
            this.SupportUndo = false;
        }

        /// <summary>
        /// Must be assigned before execution, since BeforeExecution gates on it and ExecutionBody
        /// reads it.
        /// </summary>
        public Set Set
        {
            get;
            set;
        }

        #region Private Methods

        /// <summary>
        /// The recursion stops at a slicer whose input is missing or unassigned, and input values
        /// that are not ISlicer are skipped. For example, an outer slicer whose assigned input
        /// holds one slicer with an unassigned input gives 0 for the inner and 0 + 1 = 1 for the
        /// outer.
        /// </summary>
        private int CheckDepth( ISlicer slicer )
        {
            if(slicer.InputParameter == null || !slicer.InputParameter.IsAssigned)
            {
                return 0;
            }


            // Depth is one more than the deepest slicer among the input values; an assigned input
            // with no slicers counts as depth 0.
            return slicer.InputParameter.Value.OfType<ISlicer>().Select( s => CheckDepth(s) + 1 ).DefaultIfEmpty(0).Max();
        }

        #endregion

        #region Methods

        public void Execute(Set set)
        {
            // The argument overwrites any previously stored Set before the normal execution path
            // runs.
            this.Set = set;
            this.Execute();
        }

        protected override void BeforeExecution(ref Boolean continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            // Replaces whatever the base call set, so only a non-null Set decides whether
            // execution continues.
            continueExecution = this.Set != null;
        }

        public override void ExecutionBody()
        {
            ElementDocument elementDocument = null;
            // A document already registered under the Set's UniqueID is reused rather than
            // creating another question.
            if( this.Environment.RDT.TryGetDocument(this.Set.UniqueID, out elementDocument) ) {
                SetChildrenInContextCommand.ExecuteHierarchy(elementDocument);
            } else {
                DataSourceDocument dataDocument = DataSourceDocument.GetDatasource(this.Set);

                // The cast throws InvalidCastException if the "AddQuestion" context command is of
                // another type.
                AddQuestionCommand addQuestionCommand = (AddQuestionCommand)this.Document.CreateContextCommand("AddQuestion");
                addQuestionCommand.GiveContextAfterAddition = true;
                addQuestionCommand.Title = dataDocument.Title + " question";

                // Execution must come first because NewQuestionDocument is read only after the
                // question exists.
                addQuestionCommand.Execute();

                // Depth 0 gives 200 * (1 + 0) = 200, so the point is (200, 200). Depth 1 gives
                // 400, so each extra slicer level moves the point by 200 on both axes.
                int offset = 200 * ( 1 + this.CheckDepth( this.Set.Slicer ) );
                addQuestionCommand.NewQuestionDocument.EditSet(this.Set, new System.Drawing.Point(offset, offset));
            }
        }

        #endregion
    }
}
