namespace Prism.PAS.ActiveDirectory
{
    /// <summary>
    /// A user read from Active Directory.
    /// </summary>
    public class ADUserDetail
    {
        public string Id { get; set; }

        public string EmailAddress { get; set; }
    }
}
