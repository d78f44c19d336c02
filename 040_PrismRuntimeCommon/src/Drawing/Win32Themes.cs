/*
 * Declares managed signatures and constants for the Windows visual styles API in uxtheme.dll, plus
 * a few user32 and gdi32 calls, so controls can paint themselves in the current theme. A typical
 * paint path starts by opening a theme handle with OpenThemeData for one of the class name
 * strings. That handle then goes, with a part ID and a state ID from the nested enums, to the draw
 * and measure calls, and is released with CloseThemeData. RECT and SIZE are laid out sequentially
 * so they marshal as the native structures those calls read or fill. Nothing here holds state;
 * every member is a constant, a type or a static extern.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Drawing;

namespace Prism.Runtime.Common.Drawing
{

	[System.Reflection.Obfuscation(Exclude=true,ApplyToMembers=true)]
	public class Win32Themes
	{

		/// <summary>
		/// Windows sends this message when the user switches theme, and theme handles opened before
		/// it still refer to the old theme, so a handler should close and reopen them.
		/// </summary>
		public const int WM_THEMECHANGED = 0x031A;
		public const int MAX_INTLIST_COUNT = 10; 
		/// <summary>
		/// Passed as dwTextFlags2 to DrawThemeText to draw the text in its disabled, grayed look.
		/// </summary>
		public const int DTT_GRAYED      = 0x00000001; 		

		/// <summary>
		/// These strings are the class names handed to OpenThemeData as psxClassList, and the
		/// returned handle is then used with the part and state IDs of the matching enum, for
		/// example BUTTON_CLASS with BUTTON_CLASSPARTS and PUSHBUTTON_STATEPARTS.
		/// </summary>
		public const string WINDOW_CLASS = "WINDOW";
		public const string BUTTON_CLASS = "BUTTON";
		public const string REBAR_CLASS = "REBAR";
		public const string STATUS_CLASS = "STATUS";
		public const string LISTVIEW_CLASS = "LISTVIEW";
		public const string HEADER_CLASS = "HEADER";
		public const string PROGRESS_CLASS = "PROGRESS";
		public const string TAB_CLASS = "TAB";
		public const string TRACKBAR_CLASS = "TRACKBAR";
		public const string TOOLTIP_CLASS = "TOOLTIP";
		public const string TREEVIEW_CLASS = "TREEVIEW";
		public const string SPIN_CLASS = "SPIN";
		public const string SCROLLBAR_CLASS = "SCROLLBAR";
		public const string EDIT_CLASS = "EDIT";
		public const string COMBOBOX_CLASS = "COMBOBOX";
		public const string TASKBAR_CLASS = "TASKBAR";
		public const string TASKBAND_CLASS = "TASKBAND";
		public const string STARTPANEL_CLASS = "STARTPANEL";
		public const string EXPLORERBAR_CLASS = "EXPLORERBAR";
		public const string PAGE_CLASS = "PAGE";
		public const string TOOLBAR_CLASS = "TOOLBAR";

		/// <summary>
		/// Mirrors the Win32 RECT, which stores the far edges rather than a width and height; the
		/// sequential layout keeps the four ints in the order native code reads them when the
		/// struct is passed by ref.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;

			public RECT(int left, int top, int right, int bottom)
			{
				this.left = left;
				this.top = top;
				this.right = right;
				this.bottom = bottom;
			}

			/// <summary>
			/// Rectangle.Right and Bottom are Left + Width and Top + Height, so Rectangle(10, 20,
			/// 30, 40) becomes left 10, top 20, right 40, bottom 60.
			/// </summary>
			public RECT(System.Drawing.Rectangle rectangle)
			{
				this.left = rectangle.Left;
				this.top = rectangle.Top;
				this.right = rectangle.Right;
				this.bottom = rectangle.Bottom;
			}
		}

		/// <summary>
		/// Every state enum here starts at 1, so the same number means a different state in each
		/// enum (ABS_UPNORMAL and CBS_UNCHECKEDNORMAL are both 1) and is only meaningful with its
		/// own part. Here each direction takes four consecutive IDs in the order normal, hot,
		/// pressed, disabled, so left-hot is 8 + 2 = 10.
		/// </summary>
		public enum ARROWBTN_STATEPARTS
		{ 
			ABS_UPNORMAL = 1,
			ABS_UPHOT = 2,
			ABS_UPPRESSED = 3,
			ABS_UPDISABLED = 4,
			ABS_DOWNNORMAL = 5,
			ABS_DOWNHOT = 6,
			ABS_DOWNPRESSED = 7,
			ABS_DOWNDISABLED = 8,
			ABS_LEFTNORMAL = 9,
			ABS_LEFTHOT = 10,
			ABS_LEFTPRESSED = 11,
			ABS_LEFTDISABLED = 12,
			ABS_RIGHTNORMAL = 13,
			ABS_RIGHTHOT = 14,
			ABS_RIGHTPRESSED = 15,
			ABS_RIGHTDISABLED = 16,
		}

		/// <summary>
		/// Members are combined and passed to SetThemeAppProperties; STAP_ALLOW_NONCLIENT |
		/// STAP_ALLOW_CONTROLS gives 3, which leaves out web content.
		/// </summary>
		[Flags]
		public enum AppPropertyParts : int
		{ 
			STAP_ALLOW_NONCLIENT = 1, 
			STAP_ALLOW_CONTROLS = 2, 
			STAP_ALLOW_WEBCONTENT = 4,
		}

		public enum BUTTON_CLASSPARTS
		{
			BP_PUSHBUTTON = 1,
			BP_RADIOBUTTON = 2,
			BP_CHECKBOX = 3,
			BP_GROUPBOX = 4,
			BP_USERBUTTON = 5,
		}

		/// <summary>
		/// Values for the uEdge argument of DrawThemeEdge. Several names share a value (BDR_RAISED
		/// and EDGE_RAISED are both 5), so ToString or Enum.GetName on such a value may return
		/// either name.
		/// </summary>
		public enum BorderEdge : uint
		{
			BDR_RAISEDOUTER = 0x0001,
			BDR_SUNKENOUTER = 0x0002,
			BDR_RAISEDINNER = 0x0004,
			BDR_SUNKENINNER = 0x0008,
			BDR_OUTER = 0x0003,//BDR_RAISEDOUTER | BDR_SUNKENOUTER, 
			BDR_INNER = 0x000C,//BDR_RAISEDINNER | BDR_SUNKENINNER, 
			BDR_RAISED = 0x0005,//BDR_RAISEDOUTER | BDR_RAISEDINNER, 
			BDR_SUNKEN = 0x000A,//BDR_SUNKENOUTER | BDR_SUNKENINNER, 
			EDGE_RAISED = 0x0005,//(BDR_RAISEDOUTER | BDR_RAISEDINNER), 
			EDGE_SUNKEN = 0x000A,//(BDR_SUNKENOUTER | BDR_SUNKENINNER), 
			EDGE_ETCHED = 0x0006,//(BDR_SUNKENOUTER | BDR_RAISEDINNER), 
			EDGE_BUMP	= 0x0009//(BDR_RAISEDOUTER | BDR_SUNKENINNER)
		}

		/// <summary>
		/// Values for the uFlags argument of DrawThemeEdge, combined bitwise: the low four bits
		/// choose which sides are drawn, and the higher bits change how the edge is drawn.
		/// </summary>
		public enum BorderFlags : uint
		{
			BF_LEFT =       0x0001,
			BF_TOP =        0x0002,
			BF_RIGHT =      0x0004,
			BF_BOTTOM =     0x0008,
			BF_TOPLEFT =	0x0003,//(BF_TOP | BF_LEFT),
			BF_TOPRIGHT =	0x0006,//(BF_TOP | BF_RIGHT),
			BF_BOTTOMLEFT =	0x0009,//(BF_BOTTOM | BF_LEFT),
			BF_BOTTOMRIGHT = 0x000C,//(BF_BOTTOM | BF_RIGHT),
			BF_RECT =		0x000F,//(BF_LEFT | BF_TOP | BF_RIGHT | BF_BOTTOM),
			BF_DIAGONAL =	0x0010,
			BF_DIAGONAL_ENDTOPRIGHT = 0x16,//(BF_DIAGONAL | BF_TOP | BF_RIGHT),
			BF_DIAGONAL_ENDTOPLEFT = 0x13,//	(BF_DIAGONAL | BF_TOP | BF_LEFT),
			BF_DIAGONAL_ENDBOTTOMLEFT = 0x19,//(BF_DIAGONAL | BF_BOTTOM | BF_LEFT),
			BF_DIAGONAL_ENDBOTTOMRIGHT = 0x1C,//(BF_DIAGONAL | BF_BOTTOM | BF_RIGHT),
			BF_MIDDLE =		0x0800,
			BF_SOFT = 		0x1000,
			BF_ADJUST =		0x2000,
			BF_FLAT = 		0x4000,
			BF_MONO =		0x8000,
		}

		public enum CAPTION_STATEPARTS
		{
			CS_ACTIVE = 1,
			CS_INACTIVE = 2,
			CS_DISABLED = 3,
		}

		/// <summary>
		/// Unchecked, checked and mixed each take four consecutive IDs, so checked-hot is 4 + 2 = 6
		/// and mixed-disabled is 8 + 4 = 12.
		/// </summary>
		public enum CHECKBOX_STATEPARTS 
		{
			CBS_UNCHECKEDNORMAL = 1,
			CBS_UNCHECKEDHOT = 2,
			CBS_UNCHECKEDPRESSED = 3,
			CBS_UNCHECKEDDISABLED = 4,
			CBS_CHECKEDNORMAL = 5,
			CBS_CHECKEDHOT = 6,
			CBS_CHECKEDPRESSED = 7,
			CBS_CHECKEDDISABLED = 8,
			CBS_MIXEDNORMAL = 9,
			CBS_MIXEDHOT = 10,
			CBS_MIXEDPRESSED = 11,
			CBS_MIXEDDISABLED = 12,
		} 

		public enum CHEVRON_STATEPARTS 
		{
			CHEVS_NORMAL = 1,
			CHEVS_HOT = 2,
			CHEVS_PRESSED = 3,
		}

		/// <summary>
		/// CBS_NORMAL has the same value and prefix as CBS_UNCHECKEDNORMAL; being in separate
		/// nested enums they do not clash, but the number must be paired with the close button
		/// part, not the checkbox part.
		/// </summary>
		public enum CLOSEBUTTON_STATEPARTS 
		{
			CBS_NORMAL = 1,
			CBS_HOT = 2,
			CBS_PUSHED = 3,
			CBS_DISABLED = 4,
		}

		public enum CLOSE_STATEPARTS 
		{
			TTCS_NORMAL = 1,
			TTCS_HOT = 2,
			TTCS_PRESSED = 3,
		}

		public enum COMBOBOX_CLASSPARTS 
		{
			CP_DROPDOWNBUTTON = 1,
		}

		public enum COMBOBOX_STATEPARTS 
		{
			CBXS_NORMAL = 1,
			CBXS_HOT = 2,
			CBXS_PRESSED = 3,
			CBXS_DISABLED = 4,
		}

		public enum EDITTEXT_STATEPARTS 
		{
			ETS_NORMAL = 1,
			ETS_HOT = 2,
			ETS_SELECTED = 3,
			ETS_DISABLED = 4,
			ETS_FOCUSED = 5,
			ETS_READONLY = 6,
			ETS_ASSIST = 7,
		}

		public enum EDIT_CLASSPARTS
		{
			EP_EDITTEXT = 1,
			EP_CARET = 2,
		}

		public enum EXPLORERBAR_CLASSPARTS 
		{
			EBP_HEADERBACKGROUND = 1,
			EBP_HEADERCLOSE = 2,
			EBP_HEADERPIN = 3,
			EBP_IEBARMENU = 4,
			EBP_NORMALGROUPBACKGROUND = 5,
			EBP_NORMALGROUPCOLLAPSE = 6,
			EBP_NORMALGROUPEXPAND = 7,
			EBP_NORMALGROUPHEAD = 8,
			EBP_SPECIALGROUPBACKGROUND = 9,
			EBP_SPECIALGROUPCOLLAPSE = 10,
			EBP_SPECIALGROUPEXPAND = 11,
			EBP_SPECIALGROUPHEAD = 12,
		}

		public enum FRAME_STATEPARTS 
		{
			FS_ACTIVE = 1,
			FS_INACTIVE = 2,
		}

		public enum GLYPH_STATEPARTS 
		{
			GLPS_CLOSED = 1,
			GLPS_OPENED = 2,
		}

		public enum GROUPBOX_STATEPARTS 
		{
			GBS_NORMAL = 1,
			GBS_DISABLED = 2,
		}

		public enum HEADERCLOSE_STATEPARTS 
		{
			EBHC_NORMAL = 1,
			EBHC_HOT = 2,
			EBHC_PRESSED = 3,
		}

		public enum HEADERITEM_STATEPARTS 
		{
			HIS_NORMAL = 1,
			HIS_HOT = 2,
			HIS_PRESSED = 3,
		}

		public enum HEADERPIN_STATEPARTS 
		{
			EBHP_NORMAL = 1,
			EBHP_HOT = 2,
			EBHP_PRESSED = 3,
			EBHP_SELECTEDNORMAL = 4,
			EBHP_SELECTEDHOT = 5,
			EBHP_SELECTEDPRESSED = 6,
		}

		public enum HEADERSORTARROW_STATEPARTS 
		{
			HSAS_SORTEDUP = 1,
			HSAS_SORTEDDOWN = 2,
		}

		public enum HEADER_CLASSPARTS 
		{
			HP_HEADERITEM = 1,
			HP_HEADERITEMLEFT = 2,
			HP_HEADERITEMRIGHT = 3,
			HP_HEADERSORTARROW = 4,
		}

		public enum IEBARMENU_STATEPARTS 
		{
			EBM_NORMAL = 1,
			EBM_HOT = 2,
			EBM_PRESSED = 3,
		}

		public enum MENU_CLASSPARTS 
		{
			MP_MENUITEM = 1,
			MP_MENUDROPDOWN = 2,
			MP_MENUBARITEM = 3,
			MP_MENUBARDROPDOWN = 4,
			MP_CHEVRON = 5,
			MP_SEPARATOR = 6,
		}

		public enum MENU_STATEPARTS 
		{
			MS_NORMAL = 1,
			MS_SELECTED = 2,
			MS_DEMOTED = 3,
		}

		public enum NORMALGROUPCOLLAPSE_STATEPARTS 
		{
			EBNGC_NORMAL = 1,
			EBNGC_HOT = 2,
			EBNGC_PRESSED = 3,
		}

		public enum NORMALGROUPEXPAND_STATEPARTS 
		{
			EBNGE_NORMAL = 1,
			EBNGE_HOT = 2,
			EBNGE_PRESSED = 3,
		}

		public enum PAGE_CLASSPARTS 
		{
			PGRP_UP = 1,
			PGRP_DOWN = 2,
			PGRP_UPHORZ = 3,
			PGRP_DOWNHORZ = 4,
		}

		public enum PROGRESS_CLASSPARTS 
		{
			PP_BAR = 1,
			PP_BARVERT = 2, 
			PP_CHUNK = 3,
			PP_CHUNKVERT = 4,
		}

		public enum PUSHBUTTON_STATEPARTS 
		{
			PBS_NORMAL = 1, 
			PBS_HOT = 2,
			PBS_PRESSED = 3,
			PBS_DISABLED = 4, 
			PBS_DEFAULTED = 5,
		}

		/// <summary>
		/// Four unchecked states come first and then four checked ones, so RBS_CHECKEDDISABLED is 4
		/// + 4 = 8.
		/// </summary>
		public enum RADIOBUTTON_STATEPARTS 
		{
			RBS_UNCHECKEDNORMAL = 1, 
			RBS_UNCHECKEDHOT = 2, 
			RBS_UNCHECKEDPRESSED = 3, 
			RBS_UNCHECKEDDISABLED = 4, 
			RBS_CHECKEDNORMAL = 5, 
			RBS_CHECKEDHOT = 6, 
			RBS_CHECKEDPRESSED = 7, 
			RBS_CHECKEDDISABLED = 8, 
		}

		public enum REBAR_CLASSPARTS 
		{
			RP_GRIPPER = 1,
			RP_GRIPPERVERT = 2,
			RP_BAND = 3,
			RP_CHEVRON = 4,
			RP_CHEVRONVERT = 5,
		}

		/// <summary>
		/// SBP_ARROWBTN is the part drawn with ARROWBTN_STATEPARTS, the only state set here that
		/// also encodes a direction.
		/// </summary>
		public enum SCROLLBAR_CLASSPARTS 
		{
			SBP_ARROWBTN = 1,
			SBP_THUMBBTNHORZ = 2, 
			SBP_THUMBBTNVERT = 3, 
			SBP_LOWERTRACKHORZ = 4,
			SBP_UPPERTRACKHORZ = 5, 
			SBP_LOWERTRACKVERT = 6, 
			SBP_UPPERTRACKVERT = 7, 
			SBP_GRIPPERHORZ = 8, 
			SBP_GRIPPERVERT = 9, 
			SBP_SIZEBOX = 10,
		}

		public enum SCROLLBAR_STATEPARTS 
		{
			SCRBS_NORMAL = 1,
			SCRBS_HOT = 2 ,
			SCRBS_PRESSED = 3,
			SCRBS_DISABLED = 4,
		}

		/// <summary>
		/// Receives the part size from GetThemePartSize through its ref parameter; Width then
		/// Height matches the native field order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct SIZE
		{
			public int Width;
			public int Height;
		}

		public enum SIZEBOX_STATEPARTS 
		{
			SZB_RIGHTALIGN = 1,
			SZB_LEFTALIGN = 2,
		}

		public enum SPECIALGROUPCOLLAPSE_STATEPARTS 
		{
			EBSGC_NORMAL = 1,
			EBSGC_HOT = 2,
			EBSGC_PRESSED = 3,
		}

		public enum SPECIALGROUPEXPAND_STATEPARTS 
		{
			EBSGE_NORMAL = 1,
			EBSGE_HOT = 2,
			EBSGE_PRESSED = 3,
		}

		public enum SPIN_CLASSPARTS 
		{
			SPNP_UP = 1,
			SPNP_DOWN = 2,
			SPNP_UPHORZ = 3,
			SPNP_DOWNHORZ = 4,
		}

		/// <summary>
		/// SP_BACKGROUND is 0, the only part ID in these enums with that value.
		/// </summary>
		public enum STATUS_CLASSPARTS 
		{
			SP_BACKGROUND = 0,
			SP_PANE = 1,
			SP_GRIPPERPANE = 2,
			SP_GRIPPER = 3,
		}

		public enum TABITEM_STATEPARTS 
		{
			TIS_NORMAL = 1,
			TIS_HOT = 2,
			TIS_SELECTED = 3,
			TIS_DISABLED = 4,
			TIS_FOCUSED = 5,
		}

		public enum TAB_CLASSPARTS 
		{
			TABP_TABITEM = 1,
			TABP_TABITEMLEFTEDGE = 2,
			TABP_TABITEMRIGHTEDGE = 3,
			TABP_TABITEMBOTHEDGE = 4,
			TABP_TOPTABITEM = 5,
			TABP_TOPTABITEMLEFTEDGE = 6,
			TABP_TOPTABITEMRIGHTEDGE = 7,
			TABP_TOPTABITEMBOTHEDGE = 8,
			TABP_PANE = 9,
			TABP_BODY = 10,
		}

		public enum TOOLBAR_CLASSPARTS 
		{
			TP_BUTTON = 1,
			TP_DROPDOWNBUTTON = 2,
			TP_SPLITBUTTON = 3,
			TP_SPLITBUTTONDROPDOWN = 4,
			TP_SEPARATOR = 5,
			TP_SEPARATORVERT = 6,
		}

		public enum TOOLBAR_STATEPARTS 
		{
			TS_NORMAL = 1,
			TS_HOT = 2,
			TS_PRESSED = 3,
			TS_DISABLED = 4,
			TS_CHECKED = 5,
			TS_HOTCHECKED = 6,
		}

		public enum TOOLTIP_CLASSPARTS 
		{
			TTP_STANDARD = 1,
			TTP_STANDARDTITLE = 2,
			TTP_BALLOON = 3,
			TTP_BALLOONTITLE = 4,
			TTP_CLOSE = 5,
		}

		public enum TREEVIEW_CLASSPARTS 
		{
			TVP_TREEITEM = 1,
			TVP_GLYPH = 2,
			TVP_BRANCH = 3,
		}

		/// <summary>
		/// Text format flags cast to int for the dwTextFlags argument of DrawThemeText. DT_LEFT and
		/// DT_TOP are 0, so they apply whenever no horizontal or vertical alignment bit is set, and
		/// a test such as flags.HasFlag(TextFlags.DT_LEFT) is true for every value.
		/// </summary>
		[Flags]
		public enum TextFlags : int
		{
			DT_BOTTOM = 0x00000008,
			DT_CALCRECT = 0x00000400,
			DT_CENTER = 0x00000001,
			DT_EDITCONTROL = 0x00002000,
			DT_END_ELLIPSIS = 0x00008000,
			DT_EXPANDTABS = 0x00000040,
			DT_EXTERNALLEADING = 0x00000200,
			DT_HIDEPREFIX = 0x00100000,
			DT_LEFT = 0x00000000,
			DT_MODIFYSTRING = 0x00010000,
			DT_NOCLIP = 0x00000100,
			DT_NOFULLWIDTHCHARBREAK = 0x00080000,
			DT_NOPREFIX = 0x00000800,
			DT_PATH_ELLIPSIS = 0x00004000,
			DT_PREFIXONLY = 0x00200000,
			DT_RIGHT = 0x00000002,
			DT_RTLREADING = 0x00020000,
			DT_SINGLELINE = 0x00000020,
			DT_TABSTOP = 0x00000080,
			DT_TOP = 0x00000000,
			DT_VCENTER = 0x00000004,
			DT_WORDBREAK = 0x00000010,
			DT_WORD_ELLIPSIS = 0x00040000
		}

		/// <summary>
		/// Chooses which size GetThemePartSize reports through its eSize argument.
		/// </summary>
		public enum ThemeSize : int
		{ 
			TS_MIN = 0, 
			TS_TRUE = 1,
			TS_DRAW = 2,
		}

		/// <summary>
		/// Only the first member has an explicit value, so the compiler numbers the rest 2, 3 and
		/// 4.
		/// </summary>
		public enum UP_STATEPARTS 
		{
			UPS_NORMAL = 1,
			UPS_HOT,
			UPS_PRESSED,
			UPS_DISABLED,
		}

		public enum WINDOW_CLASSPARTS 
		{
			WP_CAPTION = 1,
			WP_SMALLCAPTION = 2,
			WP_MINCAPTION = 3,
			WP_SMALLMINCAPTION = 4,
			WP_MAXCAPTION = 5,
			WP_SMALLMAXCAPTION = 6,
			WP_FRAMELEFT = 7,
			WP_FRAMERIGHT = 8,
			WP_FRAMEBOTTOM = 9,
			WP_SMALLFRAMELEFT = 10,
			WP_SMALLFRAMERIGHT = 11,
			WP_SMALLFRAMEBOTTOM = 12,
			WP_SYSBUTTON = 13,
			WP_MDISYSBUTTON = 14,
			WP_MINBUTTON = 15,
			WP_MDIMINBUTTON = 16,
			WP_MAXBUTTON = 17,
			WP_CLOSEBUTTON = 18,
			WP_SMALLCLOSEBUTTON = 19,
			WP_MDICLOSEBUTTON = 20,
			WP_RESTOREBUTTON = 21,
			WP_MDIRESTOREBUTTON = 22,
			WP_HELPBUTTON = 23,
			WP_MDIHELPBUTTON = 24,
			WP_HORZSCROLL = 25,
			WP_HORZTHUMB = 26,
			WP_VERTSCROLL = 27,
			WP_VERTTHUMB = 28,
			WP_DIALOG = 29,
			WP_CAPTIONSIZINGTEMPLATE = 30,
			WP_SMALLCAPTIONSIZINGTEMPLATE = 31,
			WP_FRAMELEFTSIZINGTEMPLATE = 32,
			WP_SMALLFRAMELEFTSIZINGTEMPLATE = 33,
			WP_FRAMERIGHTSIZINGTEMPLATE = 34,
			WP_SMALLFRAMERIGHTSIZINGTEMPLATE = 35,
			WP_FRAMEBOTTOMSIZINGTEMPLATE = 36,
			WP_SMALLFRAMEBOTTOMSIZINGTEMPLATE = 37,
		}


		/// <summary>
		/// Returns nonzero when visual styles apply to this application's windows, while
		/// IsThemeActive reports whether a theme is active for the user at all.
		/// </summary>
		[DllImport("uxtheme.dll", CharSet=CharSet.Auto, SetLastError=true) ]
		public static extern int IsAppThemed();

		[DllImport("uxtheme.dll", CharSet = CharSet.Auto)]
		public static extern void EnableTheming (short enable);

		[DllImport("uxtheme.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern int IsThemeActive();
  
        /// <summary>
        /// Returns a theme handle for the window and class list, or 0 when no theme data is
        /// available; a nonzero handle is passed to the calls below and released once with
        /// CloseThemeData.
        /// </summary>
        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int OpenThemeData(     // HTHEME
             int handle,                       // window handle
            [In, MarshalAs(UnmanagedType.LPWStr)] string psxClassList            // class name list
            );

	    	[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
	    	public static extern void CloseThemeData(             // HRESULT
				int hTheme                    // handle to an open theme
				);

	/// <summary>
	/// Of the two overloads, this one takes the clip rectangle by reference. The one below takes an
	/// IntPtr, so IntPtr.Zero can be passed for no clipping, and it also returns the HRESULT, which
	/// is 0 on success.
	/// </summary>
	[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
	public static extern void DrawThemeBackground(         // HRESULT
		int hTheme,                     // handle to an open theme
		IntPtr hdc,                       // handle to device context
		int partId,                     // part number to draw
		int stateId,                    // state number (of the part) to draw
		ref RECT rect,                  // bounding rectangle
		ref RECT clipRect       // clipping rectangle
		);

	[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
	public static extern int DrawThemeBackground(         // HRESULT
		int hTheme,                     // handle to an open theme
		IntPtr hdc,                       // handle to device context
		int partId,                     // part number to draw
		int stateId,                    // state number (of the part) to draw
		ref RECT rect,                  // bounding rectangle
		IntPtr pClipRef       // clipping rectangle
		);

	/// <summary>
	/// Returns nonzero when the theme defines the given part and state, so a caller can test before
	/// drawing.
	/// </summary>
	[DllImport("uxtheme.dll", CharSet = CharSet.Unicode, CallingConvention=CallingConvention.StdCall, SetLastError = true)]
	public static extern int IsThemePartDefined(     // HRESULT
		int hTheme,                      // theme data handle
		int partId,                      // part number (0 for entire theme)
		int stateId                     // state number (0 for entire part)
		);      

	/// <summary>
	/// The get and set calls read and replace the whole AppPropertyParts mask, so changing one flag
	/// means reading the current mask, adjusting it and writing it back.
	/// </summary>
	[DllImport("uxtheme.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	public static extern int GetThemeAppProperties();      

	[DllImport("uxtheme.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	public static extern void SetThemeAppProperties(int dwFlags);      

	/// <summary>
	/// Takes the bounding rectangle of the part and fills pContentRect with the area inside its
	/// borders, where content can be placed without covering the drawn frame.
	/// </summary>
	[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
	public static extern void GetThemeBackgroundContentRect(     // HRESULT
		int hTheme,                      // theme data handle
		IntPtr hdc,
		int partId,                      // part number (0 for entire theme)
		int stateId,                     // state number (0 for entire part)
		ref RECT pBoundingRect,                     // bounding rectangle
		ref RECT pContentRect
		);      

	/// <summary>
	/// Works in the opposite direction from GetThemeBackgroundContentRect, computing the full
	/// background size needed around a content area.
	/// </summary>
	[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
	public static extern void GetThemeBackgroundExtent(     // HRESULT
		int hTheme,                      // theme data handle
		IntPtr hdc,
		int partId,                      // part number (0 for entire theme)
		int stateId,                     // state number (0 for entire part)
		ref RECT pBoundingRect,                     // bounding rectangle
		ref RECT pContentRect
		);      

	/// <summary>
	/// characterCount is how many characters of pszText to draw, so passing pszText.Length draws
	/// the whole string; dwTextFlags takes TextFlags values and dwTextFlags2 takes DTT_GRAYED or 0.
	/// </summary>
	[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
	public static extern void DrawThemeText(             // HRESULT
		int hTheme,                       // theme data handle
		IntPtr hdc,                         // DC
		int partId,                       // part number
		int stateId,                      // state number
		[In, MarshalAs(UnmanagedType.LPWStr)] string pszText,            // text string
		int characterCount,                         // strlen
		int dwTextFlags,                  // flags
		int dwTextFlags2,                 // more flags
		ref RECT pRect                    // rectangle
		);                

	/// <summary>
	/// uEdge takes BorderEdge values and uFlags takes BorderFlags values, both cast to uint; with
	/// BF_ADJUST set, pContentRect receives the interior left inside the edge.
	/// </summary>
	[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
	public static extern void DrawThemeEdge(             // HRESULT
		int hTheme,                     // handle to an open theme
		IntPtr hdc,                       // handle to device context
		int partId,                     // part number to draw
		int stateId,                    // state number (of the part) to draw
		ref RECT pDestRect,                  // bounding rectangle
		uint uEdge,
		uint uFlags,
		ref RECT pContentRect
		);

	/// <summary>
	/// pRect may be IntPtr.Zero when no bounding rectangle is needed, and the result is written
	/// into pSize.
	/// </summary>
	[DllImport("uxtheme.dll", CharSet = CharSet.Auto)]
	public static extern void GetThemePartSize(     // HRESULT
		int hTheme,                     // handle to an open theme
		IntPtr hdc,							// handle to device context
		int partId,                     // part number
		int stateId,                    // state number
		IntPtr pRect,                  // optional rect for size calc
		ThemeSize eSize,                // size types
		ref SIZE pSize                  // size in this
		);                      // error code

	/// <summary>
	/// colorRef receives a COLORREF, which ColorTranslator.FromWin32 turns into a
	/// System.Drawing.Color.
	/// </summary>
	[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
	public static extern void GetThemeColor(             // HRESULT
		int hTheme,							// handle to an open theme
		int partId,                     // part number 
		int stateId,                    // state number
		int propertyType,               // property to get color of
		ref int colorRef);


	/// <summary>
	/// With SW_SHOWNA this shows the window in its current state without activating it.
	/// </summary>
	[DllImport("user32.dll", SetLastError=true, CharSet = CharSet.Unicode)]
	public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow); 

	/// <summary>
	/// Returns the theme's version of a system color as a COLORREF, for the COLOR_* index given in
	/// iColorID.
	/// </summary>
	[DllImport("uxtheme.dll")]
	public static extern int GetThemeSysColor(     // COLORREF
		int hTheme,             // the theme data for the window
		int iColorID            // the system color part ID (a COLOR_* value)
		);

	// Used in calls to ShowWindow
	public const int SW_SHOWNA = 8; 


	/// <summary>
	/// Each StringBuilder needs a capacity of at least its max character count, because the native
	/// side writes up to that many characters into the marshaled buffer.
	/// </summary>
	[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
	public static extern void GetCurrentThemeName(    // HRESULT
		System.Text.StringBuilder sbThemeFileName,    // receives theme .msstyles name
		int maxNameChars,                  // max chars to be returned (set to MAX_PATH)
		System.Text.StringBuilder sbColorScheme,      // receives theme color
		int maxColorChars,                 // max chars to be returned (set to MAX_PATH)
		System.Text.StringBuilder sbSizeName,         // receives theme size
		int maxSizeChars                   // max chars to be returned (set to MAX_PATH)
		);

	/// <summary>
	/// SaveDC returns a state number that RestoreDC takes back. This lets ExcludeClipRect cut a
	/// region out of the clip area for one paint step and then restore the original clipping.
	/// </summary>
	[DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
	public static extern int SaveDC(IntPtr hdc);
	
	[DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
	public static extern int RestoreDC(IntPtr hdc, int savedState);
	
	[DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
	public static extern int ExcludeClipRect(IntPtr hdc, int left, int top, int right, int bottom);
	


	// DrawThemeParentBackground
	[DllImport("uxTheme")]
	public static extern void DrawThemeParentBackground(IntPtr hwnd, IntPtr hdc, IntPtr rect);


	/// <summary>
	/// This function will draw the background for a control that is either transparent
	/// or inheriting it's parent background.
	/// </summary>
	/// <param name="hwnd">Handle of the control.</param>
	/// <param name="hdc">HDC to paint on.</param>
	/// <param name="rect">Rectangle for the background</param>
	[DllImport("uxTheme")]
	public static extern void DrawThemeParentBackground(IntPtr hwnd, IntPtr hdc, ref RECT rect);
	}
			
	
}
