/*
 * Classifies dimensions by kind using explicit integer values. Compound is listed after Standard
 * but holds 17, following Promotion at 16.
 */
namespace Prism.Runtime.UAS.Providers.MetaDataInformation
{
	#region Enum DimensionTypes
	/// <summary>
	/// Summary description for DimensionTypes.
	/// </summary>
	public enum DimensionTypes
	{
		/// <summary>
		/// Zero, so a default-initialized DimensionTypes value reads as Unknown.
		/// </summary>
		Unknown				= 0,
		
		Standard			= 1,
		Compound            = 17,
		Measure				= 2,
		Time				= 3,
		Geography			= 4,
		Organization		= 5,
		Bill_Of_Materials	= 6,
		Accounts			= 7,
		Customers			= 8,
		Products			= 9,
		Scenario			= 10,
		Quantitative		= 11,
		Utility				= 12,
		Currency			= 13,
		Rates				= 14,
		Channel				= 15,
		Promotion			= 16
	}
	#endregion Enum DimensionTypes
}
