namespace Prism.Web.AppServices.Http.Security
{
    /// <summary>
    /// The text forms of Symmetric's encryption as string extensions (user.email.EncryptData()).
    /// </summary>
    public static class SymmetricExtensions
    {
        public static string EncryptData(this string data)
        {
            return Symmetric.EncryptData(data);
        }

        public static string DecryptData(this string data)
        {
            return Symmetric.DecryptData(data);
        }
    }
}
