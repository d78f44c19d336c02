namespace LanveRel.Visualization.Canvas.Layers
{
	/// <summary>Side of the owner a custom gradient is attached to.</summary>
	public enum CustomGradientAllignment { Top, Left, Right, Bottom }

	/// <summary>Sign of the sine curve that shapes a SinGradient.</summary>
	public enum SinGradientType { SinPos, SinNeg }

	/// <summary>Shadow painted under a shape based layer.</summary>
	public enum ShadowType { Solid, Gradient }
}
