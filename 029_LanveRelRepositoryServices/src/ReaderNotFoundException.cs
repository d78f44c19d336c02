using System;

namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// Exception is thrown when the Host environment is unable to locate an IRepositoryReader.
	/// </summary>
	public class ReaderNotFoundException : Exception
	{
		/// <summary>
		/// The message names the reader type that could not be found.
		/// </summary>
		public ReaderNotFoundException(string readerType)
			: base("Error, Reader not found: " + readerType)
		{ }
	}
}
