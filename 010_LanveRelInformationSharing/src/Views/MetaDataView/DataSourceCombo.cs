/*
 * Lets the user pick a data source from a two-level drop-down tree that mirrors the information
 * source manager document. Information sources are the unselectable top-level nodes and their data
 * sources are the children. The tree is rebuilt lazily: RecreateTree does nothing while
 * IsSynchronizedWithISMGR finds the tree matching the manager, and otherwise rebuilds it while
 * keeping which top-level nodes were expanded. A user pick arrives through siCombo_BeforeSelect,
 * which stores the document, rebuilds the tooltip and asks the owning DataView to connect.
 * ActivateDatasource and RecreateAndActivate select a data source from code. The mouse overrides
 * ignore the pointer while the manager has no information sources, and otherwise drive the
 * tooltip, the cursor and the right-click menu.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common;
using Prism.Runtime.AES.Documents;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas;

using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Drawing;

using Environment = Prism.Runtime.AES.Host.Environment;
using TreeNode = LanveRel.Visualization.Canvas.GraphicElements.TreeNode;

namespace LanveRel.InformationSharing.Views.MetaDataView
{
	/// <summary>
	/// Treats the element created by the base constructor as an SIComboContainer; the `as` casts
	/// here and in Combo yield null if it is any other type.
	/// </summary>
	public class DataSourceCombo : ElementContainer
	{
		internal enum ComboTreeImages
		{
			InformationSource = 0,
			DataSource = 1
		}

		private Environment	oEnv;
		private SITree		oDSTree;

		/// <summary>
		/// The active data source, or null when nothing is selected. It is written by
		/// siCombo_BeforeSelect, ActivateDatasource and UpdateData, and reset by ClearDataSource.
		/// </summary>
		private DataSourceDocument	_currDatasource = null;
		private DataView			_owner;
		private DataSourceComboMenu	_menu;
		/// <summary>
		/// Checked in OnMouseUp; when true, right-clicking shows no context menu.
		/// </summary>
		private bool				_suspendMenu = false;
		/// <summary>
		/// Checked in siCombo_BeforeDropDown; when true, every drop-down attempt is cancelled, so
		/// the user cannot switch data sources.
		/// </summary>
		private bool				_suspendDatasourceSwitch = false;
		/// <summary>
		/// Rebuilt on each selection change so the hover text always describes the current data
		/// source.
		/// </summary>
		private DatasourceTooltip	_tooltip;

		internal DataSourceCombo( DataView owner, Environment env ) 
			: base( Core.Visualization.Canvas.Common.SIElementType.UserElement )
		{
			this._owner = owner;

			//creating the combo
			this.oEnv		= env;
			this.BorderPen	= CPens.GetPen( 1, ThemedColors.ControlBorder );
				
			SIComboContainer oCombo = oElement as SIComboContainer;
			oCombo.WindowsSchemeType				= SIComboContainer.WindowsStyleSchemeType.Office2007;
			oCombo.ArrowType						= ComboArrowType.ThreeDeeWithWedge;
			oCombo.FillMouseOverGradient			= false;
			oCombo.NotifyNewSelectionNotModified	= true;
			oCombo.View							= new DataSourceComboView( oCombo.Canvas, oEnv );
		
			//event handlers
			oCombo.BeforeDropDown	+= new SIComboBeforeDropDownHandler( siCombo_BeforeDropDown );
			oCombo.BeforeSelect		+= new SIComboBeforeSelectHandler( siCombo_BeforeSelect );
			oCombo.SelectionChanged += new SIComboSelectionChangedHandler( siCombo_SelectionChanged );
			oCombo.DropDownChanged	+= new EventHandler( siCombo_DropDownChanged );

			this.Height				= oCombo.Height;

			//creating the list component
			oDSTree = new SITree( this );
			oDSTree.DisplaySelection			= true;
			oDSTree.DisableHorizontalScrolling	= true;
			oDSTree.HighlightEntireRow			= true;
			oDSTree.RowHeight					= 20;
			oDSTree.HostedWithinComboContainer	= true;
			oCombo.DroppedDownElement			= oDSTree;

			this.SetStyle(ControlStyles.ResizeRedraw, true);
			// A null document produces the prompt text used while nothing is selected.
			_tooltip = new DatasourceTooltip( null );
		}

		internal DataView DataView
		{
			get { return _owner; }
		}

		internal SIComboContainer Combo
		{
			get { return oElement as SIComboContainer; }
		}

		public DataSourceDocument CurrentDataSourceDocument
		{
			get { return _currDatasource; }
		}

		public string CurrentDataSourceDID
		{
			get { return (_currDatasource == null ? null : _currDatasource.DID); }
		}

		/// <summary>
		/// Linear scan of the top-level nodes, matching the document against each node's Tag with
		/// Equals; returns null if there is no match.
		/// </summary>
		private TreeNode GetInformationSourceNode( InformationSourceDocument isdoc )
		{
			if( isdoc == null )
				return null;
			TreeNode isNode = null;
			for( int i = 0; i < oDSTree.Nodes.Count; i++ )
			{
				if( isdoc.Equals( oDSTree.Nodes[ i ].Tag ) )
				{
					isNode = oDSTree.Nodes[ i ];
					break;
				}
			}
			return isNode;
		}

		private TreeNode GetInformationSourceNode( DataSourceDocument dsdoc )
		{
			if( dsdoc == null )
				return null;
			return GetInformationSourceNode( dsdoc.Parent );
		}

		/// <summary>
		/// Builds the tree first if it is empty, even when dsdoc is null. It then searches in two
		/// steps: it finds the parent information source node and looks among its children only. A
		/// data source whose parent is not in the tree yields null.
		/// </summary>
		protected TreeNode GetDatasourceNode( DataSourceDocument dsdoc )
		{
			if( oDSTree.Nodes.Count == 0 )
				RecreateTree();
			if( dsdoc == null )
				return null;
			if( oDSTree.Nodes.Count == 0)
				return null;

			TreeNode isNode = GetInformationSourceNode(dsdoc);
			if( isNode == null )
				return null;
			TreeNode node = null;
			for( int i = 0; i < isNode.Nodes.Count; i++ )
			{
				if( dsdoc.Equals( isNode.Nodes[ i ].Tag ) )
				{
					node = isNode.Nodes[ i ];
					break;
				}
			}
			return node;
		}

		/// <summary>
		/// Compares the tree with the manager position by position: the number of information
		/// sources, each one's reference and child count, then each data source's reference and
		/// title. For example, if data source y under A is renamed, the title check fails and the
		/// tree is rebuilt. Reordering, adding or removing anything also returns false. Image
		/// changes are not detected.
		/// </summary>
		private bool IsSynchronizedWithISMGR()
		{
			InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();
			if( manager.Children.Count != oDSTree.Nodes.Count )
				return false;

			List<InformationSourceDocument> isdocs = manager.Infosources;
			for( int i = 0; i < isdocs.Count; i++ )
			{
				if( isdocs[ i ] != oDSTree.Nodes[ i ].Tag )
					return false;
				if( isdocs[ i ].Children.Count != oDSTree.Nodes[ i ].Nodes.Count )
					return false;
				List<DataSourceDocument> dsdocs = isdocs[ i ].Datasources;
				for( int j = 0; j < dsdocs.Count; j++ )
				{
					if( dsdocs[ j ] != oDSTree.Nodes[ i ].Nodes[ j ].Tag )
						return false;
					if( dsdocs[ j ].Title != oDSTree.Nodes[ i ].Nodes[ j ].Text )
						return false;
				}
			}
			return true;
		}

		private TreeNode CreateDatasourceNode( DataSourceDocument dsdoc )
		{
			// The document is stored as the node's Tag; every lookup and the sync check rely on
			// it.
			TreeNode node = new TreeNode( dsdoc.Title, ISImages.GetDataSourceImageSmall( dsdoc ), dsdoc );
			return node;
		}

		private void CreateDataSourceNodes( InformationSourceDocument isdoc, TreeNode isnode )
		{
			List<DataSourceDocument> dss = isdoc.Datasources;
			for( int i = 0; i < dss.Count; i++)
			{
				isnode.Nodes.Add( CreateDatasourceNode( dss[i] ) );
			}
		}

		private TreeNode CreateInformationSourceNode( InformationSourceDocument isdoc )
		{
			TreeNode node = new TreeNode( isdoc.Title, ISImages.GetISImagesmall( isdoc ), isdoc );
			// Only data source nodes can be selected, which lets siCombo_BeforeSelect cast the
			// selected Tag to DataSourceDocument.
			node.Selectable = false;
			CreateDataSourceNodes( isdoc, node );
			return node;
		}

		/// <summary>
		/// Returns early when the tree is already in sync. Otherwise it records the expanded
		/// top-level nodes by their Tag document, clears the tree and rebuilds it from the manager.
		/// Nodes whose document is still present are expanded again. BeginUpdate and EndUpdate
		/// batch the redraw.
		/// </summary>
		protected void RecreateTree()
		{
			if( IsSynchronizedWithISMGR() )
				return;

			// Used only as a set of documents; the stored values are ignored.
			Hashtable htExpanded = new Hashtable();
			for( int i = 0; i < oDSTree.Nodes.Count; i++ )
				if( oDSTree.Nodes[ i ].IsExpanded )
					htExpanded.Add( oDSTree.Nodes[ i ].Tag, string.Empty );
			InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();
			oDSTree.BeginUpdate();
			oDSTree.Nodes.Clear();
			TreeNode isnode;
			List<InformationSourceDocument> isdocs = manager.Infosources;
			for( int i = 0; i < isdocs.Count; i++ )
			{
				isnode = CreateInformationSourceNode( isdocs[i] );
				if( htExpanded.ContainsKey( isdocs[i] ) )
					isnode.Expand();
				oDSTree.Nodes.Add( isnode );
			}
			oDSTree.EndUpdate();
		}

		/// <summary>
		/// When the information source node is missing, rebuilds the whole tree once and gives up
		/// silently if the node is still absent. It then replaces the node's image and child nodes
		/// and refreshes each child through the DataSourceDocument overload. A child that is not a
		/// DataSourceDocument becomes null there and is skipped.
		/// </summary>
		internal void UpdateData( InformationSourceDocument isdoc )
		{
			if( isdoc == null )
				return;
			TreeNode isnode = GetInformationSourceNode( isdoc );
			if( isnode == null )
			{
				RecreateTree();
				isnode = GetInformationSourceNode( isdoc );
				if( isnode == null )
					return;
			}
			oDSTree.BeginUpdate();
			isnode.Image = ISImages.GetISImagesmall( isdoc );
			isnode.Nodes.Clear();
			CreateDataSourceNodes(isdoc,isnode);
			for( int i = 0; i < isdoc.Children.Count; i++ )
				UpdateData( isdoc.Children[ i ] as DataSourceDocument );
			oDSTree.EndUpdate();
		}

		internal void UpdateData( DataSourceDocument dsdoc )
		{
			if( dsdoc == null )
				return;
			TreeNode node = GetDatasourceNode( dsdoc );
			if( node == null )
			{
				RecreateTree();
				node = GetDatasourceNode( dsdoc );
				if( node == null )
					return;
			}
			node.Image = ISImages.GetDataSourceImageSmall( dsdoc );
			// The active document is matched by DID rather than by reference. This lets a new
			// instance of the same data source replace the stored one and refresh the title and
			// large image the combo shows.
			if( _currDatasource != null && _currDatasource.DID.Equals( dsdoc.DID ) )
			{
				_currDatasource = dsdoc;
				this.Combo.ResetSelection( new SIComboContainerItem( dsdoc.Title, ISImages.GetDataSourceImageLarge( dsdoc ), dsdoc ) );
			}
			this.Invalidate();
		}

		public bool SuspendMenu
		{
			get { return	 _suspendMenu; }
			set { _suspendMenu = value; }
		}

		internal DataSourceComboMenu Menu
		{
			get
			{
				if ( _menu == null )
					_menu = new DataSourceComboMenu( this );

				return _menu;
			}
		}

		public bool SuspendDatasourceSwitch
		{
			get { return _suspendDatasourceSwitch; }
			set { _suspendDatasourceSwitch = value; }
		}

		public void ClearDataSource()
		{
			_currDatasource = null;
			this.Combo.ClearSelection();
			// Besides clearing the selection, this makes the combo editable again. The tooltip is
			// not reset here.
			this.Combo.ReadOnly = false;
			this.Invalidate();
		}

		public void RecreateAndActivate( DataSourceDocument dsdoc )
		{
			// Clearing first means RecreateTree compares an empty tree with the manager. The tree
			// is therefore rebuilt whenever the manager has any information sources, and all
			// expansion state is lost.
			oDSTree.Nodes.Clear();
			this.RecreateTree();
			if ( dsdoc == null )
			{
				this.ClearDataSource();
				return;
			}
			ActivateDatasource( dsdoc );
		}

		public void RefreshActiveDatasource()
		{
			// When nothing is active this passes null, which clears the selection.
			this.RecreateAndActivate( this.CurrentDataSourceDocument );
		}

		/// <summary>
		/// Finds the node, rebuilding the tree once if needed. If the node still cannot be found,
		/// it returns and leaves the current selection untouched. A null document clears the
		/// selection instead.
		/// </summary>
		public void ActivateDatasource( DataSourceDocument dsdoc )
		{
			if ( dsdoc == null )
			{
				ClearDataSource();
				return;
			}

			TreeNode node = GetDatasourceNode( dsdoc );
			if ( node == null )
			{
				RecreateTree();
				node = GetDatasourceNode( dsdoc );
				if ( node == null )
					return;
			}

			// Data source nodes are always children of information source nodes in this tree, so
			// Parent is set. Expanding it shows the selected node when the list drops down.
			node.Parent.Expand();
			this.Combo.ResetSelection(new SIComboContainerItem(node.Text, ISImages.GetDataSourceImageLarge(dsdoc), dsdoc));

			_currDatasource = dsdoc;
			this.Invalidate();
			this._tooltip = new DatasourceTooltip( dsdoc );
		}

		/// <summary>
		/// Builds the tooltip body with the TooltipData helpers. With no document, it shows a
		/// prompt that depends on whether any information source exists. Otherwise it shows a title
		/// and provider header for non-Abacus sources, then one detail block, then a section on
		/// local synchronization.
		/// </summary>
		public class DatasourceTooltip : TooltipData
		{
			public DatasourceTooltip ( DataSourceDocument dsdoc )
				: base( string.Empty )
			{
				this.AllowMouseOver		= false;
				this.SupportSwitch		= false;
				StringBuilder sb		= new StringBuilder();

				if ( dsdoc == null )
				{
					if ( InformationSourceManagerDocument.GetManager().Children.Count > 0 )
					{
						TooltipData.AppendBodyText( sb, "Click to explore a Data Source" );
					}
					else
					{
						TooltipData.AppendHeaderText( sb, "No Data sources defined" );
						TooltipData.AppendNewLine( sb );
						TooltipData.AppendBodyText( sb, "Click to create a new Data source" );
					}
				}
				else
				{
					if( !dsdoc.IsAbacus )
					{
						TooltipData.AppendHeaderText( sb, dsdoc.Title );
						TooltipData.AppendNewLine( sb );
						TooltipData.AppendBodyStart( sb );
						sb.Append( dsdoc.Parent.UalConnection.UalProviderFriendlyName );
						sb.Append( " Data source" );
						TooltipData.AppendBodyEnd( sb );
						TooltipData.AppendNewLine( sb );
						TooltipData.AppendNewLine( sb );
					}
					// The missing-file note takes precedence, so it replaces the server details
					// even for Abacus sources.
					if ( ProvidersService.IsFileProvider( dsdoc ) && !System.IO.File.Exists( dsdoc.Database ) )
					{
						TooltipData.AppendBodyText( sb, "note: source file not found." );
					}
					else if( dsdoc.IsAbacus )
					{
						TooltipData.AppendHeaderText(sb, "Server Address");
						TooltipData.AppendNewLine(sb);
						TooltipData.AppendBodyText(sb, dsdoc.Server);

						TooltipData.AppendNewLine(sb);
						TooltipData.AppendNewLine(sb);
						TooltipData.AppendHeaderText(sb, "Last Build: ");
						TooltipData.AppendNewLine(sb);
						// LastModified is read as a tick count and converted to local time before
						// formatting.
						DateTime dtLocal = new DateTime(dsdoc.LastModified).ToLocalTime();
						TooltipData.AppendBodyStart(sb);
						sb.Append(dtLocal.ToLongDateString());
						sb.Append(", ");
						sb.Append(dtLocal.ToShortTimeString());
						TooltipData.AppendBodyEnd(sb);
					}
					else
					{
						TooltipData.AppendHeaderText( sb, "Server Address" );
						TooltipData.AppendNewLine( sb );
						TooltipData.AppendBodyText( sb, dsdoc.Server );
						TooltipData.AppendNewLine( sb );
						TooltipData.AppendNewLine( sb );
						TooltipData.AppendHeaderText( sb, "Database Name" );
						TooltipData.AppendNewLine( sb );
						TooltipData.AppendBodyText( sb, dsdoc.DatabaseAlias );
						TooltipData.AppendNewLine( sb );
						TooltipData.AppendNewLine( sb );
						TooltipData.AppendHeaderText( sb, "Table Name" );
						TooltipData.AppendNewLine( sb );
						// add TableName or PhysicalName
						if ( dsdoc.DataSource.TableSchema == null )
						{
							TooltipData.AppendBodyText( sb, dsdoc.DataSource.PhysicalName.ToLower() );
						}
						else
						{
							TooltipData.AppendBodyText(sb, dsdoc.DataSource.TableSchema.TableName);
						}
					}
					if ( dsdoc.DataSource.Local )
					{
						TooltipData.AppendNewLine( sb );
						TooltipData.AppendNewLine( sb );
						TooltipData.AppendHeaderText( sb, "Last Synchronized On" );
						TooltipData.AppendNewLine( sb );
						DateTime dtLocal = new DateTime(dsdoc.SynchronizationInfo.LastSynced).ToLocalTime();
						TooltipData.AppendBodyStart( sb );
						sb.Append( dtLocal.ToLongDateString() );
						sb.Append( ", " );
						sb.Append( dtLocal.ToShortTimeString() );
						// The row count is added only when it is positive; 1200 rows gives ",
						// (1200 rows)." after the time.
						if ( dsdoc.DataSource.LocalRowCount > 0 )
						{
							sb.Append( " (" );
							sb.Append( dsdoc.DataSource.LocalRowCount );
							sb.Append( " rows)." );
						}
						TooltipData.AppendBodyEnd( sb );
					}
				}
				this.BodyText			= sb.ToString();
				this.Source				= dsdoc;
			}
		}

		#region [ GridAppNavigation Overrides ]

		/// <summary>
		/// With no information sources it returns before the base handler, so the click has no
		/// effect at all. A right-click builds the menu for the current data source, which may be
		/// null.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if ( InformationSourceManagerDocument.GetManager().Children.Count == 0)
				return;
			base .OnMouseUp(e);
			if (!_suspendMenu && e.Button == MouseButtons.Right)
			{
				oEnv.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu( this.Menu.GenerateMenu( this._currDatasource ), null );
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Draws two rounded outlines: a light inner one inset by one pixel, and an outer
			// border. The -2 and -1 size adjustments keep both strokes inside the client area.
			using (GraphicsPath gp = CommonDrawingFunctions.GetRoundRectangle(new Rectangle(1, 1, this.Width - 2, this.Height - 2), 4))
				e.Graphics.DrawPath(CPens.GetPen(1f, Color.WhiteSmoke), gp);
			using (GraphicsPath gp = CommonDrawingFunctions.GetRoundRectangle(new Rectangle(0, 0, this.Width - 1, this.Height - 1), 4))
				e.Graphics.DrawPath(CPens.GetPen(1f, ControlPaint.LightLight(ThemedColors.ControlBorder)), gp);
		}

		protected override void OnMouseDown(MouseEventArgs e )
		{
			// check to see it the tree is currently dropped down...
			if ( this.Combo.IsDroppedDown )
			{
				// ...it is, close it and do not propagate the event
				this.Combo.PullUp();
				return;
			}

			// ..it isn't, pass the event test
			base.OnMouseDown(e);
		}

		/// <summary>
		/// With no information sources the base handler is skipped and only the cursor is reset.
		/// Otherwise leaving the control hides any tooltip.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			if (InformationSourceManagerDocument.GetManager().Children.Count == 0)
			{
				Cursor = Cursors.Default;
				return;
			}

			base.OnMouseLeave(e);

			oEnv.TooltipManager.Hide();
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			if (InformationSourceManagerDocument.GetManager().Children.Count == 0)
			{
				Cursor = Cursors.Default;
				return;
			}

			base.OnMouseEnter(e);
		}

		/// <summary>
		/// No tooltip is shown while the list is open. The tooltip is queued only when it is not
		/// already the current one, so repeated moves do not restart the delay. It appears 8 px in
		/// from the left edge and 2 px below the bottom of the control, in screen coordinates.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (InformationSourceManagerDocument.GetManager().Children.Count == 0)
			{
				Cursor = Cursors.Default;
				return;
			}

			base.OnMouseMove(e);

			if ( this.Combo.IsDroppedDown )
				return;

			Cursor = Cursors.Hand;

			if ( oEnv.TooltipManager.CurrentTooltip != _tooltip )
			{
				this._tooltip.Location = PointToScreen( new Point( 8, this.Height + 2 ) );
				oEnv.TooltipManager.ShowDelayed( _tooltip, 497 );
			}
		}
		#endregion

		#region [ Internal EventHandlers ]

		/// <summary>
		/// Completion callback passed to the messenger when creating an information source; it does
		/// nothing.
		/// </summary>
		private void NewInfoSourceExecutionFinished( ICommand source, CommandEventArgs e )
		{
		}

		/// <summary>
		/// Always hides the tooltip first. If there are no information sources, or only one and it
		/// has no data sources, it sends the ISW_CreateInfosource message and cancels the
		/// drop-down. Otherwise it brings the tree in sync before the list opens.
		/// </summary>
		private void siCombo_BeforeDropDown( object sender, SIComboBeforeDropDownArgs e )
		{
			oEnv.TooltipManager.Hide();
			if ( _suspendDatasourceSwitch )
				e.Cancel = true;
			else
			{
				InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();
					if ( manager.Children.Count == 0 ||
						( manager.Children.Count == 1 &&
						  manager.Children[0].Children.Count == 0 ) )
					{
						MessageParameters oParams = Messenger.Instance.GetMessageParameters("ISW_CreateInfosource");
						oParams.SetValue("EXE.ENV", this.DataView.GetEnvironment());
						Messenger.Instance.ExecuteMessage( oParams, new CommandExecuteFinishedDelegate( this.NewInfoSourceExecutionFinished ) );
						e.Cancel = true;
					}
					else
						RecreateTree();
			}
		}

		private void siCombo_BeforeSelect( object sender, SIComboBeforeSelectArgs e )
		{
			DataSourceDocument olddoc = _currDatasource;
			// The stored selection changes before connecting, so ConnectToDatasource runs with the
			// new document already current.
			_currDatasource = (DataSourceDocument) e.Tag;
			this._tooltip = new DatasourceTooltip( _currDatasource );
			// Reselecting the data source that is already active and connected does nothing beyond
			// rebuilding the tooltip.
			if( olddoc != _currDatasource || !_currDatasource.IsConnected )
			{
				this._owner.TopLevelControl.Refresh();
				_owner.ConnectToDatasource( _currDatasource );
			}
		}

		private void siCombo_SelectionChanged( object sender, SIComboSelectionChangedEventArgs e )
		{
			// Sends the tree a mouse-leave after every selection change.
			this.oDSTree.TriggerMouseLeave( new EventArgs() );
		}

		private void siCombo_DropDownChanged(object sender, EventArgs e)
		{
			SIComboContainer combo = this.Combo;
			if ( ! combo.IsDroppedDown )
			{
				// Gives the tree this control back as its canvas whenever the drop-down closes.
				this.oDSTree.SetCanvas( this );
			}
		}
		#endregion
	}
}
