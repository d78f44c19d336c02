/*
 * Exposes a reference context and a function set for syntax handling, and derives a query from the
 * context's evaluators. Functions can only be set through the constructors.
 */
using NQuery;
using LanveRel.InformationSourceManager.Expressions.Quering;
using LanveRel.InformationSourceManager.Expressions.Syntax;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using System;
using System.Linq;
using Functions = LanveRel.InformationSourceManager.Expressions.Syntax.Functions;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
	public class UalSyntaxProvider : ISyntaxable
	{
		private UalContext _context;
		private Functions _functions;

		public UalSyntaxProvider()
		{
		}
		public UalSyntaxProvider(UalContext context)
			: this()
		{
			Context = context;
		}
		public UalSyntaxProvider(Functions functions)
			: this()
		{
			Functions = functions;
		}
		public UalSyntaxProvider(UalContext context, Functions functions)
			: this()
		{
			Context = context;
			Functions = functions;
		}

		public UalContext Context { get { return _context; } set { _context = value; } }
		public Functions Functions { get { return _functions; } private set { _functions = value; } }
		public Evaluatable Query
		{
			get
			{
				// A missing context or an empty evaluator list yields null, so callers must handle
				// having no query.
				if (Context == null || Context.Evaluators == null || Context.Evaluators.Count() < 1) return null;
				// Only the first evaluator that implements IQueryable is used, and null is
				// returned if none does.
				var evaluator = Context.Evaluators.FirstOrDefault(e => e is IQueryable) as IQueryable;
				if (evaluator == null) return null;
				return evaluator.Query;
			}
		}
	}
}
