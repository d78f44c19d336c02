// Stand-in for NQuery (SQL parser/evaluator library): code assistance - the members in scope of an
// expression handed to a member-completion acceptor (used by 004's expression editor IntelliPrompt).
using System.Collections.Generic;
using NQuery.Runtime;
using NQuery.Thunderbird;

namespace NQuery
{
    /// <summary>A line/column place in an expression's text; Empty asks for everything in scope.</summary>
    public struct SourceLocation
    {
        public SourceLocation(int line, int column) { Line = line; Column = column; }
        public int Line { get; }
        public int Column { get; }
        public static readonly SourceLocation Empty = new SourceLocation(-1, -1);
    }

    public interface IMemberCompletionAcceptor
    {
        void AcceptKeyword(string keyword);
        void AcceptMember(MemberBinding member);
        void AcceptCalculation(CalculatedBinding calculation);
        void AcceptPlaceholder(PlaceholderBinding placeholder);
    }

    public interface IMemberCompletionContext
    {
        void Enumerate(IMemberCompletionAcceptor acceptor);
    }

    public interface ICodeAssistanceContextProvider
    {
        IMemberCompletionContext ProvideMemberCompletionContext(SourceLocation location);
    }

    public static class CodeAssistanceExtensions
    {
        public static ICodeAssistanceContextProvider GetCodeAssistanceContextProvider(this Evaluatable evaluatable)
        {
            return new CodeAssistanceContextProvider(evaluatable);
        }
    }
}

namespace NQuery.Thunderbird
{
    public class CodeAssistanceContextProvider : ICodeAssistanceContextProvider
    {
        private readonly Evaluatable _evaluatable;

        public CodeAssistanceContextProvider(Evaluatable evaluatable) { _evaluatable = evaluatable; }

        public IMemberCompletionContext ProvideMemberCompletionContext(SourceLocation location)
        {
            return new MemberCompletionContext(_evaluatable.DataContext);
        }
    }

    /// <summary>
    /// Hands the acceptor the keywords of the expression syntax, then the data context's members,
    /// calculations and placeholders (none when there is no data context).
    /// </summary>
    public class MemberCompletionContext : IMemberCompletionContext
    {
        private static readonly string[] Keywords = { "AND", "OR", "NOT", "NULL", "TRUE", "FALSE", "DISTINCT" };
        private readonly DataContext _dataContext;

        public MemberCompletionContext(DataContext dataContext) { _dataContext = dataContext; }

        public void Enumerate(IMemberCompletionAcceptor acceptor)
        {
            foreach (string keyword in Keywords) acceptor.AcceptKeyword(keyword);
            if (_dataContext == null) return;
            foreach (MemberBinding member in _dataContext.Members ?? new List<MemberBinding>()) acceptor.AcceptMember(member);
            foreach (CalculatedBinding calculation in _dataContext.Calculations ?? new List<CalculatedBinding>()) acceptor.AcceptCalculation(calculation);
            foreach (PlaceholderBinding placeholder in _dataContext.Placeholders ?? new List<PlaceholderBinding>()) acceptor.AcceptPlaceholder(placeholder);
        }
    }
}
