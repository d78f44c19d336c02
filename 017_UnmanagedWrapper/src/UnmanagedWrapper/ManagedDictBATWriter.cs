using System;
using System.Runtime.InteropServices;
using UnmanagedWrapper;
using Prism.Runtime.Common.Resources;
using System.Runtime.ExceptionServices;

namespace UnmanagedWrapper
{
	/// <summary>
	/// Base for dictionary-encoded writers: the base file name is the key file, and the value and
	/// index names are kept here for the native writers.
	/// </summary>
	public unsafe partial class ManagedDictBATWriter : ManagedBATWriter 
	{
		protected		IntPtr		_valFilenamePointer;
		protected		sbyte*		_valFilenameUnmanaged;
		protected		IntPtr		_indexFilenamePointer;
		protected		sbyte*		_indexFilenameUnmanaged;

		/// <summary>
		/// keyFilename is passed to the base as its file name, so _fileNameUnmanaged is the key
		/// file for subclasses.
		/// </summary>
		protected ManagedDictBATWriter(  string keyFilename , string valFilename , string indexFilename ) : base (keyFilename)
		{
			Boolean success = false;
			try
			{
				// Stays allocated for the writer's lifetime and is freed in
				// ReleaseUnmanagedResources.
				_valFilenamePointer = Marshal.StringToHGlobalAnsi ( valFilename );			// need to dispose of this later
				_valFilenameUnmanaged = (sbyte*) _valFilenamePointer.ToPointer ();

				_indexFilenamePointer = Marshal.StringToHGlobalAnsi ( indexFilename );		// need to dispose of this later
				_indexFilenameUnmanaged = (sbyte*) _indexFilenamePointer.ToPointer ();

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
		/// Frees the value and index names; the base frees the key name afterwards.
		/// </summary>
		void ReleaseUnmanagedResources()
		{
			if ( managed )
			{
				Marshal.FreeHGlobal ( _indexFilenamePointer );
				Marshal.FreeHGlobal ( _valFilenamePointer );
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool				InsertChunk ( ManagedBATChunk chunk ) 
		{ 
			BATChunk* chnk = (BATChunk*)chunk.UnmanagedChunkPointer.ToPointer () ;
			// Always passes true here instead of the configured threshold the base class uses.
			return Module1.WriteBatChunk ( _writer , chnk , true );
		}

		/// <summary>
		/// Each call wraps a native sub-writer in a non-owning writer, so disposing it leaves the
		/// native object alone.
		/// </summary>
		public virtual ManagedBATWriter		KeyWriter		() { return new ManagedBATWriter( Module1.GetDictBatWriterIndex ( (DictBATWriter*)_writer ) ) ; }
		public virtual ManagedBATWriter		ValWriter		() { return new ManagedBATWriter( Module1.GetDictBatWriterData ( (DictBATWriter*)_writer ) ) ; }
		public virtual ManagedBATWriter		IndexWriter		() { return new ManagedBATWriter( Module1.GetDictBatWriterHeader ( (DictBATWriter*)_writer ) ) ; }

		/// <summary>
		/// The dim count maps to the native count and the index count to the native size.
		/// </summary>
		public Int64		InitialRowCountDim		{ get { return (Int64)( Module1.GetDictBatWriterCount ( (DictBATWriter*)_writer ) ) ; } }
		public Int64		InitialRowCountIndex	{ get { return (Int64)( Module1.GetDictBatWriterSize ( (DictBATWriter*)_writer ) ) ; } }

		#region IDisposable Members
        [HandleProcessCorruptedStateExceptions]
		protected override void Dispose ( [MarshalAs(UnmanagedType.U1)] bool dispose )
		{
			if ( dispose )
			{
				// The name strings are freed before the base frees the key name.
				try { ReleaseUnmanagedResources(); }finally { base.Dispose ( true ); }
			}
			else { base.Dispose ( false ); }
		}
		#endregion
	};
};
