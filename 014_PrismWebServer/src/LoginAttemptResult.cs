/*
 * Lists the outcomes of a login attempt: success or one of three failures.
 */
namespace Prism.Web.Server
{
    public enum LoginAttemptResult
    {
        Success,
        InvalidCredentials,
        UserNotActivated,
        UserNotExist
    }
}
