/*
 * Allocates one byte of native memory per instance and keeps it as a Tests pointer; TestReader
 * always returns 0.
 */
namespace UnmanagedTesterWrapper
{
    public class TesterWrapper
    {
        protected unsafe Tests* _tests;
        public unsafe TesterWrapper()
        {
            Tests* ret = (Tests*)Module1.AllocateMemory(1ul);
            try
            {
                _tests = ret;
            }
            catch
            {
                Module1.delete(ret);
                throw;
            }
        }

        public int TestReader()
        {
            return 0;
        }
    }
}
