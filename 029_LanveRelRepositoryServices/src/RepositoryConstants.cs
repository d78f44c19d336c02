namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// Names and values of properties stored in the repository
	/// </summary>
	public class RepositoryConstants
	{
		/// <summary>
		/// Property name that represents file modification time
		/// </summary>
		public const string PropertyName_ModificationTime = "LastModified";
		/// <summary>
		/// Property name that represents business object type
		/// </summary>
		public const string PropertyName_WrappedObjectType = "WrappedObjectType";
		/// <summary>
		/// Unique key associated with Prism system file
		/// </summary>
		public const string PropertyName_Key = "ObjectKey";
		/// <summary>
		/// Property name that represents object caption property
		/// </summary>
		public const string PropertyName_Caption = "ObjectCaption";
		/// <summary>
		/// Property that wraps system objects 
		/// </summary>
		public const string PropertyValue_PrismSystem = "#!#!#PrismSystemObject#!#!#";
		/// <summary>
		/// Color theme name
		/// </summary>
		public const string PropertyName_ThemeName = "ThemeName";
		/// <summary>
		/// Object type
		/// </summary>
		public const string PropertyName_ObjectType = "ObjectType";
		/// <summary>
		/// Object types to look for while forming the object list
		/// </summary>
		public readonly static string[] ObjectsByType = new string[] {PropertyName_ObjectType};
		/// <summary>
		/// Object properties stored in Repository
		/// </summary>
		public readonly static string[] RepositoryObjectNames = 
		new string[] {PropertyName_Key, PropertyName_ObjectType}; // Must start with the base properties
		/// <summary>
		/// Protected constructor
		/// </summary>
		protected RepositoryConstants()
		{}
	}
}
