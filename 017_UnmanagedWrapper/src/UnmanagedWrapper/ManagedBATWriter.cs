using System;
using System.Runtime.InteropServices;
using Prism.Runtime.Common.Resources;
using System.Runtime.ExceptionServices;

using System.Xml.Serialization;
using RenneTia;
using Physical = RenneTia.Physical;

namespace UnmanagedWrapper
{
	/// <summary>
	/// Base for every column writer, holding the marshalled file name and the native writer
	/// pointer.
	/// </summary>
	public unsafe partial class ManagedBATWriter : IDisposable
	{
		/// <summary>
		/// True only when this object allocated _fileNamePointer, so only then is it freed.
		/// </summary>
		protected		Boolean		managed;
		protected		IntPtr		_fileNamePointer;
		protected		sbyte*		_fileNameUnmanaged;
		protected		BATWriter*  _writer;

		/// <summary>
		/// Wraps a native writer owned elsewhere; disposing this wrapper frees nothing.
		/// </summary>
		internal ManagedBATWriter( BATWriter* writer )
		{
			managed = false;
			_writer = writer;
		}

		protected ManagedBATWriter(  string fileName )
		{
			managed = true;
			// ANSI copy of the name, freed in Dispose(true) when managed is true.
			_fileNamePointer = Marshal.StringToHGlobalAnsi ( fileName );			// need to dispose of this later
			_fileNameUnmanaged = (sbyte*) _fileNamePointer.ToPointer ();
		}

		protected ManagedBATWriter()
		{}

		void ReleaseUnmanagedResources()
		{
			if ( managed )
				Marshal.FreeHGlobal ( _fileNamePointer );
		}

		/// <summary>
		/// Each call builds a new managed string from the native writer's buffer.
		/// </summary>
		public string		FileName		{ get { return new String ( Module1.GetBatWriterBuffer ( _writer ) ) ; } }
		public Int64		InitialRowCount { get { return (Int64)( Module1.GetBatWriterPosition ( _writer ) ) ; } }

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool					InsertChunk ( ManagedBATChunk chunk ) 
		{ 
			BATChunk* chnk = (BATChunk*)chunk.UnmanagedChunkPointer.ToPointer () ;
			// The copy threshold is read from the shared engine configuration on every insert.
			return Module1.WriteBatChunk ( _writer , chnk , Physical.SharedInstance.Instance.Configuration.CopyInto_ProdCons_Threshold );
		}
		
		/// <summary>
		/// Only the file name string is freed here; subclasses release the native writer first.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool dispose)
		{
			if ( dispose )
			{
				if ( managed )
				{
					Marshal.FreeHGlobal ( _fileNamePointer );
					_fileNamePointer = IntPtr.Zero;
					_fileNameUnmanaged = null;
					managed = false;
				}
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	};
};
