using System;
using System.Collections;

using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Libraries.QuestionComposition.Serialization;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Slicers;

namespace LanveRel.InformationSharing.Commands
{
	/// <summary>
	/// Defines a delete AND operator/group command for the filter document.
	/// </summary>
	[CommandSettings(Key, true, true)]
    public class RemoveGroupCommand : DocCommand
    {
		#region Tags

		/// <summary>
		/// Defines the command key.
		/// </summary>
		public const string Key = "Filter_RemoveGroup";

		/// <summary>
		/// Defines the and operator Id node key.
		/// </summary>
		public const string _OpIdKey = "OPID";

		/// <summary>
		/// Defines the and operator index node key.
		/// </summary>
		public const string _IndexKey = "IDX";

		/// <summary>
		/// Defines the removed document node key.
		/// </summary>
		public const string _RemovedDocIdKey = "DocID";

		/// <summary>
		/// Defines the removed content node key.
		/// </summary>
		public const string _RemovedDocContentNode = "DocContent";

		/// <summary>
		/// Defines the operator content node key.
		/// </summary>
		public const string _OpContentNode = "OpContent";

		#endregion

		#region Properties

		/// <summary>
		/// Serialized form of the removed And operator, written at the end of each run so a later
		/// run can rebuild the operator once it is no longer in the document.
		/// </summary>
		private string oAndOpContent;     //This is the definition of the and operator.
		private string oAndOpID;
		private int oIndex;
		private string oRemovedDocumentID;

        #endregion

		#region Constructors

		/// <summary>
		/// A constructor that takes an IContext as its initial value.
		/// </summary>
		/// <param name="document">The context of the command.</param>
		public RemoveGroupCommand(IContext document)
            : base(document)
        {
            // Throws unless the context is a FilterDocument, because ExecutionBody casts Document
            // to FilterDocument without a null check.
            TypeErrorException.CheckType<FilterDocument>(document);
            // Undo is turned off here; re-running the command relies on the stored operator ID and
            // serialized content.
            SupportUndo = false;
        }

		/// <summary>
		/// A constructor that takes an IContext as its initial value and a custioom undo information.
		/// </summary>
		/// <param name="document">The context of the command.</param>
		/// <param name="args">The custom undo information.</param>
		public RemoveGroupCommand(IContext document, object[] args)
            : base(document, args)
        {
            TypeErrorException.CheckType<FilterDocument>(document);
            SupportUndo = false;
        }

		/// <summary>
		/// Executes the command with specified And operator (group) ID.
		/// </summary>
		/// <param name="andOpId">The specified And Operator ID.</param>
		public void Execute(string andOpId)
        {
            oAndOpID = andOpId;
            base.Execute();
        }

		#endregion

		#region Overrided Methods

		/// <summary>
		/// Executes the body of the command.
		/// </summary>
		public override void ExecutionBody()
        {
            FilterDocument fDoc = Document as FilterDocument;
			QuestionDocument question = QuestionDocument.GetQuestion(_document); 
			DataSourceDocument dsd = question.DataSourceDocument;

			#region Remove Group
			AndOperator op = null;

			// With no ID given, the group comes from the first context document. If there are no
			// context documents, op and oAndOpID stay null.
			if (oAndOpID == null)
            {
                if (_document.ContextDocuments.Count > 0)
                {
                    op = (_document.ContextDocuments[0] as CriteriaGroupDocument).AndOperator;
                    oAndOpID = op.UniqueID;
                }
                else
                {
                    return;
                }
            }
            else
            {
                //Find the operator with which the group was created
                op = fDoc.GetAndOperator(oAndOpID);

				// The operator is rebuilt from serialized content only when it is no longer in the
				// document and content was captured by an earlier run.
				if (op == null && oAndOpContent != null)
				{
					//If operator is null, use the undo data to reconstruct the operator for insertion.
					SerializationContext sc = new SerializationContext();
					// The reader needs the question's variables and a copy of its slicers, keyed
					// by data source name, to resolve references in the stored content.
					sc.SetVariables(dsd.DataSource.Name, new VariableDictionary(question.Variables));
					sc.SetSlicers(dsd.DataSource.Name, question.Slicers.Clone() as Hashtable);

					AssignableCollectionReader opsReader = new AssignableCollectionReader(dsd.Parent.UalSession, dsd.DataSource.Name);
					AssignableCollection opsCollection= (AssignableCollection)opsReader.Read(oAndOpContent, sc);
					// Only the first entry is used, because the writer below always stores a
					// one-element collection.
					op = opsCollection[0] as AndOperator;
					oAndOpID = op.UniqueID;
				}
			}
            ParameterValue paramGroupValue = fDoc.Parameter.Value;

            // Records the group's position in the parameter value. If no entry matches, oIndex
            // keeps its previous value, which is 0 on a fresh command.
            for (int i = 0; i < paramGroupValue.Count; i++)
            {
                if (paramGroupValue[i].UniqueID.Equals(oAndOpID))
                {
                    oIndex = i;
                    break;
                }
            } 
            #endregion

            #region Serialization
            // The document ID has to be read before RemoveAndOperator, because GetGroup cannot
            // find the group after it is removed.
            oRemovedDocumentID = fDoc.GetGroup(oAndOpID).DID;
            
            fDoc.RemoveAndOperator(oAndOpID);

            //Serialize the operator
            SerializationContext sc2 = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();
            sc2.SetVariables(dsd.DataSource.Name, new VariableDictionary(question.Variables));
			sc2.SetSlicers(dsd.DataSource.Name, question.Slicers.Clone() as Hashtable);

			AssignableCollectionWriter afW = new AssignableCollectionWriter();
			// The operator is serialized after removal so the content reflects the operator that
			// was removed; the next run uses it if the ID no longer resolves.
			oAndOpContent = afW.Write(new AssignableCollection(new IAssignable[] { op }), sc2, Prism.Libraries.QuestionComposition.Serialization.SerializationType.Templated);
			#endregion
        }

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the index of the removed group.
		/// </summary>
		public int Index
        {
            get
            {
                return oIndex;
            }
        }

		/// <summary>
		/// Gets the removed group ID.
		/// </summary>
		public string AndOperatorID
        {
            get
            {
                return oAndOpID;
            } 
        }

		#endregion

		#region ICommand Members

		/// <summary>
		/// Clones the command.
		/// </summary>
		/// <returns>Returns the clone of the command.</returns>
		public override object Clone()
        {
            // Returns a fresh command on the same document. The ID, index and serialized content
            // are not copied to the clone.
            RemoveGroupCommand docCommand = new RemoveGroupCommand(_document);
            return docCommand;
        }

		#endregion
	}
}
