using System.Globalization;
namespace Prism.Runtime.Common.ValueMasks
{
	/// <summary>
	/// A value mask tied to a read-only CultureInfo.
	/// </summary>
	public interface ICulturalValueMask
	{
		CultureInfo CultureInfo
		{
			get;
		}
	}
}
