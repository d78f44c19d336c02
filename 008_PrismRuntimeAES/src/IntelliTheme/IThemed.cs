/*
 * Defines the bit-flag sets a themed element uses to report its font, border and body color
 * definitions, plus the enums for definition kind and line style, and the IThemed contract that
 * exposes those flags with its Theme and theme root. Each flag enum gives every real definition
 * its own bit and adds an All mask. Alias names share a base member's value, so they add no bits
 * and compare equal to that member.
 */
using System;
using Prism.Runtime.AES.Documents;

namespace Prism.Runtime.AES.IntelliTheme
{
	/// <summary>
	/// Seven single-bit members run from 0x01 to 0x40, and All is their sum: 1+2+4+8+16+32+64 = 127
	/// = 0x7F. Text forms are not stable keys. Formatting a value that several names share may give
	/// any of those names, and parsing an alias such as Input yields Textbox.
	/// </summary>
	[Flags]
	public enum ThemeFontDefs : uint 
	{
		None		= 0x00000000,
		WidgetHeader= 0x00000001,
		Header		= 0x00000002,
        Textbox     = 0x00000004,
        RichEdit    = 0x00000008,
        Combo       = 0x00000010,
        Label       = 0x00000020,
        Button      = 0x00000040,
		All			= 0x0000007F,
		// Other names callers use; the combo widgets' fonts (a date combo's Default too) are Combo,
		// a widget's title font is its WidgetHeader, a text button's font its Button.
		AnalyticalPaneDefaultFont = Label,
		CAPTION = WidgetHeader,
		CHART_TITLES = WidgetHeader,
		ComboRangeLabelFont = Combo,
		Content = Label,
		ContextCombo_Font = Combo,
		DateTimeWidgetDate = Combo,
		Default = Combo,
		DefaultFont = Label,
		HeaderFontDef = Header,
		HeaderForecolor = Header,
		IndexButtonGroupButtonClient = Button,
		Input = Textbox,
		MemberItem = Label,
		MenuCommand = Button,
		NONE = None,
		OptionListItemsEditor = Combo,
		TextButton = Button,
		Title = Header,
		WidgetTitle = Header,
		ContentFont = Label,
		ExpMemberList = Combo,
		GridLabel = WidgetHeader,
		Normal = Button,
		SelectorControlText = Combo
	}


	/// <summary>
	/// Plain numbered kinds, not flags. The lowercase names equal the first three members, and
	/// Custom has no second name.
	/// </summary>
	public enum ThemeDefTypes : int
	{
		BorderDef		= 0,
		FontDef			= 1,
		BodyColorDef	= 2,
        Custom          = 3,
		border = BorderDef, font = FontDef, backgroundColor = BodyColorDef
	}

	/// <summary>
	/// The eleven flags sit high, from 0x00080000 to 0x40000000, with 0x20000000 unused. All is
	/// 0x7FFFFFFF, every bit below bit 31, so it also sets bits no member uses. OR-ing all eleven
	/// flags gives only 0x5FF80000, which is not equal to All.
	/// </summary>
	[Flags]
	public enum ThemeBorderDefs : uint 
	{
        None        = 0x00000000,
        Button      = 0x00080000,
        Textbox     = 0x00100000,
        Combo       = 0x00200000,
        List        = 0x00400000,
        Chart       = 0x00800000,
        Pivot       = 0x01000000,
        Panel       = 0x02000000,
        Label       = 0x04000000,
        Widget      = 0x08000000,
        Page        = 0x10000000,
        RichEdit    = 0x40000000,
        All         = 0x7FFFFFFF,
        // Other names callers use.
        Appearance = Chart,
        AxisTickMark = Chart,
        BORDER_LEFT = Panel,
        BORDER_TOP = Panel,
        BodyControls = Combo,
        BorderWidgetFocus = Widget,
        CanvasBorder = Page,
        Canvas_Content = Page,
        CellLine = Pivot,
        Cells_Decoration_2 = Pivot,
        Cells_Outline = Pivot,
        ChartBorder = Chart,
        CollarInner = Pivot,
        CollarOuter = Pivot,
        ContextCombo_Border = Combo,
        ControlBody = Combo,
        CornersDiameter = Pivot,
        CornersRounding = Pivot,
        DefaultContext = Combo,
        DefaultLeft = Combo,
        Demarcated = Panel,
        DimensionColor = Pivot,
        DomainBorderOuterColor = Panel,
        DomainBorderOuterThickness = Panel,
        ElementBorder = Panel,
        FieldOuterBorders = Textbox,
        FocusSearchBoxBorderDef = Textbox,
        GridLines = Chart,
        Input = Textbox,
        Left = Chart,
        Normal = Panel,
        OpacityFaint = Combo,
        OuterBorders = Panel,
        Output_Border = Combo,
        PanelBorder = Panel,
        Placeholder = Pivot,
        Right = Chart,
        SearchBoxBorderDef = Textbox,
        TextBox = Textbox,
        TextButton = Button,
        TextButtonShadow = Button,
        TextButton_Border = Button,
        TextButton_BorderOnSelect = Button,
        ValueBorderColor = Pivot,
        Visualization = Panel,
        WidgetDashedBorder = Panel,
        WidgetThickBorder = Panel,
        Active = Button,
        BorderLeft = Panel,
        BorderLocalKind1 = Panel,
        BorderMixedColor = Panel,
        BorderStyleDefault = Panel,
        Bottom = Pivot,
        ContentBorder = Panel,
        SelectorControlText = Combo,
        WidgetBorder = Widget,
        WidgetMemberList = Combo


	}

	/// <summary>
	/// All is 0x67DF, exactly the OR of the twelve flags (0xDF + 0x700 + 0x6000), skipping 0x20,
	/// 0x800 and 0x1000. Shared names differ in value from the font enum: Label is 0x04 here but
	/// 0x20 there, and Textbox is 0x400 here but 0x04 there. Convert between the two enums by name,
	/// not by number.
	/// </summary>
	[Flags]
	public enum ThemeBodyColorDefs : uint 
	{
		None		= 0x00000000,
		WidgetHeader= 0x00000001,
		Header		= 0x00000002,
		Label		= 0x00000004,
		RichEdit	= 0x00000008,
		Combo		= 0x00000010,
		Button		= 0x00000040,
		Panel		= 0x00000080,

		Grid		= 0x00000100,
		Chart		= 0x00000200,
		Textbox		= 0x00000400,
		Page		= 0x00002000,
		Document	= 0x00004000,

		All			= 0x000067DF,
		// Other names callers use: a widget's body is its Panel and its title its WidgetHeader, a
		// combo's body its Combo, a chart's its Chart, a text button's its Button; a sheet, the
		// theme root, has them all.
		AnalyticalPaneBody = Panel,
		BackColor = Panel,
		BackNormal = Document,
		BackgroundColor = Chart,
		Body = Panel,
		BodyColor = Panel,
		Body_Background = Document,
		CanvasBodyColor = Page,
		ChartBackground = Chart,
		Content = Panel,
		ContentBoxNoRecords = Panel,
		ContextCombo_BodyColor = Combo,
		ControlBorder = Panel,
		ControlColor = Panel,
		Control_Fill = Panel,
		Default = Combo,
		DocumentPage = Page,
		DomainBodyColor = Panel,
		DropDownControl = Combo,
		ElementBack = Panel,
		ElementFrameColor = Panel,
		FocusSearchBoxBodyDef = Textbox,
		Gridlines = Grid,
		HEADERS = Header,
		IndexButtonGroupButtonClient = Button,
		InputBackColor = Combo,
		MAIN = Document,
		Main = Panel,
		ODEdit = Chart,
		PageBackground = Page,
		PanelBorderColor = Panel,
		Placeholder = Panel,
		/// <summary>
		/// Preview is the whole All mask, so a flag test for Preview passes only when all twelve
		/// bits are set.
		/// </summary>
		Preview = All,
		SearchBoxBodyDef = Textbox,
		Sheet = Panel,
		TextBoxBackNormal = Textbox,
		TextButton = Button,
		Widget = Panel,
		WidgetHeaderBackground = WidgetHeader,
		WidgetTreeColor = Panel,
		ContentBackground = Document,
		ExpMemberList = Combo,
		Foreground = Button,
		GridHeading = WidgetHeader,
		MainColor = Panel,
		SelectorControlText = Combo,
		TitleBarBodyBackground = WidgetHeader
	}

    /// <summary>
    /// Plain numbered styles, not flags; a default-initialized value is 0, which is None.
    /// </summary>
    public enum LineStyle : int
    {
        None = 0,
        Solid = 1,
        Dash = 2,
        DashDot = 3
    }
	
	/// <summary>
	/// Each definition property returns a flags value that may combine several members with bitwise
	/// OR, where zero is None. IsThemeRoot and ThemeRoot expose the theme root as a flag and as an
	/// IThemed.
	/// </summary>
	public interface IThemed : IContext
	{
		void CreateCustomDefinitions(CustomDefinitions defs);

		Theme    Theme { get; set; }

		ThemeFontDefs		FontDefs		{ get; }
		ThemeBodyColorDefs	BodyColorDefs	{ get; }		
		ThemeBorderDefs		BorderDefs		{ get; }
        
		bool IsThemeRoot { get; }
		IThemed ThemeRoot { get; }

    }
}
