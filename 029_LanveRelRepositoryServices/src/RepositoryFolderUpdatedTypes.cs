/*
 * Byte-sized enum naming folder changes: none, added or removed.
 */
namespace LanveRel.RepositoryServices
{
	public enum RepositoryFolderUpdatedTypes : byte
	{
		None = 0,
		FolderAdded,
		FolderRemoved
	}
}
