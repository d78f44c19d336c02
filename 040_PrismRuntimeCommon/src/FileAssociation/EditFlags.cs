/*
 * Windows file type edit flags, stored as uint with one bit each so they combine.
 */
using System;
namespace Prism.Runtime.Common.FileAssociation
{
	[Flags]
	public enum EditFlags : uint
	{
		None = 0u,
		Exclude = 1u,
		Show = 2u,
		HasExtension = 4u,
		NoEdit = 8u,
		NoRemove = 16u,
		NoNewVerb = 32u,
		NoEditVerb = 64u,
		NoRemoveVerb = 128u,
		NoEditDesc = 256u,
		NoEditIcon = 512u,
		NoEditDflt = 1024u,
		NoEditVerbCmd = 2048u,
		NoEditVerbExe = 4096u,
		NoDDE = 8192u,
		NoEditMIME = 32768u,
		OpenIsSafe = 65536u,
		AlwaysUnsafe = 131072u,
		AlwaysShowExtension = 262144u,
		NoRecentDocuments = 1048576u
	}
}
