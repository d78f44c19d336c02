namespace Prism.Licensing.Exceptions
{
    /// <summary>
    /// Raised when the licence text lacks one of its required keys
    /// </summary>
    public class CorruptedException : DecryptionException
    {
        public CorruptedException() : base(Resources.ex_dec_corrupted)
        {
        }
    }
}
