/*
 * Lists two internal login modes, ClientLogin and AuthSub, for the analytics connection.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Google.Analytics {
    internal enum GAnalyticsMode {
        ClientLogin,
        AuthSub
    }
}
