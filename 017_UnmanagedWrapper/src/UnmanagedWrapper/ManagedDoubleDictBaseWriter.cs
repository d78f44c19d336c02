using System;
using System.Runtime.InteropServices;
using UnmanagedWrapper;
using UnmanagedWrapper;
using Prism.Runtime.Common.Resources;
using System.Runtime.ExceptionServices;

namespace UnmanagedWrapper
{
    public unsafe partial class ManagedDoubleDictBaseWriter : ManagedDictBATWriter
    {
        /// <summary>
        /// Opens the double dictionary writer over the key, value and index files held by the base
        /// classes.
        /// </summary>
        protected unsafe ManagedDoubleDictBaseWriter ( string keyFilename , string valFilename , string indexFilename ,
				[MarshalAs(UnmanagedType.U1)] Boolean append , UInt64 initialRowCountDim , UInt64 initialRowCountIndex ) : base ( keyFilename , valFilename , indexFilename )
        {
			// If any step throws, the finally block frees the name strings, because Dispose never
			// runs on a failed constructor.
			Boolean success = false;
			try
			{
				// Raw block for the native writer, constructed in place by the open call.
				NativeDoubleDictWriter* allocated = (NativeDoubleDictWriter*) Module1.AllocateMemory ( 72 );
				NativeDoubleDictWriter* created;
				Boolean constructed = false;
				try
				{
					created = ( allocated != null ) ? Module1.OpenDoubleDictWriter ( allocated , _fileNameUnmanaged , _valFilenameUnmanaged , _indexFilenameUnmanaged , append , initialRowCountDim , initialRowCountIndex ) : null;
					constructed = true;
				}
				finally
				{
					// Frees the raw block if the in-place open throws.
					if ( !constructed )
						Module1.delete ( allocated );
				}
				// Null when allocation failed.
				_writer = (BATWriter*)created;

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
        /// Corrupted-state exceptions from native release reach this method, so base cleanup still
        /// runs.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
		protected override void			Dispose ( [MarshalAs(UnmanagedType.U1)] bool dispose )
		{
			if ( dispose )
			{
				// The native writer is released before the base frees the file name strings.
				try { ReleaseNativeWriter(); } finally { base.Dispose ( true ); }
			}
			else { base.Dispose ( false ); }
		}
    }
}
