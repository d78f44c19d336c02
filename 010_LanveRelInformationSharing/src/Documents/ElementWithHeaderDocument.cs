using System;

using System.Drawing;
using System.ComponentModel;


using Prism.Runtime.AES;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;


using GEN = System.Collections.Generic;
using Prism.Runtime.AES.Serialization;
using LanveRel.InformationSharing.CanvasViews;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;


namespace LanveRel.InformationSharing.Documents
{
	/// <summary>
	/// This class represents a Prism intellitheme document type that supports a header and implements <see cref="IThemed" />
	/// .
	/// </summary>    
    [AttachContextCommand("LanveRel.InformationSharing.Commands.SetTitleVisiblityCommand")]
	public abstract class ElementWithHeaderDocument : ElementDocument, IThemed
	{
        /// <summary>
        /// Created only by the constructors taking a title or parent alone; the DID and environment
        /// ones leave the header, theme and commands unset.
        /// </summary>
        private WidgetHeaderDocument _widgetHeader;
        private Theme _theme;                                
        private bool _supportHeaderBackcolor = true;

		#region Constructor
		public ElementWithHeaderDocument(string title, IDocument parent)
			: base(title, parent)
		{
			_theme = new Theme(this);
            _widgetHeader = new WidgetHeaderDocument(this);

			// create all commands.
            ShowTitle = true;
			
			// Runs after the header exists, because theme commands are set up on a fully built
			// document.
			_theme.UpdateContextCommands();
			// Only checks that doc is not null.
			UpdateForecolor(this, null, true);
		}
		public ElementWithHeaderDocument(IDocument parent)
			: base(parent)
		{
			_theme = new Theme(this);
            _widgetHeader = new WidgetHeaderDocument(this);

			// create all commands.
            ShowTitle = true;

			_theme.UpdateContextCommands();
			UpdateForecolor(this, null, true);
		}
        public ElementWithHeaderDocument(string title, IDocument parent, string DID)
			: base(title, parent, DID)
		{
		}
        public ElementWithHeaderDocument(IDocument parent, string did)
			: base(parent, did)
		{
		}
        public ElementWithHeaderDocument(Prism.Runtime.AES.Host.Environment env, string did)
            : base(env, did)
		{
		}


		#endregion

        #region IDocumentHierarchy Members

        /// <summary>
        /// Re-parents the header to this document each time its own parent changes; the header can
        /// be null after the DID constructors.
        /// </summary>
        public override void SetParent(ContextDocument parent)
        {
        	base.SetParent(parent);
            if (_widgetHeader != null)
                _widgetHeader.SetParent(this);
        }
        #endregion

        #region Methods
        // Summary:
        //      This command will be called when a registered command was executed.
        //      Note that each time a command is executed, this method will be called.
        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            base.OnCommandExecutionFinished(source, e);
            // Ignores document commands aimed at other documents, so a theme change elsewhere does
            // not recolour this title.
            if ((source is IDocCommand) && ((source as IDocCommand).Document != this))
                return;
            if (source is ThemeOriginModifiedCommand)
                UpdateForecolor(this, View as ITitledElement, false);
        }

        protected override void UpdateMISCCommands()
        {
            base.UpdateMISCCommands();

            // Title visibility can be changed only when the document is writable.
            UpdateCommandState("SetTitleVisiblity", !this.ReadOnly);
        }

        public bool SupportHeaderBackcolor
        {
            get
            {
                return _supportHeaderBackcolor;
            }

            // Enables the header's ChangeBackColor command to match; with no header or no such
            // command only the field is stored.
            set
            {
                _supportHeaderBackcolor = value;

                if ((_widgetHeader != null) &&
                    _widgetHeader.ContextCommands.ContainsKey("ChangeBackColor") &&
                    _widgetHeader.ContextCommands.ContainsKey("ChangeBackColor"))
                    _widgetHeader.ContextCommands["ChangeBackColor"].Enabled = value;
            }
        }

        public WidgetHeaderDocument Header { get { return _widgetHeader; } internal set { _widgetHeader = value; } }
        protected internal virtual void ApplyBackgroundColor(ChangeBackColorCommand cmd) { }

        protected static void UpdateForecolor(ElementWithHeaderDocument doc, ITitledElement view, bool overrideExisting )
		{
            PrismNullArgumentException.VerifyNotNull(doc, "doc");
		}
		#endregion

		#region Properties

        #region Title property
        /// <summary>
		/// gets or sets the document's title.
		/// </summary>
		public override string Title
		{
			get
			{
				return base.Title;
			}
			set
			{
				base.Title = value;
			}
		}

        public bool ShowTitle
        {
            get
            {
                return _showTitle;
            }

            set
            {
                _showTitle = value;
                if (ContextCommands.ContainsKey("SetTitleVisiblity"))
                    (ContextCommands["SetTitleVisiblity"] as StateCommand).State = value;
            }
        }
        private bool _showTitle = true;

        /// <summary>
        /// Reads the header font definition of the theme; with none it gives Color.Empty, and
        /// setting it does nothing. Theme must not be null.
        /// </summary>
        public Color TitleForeColor
        {
            get
            {
                ThemeFontDef fontDef = Theme.TryGetFontDef( ThemeFontDefs.HeaderForecolor);
                if (fontDef == null)
                    return Color.Empty;
                return fontDef.Color;
            }

            set
            {
                ThemeFontDef fontDef = Theme.TryGetFontDef( ThemeFontDefs.HeaderForecolor);
                if (fontDef != null)
                    fontDef.Color = value;
            }
        }

        /// <summary>
        /// Returns null and ignores sets when the theme has no header font definition.
        /// </summary>
        public Font TitleFont
        {
            get
            {
                ThemeFontDef fontDef = Theme.TryGetFontDef( ThemeFontDefs.HeaderForecolor);
                if (fontDef == null)
                    return null;
                return fontDef.Font;
            }

            set
            {
                ThemeFontDef fontDef = Theme.TryGetFontDef(ThemeFontDefs.HeaderForecolor);
                if (fontDef != null)
                    fontDef.Font = value;
            }
        }

        #endregion

        public virtual void CreateCustomDefinitions(CustomDefinitions defs)
        { 
        }
        
        #region Intellitheme
		/// <summary>
        /// Gets or sets the document's theme.
		/// </summary>
		/// <remarks>
		/// <para>From this property you can get or set the document's theme.</para>
		/// <para>Prism document supports theming.. if this value is null, the document
		/// will have default theme properties.
		/// </para>
		///
		/// The relevant intellitheme involved in this widget is:
        ///
        ///     Title fore and background color
        ///     WidgetTreeColor
		/// </remarks>
		public virtual Theme Theme
		{
			get
			{
				return _theme;
			}
		
			// A non-null theme is bound to this document and refreshes its context commands; null
			// is stored as given.
			set
			{
				_theme = value;
				if (_theme != null)
				{
					_theme.Host = this;
					_theme.UpdateContextCommands();
				}
			}
		}

        // The widget's header document themes its title with the header font; the title box of
        // the widget's view (TitledHeaderOwner) with the widget header font and body colour.
        public virtual ThemeFontDefs FontDefs
        {
            get { return ThemeFontDefs.HeaderForecolor | ThemeFontDefs.WidgetHeader; }
        }

        public virtual ThemeBodyColorDefs BodyColorDefs
        {
            get { return ThemeBodyColorDefs.WidgetTreeColor | ThemeBodyColorDefs.WidgetHeader; }
        }

        public virtual ThemeBorderDefs BorderDefs
        {
            get { return ThemeBorderDefs.None; }
        }

        public virtual bool IsThemeRoot
        {
            get { return false; }
        }

        /// <summary>
        /// Theme settings come from the parent when it is themed, else this is null.
        /// </summary>
        public virtual IThemed ThemeRoot
        {
            get { return this.Parent as IThemed; }
        }

        #endregion

        #endregion
	}
}
