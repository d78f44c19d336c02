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
	/// A command to insert a new criteria.
	/// </summary>
    [CommandSettings(Key, true, true)]
    public class InsertCriteriaCommand : DocCommand
    {
        #region Tags

		/// <summary>
		/// Defines the command key.
		/// </summary>
		public const string Key = "CG_InsertCriteria";

		/// <summary>
		/// Defines the operator ID node key
		/// </summary>
		public const string _OpIdKey = "OPID";

		/// <summary>
		/// Defines the index node key
		/// </summary>
		public const string _IndexKey = "IDX";

		/// <summary>
		/// Defines the new document node key
		/// </summary>
		public const string _NewDocIdKey = "NEWID";

		/// <summary>
		/// Defines the new document content key
		/// </summary>
		public const string _NewDocContentNode = "NewDocContent";

		/// <summary>
		/// Defines the operator content key
		/// </summary>
		public const string _OpContentNode = "OpContent";

		#endregion

		#region Properties

		/// <summary>
		/// Templated serialization of the inserted operator, refreshed at the end of every run.
		/// </summary>
		private string oOpContent;        //Serialized NVC for op
		private string oOpID;
		private int oIndex;
		/// <summary>
		/// Once set, later runs insert with this same DID instead of generating a new one.
		/// </summary>
		private string oNewDocDID;        //DID of new CDoc (so commands are idempotent).
		protected CriteriaDocument oCriteriaDocument;

        #endregion

		#region Constructors
		
		/// <summary>
		/// A constructor that takes an IContext to as its initial value.
		/// </summary>
		/// <param name="document">The context of the command.</param>
		public InsertCriteriaCommand(IContext document)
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
		public InsertCriteriaCommand(IContext document, object[] args)
            : base(document, args)
        {
            TypeErrorException.CheckType<CriteriaGroupDocument>(document);
            SupportUndo = false;
        }

        /// <summary>
		/// Used to set the value of the operator ID and index.
		/// </summary>
		/// <param name="index">The new index value.</param>
		/// <param name="op">The new operator ID.</param>
		public void SetValue(int index, string op)
        {
            oOpID = op;
            oIndex = index;
        }

        /// <summary>
		/// Executes the insert criteria command and creates a new document ID.
		/// </summary>
		/// <param name="index">The new index value.</param>
		/// <param name="op">The new operator ID.</param>
		public void Execute(int index, string op)
        {
            SetValue(index, op);
            base.Execute();
        }

        /// <summary>
		/// Executes the insert criteria command and uses the specified document ID for the new document.
		/// </summary>
		/// <param name="index">The new index value.</param>
		/// <param name="op">The new operator ID.</param>
		/// <param name="newDocumentID">The new specified document ID.</param>
		public void Execute(int index, string op, string newDocumentID)
        {
            SetValue(index, op);
            oNewDocDID = newDocumentID;
            base.Execute();
        }

        /// <summary>
		/// Executes the insert criteria command and uses the specified criteria document for the new criteria document.
		/// </summary>
		/// <param name="index">The new index value.</param>
		/// <param name="op">The new operator ID.</param>
		/// <param name="cDoc">The specified criteria document.</param>
		public void Execute(int index, string op, CriteriaDocument cDoc)
        {
            SetValue(index, op);
            oCriteriaDocument = cDoc;
            // cDoc must not be null, because its DID is read here.
            oNewDocDID = cDoc.DID;
            base.Execute();
        }

        /// <summary>
		/// Executes the insert criteria command and uses the specified criteria document for the new criteria document, and operator content.
		/// </summary>
		/// <param name="index">The new index value.</param>
		/// <param name="op">The new operator ID.</param>
		/// <param name="cDoc">The specified criteria document.</param>
		/// <param name="opContent">The new operator content.</param>
		public void Execute(int index, string op, CriteriaDocument cDoc, string opContent)
        {
            SetValue(index, op);
            oOpContent = opContent;
            oCriteriaDocument = cDoc;
            oNewDocDID = cDoc.DID;
            base.Execute();
        }

        /// <summary>
		/// Executes the insert criteria command and uses the specified operator as the index and operator ID.
		/// </summary>
		/// <param name="index">The new index value.</param>
		/// <param name="op">The new operator.</param>
		public void Execute(int index, OperatorBase op)
        {
            // The operator is serialized up front, so ExecutionBody can rebuild it if the ID is
            // not found in the group.
            SetValue(index, op.UniqueID);

            SerializationContext sc = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();
            AssignableCollectionWriter afW = new AssignableCollectionWriter();
			oOpContent = afW.Write(new AssignableCollection(new IAssignable[] { op }), sc, SerializationType.Templated);

			base.Execute();
        }

        /// <summary>
		/// Executes the insert criteria command <see cref="Execute"/>.
		/// </summary>
        public override void Execute()
        {
            // -1 is a sentinel meaning "append"; ExecutionBody replaces it with the current
            // criteria count.
            oIndex = -1;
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

            if (oIndex == -1)
            {
                // Example: a group with 3 criteria gets the new one at index 3, the end of the
                // list.
                oIndex = cgDoc.AndOperator.Parameters[0].Value.Count;
            }
            OperatorBase op;

            // With no operator ID, the default measure criteria is inserted and its ID is kept for
            // later runs.
            if (oOpID == null)
            {
                // Should NOT use QuestionDocument to produce this op.
                op = FilterTools.DefaultMeasureCriteria; 
                oOpID = op.UniqueID;
            }
            else
            {
                //Find the operator with which the group was created
                op = cgDoc.GetCriteria(oOpID);

				if (op == null && oOpContent != null)
				{
					//If operator is null, use the undo data to reconstruct the operator for insertion.
					SlicerDocument slicerDocument = _document.Parent.Parent as SlicerDocument;
					UalSession session = slicerDocument.UalSession;
					QuestionDocument question = QuestionDocument.GetQuestion(_document);

					SerializationContext sc = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();
					// Variables are added only when a question is found. This sc is passed to
					// Read below.
					if (question != null)
						sc.SetVariables(question.DataSourceDocument.DataSource.Name, question.Variables);

					AssignableCollectionReader opsReader = new AssignableCollectionReader(session, slicerDocument.DataSourceDocument.Title);
					AssignableCollection opsCollection = (AssignableCollection)opsReader.Read(oOpContent, sc);
					op = opsCollection[0] as OperatorBase;
					oOpID = op.UniqueID;
				}
			}

            CriteriaDocument cDoc;

            // Three cases: insert a new document, insert a new document with a fixed DID, or
            // re-insert a document that was already created.
            if (oCriteriaDocument == null)
            {
                if (oNewDocDID == null)     //We did not already have a criteria document ready.
                {
                    cDoc = cgDoc.InsertCriteria(oIndex, op, null);
                }
                else
                {
                    cDoc = cgDoc.InsertCriteria(oIndex, op, oNewDocDID, null);
                }
            }
            else
            {
                //Just add the criteria document created on first redo.
                if (op == null && oCriteriaDocument.Operator != null)
                {
                    op = oCriteriaDocument.Operator;
                    oOpID = op.UniqueID;
                }
                cDoc = cgDoc.InsertCriteria(oIndex, op, oCriteriaDocument);
            }

            // Keeping the DID means a repeated run recreates the document with the same identity.
            oNewDocDID = cDoc.DID;

            SerializationContext sc2 = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();

			AssignableCollectionWriter afW = new AssignableCollectionWriter();
			oOpContent = afW.Write(new AssignableCollection(new IAssignable[] { op }), sc2, SerializationType.Templated);
		}

		#endregion
		
		#region Public Properties

		/// <summary>
		/// Retrieves and updates the new document ID.
		/// </summary>
		public string NewDocumentDID
        {
            get
            {
                return oNewDocDID;
            }
            set
            {
                oNewDocDID = value;
            }
        }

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
		/// Retrieves the operator.
		/// </summary>
		public OperatorBase Operator
        {
            get
            {
                // The live operator is preferred; otherwise a copy is rebuilt from oOpContent on
                // every call, so callers get a new instance each time.
                OperatorBase op = (this._document as CriteriaGroupDocument).GetCriteria(oOpID);
                
                if (op != null)
                {
                    return op;
                }
                else
                {
					//op is null, used undo data to construct an operator.
					SlicerDocument slicerDocument = _document.Parent.Parent as SlicerDocument;
					UalSession session = slicerDocument.UalSession;
					QuestionDocument question = QuestionDocument.GetQuestion(_document);

					SerializationContext sc = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();
					if (question != null)
						sc.SetVariables(question.DataSourceDocument.DataSource.Name, question.Variables);

					AssignableCollectionReader opsReader = new AssignableCollectionReader(session, slicerDocument.DataSourceDocument.Title);
					AssignableCollection opsCollection = (AssignableCollection)opsReader.Read(oOpContent, sc);
					return opsCollection[0] as OperatorBase;
				}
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
            // Only the document is carried over to the clone; the operator, index and DID are not
            // copied.
            InsertCriteriaCommand docCommand = new InsertCriteriaCommand(_document);
            return docCommand;
        }

		#endregion
	}
}
