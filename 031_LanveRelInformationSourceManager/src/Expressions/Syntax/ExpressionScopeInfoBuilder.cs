using System.Collections;
using NQuery;
using NQuery.Runtime;

namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
	/// <summary>
	/// Member-completion acceptor that sorts the names in scope of an expression into the name lists
	/// of an ExpressionScopeInfo (used for syntax highlighting).
	/// </summary>
	public class ExpressionScopeInfoBuilder : IMemberCompletionAcceptor
	{
		private ExpressionScopeInfo _scopeInfo = new ExpressionScopeInfo();

		public ExpressionScopeInfo ScopeInfo
		{
			get { return _scopeInfo; }
		}

		public void AcceptKeyword(string keyword)
		{
			Add(_scopeInfo.ReservedWords, keyword);
		}

		public void AcceptFunction(FunctionBinding function)
		{
			Add(_scopeInfo.FunctionNames, function.Name);
		}

		public void AcceptMember(MemberBinding member)
		{
			Add(_scopeInfo.MembersNames, member.Name);
		}

		public void AcceptCalculation(CalculatedBinding calculation)
		{
			Add(_scopeInfo.CalculationNames, calculation.Name);
		}

		public void AcceptPlaceholder(PlaceholderBinding placeholder)
		{
			Add(_scopeInfo.PlaceholderNames, placeholder.Name);
		}

		/// <summary>
		/// A name met twice is kept once; null or empty names are skipped.
		/// </summary>
		private static void Add(SortedList names, string name)
		{
			if (!string.IsNullOrEmpty(name) && !names.ContainsKey(name))
				names.Add(name, null);
		}
	}
}
