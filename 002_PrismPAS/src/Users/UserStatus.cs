namespace Prism.PAS.Users
{
    /// <summary>
    /// Outcome of UserManager.CreateUser.
    /// </summary>
    public enum UserCreateStatus
    {
        Success = 0,
        NoError = Success,
        InvalidUserName,
        InvalidUsername = InvalidUserName,
        InvalidPassword,
        InvalidEmail,
        DuplicateUserName,
        DuplicateEmail,
        UserRejected,
        InternalError
    }

    /// <summary>
    /// Outcome of UserManager.ChangePassword.
    /// </summary>
    public enum PasswordChangeStatus
    {
        Success = 0,
        UserNotFound,
        PasswordResetIsNotEnabled,
        InvalidPassword,
        NewAndOldPasswordsAreEqual
    }

    /// <summary>
    /// Role given to a new user; the value is the id of its row in psm_roles.
    /// </summary>
    public enum UserRoleType
    {
        Viewer = 1,
        Basic = 2,
        User = 3
    }
}
