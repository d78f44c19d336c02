/*
 * Wraps a Refresh button whose plain click refreshes the selected widgets, or the whole sheet when
 * nothing is selected. Only in IsApp environments does it also get a drop-down, rebuilt on every
 * open while a SheetDocument is the current page. The drop-down holds a heading, Selected Widgets,
 * Active Sheet and Entire Document, then a Specific Widgets label and one button per sheet widget
 * with a non-empty DataSourceDID. Every refresh path creates an "IntelliApp_RefreshElement"
 * RefreshCommand from a sheet, document or widget context, sets IsUpdatingDatasource and executes
 * it. Hovering a per-widget button highlights that widget through "Page_HighlightElements".
 */
using System;
using System.Collections.Generic;
using DevComponents.DotNetBar;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools.Menus;
using Prism.Runtime.Base.Exceptions;
using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Views;
using LanveRel.Visualization.Canvas.Commands;
using Prism.Runtime.AES.IntelliApp;
using System.Reflection;
using Prism.Runtime.AES;
using Prism.Runtime.Common.Drawing;
using Prism.Applications.Desktop.Common;

namespace Prism.Applications.Desktop.Common.AppWindow.Menus.Items
{
	[Obfuscation( Exclude = true, ApplyToMembers = true )]
	public class RefreshMenuItem : IDynamicItem, IDisposable
	{
		/// <summary>
		/// Public key constant; the Key property returns the wrapped button's GlobalName instead.
		/// </summary>
		public const string Key_Item                   = "RMI_Refresh";

		private const string Key_RefreshAllSheet       = "RMI_RefreshAllSheet";
		private const string Key_RefreshAllDocument    = "RMI_RefreshAllDocument";
		private const string Key_RefreshSelection      = "RMI_RefreshSelection";

		/// <summary>
		/// Added as the only sub-item at construction; the first popup clears SubItems, so it never
		/// appears beside the real entries.
		/// </summary>
		private DevComponents.DotNetBar.LabelItem      _dummyItem;

		private IMenuManager                           _host;

		private DevComponents.DotNetBar.ButtonItem     _refreshItem;
		//REFRESH
		private DevComponents.DotNetBar.LabelItem      _refreshLabel;
		private DevComponents.DotNetBar.LabelItem      _widgetsLabel;
		
		private DevComponents.DotNetBar.BaseItem       _refreshAllSheet;
		private DevComponents.DotNetBar.BaseItem       _refreshAllDocument;
		private DevComponents.DotNetBar.BaseItem       _refreshSelection;

		private bool                                   _defaultExecutionOnClick;
		private bool                                   _allowSelectionRefresh;

		public           RefreshMenuItem( IMenuManager host, DevComponents.DotNetBar.BaseItem item )
		{
			PrismNullArgumentException.VerifyNotNull( host, "host" );
			PrismNullArgumentException.VerifyNotNull( item, "item" );
			TypeErrorException.CheckType<DevComponents.DotNetBar.ButtonItem>( item );

			_host                    = host;
			_refreshItem             = item as ButtonItem;

			// Always true here, so the button's own click is always wired to
			// RefreshSelection_Click.
			_defaultExecutionOnClick = true;

			if ( _defaultExecutionOnClick )
			{
				_refreshItem.Click += RefreshSelection_Click;
			}

			// The drop-down and every entry field exist only for IsApp; elsewhere they stay null,
			// which is why the Enabled setter checks Type again before touching them.
			if ( _host.Environment.Type == PrismEnvironmentType.IsApp )
			{
				_allowSelectionRefresh   = true;

				// With auto-expand off, clicking the button body runs the selection refresh
				// instead of opening the drop-down.
				_refreshItem.AutoExpandOnClick            = false;
				_refreshItem.PopupOpen                   += _refreshItem_PopupOpen;

				//REFRESH
				_dummyItem               = new LabelItem( " " );
				_dummyItem.Enabled       = false;

				_refreshLabel            = Tools.CreateLabelItem( "Refresh" );
				_widgetsLabel            = Tools.CreateLabelItem( "Specific Widgets" );

				_refreshAllSheet              = new ButtonItem( Key_RefreshAllSheet );
				_refreshAllSheet.AutoCollapseOnClick    = true;
				_refreshAllSheet.Text                   = "Active Sheet";
				_refreshAllSheet.GlobalItem             = false;
				_refreshAllSheet.Click         += RefreshAllSheet_Click;

				_refreshAllDocument           = new ButtonItem( Key_RefreshAllDocument );
				_refreshAllDocument.AutoCollapseOnClick = true;
				_refreshAllDocument.Text                = "Entire Document";
				_refreshAllDocument.GlobalItem          = false;
				_refreshAllDocument.Click     += RefreshAllDocument_Click;

				_refreshSelection             = new ButtonItem( Key_RefreshSelection );
				_refreshSelection.AutoCollapseOnClick    = true;
				_refreshSelection.Text                  = "Selected Widgets";
				_refreshSelection.GlobalItem            = false;
				_refreshSelection.Click                += RefreshSelection_Click;

				_refreshItem.SubItems.Add( _dummyItem );

			}
		}

		/// <summary>
		/// Collects the widgets that have a data source; documents that are not IWidget and widgets
		/// with a null or empty DataSourceDID are skipped.
		/// </summary>
		private WidgetCollection GetRefreshables( DocumentsCollection docs )
		{
			WidgetCollection ret = new WidgetCollection();

			IWidget at;
			for ( int i=0; i<docs.Count; ++ i )
			{
				at = docs[i] as IWidget;
				if ( at != null && at.DataSourceDID != null && at.DataSourceDID.Length > 0 )
				{
					ret.Add( at );
				}
			}

			return ret;
		}
		
		/// <summary>
		/// Tests the sheet's ContextDocuments, the same set RefreshSelection_Click refreshes, and
		/// stops at the first widget with a data source.
		/// </summary>
		private bool HasValidContextedRefreshables( SheetDocument sdoc )
		{
			IWidget at;
			for ( int i=0; i<sdoc.ContextDocuments.Count; ++ i )
			{
				at = sdoc.ContextDocuments[i] as IWidget;
				if ( at != null && at.DataSourceDID != null && at.DataSourceDID.Length > 0 )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Same test as above, applied to all of the sheet's Children rather than its context
		/// documents.
		/// </summary>
		private bool HasAnyRefreshables( SheetDocument sdoc )
		{
			IWidget at;
			for ( int i=0; i<sdoc.Children.Count; ++ i )
			{
				at = sdoc.Children[i] as IWidget;
				if ( at != null && !string.IsNullOrEmpty( at.DataSourceDID ) )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the Specific Widgets label followed by one button per refreshable widget. For
		/// example, 3 widgets give an array of 4 with the label at index 0. With no refreshable
		/// widgets it returns empty, so the label is not shown either.
		/// </summary>
		private BaseItem[] GetDynamicItems( SheetDocument sdoc )
		{
			if ( sdoc == null )
			{
				return new BaseItem[0];
			}

			WidgetCollection items = GetRefreshables( sdoc.Children );
			if ( items.Count == 0 )
			{
				return new BaseItem[0];
			}

			BaseItem[] ret = new BaseItem[ items.Count + 1 ];

			ret[ 0 ] = _widgetsLabel;
			for ( int i=0; i<items.Count; ++ i )
			{
				ret[ i+1 ] = CreateRefreshableItem( items[i] );
			}

			return ret;
		}

		/// <summary>
		/// A new button is made on each popup; Tag holds the widget for the click and hover
		/// handlers, and its name is the widget's DID.
		/// </summary>
		private BaseItem CreateRefreshableItem( IWidget doc )
		{
			BaseItem item         = new ButtonItem( doc.DID );
			item.AutoCollapseOnClick   = true;
			item.Text                  = doc.Title;
			item.GlobalItem            = false;
			item.Tag                   = doc;
			item.Click                += Refreshable_Click;
			item.MouseEnter           += Refreshable_MouseEnter;
			item.MouseLeave           += Refreshable_MouseLeave;

			return item;
		}

		#region IDynamicMenuItem Members
		public string   Key      
		{ 
			get
			{
				return _refreshItem.GlobalName;
			}
		}

		public BaseItem WrappedItem
		{ 
			get
			{
				return _refreshItem;
			}
		}

		public bool     Enabled  
		{ 
			get
			{
				return _refreshItem != null && _refreshItem.Enabled;
			}
			set
			{
				if ( _refreshItem == null )
				{
					return;
				}

				// In IsApp the same value goes to every entry, though the next popup overwrites
				// Selected Widgets and Active Sheet with content-based states.
				_refreshItem.Enabled = value;

				//REFRESH
				if ( _host.Environment.Type == PrismEnvironmentType.IsApp )
				{
					_widgetsLabel.Enabled = value;
					_refreshLabel.Enabled = value;
					
					_refreshSelection.Enabled = value;
					_refreshAllSheet.Enabled = value;
					_refreshAllDocument.Enabled = value;

				}
			}
		}

		public void Refresh()
		{
			// Requires a valid sheet in context, and the && chain stops before Environment reads
			// when the host is null.
			Enabled = _host != null && 
					  Tools.IsValidSheetInContext( _host.Environment ) && 
					  !_host.Environment.CommandManager.AllHandlersDisabled &&
					  !_host.Environment.IntelliContext.IsRestrictedContext;
		}
		#endregion

		#region IDisposable Members
		public void  Dispose()
		{
			//dummy
			if ( _dummyItem != null )
			{
				_dummyItem.Dispose();
				_dummyItem = null;
			}

			//refresh
			if ( _refreshItem != null )
			{
				_refreshItem.PopupOpen -= _refreshItem_PopupOpen;
				_refreshItem.Click     -= RefreshSelection_Click;

				_refreshItem.Dispose();
				_refreshItem = null;
			}

			if ( _refreshLabel != null )
			{
				_refreshLabel.Dispose();
				_refreshLabel = null;
			}

			if ( _widgetsLabel != null )
			{
				_widgetsLabel.Dispose();
				_widgetsLabel = null;
			}

			if ( _refreshAllDocument != null )
			{
				_refreshAllDocument.Click -= RefreshAllDocument_Click;

				_refreshAllDocument.Dispose();
				_refreshAllDocument = null;
			}

			if ( _refreshAllSheet != null )
			{
				_refreshAllSheet.Click -= RefreshAllSheet_Click;

				_refreshAllSheet.Dispose();
				_refreshAllSheet = null;
			}

			if ( _refreshSelection != null )
			{
				_refreshSelection.Click -= RefreshSelection_Click;

				_refreshSelection.Dispose();
				_refreshSelection = null;
			}

			// Cleared last, after every item that could raise a handler has been detached and
			// disposed.
			_host = null;
		}
		#endregion

		#region AES Menu Event Handlers
		/// <summary>
		/// While the environment's WaitingHandler is installed, the click does nothing.
		/// </summary>
		private void RefreshSelection_Click( object sender, EventArgs e )
		{
			if ( _host.Environment.WaitingHandler.Installed )
			{
				return; 
			}
			
			SheetDocument sdoc = _host.Environment.IntelliContext.IntelliPage as SheetDocument;
			if ( sdoc == null )
			{
				return;
			}

			// Nothing selected falls back to refreshing the whole sheet through
			// RefreshAllSheet_Click.
			if ( sdoc.ContextDocuments.IsEmpty )
			{
				//refresh entire thing
				this.RefreshAllSheet_Click( sender, e );
				return;
			}
			
			// Created from the sheet and then narrowed to the selected widgets with a data source;
			// if none qualify, it runs with an empty list.
			RefreshCommand cmd = ( sdoc.CreateContextCommand( "IntelliApp_RefreshElement" ) as RefreshCommand );

			IWidget at;
			WidgetCollection refreshables = new WidgetCollection();
			for ( int i=0; i<sdoc.ContextDocuments.Count; ++ i )
			{
				at = sdoc.ContextDocuments[i] as IWidget;
				if ( at != null && at.DataSourceDID != null && at.DataSourceDID.Length > 0 )
				{
					refreshables.Add( at );
				}
			}
			
			cmd.IsUpdatingDatasource = true;
			cmd.Refreshables         = refreshables;

			cmd.Execute();
		}
		
		/// <summary>
		/// Refreshes the entire active document and, unlike the other click handlers, does not
		/// check WaitingHandler first.
		/// </summary>
		private void RefreshAllDocument_Click( object sender, EventArgs e )
		{
			PrismDocument doc = _host.Environment.IntelliContext.ActiveEnvDocument as PrismDocument;
			if ( doc == null )
			{
				return;
			}

			RefreshCommand cmd = ( doc.CreateContextCommand( "IntelliApp_RefreshElement" ) as RefreshCommand );
			cmd.IsUpdatingDatasource = true;
			cmd.Execute();
		}

		private void RefreshAllSheet_Click( object sender, EventArgs e )
		{
			if ( _host.Environment.WaitingHandler.Installed )
			{
				return;
			}

			SheetDocument sdoc = _host.Environment.IntelliContext.IntelliPage as SheetDocument;
			if ( sdoc == null )
			{
				return;
			}

			RefreshCommand cmd = ( sdoc.CreateContextCommand( "IntelliApp_RefreshElement" ) as RefreshCommand );
			cmd.IsUpdatingDatasource = true;
			cmd.Execute();
		}
		
		/// <summary>
		/// Passing an empty DID array clears the highlight set by Refreshable_MouseEnter.
		/// </summary>
		private void Refreshable_MouseLeave( object sender, EventArgs e )
		{
			HighlightElementsCommand cmd = ( _host.Environment.IntelliContext.IntelliPage.CreateContextCommand( "Page_HighlightElements" ) as LanveRel.Visualization.Canvas.Commands.HighlightElementsCommand );
			cmd.Execute( new string[0] );
		}

		/// <summary>
		/// Highlights only the widget whose DID is stored in the hovered button's Tag.
		/// </summary>
		private void Refreshable_MouseEnter( object sender, EventArgs e )
		{
			IWidget doc = ( sender as BaseItem ).Tag as IWidget;
			
			if ( doc == null )
			{
				return;
			}

			HighlightElementsCommand cmd = ( _host.Environment.IntelliContext.IntelliPage.CreateContextCommand( "Page_HighlightElements" ) as LanveRel.Visualization.Canvas.Commands.HighlightElementsCommand );
			cmd.Execute( new string[] { doc.DID } );
		}

		private void Refreshable_Click( object sender, EventArgs e )
		{
			if ( _host.Environment.WaitingHandler.Installed )
			{
				return;
			}

			// The command is created from the widget's own context, so only that widget is
			// refreshed.
			IContext doc = ( sender as BaseItem ).Tag as IContext;
			
			if ( doc == null )
			{
				return;
			}

			RefreshCommand cmd = ( doc.CreateContextCommand( "IntelliApp_RefreshElement" ) as RefreshCommand );

			cmd.IsUpdatingDatasource = true;

			cmd.Execute();
		}

		/// <summary>
		/// Cancels the popup when the current page is not a SheetDocument. Otherwise it sets the
		/// two enable states and rebuilds the whole list in the order heading, selection, sheet,
		/// document, then per-widget entries.
		/// </summary>
		private void _refreshItem_PopupOpen( object sender, PopupOpenEventArgs e )
		{
			SheetDocument sdoc = _host.Environment.IntelliContext.IntelliPage as SheetDocument;
			if ( sdoc == null )
			{
				e.Cancel = true;
				return;
			}

		
			_refreshItem.SuspendLayout = true;

			// Selected Widgets is enabled only when the selection holds a widget with a data
			// source, and Active Sheet only when any child widget has one.
			_refreshSelection.Enabled = HasValidContextedRefreshables( sdoc );
			_refreshAllSheet.Enabled = HasAnyRefreshables( sdoc );

	
			_refreshItem.SubItems.Clear();
			//REFRESH
			_refreshItem.SubItems.Add( _refreshLabel );
			if ( _allowSelectionRefresh )
			{
				_refreshItem.SubItems.Add( _refreshSelection );
			}
			_refreshItem.SubItems.Add( _refreshAllSheet );
			_refreshItem.SubItems.Add( _refreshAllDocument );

			BaseItem[] Refreshables = GetDynamicItems( sdoc );
			if ( Refreshables.Length > 0 )
			{
				_refreshItem.SubItems.AddRange( Refreshables );
			}

			
			_refreshItem.SuspendLayout = false;

		}


		#endregion
	}
}
