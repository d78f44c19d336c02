using System;

namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// Exception is thrown when the Host environment is unable to locate an IRepositoryWriter.
	/// </summary>
	public class WriterNotFoundException : Exception
	{
		/// <summary>
		/// The message names the writer type that could not be found.
		/// </summary>
		public WriterNotFoundException(string writerType)
			: base("Error, Writer not found: " + writerType)
		{ }
	}
}
