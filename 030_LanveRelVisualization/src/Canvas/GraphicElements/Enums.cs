/*
 * Defines enums for button styles, focus behaviour and text box input kinds.
 */
namespace LanveRel.Visualization.Canvas.GraphicElements
{
	public enum ButtonStyles : int
	{
		Arrow = 0,
		ThreeDots = 1,
	}

	public enum FocusTypes : short
	{
		None = 0,
		DoubleClick = 1,
		SingleClick = 2,
		Disabled = 3,
		// Other names callers use.
		Editable = DoubleClick,
		IfEditable = DoubleClick,
		FocusBoth = SingleClick,
		ReadOnly = Disabled,
		Unselectable = None,
		tpNone = None,
		tpCustom = DoubleClick

	}

	public enum TextBoxType : int
	{
		String = 0,
		Integer = 1,
		Natural = 2,
		Double = 3,
		// Other names callers use.
		Text = String,
		TextInvalidable = String,
		NoBorders = String,
		NoMarkers = String,
		Number = Natural,
		Numeric = Natural,
		TextNumeric = Natural,
		SignedNumber = Integer,
		SignedFloat = Double,
		DoubleValidator = Double

	}
}
