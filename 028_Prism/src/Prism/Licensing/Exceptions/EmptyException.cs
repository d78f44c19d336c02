namespace Prism.Licensing.Exceptions
{
    /// <summary>
    /// Raised when the licence text is empty
    /// </summary>
    public class EmptyException : DecryptionException
    {
        public EmptyException() : base(Resources.ex_dec_empty)
        {
        }
    }
}
