/*
 * Tells whether an unmanaged DLL is built for x86 or x64 by reading the machine field of its PE
 * header. GetDllMachineType follows the DOS header's pointer to the PE signature and reads the
 * 16-bit value after it. The returning overload maps that value to a platform, and the out
 * overload wraps it so that any exception becomes Unresolved.
 */
using System;
using System.IO;

namespace LanveRel.InformationSourceWizard.Handlers
{
    class PlatformHandler
    {
        /// <summary>
        /// Never throws: a missing file, a locked file or a bad header all end as Unresolved.
        /// </summary>
        internal static void GetUnmanagedDllIsPlatform(string dllPath, out Platforms platform)
        {
            try
            {
                platform = GetUnmanagedDllIsPlatform(dllPath);
            }
            catch
            {
                platform = Platforms.Unresolved;
            }
        }

        internal static Platforms GetUnmanagedDllIsPlatform(string dllPath)
        {
            MachineTypes dllMachineType = GetDllMachineType(dllPath);

            switch (dllMachineType)
            {

                // IA64 has no return of its own and falls into the AMD64 case, so it reports x64.
                case MachineTypes.IMAGE_FILE_MACHINE_IA64://Not relevant

                case MachineTypes.IMAGE_FILE_MACHINE_AMD64: return Platforms.x64;

                case MachineTypes.IMAGE_FILE_MACHINE_I386: return Platforms.x86;

                default: break;
            }

            return Platforms.Unresolved; ;
        }

        private static MachineTypes GetDllMachineType(string dllPath)
        {
            //See http://www.microsoft.com/whdc/system/platform/firmware/PECOFF.mspx

            using (FileStream fs = new FileStream(dllPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (BinaryReader br = new BinaryReader(fs))
            {
                // Offset 0x3c of the DOS header holds the 32-bit file offset of the PE signature.
                fs.Seek(0x3c, SeekOrigin.Begin);

                Int32 peOffset = br.ReadInt32();
                fs.Seek(peOffset, SeekOrigin.Begin);

                UInt32 peHead = br.ReadUInt32();

                if (peHead != 0x00004550) // "PE\0\0", little-endian
                    throw new Exception("Can't find PE header");//is not a Win32 or Win64 image.

                // The machine field sits directly after the four signature bytes. For example,
                // 0x8664 casts to AMD64 and gives x64, while a value the enum does not name still
                // casts and lands in the default branch.
                return (PlatformHandler.MachineTypes)br.ReadUInt16();
            }
        }

        internal enum Platforms
        {
            /// <summary>
            /// Let os decide.
            /// </summary>
            Unresolved,
            x64,
            x86
        }

        private enum MachineTypes : ushort
        {
            IMAGE_FILE_MACHINE_UNKNOWN = 0x0,
            IMAGE_FILE_MACHINE_AM33 = 0x1d3,
            IMAGE_FILE_MACHINE_AMD64 = 0x8664,
            IMAGE_FILE_MACHINE_ARM = 0x1c0,
            IMAGE_FILE_MACHINE_EBC = 0xebc,
            IMAGE_FILE_MACHINE_I386 = 0x14c,
            IMAGE_FILE_MACHINE_IA64 = 0x200,
            IMAGE_FILE_MACHINE_M32R = 0x9041,
            IMAGE_FILE_MACHINE_MIPS16 = 0x266,
            IMAGE_FILE_MACHINE_MIPSFPU = 0x366,
            IMAGE_FILE_MACHINE_MIPSFPU16 = 0x466,
            IMAGE_FILE_MACHINE_POWERPC = 0x1f0,
            IMAGE_FILE_MACHINE_POWERPCFP = 0x1f1,
            IMAGE_FILE_MACHINE_R4000 = 0x166,
            IMAGE_FILE_MACHINE_SH3 = 0x1a2,
            IMAGE_FILE_MACHINE_SH3DSP = 0x1a3,
            IMAGE_FILE_MACHINE_SH4 = 0x1a6,
            IMAGE_FILE_MACHINE_SH5 = 0x1a8,
            IMAGE_FILE_MACHINE_THUMB = 0x1c2,
            IMAGE_FILE_MACHINE_WCEMIPSV2 = 0x169,
        }

    }
}
