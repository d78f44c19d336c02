/*
 * Maps a provider's unique name to the name used by this library.
 */
namespace Prism.Libraries.QuestionComposition.Data
{
	internal sealed class MetadataUniqueNameGenerator
	{
		private const char OPEN_SEGMENT_DELIMITER	= '[';
		private const char CLOSE_SEGMENT_DELIMITER	= ']';
		private const char SEGMENT_SEPARATOR		= '.';

		/// <summary>
		/// Returns the input unchanged, including null.
		/// </summary>
		public static string GenerateUALUniqueName(string uniqueNameFromProvider)
		{
			return uniqueNameFromProvider;
		}
	}
}
