/*
 * Compiles a user-written expression over measures, dimensions and placeholders and evaluates it
 * to a value of type T. Editing happens on _query, whose data context gets a binding for each ref
 * put into Context. Save asks _query to rewrite itself, storing the rewritten text in
 * EvaluatedExpression and the refs it uses in EvaluatedContext. Evaluation runs on a second
 * expression that QueryEvaluator builds lazily from that saved rewrite, with one parameter per
 * saved ref. Save, or deserialized EvaluatedExpression and EvaluatedContext, must therefore come
 * before values are set through SetValue and Evaluate is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using NQuery;
using NQuery.Abacus;
using NQuery.Runtime;
using Prism.Runtime.Base.Tools;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using LanveRel.InformationSourceManager.Expressions.Errors;

namespace LanveRel.InformationSourceManager.Expressions.Quering
{
    /// <summary>
    /// Holds two separate expression objects, each with its own data context: _query for the text
    /// being edited and compiled, and _evaluator, a cached expression rebuilt from the saved
    /// rewrite.
    /// </summary>
    public abstract class Evaluator<T> : EvaluatorBase, DataContext.IQueryable
    {
        protected const string PARAM_NAME = "param";

        /// <summary>
        /// Editing expression, created once in the constructor with its compilation events
        /// forwarded to this class.
        /// </summary>
        private Expression<T> _query;
        /// <summary>
        /// Evaluation expression. It is null until QueryEvaluator builds it, and Save sets it back
        /// to null.
        /// </summary>
        private Expression<T> _evaluator;

        private string _evaluatedExpression;
        private UalRefs _evaluatedContext;

        public Evaluator()
        {
            // Runs before the Context assignment in the other constructor, so _query already
            // exists when the Context setter adds bindings to it.
            CreateQuery();
        }

        public Evaluator(UalRefs context) : this()
        {
            // Goes through the overriding setter, which also registers every ref as a binding on
            // _query.
            Context = context;
        }

        [XmlElement]
        public override string Expression
        {
            get
            {
                if (_query == null)
                {
                    return string.Empty;
                }

                return _query.Text;
            }
            set
            {
                if (_query == null)
                {
                    return;
                }

                // Null and empty both become an empty string, so IsEmptyExpression treats them
                // alike. While _query is null the setter does nothing.
                _query.Text = string.IsNullOrEmpty(value) ? string.Empty : value;
            }
        }

        [XmlElement]
        public string EvaluatedExpression
        {
            get { return _evaluatedExpression; }
            protected set { _evaluatedExpression = value; }
        }

        /// <summary>
        /// True when nothing has been entered or a rewrite has been saved. It is false only when
        /// Expression holds text but EvaluatedExpression is empty, for example Expression "a+b"
        /// before the first Save.
        /// </summary>
        public override bool IsBuild
        {
            get
            {
                if (IsEmpty)
                {
                    return true;
                }

                return !IsEmptyEvaluation;
            }
        }

        public bool IsEmpty
        {
            get { return IsEmptyEvaluation && IsEmptyExpression; }
        }

        public bool IsEmptyExpression
        {
            get { return string.IsNullOrEmpty(Expression); }
        }

        public bool IsEmptyEvaluation
        {
            get { return string.IsNullOrEmpty(EvaluatedExpression); }
        }

        /// <summary>
        /// Built on first use from EvaluatedContext and EvaluatedExpression and then cached.
        /// Save resets _evaluator, so the next use rebuilds it from the new rewrite.
        /// </summary>
        protected Expression<T> QueryEvaluator
        {
            get
            {
                if (_evaluator == null)
                {
                    _evaluator = GenerateEvaluator();

                    // Adds one parameter per ref in EvaluatedContext, so the rebuilt expression
                    // starts with a binding for each ref the saved rewrite used.
                    SetEvaluatedParameters();
                    SetEvaluatedExpression();
                }

                return _evaluator;
            }
        }

        public override UalRefs Context
        {
            get
            {
                return base.Context;
            }
            set
            {
                // Stores the refs first, then adds a binding on _query for each ref not yet
                // present. Existing bindings are never removed, so names from an earlier Context
                // stay known to _query.
                base.Context = value;
                UpdateQueryContext(value);
            }
        }

        [XmlElement]
        public UalRefs EvaluatedContext
        {
            get
            {
                // Created on first read, so setting EvaluatedContext to null yields a fresh empty
                // collection on the next read.
                if (_evaluatedContext == null)
                {
                    _evaluatedContext = new UalRefs();
                }

                return _evaluatedContext;
            }
            set { _evaluatedContext = value; }
        }

        /// <summary>
        /// Exposes the editing expression, not the evaluator that Evaluate runs.
        /// </summary>
        Evaluatable DataContext.IQueryable.Query
        {
            get { return _query; }
        }

        protected override void ResetParameters()
        {
            // Reading QueryEvaluator builds the evaluator if it is not cached, so this resets the
            // parameters of the saved rewrite to GetDefaultValue for each parameter's type.
            if ((QueryEvaluator != null) && (QueryEvaluator.Parameters != null))
            {
                QueryEvaluator.Parameters.ToList().ForEach(p => p.Value = GetDefaultValue(p.DataType));
            }
        }

        protected void ClearParameters()
        {
            // Removes the saved parameters too. Until Save rebuilds the evaluator, values after
            // this must come through SetValue.
            if ((QueryEvaluator != null) && (QueryEvaluator.Parameters != null))
            {
                QueryEvaluator.Parameters.Clear();
            }
        }

        public override void SetValue(string name, Type dataType, object value)
        {
            // When the lookup yields null, a new binding with the given name and dataType is
            // added.
            var pb = QueryEvaluator.Parameters[name];
            if (pb == null)
            {
                pb = new ParameterBinding(name, dataType);
                QueryEvaluator.Parameters.Add(pb);
            }

            // An IEnumerable<object> is reduced to its first element: an object[] {5, 7} stores 5,
            // and an empty array stores null. A string or a List<int> is not an
            // IEnumerable<object>, because covariance skips value-type elements, so it is stored
            // whole.
            if (value != null && value is IEnumerable<object>)
            {
                pb.Value = (value as IEnumerable<object>).FirstOrDefault();
            }
            else
            {
                pb.Value = value;
            }
        }

        /// <summary>
        /// Asks _query for its rewritten text and the bindings it uses, then maps each binding back
        /// to a ref. Measure and dimension bindings map to the Context ref of the same name,
        /// placeholder bindings to the Context placeholder ref, and calculated bindings to new refs
        /// from CalculatedRefFactory. Count and distinct-count calculated bindings, and any other
        /// binding kind, add nothing.
        /// </summary>
        protected void GenerateContext(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            // Cleared first, so if _query.GenerateContext throws, EvaluatedExpression stays empty
            // and IsBuild reports false for a non-empty Expression.
            EvaluatedExpression = string.Empty;

            var evaluationText = string.Empty;
            var generatedContext = _query.GenerateContext(out evaluationText);

            EvaluatedExpression = evaluationText;
            // Clearing keeps refs from an earlier Save out of the new context.
            EvaluatedContext.Clear();

            generatedContext.ForEach(cm =>
                {
                    if ((cm is MeasureBinding) || (cm is DimensionBinding))
                    {
                        // First throws InvalidOperationException when Context has no ref with this
                        // name. Names match by case-sensitive string equality.
                        EvaluatedContext.Add(Context.First(m => m.Name.Equals(cm.Name)));
                    }
                    else
                        if (cm is PlaceholderBinding)
                        {
                            var pr = Context.OfType<PlaceholderRef>().First(m => m.Name.Equals(cm.Name));
                            // Sets the type on the ref object held in Context, and the same object
                            // is then added to EvaluatedContext.
                            pr.PlaceholderType = cm.ReturnType;
                            EvaluatedContext.Add(pr);
                        }
                        else
                            if ((cm is CalculatedBinding) && (!(cm is CountCalculatedBinding) && !(cm is DistinctCountCalculatedBinding)))
                            {
                                EvaluatedContext.Add(CalculatedRefFactory.GenerateRefInstance(cm as CalculatedBinding, dsdoc, refsResolver));
                            }
                }
            );
        }

        private void UpdateQueryContext()
        {
            // A null Context is replaced by an empty collection, so nothing is added in that case.
            UpdateQueryContext(Context ?? new UalRefs());
        }

        private void UpdateQueryContext(UalRefs context)
        {
            if (_query == null)
            {
                return;
            }

            context.ToList().ForEach(AddToQueryContext);
        }

        /// <summary>
        /// Adds a measure, dimension or placeholder binding depending on the ref's type, but only
        /// when no binding of that name exists yet. Members and placeholders are checked in
        /// separate lists, so a placeholder may share a name with a member. Refs of any other type
        /// are ignored.
        /// </summary>
        private void AddToQueryContext(UalRefBase memberRef)
        {
            if (_query == null)
            {
                return;
            }

            if ((memberRef is MeasureRef) && (!_query.DataContext.Members.Any(m => m.Name.Equals(memberRef.Name))))
            {
                _query.DataContext.Members.Add(new MeasureBinding(memberRef.Name, _query.DataContext.AbacusMetadata));
            }
            else
                if ((memberRef is DimensionRefBase) && (!_query.DataContext.Members.Any(m => m.Name.Equals(memberRef.Name))))
                {
                    _query.DataContext.Members.Add(DimensionBinding.FromType(memberRef.DataType, memberRef.Name, (memberRef as DimensionRefBase).ID));
                }
                else
                    if ((memberRef is PlaceholderRef) && (!_query.DataContext.Placeholders.Any(ph => ph.Name.Equals(memberRef.Name))))
                    {
                        _query.DataContext.Placeholders.Add(new PlaceholderBinding(memberRef.Name, memberRef.DataType, _query.DataContext.AbacusMetadata));
                    }
        }

        /// <summary>
        /// Returns a calculated member for each CalculatedRef, then a placeholder for each
        /// PlaceholderRef, in that order. Measure and dimension refs produce nothing. Only the
        /// saved EvaluatedContext is read, so the result reflects the last Save.
        /// </summary>
        public override IEnumerable<IAssignable> GetUalMetadata(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            var result = new List<IAssignable>();

            EvaluatedContext.OfType<CalculatedRef>().ToList().ForEach(cr => result.Add(cr.GenerateCalculatedMember(dsdoc, refsResolver)));
            EvaluatedContext.OfType<PlaceholderRef>().ToList().ForEach(pr => result.Add(new AssignablesPlaceholder(pr.Name)));

            return result;
        }

        public override void GenerateContextFromExpression(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            // Compiles the current Expression on a throwaway expression to find the names it uses,
            // leaving _query and the cached evaluator untouched.
            var query = GenerateEvaluator();
            query.Text = Expression;

            var contextResult = query.GenerateCompilationContext();
            var refs = new UalRefs();

            contextResult.Members.ForEach(m =>
                {
                    // Each member name becomes a MeasureRef, kept only if refsResolver resolves it
                    // to non-null. Unresolved names are dropped, and dimension refs are never
                    // produced here.
                    var mr = new MeasureRef(m.Name);
                    var ass = refsResolver.Resolve(mr);
                    if (ass != null)
                    {
                        refs.Add(mr);
                    }
                }
            );

            contextResult.Placeholders.ForEach(p =>
                {
                    var name = p.Name;
                    // A leading @ is stripped, so placeholder "@year" becomes ref "year". Names
                    // without it are kept as they are.
                    if (name.StartsWith("@"))
                    {
                        name = name.Substring(1);
                    }

                    var mr = new PlaceholderRef(name, p.Type);
                    refs.Add(mr);
                }
            );

            // The setter already registers these refs. The next call goes over Context again, and
            // AddToQueryContext skips the names already bound.
            Context = refs;
            UpdateQueryContext();
        }

        public T Evaluate()
        {
            // Builds the evaluator from the saved rewrite on the first call. Parameter values come
            // from SetValue or ResetParameters.
            return QueryEvaluator.Evaluate();
        }

        private void SetEvaluatedParameter(UalRefBase ualRef)
        {
            var valueName = ualRef.Name;
            var dataType = ualRef.DataType;

            // Calculated refs are bound under their AsParameter name instead of Name.
            if (ualRef is CalculatedRef)
            {
                valueName = (ualRef as CalculatedRef).AsParameter;
            }

            _evaluator.Parameters.Add(new ParameterBinding(valueName, dataType));
        }

        private void SetEvaluatedParameters()
        {
            EvaluatedContext.ToList().ForEach(ur => SetEvaluatedParameter(ur));
        }

        private void SetEvaluatedExpression()
        {
            _evaluator.Text = EvaluatedExpression;
        }

        /// <summary>
        /// Raised only for compilations of _query, because the evaluator is never wired to these
        /// events.
        /// </summary>
        public event EventHandler CompilationSuceeded;
        public event EventHandler CompilationFailed;

        private void _query_CompilationSucceeded(object sender, EventArgs e)
        {
            if (CompilationSuceeded != null)
            {
                CompilationSuceeded(sender, e);
            }
        }

        private void _query_CompilationFailed(object sender, CompilationFailedEventArgs e)
        {
            if (CompilationFailed != null)
            {
                // Wraps the library's event args in CompilationFailedArgs before raising the
                // event.
                CompilationFailed(sender, new CompilationFailedArgs(e));
            }
        }

        /// <summary>
        /// Builds a fresh expression with its own metadata and data context, with calculations
        /// cleared and no compilation events attached. It serves both the evaluator and the
        /// throwaway compile in GenerateContextFromExpression.
        /// </summary>
        private Expression<T> GenerateEvaluator()
        {
            var metadataContext = new MetadataContext();
            var dataContext = new Syntax.DataContext(metadataContext, null);

            Scope scope = new Scope();
            scope.DataContext = dataContext;
            scope.DataContext.Calculations.Clear();

            // Both name converters return text unchanged.
            var metadata = new AbacusMetadata(string.Empty, scope, AbacusMetadata.ContextType.NoAxes, new PhysicalNameConverter(), new PhysicalNameConverter(), AbacusMetadata.SqlParts.None);
            dataContext.AbacusMetadata = metadata;

            return new Expression<T>(dataContext, metadata);
        }

        private void CreateQuery()
        {
            // Unhooks the handlers from any previous _query before replacing it, so one
            // compilation never raises the events twice.
            if (_query != null)
            {
                _query.CompilationSucceeded -= _query_CompilationSucceeded;
                _query.CompilationFailed -= _query_CompilationFailed;
            }

            var metadataContext = new MetadataContext();
            var dataContext = new Syntax.DataContext(metadataContext, null);

            Scope scope = new Scope();
            scope.DataContext = dataContext;

            var metadata = new AbacusMetadata(string.Empty, scope, AbacusMetadata.ContextType.NoAxes, new PhysicalNameConverter(), new PhysicalNameConverter(), AbacusMetadata.SqlParts.None);
            dataContext.AbacusMetadata = metadata;

            _query = new Expression<T>(dataContext, metadata);

            _query.CompilationSucceeded += _query_CompilationSucceeded;
            _query.CompilationFailed += _query_CompilationFailed;
        }

        /// <summary>
        /// Updates the saved rewrite and context. An evaluator that is already built is dropped and
        /// rebuilt on next use.
        /// </summary>
        public override void Save(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            // The cache is dropped before GenerateContext runs, so even if that call throws, the
            // next QueryEvaluator read builds a new evaluator from the current EvaluatedExpression
            // and EvaluatedContext.
            _evaluator = null;
            GenerateContext(dsdoc, refsResolver);
        }
    }
}
