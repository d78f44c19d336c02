/*
 * Shows a task-pane browser for the active data source's metadata. The browser has a data-source
 * selector, a search box and a tree, with a collapsible editor for the selected widget's data
 * layout docked below. The constructor builds the controls and subscribes to environment, context
 * and repository events. Finished commands arrive through OnCommandExecutionFinished and keep the
 * selector, the tree and a placeholder panel in step: a connected active source shows its tree,
 * while a disconnected or removed one shows the placeholder. A drag-command combo mirrors the
 * tree's selection filter. The editor's expanded state and height are saved when the environment
 * closes and restored by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Commands;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.Common;
using LanveRel.RepositoryServices;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Views.WidgetDataEditor;
using LanveRel.Visualization;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.InformationSharing.Views.MetaDataView;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;
using DevComponents.DotNetBar;


namespace LanveRel.InformationSharing.Views.MetaDataView
{
	/// <summary>
	/// Metadata Browser - a.k.a. the Data View
	/// </summary>
	[Prism.Runtime.AES.CommandListener(typeof(DimensionHidden))]
	[Prism.Runtime.AES.CommandListener(typeof(DefaultMemberChanged))]
	[Prism.Runtime.AES.CommandListener(typeof(UpdateConnectionInformationCommand))]
	[Prism.Runtime.AES.CommandListener(typeof(RemoveDataSourceCommand))]
	[Prism.Runtime.AES.CommandListener(typeof(DisconnectDataSourceCommand))]
	[Prism.Runtime.AES.CommandListener(typeof(ActivateDatasource))]
	[Prism.Runtime.AES.CommandListener(typeof(MeasureAdded))]
	[Prism.Runtime.AES.CommandListener(typeof(MeasureShown))]
	[Prism.Runtime.AES.CommandListener(typeof(MeasureHidden))]
	[Prism.Runtime.AES.CommandListener(typeof(LevelCaptionChanged))]
	[Prism.Runtime.AES.CommandListener(typeof(MeasureCaptionChanged))]
	[Prism.Runtime.AES.CommandListener(typeof(DimensionShown))]
	[Prism.Runtime.AES.CommandListener(typeof(DimensionCaptionChanged))]
	[Prism.Runtime.AES.CommandListener(typeof(ConnectDataSourceCommand))]
	[Prism.Runtime.AES.CommandListener(typeof(DatasourceRefreshedCommand))]
	[Prism.Runtime.AES.CommandListener(typeof(MeasureAggregationTypeChanged))]
	[Prism.Runtime.AES.CommandListener(typeof(RemoveInformationSourceCommand))]
	[Prism.Runtime.AES.CommandListener(typeof(UpdateDatasourceFromDiskCommand))]
	[Prism.Runtime.AES.CommandListener(typeof(WidgetMetadataChangedCommand))]
	[Prism.Runtime.AES.CommandListener(typeof(EditWidgetDataCommand))]
	[Prism.Runtime.AES.CommandListener(typeof(PrismDocumentLoadedCommand))]
	[Prism.Runtime.AES.CommandListener(typeof(UpdateConnectionInformationCommand))]
	[Prism.Runtime.AES.ViewHostType(PrismEnvironmentType.Taskpane)]
	[Prism.Runtime.AES.TaskpaneViewIndex(0)]
	public class DataView : Prism.Runtime.AES.Views.View, ITaskPaneView, Prism.Runtime.AES.Host.IHierarchy
	{
		#region Constants

		// Horizontal spacing in pixels; it pads every side of the data panel and is halved (to 2)
		// in the location properties.
		private const int cHDistance = 4;
		// Vertical spacing in pixels; halved with a shift (8 >> 1 = 4) in the location properties
		// and subtracted whole from heights.
		private const int cVDistance = 8;
		// Added to cMinDataPanelHeight it gives the 500-pixel view height above which
		// OnSizeChanged caps the editor panel.
		private const int cMinSizeToDisplayDataPanel = 300;
		// Also used as the splitter's MinSize and MinExtra, so neither side of the split can be
		// dragged below 200 pixels.
		private const int cMinDataPanelHeight = 200;
		// Inset of the placeholder panel inside the explorer; it is doubled with a shift to
		// subtract both sides from the width.
		internal const int _EmptyPanelHMargin = 4;
		internal const int _EmptyPanelVMargin = 4;

		#endregion

		#region Members

		// Task-pane icon handed out by the Image property.
		private Image oImage;
		// Holds the drag commands of the tree's current selection filter. Its Tag stores the
		// filter the items were loaded from, and UpdateDragCombo compares against it.
		private System.Windows.Forms.ComboBox _dragCombo = null;
		private System.Windows.Forms.Panel _dataPanel = null;
		private SearchBox _searchBox = null;
		private DataExplorer _dataExplorer = null;
		private DataSourceCombo _datasourceCombo = null;
		// Placeholder laid over the explorer whenever no connected data source is displayed.
		private EmptyExplorerPanel _emptyPanel = null;
		// Separates the data panel from the editor panel; it is enabled only while the editor is
		// expanded.
		private System.Windows.Forms.Splitter _splitter = null;

		// Bottom-docked collapsible panel hosting _dle. Its height and expanded flag persist
		// through DataViewSettings.
		private ExpandablePanel _dlePanel = null;
		private WidgetDataEditorControl _dle = null;

		#endregion

		#region Constructor and Destructor

		// Builds the editor panel first, then the data panel with its three children, then the
		// splitter. It subscribes to events before any control exists, so the handlers guard
		// against null fields.
		public DataView(Prism.Runtime.AES.Host.Environment env)
			: base(env)
		{
      // Read once so the saved editor height and expanded flag below come from the same settings
      // object.
      DataViewSettings	dataSettings = Settings;

			// On environment close, env_EnvironmentClosing writes the editor panel state back to
			// settings.
			env.EnvironmentClosing += new EventHandler(env_EnvironmentClosing);

			// AllPaintingInWmPaint, double buffering, UserPaint and Opaque work with the empty
			// OnPaintBackground below, so the background is never erased separately.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.Opaque, true);

			this.BackColor = Color.White;
			this.BorderStyle = BorderStyle.None;

			_title = "Data Browser";
			// The view id is the full type name, so every DataView shares one id.
			_VID = this.GetType().ToString();
			oImage = ResourceExtractor.GetImage("TaskpaneViews.Data.png");

			// make the needed connections
			_env.IntelliContext.DataObjectContextChanged += new EventHandler(IntelliDataContextChanged);
			// Page switches clear the editor and the member filter's drilled drag commands.
			_env.IntelliContext.PageContextChanged += new EventHandler(IntelliContext_PageContextChanged);
			// Repository adds and removes update the tree nodes of data sources already loaded in
			// the explorer.
			RepositoryDocument.GetInstance().ObjectAdded += new RepositoryFileHandler(DataView_ObjectAdded);
			RepositoryDocument.GetInstance().ObjectRemoved += new RepositoryFileHandler(DataView_ObjectRemoved);

			#region Create Widget Data Editor

			// Layout stays suspended until the end of the constructor. ResumeLayout(false) there
			// does not force an immediate layout pass.
			this.SuspendLayout();
			_dlePanel								= new ExpandablePanel();
			_dlePanel.AnimationTime	= 0;
			_dlePanel.CollapseDirection	= eCollapseDirection.RightToLeft;
			// Computed from the panel's default height before the saved height is applied; the
			// bottom docking set below governs the final position.
			_dlePanel.Location			= DLEPanelLocation;
			_dlePanel.ColorSchemeStyle	= eDotNetBarStyle.Office2007;
			_dlePanel.Dock					= DockStyle.Bottom;
			_dlePanel.ExpandOnTitleClick	= false;
			_dlePanel.Name				= "_dlePanel";
			_dlePanel.Style.BorderColor.Color	= Color.Transparent;
			_dlePanel.Style.ForeColor.ColorSchemePart	= eColorSchemePart.PanelText;
			_dlePanel.Style.Alignment					= StringAlignment.Center;
			_dlePanel.Style.Border						= eBorderType.SingleLine;
			_dlePanel.Style.BorderColor.Color			= Color.Transparent;
			_dlePanel.Style.GradientAngle				= 90;
			_dlePanel.TitleHeight						= 24;
			_dlePanel.AntiAlias							= true;
			_dlePanel.TitleStyle.MarginLeft				= 4;
			_dlePanel.TitleStyle.BackColor1.ColorSchemePart	= eColorSchemePart.BarDockedBackground;
			_dlePanel.TitleStyle.BackColor2.ColorSchemePart	= eColorSchemePart.BarBackground2;
			_dlePanel.TitleStyle.BorderColor.ColorSchemePart	= eColorSchemePart.BarDockedBorder;
			_dlePanel.TitleStyle.ForeColor.ColorSchemePart	= eColorSchemePart.BarText;
			_dlePanel.TitleStyle.Font					= new System.Drawing.Font("Ariel",8,FontStyle.Regular);
			_dlePanel.TitleStyle.Border					= eBorderType.SingleLine;
			_dlePanel.TitleStyle.BorderSide				= eBorderSide.Top | eBorderSide.Bottom;
			_dlePanel.TitleStyle.GradientAngle			= 90;
			_dlePanel.TitleStyle.CornerDiameter			= 0;
			_dlePanel.TitleText							= "Widget\'s Data Layout";
			_dlePanel.Padding							= new System.Windows.Forms.Padding(0);
			_dlePanel.Margin							= new System.Windows.Forms.Padding(0);
			_dlePanel.Expanded							= true;
			// Set while the panel is still expanded. A collapsed state from settings is applied
			// only afterwards.
			_dlePanel.Height							= dataSettings.DLEPanelHeight;
			// Subscribed before the collapse below, so collapsing here already runs
			// _dlePanel_ExpandedChanged. At that point _splitter is still null, which is why that
			// handler checks it.
			_dlePanel.ExpandedChanged					+= new ExpandChangeEventHandler(_dlePanel_ExpandedChanged);

			if (!dataSettings.DLEPanelExpanded)
				_dlePanel.Expanded						= false;

			// The editor fills the panel. Its own close button and header are hidden because the
			// panel title shows the caption.
			_dle							= new WidgetDataEditorControl(_env);
			_dle.Dock						= DockStyle.Fill;
			_dle.ShowCloseButton			= false;
			_dle.ShowHeaderLabel			= false;

			_dlePanel.Controls.Add(_dle);
			this.Controls.Add(_dlePanel);

			#endregion

			// Fills whatever space the docked editor panel and splitter leave, with 4 pixels of
			// padding on every side.
			_dataPanel = new System.Windows.Forms.Panel();
			_dataPanel.BackColor = Color.Transparent;
			_dataPanel.Dock = DockStyle.Fill;
			_dataPanel.Padding = new System.Windows.Forms.Padding(cHDistance, cHDistance, cHDistance, cHDistance);
			// Size changes re-fit the placeholder panel to the explorer (see
			// _dataPanel_SizeChanged). The handler's null guard covers the children that do not
			// exist yet.
			_dataPanel.SizeChanged += new EventHandler(_dataPanel_SizeChanged);

			_dataPanel.SuspendLayout();

			// create the data source combo

			_datasourceCombo = new DataSourceCombo(this, env);
			// Pens set to null so the selector draws no border or hover outline.
			_datasourceCombo.BorderPen = null;
			_datasourceCombo.Combo.BorderPen = null;
			_datasourceCombo.Combo.MouseOverPen = null;
			_datasourceCombo.Margin = new System.Windows.Forms.Padding(cHDistance, cHDistance, cHDistance, 0);
			_datasourceCombo.Dock = System.Windows.Forms.DockStyle.Top;

			// create the drag command combo

			_dragCombo = new System.Windows.Forms.ComboBox();
			// DropDownList only lets the user pick one of the loaded commands; no free text is
			// accepted.
			_dragCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			_dragCombo.TabStop=false;
			// A selection is written back to the tree's selection filter as its
			// CurrentDragCommand.
			_dragCombo.SelectedIndexChanged += new EventHandler(_dragCombo_SelectedIndexChanged);

			// create the search box

			_searchBox = new SearchBox(this);
			// The search box stays in the tab order while the drag combo and splitter are left
			// out.
			_searchBox.TabStop = true;
			_searchBox.Margin = new System.Windows.Forms.Padding(cHDistance, cVDistance, cHDistance, 0);
			_searchBox.Dock = System.Windows.Forms.DockStyle.Top;

			// create the tree-view

			_dataExplorer = new DataExplorer(env, this);
			// Tree border matches the white background here; RefreshColorScheme later recolours it
			// to the panel colour.
			_dataExplorer.BorderStyle = BorderStyle.None;
			_dataExplorer.Tree.BorderColor = Color.White;
			_dataExplorer.Dock = System.Windows.Forms.DockStyle.Fill;
			
			// connect some events
			_dataExplorer.Tree.SelectionChanged += new LanveRel.Visualization.CustomControls.CustomTree.CustomTreeSelectionChangedHandler(Tree_SelectionChanged);

			// WinForms docks the last-added control first, so the selector takes the top edge, the
			// search box sits below it, and the explorer fills the rest.
			_dataPanel.Controls.Add(_dataExplorer);
			_dataPanel.Controls.Add(_searchBox);
			_dataPanel.Controls.Add(_datasourceCombo);
			this.Controls.Add(_dataPanel);
			_dataPanel.BringToFront();

			_splitter					= new System.Windows.Forms.Splitter();
			// MinSize guards the panel the splitter resizes, and MinExtra guards the remaining
			// area.
			_splitter.MinSize			= cMinDataPanelHeight;
			_splitter.MinExtra			= cMinDataPanelHeight;
			_splitter.Cursor			= Cursors.HSplit;
			_splitter.Dock				= DockStyle.Bottom;
			_splitter.TabStop			= false;
			_splitter.Height			= 4;
			// Starts in step with the editor's expanded state; _dlePanel_ExpandedChanged keeps it
			// that way.
			_splitter.Enabled			= _dlePanel.Expanded;

			this.Controls.Add(_splitter);
			_splitter.BringToFront();


			_emptyPanel = new EmptyExplorerPanel(this);
			_emptyPanel.BorderColor = Color.White;

			_dataPanel.ResumeLayout();

			// load empty panel and show it
			_emptyPanel.ShowPanel();

			// set the appropriate color scheme
			RefreshColorScheme();

			// Matches the SuspendLayout at the start of the constructor.
			this.ResumeLayout(false);
		}

		// The IsDisposed check keeps the unguarded Dispose calls on the explorer and search box
		// from running twice. Handlers are detached with new delegate instances; removal still
		// works because delegates compare by target and method.
		protected override void Dispose(bool bDisposing)
		{
			if (bDisposing && !IsDisposed)
			{
				this.Controls.Remove(_dataExplorer);

				if (_dataPanel != null)
				{
					_dataPanel.SizeChanged -= new EventHandler(_dataPanel_SizeChanged);
					_dataPanel.Dispose();
					_dataPanel = null;
				}

				if (_dragCombo != null)
				{
					_dragCombo.SelectedIndexChanged -= new EventHandler(_dragCombo_SelectedIndexChanged);
					_dragCombo.Dispose();
					_dragCombo = null;
				}

				if (_emptyPanel != null)
				{
					_emptyPanel.Dispose();
					_emptyPanel = null;
				}

				if (_dlePanel != null)
				{
					_dlePanel.ExpandedChanged -= new ExpandChangeEventHandler(_dlePanel_ExpandedChanged);
					_dlePanel.Dispose();
					_dlePanel = null;
				}

				if (_datasourceCombo != null)
				{
					_datasourceCombo.Dispose();
					_datasourceCombo = null;
				}

				_env.IntelliContext.DataObjectContextChanged -= new EventHandler(IntelliDataContextChanged);
				_env.IntelliContext.PageContextChanged -= new EventHandler(IntelliContext_PageContextChanged);
				_env.EnvironmentClosing -= new EventHandler(env_EnvironmentClosing);

				// The repository document is a shared instance, so leaving these handlers attached
				// would keep this view referenced and its handlers called after disposal.
				RepositoryDocument.GetInstance().ObjectAdded -= new RepositoryFileHandler(DataView_ObjectAdded);
				RepositoryDocument.GetInstance().ObjectRemoved -= new RepositoryFileHandler(DataView_ObjectRemoved);

				_dataExplorer.Dispose();
				_searchBox.Dispose();

				_dataExplorer = null;
				_searchBox = null;
			}
			base.Dispose(bDisposing);
		}

		#endregion

		#region Event handlers


		// Called when the workspace selection or a loaded document points at a data source. It
		// selects the source in the selector. A connected source replaces the explorer's content,
		// and the search term resets, only when it differs from the one shown. A disconnected
		// source clears the explorer and shows the placeholder. Unlike ActivateDataSource, it
		// neither records recent use nor fires DatasourceActivated.
		private void TriggerDatasourceGainedContext(DataSourceDocument dsdoc)
		{
			if (dsdoc == null)
				return;

			_datasourceCombo.ActivateDatasource(dsdoc);

			if (dsdoc.IsConnected)
			{
				// update the data view if the datasource changed
				if (_dataExplorer.ActiveDatasource != dsdoc)
				{
					_searchBox.ResetTerm();
					_dataExplorer.ActivateDataSource(dsdoc);
				}
				_emptyPanel.HidePanel();
			}
			else
			{
				_dataExplorer.ActivateDataSource(null);
				_emptyPanel.ShowPanel();
			}
		}

		// Returns true only when the removed id was the selected source. In that case the selector
		// is cleared, DatasourceActivated fires with null, the placeholder shows and the search
		// resets. A null id returns false without any change.
		internal bool RemoveDatasource(string did)
		{
			if (did == null)
				return false;

			bool	bReset = false;

			// Only sources already cached in the explorer are removed from it; ids that were never
			// loaded skip this step.
			if (_dataExplorer.DatasourcesCache.Contains(did))
				_dataExplorer.RemoveDataSource(did);

			// if the removed ds is the currently activated ds, deactivate it
			if (did.Equals(_datasourceCombo.CurrentDataSourceDID))
			{
				// deactivate the datasource
				_datasourceCombo.ActivateDatasource(null);

				// trigger datasource activated
				(_env.CreateCommand(@"DataView.DatasourceActivated") as DatasourceActivatedCommand).Execute(null);

				_emptyPanel.ShowPanel();
				_searchBox.ResetTerm();
				bReset = true;
			}
			else if (_emptyPanel.IsVisible == true)
			{
				_emptyPanel.ShowPanel();
			}

			return bReset;
		}


		// Public entry point, also used by the ActiveDatasource setter. With null it only resets
		// the search and fires DatasourceActivated(null), leaving the selector as is. Otherwise it
		// records recent use and selects the source in the selector if it is not already there. A
		// connected source is loaded into the explorer; a disconnected one clears the explorer
		// only if it was shown there, then shows the placeholder.
		public void ActivateDataSource(DataSourceDocument dsdoc)
		{
			if (dsdoc != null)
			{
				Settings.AddRecentlyUsedDatasource(dsdoc);

				if (_datasourceCombo.CurrentDataSourceDocument == null ||
					!_datasourceCombo.CurrentDataSourceDocument.Equals(dsdoc))
				{
					_datasourceCombo.ActivateDatasource(dsdoc);
				}
	
				if (dsdoc.IsConnected)
				{
					// ReloadCommands(null) empties and disables the drag combo; UpdateDragCombo
					// refills it on the next tree selection change.
					ReloadCommands(null);
					_dataExplorer.ActivateDataSource(dsdoc);
					if (_emptyPanel.IsVisible == true)
						_emptyPanel.HidePanel();
				}
				else
				{
					if (_dataExplorer.ActiveDatasource == dsdoc)
						_dataExplorer.DeactivateActiveDatasource();

					_emptyPanel.ShowPanel();
				}
			}

			// Runs for every input, null included, before DatasourceActivated is raised with the
			// same document.
			_searchBox.ResetTerm();

			// trigger datasource activated
			(_env.CreateCommand(@"DataView.DatasourceActivated") as DatasourceActivatedCommand).Execute(dsdoc);
		}

		// The explorer is cleared before the asynchronous connect starts. csc_OnExecutionFinished
		// finishes the work once the connection attempt ends.
		public void ConnectToDatasource(DataSourceDocument dsdoc)
		{
			if (_datasourceCombo.CurrentDataSourceDocument != dsdoc)
			{
				_datasourceCombo.ActivateDatasource(dsdoc);
			}
			_searchBox.ResetTerm();
			_dataExplorer.DeactivateActiveDatasource();
			dsdoc.ConnectAsynch(false, GetEnvironment(), new CommandExecuteFinishedDelegate(csc_OnExecutionFinished));
		}

		// Shows the placeholder only if the disconnected source was the one displayed. That check
		// is taken before RemoveDataSource so it reflects the state before removal.
		private void HandleDatasourceDisconnection(DataSourceDocument dsdoc)
		{
			// see if the disconnected datasource is the active one
			bool	bActive = _dataExplorer.ActiveDatasource == dsdoc;

			// remove it from data explorer
			_dataExplorer.RemoveDataSource(dsdoc.DID);
			_searchBox.ResetTerm();

			// if the active datasource was just disconnected
			if (bActive)
			{
				_emptyPanel.ShowPanel();
			}
		}

		#endregion

		#region Sizing code

		// For a 600-pixel-high view and a 200-pixel panel this gives (4, 392).
		protected Point DLEPanelLocation
		{
			get
			{
				return new Point(cHDistance,
						(this.Height) - _dlePanel.Height - cVDistance);
			}
		}

		// Sits 8 pixels below the bottom edge of the data-source selector.
		protected Point BrowseLabelLocation
		{
			get
			{
				return new Point(cHDistance,
					_datasourceCombo.Bottom + cVDistance);
			}
		}

		// Offsets are halved: x = 2 and y = selector bottom + 4.
		protected Point SearchBoxLocation
		{
			get
			{
				return new Point(cHDistance/2,
					_datasourceCombo.Bottom + (cVDistance >> 1));
			}
		}

		protected Point TreeLocation
		{
			get
			{
				return new Point(cHDistance/2, _searchBox.Bottom + (cVDistance >> 1));
			}
		}

		// The width leaves 4 pixels of the view uncovered; the height stays the search box's own.
		protected Size SearchBoxSize
		{
			get
			{
				return new Size(this.Width - cHDistance, _searchBox.Height);
			}
		}

		// For a 300x500 data panel with the search box ending at 60: iX = 2, iY = 64, iH = 492, iW
		// = 298, which gives a size of 296x428.
		protected Size TreeSize
		{
			get
			{
				int iX = cHDistance/2;
				int iY = _searchBox.Bottom + (cVDistance >> 1);
				int iH = _dataPanel.Height - cVDistance;
				int iW = _dataPanel.Width - (cHDistance >> 1);
				return new Size(iW - iX, iH - iY);
			}
		}

		#endregion

		#region Drag combo box

		// Appends in collection order without clearing; ReloadCommands clears the items first.
		private void LoadCommands(LanveRel.Visualization.CustomControls.CustomTree.ICommandCollection commands)
		{
			for (int i = 0; i < commands.Count; i++)
			{
				_dragCombo.Items.Add(commands[i]);
			}
		}

		// A null or empty collection leaves the combo empty and disabled. Otherwise the combo is
		// filled and shows the filter's current drag command, or the first command when the filter
		// has none. BeginUpdate/EndUpdate keep the combo from redrawing once per item.
		private void ReloadCommands(LanveRel.Visualization.CustomControls.CustomTree.ICommandCollection newCommands)
		{
			_dragCombo.BeginUpdate();

			// save the currently selected item in the combo box
			LanveRel.Visualization.CustomControls.CustomTree.ICommand currentlySelectedItem = null;

			// clear the items
			_dragCombo.Items.Clear();

			// deselect item
			_dragCombo.SelectedItem = null;

			// update drag operations
			if (newCommands != null &&	newCommands.IsEmpty == false)
			{
				_dragCombo.Enabled = true;
				LoadCommands(newCommands);

				// load the current drag command
				LanveRel.Visualization.CustomControls.CustomTree.ICommand cmd = _dataExplorer.Tree.SelectionFilter.CurrentDragCommand;
				if (cmd == null)
				{
					cmd = newCommands[0];
				}

				// if the previous item is in the new collection
				if (currentlySelectedItem != null && newCommands.Contains(currentlySelectedItem))
				{
					_dragCombo.SelectedItem = newCommands[currentlySelectedItem.Key];
				}
				// Assigned only if nothing is selected yet. Setting SelectedItem raises
				// SelectedIndexChanged, which writes the choice back to the filter.
				if (_dragCombo.SelectedItem == null)
				{
					_dragCombo.SelectedItem = cmd;
				}
			}
			else
			{
				_dragCombo.Enabled = false;
			}

			_dragCombo.EndUpdate();
		}

		// Rebuilds the drag combo only when needed. A rebuild happens when the tree has no filter
		// (the combo empties and disables), when the filter differs from the one stored in Tag, or
		// when the same filter now offers a different count or a different command reference at
		// any position. Example: same filter and 3 items, but the second command is a new object,
		// so the combo reloads. Tag is then updated in every case.
		private void UpdateDragCombo()
		{
			LanveRel.Visualization.CustomControls.CustomTree.ICommandCollection newCommands = null;

			// update list of drag operations
			bool change = false;

			//	if it's null it means there no filter
			if (_dataExplorer.Tree.SelectionFilter == null)
				change = true;
			else
				newCommands = _dataExplorer.Tree.SelectionFilter.AvailableDragCommands;

			if (change == false && _dragCombo.Tag != _dataExplorer.Tree.SelectionFilter)
				change = true;

			// Reaching this point means Tag equals the current non-null filter, so newCommands is
			// set.
			if (change == false && _dragCombo.Tag != null)
			{
				if (newCommands.Count != _dragCombo.Items.Count)
					change = true;
				else
				{
					// the selection filters are the same, but
					// let's make sure the available commands are also the same
					int c = _dragCombo.Items.Count;
					for (int i = 0; i < c; i++)
					{
						// Compares references, not contents, so an equal but newly created command
						// counts as a change.
						if (_dragCombo.Items[i] != newCommands[i])
						{
							change = true;
							break;	//from for
						}
					}
				}
			}

			if (change == true)
			{
				ReloadCommands(newCommands);
			}
			_dragCombo.Tag = _dataExplorer.Tree.SelectionFilter;
		}


		#endregion

		#region Other methods

		// An object with no data-source id auto-expands a collapsed editor. While the editor is
		// collapsed nothing else happens. A widget is shown if it differs from the current one.
		// Any other object, or null, clears the editor, unless the page context is mid-update and
		// its last pending child is an IIntelliDataObject; then the current widget stays.
		private void UpdateDLE(IIntelliDataObject o)
		{
			// auto-expand the Data Layout Editor if we have a Widget selected in the Workspace
			if (_dlePanel.Expanded == false && o != null && String.IsNullOrEmpty(o.DataSourceDID) == true)
			{
				_dlePanel.Expanded = true;
			}

			if (_dlePanel.Expanded == false)
				return;

			// get the selected object in workspace
			// if it's a widget then display it in the DLE
			// otherwise reset dle's widget

			Prism.Runtime.AES.Documents.IContext context = _env.IntelliContext.IntelliPage;

			if (o == null || (o is IWidget) == false)
			{
				// make sure we don't do it when the Widget Editor dialog is visible
				if (context != null && context.IsUpdatingContext == true &&
					context.NextContextedChildren != null &&
					context.NextContextedChildren.Length > 0 &&
					context.Children.ContainsKey(context.NextContextedChildren[context.NextContextedChildren.Length - 1])
					)
				{
					IIntelliDataObject	ido = context.Children[context.NextContextedChildren[context.NextContextedChildren.Length - 1]] as IIntelliDataObject;
					if (ido != null)
					{
						return;
					}
				}

				// reset the widget
				if (_dle.Widget != null)
				{
					_dle.Widget = null;
				}
			}
			else
			{
				// and mark it in the widget editor
				if (_dle.Widget != o)
					_dle.Widget = o as IWidget;
			}
		}
		#endregion

		#region Properties

		// Looked up on every access from the workspace settings manager by type and the key
		// DataViewSettings.
		internal static DataViewSettings	Settings
		{
			get
			{
				return ApplicationInstance.Instance.SettingsManager.GetSettings<DataViewSettings>(PrismEnvironmentType.Workspace, @"DataViewSettings");
			}
		}

		// The setter switches all three suspend flags together; the getter is true only when all
		// three are set.
		public bool SuspendPopups
		{
			get
			{
				return _datasourceCombo.SuspendDatasourceSwitch &
					_datasourceCombo.SuspendMenu & _dataExplorer.SuspendMenu;
			}
			set
			{
				_datasourceCombo.SuspendMenu = value;
				_datasourceCombo.SuspendDatasourceSwitch = value;
				_dataExplorer.SuspendMenu = value;
			}
		}

		internal DataExplorer	DataExplorer
		{
			get { return _dataExplorer; }
		}

		internal SearchBox		SearchBox
		{
			get { return _searchBox; }
		}

		internal DataSourceCombo DataSourceCombo
		{
			get { return _datasourceCombo; }
		}

		// Reads the selector's current document. Assigning goes through ActivateDataSource with
		// all its effects, including the DatasourceActivated command.
		public LanveRel.InformationSourceManager.Documents.DataSourceDocument ActiveDatasource
		{
			get { return _datasourceCombo.CurrentDataSourceDocument; }
			set { ActivateDataSource(value); }
		}

		internal WidgetDataEditorControl DLE
		{
			get { return _dle; }
		}

		#endregion

		#region ITaskPaneView members

		public Image Image
		{
			get { return oImage; }
		}

		public PrismContextType ContextType
		{
			// Ties this view to data-source context in the task pane.
			get { return PrismContextType.Datasource; }
		}

		/// <summary>
		/// Verifies if the view is in the same color scheme as the application
		/// and updates the backgrounds otherwise
		/// </summary>
		public override void RefreshColorScheme()
		{
      _dlePanel.ColorSchemeStyle = eDotNetBarStyle.Office2007;
			_splitter.BackColor = ThemedColors.ControlBorder;
			_dle.RefreshColorScheme();
			// A near-white grey shared by the data panel, placeholder and tree. The view itself
			// uses WhiteSmoke and the selector uses plain white.
			Color panelColor = Color.FromArgb(250, 250, 250);
			Color white		= Color.White;
      
			this.BackColor = Color.WhiteSmoke;
			_dataPanel.BackColor = panelColor;
			_emptyPanel.BackColor = panelColor;
			_dataExplorer.Tree.BackColor = panelColor;
			_datasourceCombo.Combo.BackColor = _datasourceCombo.Combo.MouseOverBackColor = _datasourceCombo.BackColor = white;

			// Borders take the panel colour assigned just above, so they blend into the
			// background.
			_emptyPanel.BorderColor = _dataPanel.BackColor;
			_dataExplorer.Tree.BorderColor = _dataPanel.BackColor;
			_datasourceCombo.BorderPen = null;
		}

		// When the environment window has a task pane, this view is brought forward there before
		// the base activation runs.
		public override void Activate()
		{
			if (_env.GetEnvironmentWindow().Taskpane != null)
			{
				_env.GetEnvironmentWindow().Taskpane.ActivateView(this);
			}
			base.Activate();
		}

		#endregion

		#region Environment messages

		/// <summary>
		/// Overriden - deal with all relevant commands inside here
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		public override void OnCommandExecutionFinished(Prism.Runtime.AES.Commands.ICommand source, CommandEventArgs e)
		{
			// Nothing is updated while the application closes. Otherwise the command types are
			// tested in a fixed order, and the first match handles it.
			if (ApplicationInstance.Instance.IsClosing)
				return;

			base.OnCommandExecutionFinished(source, e);

			// new datasource just opened and must become the active datasource
			if (source is ActivateDatasource)
			{
				ActivateDataSource((source as ActivateDatasource).Document);
			}
			else if (source is UpdateDatasourceFromDiskCommand)
			{
				UpdateDatasourceFromDiskCommand cmd	= source as UpdateDatasourceFromDiskCommand;
				// bConnected starts as whether the explorer already shows this source. The flag
				// decides the rest. True forces a connect. Null with an undisplayed source shows
				// the modal prompt, and only Yes connects. False with an undisplayed source
				// neither prompts nor connects.
				bool	bConnected	= _dataExplorer.ActiveDatasource == cmd.Datasource;

				// check to see if the merge prompt is disabled
				bool?	bMergePrompt = FlagsService.Get(@"dataView_autoConnectOnUpdate");

				if (bMergePrompt != null && bMergePrompt.Value == true)
					bConnected	= true;

				if (bConnected == false && bMergePrompt == null)
				{
					_env.Activate();
					UpdateDatasourceFromDiskView.Args args = new UpdateDatasourceFromDiskView.Args();
					args.Datasource	= cmd.Datasource;
					args.IsNew		= cmd.IsNewDatasource;
					bConnected = _env.FrameManager.ShowFloatingModal(typeof(UpdateDatasourceFromDiskView), args).DialogResult == System.Windows.Forms.DialogResult.Yes;
				}

				// Recorded as recently used whether or not it gets connected.
				Settings.AddRecentlyUsedDatasource(cmd.Datasource);

				if (bConnected)
				{
					// Activates and then connects the source through its own commands. Both
					// command types are listened to by this view, so their completion comes back
					// through this method.
					ActivateDatasource activateCmd = cmd.Datasource.CreateCommand(@"DSD.Activate") as ActivateDatasource;
					activateCmd.Env = _env;
					activateCmd.Execute();

					ConnectDataSourceCommand connCmd = cmd.Datasource.CreateCommand(@"DSD.Connect") as ConnectDataSourceCommand;
					connCmd.Env = _env;
					connCmd.AutoSynchEmbedded = false;
					connCmd.Execute();
				}
			}
			else if (source is UpdateConnectionInformationCommand)
			{
				InformationSourceDocument isdoc = (source as UpdateConnectionInformationCommand).Document;

				// Only relevant when the selected source belongs to the information source whose
				// connection details changed.
				if (_datasourceCombo.CurrentDataSourceDocument == null ||
					_datasourceCombo.CurrentDataSourceDocument.Parent != isdoc)
				{ 
					// we don't care
					return;
				}

				_datasourceCombo.RefreshActiveDatasource();
			}
			else if (source is EditWidgetDataCommand)
			{
				// Shows the widget in the editor and expands the panel. If the environment has a
				// task pane, it also brings this view forward and makes the pane visible.
				IWidget	wgt = (source as EditWidgetDataCommand).Document;

				if (_dle.Widget != wgt)
				{
					_dle.Widget = wgt;
				}

				if (!_dlePanel.Expanded)
					_dlePanel.Expanded = true;

				if (_env.GetEnvironmentWindow().Taskpane != null)
				{
					// if taskpane not visible, make it visible
					if (_env.GetEnvironmentWindow().Taskpane.ActiveView != this)
					{
						Activate();
					}

					if (_env.GetEnvironmentWindow().Taskpane.Visible==false)
					{
						_env.GetEnvironmentWindow().Taskpane.Visible=true;
					}
				}
			}
			else if (source is WidgetMetadataChangedCommand)
			{
				// widget has changed its Measures or Dimensions list
				IWidget wgt = (source as WidgetMetadataChangedCommand).Document;
				// Re-assigns the widget the editor already shows, but only while expanded and
				// showing that very widget.
				if (_dlePanel.Expanded && _dle.Widget == wgt)
				{
					_dle.Widget = wgt;
				}
			}
			else if (source is ConnectDataSourceCommand)
			{
				// ds has connected
				ConnectDataSourceCommand scmd = source as ConnectDataSourceCommand;

				// if the datasource is the currently active ds - update the data explorer
				if (_datasourceCombo.CurrentDataSourceDocument == null ||
					_datasourceCombo.CurrentDataSourceDocument != scmd.Document)
				{
					return;
				}

				if (scmd.Connected == true)
				{
					if (scmd.WasConnected == false)
					{
						ReloadCommands(null);
						_dataExplorer.ActivateDataSource(_datasourceCombo.CurrentDataSourceDocument);
						if (_emptyPanel.IsVisible)
						{
							_emptyPanel.HidePanel();
						}
					}
				}
				else
				{
					// the current ds has just been disconnected
					// remove it from data explorer
					HandleDatasourceDisconnection(scmd.Document);
				}
			}
			// ds has disconnected
			else if (source is DisconnectDataSourceCommand)
			{
				// if it was previously connected
				DisconnectDataSourceCommand scmd = source as DisconnectDataSourceCommand;
				// A source that was not connected has nothing in the explorer to remove.
				if (scmd.WasConnected == true)
				{
					// remove it from data explorer
					HandleDatasourceDisconnection(scmd.Document);
				}
			}
			// ds has been removed from the workspace
			else if (source is RemoveInformationSourceCommand)
			{
				// Acts only after the command has run. Each removed id goes through
				// RemoveDatasource, which skips ids that are neither cached nor selected.
				if (source.AlreadyExecuted == true)
				{
					RemoveInformationSourceCommand	risband = source as RemoveInformationSourceCommand;

					for (int i = 0; i < risband.RemovedDatasourcesIds.Length; i++)
					{
						RemoveDatasource(risband.RemovedDatasourcesIds[i]);
					}
				}
			}
			else if (source is RemoveDataSourceCommand)
			{
				if (source.AlreadyExecuted == true)
				{
					RemoveDataSourceCommand rdscmd = source as RemoveDataSourceCommand;
					RemoveDatasource(rdscmd.RemovedDocumentId);
				}
			}
			else if (source is DefaultMemberChanged)
			{
				DefaultMemberChanged dmc = source as DefaultMemberChanged;
				// Metadata edits are forwarded to the explorer so the tree reflects them without
				// reloading the source.
				_dataExplorer.UpdateDefaultMember(dmc.Document, dmc.PreviousMember, dmc.NewMember);
			}
			else if (source is LevelCaptionChanged)
			{
				LevelCaptionChanged lcc = source as LevelCaptionChanged;
				_dataExplorer.UpdateCaption(lcc.Document, lcc.Level);
			}
			else if (source is MeasureCaptionChanged)
			{
				MeasureCaptionChanged mcc = source as MeasureCaptionChanged;
				_dataExplorer.UpdateCaption(mcc.Document, mcc.Measure);
			}
			else if (source is MeasureAggregationTypeChanged)
			{
				MeasureAggregationTypeChanged matc = source as MeasureAggregationTypeChanged;
				_dataExplorer.UpdateAggregationType(matc.Document, matc.Measure);
			}
			else if (source is MeasureAdded)
			{
				MeasureAdded measureAdded = source as MeasureAdded;
				// Added and shown measures go through the same AddMeasure call; hidden ones are
				// removed.
				_dataExplorer.AddMeasure(measureAdded.Document, measureAdded.Measure);
			}
			else if (source is MeasureShown)
			{
				MeasureShown measureShown = source as MeasureShown;
				_dataExplorer.AddMeasure(measureShown.Document, measureShown.Measure);
			}
			else if (source is MeasureHidden)
			{
				MeasureHidden measureHidden = source as MeasureHidden;
				_dataExplorer.RemoveMeasure(measureHidden.Document, measureHidden.Measure);
			}
			else if (source is DimensionCaptionChanged)
			{
				DimensionCaptionChanged dcc = source as DimensionCaptionChanged;
				_dataExplorer.UpdateCaption(dcc.Document, dcc.Dimension);
			}
			else if (source is DimensionShown)
			{
				DimensionShown dShown = source as DimensionShown;
				_dataExplorer.AddDimension(dShown.Document, dShown.Dimension);
			}
			else if (source is DimensionHidden)
			{
				DimensionHidden dHidden = source as DimensionHidden;
				_dataExplorer.RemoveDimension(dHidden.Document, dHidden.Dimension);
			}
			else if (source is PrismDocumentLoadedCommand)
			{
				// Only when no source is selected does a loaded document's first data source take
				// context. A document without data sources changes nothing.
				if (_datasourceCombo.CurrentDataSourceDocument == null)
				{
					PrismDocument document = (source as PrismDocumentLoadedCommand).Document;
					DataSourceDocument[] dsdocs = document.DataSources;
					if (dsdocs.Length == 0)
						return;
					TriggerDatasourceGainedContext(dsdocs[0]);
				}
			}
			else if (source is DatasourceRefreshedCommand)
			{
				DataSourceDocument dsDoc = (source as DatasourceRefreshedCommand).Document;

				// this is done to update the item count in the field selection combo box
				// when this command is being executed silently, the ds metadata on disk 
				// is not accesible, thus we cannot update the item counters
				// this is important as shortly afterwards the meta data will be loaded and
				// the bind method will be called which needs to update the item count also, 
				// or the Updating flag will not allow this to happen
				if (source.ExecutedSilently == true)
				{
					return;
				}

				// The selector refreshes for every non-silent refresh. A refresh of the selected
				// source additionally drops it from the explorer and fully reactivates it, so the
				// tree is rebuilt from the refreshed metadata.
				_datasourceCombo.RefreshActiveDatasource();

				if (_datasourceCombo.CurrentDataSourceDocument == dsDoc)
				{
					_dataExplorer.ActivateDataSource(null);
					_dataExplorer.RemoveDataSource(dsDoc.DID);
					ActivateDataSource(dsDoc);
				}
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Overriden - need to deal with resizing subviews
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e)
		{
			// The placeholder is re-fitted to the explorer: for a 300x400 explorer the bounds are
			// (4, 4, 292, 392).
			base.OnSizeChanged (e);

			// guard against incomplete initialization
			if (Width <= 0 || Height <= 0)
				return;

			// update the position of the location meter
			if (_emptyPanel != null && _emptyPanel.IsVisible == true)
			{
				_emptyPanel.SetBounds(_EmptyPanelHMargin, _EmptyPanelVMargin,
					_dataExplorer.Width - (_EmptyPanelHMargin << 1),
					_dataExplorer.Height - (cVDistance));
			}

			// resize the panel
			if (_dlePanel != null)
			{
				// The editor panel is capped only while expanded and only when the view is taller
				// than 500. Example: a view height of 700 caps a 600-pixel panel to 500. At 500 or
				// below the panel is left alone.
				if (_dlePanel.Expanded == true)
				{
					// if we are larger than 500 pixels
					if (Height > (cMinSizeToDisplayDataPanel + cMinDataPanelHeight))
					{
						// if the dlePanel is larger than we want it to be
						if (_dlePanel.Height > (Height - cMinDataPanelHeight))
							_dlePanel.Height = Height - cMinDataPanelHeight;
					}
				}
			}
		}

		/// <summary>
		/// Overriden to prevent the base class for painting the background
		/// - this is the only way to avoid excessive flicker on resize
		/// </summary>
		/// <param name="pevent"></param>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}

		#endregion

		#region Event handlers

		// Callback of ConnectAsynch; the source is expected to be a ConnectDataSourceCommand. On
		// success the selector's current source is activated and focus goes to the tree. On
		// failure the placeholder shows.
		private void csc_OnExecutionFinished(Prism.Runtime.AES.Commands.ICommand source, CommandEventArgs e)
		{
			ConnectDataSourceCommand scmd = source as ConnectDataSourceCommand;
			if (scmd.Connected == true)
			{
				ActivateDataSource(_datasourceCombo.CurrentDataSourceDocument);
				_emptyPanel.HidePanel();
				_dataExplorer.Tree.Focus();
			}
			else
			{
				// show the empty panel
				_emptyPanel.ShowPanel();
			}
		}
		
		private void env_EnvironmentClosing(object sender, EventArgs e)
		{
			DataViewSettings	settings	= Settings;

			settings.DLEPanelExpanded	= _dlePanel.Expanded;
			// When collapsed, the height is taken from ExpandedBounds, so the next session
			// restores the expanded size rather than the collapsed one.
			settings.DLEPanelHeight		= (_dlePanel.Expanded == true) ? _dlePanel.Height : _dlePanel.ExpandedBounds.Height;
		}

		// Ignored while the owning PrismDocument is loading. The editor is updated even for a null
		// sender, which clears it. The data source is then taken from the context's
		// IntelliDataObject rather than from the sender, and a non-empty id gives that source
		// context.
		private void IntelliDataContextChanged(object sender, EventArgs e)
		{
			// ignore context switch on document load
			if (sender is IDocument && (sender as IDocument).Root is PrismDocument)
			{
				PrismDocument pdoc = (sender as IDocument).Root as PrismDocument;
				if (pdoc.Loading == true)
					return;
			}
				
			// set the Widget Data Editor 
			UpdateDLE(sender as IIntelliDataObject);



			if (sender == null)
				return;

			string did = _env.IntelliContext.IntelliDataObject.DataSourceDID;
			if (did != null && !did.Equals(string.Empty))
			{
				TriggerDatasourceGainedContext(InformationSourceManagerDocument.GetManager().GetDataSource(did));
			}
		}

		// The editor is cleared on every real page switch. When the tree's active filter is a
		// member filter, the filter registered under DX.Filters.Member has its drag commands
		// cleared, and the combo is re-synced.
		private void IntelliContext_PageContextChanged(object sender, EventArgs e)
		{
			// update the DLE when switching pages in storyline
			if (sender != null)
			{
				UpdateDLE(null);
			}

			if (sender == null)
				return;

			// clear the 'drilled' dimensions
			if (_dataExplorer.Tree.SelectionFilter is MemberSelectionFilter)
			{
				MemberSelectionFilter msf = _dataExplorer.Tree.SelectionFilters[@"DX.Filters.Member"] as MemberSelectionFilter;

				msf.UpdateDragCommands(msf.ClearDragCommands());

				UpdateDragCombo();
			}
		}

		// A new selection may switch the tree's filter or its commands, so the drag combo is
		// re-checked.
		void Tree_SelectionChanged(object sender, LanveRel.Visualization.CustomControls.CustomTree.CustomTreeSelectionChangedArgs e)
		{
			UpdateDragCombo();
		}

		// With no filter the selection has nowhere to go and is ignored.
		private void _dragCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			// bind taskpane required as the right Proc might have been selected
			if (_dataExplorer.Tree.SelectionFilter != null)
				_dataExplorer.Tree.SelectionFilter.CurrentDragCommand = _dragCombo.SelectedItem as LanveRel.Visualization.CustomControls.CustomTree.ICommand;
		}

		#endregion

		#region Repository integration


		// Maps the file to its data source and ignores sources not loaded in the explorer. For the
		// displayed source the tree is batched and then jumps to the new node when
		// JumpWhenAddingRepositoryNodes is set. If the tree is already inside an update, the outer
		// caller owns EndUpdate, and no jump happens.
		private void DataView_ObjectAdded(RepositoryDocument sender, RepositoryFileArgs e)
		{
			// first see if we need to act upon this (the datasource in question
			// must be loaded)
			string dsDID = MetadataCache.GetObjectDataSource(e.File);
			if (_dataExplorer.DatasourcesCache.Contains(dsDID) == false)
				return;

			// see if we need to update the treeview
			// load datasource document
			DataSourceDocument dsdoc = InformationSourceManagerDocument.GetManager().GetDataSource(dsDID);

			bool jump = false;
			bool updating	= (dsdoc == _dataExplorer.ActiveDatasource);
			if (updating && _dataExplorer.Tree.Updating == false)
			{
				jump = true;
				_dataExplorer.Tree.BeginUpdate();
			}
			
			CustomTreeNode ctn = null;
			// Widget files are wrapped as widgets; any other file uses the metadata cache's
			// wrapped object.
			if (LanveRel.InformationSharing.Serialization.WidgetRepositoryWrap.IsValid(e.File))
			{
				ctn = _dataExplorer.DatasourcesCache.AddWidget(dsdoc, new LanveRel.InformationSharing.Serialization.WidgetRepositoryWrap(e.File));
			}
			else
			{
				ctn = _dataExplorer.DatasourcesCache.AddChildRepositoryObject(dsdoc, MetadataCache.Instance.GetWrappedObject(e.File));
			}

			if (updating)
			{
				if (jump)
				{
					_dataExplorer.Tree.EndUpdate();

					if (ctn != null &&
						_dataExplorer.JumpWhenAddingRepositoryNodes == true)
					{
						_dataExplorer.Tree.JumpTo(ctn, ShowNodeType.Visible);
					}
				}
			}
		}

		// Mirrors DataView_ObjectAdded without the jump. A non-widget object is identified by a
		// new CachedObjectWrap built from the file rather than by a cache lookup.
		private void DataView_ObjectRemoved(RepositoryDocument sender, RepositoryFileArgs e)
		{
			// first see if we need to act upon this (the datasource in question
			// must be loaded)
			string dsDID = MetadataCache.GetObjectDataSource(e.File);
			if (_dataExplorer.DatasourcesCache.Contains(dsDID) == false)
				return;

			// see if we need to update the treeview
			// load datasource document
			DataSourceDocument dsdoc = InformationSourceManagerDocument.GetManager().GetDataSource(dsDID);

			bool jump = false;
			bool updating	= (dsdoc == _dataExplorer.ActiveDatasource);
			if (updating == true && _dataExplorer.Tree.Updating == false)
			{
				jump = true;
				_dataExplorer.Tree.BeginUpdate();
			}
			
			if (LanveRel.InformationSharing.Serialization.WidgetRepositoryWrap.IsValid(e.File))
			{
				_dataExplorer.DatasourcesCache.RemoveWidget(dsdoc, new LanveRel.InformationSharing.Serialization.WidgetRepositoryWrap(e.File));
			}
			else
			{
				_dataExplorer.DatasourcesCache.RemoveChildRepositoryObject(dsdoc, new CachedObjectWrap(e.File));
			}

			if (updating == true)
			{
				if (jump == true)
				{
					_dataExplorer.Tree.EndUpdate();
				}
			}
		}

		#endregion

		// Keeps the splitter in step with the panel. On expand the editor loads the current
		// context object. If the data panel has shrunk above the selector's bottom, the editor is
		// resized to leave room. Example: view 400, selector bottom 30, data panel 10, so the
		// editor becomes 370. If the view is no taller than the selector bottom, the editor gets
		// 20.
		private void _dlePanel_ExpandedChanged(object sender, ExpandedChangeEventArgs e)
		{
			if (_splitter != null)
				_splitter.Enabled = e.NewExpandedValue;

			if (e.NewExpandedValue == true)
			{
				UpdateDLE(_env.IntelliContext.IntelliDataObject);

				if (_dataPanel.Height < _datasourceCombo.Bottom)
				{
					if (Height > _datasourceCombo.Bottom)
						_dlePanel.Height = Height - _datasourceCombo.Bottom;
					else
						_dlePanel.Height = 20;
				}
			}
		}

		// Returns early while any child is still missing, which happens during construction. The
		// child layouts are suspended around re-fitting the placeholder, using the same bounds
		// rule as OnSizeChanged.
		private void _dataPanel_SizeChanged(object sender, EventArgs e)
		{
			if (_dataPanel == null ||
				_searchBox == null ||
				_dataExplorer == null ||	
				_datasourceCombo == null ||
				_dragCombo == null)
				return;

			_dataPanel.SuspendLayout();
			_searchBox.SuspendLayout();
			_dataExplorer.SuspendLayout();
			_datasourceCombo.SuspendLayout();
			_dragCombo.SuspendLayout();

			if (_emptyPanel != null && _emptyPanel.IsVisible == true)
			{
				_emptyPanel.SetBounds(_EmptyPanelHMargin, _EmptyPanelVMargin,
					_dataExplorer.Width - (_EmptyPanelHMargin << 1),
					_dataExplorer.Height - (cVDistance));
			}

			_dragCombo.ResumeLayout();
			_datasourceCombo.ResumeLayout(false);
			_searchBox.ResumeLayout(false);
			_dataExplorer.ResumeLayout(false);
			_dataPanel.ResumeLayout(false);
		}
	}
}
