/*
 * Holds one tooltip's content, placement and switching rules, and builds the markup strings that
 * make up its text. The constructor wraps the given text in themed body font tags, using the same
 * static Append helpers that callers use to compose richer text. Each text helper rewrites '<' as
 * '&lt;' before appending, so a literal '<' is not read as the start of a tag. Placement has a
 * primary and an "other" location and alignment, and the internal IsUsingOther flags choose which
 * alignment the Actual properties return. Colors come from the tooltip type and the current theme,
 * and three optional delegates can veto a switch or an immediate show.
 */
using System;
using System.Drawing;
using System.Text;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;

namespace Prism.Runtime.Common.Controls
{
	/// <summary>
	/// Holds the content and display settings of a tooltip and provides its themed colors.
	/// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class TooltipData
    {
        private bool _drawShadow = true;
        private bool _supportSwitch = true;
        private TooltipType _tooltipType = TooltipType.Def;
        /// <summary>
        /// Starts at DrawingConstants.MinPoint, the same value the other location starts at.
        /// </summary>
        private Point _location = Prism.Runtime.Common.Drawing.DrawingConstants.MinPoint;
        /// <summary>
        /// Color.Empty is the sentinel that makes GetBorderColor derive the color from the tooltip
        /// type. Any other value, even Color.Transparent, is returned as is.
        /// </summary>
        private Color _borderColor = Color.Empty;
        private int _borderWidth = 2;
        private int _maxWidth = -1;
        private string _bodyText = string.Empty;
        private string _titleText = string.Empty;

        /// <summary>
        /// Handlers receive the tooltip shown earlier or being left as a, and the one taking its
        /// place as b. The three Can methods below pass their arguments in this order.
        /// </summary>
        public delegate bool ToolTipBoolResultHandler(TooltipData a, TooltipData b);
        private ToolTipBoolResultHandler _canSwitchTo;
        private ToolTipBoolResultHandler _canSwitchFrom;
        private ToolTipBoolResultHandler _canShowImmidateAfter;
        /// <summary>
        /// When set by the owning tooltip code, the Actual alignment properties return the Other
        /// alignment for that axis instead of the primary one.
        /// </summary>
        private bool _isUsingOtherVerticalLocation;
        private bool _isUsingOtherHorizontalLocation;
        #region Private Data

        private bool _allowMouseOver;
        private TooltipVerticalAlignment _vAlign;
        private TooltipHorizontallAlignment _hAlign;
        private int _autoHideInterval;
        private object _source;
        private Image _bodyImage;
        private TooltipVerticalAlignment _otherVAlign;
        private TooltipHorizontallAlignment _otherHAlign;
        private Point _otherLocation = Prism.Runtime.Common.Drawing.DrawingConstants.MinPoint;
        /// <summary>
        /// Back reference to the tooltip that currently shows this data; IsVisible and Clone read
        /// it.
        /// </summary>
        private PrismTooltip _host;

        /// <summary>
        /// Checks the body text with VerifyNotNull, then stores it wrapped by AppendBodyStart and
        /// AppendBodyEnd. Unlike AppendBodyText, it does not escape '&lt;', so markup built with
        /// the static helpers survives. For "Hi" under the Blue theme, the stored text is &lt;font
        /// color="#2A2A2A" size="8"&gt;Hi&lt;/font&gt;.
        /// </summary>
        public TooltipData(string bodyText)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(bodyText, "bodyText");

            StringBuilder b = new StringBuilder();
            AppendBodyStart(b);
            b.Append(bodyText);
            AppendBodyEnd(b);
            _bodyText = b.ToString();
        }

        /// <summary>
        /// The image is stored as given, and null is accepted.
        /// </summary>
        public TooltipData(string bodyText, Image bodyImage) : this(bodyText)
        {
            _bodyImage = bodyImage;
        }

        #endregion

        #region Public Properties

        internal bool IsUsingOtherVerticalLocation
        {
            get { return _isUsingOtherVerticalLocation;}
            set{ _isUsingOtherVerticalLocation = value;}
        }
        internal bool IsUsingOtherHorizontalLocation
        {
            get { return _isUsingOtherHorizontalLocation; }
            set { _isUsingOtherHorizontalLocation = value; }
        }
        /// <summary>
        /// Returns the other alignment while IsUsingOtherHorizontalLocation is true, and the
        /// primary HorizontalAlignment otherwise. The vertical property below follows the same
        /// rule.
        /// </summary>
        internal TooltipHorizontallAlignment ActualHorizontalAlignment
        {
            get
            {
                if(_isUsingOtherHorizontalLocation)
                {
                    return _otherHAlign;
                }
                else
                    return _hAlign;
            }
        }

        internal TooltipVerticalAlignment ActualVerticalAlignment
        {
            get
            {
                if (_isUsingOtherVerticalLocation)
                {
                    return _otherVAlign;
                }
                return _vAlign;
            }
        }


        public bool IsVisible
        {
            // True only while a host is attached, the host's current data is this exact instance,
            // and the host reports its tooltip as visible. A clone copies the host reference but
            // reads false, because the host holds a different instance.
            get { return (_host != null && _host.TooltipData == this && _host.TooltipVisible); }
        }

        /// <summary>
        /// If true, the tooltip is drawn with a shadow
        /// </summary>
        public bool DrawShadow
        {
            get { return _drawShadow; }
            set { _drawShadow = value; }
        }

        /// <summary>
        /// Gets or sets the border color of the tooltip. If Color.Empty, this value is determined by the TooltipType.
        /// </summary>
        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }

        /// <summary>
        /// Gets or sets the border width of the tooltip.
        /// </summary>
        public int BorderWidth
        {
            get { return _borderWidth; }
            set { _borderWidth = value; }
        }

        /// <summary>
        /// Gets or sets the maximum width of the tooltip, if -1, tooltip will grow to the size it needs to be.
        /// </summary>
        public int MaxWidth
        {
            get { return _maxWidth; }
            set { _maxWidth = value; }
        }        
        
        /// <summary>
        /// Gets the PrismTooltip object associated with this data. If null, this data object is not currently in use by a tooltip
        /// </summary>
        internal PrismTooltip Host
        {
            get { return _host; }
            set { _host = value; }
        }

        /// <summary>
        /// This attribute specifies the upper left corner from which tooltip shows.
        /// </summary>
        public Point OtherLocation
        {
            get { return _otherLocation; }
            set { _otherLocation = value; }
        }

        /// <summary>
        /// This attribute specifies the horizontal alignement of the tooltip as related to the Tooltip Location.
        /// </summary>
        public TooltipHorizontallAlignment OtherHorizontalAlignment
        {
            get { return _otherHAlign; }
            set { _otherHAlign = value; }
        }

        /// <summary>
        /// This attribute specifies the vertical alignement of the tooltip as related to the Tooltip Location.
        /// </summary>
        public TooltipVerticalAlignment OtherVertialAlignment
        {
            get { return _otherVAlign; }
            set { _otherVAlign = value; }
        }

        /// <summary>
        /// The point the tooltip will be shown at.
        /// </summary>
        public Point Location
        {
            get { return _location; }
            set { _location = value; }
        }

        /// <summary>
        /// True to support switching to or from this data object
        /// </summary>
        public bool SupportSwitch
        {
            get { return _supportSwitch; }
            set { _supportSwitch = value; }
        }

        public bool AllowMouseOver
        {
            get { return _allowMouseOver; }
            set { _allowMouseOver = value; }
        }

        /// <summary>
        /// Gets or sets the source control the tooltip was attached to
        /// </summary>
        public object Source
        {
            get { return _source; }
            set { _source = value; }
        }

        /// <summary>
        /// This attribute specifies the horizontal alignement of the tooltip as related to the Tooltip Location.
        /// </summary>
        public TooltipHorizontallAlignment HorizontalAlignment
        {
            get { return _hAlign; }
            set { _hAlign = value; }
        }

        /// <summary>
        /// This attribute specifies the vertical alignement of the tooltip as related to the tooltip location.
        /// </summary>
        public TooltipVerticalAlignment VerticalAlignment
        {
            get { return _vAlign; }
            set { _vAlign = value; }
        }

        /// <summary>
        /// The number of milliseconds after which the tooltip hides itself.
        /// </summary>
        public int AutoHideInterval
        {
            get { return _autoHideInterval; }
            set { _autoHideInterval = value; }
        }

        public TooltipType TooltipType
        {
            get { return _tooltipType; }
            set { _tooltipType = value; }
        }

        public Image BodyImage
        {
            get { return _bodyImage; }
            set { _bodyImage = value; }
        }

        public string BodyText
        {
            get { return _bodyText; }
            set { _bodyText = value; }
        }

        public string TitleText
        {
            get { return _titleText; }
            set { _titleText = value; }
        }

        public bool ShowTitle
        {
            // Any non-empty title counts, including one made only of whitespace.
            get { return (!String.IsNullOrEmpty(_titleText)); }
        }

        /// <summary>
        /// An explicit BorderColor wins. Otherwise only Neg (dark red) and Pos (dark green) differ.
        /// Def under any theme, White and any other type all end at CColors.ControlDark, and the
        /// Def branch reaches it for an unlisted theme through the break and the final return.
        /// </summary>
        public Color GetBorderColor()
        {
            if (_borderColor != Color.Empty)
            {
                return _borderColor;
            }

            switch (_tooltipType)
            {
                case TooltipType.Def:
                {
                    switch (ThemedColors.CurrentTheme)
                    {
                        #region Black

                        case ThemeColor.Black:
                            {
                                return CColors.ControlDark;
                            }
                        #endregion
                        #region Blue
                        case ThemeColor.Blue:
                            {
                                return CColors.ControlDark;
                            }
                        #endregion
                        #region Silver
                        case ThemeColor.Silver:
                            {
                                return CColors.ControlDark;
                            }
                        #endregion
                    }
                    break; 
                }

                case TooltipType.Neg:
                    {
                        return Color.DarkRed;
                    }
                case TooltipType.Pos:
                    {
                        return Color.DarkGreen;
                    }
                case TooltipType.White:
                    {
                        return CColors.ControlDark;
                    }
            }
            return CColors.ControlDark;
        }

        /// <summary>
        /// Builds a new two-entry array on each call, so callers may change it. Every branch gives
        /// entry 0 alpha 220 and entry 1 alpha 160. Def uses the same pair for all three listed
        /// themes, and for any other theme both entries stay default(Color), which is Color.Empty.
        /// White and any unlisted type fall through to the white-and-silver pair.
        /// </summary>
        public Color[] GetBackgroundColors()
        {
            Color[] colors = new Color[2];
            switch (_tooltipType)
            {
                case TooltipType.Def:
                    {
                        switch (ThemedColors.CurrentTheme)
                        {
                            #region Black

                            case ThemeColor.Black:
                                {
                                    colors[0] = Color.FromArgb(220, 250, 227, 185);
                                    colors[1] = Color.FromArgb(160, 255, 211, 129);
                                    break;
                                }

                            #endregion
                            #region Blue

                            case ThemeColor.Blue:
                                {
                                    colors[0] = Color.FromArgb(220, 250, 227, 185);
                                    colors[1] = Color.FromArgb(160, 255, 211, 129);
                                    break;
                                }

                            #endregion
                            #region Silver

                            case ThemeColor.Silver:
                                {
                                    colors[0] = Color.FromArgb(220, 250, 227, 185);
                                    colors[1] = Color.FromArgb(160, 255, 211, 129);
                                    break;
                                }

                            #endregion
                        }
                        break;
                    }
                case TooltipType.Neg:
                    {
                        colors[0] = Color.FromArgb(220, 255, 150, 148);
                        colors[1] = Color.FromArgb(160, 255, 97, 99);
                        break;
                    }
                case TooltipType.Pos:
                    {
                        colors[0] = Color.FromArgb(220, 202, 250, 170);
                        colors[1] = Color.FromArgb(160, 172, 248, 122);
                        break;
                    }
                case TooltipType.White:
                default:
                    {
                    colors[0] = Color.FromArgb(220, Color.White);
                    colors[1] = Color.FromArgb(160, Color.Silver);
                        break;
                    }
            }
            return colors;
        }

        public ToolTipBoolResultHandler CanSwitchToCustomHandler
        {
            get { return _canSwitchTo; }
            set { _canSwitchTo = value; }
        }

        public ToolTipBoolResultHandler CanSwitchFromCustomHandler
        {
            get { return _canSwitchFrom; }
            set { _canSwitchFrom = value; }
        }

        public ToolTipBoolResultHandler CanShowImmidateAfterCustomHandler
        {
            get { return _canShowImmidateAfter; }
            set { _canShowImmidateAfter = value; }
        }
 
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Calls the custom handler as (data, this), where data is the tooltip shown before this
        /// one. Without a handler the answer is true. SupportSwitch is not consulted here, unlike
        /// in the two switch checks.
        /// </summary>
        public virtual bool CanShowImmidiateAfter(TooltipData data)
        {
            bool result = true;
            if (_canShowImmidateAfter != null)
            {
                result = _canShowImmidateAfter(data, this);
            }
            return result;
        }

        /// <summary>
        /// The handler is called as (this, data) for a switch from this tooltip to data. It runs
        /// even when SupportSwitch is false, and in that case its result is ignored and false is
        /// returned. With no handler and SupportSwitch true, the result is true.
        /// </summary>
        public virtual bool CanSwitchTo(TooltipData data)
        {
            bool result = true;
            if (_canSwitchTo != null)
            {
                result = _canSwitchTo(this, data);
            }

            if (SupportSwitch == false)
            {
                return false;
            }

            return result;
        }

        /// <summary>
        /// Mirrors CanSwitchTo for a switch from data to this tooltip. The handler arguments are
        /// (data, this), and SupportSwitch false forces false after the handler has run.
        /// </summary>
        public virtual bool CanSwitchFrom(TooltipData data)
        {
            bool result = true;
            if (_canSwitchFrom != null)
            {
                result = _canSwitchFrom(data, this);
            }

            if (SupportSwitch == false)
            {
                return false;
            }

            return result;
        }

        /// <summary>
        /// Makes a shallow copy: the image, source, host and handler delegates are shared with the
        /// original, not duplicated. Fields not assigned here, such as the title text, border color
        /// and width, max width and shadow flag, keep their initializer defaults in the copy.
        /// </summary>
        public virtual TooltipData Clone()
        {
            TooltipData data = new TooltipData(_bodyText, _bodyImage);
            data._allowMouseOver = this._allowMouseOver;
            data._autoHideInterval = this._autoHideInterval;
            data._canShowImmidateAfter = this._canShowImmidateAfter;
            data._canSwitchFrom = this._canSwitchFrom;
            data._canSwitchTo = this._canSwitchTo;
            data._hAlign = this._hAlign;
            data._host = this._host;
            data._isUsingOtherHorizontalLocation = this._isUsingOtherHorizontalLocation;
            data._isUsingOtherVerticalLocation = this._isUsingOtherVerticalLocation;
            data._location = this._location;
            data._otherHAlign = this._otherHAlign;
            data._otherLocation = this._otherLocation;
            data._otherVAlign = this._otherVAlign;
            data._source = this._source;
            data._supportSwitch = this._supportSwitch;
            data._tooltipType = this._tooltipType;
            data._vAlign = this._vAlign;
            return data;
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Only '&lt;' is replaced, so "a&lt;b&gt;" becomes "a&amp;lt;b&gt;". '&amp;' and '&gt;'
        /// pass through unchanged, and null returns null.
        /// </summary>
        public static string ReplaceIllegalChars(string s)
        {
            if(s == null)
            {
                return null;
            }
            return s.Replace("<", "&lt;");
        }

        /// <summary>
        /// Escapes '&lt;' and appends the result, after checking both arguments with VerifyNotNull.
        /// The bold, italic, underline, header and body helpers below escape the same way. The
        /// Start and End helpers append tags only, and the caller must pair them.
        /// </summary>
        public static void AppendText(StringBuilder builder, string text)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(text, "text");

            text = text.Replace("<", "&lt;");
            builder.Append(text);
        }

        /// <summary>
        /// Writes an opening div with a width attribute; for example, width 200 gives &lt;div
        /// width="200"&gt;. Close it with AppendParagraphEnd.
        /// </summary>
        public static void AppendParagraphStart(StringBuilder builder, int width)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");

            builder.Append("<div width=\"");
            builder.Append(width.ToString());
            builder.Append("\">");
        }

        public static void AppendParagraphEnd(StringBuilder builder)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            builder.Append("</div>");
        }

        /// <summary>
        /// Chains start, escaped text and end, so "x&lt;y" at width 150 becomes &lt;div
        /// width="150"&gt;x&amp;lt;y&lt;/div&gt;.
        /// </summary>
        public static void AppendParagraphText(StringBuilder builder, string text, int width)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(text, "text");


            AppendParagraphStart(builder, width);
            AppendText(builder, text);
            AppendParagraphEnd(builder);
        }

        public static void AppendBold(StringBuilder builder, string text)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(text, "text");

            text = text.Replace("<", "&lt;");
            builder.Append("<b>");
            builder.Append(text);
            builder.Append("</b>");
        }

        /// <summary>
        /// Escapes the same way as AppendBold, but wraps the text in &lt;Bold&gt; elements instead
        /// of &lt;b&gt;.
        /// </summary>
        public static void AppendBoldWpf(StringBuilder builder, string text)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(text, "text");

            text = text.Replace("<", "&lt;");
            builder.Append("<Bold>");
            builder.Append(text);
            builder.Append("</Bold>");
        }

        public static void AppendBoldStartWpf(StringBuilder builder)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            builder.Append("<Bold>");
        }

        public static void AppendBoldStart(StringBuilder builder)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            builder.Append("<b>");
        }

        public static void AppendBoldEndWpf(StringBuilder builder)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            builder.Append("</Bold>");
        }

        public static void AppendBoldEnd(StringBuilder builder)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            builder.Append("</b>");
        }

        public static void AppendItalicStart(StringBuilder builder)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            builder.Append("<i>");
        }

        public static void AppendItalicEnd(StringBuilder builder)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            builder.Append("</i>");
        }

        public static void AppendItalic(StringBuilder builder, string text)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(text, "text");

            text = text.Replace("<", "&lt;");
            builder.Append("<i>");
            builder.Append(text);
            builder.Append("</i>");
        }

        public static void AppendUnderline(StringBuilder builder, string text)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(text, "text");

            text = text.Replace("<", "&lt;");
            builder.Append("<u>");
            builder.Append(text);
            builder.Append("</u>");
        }

        /// <summary>
        /// The tags nest as &lt;u&gt;&lt;b&gt;…&lt;/b&gt;&lt;/u&gt; and close in the reverse order
        /// of opening.
        /// </summary>
        public static void AppendBoldUnderline(StringBuilder builder, string text)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(text, "text");

            text = text.Replace("<", "&lt;");
            builder.Append("<u><b>");
            builder.Append(text);
            builder.Append("</b></u>");
        }

        /// <summary>
        /// Writes an explicitly closed &lt;br&gt;&lt;/br&gt; pair rather than a lone &lt;br&gt;.
        /// </summary>
        public static void AppendNewLine(StringBuilder builder)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            builder.Append("<br></br>");
        }

        public static void AppendHeaderText(StringBuilder builder, string text)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(text, "text");

            text = text.Replace("<", "&lt;");
            AppendHeaderStart(builder);
            builder.Append(text);
            AppendHeaderEnd(builder);
        }

        /// <summary>
        /// Opens a bold size 9 font. All three listed themes use "#3366FF", and any other theme
        /// leaves the attribute empty, writing color="". AppendHeaderEnd closes the font tag and
        /// then the bold tag.
        /// </summary>
        public static void AppendHeaderStart(StringBuilder builder)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            string headerColor = string.Empty;
            switch (ThemedColors.CurrentTheme)
            {
                case ThemeColor.Black:
                case ThemeColor.Blue:
                case ThemeColor.Silver:
                    {
                        headerColor = "#3366FF";
                        break;
                    }
            }            
            builder.Append("<b><font color=\"");
            builder.Append(headerColor);
            builder.Append("\" size=\"9\">");
        }

        public static void AppendHeaderEnd(StringBuilder builder)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            builder.Append("</font></b>");
        }

        public static void AppendBodyText(StringBuilder builder, string text)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(text, "text");

            text = text.Replace("<", "&lt;");
            AppendBodyStart(builder);
            builder.Append(text);
            AppendBodyEnd(builder);
        }

        /// <summary>
        /// Writes a gray size 8 "--" marker, then a line break through AppendNewLine.
        /// </summary>
        public static void AppendSeperatorLine(StringBuilder builder)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");

            builder.Append("<font color=\"#B8B8B8\" size=\"8\">"); 
            builder.Append("--");
            builder.Append("</font>");
            AppendNewLine(builder);
        }

        /// <summary>
        /// ColorTranslator.ToHtml writes a named color by its name (Color.Red gives "Red") and any
        /// other color as #RRGGBB, dropping alpha. Close the tag with AppendFontEnd.
        /// </summary>
        public static void AppendFontSizeColorStart(StringBuilder builder, Color color, float size)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");

            builder.Append("<font size=\"");
            builder.Append(size.ToString());
            builder.Append("\" color=\"");
            builder.Append(ColorTranslator.ToHtml(color));
            builder.Append("\">");
        }        
        
        public static void AppendFontSizeStart(StringBuilder builder, float size)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");

            builder.Append("<font size=\"");
            builder.Append(size.ToString());
            builder.Append("\">");
        }

        public static void AppendColorStart(StringBuilder builder, Color color)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            builder.Append("<font color=\"");
            builder.Append(ColorTranslator.ToHtml(color));
            builder.Append("\">");
        }

        /// <summary>
        /// AppendFontEnd and AppendBodyEnd append the same "&lt;/font&gt;". Each Start helper that
        /// opens a font tag needs exactly one of them.
        /// </summary>
        public static void AppendFontEnd(StringBuilder builder)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            builder.Append("</font>");
        }

        public static void AppendBodyEnd(StringBuilder builder)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            builder.Append("</font>");
        }

        /// <summary>
        /// Opens a size 8 font colored "#2A2A2A" for the three listed themes, with an empty color
        /// attribute for any other theme. The constructor and AppendBodyText pair this with
        /// AppendBodyEnd.
        /// </summary>
        public static void AppendBodyStart(StringBuilder builder)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(builder, "builder");
            string bodyColor = string.Empty;
            switch (ThemedColors.CurrentTheme)
            {
                case ThemeColor.Black:
                case ThemeColor.Blue:
                case ThemeColor.Silver:
                    {
                        bodyColor = "#2A2A2A";
                        break;
                    }
            }            
            builder.Append("<font color=\"");
            builder.Append(bodyColor);
            builder.Append("\" size=\"8\">");
        }

        /// <summary>
        /// Character budget for AppendTextToLine. Lengths are counted after escaping, so each
        /// '&lt;' costs four characters.
        /// </summary>
        public const int _MaxCharsOnSingleLine = 92;

        /// <summary>
        /// Appends text to a line limited by _MaxCharsOnSingleLine. It returns true only when the
        /// whole text went in without an ellipsis. currCharCount is the caller's running count and
        /// is never reset here. Which branch runs depends on the count before the call.
        /// </summary>
        public static bool AppendTextToLine(StringBuilder textb, string text, ref int currCharCount)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(text, "text");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(textb, "textb");

            bool appendText = true;

            text = text.Replace("<", "&lt;");

            // When the count is already past the budget, only "..." is added and the count grows
            // by 3, so 95 becomes 98.
            if (currCharCount > _MaxCharsOnSingleLine)
            {
                textb.Append("...");
                currCharCount += 3;
                appendText = false;
            }
            else if (currCharCount + text.Length < _MaxCharsOnSingleLine)
            {
                // Runs only when the text fits strictly below the budget. Count 80 plus 11
                // characters gives 91, so the text is appended and the count becomes 91. A total
                // of exactly 92 takes the else branch.
                textb.Append(text);
                currCharCount += text.Length;
            }
            else
            {
                //try to optimize...
                int charSpots = _MaxCharsOnSingleLine - currCharCount;
                // Keeps a prefix only when the room left is more than a quarter of the text
                // length, using integer division. Count 70 with 40 characters: 22 > 10, so 22
                // characters plus "..." are written and the count becomes 95. Count 85 with 40
                // characters: 7 > 10 fails, so only "..." is written and the count becomes 88.
                // Count 80 with 12 characters: 12 > 3, so the whole text is written, still
                // followed by "...", and false is returned.
                if (charSpots > text.Length / 4)
                {
                    // A cut can split an escaped "&lt;" and leave a partial entity.
                    textb.Append(text.Substring(0, charSpots));
                }
                else 
                {
                    charSpots = 0;
                }
                textb.Append("...");
                appendText = false;
                currCharCount += (charSpots + 3);
            }
            return appendText;
        }

        #endregion Public Static Methods
    }
}
