/*
 * Keeps a most-recent-first list of up to ten colors and shows it as a row of swatches inside a
 * DotNetBar ColorPickerDropDown. The constructor loads the list from the "recentColors" XML
 * resource and falls back to ten defaults if nothing is read. AddColor reorders the list, and
 * UpdateColors builds the swatch row on first use and then repaints each swatch from the list.
 * When the environment closes, the list is saved back to the same resource and the event
 * subscription is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using System.Drawing;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;

using Prism.Runtime.Common.Drawing;

using Prism.Runtime.Base;

using DevComponents.DotNetBar;

using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Applications.Desktop.Common.AppWindow.Menus
{
	internal class RecentlyUsedColors : IDisposable
	{
		private Environment _env;
		private List<Color> _colors;
		private const string key = "recentColors";
		private static readonly Color[] _DefaultColors = new Color[]
			{
				Color.CadetBlue, 
				Color.LightBlue, 
				Color.LightSteelBlue, 
				Color.LightSlateGray, 
				Color.LightCyan, 
				Color.LightSeaGreen, 
				Color.LightGreen, 
				Color.YellowGreen, 
				Color.Silver,
				Color.Gold
		};
		private const string _CustomColorsLabelName = "CustomColorsLabel";
		private const string _CustomColorsContainerName = "CustomColorsContainer";
		private const string _ItemPrefix = "RC";
		private const int _NumberOfColors = 10;

		#region Constructor, Dispose
		internal RecentlyUsedColors( Environment env )
		{
			// Capacity 11 covers the moment in AddColor when a new color is inserted before the
			// oldest of ten is removed.
			_colors = new List<Color>( 11 );
			TryLoad();
			if ( _colors.Count == 0 )
				_colors.AddRange( _DefaultColors );
			_env = env;
			// The handler saves the list on close, so the subscription is what persists any
			// changes.
			_env.EnvironmentClosed += new EventHandler( _env_EnvironmentClosed );
		}

		public void Dispose()
		{
			// A null environment means the close handler or an earlier Dispose already
			// unsubscribed, so a second call does nothing.
			if ( _env == null )
				return;
			_env.EnvironmentClosed -= new EventHandler( _env_EnvironmentClosed );
			_env = null;
		}
		#endregion

		#region UI
		private void InitItems( ColorPickerDropDown cpdd, int index )
		{
			LabelItem label = new LabelItem( _CustomColorsLabelName, "Recently used" );
			label.Style = eDotNetBarStyle.Office2003;
			label.BorderType = eBorderType.SingleLine;
			label.BorderSide = eBorderSide.Bottom;
			label.ThemeAware = false;

			label.PaddingBottom = 1;
			label.PaddingTop = 1;

			// Matches the label background to the dropdown's first sub-item, which must be a
			// LabelItem for this cast to work.
			label.BackColor = ( cpdd.SubItems[ 0 ] as LabelItem ).BackColor;

			ItemContainer container = new ItemContainer();
			container.ItemSpacing = 3;
			container.Name = _CustomColorsContainerName;
			container.LayoutOrientation = eOrientation.Horizontal;
			container.VerticalItemAlignment = eVerticalItemsAlignment.Middle;
			container.HorizontalItemAlignment = eHorizontalItemsAlignment.Left;
			container.ResizeItemsToFit = false;

			container.MinimumSize = new Size( 0, 17 );

			container.BackgroundStyle.MarginBottom = 0;
			container.BackgroundStyle.MarginTop = 3;

			cpdd.SubItems.Insert( index, label );
			cpdd.SubItems.Insert( index + 1, container );

			// Creates one swatch per color held at this moment, named RC0, RC1 and so on; colors
			// added later only recolor these swatches.
			for ( int i = 0; i < _colors.Count; i++ )
			{
				ColorItem color = new ColorItem( _ItemPrefix + i.ToString() );

				color.Size = new Size( 13, 13 );
				color.DesiredSize = new Size( 13, 13 );
				color.ItemAlignment = eItemAlignment.Near;

				color.Color = _colors[ i ];
				color.Stretch = false;
				color.Click += new EventHandler( ColorItem_Click );
				container.SubItems.Add( color );
			}
		}

		private int FindInsersionIndex( ColorPickerDropDown cpdd )
		{
			// The label always goes at sub-item 7 and the container at 8, whatever the dropdown
			// already holds.
			return 7;
		}

		public Color RecentlyUsedColor
		{
			get
			{
				return this._colors[ 0 ];
			}
		}

		public Color RecentlyUsedBackColor
		{
			get
			{
				// These settings are fetched from the settings manager on every read rather than
				// cached.
				return ApplicationInstance.Instance.SettingsManager.GetSettings<RecentlyUsedSettings>( PrismEnvironmentType.Desktop, "RecentlyUsedSettings" ).RecentlyUsedBackColor;
			}
		}

		public Color RecentlyUsedThemeColor
		{
			get
			{
				return ApplicationInstance.Instance.SettingsManager.GetSettings<RecentlyUsedSettings>( PrismEnvironmentType.Desktop, "RecentlyUsedSettings" ).RecentlyUsedThemeColor;
			}
		}

		public Color RecentlyUsedBorderColor
		{
			get
			{
				return ApplicationInstance.Instance.SettingsManager.GetSettings<RecentlyUsedSettings>( PrismEnvironmentType.Desktop, "RecentlyUsedSettings" ).RecentlyUsedBorderColor;
			}
		}

		public Color RecentlyUsedFontColor
		{
			get
			{
				return ApplicationInstance.Instance.SettingsManager.GetSettings<RecentlyUsedSettings>( PrismEnvironmentType.Desktop, "RecentlyUsedSettings" ).RecentlyUsedFontColor;
			}
		}

		internal void AddColor( Color c )
		{
			// Moves the color to the front. For example, adding B to [A,B,C] gives [B,A,B,C], the
			// loop removes the later B, and the result is [B,A,C].
			_colors.Insert( 0, c );

			for ( int i = 1; i < _colors.Count; i++ )
			{
				if ( CColors.Equals( c, _colors[ i ] ) )
				{
					_colors.RemoveAt( i );
					break;
				}
			}

			// A new color on a full list leaves 11 entries, so the eleventh, the oldest, is
			// dropped.
			if ( _colors.Count > _NumberOfColors )
				_colors.RemoveAt( _NumberOfColors );
		}

		internal void UpdateColors( ColorPickerDropDown cpdd )
		{
			if ( cpdd == null )
				return;

			// The container is located by name, so the swatch row is built only once per dropdown.
			if ( !cpdd.SubItems.Contains( _CustomColorsContainerName ) )
			{
				this.InitItems( cpdd, FindInsersionIndex( cpdd ) );
			}

			ItemContainer container = cpdd.SubItems[ _CustomColorsContainerName ] as ItemContainer;

			// Bounded by both counts because the number of swatches was fixed when the row was
			// built.
			for ( int i = 0; i < _colors.Count && i < container.SubItems.Count; i++ )
			{
				( container.SubItems[ i ] as ColorItem ).Color = _colors[ i ];
			}
		}

		private void ColorItem_Click( object sender, EventArgs e )
		{
			// The swatch's parent is the container, and its grandparent is the dropdown that
			// receives the selection.
			ColorItem item = sender as ColorItem;
			( item.Parent.Parent as ColorPickerDropDown ).SelectedColor = item.Color;
			( item.Parent.Parent as ColorPickerDropDown ).RaiseClick();
		}
		#endregion UI

		#region Environment event hadlers

		private void _env_EnvironmentClosed( object sender, EventArgs e )
		{
			// The list is written out before it is cleared and released.
			Save();
			_colors.Clear();
			_colors = null;
			_env.EnvironmentClosed -= new EventHandler( _env_EnvironmentClosed );
			_env = null;
		}
		#endregion

		private void TryLoad()
		{
			if ( !ResourcesService.Contains( key ) )
				return;
			try
			{
				XmlTextReader textReader = ResourcesService.BeginReadXml( key );
				textReader.Read(); // position to recentColors
				// Reads colors until the reader hits EOF or comes back to a node named
				// "recentColors", the closing element.
				while ( !textReader.EOF && !textReader.Name.Equals( key ) )
				{
					_colors.Add( CColors.DeserializeColor( textReader ) );
				}
			}
			catch ( Exception )
			{
				// just ignore the missconfiguration
			}
			finally
			{
				ResourcesService.EndXml( key );
			}
		}

		private void Save()
		{
			XmlTextWriter textWriter = ResourcesService.BeginWriteXml( key );
			try
			{
				// Writes a single root element holding every color in list order, which TryLoad
				// reads back.
				textWriter.WriteStartElement( key );
				for ( int i = 0; i < _colors.Count; i++ )
					CColors.SerializeColor( textWriter, _colors[ i ] );
				textWriter.WriteEndElement();
			}
			finally
			{
				ResourcesService.EndXml( key );
			}
		}
	}
}
