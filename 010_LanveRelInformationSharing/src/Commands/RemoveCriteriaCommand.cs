using System;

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
	/// A command to remove a criteria.
	/// </summary>
    [CommandSettings(Key, true, true)]
    public class RemoveCriteriaCommand : DocCommand
    {
		#region Tags
		/// <summary>
		/// Defines the command key.
		/// </summary>
		public const string Key = "CG_RemoveCriteria";

		/// <summary>
		/// Defines the Operator ID node key.
		/// </summary>
		public const string _OpIdKey = "OPID";

		/// <summary>
		/// Defines the index node key.
		/// </summary>
		public const string _IndexKey = "IDX";

		/// <summary>
		/// Defines the removed document ID node key.
		/// </summary>
		public const string _RemovedDocIdKey = "DocID";

		/// <summary>
		/// Defines the removed document node key.
		/// </summary>
		public const string _RemovedDocContentNode = "DocContent";

		/// <summary>
		/// Defines the operator content node key
		/// </summary>
		public const string _OpContentNode = "OpContent";

		#endregion

		#region Properties

		/// <summary>
		/// Templated serialization of the removed operator, used to rebuild it when its ID no
		/// longer resolves in the group.
		/// </summary>
		private string oOpContent;        //Serialized NVC for op
		private string oOpID;
		private int oIndex;
		private string oRemovedDocID;
		private string oRemovedDocContent;

        #endregion

		#region Contructors

		/// <summary>
		/// A constructor that takes an IContext as its initial value.
		/// </summary>
		/// <param name="document">The context of the command.</param>
		public RemoveCriteriaCommand(IContext document)
            : base(document)
        {
            // Throws unless the context is a CriteriaGroupDocument, because ExecutionBody casts to
            // it.
            TypeErrorException.CheckType<CriteriaGroupDocument>(document);
            SupportUndo = false;
        }

		/// <summary>
		/// A constructor that takes an IContext and an undo information as its initial value.
		/// </summary>
		/// <param name="document">The context of the command.</param>
		/// <param name="args">The custom undo information.</param>
		public RemoveCriteriaCommand(IContext document, object[] args)
            : base(document, args)
        {
            TypeErrorException.CheckType<CriteriaGroupDocument>(document);
            SupportUndo = false;
        }

		/// <summary>
		/// Executes the command by using a specified operator ID.
		/// </summary>
		/// <param name="opID">The specifed operator ID.</param>
		public void Execute(string opID)
        {
            oOpID = opID;
            base.Execute();
        }
		
		#endregion

		#region Overrided Methods

		/// <summary>
		/// Executes the body of the command.
		/// </summary>
		public override void ExecutionBody()
        {
            CriteriaGroupDocument cgDoc = Document as CriteriaGroupDocument;
            OperatorBase op = null;

            // With no ID given, the criteria comes from the first context document. With no
            // context documents, op stays null and the lookups below dereference it.
            if (oOpID == null)
            {
                if (_document.ContextDocuments.Count > 0)
                {
                    op = (_document.ContextDocuments[0] as CriteriaDocument).Operator;
                    oOpID = op.UniqueID;
                }
            }
            else
            {
                //Find the operator with which the criteria was created
                op = cgDoc.GetCriteria(oOpID);

				if (op == null && oOpContent != null)
				{
					//If operator is null, use the undo data to reconstruct the operator for insertion.
					SlicerDocument slicerDocument = _document.Parent.Parent as SlicerDocument;
					QuestionDocument question = QuestionDocument.GetQuestion(_document);
					UalSession session = slicerDocument.UalSession;

					SerializationContext sc = new SerializationContext();
					if (question != null)
						sc.SetVariables(question.DataSourceDocument.DataSource.Name, question.Variables);

					AssignableCollectionReader opsReader = new AssignableCollectionReader(session, slicerDocument.DataSourceDocument.Title);
					AssignableCollection opsCollection = (AssignableCollection)opsReader.Read(oOpContent, sc);

					op = opsCollection[0] as OperatorBase;
					oOpID = op.UniqueID;
				}
			}

            //Find the index of the criteria
            ParameterValue paramcritValue = cgDoc.AndOperator.Parameters[0].Value;

            // Captures the criteria's position before removal. If nothing matches, oIndex keeps
            // its previous value.
            for (int i = 0; i < paramcritValue.Count; i++)
            {
                if (paramcritValue[i].UniqueID.Equals(op.UniqueID))
                {
                    oIndex = i;
                    break;
                }
            }
            // Must run before RemoveCriteria, while the criteria document can still be found.
            oRemovedDocID = cgDoc.GetCriteriaDocument(op.UniqueID).DID;

            cgDoc.RemoveCriteria(op.UniqueID);

			//Serialize the operator

            SerializationContext sc2 = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();
			AssignableCollectionWriter afW = new AssignableCollectionWriter();
			// The operator is serialized after removal so a later run can rebuild it once its ID
			// is gone from the group.
			oOpContent = afW.Write(new AssignableCollection(new IAssignable[] { op }), sc2, SerializationType.Templated);
		}
		
		#endregion

		#region Public Properties

		/// <summary>
		/// Retrieves the operator ID.
		/// </summary>
		public string OperatorID
        {
            get
            {
                return oOpID;
            }
        }

		/// <summary>
		/// Retrieves the index value.
		/// </summary>
		public int Index
        {
            get
            {
                return oIndex;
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
            RemoveCriteriaCommand docCommand = new RemoveCriteriaCommand(_document);
            return docCommand;
        }

		#endregion
	}
}
