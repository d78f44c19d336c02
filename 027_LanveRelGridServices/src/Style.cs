/*
 * Holds the display attributes a range format applies to matrix cells: colours, font, alignment,
 * borders, value mask and data-bar settings. Both constructors set the same defaults, and Border
 * and TextFont are created lazily on first read. Equals compares most visual attributes but not
 * the key, font or word wrap, and Clone builds a new Style through the public properties with
 * border, font and mask copied by Clone.
 */
using System;
using System.Drawing;

using Prism.Runtime.Common.Drawing.Theme;
using LanveRel.GridServices.Appearance;
using Prism.Runtime.Common.ValueMasks;

namespace LanveRel.GridServices
{
	/// <summary>
	/// Styles represent the attributes found in a rangeFormat; rangeFormats
	/// are applied to ranges in the matrix based on how the format determines
	/// itself to be applicable
	/// </summary>
	public class Style
	{
		public string Key { get { return this.key; } }
		private string key = "keyDefault";

		public enum StyleBehavior { regular, select, highlight, Fixed };

		/// <summary>
		/// Flags values combine bitwise, e.g. Numbers|DataBars is 3; All is its own bit 8, not the
		/// union of the others.
		/// </summary>
		[Flags]
		public enum StyleMode : short { None = 0, Numbers = 1, DataBars = 2, Indicators = 4, All = 8 };

		/// <summary>
		/// Defaults: centred text, a number mask with 0 decimal places, values shown, data bars and
		/// indicators hidden, and red horizontal TopLeftLight normal bars; the key stays
		/// keyDefault.
		/// </summary>
		public Style()
		{
			this.alignment = ContentAlignment.MiddleCenter;
			mask = ValueMaskFactory.GetMask(MaskCategory.Number);
			(mask as NumberMask).DecimalPlaces = 0;
			this.showValues = true;
			this.showDataBars = false;
			this.showIndicators = false;
			this.barStyle = GridServices.BarStyle.TopLeftLight;
			this.barType = GridServices.BarType.Normal;
			this.dataBarColor = Color.Red;
			this.barDirection = LayoutDirection.horizontal;

		}

		/// <summary>
		/// Same defaults as the parameterless constructor, with the given key.
		/// </summary>
		public Style(string key)
		{
			this.key = key;
			this.alignment = ContentAlignment.MiddleCenter;
			mask = ValueMaskFactory.GetMask(MaskCategory.Number);
			(mask as NumberMask).DecimalPlaces = 0;
			this.showValues = true;
			this.showDataBars = false;
			this.showIndicators = false;
			this.barStyle = GridServices.BarStyle.TopLeftLight;
			this.barType = GridServices.BarType.Normal;
			this.dataBarColor = Color.Red;
			this.barDirection = LayoutDirection.horizontal;
		}

		public enum BevelStyle
		{
			None = 0,
			Light = 1,
			Dark = 2,
			LightDark = 3
		}

		public enum TextAlignmentEnum
		{
			BottomCenter = 0,
			BottomLeft = 1,
			BottomRight = 2,
			MiddleCenter = 3,
			MiddleLeft = 4,
			MiddleRight = 5,
			TopCenter = 6,
			TopLeft = 7,
			TopRight = 8
		}

		protected Style.BevelStyle bevelStyle;
		protected Style.StyleBehavior 	behavior;
		protected IAdvancedBorder 	border;
		protected Color backColor;
		protected Font 	textFont;
		protected ContentAlignment 	alignment= ContentAlignment.MiddleCenter;
		protected bool changedBold;
		protected bool changedItalic;
		protected bool changedUnderline;
		protected bool fitToSize = true;
		protected Color foreColor;
		protected Color highlightColor;
		protected bool isreadOnly;
		protected short ident = -1;
		protected bool wordWrap;
		protected IValueMask mask;
		private bool showValues;
		private bool showDataBars;
		private bool showIndicators;
		protected Color dataBarColor;
		protected BarType barType;
		protected BarStyle barStyle;
		protected LayoutDirection barDirection;

		protected StringFormat stringFormat;

		public Style.BevelStyle Bevel
		{
			get
			{
				return this.bevelStyle;
			}

			set
			{
				this.bevelStyle = value;
			}
		}

		public ContentAlignment TextAlignment
		{
			get
			{
				return this.alignment;
			}

			set
			{
				this.alignment = value;
				// A new alignment discards the held StringFormat, so StringFormat reads null until
				// it is assigned again.
				this.stringFormat = null;
			}
		}

		public Style.StyleBehavior Behavior
		{
			get
			{
				return this.behavior;
			}

			set
			{
				this.behavior=value;
			}
		}

		public IAdvancedBorder Border
		{
			get
			{
				// Created on first read, so Equals and Clone never see a null border; assigning
				// null makes the next read create a fresh AdvancedBorder.
				if(this.border==null)
				{
					this.border = new AdvancedBorder();
				}
				return this.border;
			}

			set
			{
				this.border = value;
			}
		}

		public Color BackColor
		{
			get
			{
				return this.backColor;
			}

			set
			{
				this.backColor = value;
			}
		}

		public Color ForeColor
		{
			get
			{
				return this.foreColor;
			}

			set
			{
				this.foreColor = value;
			}
		}

		public Color HighlightColor
		{
			get
			{
				return this.highlightColor;
			}

			set
			{
				this.highlightColor = value;
			}
		}

		public Font TextFont
		{
			get
			{
				// The first read builds a font from DEFAULT_FONT_FAMILY_NAME and DEFAULT_FONT_SIZE
				// without touching the flags. Each later read copies the font's Bold, Italic and
				// Underline into the Changed flags, so a ChangedBold set to true is reset to false
				// on the next read if the font is not bold.
				if(this.textFont==null)
				{
					this.textFont = new System.Drawing.Font(Style.DEFAULT_FONT_FAMILY_NAME,Style.DEFAULT_FONT_SIZE);
				}
				else
				{
					this.changedBold = this.textFont.Bold;
					this.changedItalic = this.textFont.Italic;
					this.changedUnderline = this.textFont.Underline;
				}
				return this.textFont;
			}

			set
			{
				if(this.textFont!=value)
				{
					this.textFont = value;
				}
			}
		}

		public bool ChangedItalic
		{
			get
			{
				return this.changedItalic;
			}

			set
			{
				this.changedItalic = value;
			}
		}

		public bool ChangedBold
		{
			get
			{
				return this.changedBold;
			}

			set
			{
				this.changedBold = value;
			}
		}

		public bool ChangedUnderline
		{
			get
			{
				return this.changedUnderline;
			}

			set
			{
				this.changedUnderline = value;
			}
		}

		public bool WordWrap
		{
			get
			{
				return this.wordWrap;
			}

			set
			{
				this.wordWrap = value;
			}
		}

		public short Ident
		{
			get
			{
				return this.ident;
			}

			set
			{
				this.ident = value;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return this.isreadOnly;
			}

			set
			{
				this.isreadOnly = value;
			}
		}

		public bool FitToSize
		{
			get
			{
				return this.fitToSize;
			}

			set
			{
				this.fitToSize = value;
			}
		}

		public IValueMask Mask
		{
			get
			{
				return this.mask;
			}

			set
			{
				this.mask = value;
			}
		}

		public bool ShowValues
		{
			get
			{
				return this.showValues;
			}

			set
			{
				this.showValues = value;
			}
		}

		public bool ShowDataBars
		{
			get
			{
				return this.showDataBars;
			}

			set
			{
				this.showDataBars = value;
			}
		}

		public bool ShowIndicators
		{
			get
			{
				return this.showIndicators;
			}

			set
			{
				this.showIndicators = value;
			}
		}

		public Color DataBarColor
		{
			get
			{
				return this.dataBarColor;
			}

			set
			{
				this.dataBarColor = value;
			}
		}

		public BarStyle BarStyle
		{
			get
			{
				return this.barStyle;
			}

			set
			{
				this.barStyle = value;
			}
		}

		public BarType BarType
		{
			get
			{
				return this.barType;
			}

			set
			{
				this.barType = value;
			}
		}

		public LayoutDirection BarDirection
		{
			get
			{
				return this.barDirection;
			}

			set
			{
				this.barDirection = value;
			}
		}

		/// <summary>
		/// Defaults to true; TableDefaultStyle sets it to false.
		/// </summary>
		protected bool grouped = true;
		public bool Grouped
		{
			get { return this.grouped; }
			set { this.grouped = value; }
		}

		/// <summary>
		/// Shrinks a rectangle by the horizontal margin on left and right and the vertical margin
		/// on top and bottom. E.g. (10,20,100,30) gives (16,21,88,28); widths under 12 or heights
		/// under 2 come out negative.
		/// </summary>
		public static Rectangle GenerateMarginalBorderRect(Rectangle rect)
		{
			Point loc = new Point(rect.X + Style.HMARGIN_BETWEEN_BORDER_CELLBODY,rect.Y + Style.VMARGIN_BETWEEN_BORDER_CELLBODY);
			Size sz = new Size(rect.Width - (2 * Style.HMARGIN_BETWEEN_BORDER_CELLBODY), rect.Height - (2 * Style.VMARGIN_BETWEEN_BORDER_CELLBODY));
			return new Rectangle(loc,sz);
		}

		/// <summary>
		/// Static and writable: a change affects fonts created lazily afterwards, not fonts that
		/// already exist.
		/// </summary>
		public static string DEFAULT_FONT_FAMILY_NAME = "Tahoma";

		public static int DEFAULT_FONT_SIZE = 9;
		/// <summary>
		/// The number of pixels between the cellBody rectangle and the borders
		/// </summary>
		public const int HMARGIN_BETWEEN_BORDER_CELLBODY = 6;
		/// <summary>
		/// Vertical counterpart of the horizontal margin, applied to top and bottom by
		/// GenerateMarginalBorderRect.
		/// </summary>
		public const int VMARGIN_BETWEEN_BORDER_CELLBODY = 1;

		public System.Drawing.StringFormat StringFormat
		{
			get
			{
				return this.stringFormat;
			}
			set
			{
				this.stringFormat = value;
			}
		}

		/// <summary>
		/// A non-Style argument, null included, falls back to object.Equals. Key, font, Changed
		/// flags, word wrap and StringFormat are not compared, so styles with different keys can be
		/// equal. Border is read through the property on both sides, creating borders where
		/// missing, and Mask.Equals needs the other style's mask to be non-null.
		/// </summary>
		public override bool Equals(object obj)
		{
			bool retVal = false;
			if (obj is Style)
			{
				Style obStyle = obj as Style;
				if (obStyle.TextAlignment.Equals(this.alignment) &&
					obStyle.backColor.Equals(this.backColor) &&
					obStyle.BarDirection.Equals(this.barDirection) &&
					obStyle.BarStyle.Equals(this.barStyle) &&
					obStyle.BarType.Equals(this.barType) &&
					obStyle.Behavior.Equals(this.behavior) &&
					obStyle.Bevel.Equals(this.bevelStyle) &&
					obStyle.Border.Equals(this.Border) &&
					obStyle.DataBarColor.Equals(this.dataBarColor) &&
					obStyle.FitToSize.Equals(this.fitToSize) &&
					obStyle.ForeColor.Equals(this.foreColor) &&
					obStyle.Grouped.Equals(this.grouped) &&
					obStyle.HighlightColor.Equals(this.highlightColor) &&
					obStyle.Ident.Equals(this.ident) &&
					obStyle.IsReadOnly.Equals(this.isreadOnly) &&
					obStyle.Mask.Equals(this.mask) &&
					obStyle.ShowDataBars.Equals(this.showDataBars) &&
					obStyle.ShowIndicators.Equals(this.showIndicators) &&
					obStyle.ShowValues.Equals(this.showValues) &&
					obStyle.TextAlignment.Equals(this.TextAlignment)
					)
				{
					retVal = true;
				}
			}
			else
			{
				return base.Equals(obj);
			}
			return retVal;

		}

		/// <summary>
		/// The copy is always a plain Style with the same key, even when this is a subclass, and
		/// StringFormat is not carried over.
		/// </summary>
		public object Clone()
		{

			Style retVal = new Style(this.key);

			retVal.BackColor = this.backColor;
			retVal.Border = this.Border.Clone() as IAdvancedBorder;
			// Reading TextFont here refreshes the Changed flags from the font before the next
			// three lines copy them.
			retVal.TextFont = this.TextFont.Clone() as Font;
			retVal.ChangedBold = this.ChangedBold;
			retVal.ChangedItalic = this.ChangedItalic;
			retVal.ChangedUnderline = this.ChangedUnderline;
			retVal.FitToSize = this.FitToSize;
			retVal.Ident = this.Ident;
			retVal.ForeColor = this.ForeColor;
			retVal.HighlightColor = this.HighlightColor;
			retVal.WordWrap = this.WordWrap;
			retVal.BarType = this.BarType;
			retVal.BarDirection = this.BarDirection;
			retVal.BarStyle = this.BarStyle;
			retVal.DataBarColor = this.DataBarColor;
			retVal.Grouped = this.Grouped;
			retVal.TextAlignment = this.TextAlignment;
			// Mask has to be non-null, since Clone is called on it.
			retVal.Mask = this.Mask.Clone() as IValueMask;
			retVal.ShowDataBars = this.ShowDataBars;
			retVal.ShowValues = this.ShowValues;
			retVal.ShowIndicators = this.ShowIndicators;
			retVal.Behavior = this.Behavior;
			retVal.Bevel = this.Bevel;
			retVal.IsReadOnly = this.IsReadOnly;

			return retVal;
		}

	}
}
