/*
 * Keeps the colour, font and border definitions that themed elements draw with, in three
 * Hashtables keyed by the int value of each definition flag. A definition can be stored only if
 * its bit is set in the matching supported mask, which comes from the host element. Default
 * definitions are worked out from one origin colour through fixed HSL rules; an origin for which
 * CColors.IsWhiteOrBlended is true uses the WhiteTheme_ constants instead. When a non-root theme
 * has no local entry, lookups go to the theme of the host's ThemeRoot. Changing Origin passes the
 * new colour down to child themes, recolours only the definitions that still hold their derived
 * colour, and then runs an origin-modified command. Themes are saved to and loaded from XML, and
 * the host is found later by its id.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Xml;

using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Drawing.Theme;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Tools;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES.IntelliTheme
{
	// A repository of color drawing definitions for IThemedcontrols (IThemed interface) that define
	// border, body and font aspects of the drawing routine. These can be accessed externally with the
	// borderdef, bodydef and fontdef methods
    public class Theme
    {
		#region names
		/// <summary>
		/// Display names passed to the definition constructors in the Create*Definition methods.
		/// They are labels only; the tables are keyed by the int value of the enum flag, never by
		/// these strings.
		/// </summary>
		const string _WidgetHeaderFontName = "Widget header font";
		const string _ButtonFontName = "Button font";
		const string _HeaderFontName = "Header font";
		const string _TextboxFontName = "Textbox font";
		const string _LabelFontName = "Label font";
		const string _RicheditFontName = "RichEdit font";
		const string _ComboFontName = "Combo font";
		const string _ListFontName = "List font";
		const string _WidgetBorderName = "Widget border";
		const string _ChartBorderName = "Chart border";
		const string _PivotBorderName = "Pivot border";
		const string _TextboxBorderName = "Textbox border";
		const string _ButtonBorderName = "Button border";
		const string _ComboBorderName = "Combo border";
		const string _ListBorderName = "List border";
		const string _PanelBorderName = "Panel border";
		const string _WidgetHeaderBorderName = "Widget header border";
		const string _PageBorderName = "Page border";
		const string _RicheditBorderName = "RichEdit border";
		const string _LabelBorderName = "Label border";
		const string _ButtonBackground  = "Button background";
		const string _ChartColorName = "Chart background";
		const string _GridColorName = "Grid background";
		const string _ListboxColorName = "List background";
		const string _ComboColorName = "Dropdown list background";
		const string _TextboxColorName = "Textbox background";
		const string _DocumentColorName = "Document background";
		const string _WidgetColorName = "Widget background";
		const string _PageColorName = "Page background";
		const string _WidgetHeaderColorName = "Widget header background";
		const string _HeaderColorName = "Header background";
		const string _RicheditColorName = "RichEdit background";
		const string _LabelColorName = "Label background";
		const string _PanelColorName = "Panel background";
		#endregion

		#region static fields

	    /// <summary>
	    /// Fixed colours returned by GetFontColor, GetBorderColor and GetBodyColor when the origin
	    /// is white or blended. In that case the HSL rules are skipped entirely.
	    /// </summary>
	    public static readonly Color WhiteTheme_TransparentBorder  = Color.Transparent;
		public static readonly Color WhiteTheme_DefaultBorder      = Color.FromArgb(225, 225, 225);
		public static readonly Color WhiteTheme_ButtonBorder 	   = Color.FromArgb(40, 122, 166);
		public static readonly Color WhiteTheme_DarkForeground     = Color.FromArgb(49, 49, 49);
		public static readonly Color WhiteTheme_DefaultForeground  = Color.FromArgb(101, 101, 101);
		public static readonly Color WhiteTheme_HeaderForeground   = Color.FromArgb(46, 138, 189);
		public static readonly Color WhiteTheme_ButtonForeground   = Color.White;
		public static readonly Color WhiteTheme_DefaultBackground  = Color.White;
		public static readonly Color WhiteTheme_PanelBackground    = Color.FromArgb(238, 238, 238);
		public static readonly Color WhiteTheme_ButtonBackground   = Color.FromArgb(32, 126, 177);

		/// <summary>
		/// CreateFontDefinition compares a document's CreationVersion against this threshold.
		/// Documents created before it get the 10pt widget header font; all others get the 16pt
		/// one.
		/// </summary>
		private static Version _DefaultWidgetHeaderFontChangeVersion = new Version(4,5,0);
		/// <summary>
		/// These fonts are assigned once in the static constructor and shared by every font
		/// definition built from them. No definition gets its own Font instance.
		/// </summary>
		private static readonly Font _DefaultWidgetHeaderFont;
		private static readonly Font _DefaultWidgetHeaderFontOld;
		public static readonly Font _DefaultRichEditFont;
		public static readonly Font _DefaultFont;
		public static readonly Font _DefaultLargeFont;
		#endregion

		#region fields

		/// <summary>
		/// Used by FetchHost and the HostId setter to look the host up by id through the
		/// environment's RDT. While it is null, the host can never be fetched lazily.
		/// </summary>
		Environment		_env;
		/// <summary>
		/// _host and _hostId can each be set on their own. The Host getter fills _host from _hostId
		/// when it is read.
		/// </summary>
		IThemed			_host;
		string			_hostId;
		string			_name		= string.Empty;
		/// <summary>
		/// Made with a "TM" prefix in the IThemed constructor, or read from XML. Both Clone
		/// overloads copy it, so a clone has the same key as its source.
		/// </summary>
		string			_key;
		/// <summary>
		/// The base colour from which every default definition colour is derived. A non-root theme
		/// built from an IThemed takes its root's origin in place of the one passed in.
		/// </summary>
		Color			_origin		= Color.Empty;
		/// <summary>
		/// On a miss, a root theme returns null or throws rather than asking another theme. Reset
		/// on a root theme rebuilds the default entry instead of removing it.
		/// </summary>
		bool			_isRoot;

		CustomDefinitions _customDefs;

		/// <summary>
		/// A missing key means "inherit from the root theme's definition". A present key is a local
		/// override, even when its values equal the defaults.
		/// </summary>
		Hashtable		_bodyDefs;
		Hashtable		_fontDefs;
		Hashtable		_borderDefs;


		/// <summary>
		/// Flag masks of the definitions this theme may hold. Setting one of the indexers to a
		/// value sets its bit, and setting it to null clears the bit.
		/// </summary>
		ThemeBodyColorDefs			_supportedBodyDefs;
		ThemeFontDefs				_supportedFontDefs;
		ThemeBorderDefs				_supportedBorderDefs;

		#endregion

		#region generate palette fields

		const float _PalleteBrightnessStart = 1f;
		const float _PalleteBrightnessEnd = 0.5f;

		/// <summary>
		/// The nine base colours used by GeneratePallete(int). Asking for nine or fewer colours
		/// returns a prefix of this array.
		/// </summary>
		public static readonly Color[]	pallete6 =  
		{
			Color.FromArgb(118, 187, 222),
			Color.FromArgb(173,227,122),
			Color.FromArgb(242,227,130),
			Color.FromArgb(242, 182, 130),
			Color.FromArgb(242, 144, 130),			
			Color.FromArgb(151, 118, 220),
			Color.FromArgb(118, 219, 216),
			Color.FromArgb(212,232,125),
			Color.FromArgb(241,192,130),
		};

		/// <summary>
		/// These tuning values are public, static and writable, so changing one affects every later
		/// colour derivation in the process. Page borders set L directly to _pageBorderBrightness.
		/// Button and combo bodies clamp saturation and brightness with their matching pairs.
		/// </summary>
		public static float _pageBorderBrightness= 0.43f;
		public static float _widgetBorderBrightness = 0.45f;
		public static float _panelBrightness = 0.43f;
		public static float _comboSaturation = 0.87f;
		public static float _comboBrightness = 0.93f;
		public static float _buttonSaturation = 0.87f;
		public static float _buttonBrightness = 0.43f;
		public static float _widgetHeaderBrightness = 0.9f;
		public static float _widgetHeaderSaturation = 0.25f;
		
		#endregion

		#region .ctor
		
		/// <summary>
		/// Each font first tries its preferred face and falls back to a system sans serif face if
		/// constructing it throws. The large font's fallback is Regular rather than Bold.
		/// </summary>
		static Theme()
		{
			try
			{
				_DefaultWidgetHeaderFontOld = new Font("Trebuchet MS", 10f, FontStyle.Regular);
			}
			catch (Exception)
			{
				_DefaultWidgetHeaderFontOld = new Font("Microsoft Sans Serif", 10f, FontStyle.Regular);
			}
			try
			{
				_DefaultWidgetHeaderFont = new Font("Trebuchet MS", 16f, FontStyle.Regular);
			}
			catch (Exception)
			{
				_DefaultWidgetHeaderFont = new Font("Microsoft Sans Serif", 16f, FontStyle.Regular);
			}

			try
			{
				_DefaultRichEditFont = new Font("Tahoma", 10f, FontStyle.Regular);
			}
			catch (Exception)
			{
				_DefaultRichEditFont = new Font("Microsoft Sans Serif", 10f, FontStyle.Regular);
			}

			try
			{
				_DefaultLargeFont = new Font("Tahoma", 28f, FontStyle.Bold);
			}
			catch (Exception)
			{
				_DefaultLargeFont = new Font("Microsoft Sans Serif", 28f, FontStyle.Regular);
			}	


			try
			{
				_DefaultFont = new Font("Tahoma", 9f, FontStyle.Regular);
			}
			catch (Exception)
			{
				_DefaultFont = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular);
			}			
		}

		/// <summary>
		/// Uses a white origin. That makes a root theme start from the WhiteTheme_ constants, while
		/// a non-root theme still takes its root's origin.
		/// </summary>
		public Theme(IThemed themedElement)
			: this(themedElement, DefaultThemedOrigin)
		{
		}

        /// <summary>
        /// Order matters. The supported masks are copied before ResetThemeData, because the
        /// Create*Definition methods throw for any flag the mask lacks. _host is assigned before
        /// ResetThemeData, so the host check there passes without a lookup. Context commands are
        /// refreshed only when the host already reports a theme.
        /// </summary>
        internal Theme(IThemed e, Color origin)
            : this()
        {
            if (e == null)
                throw Exceptions.NullReference("themedElement");
			_env = e.GetEnvironment();
			_key = KeyGen.Instance.GenerateNewGuid("TM");
			_isRoot = e.IsThemeRoot;
			_origin = origin;
			if(!_isRoot)
			{
				if(e.ThemeRoot != null && e.ThemeRoot.Theme!=null)
				{
					_origin = e.ThemeRoot.Theme.Origin;
				}
			}
			_supportedBodyDefs	= e.BodyColorDefs;
			_supportedFontDefs	= e.FontDefs;
			_supportedBorderDefs= e.BorderDefs;

			// Lets the host fill the custom definition list that the protected constructor just
			// created. This happens before the standard defaults are built.
			e.CreateCustomDefinitions(_customDefs);

            _host = e;
            _hostId = e.DID;
			ResetThemeData(true, Color.Empty, null);

			if(_host.Theme!=null)
			{
				UpdateContextCommands();
			}
        }

        /// <summary>
        /// Sets up empty tables and custom definitions. All masks start at zero, so every lookup
        /// fails until the masks are set by Deserialize, the IThemed constructor, an indexer setter
        /// or Clone.
        /// </summary>
        protected Theme()
        {
            _bodyDefs = new Hashtable();
            _fontDefs = new Hashtable();
            _borderDefs = new Hashtable();
			_customDefs = new CustomDefinitions(this);
        }

        /// <summary>
        /// No environment is given here, so the FetchHost call inside Deserialize returns false.
        /// The host stays unresolved until Env is set and Host or HostId is used.
        /// </summary>
        public Theme(XmlTextReader reader)
            : this() { Deserialize(reader); }

        public Theme(Environment env, XmlTextReader reader)
            : this()
        {
            if (env == null)
                throw Exceptions.NullReference("env");
            _env = env;
            Deserialize(reader);
        }

        /// <summary>
        /// The HostId assignment comes after Deserialize, so it replaces any host id read from the
        /// XML. It looks the id up through _env.RDT straight away.
        /// </summary>
        public Theme(Environment env, XmlTextReader reader, string hostId)
            : this()
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(reader, "reader");
            PrismNullArgumentException.VerifyNotNull(hostId, "hostId");
			
            _env = env;
            Deserialize(reader);

            HostId = hostId;

			// UpdateContextCommands runs again here only when the lookup found a host that already
			// has a theme.
			if (_host != null && _host.Theme != null)
			{
				UpdateContextCommands();
			}
        }

        #endregion

        #region fetch

        /// <summary>
        /// Returns false when there is no environment or id. A found document is assigned through
        /// the Host setter, which also resets _hostId and refreshes context commands. If nothing is
        /// found, the result reflects whatever _host already held.
        /// </summary>
        private bool FetchHost()
        {
            if (_env == null) return false;
            if (_hostId == null) return false;
            IThemed found = _env.RDT.FindDocument(_hostId) as IThemed;
            if (found != null) Host = found;
            return (_host != null);
        }

		#endregion

		#region UpdateContextCommands

		/// <summary>
		/// Copies the current origin into the host's origin command, so the command's colour
		/// matches the theme. It does nothing when there is no host or no such command.
		/// </summary>
		public void UpdateOriginCommand()
		{
			if (_host == null) return;
			if (!_host.ContextCommands.ContainsKey("IntelliTheme_UpdateOrigin")) return;					
			(_host.ContextCommands["IntelliTheme_UpdateOrigin"] as UpdateThemeOriginCommand).SetColor(_origin);
		}
		
		

		/// <summary>
		/// Each guard returns quietly. The host must support commands, have a theme, allow body
		/// colour changes and have a contexted body definition. Only then is that definition's
		/// MainColor copied into the ChangeBackColor command.
		/// </summary>
		public void UpdateContextedBodyCommands()
		{
			ICommandsManagedThemed _managedThemedHost = _host as ICommandsManagedThemed;
			if (_managedThemedHost == null) return;
			if (_managedThemedHost.Theme == null) return;
			if (!_managedThemedHost.SupportBodyColorChanges) return;
			if (_managedThemedHost.ContextedBodyColorDefinition == null) return;
			if (_managedThemedHost.ContextCommands.ContainsKey("ChangeBackColor"))
			{
				(_host.ContextCommands["ChangeBackColor"] as ChangeBackColorCommand).SetColor(_managedThemedHost.ContextedBodyColorDefinition.MainColor);
			}
			
		}

		/// <summary>
		/// Has the same guard chain as the body version, but checks border support and copies the
		/// contexted border colour into IntelliTheme_SetBorderColor.
		/// </summary>
		public void UpdateContextedBorderCommands()
		{
			ICommandsManagedThemed _managedThemedHost = _host as ICommandsManagedThemed;
			if (_managedThemedHost == null) return;
			if (_managedThemedHost.Theme == null) return;
			if (!_managedThemedHost.SupportBorderChanges) return;
			if (_managedThemedHost.ContextedBorderDefinition == null) return;
			if (_managedThemedHost.ContextCommands.ContainsKey("IntelliTheme_SetBorderColor"))
			{
				(_host.ContextCommands["IntelliTheme_SetBorderColor"] as ChangeBorderColorCommand).SetColor(_managedThemedHost.ContextedBorderDefinition.Color);
			}
			
		}

		/// <summary>
		/// Syncs the host's font commands with its contexted font definition. When there is none,
		/// the six font commands are disabled and the method returns. The alignment commands are
		/// left as they were in that case.
		/// </summary>
		public void UpdateContextedFontCommands()
		{
			ICommandsManagedThemed _managedThemedHost = _host as ICommandsManagedThemed;
			if (_managedThemedHost == null) return;
			if (_managedThemedHost.Theme == null) return;
			if (!_managedThemedHost.SupportFontChanges) return;

			#region unplugged
			if (_managedThemedHost.ContextedFontDefinition == null)
			{
				if(_managedThemedHost.ContextCommands.ContainsKey("ChangeFontName"))
				{
					_managedThemedHost.ContextCommands["ChangeFontName"].Enabled = false;
				}
				if(_managedThemedHost.ContextCommands.ContainsKey("ChangeFontSize"))
				{
					_managedThemedHost.ContextCommands["ChangeFontSize"].Enabled = false;
				}
				if(_managedThemedHost.ContextCommands.ContainsKey("ChangeFontColor"))
				{
					_managedThemedHost.ContextCommands["ChangeFontColor"].Enabled = false;
				}				
				if(_managedThemedHost.ContextCommands.ContainsKey("ChangeFontToBold"))
				{
					_managedThemedHost.ContextCommands["ChangeFontToBold"].Enabled = false;
				}
				if(_managedThemedHost.ContextCommands.ContainsKey("ChangeFontToItalic"))
				{
					_managedThemedHost.ContextCommands["ChangeFontToItalic"].Enabled = false;
				}					
				if(_managedThemedHost.ContextCommands.ContainsKey("ChangeFontToUnderline"))
				{
					_managedThemedHost.ContextCommands["ChangeFontToUnderline"].Enabled = false;
				}
				return;
			}
			#endregion

			// Each command found is enabled and given the current value. A missing command is
			// skipped quietly.
			if(_managedThemedHost.ContextCommands.ContainsKey("ChangeFontColor"))
			{
				_managedThemedHost.ContextCommands["ChangeFontColor"].Enabled = true;
				(_managedThemedHost.ContextCommands["ChangeFontColor"] as ChangeFontColorCommand).SetColor(_managedThemedHost.ContextedFontDefinition.Color);
			}				

			if(_managedThemedHost.ContextCommands.ContainsKey("ChangeFontName"))
			{
				_managedThemedHost.ContextCommands["ChangeFontName"].Enabled = true;
				(_managedThemedHost.ContextCommands["ChangeFontName"] as ChangeFontNameCommand).NewFontName = _managedThemedHost.ContextedFontDefinition.FontName;
			}				

			if(_managedThemedHost.ContextCommands.ContainsKey("ChangeFontSize"))
			{
				_managedThemedHost.ContextCommands["ChangeFontSize"].Enabled = true;
				(_managedThemedHost.ContextCommands["ChangeFontSize"] as ChangeFontSizeCommand).NewFontSize = _managedThemedHost.ContextedFontDefinition.FontSize;
			}				

			// The toggle states are tested with bit masks against the definition's style. For
			// example, FontStyle.Bold | FontStyle.Italic makes Italic true, Bold true and
			// Underline false.
			if(_managedThemedHost.ContextCommands.ContainsKey("ChangeFontToItalic"))
			{
				_managedThemedHost.ContextCommands["ChangeFontToItalic"].Enabled = true;
				(_managedThemedHost.ContextCommands["ChangeFontToItalic"] as ChangeFontToItalicCommand).State = 
					((_managedThemedHost.ContextedFontDefinition.FontStyle & FontStyle.Italic)!=0);
			}				

			if(_managedThemedHost.ContextCommands.ContainsKey("ChangeFontToBold"))
			{
				_managedThemedHost.ContextCommands["ChangeFontToBold"].Enabled = true;
				(_managedThemedHost.ContextCommands["ChangeFontToBold"] as ChangeFontToBoldCommand).State = 
					((_managedThemedHost.ContextedFontDefinition.FontStyle & FontStyle.Bold)!=0);
			}								

			if(_managedThemedHost.ContextCommands.ContainsKey("ChangeFontToUnderline"))
			{
				_managedThemedHost.ContextCommands["ChangeFontToUnderline"].Enabled = true;
				(_managedThemedHost.ContextCommands["ChangeFontToUnderline"] as ChangeFontToUnderlineCommand).State = 
					((_managedThemedHost.ContextedFontDefinition.FontStyle & FontStyle.Underline)!=0);
			}

			// For the alignments Left, Center and Right, exactly one of the three commands ends up
			// true. The Enabled flag of these commands is never changed here.
			if(_managedThemedHost.ContextCommands.ContainsKey("TextAlignLeft"))
			{
				(_managedThemedHost.ContextCommands["TextAlignLeft"] as IStateCommand).State = 
					(_managedThemedHost.ContextedFontDefinition.TextAlign==HorizontalAlignment.Left);
			}

			if(_managedThemedHost.ContextCommands.ContainsKey("TextAlignCenter"))
			{
				(_managedThemedHost.ContextCommands["TextAlignCenter"] as IStateCommand).State = 
					(_managedThemedHost.ContextedFontDefinition.TextAlign==HorizontalAlignment.Center);
			}
			
			if(_managedThemedHost.ContextCommands.ContainsKey("TextAlignRight"))
			{
				(_managedThemedHost.ContextCommands["TextAlignRight"] as IStateCommand).State = 
					(_managedThemedHost.ContextedFontDefinition.TextAlign==HorizontalAlignment.Right);
			}
			
			
		}

		/// <summary>
		/// Refreshes the origin, font, body and border commands in turn. Each step checks its own
		/// preconditions, so one of them returning early does not stop the rest.
		/// </summary>
		public void UpdateContextCommands()
		{
			UpdateOriginCommand();
			UpdateContextedFontCommands();
			UpdateContextedBodyCommands();
			UpdateContextedBorderCommands();
		}

		#endregion

		#region public properties

		/// <summary>
		/// Returns if this theme contain custom definition key-values
		/// </summary>
		public bool HasCustomDefinitions
		{
			get
			{
				// False when the list is null or empty. IsSupported(string) depends on this.
				return (_customDefs != null && !_customDefs.IsEmpty);
			}
		}

		/// <summary>
		/// Returns if the origin is overriden than the parent theme's
		/// </summary>
		public bool IsOriginOverriden
		{
			get
			{
				// Reading Host may fetch the host. The result is true when this theme's origin
				// differs from the origin of the host's root theme, as compared by CColors.Equals.
				if(Host==null) return false;
				if(Host.ThemeRoot == null) return false;
				return !CColors.Equals(Host.ThemeRoot.Theme._origin, _origin);
			}
		}

		/// <summary>
		/// Return the Custom definitions for this theme instance
		/// </summary>
		public CustomDefinitions CustomDefinitions
		{
			get
			{
				return this._customDefs;
			}
		}

		/// <summary>
		/// Gets the internal key to this theme data. Can be used to compare instances of themes from within the same application domain
		/// </summary>
		public string Key
		{
			get
			{
				return _key;
			}
		}

		/// <summary>
		/// If the theme is the root (usually comes from the workspace files)
		/// </summary>
		public bool IsRootTheme
		{
			get
			{
				return _isRoot;
			}
		}

		/// <summary>
		/// Gets or sets the origin for this theme
		/// </summary>
		public Color Origin
		{
			get
			{
				return _origin;
			}
			// Order: custom definitions are updated first, then each themed child's Origin is set
			// recursively, then this theme is recoloured. A themed child without a theme throws
			// ThemeNotFoundException, and the custom definitions and earlier children have already
			// changed by then. The setter needs a resolvable Host, because it reads Host.Children.
			set
			{
				for (int i = 0; i < CustomDefinitions.Count; i++)
				{
					this.CustomDefinitions[i].UpdateDefinition(value);
				}
				for (int i = 0; i < Host.Children.Count; i++)
				{
					IThemed child = Host.Children[i] as IThemed;
					if (child != null)
					{
						if (child.Theme==null)
						{
							throw new ThemeNotFoundException(child.DID + " Does not have any theme set!");
						}
						child.Theme.Origin = value;
					}

				}
				// The previous origin is captured before _origin is overwritten.
				// ResetThemeData(false, ...) needs the old colour to find definitions that still
				// hold their old derived value.
				HSL prev = HSL.RGB_to_HSL(_origin);
				Color prevOriginColor = _origin;
				_origin = value;
				ResetThemeData(false, prevOriginColor, prev);
				// For a root theme, the origin command refresh and the modified command run inside
				// one CommandManager update. Non-root themes run the modified command without that
				// bracket.
				if (IsRootTheme)
				{
					Env.CommandManager.BeginUpdate();
					UpdateOriginCommand();
				}
				(Host.CreateContextCommand("IntelliTheme_OriginModified") as ThemeOriginModifiedCommand).Execute(this);
				if (IsRootTheme)
				{
					Env.CommandManager.EndUpdate();
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the name of the theme
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// Gets or set the host given for this theme
		/// </summary>
        public IThemed Host
        {
            // Resolves the host lazily the first time it is read after only an id was known. If
            // the id finds no document, this returns null.
            get
            {
                if(_host!=null)
                {
                    return _host;
                }
                else if(_hostId!=null)
                {
                    FetchHost();
                }
                return _host;
            }
            set
            {
                // Clearing the host sets _hostId to an empty string, not null. HostId then returns
                // an empty string, and the next Host read will try FetchHost with that id.
                _host = value;
                if(value==null)
                {
                    _hostId = string.Empty;
                    return;
                }
                _hostId = _host.DID;
				UpdateContextCommands();
            }
        }

		/// <summary>
		/// Gets or sets the host identity
		/// </summary>
        public string HostId
        {
            get
            {
                if (_hostId != null)
                    return _hostId;
                else if (_host != null)
                    return _host.DID;
                return null;
            }
            // A null id clears _host. Any other value needs _env to be set, since it is looked up
            // through _env.RDT at once. Context commands are refreshed even when the lookup fails,
            // and they return early without a host.
            set
            {
                _hostId = value;
                if(value==null)
                {
                    _host = null;
                    return;
                }
                _host = _env.RDT.FindDocument(_hostId) as IThemed;
				UpdateContextCommands();
            }          
        }

		/// <summary>
		/// Gets or sets the prism environment for this theme
		/// </summary>
		public Environment Env
		{
			get
			{
				return _env;
			}
			// Assigning the environment does not resolve the host. The next Host read after this
			// does.
			set
			{
				_env = value;
			}
		}

		#endregion

		#region static generate palette

		/// <summary>
		/// Builds a palette from the nine pallete6 colours. The overload below handles how colours
		/// are rotated or cut.
		/// </summary>
		public static Color[] GeneratePallete(int count)
		{
			return Theme.GeneratePallete(pallete6, count);
		}

		/// <summary>
		/// Fills the result in blocks the size of the base palette. The first block copies the base
		/// colours, and each later block at offset i shifts every base hue by i/count, wrapping
		/// past 1.0. Example: 9 base colours and count 20 give blocks at offsets 0, 9 and 18. The
		/// second block's hues are shifted by 0.45, the third by 0.9, and only 20-18 = 2 colours
		/// are taken from the last block.
		/// </summary>
		public static Color[] GeneratePallete(Color[] basecolors, int count)
		{
			// Pallete should be different by hue. we may take your color and make it shades somehow
			Color[] toReturn = null;
			// A count no larger than the base gives a plain prefix. A count of zero, or a negative
			// count through LINQ Take, gives an empty array.
			if (count <= basecolors.Length)
			{
				toReturn = basecolors.Take(count).ToArray();
			}
			else
			{
				toReturn = new Color[count];

				Color[] curPallete;
				Color[] basePallete = basecolors;

				curPallete = new Color[basePallete.Length];
				for (int i = 0; i < count; i += basePallete.Length)
				{
					if (i > 0)
					{
						HSL curColor;
						double hue;
						for (int j = 0; j < basePallete.Length; j++)
						{
							curColor = HSL.RGB_to_HSL(basePallete[j]);
							hue = curColor.H + (double)i / (double)count;
							// Hue is kept in the 0..1 range by wrapping it once. Since i < count,
							// the shift is always below 1, so one wrap is enough.
							if (hue < 0.0) hue = 1.0 + hue;
							else if (hue > 1.0) hue = hue - 1.0;
							curColor.H = hue;
							curPallete[j] = HSL.HSL_to_RGB(curColor);
						}
					}
					else
					{
						basePallete.CopyTo(curPallete, 0);
					}
					// The last block may overrun the result, so only the count-i colours still
					// needed are copied.
					if ((i + basePallete.Length) >= count)
					{
						curPallete.Take(count - i).ToArray().CopyTo(toReturn, i);
					}
					else
					{
						curPallete.CopyTo(toReturn, i);
					}
				}
			}
			return toReturn;
		}

		/// <summary>
		/// The method chooses its strategy by how count compares to the number of colour tuples n.
		/// Above 5n, it makes one gradient from the first tuple's Item1 to Item3. Above 3n, it
		/// makes per-tuple Item1→Item2 gradients, joins them and cuts the result to count.
		/// Otherwise it uses the same gradients but interleaves them. A count below 1 gives an
		/// empty array, and an empty colour list gives LightSlateGray repeated count times.
		/// </summary>
		public static Color[] GeneratePallete(int count, Tuple<Color, Color, Color>[] colors, bool forcemongo)
		{
			if (count < 1)
			{
				return new Color[] { };
			}
			if (colors.Length == 0)
			{
				return Enumerable.Repeat(Color.LightSlateGray, count).ToArray();
			}
			Color[] toReturn = null;			
			if (count > colors.Length * 5)
			{
				toReturn = CColors.GeneratePalette(colors[0].Item1, colors[0].Item3, count);
			}
			else
			{
				if (count > colors.Length * 3)
				{
					// Each tuple gets ceil(count/n) colours, so together they cover count.
					// Example: 13 colours from 3 tuples gives parts of 5, which is 15 in total,
					// cut to 13.
					int partsize = (int)Math.Ceiling((float)count / (float)colors.Length);
					toReturn = colors.Select(t => CColors.GeneratePalette(t.Item1, t.Item2, partsize))
						.SelectMany(items => items).Take(count).ToArray();
				}
				else
				{
					int length = colors.Length;
					// Each gradient gets ceil(count/n) steps, and the results are laid out tuple
					// by tuple in temp.
					int numparts = (int)Math.Ceiling((float)count / (float)length);
					Color[] temp = colors.Select(t => CColors.GeneratePalette(t.Item1, t.Item2, numparts)).SelectMany(items => items).ToArray();
					toReturn = new Color[count];
					int pi;
					for (int i = 0; i < count; i++)
					{
						// pi = (i % n) * numparts + floor(i / n) picks tuples in turn. Example: n
						// = 2 and count = 5 give numparts = 3. With three colours per gradient,
						// temp is a0 a1 a2 b0 b1 b2, and i = 0..4 map to a0, b0, a1, b1, a2.
						pi = i % length * numparts + (int)Math.Floor((float)i / (float)length);
						toReturn[i] = temp[pi];
					}
				}
			}
			return toReturn;
		}
		#endregion

		#region theme definition overrides

		/// <summary>
		/// Acts only on a supported, overridden border definition. A root theme gets a fresh
		/// default made from its origin. A non-root theme drops its local entry, so lookups inherit
		/// from the root again.
		/// </summary>
		public void Reset(ThemeBorderDefs def)
		{
			if (!IsSupported(def))
				return;
			// IsOverriden compares only the colour. An entry whose width, edge or dash style
			// changed but whose colour still matches the derived one is left as it is.
			if (!IsOverriden(def))
				return;
			if(IsRootTheme)
			{
				_borderDefs[(int)def] = CreateBorderDefinition(this, HSL.RGB_to_HSL(this.Origin), this.Origin, def);
			}
			else
			{
				_borderDefs.Remove((int)def);
			}
		}


		/// <summary>
		/// Has the same rules as the border Reset, with overrides judged by MainColor.
		/// </summary>
		public void Reset(ThemeBodyColorDefs def)
		{
			if (!IsSupported(def))
				return;
			if (!IsOverriden(def))
				return;
			if (IsRootTheme)
			{
				_bodyDefs[(int)def] = CreateBodyDefinition(this, HSL.RGB_to_HSL(this.Origin), this.Origin, def);
			}
			else
			{
				_bodyDefs.Remove((int)def);
			}
		}

		/// <summary>
		/// Has the same rules as the border Reset, with overrides judged by the font colour alone,
		/// not by its name, size or style.
		/// </summary>
		public void Reset(ThemeFontDefs def)
		{
			if (!IsSupported(def))
				return;
			if (!IsOverriden(def))
				return;
			if (IsRootTheme)
			{
				_fontDefs[(int)def] = CreateFontDefinition(this, HSL.RGB_to_HSL(this.Origin), this.Origin, def);
			}
			else
			{
				_fontDefs.Remove((int)def);
			}
		}


		/// <summary>
		/// True only when a local entry exists and its colour differs from the colour the current
		/// origin would derive. An inherited definition never counts as overridden here.
		/// </summary>
		public bool IsOverriden(ThemeBorderDefs def)
		{
			if (!IsSupported(def))
				return false;
			return 	_borderDefs.ContainsKey((int)def)
					&& !CColors.Equals(((ThemeBorderDef)_borderDefs[(int)def]).Color, GetBorderColor(HSL.RGB_to_HSL(this.Origin), this.Origin, def));
		}

		public bool IsOverriden(ThemeBodyColorDefs def)
		{
			if (!IsSupported(def))
				return false;
			return 	_bodyDefs.ContainsKey((int)def)
					&& !CColors.Equals(((ThemeColorDef)_bodyDefs[(int)def]).MainColor, GetBodyColor(HSL.RGB_to_HSL(this.Origin), this.Origin, def));
		}

		public bool IsOverriden(ThemeFontDefs def)
		{
			if (!IsSupported(def))
				return false;
			return	_fontDefs.ContainsKey((int)def) 
					&& !CColors.Equals(((ThemeFontDef)_fontDefs[(int)def]).Color, GetFontColor(HSL.RGB_to_HSL(this.Origin), this.Origin, def));
		}

		#endregion

		#region can access

		/// <summary>
		/// True when the flag is supported and either held locally or reachable through the host's
		/// root theme. That root theme's own mask and table are checked recursively. It returns
		/// false when the host can't be resolved, the host is itself a root, there is no root, or
		/// the root is the host.
		/// </summary>
		public bool CanAccess(ThemeBodyColorDefs def)
		{
			if((_supportedBodyDefs & def)==0)
			{
				return false;
			}
			if (!_bodyDefs.ContainsKey((int)def))
			{
				if (_host == null && !FetchHost()) return false;
				if (_host.IsThemeRoot) return false;
				if (_host.ThemeRoot == null)
					return false;
				if (_host.ThemeRoot == _host)
					return false;
				return _host.ThemeRoot.Theme.CanAccess(def);
			}
			return true;
		}

		public bool CanAccess(ThemeBorderDefs def)
		{
			if((_supportedBorderDefs & def)==0)
			{
				return false;
			}
			if (!_borderDefs.ContainsKey((int)def))
			{
				if (_host == null && !FetchHost()) return false;
				if (_host.IsThemeRoot) return false;
				if (_host.ThemeRoot == null)
					return false;
				if (_host.ThemeRoot == _host)
					return false;
				return _host.ThemeRoot.Theme.CanAccess(def);
			}
			return true;
		}

		public bool CanAccess(ThemeFontDefs def)
		{
			if((_supportedFontDefs & def)==0)
			{
				return false;
			}
			if (!_fontDefs.ContainsKey((int)def))
			{
				if (_host == null && !FetchHost()) return false;
				if (_host.IsThemeRoot) return false;
				if (_host.ThemeRoot == null)
					return false;
				if (_host.ThemeRoot == _host)
					return false;
				return _host.ThemeRoot.Theme.CanAccess(def);
			}
			return true;
		}

		#endregion

		#region is this supported

		/// <summary>
		/// False for a null name, or when the custom list is empty or lacks the name. Unlike
		/// GetCustomDef, this does not ask the root theme.
		/// </summary>
		public bool IsSupported(string customname)
		{
			if(customname==null)
			{
				return false;
			}
			return HasCustomDefinitions&& _customDefs.Contains(customname);
		}

		public bool IsSupported(ThemeBorderDefs def)
		{
			return ((_supportedBorderDefs & def) != 0);
		}

		public bool IsSupported(ThemeBodyColorDefs def)
		{
			return ((_supportedBodyDefs & def) != 0);
		}

		public bool IsSupported(ThemeFontDefs def)
		{
			return ((_supportedFontDefs & def) != 0);
		}

		#endregion

		#region property indexer ThemeColorDef

		/// <summary>
		/// Reading goes through GetColorDef, so a miss throws rather than returning null.
		/// </summary>
		public ThemeColorDef this[ThemeBodyColorDefs def]
		{
			get
			{
				return GetColorDef(def);
			}
			set
			{
                // Assigning null removes the local entry and clears the supported bit, so the
                // theme no longer inherits this definition either. A non-null value is stored and
                // its bit is set even if the host's mask lacks it.
                if(value==null)
                {
                    _bodyDefs.Remove((int)def);
                    _supportedBodyDefs &= ~(def);
                    return;
                }
				_bodyDefs[(int)def] = value;
				_supportedBodyDefs |= (def);
			}
		}

		public ThemeBorderDef this[ThemeBorderDefs def]
		{
			get
			{
				return GetBorderDef(def);
			}
			set
			{
                if (value == null)
                {
                    _borderDefs.Remove((int)def);
                    _supportedBorderDefs &= ~(def);
                    return;
                }
				_borderDefs[(int)def] = value;
				_supportedBorderDefs |= (def);
			}
		}

		/// <summary>
		/// Returns the first definition that TryGetColorDef resolves, in argument order, or null if
		/// none resolve. For example, theme[Combo, Textbox] gives the combo body unless it is
		/// unsupported or unreachable.
		/// </summary>
		public ThemeColorDef this[params ThemeBodyColorDefs[] defs]
		{
			get
			{
				ThemeColorDef val = null;
				for (int i = 0; i < defs.Length;i++)
				{
					if ((val = TryGetColorDef(defs[i])) != null)
					{
						break;
					}
				}
				return val;
			}
		}

		public ThemeFontDef this[params ThemeFontDefs[] defs]
		{
			get
			{
				ThemeFontDef val = null;
				for (int i = 0; i < defs.Length; i++)
				{
					if ((val = TryGetFontDef(defs[i])) != null)
					{
						break;
					}
				}
				return val;
			}
		}

		public ThemeBorderDef this[params ThemeBorderDefs[] defs]
		{
			get
			{
				ThemeBorderDef val = null;
				for (int i = 0; i < defs.Length; i++)
				{
					if ((val = TryGetBorderDef(defs[i])) != null)
					{
						break;
					}
				}
				return val;
			}
		}

		#endregion

		#region property indexer ThemeFontDef

		public ThemeFontDef this[ThemeFontDefs def]
		{
			get
			{
				return GetFontDef(def);
			}
			set
			{
                if(value==null)
                {
                    _fontDefs.Remove((int)def);
                    _supportedFontDefs &= ~(def);
                    return;
                }
				_fontDefs[(int)def] = value;
                _supportedFontDefs |= (def);
			}
		}

		public  CustomThemeDefinition this[string name]
		{
			get
			{
				return this.GetCustomDef(name);
			}
		}

		#endregion

		#region get

		#region try get
		/// <summary>
		/// Attempts to get a color definition, does not throw exceptions if definition is not found
		/// </summary>
		/// <param name="def">the bodytype</param>
		/// <returns>a ThemeColorDef from this instance or null if unable to comply</returns>
		public ThemeColorDef TryGetColorDef(ThemeBodyColorDefs def)
		{
			if ((_supportedBodyDefs & def) == 0)
			{
				return null;
			}
			if (!_bodyDefs.ContainsKey((int)def))
			{
				if (_host == null && !FetchHost())
					return null;
				if (_host.IsThemeRoot)
					return null;
				if (_host.ThemeRoot == null)
					return null;
				return _host.ThemeRoot.Theme.TryGetColorDef(def);
			}
			return _bodyDefs[(int)def] as ThemeColorDef;
		}

		/// <summary>
		/// Has the same chain and null results as TryGetColorDef, over the border mask and table.
		/// </summary>
		public ThemeBorderDef TryGetBorderDef(ThemeBorderDefs def)
		{
			if ((_supportedBorderDefs & def) == 0)
			{
				return null;
			}
			if (!_borderDefs.ContainsKey((int)def))
			{
				if (_host == null && !FetchHost())
					return null;
				if (_host.IsThemeRoot)
					return null;
				if (_host.ThemeRoot == null)
					return null;
				return _host.ThemeRoot.Theme.TryGetBorderDef(def);
			}
			return _borderDefs[(int)def] as ThemeBorderDef;
		}

		/// <summary>
		/// Has the same chain and null results as TryGetColorDef, over the font mask and table.
		/// </summary>
		public ThemeFontDef TryGetFontDef(ThemeFontDefs def)
		{
			if ((_supportedFontDefs & def) == 0)
			{
				return null;
			}
			if (!_fontDefs.ContainsKey((int)def))
			{
				if (_host == null && !FetchHost())
					return null;
				if (_host.IsThemeRoot)
					return null;
				if (_host.ThemeRoot == null)
					return null;
				return _host.ThemeRoot.Theme.TryGetFontDef(def);
			}
			return _fontDefs[(int)def] as ThemeFontDef;
		}
#endregion

		#region normal get

		/// <summary>
		/// Throws DefinitionNotFoundException with a message that names the failing step:
		/// unsupported flag, unresolvable host, a root that lacks the entry, or a missing
		/// ThemeRoot. Otherwise it returns the local entry or recurses into the root theme.
		/// </summary>
		public ThemeColorDef GetColorDef(ThemeBodyColorDefs def)
		{
			if ((_supportedBodyDefs & def) == 0)
				throw new DefinitionNotFoundException("Theme instace does not support " + def.ToString());
			if (!_bodyDefs.ContainsKey((int)def))
			{
				if (_host == null && !FetchHost())
					throw new DefinitionNotFoundException("Theme instace cannot access hosting IThemed object");
				if (_host.IsThemeRoot)
					throw new DefinitionNotFoundException("Theme is used as root but does not hold " + def.ToString());
				if (_host.ThemeRoot == null)
					throw new DefinitionNotFoundException("Theme instance could not extract Theme root");
				return _host.ThemeRoot.Theme.GetColorDef(def);
			}
			return _bodyDefs[(int)def] as ThemeColorDef;
		}
		/// <summary>
		/// Custom definitions have no supported mask. A null name throws, and a name missing
		/// locally is looked up through the root theme with the same failure messages as the other
		/// getters.
		/// </summary>
		public CustomThemeDefinition GetCustomDef(string name)
		{
			if(name==null)
			{
				throw Exceptions.NullReference("name");
			}
			if(!this.CustomDefinitions.Contains(name))
			{
				if (_host == null && !FetchHost())
					throw new DefinitionNotFoundException("Theme instace cannot access hosting IThemed object");
				if (_host.IsThemeRoot)
					throw new DefinitionNotFoundException("Theme is used as root but does not hold " + name);
				if (_host.ThemeRoot == null)
					throw new DefinitionNotFoundException("Theme instance could not extract Theme root");
				return _host.ThemeRoot.Theme.GetCustomDef(name);
			}
			return this.CustomDefinitions[name];
		}


		/// <summary>
		/// Has the same resolution and exceptions as GetColorDef, over border definitions.
		/// </summary>
		public ThemeBorderDef GetBorderDef(ThemeBorderDefs def)
		{
			if ((_supportedBorderDefs & def) == 0)
				throw new DefinitionNotFoundException("Theme instace does not support " + def.ToString());
			if (!_borderDefs.ContainsKey((int)def))
			{
				if (_host == null && !FetchHost())
					throw new DefinitionNotFoundException("Theme instace cannot access hosting IThemed object");
				if (_host.IsThemeRoot)
					throw new DefinitionNotFoundException("Theme is used as root but does not hold " + def.ToString());
				if (_host.ThemeRoot == null)
					throw new DefinitionNotFoundException("Theme instance could not extract Theme root");
				return _host.ThemeRoot.Theme.GetBorderDef(def);
			}
			return _borderDefs[(int)def] as ThemeBorderDef;
		}


		/// <summary>
		/// Has the same resolution and exceptions as GetColorDef, over font definitions.
		/// </summary>
		public ThemeFontDef GetFontDef(ThemeFontDefs def)
		{
			if ((_supportedFontDefs & def) == 0)
				throw new DefinitionNotFoundException("Theme instace does not support " + def.ToString());
			if (!_fontDefs.ContainsKey((int)def))
			{
				if (_host == null && !FetchHost())
					throw new DefinitionNotFoundException("Theme instace cannot access hosting IThemed object");
				if (_host.IsThemeRoot)
					throw new DefinitionNotFoundException("Theme is used as root but does not hold " + def.ToString());
				if (_host.ThemeRoot == null)
					throw new DefinitionNotFoundException("Theme instance could not extract Theme root");
				return _host.ThemeRoot.Theme.GetFontDef(def);
			}
			return _fontDefs[(int)def] as ThemeFontDef;
		}
		#endregion

		#endregion

		#region set

		/// <summary>
		/// Copy-on-write. If there is no local entry, a default is built from this theme's origin
		/// and stored before the change. From then on the theme keeps its own copy of every field
		/// of this definition instead of inheriting it. An unsupported flag throws from
		/// CreateFontDefinition, and a null definition throws DefinitionNotFoundException.
		/// </summary>
		public void SetFontName(ThemeFontDefs def, string name)
		{
			ThemeFontDef toChange = null;
			if (_fontDefs.ContainsKey((int)def))
			{
				toChange = _fontDefs[(int)def] as ThemeFontDef;
			}
			else
			{
				_fontDefs[(int)def] = 
					toChange = CreateFontDefinition(this, HSL.RGB_to_HSL(this._origin), this._origin, def);
			}
			if (toChange == null)
				throw new DefinitionNotFoundException(def.ToString() + " Is not defined in theme.");
			toChange.FontName = name;
		}


		/// <summary>
		/// Has the same copy-on-write path as SetFontName. The whole style value is replaced, not
		/// merged with the old flags.
		/// </summary>
		public void SetFontStyle(ThemeFontDefs def, FontStyle fontStyle)
		{
			ThemeFontDef toChange = null;
			if (_fontDefs.ContainsKey((int)def))
			{
				toChange = _fontDefs[(int)def] as ThemeFontDef;
			}
			else
			{
				_fontDefs[(int)def] = 
					toChange = CreateFontDefinition(this, HSL.RGB_to_HSL(this._origin), this._origin, def);
			}
			if (toChange == null)
				throw new DefinitionNotFoundException(def.ToString() + " Is not defined in theme.");
			toChange.FontStyle = fontStyle;
		}


		/// <summary>
		/// Has the same copy-on-write path as SetFontName. The size is stored as given, with no
		/// range check here.
		/// </summary>
		public void SetFontSize(ThemeFontDefs def, float size)
		{
			ThemeFontDef toChange = null;
			if (_fontDefs.ContainsKey((int)def))
			{
				toChange = _fontDefs[(int)def] as ThemeFontDef;
			}
			else
			{
				_fontDefs[(int)def] = 
					toChange = CreateFontDefinition(this, HSL.RGB_to_HSL(this._origin), this._origin, def);
			}
			if (toChange == null)
				throw new DefinitionNotFoundException(def.ToString() + " Is not defined in theme.");
			toChange.FontSize = size;
		}

		/// <summary>
		/// Has the same copy-on-write path as SetFontName. Once the colour is set,
		/// UpdateThemeFontColors will leave it alone on origin changes unless it happens to equal
		/// the derived colour.
		/// </summary>
		public void SetFontColor(ThemeFontDefs def, Color fontColor)
		{
			ThemeFontDef toChange = null;
			if (_fontDefs.ContainsKey((int)def))
			{
				toChange = _fontDefs[(int)def] as ThemeFontDef;
			}
			else
			{
				_fontDefs[(int)def] = 
					toChange = CreateFontDefinition(this, HSL.RGB_to_HSL(this._origin), this._origin, def);                    
			}
			if (toChange == null)
				throw new DefinitionNotFoundException(def.ToString() + " Is not defined in theme.");
			toChange.Color = fontColor;
		}

		/// <summary>
		/// Has the same copy-on-write path as SetFontName. UpdateContextedFontCommands reads this
		/// value into the three alignment commands.
		/// </summary>
		public void SetTextAlign(ThemeFontDefs def, HorizontalAlignment align)
		{
			ThemeFontDef toChange = null;
			if (_fontDefs.ContainsKey((int)def))
			{
				toChange = _fontDefs[(int)def] as ThemeFontDef;
			}
			else
			{
				_fontDefs[(int)def] = 
					toChange = CreateFontDefinition(this, HSL.RGB_to_HSL(this._origin), this._origin, def);
			}
			if (toChange == null)
				throw new DefinitionNotFoundException(def.ToString() + " Is not defined in theme.");
			toChange.TextAlign = align;
		}

		/// <summary>
		/// Checks for a null font before any table change. It copies only size, name and style from
		/// the font, so the definition's colour and alignment stay as they were.
		/// </summary>
		public void SetFont(ThemeFontDefs def, Font font)
		{
            if (font == null)
                throw Exceptions.NullReference("font");
			ThemeFontDef toChange = null;
			if (_fontDefs.ContainsKey((int)def))
			{
				toChange = _fontDefs[(int)def] as ThemeFontDef;
			}
			else
			{
				_fontDefs[(int)def] = 
					toChange = CreateFontDefinition(this, HSL.RGB_to_HSL(this._origin), this._origin, def);
			}
			if (toChange == null)
				throw new DefinitionNotFoundException(def.ToString() + " Is not defined in theme.");
            toChange.FontSize = font.Size;
            toChange.FontName = font.Name;
            toChange.FontStyle = font.Style;
		}

		/// <summary>
		/// Has the same copy-on-write path as the font setters, over body definitions, and replaces
		/// MainColor.
		/// </summary>
		public void SetBodyColor(ThemeBodyColorDefs def, Color color)
		{
			ThemeColorDef toChange = null;
			if (_bodyDefs.ContainsKey((int)def))
			{
				toChange = _bodyDefs[(int)def] as ThemeColorDef;
			}
			else
			{
				_bodyDefs[(int)def] = 
					toChange = CreateBodyDefinition(this, HSL.RGB_to_HSL(this._origin), this._origin, def);
			}
			if (toChange == null)
				throw new DefinitionNotFoundException(def.ToString() + " Is not defined in theme.");
			toChange.MainColor = color;
		}

		/// <summary>
		/// Has the same copy-on-write path as the font setters, over border definitions, and
		/// replaces the colour.
		/// </summary>
		public void SetBorderColor(ThemeBorderDefs def, Color color)
		{
			ThemeBorderDef toChange = null;
			if (_borderDefs.ContainsKey((int)def))
			{
				toChange = _borderDefs[(int)def] as ThemeBorderDef;
			}
			else
			{
				_borderDefs[(int)def] = 
					toChange = CreateBorderDefinition(this, HSL.RGB_to_HSL(this._origin), this._origin, def);
			}
			if (toChange == null)
				throw new DefinitionNotFoundException(def.ToString() + " Is not defined in theme.");
			toChange.Color = color;
		}



		/// <summary>
		/// Unlike the single-flag overload, this touches only definitions already held locally.
		/// Inherited or missing ones are skipped, and no local copy is made for them.
		/// </summary>
		public void SetBorderColor(Color color, params ThemeBorderDefs[] defs)
		{
			for (int i=0;i<defs.Length;i++)
			{
				if(_borderDefs.ContainsKey((int)defs[i]))
				{
					SetBorderColor(defs[i], color);
				}
			}
		}

		/// <summary>
		/// Has the same copy-on-write path as SetBorderColor, and sets the edge type.
		/// </summary>
		public void SetBorderEdgeType(ThemeBorderDefs def, BorderEdgeType type)
		{
			ThemeBorderDef toChange = null;
			if (_borderDefs.ContainsKey((int)def))
			{
				toChange = _borderDefs[(int)def] as ThemeBorderDef;
			}
			else
			{
				_borderDefs[(int)def] = 
					toChange = CreateBorderDefinition(this, HSL.RGB_to_HSL(this._origin), this._origin, def);
			}
			if (toChange == null)
				throw new DefinitionNotFoundException(def.ToString() + " Is not defined in theme.");
			toChange.BorderStyle = type;
		}


		/// <summary>
		/// Has the same copy-on-write path as SetBorderColor, and sets the width.
		/// </summary>
		public void SetBorderWidth(ThemeBorderDefs def, float width)
		{
			ThemeBorderDef toChange = null;
			if (_borderDefs.ContainsKey((int)def))
			{
				toChange = _borderDefs[(int)def] as ThemeBorderDef;
			}
			else
			{
				_borderDefs[(int)def] = 
					toChange = CreateBorderDefinition(this, HSL.RGB_to_HSL(this._origin), this._origin, def);
			}
			if (toChange == null)
				throw new DefinitionNotFoundException(def.ToString() + " Is not defined in theme.");
			toChange.Width = width;
		}

		/// <summary>
		/// Has the same copy-on-write path as SetBorderColor, and sets the dash style.
		/// </summary>
		public void SetBorderDashStyle(ThemeBorderDefs def, DashStyle dashStyle)
		{
			ThemeBorderDef toChange = null;
			if (_borderDefs.ContainsKey((int)def))
			{
				toChange = _borderDefs[(int)def] as ThemeBorderDef;
			}
			else
			{
				_borderDefs[(int)def] =
					toChange = CreateBorderDefinition(this, HSL.RGB_to_HSL(this._origin), this._origin, def);
			}
			if (toChange == null)
				throw new DefinitionNotFoundException(def.ToString() + " Is not defined in theme.");
			toChange.DashStyle = dashStyle;
		}

		#endregion

		#region persistence

		#region const for attribute name
		public const string _XmlRoot = "Theme";
		
		/// <summary>
		/// Short attribute names for the three supported masks, each written as a decimal int.
		/// </summary>
		const string _XmlSupportedBodyDefsAtt = "SBodyD";
		const string _XmlSupportedFontDefsAtt = "SFontD";
		const string _XmlSupportedBorderDefsAtt = "SBorderD";
		
		const string _XmlBodyDefsNode = "BodyDefs";
		const string _XmlBorderDefsNode = "BorderDefs";
		const string _XmlFontDefsNode = "FontDefs";

		const string _XmlHostId = "HostId";
		const string _XmlOriginColor = "OriginColor";
		const string _XmlNameAtt = "Name";
		const string _XmlIsRoot = "IsRoot";
		const string _XmlKey = "Key";

		#endregion

		/// <summary>
		/// The reader must be placed on the Theme element. The child order it expects is
		/// OriginColor, BodyDefs, BorderDefs, FontDefs, then an optional CustomDefinitions, which
		/// is the order Serialize writes. A missing or non-numeric mask attribute makes int.Parse
		/// throw.
		/// </summary>
		public void Deserialize(XmlTextReader reader)
		{
			if(reader==null)
			{
				throw Exceptions.NullReference("reader");
			}
			if (!reader.Name.Equals(_XmlRoot))
				throw DeserializationException.Generate(reader.Name, _XmlRoot);
			this._name = reader.GetAttribute(_XmlNameAtt);
			_supportedBodyDefs = (ThemeBodyColorDefs)int.Parse(reader.GetAttribute(_XmlSupportedBodyDefsAtt));
			_supportedBorderDefs = (ThemeBorderDefs)int.Parse(reader.GetAttribute(_XmlSupportedBorderDefsAtt));
			_supportedFontDefs = (ThemeFontDefs)int.Parse(reader.GetAttribute(_XmlSupportedFontDefsAtt));
			_isRoot = reader.GetAttribute(_XmlIsRoot) == "1";
			_key = reader.GetAttribute(_XmlKey);
			// The host id is optional. FetchHost can resolve it only when _env was set before this
			// call, as in the environment-taking constructors.
			if (reader.MoveToAttribute(_XmlHostId))
			{
				_hostId = reader.Value;
				this.FetchHost();
			}
			reader.Read();
			this._origin = CColors.DeserializeColor(reader, _XmlOriginColor);
			#region body
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				// The loop body never calls Read, so it ends only because each definition
				// constructor moves the reader forward to the closing BodyDefs tag. Entries are
				// stored under their own DefinitionKey, so the order in the XML does not matter.
				while (true)
				{
					if (reader.Name.Equals(_XmlBodyDefsNode) && (reader.NodeType == XmlNodeType.EndElement))
						break;

					ThemeColorDef def = new ThemeColorDef(this, reader);
					_bodyDefs[(int)def.DefinitionKey] = def;

				}
			}
			#endregion
			reader.Read();
			// Fills every supported body definition missing from the XML with a default from the
			// origin just read. As a result, a loaded theme holds local entries rather than
			// inheriting from a root.
			AddAllNonExistingBodyDefs(this);
			#region border
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				while (true)
				{
					if (reader.Name.Equals(_XmlBorderDefsNode) && reader.NodeType == XmlNodeType.EndElement)
						break;

					ThemeBorderDef def = new ThemeBorderDef(this, reader);
					_borderDefs[(int)def.DefinitionKey] = def;
				}
			}
			#endregion
			reader.Read();
			// Has the same gap-filling as for bodies. Any border definition that
			// CreateBorderDefinition can build is present after loading.
			AddAllNonExistingBorderDefs(this);
			#region font
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				while (true)
				{
					if (reader.Name.Equals(_XmlFontDefsNode) && reader.NodeType == XmlNodeType.EndElement)
						break;

					ThemeFontDef def = new ThemeFontDef(this, reader);
					_fontDefs[(int)def.DefinitionKey] = def;
				}
			}
			#endregion
			reader.Read();
			// Font gap-filling can read Host for the widget header font, which may trigger
			// FetchHost.
			AddAllNonExistingFontDefs(this);
			if(reader.Name.Equals("CustomDefinitions"))
			{
				this._customDefs.Deserialize(reader);
			}
			reader.Read();

		}

		/// <summary>
		/// Writes attributes, then the origin, then the three tables, then custom definitions, in
		/// the order Deserialize reads them. Hashtable enumeration order is unspecified, but
		/// reading keys each entry by its DefinitionKey.
		/// </summary>
		public void Serialize(XmlTextWriter writer)
		{
			if(writer==null)
			{
				throw Exceptions.NullReference("writer");
			}
				
			writer.WriteStartElement(_XmlRoot);
			{
				writer.WriteAttributeString(_XmlNameAtt, this._name);
				writer.WriteAttributeString(_XmlSupportedBodyDefsAtt, ((int)_supportedBodyDefs).ToString());
				writer.WriteAttributeString(_XmlSupportedBorderDefsAtt, ((int)_supportedBorderDefs).ToString());
				writer.WriteAttributeString(_XmlSupportedFontDefsAtt, ((int)_supportedFontDefs).ToString());
				writer.WriteAttributeString(_XmlIsRoot, _isRoot ? "1" : "0");
				writer.WriteAttributeString(_XmlKey, _key);
                // The host id is written only when _host is resolved. An id held without a
                // resolved host is not saved.
                if(_host!=null)
				    writer.WriteAttributeString(_XmlHostId, _hostId);
				CColors.SerializeColor(writer, _origin, _XmlOriginColor);
				writer.WriteStartElement(_XmlBodyDefsNode);
				{
					foreach (DictionaryEntry o in _bodyDefs)
					{
						(o.Value as ThemeColorDef).Serialize(writer);
					}
				}
				writer.WriteEndElement();
				writer.WriteStartElement(_XmlBorderDefsNode);
				{
					foreach (DictionaryEntry o in _borderDefs)
					{
						(o.Value as ThemeBorderDef).Serialize(writer);
					}
				}
				writer.WriteEndElement();
				writer.WriteStartElement(_XmlFontDefsNode);
				{
					foreach (DictionaryEntry o in _fontDefs)
					{
						(o.Value as ThemeFontDef).Serialize(writer);
					}
				}
				writer.WriteEndElement();
				this.CustomDefinitions.Serialize(writer);
			}
			writer.WriteEndElement();
		}

		#endregion
		#region private methods

		#region public methods

		/// <summary>
		/// Rests the theme definitions, the host element mut be connected for this to work.
		/// </summary>
		public void ResetThemeData(bool clear, Color prevoriginColor, HSL prevOrigin)
		{
			if(_host==null && !FetchHost() && !_isRoot )
				throw new DefinitionNotFoundException("Theme instace cannot access hosting IThemed object");

            HSL hsl = HSL.RGB_to_HSL(this._origin);
			if (clear)
            {
                _bodyDefs.Clear();
                _borderDefs.Clear();
                _fontDefs.Clear();
				// On the clearing path prevOrigin is not used, which is why the constructor passes
				// null.
				CreateDefaultThemeFonts(this, hsl, this._origin);
				CreateDefaultThemeColors(this, hsl, this._origin);
				CreateDefaultThemeBorderDefs(this, hsl, this._origin);
			}
			else
			{
				UpdateThemeBodyColors(this, hsl, this.Origin, prevOrigin, prevoriginColor);
				UpdateThemeFontColors(this, hsl, this.Origin, prevOrigin, prevoriginColor);
				UpdateThemeBorderColors(this, hsl, this.Origin, prevOrigin, prevoriginColor);
			}
		}	

		/// <summary>
		/// Copies the masks, name, environment, origin and key. The tables are copied with
		/// Hashtable.Clone, which is shallow, so both themes share the same definition objects. The
		/// clone has no host or host id, is not a root, and starts with empty custom definitions.
		/// </summary>
		public Theme Clone()
		{
			Theme toReturn = new Theme();
			toReturn._supportedFontDefs = this._supportedFontDefs;
			toReturn._supportedBorderDefs = this._supportedBorderDefs;
			toReturn._supportedBodyDefs = this._supportedBodyDefs;
			toReturn._fontDefs = (Hashtable)this._fontDefs.Clone();
			toReturn._bodyDefs = (Hashtable)this._bodyDefs.Clone();
			toReturn._borderDefs = (Hashtable)this._borderDefs.Clone();
		    toReturn._name = this._name;
            toReturn._env = this._env;
			toReturn._origin = this._origin;
			toReturn._key = this._key;
			return toReturn;
		}

		/// <summary>
		/// The host's three masks must equal this theme's, or DefinitionErrorException is thrown.
		/// The copy rules match Clone(), and the clone is tied to the given host and its
		/// environment. Context commands are not refreshed here.
		/// </summary>
		public Theme Clone(IThemed host)
		{
			if(host==null)
			{
				throw Exceptions.NullReference("host");
			}
			if (host.BorderDefs != _supportedBorderDefs)
				throw new DefinitionErrorException("Host and local border definitions arnt equal");
			if (host.BodyColorDefs != _supportedBodyDefs)
				throw new DefinitionErrorException("Host and local body definitions arnt equal");
			if (host.FontDefs != _supportedFontDefs)
				throw new DefinitionErrorException("Host and local font definitions arnt equal");
			Theme toReturn = new Theme();
			toReturn._supportedFontDefs = this._supportedFontDefs;
			toReturn._supportedBorderDefs = this._supportedBorderDefs;
			toReturn._supportedBodyDefs = this._supportedBodyDefs;
			toReturn._fontDefs = (Hashtable)this._fontDefs.Clone();
			toReturn._bodyDefs = (Hashtable)this._bodyDefs.Clone();
			toReturn._borderDefs = (Hashtable)this._borderDefs.Clone();
		    toReturn._name = this._name;
		    toReturn._origin = this._origin;
			toReturn._key = this._key;
            toReturn._env = host.GetEnvironment();
			toReturn._hostId = host.DID;
			toReturn._host = host;
            return toReturn;
		}

		#endregion

		#region private statics
		#region themes
		/// <summary>
		/// Origin WHITE0
		/// </summary>
		/// <returns></returns>
		static Color DefaultThemedOrigin
		{
			get
			{
				return Color.White;
			}
		}
		#endregion
		#region definition color genarators

		#region fonts
		/// <summary>
		/// A white or blended origin gives a fixed WhiteTheme_ colour. Otherwise Button, Combo,
		/// Header and the text-box family get black. Widget headers get white text when the
		/// origin's L is below 0.58 and black otherwise; an origin with L = 0.3 gives white. Flags
		/// not listed here return the origin colour itself.
		/// </summary>
		private static Color GetFontColor(HSL source, Color sourceclr, ThemeFontDefs fontType)
		{
			HSL toReturn = new HSL(source);
			switch (fontType)
			{
				case ThemeFontDefs.Button:
					{
						if (CColors.IsWhiteOrBlended(sourceclr))
						{
							return WhiteTheme_ButtonForeground;
						}
						toReturn.H = 0;
						toReturn.S = 0;
						toReturn.L = 0;
					}
					break;
				case ThemeFontDefs.Combo:
					{
						if (CColors.IsWhiteOrBlended(sourceclr))
						{
							return WhiteTheme_DefaultForeground;
						}
						toReturn.H = 0;
						toReturn.S = 0;
						toReturn.L = 0;
					}
					break;
                case ThemeFontDefs.Header:
					{
						if (CColors.IsWhiteOrBlended(sourceclr))
						{
							return WhiteTheme_HeaderForeground;
						}
						toReturn.H = 0;
						toReturn.S = 0;
						toReturn.L = 0;
					}
					break;
				case ThemeFontDefs.WidgetHeader:
					{
						if (CColors.IsWhiteOrBlended(sourceclr))
						{
							return WhiteTheme_HeaderForeground;
						}
						if (source.L < 0.58)
						{
							return Color.White;
						}
						return Color.Black;
					}
				case ThemeFontDefs.Textbox:
				case ThemeFontDefs.RichEdit:
				case ThemeFontDefs.Label:
					{
						if (CColors.IsWhiteOrBlended(sourceclr))
						{
							return WhiteTheme_DefaultForeground;
						}
						toReturn = HSL.RGB_to_HSL(Color.Black);
					}
					break;
			}
			return HSL.HSL_to_RGB(toReturn);
		}
		#endregion
		#region borders
		/// <summary>
		/// A white or blended origin gives a fixed WhiteTheme_ border. Otherwise Chart, Label,
		/// Widget and RichEdit borders keep the origin hue with alpha 0, so they are invisible.
		/// Pivot uses the origin itself. Button, Textbox, Combo, List and Panel darken L by 0.1, so
		/// L = 0.6 becomes 0.5. Page sets L to _pageBorderBrightness.
		/// </summary>
		private static Color GetBorderColor(HSL source, Color sourceclr, ThemeBorderDefs borderType)
		{
			HSL toReturn = new HSL(source);
			switch (borderType)
			{
				case ThemeBorderDefs.Chart:
                case ThemeBorderDefs.Label:
				case ThemeBorderDefs.Widget:
				case ThemeBorderDefs.RichEdit:
					{
						if (CColors.IsWhiteOrBlended(sourceclr))
						{
							return WhiteTheme_TransparentBorder;
						}
						toReturn.A = 0;
					}
					break;
				case ThemeBorderDefs.Pivot:
					{
						if (CColors.IsWhiteOrBlended(sourceclr))
						{
							return WhiteTheme_DefaultBorder;
						}
					}
					break;
				case ThemeBorderDefs.Button:
					{
						if (CColors.IsWhiteOrBlended(sourceclr))
						{
							return WhiteTheme_ButtonBorder;
						}
						toReturn.L -= 0.1f;
					}
					break;

				case ThemeBorderDefs.Textbox:
				case ThemeBorderDefs.Combo:
				case ThemeBorderDefs.List:
					{
						if (CColors.IsWhiteOrBlended(sourceclr))
						{
							return WhiteTheme_DefaultBorder;
						}
						toReturn.L -= 0.1f;
					}
					break;
				case ThemeBorderDefs.Panel:
					{
						if (CColors.IsWhiteOrBlended(sourceclr))
						{
							return WhiteTheme_DefaultBorder;
						}
						toReturn.L -= 0.1f;
					}
					break;
				case ThemeBorderDefs.Page:
					{
						if (CColors.IsWhiteOrBlended(sourceclr))
						{
							return WhiteTheme_DefaultBorder;
						}
						toReturn.L = _pageBorderBrightness;
					}
					break;
			}
			return HSL.HSL_to_RGB(toReturn);
		}
		#endregion
		#region bodies
		/// <summary>
		/// Derives each body colour from the origin. Chart, Page and Textbox are always white.
		/// Label and RichEdit keep the origin hue with alpha 0. Header, Panel, Document and
		/// WidgetHeader use the origin itself unless it is white or blended, in which case they use
		/// fixed constants.
		/// </summary>
		private static Color GetBodyColor(HSL source, Color sourceclr, ThemeBodyColorDefs bodyType)
		{
			HSL toReturn = new HSL(source);
			switch (bodyType)
			{
				case ThemeBodyColorDefs.Grid:
					{
						if (CColors.IsWhiteOrBlended(sourceclr))
						{
							return WhiteTheme_DefaultBackground;
						}
						// Grid shifts L away from the middle. An origin CColors.IsLight accepts
						// gets L + 0.1, any other gets L − 0.1.
						if(CColors.IsLight(HSL.HSL_to_RGB(toReturn)))
						{
							toReturn.L = toReturn.L+0.1;
						}
						else			
						{
							toReturn.L = toReturn.L-0.1;
						}
					}
					break;
				case ThemeBodyColorDefs.Chart:
                    return Color.White;
				case ThemeBodyColorDefs.Header:
				case ThemeBodyColorDefs.Panel:
				case ThemeBodyColorDefs.Document:
					{
						if (CColors.IsWhiteOrBlended(sourceclr))
						{
							return WhiteTheme_PanelBackground;
						}
					}
					break;
				case ThemeBodyColorDefs.WidgetHeader:
					{
						if (CColors.IsWhiteOrBlended(sourceclr))
						{
							return WhiteTheme_DefaultBackground;
						}
					}
					break;
				case ThemeBodyColorDefs.Label:
				case ThemeBodyColorDefs.RichEdit:
					{
						toReturn.A = 0;
					}
					break;
				case ThemeBodyColorDefs.Page:
					{
						toReturn = HSL.RGB_to_HSL(Color.White);
					}
					break;
				case ThemeBodyColorDefs.Button:
					{
						if (CColors.IsWhiteOrBlended(sourceclr))
						{
							return WhiteTheme_ButtonBackground;
						}
						// A button body caps saturation at _buttonSaturation and raises brightness
						// to at least _buttonBrightness. A combo body caps brightness at
						// _comboBrightness and saturation at _comboSaturation. On a white origin,
						// both use WhiteTheme_ButtonBackground.
						toReturn.RestrictMaxSaturation(_buttonSaturation, false);
						toReturn.RestrictMinBrightness(_buttonBrightness);
					}
					break;
				case ThemeBodyColorDefs.Combo:
					{
						if (CColors.IsWhiteOrBlended(sourceclr))
						{
							return WhiteTheme_ButtonBackground;
						}
						toReturn.RestrictMaxBrightness(_comboBrightness);
						toReturn.RestrictMaxSaturation(_comboSaturation, false);
					}
					break;
                case ThemeBodyColorDefs.Textbox:
                    toReturn = HSL.RGB_to_HSL(Color.White);
                    break;
			}
			return HSL.HSL_to_RGB(toReturn);
		}
		#endregion
		#endregion
		#region create definitions
		/// <summary>
		/// Throws for a null theme or a flag outside the font mask. Button, Combo and Textbox use
		/// the 9pt default font. Header uses the 16pt header font. Label and RichEdit use the rich
		/// edit font, and RichEdit takes its colour from the Label rule, which gives the same
		/// result. Any other supported flag returns null, and callers either skip that null or
		/// throw on it.
		/// </summary>
		private static ThemeFontDef CreateFontDefinition(Theme theme, HSL hsl, Color c, ThemeFontDefs definition)
		{
			if (theme == null)
				throw Exceptions.NullReference("theme");
			if ((definition & theme._supportedFontDefs) == 0)
				throw new DefinitionNotFoundException("Theme instace does not support " + definition.ToString());
			ThemeFontDef toReturn = null;
			// Only a host whose Root is an EnvironmentDocument created before the version
			// threshold gets the older 10pt widget header font. A missing host or any other root
			// type gets the 16pt font.
			if (definition == ThemeFontDefs.WidgetHeader)
			{
				if (theme.Host != null)
				{
					EnvironmentDocument doc = theme.Host.Root as EnvironmentDocument;
					if (doc != null)
					{
						if (doc.CreationVersion < _DefaultWidgetHeaderFontChangeVersion)
						{
							return new ThemeFontDef(theme, _WidgetHeaderFontName, (int)definition, _DefaultWidgetHeaderFontOld, Theme.GetFontColor(hsl, c, ThemeFontDefs.WidgetHeader));
						}
					}
				}
				return new ThemeFontDef(theme, _WidgetHeaderFontName, (int)definition, _DefaultWidgetHeaderFont, Theme.GetFontColor(hsl, c, ThemeFontDefs.WidgetHeader));
			}
			if (definition == ThemeFontDefs.Button)
				toReturn = (new ThemeFontDef(theme, _ButtonFontName, (int)definition, _DefaultFont, Theme.GetFontColor(hsl, c, ThemeFontDefs.Button)));
            else if (definition == ThemeFontDefs.Header)
                toReturn = (new ThemeFontDef(theme, _HeaderFontName, (int)definition, _DefaultWidgetHeaderFont, Theme.GetFontColor(hsl, c, ThemeFontDefs.Header)));
			else if (definition == ThemeFontDefs.Combo)
				toReturn = (new ThemeFontDef(theme, _ComboFontName, (int)definition, _DefaultFont, Theme.GetFontColor(hsl, c, ThemeFontDefs.Combo)));
			else if (definition == ThemeFontDefs.Textbox)
				toReturn = (new ThemeFontDef(theme, _TextboxFontName, (int)definition, _DefaultFont, Theme.GetFontColor(hsl, c, ThemeFontDefs.Textbox)));
			else if (definition == ThemeFontDefs.Label)
				toReturn = (new ThemeFontDef(theme, _LabelFontName, (int)definition, _DefaultRichEditFont, Theme.GetFontColor(hsl, c, ThemeFontDefs.Label)));
			else if (definition == ThemeFontDefs.RichEdit)
				toReturn = (new ThemeFontDef(theme, _RicheditFontName, (int)definition, _DefaultRichEditFont, GetFontColor(hsl, c, ThemeFontDefs.Label)));
			else
				return toReturn;
			return toReturn;
		}
		/// <summary>
		/// Has the same null and mask checks as CreateFontDefinition. Page borders get width 0 and
		/// all other listed kinds get width 1, with colours from GetBorderColor. An unlisted flag
		/// returns null.
		/// </summary>
		private static ThemeBorderDef CreateBorderDefinition(Theme theme, HSL hsl, Color c, ThemeBorderDefs definition)
		{
			if (theme == null)
				throw Exceptions.NullReference("theme");
			if ((definition & theme._supportedBorderDefs) == 0)
				throw new DefinitionNotFoundException("Theme instace does not support " + definition.ToString());
			ThemeBorderDef toReturn = null;
			if (definition == ThemeBorderDefs.Page)
				toReturn = (new ThemeBorderDef(theme, _PageBorderName, (int)definition, Theme.GetBorderColor(hsl, c, ThemeBorderDefs.Page), 0f));
			else if (definition == ThemeBorderDefs.RichEdit)
				toReturn = (new ThemeBorderDef(theme, _RicheditBorderName, (int)definition, Theme.GetBorderColor(hsl, c, ThemeBorderDefs.RichEdit), 1f));
            else if (definition == ThemeBorderDefs.Label)
                toReturn = (new ThemeBorderDef(theme, _LabelBorderName, (int)definition, Theme.GetBorderColor(hsl, c, ThemeBorderDefs.Label), 1f));
			else if (definition == ThemeBorderDefs.Widget)
				toReturn = (new ThemeBorderDef(theme, _WidgetBorderName, (int)definition, Theme.GetBorderColor(hsl, c, ThemeBorderDefs.Widget), 1f));
			else if (definition == ThemeBorderDefs.Panel)
				toReturn = (new ThemeBorderDef(theme, _PanelBorderName, (int)definition, Theme.GetBorderColor(hsl, c, ThemeBorderDefs.Panel), 1f));
			else if (definition == ThemeBorderDefs.Pivot)
				toReturn = (new ThemeBorderDef(theme, _PivotBorderName, (int)definition, Theme.GetBorderColor(hsl, c, ThemeBorderDefs.Pivot), 1f));
			else if (definition == ThemeBorderDefs.Chart)
				toReturn = (new ThemeBorderDef(theme, _ChartBorderName, (int)definition, Theme.GetBorderColor(hsl, c, ThemeBorderDefs.Chart), 1f));
            else if (definition == ThemeBorderDefs.List)
                toReturn = (new ThemeBorderDef(theme, _ListBorderName, (int)definition, Theme.GetBorderColor(hsl, c, ThemeBorderDefs.List), 1f));
			else if (definition == ThemeBorderDefs.Combo)
				toReturn = (new ThemeBorderDef(theme, _ComboBorderName, (int)definition, Theme.GetBorderColor(hsl, c, ThemeBorderDefs.Combo), 1f));
			else if (definition == ThemeBorderDefs.Textbox)
				toReturn = (new ThemeBorderDef(theme, _TextboxBorderName, (int)definition, Theme.GetBorderColor(hsl, c, ThemeBorderDefs.Textbox), 1f));
			else if (definition == ThemeBorderDefs.Button)
				toReturn = (new ThemeBorderDef(theme, _ButtonBorderName, (int)definition, Theme.GetBorderColor(hsl, c, ThemeBorderDefs.Button), 1f));
			else
				return toReturn;
			return toReturn;
		}
		/// <summary>
		/// Has the same null and mask checks. The name constant is paired with the flag, and the
		/// colour comes from GetBodyColor. An unlisted flag returns null.
		/// </summary>
		private static ThemeColorDef CreateBodyDefinition(Theme theme, HSL hsl, Color c, ThemeBodyColorDefs definition)
		{
			if (theme == null)
				throw Exceptions.NullReference("theme");
			if ((definition & theme._supportedBodyDefs) == 0)
				throw new DefinitionNotFoundException("Theme instace does not support " + definition.ToString());
			ThemeColorDef toReturn = null;
			hsl = new HSL(hsl);
			if (definition == ThemeBodyColorDefs.WidgetHeader)
				toReturn = (new ThemeColorDef(theme, _WidgetHeaderColorName, (int)definition, Theme.GetBodyColor(hsl, c, definition)));
			else if (definition == ThemeBodyColorDefs.Header)
				toReturn = (new ThemeColorDef(theme, _HeaderColorName, (int)definition, Theme.GetBodyColor(hsl, c, definition)));
			else if (definition == ThemeBodyColorDefs.Textbox)
				toReturn = (new ThemeColorDef(theme, _TextboxColorName, (int)definition, Theme.GetBodyColor(hsl, c, definition)));
			else if (definition == ThemeBodyColorDefs.RichEdit)
				toReturn = (new ThemeColorDef(theme, _RicheditColorName, (int)definition, Theme.GetBodyColor(hsl, c, definition)));
			else if (definition == ThemeBodyColorDefs.Label)
				toReturn = (new ThemeColorDef(theme, _LabelColorName, (int)definition, Theme.GetBodyColor(hsl, c, definition)));
			else if (definition == ThemeBodyColorDefs.Button)
				toReturn = (new ThemeColorDef(theme, _ButtonBackground, (int)definition, Theme.GetBodyColor(hsl, c, definition)));
			else if (definition == ThemeBodyColorDefs.Combo)
				toReturn = (new ThemeColorDef(theme, _ComboColorName, (int)definition, Theme.GetBodyColor(hsl, c, definition)));
			else if (definition == ThemeBodyColorDefs.Chart)
				toReturn = (new ThemeColorDef(theme, _ChartColorName, (int)definition, Theme.GetBodyColor(hsl, c, definition)));
			else if (definition == ThemeBodyColorDefs.Grid)
				toReturn = (new ThemeColorDef(theme, _GridColorName, (int)definition, Theme.GetBodyColor(hsl, c, definition)));
			else if (definition == ThemeBodyColorDefs.Panel)
				toReturn = (new ThemeColorDef(theme, _PanelColorName, (int)definition, Theme.GetBodyColor(hsl, c, definition)));
			else if (definition == ThemeBodyColorDefs.Page)
				toReturn = (new ThemeColorDef(theme, _PageColorName, (int)definition, Theme.GetBodyColor(hsl, c, definition)));
			else if (definition == ThemeBodyColorDefs.Document)
				toReturn = (new ThemeColorDef(theme, _DocumentColorName, (int)definition, Theme.GetBodyColor(hsl, c, definition)));
			else
				return toReturn;
			return toReturn;
		}
		#endregion
		#region create defaults third order
		/// <summary>
		/// Overwrites the entry for each supported body flag with a fresh default. The exception is
		/// Page, which is added only when absent; after ResetThemeData has cleared the table it is
		/// always absent.
		/// </summary>
		private static void CreateDefaultThemeColors(Theme theme, HSL hsl, Color c)
		{
			if (theme == null)
			{
				throw Exceptions.NullReference("theme");
			}
			if ((theme._supportedBodyDefs & ThemeBodyColorDefs.WidgetHeader) != 0)
				theme._bodyDefs[(int)ThemeBodyColorDefs.WidgetHeader] = CreateBodyDefinition(theme, hsl, c, ThemeBodyColorDefs.WidgetHeader);
			if ((theme._supportedBodyDefs & ThemeBodyColorDefs.Header) != 0)
				theme._bodyDefs[(int)ThemeBodyColorDefs.Header] = CreateBodyDefinition(theme, hsl, c, ThemeBodyColorDefs.Header);
			if ((theme._supportedBodyDefs & ThemeBodyColorDefs.Label) != 0)
				theme._bodyDefs[(int)ThemeBodyColorDefs.Label] = CreateBodyDefinition(theme, hsl, c, ThemeBodyColorDefs.Label);
			if ((theme._supportedBodyDefs & ThemeBodyColorDefs.RichEdit) != 0)
				theme._bodyDefs[(int)ThemeBodyColorDefs.RichEdit] = CreateBodyDefinition(theme, hsl, c, ThemeBodyColorDefs.RichEdit);
			if ((theme._supportedBodyDefs & ThemeBodyColorDefs.Combo) != 0)
				theme._bodyDefs[(int)ThemeBodyColorDefs.Combo] = CreateBodyDefinition(theme, hsl, c, ThemeBodyColorDefs.Combo);
			if ((theme._supportedBodyDefs & ThemeBodyColorDefs.Button) != 0)
				theme._bodyDefs[(int)ThemeBodyColorDefs.Button] = CreateBodyDefinition(theme, hsl, c, ThemeBodyColorDefs.Button);
			if ((theme._supportedBodyDefs & ThemeBodyColorDefs.Chart) != 0)
				theme._bodyDefs[(int)ThemeBodyColorDefs.Chart] = CreateBodyDefinition(theme, hsl, c, ThemeBodyColorDefs.Chart);
			if ((theme._supportedBodyDefs & ThemeBodyColorDefs.Grid) != 0)
				theme._bodyDefs[(int)ThemeBodyColorDefs.Grid] = CreateBodyDefinition(theme, hsl, c, ThemeBodyColorDefs.Grid);
			if ((theme._supportedBodyDefs & ThemeBodyColorDefs.Panel) != 0)
				theme._bodyDefs[(int)ThemeBodyColorDefs.Panel] = CreateBodyDefinition(theme, hsl, c, ThemeBodyColorDefs.Panel);
			if ((theme._supportedBodyDefs & ThemeBodyColorDefs.Textbox) != 0)
				theme._bodyDefs[(int)ThemeBodyColorDefs.Textbox] = CreateBodyDefinition(theme, hsl, c, ThemeBodyColorDefs.Textbox);
			if ((theme._supportedBodyDefs & ThemeBodyColorDefs.Page) != 0)
				if (!theme._bodyDefs.ContainsKey((int)ThemeBodyColorDefs.Page))
					theme._bodyDefs[(int)ThemeBodyColorDefs.Page] = CreateBodyDefinition(theme, hsl, c, ThemeBodyColorDefs.Page);
			if ((theme._supportedBodyDefs & ThemeBodyColorDefs.Document) != 0)
				theme._bodyDefs[(int)ThemeBodyColorDefs.Document] = CreateBodyDefinition(theme, hsl, c, ThemeBodyColorDefs.Document);
		}
		/// <summary>
		/// Overwrites the entry for each supported border flag with a fresh default from the given
		/// origin.
		/// </summary>
		private static void CreateDefaultThemeBorderDefs(Theme theme, HSL hsl, Color c)
		{
			if (theme == null)
			{
				throw Exceptions.NullReference("theme");
			}
			if ((theme._supportedBorderDefs & ThemeBorderDefs.Page) != 0)
				theme._borderDefs[(int)ThemeBorderDefs.Page] = CreateBorderDefinition(theme, hsl, c, ThemeBorderDefs.Page);
            if ((theme._supportedBorderDefs & ThemeBorderDefs.Label) != 0)
                theme._borderDefs[(int)ThemeBorderDefs.Label] = CreateBorderDefinition(theme, hsl, c, ThemeBorderDefs.Label);
			if ((theme._supportedBorderDefs & ThemeBorderDefs.RichEdit) != 0)
				theme._borderDefs[(int)ThemeBorderDefs.RichEdit] = CreateBorderDefinition(theme, hsl, c, ThemeBorderDefs.RichEdit);
			if ((theme._supportedBorderDefs & ThemeBorderDefs.Widget) != 0)
				theme._borderDefs[(int)ThemeBorderDefs.Widget] = CreateBorderDefinition(theme, hsl, c, ThemeBorderDefs.Widget);
			if ((theme._supportedBorderDefs & ThemeBorderDefs.Panel) != 0)
				theme._borderDefs[(int)ThemeBorderDefs.Panel] = CreateBorderDefinition(theme, hsl, c, ThemeBorderDefs.Panel);
			if ((theme._supportedBorderDefs & ThemeBorderDefs.Textbox) != 0)
				theme._borderDefs[(int)ThemeBorderDefs.Textbox] = CreateBorderDefinition(theme, hsl, c, ThemeBorderDefs.Textbox);
			if ((theme._supportedBorderDefs & ThemeBorderDefs.Combo) != 0)
				theme._borderDefs[(int)ThemeBorderDefs.Combo] = CreateBorderDefinition(theme, hsl, c, ThemeBorderDefs.Combo);
			if ((theme._supportedBorderDefs & ThemeBorderDefs.List) != 0)
				theme._borderDefs[(int)ThemeBorderDefs.List] = CreateBorderDefinition(theme, hsl, c, ThemeBorderDefs.List);
			if ((theme._supportedBorderDefs & ThemeBorderDefs.Chart) != 0)
				theme._borderDefs[(int)ThemeBorderDefs.Chart] = CreateBorderDefinition(theme, hsl, c, ThemeBorderDefs.Chart);
			if ((theme._supportedBorderDefs & ThemeBorderDefs.Pivot) != 0)
				theme._borderDefs[(int)ThemeBorderDefs.Pivot] = CreateBorderDefinition(theme, hsl, c, ThemeBorderDefs.Pivot);
			if ((theme._supportedBorderDefs & ThemeBorderDefs.Button) != 0)
				theme._borderDefs[(int)ThemeBorderDefs.Button] = CreateBorderDefinition(theme, hsl, c, ThemeBorderDefs.Button);
		}

		/// <summary>
		/// Overwrites the entry for each supported font flag with a fresh default. The widget
		/// header entry may read Host to choose its font.
		/// </summary>
		private static void CreateDefaultThemeFonts(Theme theme, HSL hsl, Color c)
		{
			if (theme == null)
			{
				throw Exceptions.NullReference("theme");
			}
			if ((theme._supportedFontDefs & ThemeFontDefs.Button) != 0)
				theme._fontDefs[(int)ThemeFontDefs.Button] = CreateFontDefinition(theme, hsl, c, ThemeFontDefs.Button);
			if ((theme._supportedFontDefs & ThemeFontDefs.WidgetHeader) != 0)
				theme._fontDefs[(int)ThemeFontDefs.WidgetHeader] = CreateFontDefinition(theme, hsl, c, ThemeFontDefs.WidgetHeader);
			if ((theme._supportedFontDefs & ThemeFontDefs.Header) != 0)
				theme._fontDefs[(int)ThemeFontDefs.Header] = CreateFontDefinition(theme, hsl, c, ThemeFontDefs.Header);
			if ((theme._supportedFontDefs & ThemeFontDefs.RichEdit) != 0)
				theme._fontDefs[(int)ThemeFontDefs.RichEdit] = CreateFontDefinition(theme, hsl, c, ThemeFontDefs.RichEdit);
			if ((theme._supportedFontDefs & ThemeFontDefs.Label) != 0)
				theme._fontDefs[(int)ThemeFontDefs.Label] = CreateFontDefinition(theme, hsl, c, ThemeFontDefs.Label);
			if ((theme._supportedFontDefs & ThemeFontDefs.Textbox) != 0)
				theme._fontDefs[(int)ThemeFontDefs.Textbox] = CreateFontDefinition(theme, hsl, c, ThemeFontDefs.Textbox);
			if ((theme._supportedFontDefs & ThemeFontDefs.Combo) != 0)
				theme._fontDefs[(int)ThemeFontDefs.Combo] = CreateFontDefinition(theme, hsl, c, ThemeFontDefs.Combo);
		}

		/// <summary>
		/// Goes through every value of the body enum and adds a default for each one that is
		/// supported and missing. It never replaces an existing entry and skips null results, so
		/// entries loaded from XML are kept.
		/// </summary>
		private static void AddAllNonExistingBodyDefs(Theme theme)
		{
			HSL hsl = HSL.RGB_to_HSL(theme.Origin);
			Array arr = Enum.GetValues(typeof (ThemeBodyColorDefs));
			for (int i = 0; i < arr.Length; i++)
			{
				ThemeBodyColorDefs def = (ThemeBodyColorDefs) arr.GetValue(i);
				int iDef = (int) def;
				if ((theme._supportedBodyDefs & def) != 0)
				{
					if (!theme._bodyDefs.ContainsKey(iDef))
					{
						ThemeColorDef tDef = CreateBodyDefinition(theme, hsl, theme.Origin, def);
						if (tDef != null)
						{
							theme._bodyDefs.Add(iDef, tDef);
						}
					}
				}
			}
		}

		/// <summary>
		/// Has the same fill-only rules as AddAllNonExistingBodyDefs, for fonts.
		/// </summary>
		private static void AddAllNonExistingFontDefs(Theme theme)
		{
			HSL hsl = HSL.RGB_to_HSL(theme.Origin);
			Array arr = Enum.GetValues(typeof (ThemeFontDefs));
			for (int i = 0; i < arr.Length; i++)
			{
				ThemeFontDefs def = (ThemeFontDefs) arr.GetValue(i);
				int iDef = (int) def;
				if ((theme._supportedFontDefs & def) != 0)
				{
					if (!theme._fontDefs.ContainsKey(iDef))
					{
						ThemeFontDef tDef = CreateFontDefinition(theme, hsl, theme.Origin, def);
						if (tDef != null)
						{
							theme._fontDefs.Add(iDef, tDef);
						}
					}
				}
			}
		}

		/// <summary>
		/// Has the same fill-only rules as AddAllNonExistingBodyDefs, for borders.
		/// </summary>
		private static void AddAllNonExistingBorderDefs(Theme theme)
		{
			HSL hsl = HSL.RGB_to_HSL(theme.Origin);
			Array arr = Enum.GetValues(typeof (ThemeBorderDefs));
			for (int i = 0; i < arr.Length; i++)
			{
				ThemeBorderDefs def = (ThemeBorderDefs) arr.GetValue(i);
				int iDef = (int) def;
				if ((theme._supportedBorderDefs & def) != 0)
				{
					if (!theme._borderDefs.ContainsKey(iDef))
					{
						ThemeBorderDef tDef = CreateBorderDefinition(theme, hsl, theme.Origin, def);
						if (tDef != null)
						{
							theme._borderDefs.Add(iDef, tDef);
						}
					}
				}
			}
		}

		/// <summary>
		/// A body colour is treated as untouched when it equals what the previous origin derived,
		/// and only those are moved to the new derived colour. For example, going from a white
		/// origin, a Panel body still at WhiteTheme_PanelBackground takes the new origin, while a
		/// Panel the user recoloured keeps its colour.
		/// </summary>
		private static void UpdateThemeBodyColors(Theme theme, HSL hsl, Color c, HSL prevOrigin, Color prevoriginColor)
		{
			if(theme==null)
			{
				throw Exceptions.NullReference("theme");
			}
			foreach (DictionaryEntry def in theme._bodyDefs)
			{
				ThemeColorDef td = def.Value as ThemeColorDef;
				ThemeBodyColorDefs bt = (ThemeBodyColorDefs) td.DefinitionKey;
				if (CColors.Equals(GetBodyColor(prevOrigin, prevoriginColor, bt), td.MainColor))
				{
					td.MainColor = (GetBodyColor(hsl, c, bt));
				}
			}
		}

		/// <summary>
		/// Has the same untouched-colour test as UpdateThemeBodyColors, applied to the font colour
		/// only. Name, size and style are never changed here.
		/// </summary>
		private static void UpdateThemeFontColors(Theme theme, HSL hsl, Color c, HSL prevOrigin, Color prevoriginColor)
		{
			if (theme == null)
			{
				throw Exceptions.NullReference("theme");
			}
			foreach (DictionaryEntry def in theme._fontDefs)
			{
				ThemeFontDef td = def.Value as ThemeFontDef;
				ThemeFontDefs bt = (ThemeFontDefs)td.DefinitionKey; ;
				if (CColors.Equals(GetFontColor(prevOrigin, prevoriginColor, bt), td.Color))
				{
					td.Color = (GetFontColor(hsl, c, bt));
				}
			}
		}

		/// <summary>
		/// Has the same untouched-colour test, applied to border colours. For example, a Textbox
		/// border still at WhiteTheme_DefaultBorder becomes the new origin with L lowered by 0.1.
		/// </summary>
		private static void UpdateThemeBorderColors(Theme theme, HSL hsl, Color c, HSL prevOrigin, Color prevoriginColor)
		{
			if (theme == null)
			{
				throw Exceptions.NullReference("theme");
			}
			foreach (DictionaryEntry def in theme._borderDefs)
			{
				ThemeBorderDef td = def.Value as ThemeBorderDef;
				ThemeBorderDefs bt = (ThemeBorderDefs)td.DefinitionKey; ;
				if (CColors.Equals(GetBorderColor(prevOrigin, prevoriginColor, bt), td.Color))
				{
					td.Color = (GetBorderColor(hsl, c, bt));
				}
			}
		}

		#endregion
		#endregion
        #endregion
	}
}
