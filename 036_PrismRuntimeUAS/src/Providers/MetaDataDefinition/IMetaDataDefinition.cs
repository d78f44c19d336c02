/*
 * Read-only description of a metadata definition. It gives its name and caption, a provider
 * string, the database and original database, the original table, and an OnServer flag.
 */
namespace Prism.Runtime.UAS.Providers.MetaDataDefinition
{
	#region Interface IMetaDataDefinition
	/// <summary>
	/// Summary description for IMetaDataDefinition.
	/// </summary>
	public interface IMetaDataDefinition
	{
		string Name
		{
			get;
		}
				
		string Caption
		{
			get;
		}
				
		string Provider
		{
			get;
		}
				
		string Database 
		{
			get;
		}
				
		string OriginalDatabase 
		{
			get;
		}
				
		string OriginalTable 
		{
			get;
		}
				
		bool OnServer 
		{
			get;
		}
	}
	#endregion Interface IMetaDataDefinition
}
