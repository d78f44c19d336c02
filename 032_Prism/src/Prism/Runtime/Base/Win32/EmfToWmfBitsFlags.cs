/*
 * Bit flags 0, 1, 2 and 4, used for converting EMF data to WMF bits.
 */
namespace Prism.Runtime.Base.Win32
{
	public enum EmfToWmfBitsFlags
	{
		EmfToWmfBitsFlagsDefault,
		EmfToWmfBitsFlagsEmbedEmf,
		EmfToWmfBitsFlagsIncludePlaceable,
		EmfToWmfBitsFlagsNoXORClip = 4
	}
}
