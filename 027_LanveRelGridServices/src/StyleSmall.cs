using System;
using System.Drawing;
using Prism.Runtime.Common.ValueMasks;
using LanveRel.GridServices.Appearance;


namespace LanveRel.GridServices
{
	/// <summary>
	/// smaill version of Style, contains the same information
	/// except the font is required (for performance issues) and
	/// the name attribute is gone.
	/// </summary>
	public sealed class StyleSmall
    {
		//public fields for performance and since
		//we want no get/set methods
        [Obsolete]
		public string FontName = "arial";
        [Obsolete]
		public float FontSize = 8.25f;
		/// <summary>
		/// BackColor and ForeColor have no initializer, so they stay Color.Empty until a caller
		/// sets them.
		/// </summary>
		public Color BackColor;
		public Color ForeColor;
        [Obsolete]
		public ContentAlignment TextAlignment = ContentAlignment.BottomLeft;
		/// <summary>
		/// TextFont starts out null; nothing in this class builds it from FontName and FontSize.
		/// </summary>
		public Font TextFont;
		public FontStyle FontStyle;
		public bool ChangedBold;
		public bool ChangedItalic;
		public bool ChangedUnderline;
		public bool ShowDataBars;
		public BarStyle BarStyle;
		public MaskCategory MaskCategory;
		public RangeFormatModification Modifications;
		/// <summary>
		/// A null value means no participating ranges have been assigned.
		/// </summary>
		public MatrixRangeCollection ParticipatingRanges;
        [Obsolete]
        public bool Grouped = true;
		public int Rank;
        [Obsolete]
        public ContentAlignment Alignment = ContentAlignment.MiddleCenter;
		public IAdvancedBorder Border;

	}


}
