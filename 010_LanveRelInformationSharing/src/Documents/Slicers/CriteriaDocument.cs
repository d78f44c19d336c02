/*
 * Represents one slicer criterion as a history-tracked document that holds a single operator, read
 * as a function in its first parameter and a boolean equation value in its second. Every
 * constructor registers the document with the environment's RDT, and two of them also store an
 * operator. UpdateOperator(string) builds a replacement by parsing text with the owning slicer's
 * session and, when there is one, the enclosing question's variables. Static helpers pull typed
 * pieces out of an operator. Command hooks bring the enclosing question into context and notify a
 * slicer element view, and serialization is handed to CriteriaDocumentWriter.
 */
namespace LanveRel.InformationSharing.Documents.Slicers
{
    using System;

    using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
    using LanveRel.InformationSharing.Serialization;
    using Prism.Libraries.QuestionComposition;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
    using Prism.Libraries.QuestionComposition.Data.Expressions;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Parsing;
    using Prism.Libraries.QuestionComposition.Serialization;
    using Prism.Libraries.QuestionComposition.UalClient;
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.AES.IntelliTheme;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common.Serialization;

    [AttachView("LanveRel.InformationSharing.Views.SlicerView.SlicerView")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.UpdateCriteriaCommand")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.SetCriteriaParameterCommand")]
    public class CriteriaDocument : HistoryDocument
    {
        public const string _RootNode = "Criteria";

        /// <summary>
        /// Current operator, replaced wholesale by UpdateOperator; LeftParameter and RightParameter
        /// need it set and holding at least two parameters.
        /// </summary>
        private OperatorBase oOp;

        #region - Constructors -

        public CriteriaDocument(OperatorBase op, CriteriaGroupDocument parent)
            : base(parent)
        {
            this._env.RDT.AddDocument(this);
            this.UpdateOperator(op);
        }

        /// <summary>
        /// Leaves the operator unset, so a caller must call UpdateOperator before Operator,
        /// LeftParameter or RightParameter are used.
        /// </summary>
        public CriteriaDocument(CriteriaGroupDocument parent, string DID)
            : base(parent, DID)
        {
            this._env.RDT.AddDocument(this);
        }

        public CriteriaDocument(OperatorBase op, CriteriaGroupDocument parent, string DID)
            : base(parent, DID)
        {
            this._env.RDT.AddDocument(this);
            this.UpdateOperator(op);
        }

        #endregion

        public OperatorBase Operator
        {
            get
            {
                return this.oOp;
            }
        }

        public Parameter LeftParameter
        {
            get
            {
                return this.oOp.Parameters[0];
            }
        }

        public Parameter RightParameter
        {
            get
            {
                return this.oOp.Parameters[1];
            }
        }

        internal void UpdateOperator(OperatorBase op)
        {
            this.oOp = op;
        }

        internal void UpdateOperator(string op)
        {
            // Expects the document three parents up to be a SlicerDocument; its session and data
            // source title drive the parse below.
            SlicerDocument slicer = this.Parent.Parent.Parent as SlicerDocument;

            UalSession session = slicer.UalSession;
            QuestionDocument qnDoc = QuestionDocument.GetQuestion(this);

            SerializationContext sc = InformationSourceManager.Documents.InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();
            
            // Without an enclosing question the context carries no variables; with one, its
            // variables are keyed by the question's data source name.
            if(qnDoc != null)
                sc.SetVariables(qnDoc.DataSourceDocument.DataSource.Name, qnDoc.Variables);
            
            AssignableCollectionReader assignableReader = new AssignableCollectionReader(session, slicer.DataSourceDocument.Title);
            // Only the first parsed item is kept; if it is not an OperatorBase the cast yields
            // null and the stored operator becomes null.
            AssignableCollection parameterCollection = (AssignableCollection)assignableReader.Read(op, sc);

            this.UpdateOperator(parameterCollection[0] as OperatorBase);
        }

        public static bool IsAssignablesPlceholderLink(string text)
        {
            // Needs at least one character between the markers: "[@a]" (length 4) passes, while
            // "[@]" (length 3) fails.
            return ((text != null) && (text.Length > 3) && text.StartsWith("[@") && text.EndsWith("]"));
        }

        public static AssignablesPlaceholder CreateAssignablePlceholder(string text)
        {
            if (!IsAssignablesPlceholderLink(text))
                throw new ArgumentException(string.Format("Invalid assignables placeholder input: {0}", text));

            // Strips the two leading and one trailing characters; "[@Region]" (length 9) gives
            // Substring(2, 6) = "Region".
            return new AssignablesPlaceholder(text.Substring(2, text.Length - 3));
        }

        /// <summary>
        /// Reads the function's second parameter and returns it only when it is a placeholder or a
        /// static string; an absent function, an unassigned parameter or any other value type gives
        /// null.
        /// </summary>
        public static IAssignable GetLabelCriteriaTermParameterValue(OperatorBase op)
        {
            IFunction function = GetFunction(op);
            if (function == null)
                return null;

            if (!function.Parameters[1].IsAssigned)
                return null;

            IAssignable paramAssgnable = null;
            if (function.Parameters[1].Value.AsIAssignable is AssignablesPlaceholder)
            {
                paramAssgnable = function.Parameters[1].Value.AsIAssignable;
            }
            else if (function.Parameters[1].Value.AsIAssignable is StaticString)
            {
                paramAssgnable = function.Parameters[1].Value.AsIAssignable;
            }

            return paramAssgnable;
        }

        /// <summary>
        /// Same as the label variant, except the accepted literal type is StaticNumber instead of
        /// StaticString.
        /// </summary>
        public static IAssignable GetValueCriteriaTermParameterValue(OperatorBase op)
        {
            IFunction function = GetFunction(op);
            if (function == null)
                return null;

            if (!function.Parameters[1].IsAssigned)
                return null;

            IAssignable paramAssgnable = null;
            if (function.Parameters[1].Value.AsIAssignable is AssignablesPlaceholder)
            {
                paramAssgnable = function.Parameters[1].Value.AsIAssignable;
            }
            else if (function.Parameters[1].Value.AsIAssignable is StaticNumber)
            {
                paramAssgnable = function.Parameters[1].Value.AsIAssignable;
            }

            return paramAssgnable;
        }

        public static IFunction GetFunction(OperatorBase op)
        {
            // Throws on a null operator; an unassigned first parameter, or one that is not an
            // IFunction, gives null.
            PrismNullArgumentException.VerifyNotNull(op, "op");

            if (!op.Parameters[0].IsAssigned)
                return null;

            return op.Parameters[0].Value.AsIAssignable as IFunction;
        }

        /// <summary>
        /// Second operator parameter read as a StaticBoolean; null when unassigned or of another
        /// type.
        /// </summary>
        public static StaticBoolean GetEquationValue(OperatorBase op)
        {
            PrismNullArgumentException.VerifyNotNull(op, "op");

            if (!op.Parameters[1].IsAssigned)
                return null;

            return op.Parameters[1].Value.AsIAssignable as StaticBoolean;
        }

        public override void OnProcessCommand(Runtime.AES.Commands.ICommand command, CommandEventArgs e)
        {
            base.OnProcessCommand(command, e);

            QuestionDocument qnDoc = QuestionDocument.GetQuestion(this);
            // Gives the question context only when its parent does not already list it, so
            // repeated commands do not repeat the update.
            if (qnDoc != null && qnDoc.Parent != null && !qnDoc.Parent.ContextDocuments.ContainsKey(qnDoc.DID))
            {
                qnDoc.Parent.UpdateContext(qnDoc.DID);
            }
        }

        public override void OnCommandExecutionFinished(Runtime.AES.Commands.ICommand source, CommandEventArgs e)
        {
            // The element view is notified only for an ElementDocument three levels up whose own
            // grandparent is a PrismDocument, skipped while the view is frozen, and before the
            // base handler runs.
            if ((this.Parent.Parent.Parent is ElementDocument) && (this.Parent.Parent.Parent.Parent.Parent is PrismDocument))
            {
                ElementDocument elem = this.Parent.Parent.Parent as ElementDocument;
                if ((elem.View != null) && !elem.View.Freezed)
                    (elem.View as SlicerElementView).OnChildCommandExecuted(this, source);
            }
            base.OnCommandExecutionFinished(source, e);
        }

        #region Serialization

        public override void Serialize(string ssid, bool shouldSerializeHistory, System.Xml.XmlTextWriter writer)
        {
            new CriteriaDocumentWriter(ssid, this, shouldSerializeHistory).Serialize(writer);
        }

        #endregion
    }
}
