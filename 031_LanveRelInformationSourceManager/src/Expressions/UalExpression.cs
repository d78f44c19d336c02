using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using LanveRel.InformationSourceManager.Expressions.Quering;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Expressions
{
    public class UalExpression : XmlAble, IMetadataEnumerable
    {
        private UalContext _context;

        public virtual Type ResultType
        {
            get;
            private set;
        }

        /// <summary>
        ///     This method will return the context which contains all the
        /// resources used in this expression.
        /// </summary>
        public UalContext Context
        {
            // Created lazily, so Context is never null, although GetXml writes a context only once
            // one exists.
            get
            {
                if (this._context == null)
                {
                    this._context = new UalContext();
                }
                return this._context;
            }
            protected set
            {
                this._context = value;
            }
        }

        /// <summary>
        /// If this property set to true, then this expression could be evaluated (using <see cref="Evaluate"/>
        /// method).
        /// </summary>
        public virtual bool IsBuilt
        {
            get { return false; }
        }

        public virtual bool IsEmpty { get { return false; } }

        public virtual object Evaluate(ExpressionEvaluationArgs args)
        {
            return null;
        }

        /// <summary>
        /// This method is used to create expression context only, it will save all the 
        /// expression context information to the given data source document.
        /// After calling this method every information in the context will be persisted
        /// in the document and it will be available afterword.
        /// This method typically call for a resources like measures, filters
        /// where those resources can be saved independently inside the data source document.
        /// </summary>
        /// <param name="dsdoc">
        ///     The document where to save the expression context to, this document should contain
        /// all references used by this document.
        /// </param>
        public void Save(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            // Only the first evaluator takes part; with none, Save does nothing.
            var ev = Context.Evaluators.FirstOrDefault();
            if (ev == null)
            {
                return;
            }
            ev.GenerateContextFromExpression(dsdoc, refsResolver);
            ev.Save(dsdoc, refsResolver);
        }

        public virtual IEnumerable<UalRefBase> GetUalRefs()
        {
            var ev = Context.Evaluators.FirstOrDefault();
            if (ev == null || ev.Context == null)
            {
                return new List<UalRefBase>(0);
            }
            else
            {
                // Boolean and double evaluators report their evaluated context instead of the raw
                // Context.
                if (ev is BooleanEvaluator)
                {
                    return (ev as BooleanEvaluator).EvaluatedContext;
                }
                else if (ev is DoubleEvaluator)
                {
                    return (ev as DoubleEvaluator).EvaluatedContext;
                }

                return ev.Context;
            }
        }

        public virtual IEnumerable<Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable> GetUalMetadata(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            return new List<Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable>(0);
        }

        /// <summary>
        /// Get the xml representation for this UAL expression
        /// </summary>
        public override XElement GetXml()
        {
            var root = base.GetXml();
            if (this._context != null)
            {
                root.Add(new XElement("UalExpression.Context", this._context.GetXml()));
            }

            return root;
        }

        public override void LoadXml(XElement root)
        {
            base.LoadXml(root);

            var xeContext = root.Element("UalExpression.Context");
            if (xeContext != null && !xeContext.IsEmpty)
            {
                // Only the first child of the context element is loaded.
                this._context = (UalContext)XmlAble.Create(xeContext.Elements().First(), true);
            }
        }
    }

    public class UalExpression<T> : UalExpression
    {
        public UalExpression()
        {
        }

        public UalExpression(UalContext context) : this()
        {
            Context = context;
        }

        public override Type ResultType
        {
            get
            {
                return typeof(T);
            }
        }
    }

    public class UalColumnExpression<T> : UalExpression<T>
    {
        public UalColumnExpression()
        {
        }

        public UalColumnExpression(UalContext context) : base(context)
        {
        }

        public override IEnumerable<Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable> GetUalMetadata(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            return Context.Evaluators.First().GetUalMetadata(dsdoc, refsResolver);
        }

        /// <summary>
        /// Throws NullReferenceException if no Evaluator&lt;T&gt; is present, because
        /// FirstOrDefault returns null.
        /// </summary>
        public override bool IsBuilt
        {
            get
            {
                return Context.Evaluators.OfType<Evaluator<T>>().FirstOrDefault().IsBuild;
            }
        }

        public override bool IsEmpty
        {
            get
            {
                return Context.Evaluators.OfType<Evaluator<T>>().FirstOrDefault().IsEmpty;
            }
        }

        public override object Evaluate(ExpressionEvaluationArgs args)
        {
            var eval = Context.Evaluators.First() as Evaluator<T>;
            // Each referenced member gets its value from the caller's resolver before UpdateValues
            // and Evaluate run, so this order is required.
            eval.EvaluatedContext.ForEach(r => (r as IValuedMember).Value = args.ResolveArgumentValueFunc(r));
            eval.UpdateValues(eval.EvaluatedContext);
            return eval.Evaluate();
        }

        /// <summary>
        /// Create empty expression
        /// </summary>
        public static UalColumnExpression<T> Empty()
        {
            // An empty expression needs no document or resolver, because Create returns before
            // using them.
            return Create(string.Empty, null, null);
        }

        /// <summary>
        /// Create ual expression given the expression, datasource document and the references provider
        /// </summary>
        public static UalColumnExpression<T> Create(string exp, DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            var ret = new UalColumnExpression<T>();
            EvaluatorBase eval = null;

            if (typeof(T) == typeof(double))
            {
                eval = new DoubleEvaluator();
            }
            else if (typeof(T) == typeof(bool))
            {
                eval = new BooleanEvaluator();
            }
            else
            {
                // Only double and bool are supported; any other T returns null rather than an
                // expression.
                return null;
            }

            eval.Expression = exp;
            ret.Context.AddEvaluator(eval);

            // Returns before refsResolver is used, so null arguments are allowed only when exp is
            // empty.
            if (string.IsNullOrEmpty(exp))
            {
                return ret;
            }

            // Every reference the resolver knows becomes a context member, not only the ones the
            // expression uses.
            UalRefs refs = new UalRefs();
            refs.AddRange(refsResolver.All());
            ret.Context.Members = refs;

            ret.Context.Evaluators.FirstOrDefault().Save(dsdoc, refsResolver);
            return ret;
        }
    }

    public class UalDoubleColumnExpression : UalColumnExpression<double>
    {
    }

    public class UalBooleanColumnExpression : UalColumnExpression<bool>
    {
    }
}
