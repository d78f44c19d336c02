namespace LanveRel.Visualization.Canvas
{
	/// <summary>
	/// Appearance keys of a canvas graphic element (the element document's AppearanceType).
	/// </summary>
	public enum CCanvasGraphicElementAppearanceTypes : int
	{
		/// <summary>The element's default look (appearance key 0).</summary>
		Normal = 0,
	}
}
