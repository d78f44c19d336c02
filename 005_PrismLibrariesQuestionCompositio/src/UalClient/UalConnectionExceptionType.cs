/*
 * Connection failure kinds numbered from 1, so no named value is zero and
 * default(UalConnectionExceptionType) matches no member.
 */
namespace Prism.Libraries.QuestionComposition.UalClient
{
    public enum UalConnectionExceptionType
    {
        Unknown = 1,
        AuthenticationFailed = 2,
    }
}
