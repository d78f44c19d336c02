using System;

namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// Types of all repository data, in Prism Localizer Pro repository 
	/// must have "Repository Type" marking attribute, so repository records
	/// could be properly processed.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class RepositoryTypeAttribute : Attribute
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public RepositoryTypeAttribute()
		{
		}
		/// <summary>
		/// Parametrized constructor
		/// </summary>
		/// <param name="repositoryType">Repository data being marked</param>
		public RepositoryTypeAttribute(Type repositoryType)
		{
			// Parametrized form stores the marked type; the default constructor leaves
			// RepositoryType null and IsEnabled false.
			RepositoryType = repositoryType;
		}
		/// <summary>
		/// True if the repository type is enabled for writing
		/// </summary>
		public bool IsEnabled
		{
			// Defaults to false, so a type counts as enabled for writing only when the attribute
			// sets IsEnabled explicitly.
			get;
			set;
		}
		/// <summary>
		/// Target repository type which being marked.
		/// </summary>
		public Type RepositoryType
		{get;
		 set;
		}
	}
}
