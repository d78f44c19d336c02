/*
 * Delegate signature for RepositoryDocument file events carrying RepositoryFileArgs.
 */
namespace LanveRel.RepositoryServices
{
	public delegate void RepositoryFileHandler(RepositoryDocument sender, RepositoryFileArgs e);
}
