/*
 * Holds desktop window settings stored as XML attributes through SettingsBase and reached through
 * a lazily created singleton. Most properties only store their value. ColorScheme also applies the
 * theme to every environment window and raises a change notification. DefaultValue attributes let
 * XmlSerializer skip writing a value equal to them.
 */
using Prism.Runtime.Base;
using System.Drawing;
using System.Windows.Forms;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Applications.Desktop.Common.AppWindow;
using System.Xml.Serialization;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Drawing.Window;
using DevComponents.DotNetBar.Rendering;


namespace Prism.Applications.Desktop.Common
{
	public class Settings__StudioWindow : SettingsBase
    {
        public 	const	    string  		_Key                     = "DesktopCommonSettings";

        /// <summary>
        /// Filled on first Instance access and reused afterwards.
        /// </summary>
        private static Settings__StudioWindow _instance;

		

		#region Fields
		private	int					_taskpaneWidth;
		private	bool				_taskpaneExpanded;

		/// <summary>
		/// Initial size 600 by 300; with no DefaultValue, the size is always written.
		/// </summary>
		private System.Drawing.Size	_windowSize		= new System.Drawing.Size( 600, 300 );

		private bool				_isFullScreen;

		private FormWindowState		_windowState;

		private bool				_showAtStartup;

		/// <summary>
		/// Field starts as Metro, the DefaultValue Green: the serializer skips writing that value,
		/// and a settings file without it reads back the same scheme.
		/// </summary>
		private ThemeColor			_colorScheme	= ThemeColor.Metro;

		private	int					_formulaPaneMode;
		private	int					_formulaPaneHeight;
		#endregion

		#region Properties

		[ XmlAttribute ]
		[ DefaultValue( ThemeColor.Green ) ]
		public ThemeColor   ColorScheme
		{
			get
			{
				return _colorScheme;
			}
			set
			{
				// With no application instance the value is dropped entirely, so the field keeps
				// its previous scheme.
				if ( ApplicationInstance.Instance == null)
				{
					return;
				}

				_colorScheme = value;

				// The theme is set globally first, so each window's RefreshColorScheme below works
				// with the new scheme; environments whose window is not an AppWindowBase are
				// skipped.
				ThemedColors.SetTheme( value, new WindowRenderer( value ) );
				foreach ( Environment env in ApplicationInstance.Instance.Environments )
				{
					var appWindow = env.GetEnvironmentWindow() as AppWindowBase;
					if ( appWindow != null )
					{
						appWindow.RefreshColorScheme();
					}
				}

				RaisePropertyChanged( "ColorScheme" );
			}
		}

		[ XmlAttribute ]
		[ DefaultValue( 0 ) ]
		public int    FormulaPaneMode
		{
			get
			{
				return _formulaPaneMode;
			}
			set
			{
				_formulaPaneMode = value;
			}
		}

		[ XmlAttribute ]
		[ DefaultValue( (int)44 ) ]
		public int    FormulaPaneHeight
		{
			get
			{
				return _formulaPaneHeight;
			}
			set
			{
				_formulaPaneHeight = value;
			}
		}

		[ XmlAttribute ]
		[ DefaultValue( true ) ]
		public bool    TaskpaneExpanded
		{
			get
			{
				return _taskpaneExpanded;
			}
			set
			{
				_taskpaneExpanded = value;
			}
		}

		/// <summary>
		/// The field starts at 0, not 312; a stored 312 is not written, and a file without this
		/// attribute leaves the field at 0.
		/// </summary>
		[ XmlAttribute ]
		[ DefaultValue( (int)312 ) ]
		public int    TaskpaneWidth
		{
			get
			{
				return _taskpaneWidth;
			}
			set
			{
				_taskpaneWidth = value;
			}
		}

		[ XmlAttribute ]
		[ DefaultValue( true ) ]
		public  bool   ShowWelcomeViewAtStartup
		{
			get
			{
				return _showAtStartup;
			}
			set
			{
				_showAtStartup = value;
			}
		}
		
		[ XmlAttribute ]
		[ DefaultValue( (bool)false ) ]
		public bool 	IsFullScreen
		{
			get
			{
				return _isFullScreen;
			}
			set
			{
				_isFullScreen = value;
			}
		}

		
		[XmlAttribute]
		[ DefaultValue( (FormWindowState)FormWindowState.Maximized ) ]
		public FormWindowState 	DesktopWindowState
		{
			get
			{
				return _windowState;
			}
			set
			{
				_windowState = value;
			}
		}
		
		[XmlAttribute]
		public System.Drawing.Size 	DesktopWindowSize
		{
			get
			{
				return _windowSize;
			}
			set
			{
				_windowSize = value;
			}
		}
		
		/// <summary>
		/// Auto-property with no DefaultValue, so it is always written; it starts at Point.Empty.
		/// </summary>
		[XmlAttribute]
		public System.Drawing.Point DesktopWindowLocation
		{
			get; set;
		}

		#endregion

		#region Singleton Instance
		/// <summary>
		/// The first access loads the settings through SettingsBase.Get, and later accesses return
		/// that same object.
		/// </summary>
		public static Settings__StudioWindow Instance
		{
			get
			{
				if ( _instance == null )
				{
					_instance = SettingsBase.Get<Settings__StudioWindow>();

				}
				return _instance;
			}
		}
		#endregion
    }
}
