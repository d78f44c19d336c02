using System;
using System.Runtime.InteropServices;
using Prism.Runtime.Common.Resources;
using System.Runtime.ExceptionServices;

namespace UnmanagedWrapper
{
	public unsafe partial class ManagedDecimalWriter : ManagedBATWriter
	{
		/// <summary>
		/// Bytes per stored value, chosen from precision: 1, 2, 4 or 8.
		/// </summary>
		protected Int32		_fieldSize;

		/// <summary>
		/// Precision picks the storage width, so precision 7 with scale 2 is stored in 4 bytes.
		/// </summary>
		public ManagedDecimalWriter(  string fileName , [MarshalAs(UnmanagedType.U1)] Boolean append , Int64 initialRowCount , Int32 precision , Int32 scale ) :
			base ( fileName )
		{
			// If any step throws, the finally block frees the base file name, because Dispose
			// never runs on a failed constructor.
			Boolean success = false;
			try
			{
				// Scale 3 with precision 2 is rejected here, before anything native is allocated.
				if ( scale > precision ) {throw new Exception( "Scale should be <= precision." ); }
				// Precision 20 with scale 2 is rejected here, since 8 bytes cannot hold it.
				if ( precision > 18 ) { throw new Exception( "Precision over 18 not supported." ); }

				// Precision 1 and 2 use 1 byte.
				if ( precision <= 2 )
				{
					_fieldSize = 1;
					// Raw block for the native writer, constructed in place by the open call
					// below.
					NativeDecimal1ByteWriter* allocated = (NativeDecimal1ByteWriter*) Module1.AllocateMemory ( 48 );
					NativeDecimal1ByteWriter* created;
					Boolean constructed = false;
					try
					{
						created = ( allocated != null ) ? Module1.OpenDecimal1ByteWriter ( allocated , _fileNameUnmanaged , append , (ulong) initialRowCount ) : null;
						constructed = true;
					}
					finally
					{
						// Frees the raw block if the in-place open throws.
						if ( !constructed )
							Module1.delete ( allocated );
					}
					_writer = (BATWriter*)created;
				}
				else if ( precision <= 4 )
				{
					_fieldSize = 2;
					NativeDecimal2ByteWriter* allocated = (NativeDecimal2ByteWriter*) Module1.AllocateMemory ( 48 );
					NativeDecimal2ByteWriter* created;
					Boolean constructed = false;
					try
					{
						created = ( allocated != null ) ? Module1.OpenDecimal2ByteWriter ( allocated , _fileNameUnmanaged , append , (ulong) initialRowCount ) : null;
						constructed = true;
					}
					finally
					{
						if ( !constructed )
							Module1.delete ( allocated );
					}
					_writer = (BATWriter*)created;
				}
				else if ( precision <= 9 )
				{
					_fieldSize = 4;
					NativeDecimal4ByteWriter* allocated = (NativeDecimal4ByteWriter*) Module1.AllocateMemory ( 48 );
					NativeDecimal4ByteWriter* created;
					Boolean constructed = false;
					try
					{
						created = ( allocated != null ) ? Module1.OpenDecimal4ByteWriter ( allocated , _fileNameUnmanaged , append , (ulong) initialRowCount ) : null;
						constructed = true;
					}
					finally
					{
						if ( !constructed )
							Module1.delete ( allocated );
					}
					_writer = (BATWriter*)created;
				}
				else
				{
					_fieldSize = 8;
					NativeDecimal8ByteWriter* allocated = (NativeDecimal8ByteWriter*) Module1.AllocateMemory ( 48 );
					NativeDecimal8ByteWriter* created;
					Boolean constructed = false;
					try
					{
						created = ( allocated != null ) ? Module1.OpenDecimal8ByteWriter ( allocated , _fileNameUnmanaged , append , (ulong) initialRowCount ) : null;
						constructed = true;
					}
					finally
					{
						if ( !constructed )
							Module1.delete ( allocated );
					}
					_writer = (BATWriter*)created ;
				}

				// Reached only after a writer (or null, when allocation failed) has been stored in
				// _writer.
				success = true;
			}
			finally
			{
				if ( !success )
					base.Dispose ( true );
			}
		}

        [HandleProcessCorruptedStateExceptions]
		protected override void Dispose ( [MarshalAs(UnmanagedType.U1)] bool dispose )
		{
			if ( dispose )
			{
				try { ReleaseNativeWriter(); } finally { base.Dispose ( true ); }
			}
			else { base.Dispose ( false ); }
		}
	}
}
