/*
 * Read-only description of a level: its name, base column, integer level type and long ordinal,
 * with a link back to its parent dimension.
 */
namespace Prism.Runtime.UAS.Providers
{
    using Prism.Runtime.Common.Collections;

	#region Interface ILevelInfo : IDictionaryElement
	public interface ILevelInfo : IDictionaryElement
	{		
		string Name
		{
			get;
		}

		string BaseColumn
		{
			get;
		}
					
		int LevelType
		{
			get;
		}

		long Ordinal
		{
			get;
		}
		

		IDimensionInfo ParentDimension
		{
			get;
		}
	}
	#endregion Interface ILevelInfo : IDictionaryElement
}
