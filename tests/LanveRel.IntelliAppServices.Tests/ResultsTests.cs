/*
 * Checks how ErrorResult reports a failed query. Built from a QueryError, it copies the message,
 * the numeric kind and the exception's type name and message, and it matches nothing. Built from a
 * bare message, it reports kind -1 and an empty exception type.
 */
using System;
using System.Linq;
using LanveRel.IntelliAppServices.Data.Results;
using Prism.Libraries.QuestionComposition.UalClient;
using Xunit;

namespace LanveRel.IntelliAppServices.Tests
{
    // Results: a failed query becomes an ErrorResult carrying the error's kind and exception, and holds no data.
    public class ResultsTests
    {
        [Fact]
        public void QueryErrorKeepsItsKindAndExceptionAndContainsNothing()
        {
            var error = new QueryError("timed out", QueryErrorType.Cancelled, new TimeoutException("late"));

            var result = new ErrorResult(null, error);

            Assert.Equal("timed out", result.ErrorMessage);
            // ErrorType is an int, so the enum value is cast before it is compared.
            Assert.Equal((int)QueryErrorType.Cancelled, result.ErrorType);
            Assert.Equal(typeof(TimeoutException).ToString(), result.ExceptionType);
            Assert.Equal("late", result.ExceptionMessage);
            // Contains must be false even for a non-empty candidate, because an error result holds
            // no rows.
            Assert.False(result.Contains(null, new object[] { "a" }.AsEnumerable()));
        }

        [Fact]
        public void ErrorWithoutQueryErrorIsMarkedMinusOne()
        {
            var result = new ErrorResult(null, "no data source", null);

            Assert.Equal(-1, result.ErrorType);
            Assert.Equal(string.Empty, result.ExceptionType);
        }
    }
}
