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
		Server = 1,
		/// <summary>
		/// Metadata objects (sets, calculated members); kept in the local repository.
		/// </summary>
		Objects = 2,
		/// <summary>
		/// Saved questions; kept in the local repository.
		/// </summary>
		Query = 3,
		/// <summary>
		/// Dravovex objects; kept in the local repository.
		/// </summary>
		Dravovex = 4
	}
}
