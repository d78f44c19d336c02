using System;
using System.Runtime.InteropServices;
using UnmanagedWrapper;
using UnmanagedWrapper;
using Prism.Runtime.Common.Resources;
using System.Runtime.ExceptionServices;

namespace UnmanagedWrapper
{
    public unsafe partial class ManagedPrismTimestampBATWriter : ManagedBATWriter

	{
        /// <summary>
        /// Writes the timestamp column together with key, year, quarter, month and day files,
        /// opened as one native writer.
        /// </summary>
        public ManagedPrismTimestampBATWriter( string fileName, string keyFileName, string yearFilename, string quarterFilename,
                string monthFilename, string dayFilename, [MarshalAs(UnmanagedType.U1)] Boolean append,
                Int64 initialRowCount ) : base(fileName)
		{
			Boolean success = false;
			try
			{
				// Each ANSI name is needed only while the native writer opens, and each is freed
				// once it returns.
				IntPtr keyFilenamePtr = Marshal.StringToHGlobalAnsi(keyFileName);
				sbyte* keyFilenameUnmanaged = (sbyte*)keyFilenamePtr.ToPointer();
				IntPtr yearPtr = Marshal.StringToHGlobalAnsi(yearFilename);
				sbyte* yearFilenameUnmanaged = (sbyte*)yearPtr.ToPointer();
				IntPtr quarterPtr = Marshal.StringToHGlobalAnsi(quarterFilename);
				sbyte* quarterFilenameUnmanaged = (sbyte*)quarterPtr.ToPointer();
				IntPtr monthPtr = Marshal.StringToHGlobalAnsi(monthFilename);
				sbyte* monthFilenameUnmanaged = (sbyte*)monthPtr.ToPointer();
				IntPtr dayPtr = Marshal.StringToHGlobalAnsi(dayFilename);
				sbyte* dayFilenameUnmanaged = (sbyte*)dayPtr.ToPointer();

				// One raw block holds the whole timestamp writer; a null allocation leaves _writer
				// null.
				PrismTimestampWriter* allocated = (PrismTimestampWriter*)Module1.AllocateMemory(56);
				PrismTimestampWriter* created;
				Boolean constructed = false;
				try
				{
					created = (allocated != null) ? Module1.OpenTimestampWriter(allocated, _fileNameUnmanaged, keyFilenameUnmanaged, yearFilenameUnmanaged, quarterFilenameUnmanaged, monthFilenameUnmanaged, dayFilenameUnmanaged, append, (ulong) initialRowCount) : null;
					constructed = true;
				}
				finally
				{
					// Frees the block if opening throws; the five name strings are not freed on
					// that path.
					if (!constructed)
						Module1.delete(allocated);
				}
				_writer = (BATWriter*)created;

				// Reached only after the open returned without throwing.
				Marshal.FreeHGlobal(keyFilenamePtr);
				Marshal.FreeHGlobal(yearPtr);
				Marshal.FreeHGlobal(quarterPtr);
				Marshal.FreeHGlobal(monthPtr);
				Marshal.FreeHGlobal(dayPtr);
				
				success = true;
			}
			finally
			{
				// dispose of base class on construction failure
				if ( !success )
					base.Dispose ( true );
			}
		}

		/// <summary>
		/// Despite its name, this returns the native writer's count.
		/// </summary>
		public Int64		IntBytesOnDisk	() { return (Int64)( Module1.GetTimestampWriterCount((PrismTimestampWriter*)_writer) ) ; }
		/// <summary>
		/// Despite its name, this returns the native writer's size.
		/// </summary>
		public Int64		LongBytesOnDisk	() { return (Int64)( Module1.GetTimestampWriterSize((PrismTimestampWriter*)_writer) ) ; }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool dispose)
		{
			if ( dispose )
			{
				try { ReleaseNativeWriter(); }finally { base.Dispose ( true ); }
			}
			else { base.Dispose ( false ); }
		}
	};
};
