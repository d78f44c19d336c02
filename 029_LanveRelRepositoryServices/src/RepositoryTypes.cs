namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// Types of repositories.
	/// </summary>
	public enum RepositoryTypes : byte
	{
		/// <summary>
		/// Local Environment Repository.
		/// </summary>
		Local = 0,
		/// <summary>
		/// Server Repository.
		/// </summary>
		Server = 1
	}
}
