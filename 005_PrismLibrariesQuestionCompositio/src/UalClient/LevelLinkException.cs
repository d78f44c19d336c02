using System;

namespace Prism.Libraries.QuestionComposition.UalClient
{
	/// <summary>
	/// An exception that the GetUniverse method will raise in case of
	/// a problem with one of the levels used in a cube.
	/// </summary>
	public class LevelLinkException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the LevelLinkException class.
		/// </summary>
		public LevelLinkException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the LevelLinkException class with a
		/// specified error message.
		/// </summary>
		/// <param name="message">
		/// The plain text error message for this exception.</param>
		public LevelLinkException(string message) : base(message)
		{
		}
	}
}
