/*
 * Win32 window message numbers under readable names, for comparing against incoming message ids.
 */
namespace Prism.Runtime.Common.Win32
{
	public enum Messages
	{
		/// <summary>
		/// Clipboard viewer chain messages: a chain change (781) and a redraw request (776).
		/// </summary>
		ChangeChain = 781,
		DrawClipboard = 776,
		Null = 0,
		SetFocus = 7,
		KillFocus = 8,
		Notify = 78,
		ActivateApp = 28,
		Activate = 6,
		MouseActivate = 33,
		/// <summary>
		/// MouseFirst and MouseMove share 512, and with MouseLast at 525 the pair brackets the
		/// client mouse messages for range checks. Converting 512 back to a name may give either
		/// spelling.
		/// </summary>
		MouseFirst = 512,
		MouseLast = 525,
		MouseMove = 512,
		LeftButtonDown = 513,
		LeftButtonUp = 514,
		LeftButtonDoubleClick = 515,
		/// <summary>
		/// Nonclient mouse messages, 160 to 169, are for events over the frame and caption.
		/// </summary>
		NCLeftButtonDown = 161,
		NCLeftButtonUp = 162,
		NCLeftButtonDoubleClick = 163,
		NCMiddleButtonDown = 167,
		NCMiddleButtonUp = 168,
		NCMiddleButtonDoubleClick = 169,
		NCMouseMove = 160,
		NCRightButtonDown = 164,
		NCRightButtonUp = 165,
		NCRightButtonDoubleClick = 166,
		NCMouseHover = 672,
		NCMouseLeave = 674,
		RightButtonDown = 516,
		RightButtonUp = 517,
		RightButtonDoubleClick = 518,
		MiddleButtonDown = 519,
		MiddleButtonUp = 520,
		MiddleButtonDoublClick = 521,
		MouseWheel = 522,
		MouseLeave = 675,
		Char = 258,
		SysKeyDown = 260,
		SysKeyUp = 261,
		KeyDown = 256,
		KeyUp = 257,
		Paint = 15,
		Print = 791,
		PrintClient = 792,
		FormatRange = 1081,
		EraseBkgnd = 20,
		SetText = 12,
		GetText = 13,
		GetTextLength = 14,
		/// <summary>
		/// User (1024) is the first id for application-defined messages.
		/// </summary>
		User = 1024,
		SetRedraw = 11,
		SysCommand = 274,
		GetDLGCode = 135,
		WindowPosChanging = 70,
		WindowPosChanged = 71,
		MenuSelect = 287,
		EnterMenuLoop = 529,
		ExitMenuLoop = 530,
		NCCreate = 129,
		NCDestroy = 130,
		NCCalcSize = 131,
		NCHitTest = 132,
		NCPaint = 133,
		NCActivate = 134,
		ShowWindow = 24,
		EVENT_SYSTEM_DRAGDROPSTART = 14,
		EVENT_SYSTEM_DRAGDROPEND = 15
	}
}
