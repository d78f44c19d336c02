/*
 * Defines small enums shared across canvas code, each with an explicit underlying type and value.
 * AnchorType and ScaleType are [Flags] bit sets whose single bits can be combined; the rest are
 * plain choices. Several enums add alias members that reuse an existing value. Two such names
 * compare equal, and one switch cannot list both as separate cases.
 */
using System;

namespace LanveRel.Visualization.Canvas.Common
{
	/// <summary>
	/// Top, Bottom, Left and Right are the bits 1, 2, 4 and 8, and the composites are their OR:
	/// TopLeft = 1 | 4 = 5, TopBottom = 1 | 2 = 3, All = 15, and ANY is All.
	/// </summary>
	[Flags]
	public enum AnchorType : short
	{
		None = 0,
		Top = 1,
		Bottom = 2,
		Left = 4,
		Right = 8,
		TopLeft = 5,
		TopRight = 9,
		BottomLeft = 6,
		BottomRight = 10,
		All = 15,
		TopBottom = 3,
		ANY = All,
		// Other names callers use.
		Center = None

	}

	public enum ArrowType : short
	{
		Up = 0,
		Down = 1,
		Left = 2,
		Right = 3,
	}

	public enum AxisOrientation : short
	{
		Horizontal = 0,
		Vertical = 1,
	}

	public enum ButtonNotifyType : short
	{
		OnMouseDown = 0,
		OnMouseUp = 1,
	}

	public enum CheckMethods : int
	{
		CheckChildren = 0,
		SingleCheck = 1,
	}

	public enum ComboArrowType : byte
	{
		PrismSimpleArrow = 0,
		Windows = 1,
		None = 2,
		// Other names callers use.
		RightCustom = None,
		ThreeDeeWithWedge = Windows

	}

	public enum EndPointTypes : byte
	{
		StartPoint = 0,
		EndPoint = 1,
		/// <summary>
		/// Start, Source and Begin equal StartPoint (0), and End and Dest equal EndPoint (1), so
		/// the enum has only two distinct values.
		/// </summary>
		Start = StartPoint,
		End = EndPoint,
		// Other names callers use.
		Source = StartPoint,
		Dest = EndPoint,
		Begin = StartPoint


	}

	public enum PopupType : short
	{
		ComboPopup = 0,
		SubCanvas = 1,
	}

	public enum SIElementType : short
	{
		SITree = 0,
		SIComboContainer = 1,
		SIHiddenCombo = 2,
		SIGraphicCombo = 3,
		// Other names callers use.
		Column = SIComboContainer,
		User = SIComboContainer,
		UserElement = SIComboContainer,
		Text = SIComboContainer


	}

	/// <summary>
	/// Uses the same bit layout as AnchorType (Up 1, Down 2, Left 4, Right 8), so sides combine;
	/// for example Up | Left = 5.
	/// </summary>
	[Flags]
	public enum ScaleType : short
	{
		None = 0,
		Up = 1,
		Down = 2,
		Left = 4,
		Right = 8,
		// Scaler names the vertical sides Top and Bottom, CanvasGrid uses upper-case names
		Top = Up,
		Bottom = Down,
		TOP = Up,
		BOTTOM = Down,
		LEFT = Left,
		RIGHT = Right,
	}

	public enum ScrollBarChangeType : short
	{
		Added = 0,
		Removed = 1,
	}

	public enum ScrollBarType : short
	{
		Horizontal = 0,
		Vertical = 1,
		None = 2,
	}

	public enum SelectionChangedType : short
	{
		Add = 0,
		Remove = 1,
		Change = 2,
		Clear = 3,
		// Other names callers use.
		Select = Add

	}

	public enum TextAllignment : short
	{
		Left = 0,
		Center = 1,
		Right = 2,
	}
}
