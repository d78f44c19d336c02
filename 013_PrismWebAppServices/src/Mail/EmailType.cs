/*
 * Kinds of outgoing email, with explicit numeric values 0 through 3.
 */
namespace Prism.Web.AppServices.Mail
{
    public enum EmailType
    {
        NewUserDocumentInvitation = 0,
        ExistingUserDocumentInvitation = 1,
        NewUserInvitation = 2,
        PasswordRecovery = 3
    }
}
