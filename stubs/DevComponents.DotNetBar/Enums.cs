// Stand-in for DevComponents DotNetBar: enumerations.
namespace DevComponents.DotNetBar
{
    public enum eButtonColor { Orange, Office2007WithBackground, OrangeWithBackground, BlueWithBackground, BlueOrb, MagentaWithBackground, Flat }
    public enum eDotNetBarStyle { OfficeXP, Office2000, VS2005, Office2003, Office2007, Windows7, Office2010, Metro, StyleManagerControlled }
    public enum eImagePosition { Left, Right, Top, Bottom }
    public enum eButtonTextAlignment { Left, Center, Right }
    public enum eOrientation { Horizontal, Vertical }
    public enum eBorderSide { None = 0, Left = 1, Right = 2, Top = 4, Bottom = 8, All = 15 }
    public enum eBorderType { None, SingleLine, DoubleLine, Etched, Raised, Sunken, Bump, RaisedInner }
    public enum eStyleBorderType { None, Solid, Dash, Dot, DashDot, DashDotDot, Double, Etched, ThinSelar }
    public enum eStyleTextAlignment { Near, Center, Far }
    public enum eButtonStyle { Default, TextOnlyAlways, ImageAndText }
    public enum ePopupType { Menu, ToolBar, Container }
    public enum eDockSide { None, Left, Right, Top, Bottom, Document }
    public enum eItemAlignment { Near, Far, Center }
    public enum eMenuVisibility { VisibleAlways, VisibleIfRecentlyUsed }
    public enum eBarType { Toolbar, MenuBar, StatusBar, DockWindow }
    public enum eTooltipColor { Default, System, Blue, Silver, Gray, Lemon, Magenta, Green, Yellow, Office2003 }
    public enum eTabStripAlignment { Top, Bottom, Left, Right, Near = Top }
    public enum eCornerType { Inherit, Square, Rounded, Diagonal }
    public enum eBackgroundImagePosition { Stretch, Center, Tile, TopLeft, TopRight, BottomLeft, BottomRight }
    public enum eCollapseDirection { TopToBottom, BottomToTop, LeftToRight, RightToLeft }
    public enum eTitleButtonAlignment { Left, Right }
    public enum eHorizontalItemsAlignment { Left, Center, Right }
    public enum eVerticalItemsAlignment { Top, Middle, Bottom }
    public enum eMenuDropShadow { SystemDefault, Show, Hide }
    public enum ePopupAnimation { ManagerControlled, SystemDefault, None, Random, Fade, Unfold, Slide }
    public enum eTabLayoutType { FitContainer, FixedWithNavigationBox, MultilineWithNavigationBox, MultilineNoNavigationBox, SingleLine }
    public enum eTabStripStyle { Flat, Office2003, OneNote, VS2005, Office2007Document, Office2007Dock, SimulatedTheme }
    /// <summary>
    /// Only these parts exist here; DotNetBar's enumeration has many more members.
    /// </summary>
    public enum eColorSchemePart
    {
        None, BarBackground, BarBackground2, BarDockedBackground, BarDockedBorder, BarText, Border, ItemHotText, ItemPressedText, ItemText,
        PanelBackground, PanelBackground2, PanelBorder, PanelText
    }
}
namespace DevComponents.DotNetBar
{
    public enum eRenderMode { Global, Office2007, Custom, Instance }
}
