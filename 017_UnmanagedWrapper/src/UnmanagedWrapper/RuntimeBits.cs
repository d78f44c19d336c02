/*
 * GetBits always reports 64, whatever process the code runs in.
 */
namespace UnmanagedWrapper
{
    public abstract class RuntimeBits
    {
        public static int GetBits()
        {
            return 64;
        }

        public RuntimeBits()
        {
        }
    }
}
