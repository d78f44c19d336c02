/*
 * Seven perceived file types, with None as the zero value.
 */
namespace Prism.Runtime.Common.FileAssociation
{
	public enum PerceivedTypes
	{
		None,
		Image,
		Text,
		Audio,
		Video,
		Compressed,
		System
	}
}
