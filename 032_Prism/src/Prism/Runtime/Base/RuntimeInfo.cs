namespace Prism.Runtime.Base
{
    using System.Diagnostics;
    using System.IO;
    using System.Xml.Serialization;
    using ObjectModel;
    using Tools;

    
    /// <summary>
    /// Implementation of local environment information
    /// </summary>
    public class RuntimeInfo : XmlAble
    {
        #region Class Properties

            /// <summary>
            /// Total size of drive where runtime is hosted
            /// </summary>
        private long driveTotalSize;

            /// <summary>
            /// Free drive space on drive where runtime is hosted
            /// </summary>
        private long driveTotalFreeSpace;

            /// <summary>
            /// Total available drive space on drive where runtime is hosted
            /// </summary>
        private long driveAvailableFreeSpace;

            /// <summary>
            /// Total available memory on current machine
            /// </summary>
        private ulong availableMemory;

            /// <summary>
            /// Total physical memory on current machine
            /// </summary>
        private ulong physicalMemory;

            /// <summary>
            /// Total available memory for current Windows process
            /// </summary>
        private long availableProcessMemory;


        #endregion

        #region Public Class Properties
            /// <summary>
            /// Gets drive total size
            /// </summary>
            [XmlAttribute]
        public long DriveTotalSize
            {
                get { return driveTotalSize; }
                set { driveTotalSize = value; }
            }

        /// <summary>
        /// Gets drive total size in KB
        /// </summary>
        public long DriveTotalSizeKb
            {
                // Integer division truncates, so 1500 bytes give 1 KB, and the -1 failure marker
                // gives 0.
                get { return DriveTotalSize/1024; }
            }

        /// <summary>
        /// Gets drive total free space
        /// </summary>
        [XmlAttribute]
        public long DriveTotalFreeSpace
            {
                get { return driveTotalFreeSpace; }
                set { driveTotalFreeSpace = value; }
            }

        /// <summary>
        /// Gets drive available free space on the current machine
        /// </summary>
        [XmlAttribute]
        public long DriveAvailableFreeSpace
            {
                get { return driveAvailableFreeSpace; }
                set { driveAvailableFreeSpace = value; }
            }


        /// <summary>
        /// Gets drive available free space in KB.
        /// </summary>
        public long DriveAvailableFreeSpaceKB
            {
                // A drive figure of -1 after a failed lookup reads here as 0 KB, because integer
                // division truncates toward zero.
                get { return DriveAvailableFreeSpace/1024; }
            }

        /// <summary>
        /// Gets available machine memory.
        /// </summary>
        [XmlAttribute]
        public ulong AvailableMemory
            {
                get { return availableMemory; }
                set { availableMemory = value; }
            }

        /// <summary>
        /// Gets available machine memory in KB.
        /// </summary>
        public ulong AvailableMemoryKb
            {
                get { return AvailableMemory/1024; }
            }

        /// <summary>
        /// Gets Available process memory in KB.
        /// </summary>
        public long AvailableProcessMemoryKb
            {
                // The -1 failure marker also truncates to 0 KB here.
                get { return AvailableProcessMemory/1024; }
            }


        /// <summary>
        /// Gets physical machine memory.
        /// </summary>
        [XmlAttribute]
        public ulong PhysicalMemory
            {
                get { return physicalMemory; }
                set { physicalMemory = value; }
            }

        /// <summary>
        /// Gets physical machine memory in KB
        /// </summary>
        public ulong PhysicalMemoryKb
            {
                get { return PhysicalMemory/1024; }
            }

        /// <summary>
        /// Gets available process memory
        /// </summary>
        [XmlAttribute]
        public long AvailableProcessMemory
            {
                get { return availableProcessMemory; }
                set { availableProcessMemory = value; }
            }

        #endregion

        #region Public Class Methods

            /// <summary>
            /// Creates class instance
            /// </summary>
            /// <returns>Class instance</returns>
        public static RuntimeInfo Create()
            {
            // The cast picks the string overload; with a null path the drive fields keep their
            // default of 0.
            return Create((string)null);
            }

            /// <summary>
            /// Creates class instance
            /// </summary>
            /// <param name="path">Path to create class instance (used to point to local drive)</param>
            /// <returns>Class instance</returns>
        public static RuntimeInfo Create(string path)
            {
            var instance = new RuntimeInfo();

                if (!string.IsNullOrEmpty(path))
                {
                    try
                {
                        // GetPathRoot reduces a file or folder path to its drive root, for example
                        // C:\data\x.txt to C:\.
                        var drive = new DriveInfo(Path.GetPathRoot(path));

                        instance.DriveAvailableFreeSpace = drive.AvailableFreeSpace;
                        instance.DriveTotalFreeSpace = drive.TotalFreeSpace;
                        instance.DriveTotalSize = drive.TotalSize;
                    }
                    catch
                    {
                        // -1 marks drive figures that could not be read, which keeps them apart
                        // from a real zero.
                        instance.DriveAvailableFreeSpace = -1;
                        instance.DriveTotalFreeSpace = -1;
                        instance.DriveTotalSize = -1;
                    }
                }

                try
                {
                instance.PhysicalMemory = SystemMemory.GetPhysicalMemory();
                }
                catch
                {
                // Machine memory is unsigned, so a failed read records 0 rather than -1.
                instance.PhysicalMemory = 0;
                }

                try
                {
                instance.AvailableMemory = SystemMemory.GetAvailableMemory();
                }
                catch
                {
                instance.AvailableMemory = 0;
                }

                try
                {
                instance.AvailableProcessMemory = SystemMemory.GetProcessMemory(Process.GetCurrentProcess());
                }
                catch
                {
                    // Process memory is signed, so -1 can mark a failed read, as with the drive
                    // figures.
                    instance.AvailableProcessMemory = -1;
                }

            return instance;
            }

        #endregion
    }
}
