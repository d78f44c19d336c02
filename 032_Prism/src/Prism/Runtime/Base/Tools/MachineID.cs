/*
 * Derives a machine identifier from hardware properties read through WMI, concatenated and hashed
 * with MD5 into 32 uppercase hex characters. Value computes it once per process through Generate,
 * which combines motherboard fields, the serial number of the volume holding Program Files and the
 * machine name, and falls back to a random GUID when nothing is gathered. GetCpuId feeds only the
 * diagnostic text of GetMachineValuesStr. The MD5 instance and the ASCII encoder are shared
 * statics created in the static constructor.
 */
using System;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace Prism.Runtime.Base.Tools
{
    public static class MachineID
    {
        private static readonly MD5 _md5hash;
        private static readonly ASCIIEncoding _encoding;
        private static string _value;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static MachineID()
        {
            _md5hash = new MD5CryptoServiceProvider();
            _encoding = new ASCIIEncoding();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string Get(string wmiClass, string wmiProperty, string wmiMustBeTrue)
        {
            string result = "";
            var mc = new ManagementClass(wmiClass);
            var moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                // Only instances whose wmiMustBeTrue property prints as "True" are considered, and
                // the first with a non-null wmiProperty wins. A null flag value makes ToString
                // throw, which reaches the caller.
                if (mo[wmiMustBeTrue].ToString() == "True")
                {
                    //Only get the first one
                    if (result == "")
                    {
                        object property = mo[wmiProperty];
                        if (property != null)
                        {
                            result = property.ToString();
                            break;
                        }
                    }
                }
            }
            return result;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string Get(string wmiClass, string wmiProperty)
        {
            string result = "";
            var mc = new ManagementClass(wmiClass);
            var moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                //Only get the first one
                object property = mo[wmiProperty];
                // The first instance with a non-null value wins. With no instances or only null
                // values, the result is "", and an empty value also comes back as "", which
                // callers treat as missing.
                if (property != null)
                {
                    result = property.ToString();
                    break;
                }
            }
            return result;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetHash(string input)
        {
            // ASCII encoding turns any non-ASCII character into '?' before hashing.
            // BitConverter.ToString gives "AB-CD-..." form, and removing the dashes leaves 32 hex
            // digits for the 16-byte digest.
            byte[] bytes = _encoding.GetBytes(input);
            byte[] hashBytes;
            // compute hash from the bytes of text
            hashBytes = _md5hash.ComputeHash(bytes);

            // get hash result after compute it
            return BitConverter.ToString(hashBytes).Replace("-", "");
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetCpuId()
        {
            try
            {
                // Fallback order: UniqueId, then ProcessorId, then Name (or Manufacturer when Name
                // is empty) with MaxClockSpeed appended. For example, a Name of "X" and a clock of
                // 3400 give "X3400".
                string cpuInfo = Get("Win32_Processor", "UniqueId");
                if (cpuInfo == "")
                {
                    cpuInfo = Get("Win32_Processor", "ProcessorId");
                    if (cpuInfo == "")
                    {
                        cpuInfo = Get("Win32_Processor", "Name");

                        if (cpuInfo == "")
                        {
                            cpuInfo = Get("Win32_Processor", "Manufacturer");
                        }
                        cpuInfo += Get("Win32_Processor", "MaxClockSpeed");
                    }
                }
                return cpuInfo;
            }
            catch (Exception ex)
            {
                // Errors become part of the returned text instead of propagating.
                return "CpuId Error: " + ex.Message;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetVolumeSerial()
        {
            var dir = new System.IO.DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
            // Takes the drive letter of the root of Program Files, for example "C:\" becomes "C".
            string drive = dir.Root.Name.Replace(":\\", string.Empty);
            // Queries win32_logicaldisk with deviceid "C:", for example. This method has no try
            // block, so a WMI failure or a null VolumeSerialNumber propagates to Generate or
            // GetMachineValuesStr, which catch it.
            var disk = new ManagementObject(@"win32_logicaldisk.deviceid=""" + drive + @":""");
            disk.Get();
            string volumeSerial = disk["VolumeSerialNumber"].ToString();
            disk.Dispose();

            return volumeSerial;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetDiskId()
        {
            try
            {
                // Any WMI failure yields an empty string rather than a partial concatenation.
                return Get("Win32_DiskDrive", "Model")
                + Get("Win32_DiskDrive", "Manufacturer")
                + Get("Win32_DiskDrive", "Signature")
                + Get("Win32_DiskDrive", "TotalHeads");
            }
            catch
            {
            }

            return string.Empty;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetMotherboardId()
        {
            try
            {

                // As with the disk, a failure anywhere discards all four board fields and returns
                // an empty string.
                return Get("Win32_BaseBoard", "Model")
                + Get("Win32_BaseBoard", "Manufacturer")
                + Get("Win32_BaseBoard", "Name")
                + Get("Win32_BaseBoard", "SerialNumber");
            }
            catch
            {
            }

            return string.Empty;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetMachineName()
        {
            return Environment.MachineName;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string Generate()
        {
            string result = null;
            try
            {
                // If any part throws (in practice GetVolumeSerial, since the board reader catches
                // its own errors), result stays null and the whole combination is discarded, not
                // just the failing part.
                result = GetMotherboardId() + GetVolumeSerial() + GetMachineName();
            }
            catch
            {
            }
            if (string.IsNullOrEmpty(result))
            {
                // A random GUID differs between processes, so such an id is stable only through
                // Value's caching within one process; it is still hashed like real data.
                result = Guid.NewGuid().ToString();
            }
            return GetHash(result);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetMachineValuesStr()
        {
            string result = null;
            try
            {
                // Diagnostic text only, not hashed. Since GetVolumeSerial can throw, one failing
                // reader replaces the whole string with the error message.
                result = string.Format("CpuId : {0} , GetMotherboardId : {1} , GetVolumeSerial : {2}  GetMachineName : {3}",
                    GetCpuId(), GetMotherboardId(), GetVolumeSerial(), GetMachineName());
            }
            catch (Exception ex)
            {
                result = "GetMachineValuesStr Error Failed on genrate Code :" + ex.Message;
            }
            return result;
        }

        public static string Value
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Worked out once per process and kept in _value: where the hardware cannot be
                // read, Generate gives a random id, which must not change between calls.
                if (_value == null)
                    System.Threading.Interlocked.CompareExchange(ref _value, Generate(), null);
                // If two threads race, both may run Generate, but CompareExchange stores only the
                // first result and both return the stored _value.
                return _value;
            }
        }
    }
}
