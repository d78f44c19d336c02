using System;

namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// Exception is thrown when the Host environment is unable to write an object graph to an IFile in the Repository.
	/// </summary>
	public class ErrorCreatingWriter : Exception
	{
		/// <summary>
		/// Carries only the writer type name; no inner exception is kept.
		/// </summary>
		public ErrorCreatingWriter(string writerType)
			: base("Error creating: " + writerType)
		{ }
	}
}
