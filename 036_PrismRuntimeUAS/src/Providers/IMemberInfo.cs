/*
 * Read-only member description that ties a name to its parent level and its date-time breakdown.
 */
namespace Prism.Runtime.UAS.Providers
{
	#region Interface IMemberInfo
	public interface IMemberInfo
	{	
		string Name
		{
			get;
		}
		
		ILevelInfo ParentLevel
		{
			get;
		}

		IDateTimeInfo DateTimeInfo
		{
			get;
		}
	}
	#endregion Interface IMemberInfo
}
