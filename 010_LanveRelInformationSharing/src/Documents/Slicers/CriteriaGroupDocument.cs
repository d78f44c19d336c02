/*
 * Keeps child CriteriaDocuments in step with an AndOperator's criteria list (its first parameter's
 * value), so child order matches criterion order. The operator-taking constructors build one child
 * per assigned criterion, then bind them with UpdateOperator. The string overload of
 * UpdateOperator first parses serialized text through the parent slicer's session. The add, insert
 * and remove methods change the children and the operator's list together, looking criteria up by
 * UniqueID. After insert or remove commands, CG_RemoveCriteria is enabled only while more than one
 * child remains, and finished commands are passed to the owning element's slicer view.
 */
using System;
using System.Xml;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using SerializationContext = Prism.Libraries.QuestionComposition.Serialization.SerializationContext;
using Prism.Libraries.QuestionComposition.UalClient;

using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Serialization;

using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSharing.Documents.Slicers
{
    [AttachContextCommand("Prism.Runtime.AES.Commands.SetChildrenInContextCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.InsertCriteriaCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.RemoveCriteriaCommand")]
    [AttachView("LanveRel.InformationSharing.Views.SlicerView.SlicerView")]
    public class CriteriaGroupDocument : HistoryDocument
    {
        #region Members
        public const string _RootNode = "CriteriaGroup";

        /// <summary>
        /// Null until UpdateOperator runs, which the DID-only constructor does not call; the
        /// lookup, add, insert and remove methods all dereference it.
        /// </summary>
        private AndOperator oAndOp;
        #endregion

        #region Constructors
        public CriteriaGroupDocument(FilterDocument parent, string DID)
            : base(parent, DID)
        {
            _env.RDT.AddDocument(this);
            // With one child or none, the remove command is disabled, so the last criterion cannot
            // be removed through it.
            this.ContextCommands["CG_RemoveCriteria"].Enabled = (this.Children.Count > 1);
        }

        public CriteriaGroupDocument(AndOperator andOp, FilterDocument parent, string DID)
            : base(parent, DID)
        {
            _env.RDT.AddDocument(this);

            // construct available criteria documents
            if (andOp.Parameters[0].IsAssigned)
            {
                // Creates one CriteriaDocument per assigned criterion, in parameter order, so
                // UpdateOperator's pairing by position can bind document s to criterion s.
                for (int s = 0; s < andOp.Parameters[0].Value.Count; s++)
                    new CriteriaDocument(andOp.Parameters[0].Value[s] as OperatorBase, this);
            }

            UpdateOperator(andOp);
            this.ContextCommands["CG_RemoveCriteria"].Enabled = (this.Children.Count > 1);
        }

        /// <summary>
        /// Same as the constructor above, but no DID is given to the base constructor.
        /// </summary>
        public CriteriaGroupDocument(AndOperator andOp, FilterDocument parent)
            : base(parent)
        {
            _env.RDT.AddDocument(this);

            // construct available criteria documents
            if (andOp.Parameters[0].IsAssigned)
            {
                for (int s = 0; s < andOp.Parameters[0].Value.Count; s++)
                    new CriteriaDocument(andOp.Parameters[0].Value[s] as OperatorBase, this);
            }

            UpdateOperator(andOp);
            this.ContextCommands["CG_RemoveCriteria"].Enabled = (this.Children.Count > 1);
        }
        #endregion

        #region Public Methods
        public AndOperator AndOperator
        {
            get
            {
                return oAndOp;
            }
        }

        /// <summary>
        /// Children and criteria are paired by position, and only when their counts match;
        /// otherwise the new operator is stored but the children keep their previous operators.
        /// Example: 3 children and 3 criteria update child 0 from criterion 0 and so on, while 3
        /// children and 2 criteria update none.
        /// </summary>
        internal void UpdateOperator(AndOperator andOp)
        {
            this.oAndOp = andOp;

            if (this.Children.Count == andOp.Parameters[0].Value.Count)
            {
                for (int s = 0; s < andOp.Parameters[0].Value.Count; s++)
                {
                    (this.Children[s] as CriteriaDocument).UpdateOperator(andOp.Parameters[0].Value[s] as OperatorBase);
                }
            }
        }

        /// <summary>
        /// Requires the group's grandparent to be a SlicerDocument, whose UalSession and data
        /// source title feed the reader. When the group sits in a question, that question's
        /// variables are set on the serialization context under its data source name before
        /// reading. The first item read is taken as the new AndOperator.
        /// </summary>
        internal void UpdateOperator(string andOp) 
        {
            SlicerDocument parent = this.Parent.Parent as SlicerDocument;
            UalSession ualSession = parent.UalSession;
            
            QuestionDocument questionDocument = QuestionDocument.GetQuestion(this);
            SerializationContext sc = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();
            if (questionDocument != null)
            {
                sc.SetVariables(questionDocument.DataSourceDocument.DataSource.Name, questionDocument.Variables);
            }

            AssignableCollectionReader assignableCollectionReader = new AssignableCollectionReader(ualSession, (parent.DataSourceDocument as ApplicationDocument).Title);
            AssignableCollection ac = (AssignableCollection)assignableCollectionReader.Read(andOp, sc);

            UpdateOperator(ac[0] as AndOperator);
        }

        /// <summary>
        /// Searches the operator's criteria by UniqueID; unlike GetCriteria, it throws
        /// ArgumentException when nothing matches.
        /// </summary>
        internal int IndexOf(string criteriaID)
        {
            IAssignable[] ap = oAndOp.Parameters[0].Value.AsIAssignableArray;
            for (int i = 0; i < ap.Length; i++)
            {
                if (ap[i].UniqueID.Equals(criteriaID))
                {
                    return i;
                }
            }
            throw (new ArgumentException("ID not found in Criterias"));
        }

        /// <summary>
        /// Searches the children rather than the operator, comparing each child's operator
        /// UniqueID. Every child must be a CriteriaDocument, and an unknown ID throws
        /// ArgumentException.
        /// </summary>
        internal CriteriaDocument GetCriteriaDocument(string criteriaID)
        {
            for (int i = 0; i < this.Children.Count; i++)
            {
                CriteriaDocument cd = (this.Children[i] as CriteriaDocument);
                if (cd.Operator.UniqueID.Equals(criteriaID)) 
                {
                    return cd;
                }
            }
            throw (new ArgumentException("ID not found in Criterias"));
        }

        /// <summary>
        /// Returns null rather than throwing when the ID is not among the criteria.
        /// </summary>
        internal OperatorBase GetCriteria(string criteriaID)
        {
            IAssignable[] ap = oAndOp.Parameters[0].Value.AsIAssignableArray;
            for (int i = 0; i < ap.Length; i++)
            {
                if (ap[i].UniqueID.Equals(criteriaID))
                {
                    return ap[i] as OperatorBase;
                }
            }
            return null;
        }

        /// <summary>
        /// The child is looked up first, so an unknown ID throws before anything is removed; then
        /// the document and the criterion are removed together. The returned DID can be passed to
        /// the did-taking Add and Insert overloads.
        /// </summary>
        internal string RemoveCriteria(string id)
        {
            CriteriaDocument cd = GetCriteriaDocument(id);
            string did = cd.DID;
            base.RemoveDocumentChildren(new[] { did });
            oAndOp.Parameters[0].Value.RemoveByUniqueId(id);
            return did;
        }

        /// <summary>
        /// A passed document is reused with its operator replaced; otherwise a new one is built.
        /// The ContainsKey check stops a document that is already a child from being added twice,
        /// and the operator is appended at the end of the criteria list.
        /// </summary>
        internal CriteriaDocument AddCriteria(OperatorBase op, CriteriaDocument cDoc)   
        {
            CriteriaDocument newCriteria = cDoc;
            if (newCriteria == null)
            {
                newCriteria = new CriteriaDocument(op, this);
            }
            else
            {
                newCriteria.UpdateOperator(op);
            }
            if (!this.Children.ContainsKey(newCriteria.DID))
                this.Children.Add(newCriteria);
            oAndOp.Parameters[0].Value.Append(op);
            return newCriteria;
        }

        /// <summary>
        /// Same as the other AddCriteria, except a newly built document gets the given DID.
        /// </summary>
        internal CriteriaDocument AddCriteria(OperatorBase op, string did, CriteriaDocument cDoc)
        {
            CriteriaDocument newCriteria = cDoc;
            if (newCriteria == null)
            {
                newCriteria = new CriteriaDocument(op, this, did);
            }
            else
            {
                newCriteria.UpdateOperator(op);
            }
            if (!this.Children.ContainsKey(newCriteria.DID))
                this.Children.Add(newCriteria);
            oAndOp.Parameters[0].Value.Append(op);
            return newCriteria;
        }

        /// <summary>
        /// The operator goes in at index, and the document is moved to the same index in Children,
        /// so child order keeps matching parameter order after an insert.
        /// </summary>
        internal CriteriaDocument InsertCriteria(int index, OperatorBase op, string did, CriteriaDocument cDoc)
        {
            CriteriaDocument newCriteria = cDoc;
            if (newCriteria == null)
            {
                newCriteria = new CriteriaDocument(op, this, did);
            }
            else
            {
                newCriteria.UpdateOperator(op);
            }
            if (!this.Children.ContainsKey(newCriteria.DID))
                this.Children.Add(newCriteria);
            // Example: with children A, B, C, a new document added at position 3 and moved to
            // index 1, with its operator inserted at 1, leaves both lists reading A, new, B, C.
            this.Children.Move(this.Children.IndexOf(newCriteria), index);
            oAndOp.Parameters[0].Value.Insert(index, op);
            return newCriteria;
        }

        /// <summary>
        /// Same as the did-taking InsertCriteria, except a newly built document gets no explicit
        /// DID.
        /// </summary>
        internal CriteriaDocument InsertCriteria(int index, OperatorBase op, CriteriaDocument cDoc)
        {
            CriteriaDocument newCriteria = cDoc;
            if (newCriteria == null)
            {
                newCriteria = new CriteriaDocument(op, this);
            }
            else
            {
                newCriteria.UpdateOperator(op);
            }
            if (!this.Children.ContainsKey(newCriteria.DID))
                this.Children.Add(newCriteria);
            this.Children.Move(this.Children.IndexOf(newCriteria), index);
            oAndOp.Parameters[0].Value.Insert(index, op);
            return newCriteria;
        }

        /// <summary>
        /// After the base handling, calls UpdateContext with the enclosing question's DID only when
        /// the question is missing from its parent's context documents. Nothing happens for a group
        /// outside a question or for a question without a parent.
        /// </summary>
        public override void OnProcessCommand(Prism.Runtime.AES.Commands.ICommand command, CommandEventArgs e)
        {
            base.OnProcessCommand(command, e);

            QuestionDocument question = QuestionDocument.GetQuestion(this);
            if (question != null)
            {
                if ((question.Parent != null) && (!question.Parent.ContextDocuments.ContainsKey(question.DID)))
                {
                    question.Parent.UpdateContext(question.DID);
                }
            }
        }

        public override void OnCommandExecutionFinished(Prism.Runtime.AES.Commands.ICommand source, CommandEventArgs e)
        {
            // The child count is recomputed after insert and remove criteria commands, so
            // CG_RemoveCriteria stays enabled only while more than one criterion is left.
            if (source is RemoveCriteriaCommand || source is InsertCriteriaCommand)
            {
                this.ContextCommands["CG_RemoveCriteria"].Enabled = (this.Children.Count > 1);
            }
            // The slicer view is notified only when the grandparent is an ElementDocument two
            // levels below a PrismDocument, that element has a view, and the view is not frozen.
            // Base handling runs after this notification.
            if (this.Parent.Parent is ElementDocument && this.Parent.Parent.Parent.Parent is PrismDocument)
            {
                ElementDocument ed = this.Parent.Parent as ElementDocument;
                if (ed.View != null)
                {
                    if (ed.View.Freezed == false)
                    {
                        (ed.View as LanveRel.InformationSharing.CanvasViews.QuestionComposition.SlicerElementView).OnChildCommandExecuted(this, source);
                    }
                }
            }
            base.OnCommandExecutionFinished(source, e);
        }

        /// <summary>
        /// Writing is delegated to CriteriaGroupDocumentWriter, together with the ssid and the
        /// history flag.
        /// </summary>
        public override void Serialize(string ssid, bool shouldSerializeHistory, XmlTextWriter writer)
        {
            CriteriaGroupDocumentWriter gWriter = new CriteriaGroupDocumentWriter(ssid, this, shouldSerializeHistory);
            gWriter.Serialize(writer);
        }
        #endregion
    }
}
