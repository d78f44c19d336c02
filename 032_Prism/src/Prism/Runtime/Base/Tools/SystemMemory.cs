/*
 * Reports memory figures: a process's working set in bytes, total and available physical memory
 * from the Visual Basic ComputerInfo helper, and their ratio. GetProcessMemory reads
 * Process.WorkingSet64 and queries WMI's Win32_Process WorkingSetSize when that reads -1. On any
 * error inside its try it logs and returns long.MaxValue, so a failed reading compares above any
 * limit.
 */
using System;
using System.Management;
using Microsoft.VisualBasic.Devices;

namespace Prism.Runtime.Base.Tools
{
    public static class SystemMemory
    {
        public const UInt32 KB = 1024;
        public const UInt32 MB = 1024 * 1024;
        /// <summary>
        /// 1024^3 (1,073,741,824) still fits in UInt32, but TB needs ulong literals because 1024^4
        /// overflows 32 bits.
        /// </summary>
        public const UInt32 GB = 1024 * 1024 * 1024;
        public const UInt64 TB = 1024UL * 1024UL * 1024UL * 1024UL;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static long GetProcessMemory(int processID)
        {
            // GetProcessById throws ArgumentException for an unknown id before the overload's try
            // is reached, so that error goes to the caller rather than being logged.
            return GetProcessMemory(System.Diagnostics.Process.GetProcessById(processID));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static long GetProcessMemory(System.Diagnostics.Process p)
        {
            if (p == null)
                return 0;
            try
            {
                long ws = p.WorkingSet64;
                // The WMI query runs only when WorkingSet64 reports -1.
                if (ws == -1) // error occured
                {
                    Double pmem = 0;
                    var wmiQueryString = "SELECT * FROM Win32_Process WHERE ProcessId = " + p.Id;
                    ObjectQuery query = new ObjectQuery(wmiQueryString);
                    using (var searcher = new ManagementObjectSearcher(query))
                    {
                        using (var results = searcher.Get())
                        {
                            // Sums WorkingSetSize over all matching rows; a process id normally
                            // matches one row, and no rows give 0.
                            foreach (var item in results)
                                pmem += Convert.ToDouble(item.GetPropertyValue("WorkingSetSize"));
                        }
                        searcher.Dispose();
                    }
                    return Convert.ToInt64(pmem);
                }
                return ws;
            }
            catch (Exception ex)
            {
                Logger.Instance.AppendException(ex, RuntimeInfo.Create(),
                    "SystemMemory.GetProcessMemory() for process " + p.Id);
                // long.MaxValue marks a failed reading, which is different from the 0 returned for
                // a null process.
                return long.MaxValue;
            }
        }

        /// <summary>
        /// One ComputerInfo instance is created when the type initializes and shared by every call.
        /// </summary>
        private static ComputerInfo _computerInfo = new ComputerInfo();


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static UInt64 GetPhysicalMemory()
        {
            return _computerInfo.TotalPhysicalMemory;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static UInt64 GetAvailableMemory()
        {
            return _computerInfo.AvailablePhysicalMemory;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Double GetAvailableMemoryPercent()
        {
            double available = GetAvailableMemory();
            double physical = GetPhysicalMemory();
            // Returns a fraction between 0 and 1, not a percentage: 4 GB available of 16 GB gives
            // 0.25.
            return available / physical;
        }
    }
}
