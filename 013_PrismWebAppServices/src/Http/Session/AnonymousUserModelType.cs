namespace Prism.Web.AppServices.Http.Session
{
    /// <summary>
    /// Which anonymous user model is in use; Null is zero and so is the default.
    /// </summary>
    public enum AnonymousUserModelType
    {
        Null = 0,
        Instance = 1,
        // The web services (014) ask for the anonymous user's model under this name.
        Guest = Instance,
    }
}
