/*
 * GDI+ EmfToWmfBits flags: EmbedEmf 1, IncludePlaceable 2 implicitly, NoXORClip 4.
 */
namespace Prism.Runtime.Common.Win32
{
	public enum EmfToWmfBitsFlags
	{
		EmfToWmfBitsFlagsDefault,
		EmfToWmfBitsFlagsEmbedEmf,
		EmfToWmfBitsFlagsIncludePlaceable,
		EmfToWmfBitsFlagsNoXORClip = 4
	}
}
