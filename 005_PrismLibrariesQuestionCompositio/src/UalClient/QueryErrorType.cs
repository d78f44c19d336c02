/*
 * Categories of query failure, from cancellation and login through network and processing errors
 * to overflow.
 */
namespace Prism.Libraries.QuestionComposition.UalClient
{
    public enum QueryErrorType
    {
        Cancelled,
        Login,
        MissingDatabase,
        MissingServer,
        Network,
        Bug,
        Unknown,
        Connection,
        Processing,
        Overflow,
		// Other names callers use.
		General = Unknown,
		/// <summary>
		/// Each alias has the same value as its target, so equality cannot tell them apart:
		/// ResultTooLarge == Overflow is true, and ToString on such a value may return either name.
		/// </summary>
		Unclassified = Unknown,
		Unexpected = Bug,
		ConnectionServerFailure = Connection,
		ResultTooLarge = Overflow,
		ConnectionServerResultTooLarge = Overflow,
		ConnectionServerBug = Bug,
		ConnectionServerCancelled = Cancelled,
		ChartFatalException = Bug,
		ChartOverflowException = Overflow

    }
}
