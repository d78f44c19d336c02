using System;

namespace LanveRel.GridServices
{
    /// <summary>
    /// Frees what a finished refresh left behind (Report.Refresh from a reader).
    /// </summary>
    public static class MemoryCleaner
    {
        public static void Flush()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }
}
