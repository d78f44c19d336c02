namespace Prism.Licensing.Exceptions
{
    /// <summary>
    /// Raised when the licence was made for another machine
    /// </summary>
    public class MachineIdMismatchException : DecryptionException
    {
        public MachineIdMismatchException() : base(Resources.ex_dec_mid_mismatch)
        {
        }
    }
}
