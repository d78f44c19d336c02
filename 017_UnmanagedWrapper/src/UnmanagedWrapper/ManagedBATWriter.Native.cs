namespace UnmanagedWrapper
{
	public unsafe partial class ManagedBATWriter
	{
		/// <summary>
		/// Closes and frees the native writer this wrapper opened; a wrapper over a writer owned
		/// elsewhere (managed is false) leaves it alone.
		/// </summary>
		protected void ReleaseNativeWriter()
		{
			if ( managed && _writer != null )
			{
				Module1.ReleaseBatWriter ( _writer );
				_writer = null;
			}
		}
	};
};
