/*
 * Constants for Win32 header controls: HDI_ bits pick which item fields a get or set call uses,
 * HDF_ values set an item's format, and HDM_ values are the control's message codes.
 */
namespace Prism.Runtime.Base.Win32
{
	public enum W32_HDI
	{
		HDI_WIDTH = 1,
		/// <summary>
		/// Shares bit 1 with HDI_WIDTH, so either name selects the same field.
		/// </summary>
		HDI_HEIGHT = HDI_WIDTH,
		HDI_TEXT = 2,
		HDI_FORMAT = 4,
		HDI_LPARAM = 8,
		HDI_BITMAP = 16,
		HDI_IMAGE = 32,
		HDI_DI_SETITEM = 64,
		HDI_ORDER = 128,
		HDI_FILTER = 256,
	}

	public enum W32_HDF
	{
		HDF_LEFT = 0,
		HDF_RIGHT = 1,
		HDF_CENTER = 2,
		/// <summary>
		/// Equals 3; AND a format with it to read its justification bits.
		/// </summary>
		HDF_JUSTIFYMASK = HDF_CENTER | HDF_RIGHT,
		/// <summary>
		/// Low 16 bits with the justification bits cleared; ANDing a format with it drops
		/// justification.
		/// </summary>
		HDF_NOJUSTIFY = 0xFFFC,
		HDF_RTLREADING = 4,
		HDF_SORTDOWN = 0x200,
		HDF_SORTUP = 0x400,
		HDF_SORTED = HDF_SORTUP | HDF_SORTDOWN,
		/// <summary>
		/// Low 16 bits with 0x0E00 cleared, so ANDing a format with it removes both sort bits.
		/// </summary>
		HDF_NOSORT = 0xF1FF,
		HDF_IMAGE = 0x0800,
		HDF_BITMAP_ON_RIGHT = 0x1000,
		HDF_BITMAP = 0x2000,
		HDF_STRING = 0x4000,
		HDF_OWNERDRAW = 0x8000,
	}

	public enum W32_HDM
	{
		/// <summary>
		/// Alias for 4608, the base that each later code counts up from.
		/// </summary>
		HDM_FIRST = HDM_GETITEMCOUNT,         /* Header messages */
		HDM_GETITEMCOUNT          = 4608,    /* HDM_FIRST + 0 */
		HDM_INSERTITEMA           = 4609,    /* HDM_FIRST + 1 */
		HDM_DELETEITEM            = 4610,    /* HDM_FIRST + 2 */
		HDM_GETITEMA              = 4611,    /* HDM_FIRST + 3 */
		HDM_SETITEMA              = 4612,    /* HDM_FIRST + 4 */
		HDM_LAYOUT                = 4613,    /* HDM_FIRST + 5 */
		HDM_HITTEST               = 4614,    /* HDM_FIRST + 6 */
		HDM_GETITEMRECT           = 4615,    /* HDM_FIRST + 7 */
		HDM_SETIMAGELIST          = 4616,    /* HDM_FIRST + 8 */
		HDM_GETIMAGELIST          = 4617,    /* HDM_FIRST + 9 */
		HDM_INSERTITEMW           = 4618,    /* HDM_FIRST + 10 */
		HDM_GETITEMW              = 4619,    /* HDM_FIRST + 11 */
		HDM_SETITEMW              = 4620,    /* HDM_FIRST + 12 */
		HDM_ORDERTOINDEX          = 4623,    /* HDM_FIRST + 15 */
		HDM_CREATEDRAGIMAGE       = 4624,    /* HDM_FIRST + 16 */
		HDM_GETORDERARRAY         = 4625,    /* HDM_FIRST + 17 */
		HDM_SETORDERARRAY         = 4626,    /* HDM_FIRST + 18 */
		HDM_SETHOTDIVIDER         = 4627,    /* HDM_FIRST + 19 */
		HDM_SETBITMAPMARGIN       = 4628,    /* HDM_FIRST + 20 */
		HDM_GETBITMAPMARGIN       = 4629,    /* HDM_FIRST + 21 */
		HDM_SETFILTERCHANGETIMEOUT= 4630,    /* HDM_FIRST + 22 */
		HDM_EDITFILTER            = 4631,    /* HDM_FIRST + 23 */
		HDM_CLEARFILTER           = 4632     /* HDM_FIRST + 24 */
	}
}
