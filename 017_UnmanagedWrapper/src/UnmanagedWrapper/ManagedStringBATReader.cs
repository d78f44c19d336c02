using System;
using System.Runtime.InteropServices;
using UnmanagedWrapper;
using Prism.Runtime.Common.Resources;
using System.IO;
using System.Runtime.ExceptionServices;

namespace UnmanagedWrapper
{
	public unsafe partial class ManagedStringBATReader : ManagedBATReader
	{
		protected		StringReader*			_reader;

		/// <summary>
		/// The base constructor marshals fileName, and that pointer is passed to the native reader
		/// as its main file.
		/// </summary>
		public ManagedStringBATReader( string fileName , string tailFileName , int tailWidth , long initialRowCount , long initialTheapByteCount ) : base (fileName)
		{
			bool		success = false;
			try
			{
				// The tail name is needed only while the native reader opens, and it is freed once
				// that returns.
				IntPtr		tailFilenamePtr = Marshal.StringToHGlobalAnsi ( tailFileName );			// need to dispose of this later
				sbyte*		tailFilenameUnmanaged = (sbyte*) tailFilenamePtr.ToPointer ();			// don't pass the IntPtr, pass it's contents

				// Raw native block for the reader object; a null result leaves _reader null rather
				// than throwing.
				StringReader*	allocated = (StringReader*) Module1.AllocateMemory ( 64 );
				StringReader*	reader;
				bool		constructed = false;
				try
				{
					// OpenStringReader constructs the reader in place inside the allocated block.
					reader = ( allocated != null ) ? Module1.OpenStringReader ( allocated , _fileNameUnmanaged , tailFilenameUnmanaged , tailWidth , (ulong) initialRowCount , initialTheapByteCount ) : null;
					constructed = true;
				}
				finally
				{
					// If the in-place open throws, the block is released so it does not leak.
					if ( !constructed )
						Module1.delete ( allocated );
				}
				// _reader holds the native reader from here on and is released in Dispose.
				_reader = reader;
				
				Marshal.FreeHGlobal ( tailFilenamePtr );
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
        /// Lets the runtime deliver corrupted-state exceptions from native teardown to this method,
        /// so base cleanup still runs.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
		protected override void			Dispose ( [MarshalAs(UnmanagedType.U1)] bool disposing )
		{
			if ( disposing )
			{
				// The native reader is released before the base frees the file name it was opened
				// with.
				try { ReleaseNativeReader(); }finally { base.Dispose ( true ); }
			}
			else { base.Dispose ( false ); }
		}
	};
};
