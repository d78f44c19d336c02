namespace LanveRel.Visualization.CustomControls.CustomTree
{
	/// <summary>How nodes of a custom tree can be selected.</summary>
	public enum CustomTreeSelectionTypes
	{
		Disabled, Single, Multiple,
		// Other names callers use.
		NONE = Disabled,
		SingleSelect = Single, SingleNode = Single, FullRowSelect = Single, FullRow = Single, Normal = Single,
		Other = Single, UseInplaceEditor = Single,
		RandomMultipleNodes = Multiple
	}

	/// <summary>Which part of a node is highlighted when the mouse is over it or it is selected.</summary>
	public enum NodeHighlightType
	{
		None, TextOnly, TextAndIcon, EntireRow, UnderLine,
		// Other names callers use.
		Standard = TextOnly, Border = TextAndIcon, GradientBackground = EntireRow, HorizontalStreak = EntireRow,
		Insert = UnderLine
	}

	/// <summary>Where CustomTree.JumpTo scrolls the node to.</summary>
	public enum ShowNodeType { Top, Middle, Bottom,
	// Other names callers use.
	ScrollToCenter = Middle,
	Visible = Top,
	EnsureVisible = Top,
	Simple = Top,
	Select = Top,
	ExpandIfNeeded = Top,
	AddNodes = Top
 }

	public delegate void CustomTreeNodeHandler(object sender, CustomTreeNodeArgs e);
	public delegate void CustomTreeNodeMouseHandler(object sender, CustomTreeNodeMouseArgs e);
	public delegate void CustomTreeNodeDragHandler(object sender, CustomTreeNodeDragArgs e);
	public delegate void CustomTreeNodeCancelableHandler(object sender, CustomTreeNodeCancelableArgs e);
	public delegate void CustomTreeSelectionChangedHandler(object sender, CustomTreeSelectionChangedArgs e);
	public delegate void CancelableNodesHandler(object sender, CancelableNodesArgs e);
}
