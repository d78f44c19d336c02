/*
 * Builds and shows the right-click menu for a set node in a DLESetsTree, and carries out the
 * chosen action. The constructor creates the items once and wires callbacks that read _setNode
 * when clicked, so ShowMenu must store the clicked node before any of them runs. ShowMenu clears
 * the menu, picks items from the node's state, fills in captions and tooltips, and shows the menu
 * at the mouse. Dialog results pass through BeforeApplied, Rename_BeforeApplied or BeforeOk, which
 * reject duplicate captions. Most changes reach the tree through _host.UpdateSet, using the
 * relationship looked up for the set's dimensionality; Add to Repository writes to MetadataCache
 * instead.
 */
using LanveRel.InformationSharing.Views.RenameView;
using LanveRel.InformationSharing.Views.SlicerView;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.iMenu;
using LanveRel.IntelliAppServices.Relationships;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
	/// <summary>
	/// Provides contextual menu for a set node.
	/// </summary>
	public class SetMenu : PrismCustomContextMenuItems
	{
		private const string _KeyRemoveSet = "SetMenu.Remove";
		private const string _KeyClearPanel = "SetMenu.Clear";
		private const string _KeyAddToRepository = "SetMenu.AddToRepository";
		#region Private data members

		#region References

		private DLESetsTree _host;
		/// <summary>
		/// Node the menu was last shown for, stored by ShowMenu and read by the item callbacks on
		/// click; it is null when the menu was shown without a node.
		/// </summary>
		private DLESetNode _setNode;

		#endregion

		#region Menus

		/// <summary>
		/// Heading labels: _setTitle and _panelTitle get their text in ShowMenu on each call, and
		/// _filterTitle heads the filter group.
		/// </summary>
		private PrismLabelItem _setTitle;
		private PrismLabelItem _panelTitle;
		private PrismLabelItem _filterTitle;
		
		private PrismContextMenuItem _edit;
		private PrismContextMenuItem _filter;
		private PrismContextMenuItem _timeFilter;
		private PrismContextMenuItem _popLastFilter;
		private PrismContextMenuItem _rename;
		private PrismContextMenuItem _removeSet;
		private PrismContextMenuItem _clearTree;
		private PrismContextMenuItem _addToRepository;
		#endregion

		#endregion

		/// <summary>
		/// Creates every item once for reuse; each ShowMenu call changes only which items are
		/// added, their captions, tooltips and enabled state, and the date range submenu.
		/// </summary>
		internal SetMenu( DLESetsTree host )
			: base( "EM", "EM" ) // EM = Edit menu
		{
			_host = host;
			
			_removeSet = new PrismContextMenuItem( "Remove", _KeyRemoveSet );
			_removeSet.GetFromToolbarsManager = false;
			// Safe to read _setNode here only because ShowMenu adds Remove just when a node was
			// given.
			_removeSet.ExecutionCallback = delegate
			                               {
			                               	_host.RemoveSet( _setNode.Set, true, true );
			                               };

			_clearTree = new PrismContextMenuItem( "Clear", _KeyClearPanel );
			_clearTree.GetFromToolbarsManager = false;
			// Needs no node, so ShowMenu lists Clear in every case.
			_clearTree.ExecutionCallback = delegate
			                               {
			                               	_host.ClearSets( true, true );
			                               };


			_addToRepository = new PrismContextMenuItem( "Add to Repository", _KeyAddToRepository );
			_addToRepository.Image = ResourceExtractor.GetImage( "save_to_repository.png" );
			_addToRepository.GetFromToolbarsManager = false;
			// Saves a copy of the set to the repository and leaves the tree unchanged.
			// BeforeApplied rejects a name already used by another repository set of this
			// dimensionality. On OK, the clone loses its calculations above and below and takes
			// the entered name.
			_addToRepository.ExecutionCallback = delegate
			                                     {
			                                     	var captionPreSlug = "Assign a new name for " + _setNode.Set.Caption;
			                                     	const string captionPostRename = "Add Set to Repository";
			                                     	var args = new RenameViewArgs( _setNode.Set.Caption, captionPreSlug,
			                                     	                               captionPostRename, BeforeApplied );

			                                     	var dialogResult = _host.Host.Environment.FrameManager.ShowFloatingModal( typeof( RenameView.RenameView ), args );
			                                     	if( dialogResult.DialogResult == DialogResult.OK )
			                                     	{
			                                     		var newSet = _setNode.Set.DeepClone( true ) as Set;
			                                     		newSet.CalculationsAbove.Clear();
			                                     		newSet.CalculationsBelow.Clear();
			                                     		// ReturnValues is read as an object array whose
			                                     		// first element is the entered name; the set and
			                                     		// slicer captions are kept equal.
			                                     		newSet.Caption = newSet.Slicer.Caption = ( string )( ( object[] )dialogResult.ReturnValues )[ 0 ];
			                                     		MetadataCache.Instance.UpdateSet( newSet );
			                                     	}
			                                     };

			_rename = new PrismContextMenuItem( "Rename...", "RENAME" );
			_rename.GetFromToolbarsManager = false;
			// Uses Rename_BeforeApplied, which checks the name against this tree's nodes rather
			// than the repository.
			_rename.ExecutionCallback = delegate
			                            {
			                            	var set = _setNode.Set;
											string captionPreSlug = "Assign a new name for " + set.Caption;
			                            	var captionPostRename = "Rename";
			                            	var args = new RenameViewArgs( set.Caption, captionPreSlug, captionPostRename, Rename_BeforeApplied );

			                            	var dialogResult = _host.Host.Environment.FrameManager.ShowFloatingModal( typeof( RenameView.RenameView ), args );
			                            	if( dialogResult.DialogResult == DialogResult.OK )
			                            	{
			                            		//since the relationships contain a reference to a specific set, we must replace the set always since that what happens when this flow is done differently (i.e., through the set loader/relationship flow for Filter level changes.
			                            		var newSet = new Set( ( ISlicer )set.Slicer.DeepClone( false ), ( string )( ( object[] )dialogResult.ReturnValues )[ 0 ] );
												newSet.Slicer.Caption = newSet.Caption;
												// The relationship is looked up again for the new
												// set's dimensionality and this panel type, so the
												// replacement carries whatever relationship the host
												// reports.
												_host.UpdateSet( newSet, _host.Host.TryGetRelationship( newSet.Dimensionality, _host.PanelType ), true, true );
			                            	}
			                            };

			_edit = new PrismContextMenuItem( "Edit...", "EDIT" );
			_edit.GetFromToolbarsManager = false;
			// The dialog edits a clone of the slicer, and BeforeOk applies the result, so the
			// return value of ShowFloatingModal is not needed here.
			_edit.ExecutionCallback = delegate
			                          {
			                          	var argsEdit = new SlicerViewArgs
			                          	               {
			                          	               	SlicerToEdit = ( ISlicer )_setNode.Set.Slicer.DeepClone( false ),
			                          	               	BeforeOkHandler = BeforeOk,
			                          	               	Title = _setNode.Set.Caption + " from " + _setNode.Set.Dimensionality.Caption + " Dimension"
			                          	               };
			                          	_host.Host.Environment.FrameManager.ShowFloatingModal( typeof( SlicerAESView ), argsEdit );
			                          };

			_filter = new PrismContextMenuItem( "Filter...", "FILTER" );
			_filter.GetFromToolbarsManager = false;
			_filter.Image = ISImages.GetImage( ISImageTypes.Refresh );
			// Unlike Edit, hands the dialog a clone of the whole set as InputWrapper, so the new
			// filter is built on the current set; BeforeOk applies it in the same way.
			_filter.ExecutionCallback = delegate
			                            {
			                            	var argsFilter = new SlicerViewArgs
			                            	                 {
			                            	                 	InputWrapper = _setNode.Set.DeepClone(),
			                            	                 	BeforeOkHandler = BeforeOk,
			                            	                 	Title = "Apply additional filter on " + _setNode.Set.Caption
			                            	                 };
			                            	_host.Host.Environment.FrameManager.ShowFloatingModal( typeof( SlicerAESView ), argsFilter );
			                            };

			// Has no callback: ShowMenu rebuilds its submenu for each node, and choices there go
			// to TimeFilterHandler.
			_timeFilter = new PrismContextMenuItem( "Apply Date Range", "TIMEPERIOD" );
			_timeFilter.GetFromToolbarsManager = false;

			_popLastFilter = new PrismContextMenuItem( "Pop", "FILTER" );
			_popLastFilter.GetFromToolbarsManager = false;
			// Replaces the node's set with a new Set around the first value of the slicer's input
			// parameter, cast to ISlicer; ShowMenu adds this item only when that parameter is
			// assigned.
			_popLastFilter.ExecutionCallback = delegate
			{
				var selectedSlicer = (ISlicer)_setNode.Set.Slicer.InputParameter.Value[0];
				_host.UpdateSet(new Set(selectedSlicer), _host.Host.TryGetRelationship(selectedSlicer.Dimensionality, _host.PanelType), true, true);
			};

			_setTitle = new PrismLabelItem( string.Empty );
			_panelTitle = new PrismLabelItem( string.Empty );
			_filterTitle = new PrismLabelItem( "Filter" );
		}

		/// <summary>
		/// Rebuilds the menu for one node, or for empty space when setNode is null. The order of
		/// Add calls is the display order: set title, Rename, Remove, Add to Repository, Filter
		/// heading, Edit, Filter, date range, Pop, then panel title and Clear. With no node, only
		/// the last two appear.
		/// </summary>
		[SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "The menu itself is very complicated, if it would be split it will not be more readable" )]
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Nodes are not null" )]
		internal void ShowMenu( DLESetNode setNode )
		{
			// The same instance is reused, so the previous call's items are removed first.
			Clear();

			_setNode = setNode;
			bool anySet = _setNode != null;
			// isCube is false here, so each !isCube block below runs whenever a node is given.
			bool isCube = false;
			// Each flag short-circuits on anySet, so nothing is read from a null node; Pop needs
			// an InputParameter that both exists and is assigned.
			bool hasInputParameter = anySet && _setNode.Set.Slicer.InputParameter != null && _setNode.Set.Slicer.InputParameter.IsAssigned;
			bool isConnected = anySet && _setNode.Relationship != null;
			bool hasDoubleClickEditor = anySet && SlicerView.SlicerView.CanEditSlicer( _setNode.Set.Slicer );

			if( anySet )
			{
				Add( _setTitle );
				Add( _rename );
				Add( _removeSet );
				// Captions pass through ReplaceIllegalChars because they are embedded in tooltip
				// markup with <b> tags.
				var setCaption = TooltipData.ReplaceIllegalChars( setNode.Set.Caption );
				var dimCaption = TooltipData.ReplaceIllegalChars( setNode.Set.Dimensionality.Caption );

				if( !isCube )
				{
					Add( _addToRepository );
					_addToRepository.Tooltip = "<b>Add</b> " + setCaption + " to the <b>Repository</b>.";
					_addToRepository.Enabled = !isCube;
				}

				_setTitle.Caption = setNode.Set.Dimensionality.Caption;
				// A node with a relationship gets a caption and tooltip warning that removal also
				// disconnects the input widget, whose title is taken from the relationship.
				if( !isConnected )
				{
					_removeSet.Caption = "Remove";
					_removeSet.Tooltip = "<b>Remove</b> " + dimCaption + " from " + _host.WidgetPanel.HeaderCaption + ".";
				}
				else
				{
					_removeSet.Caption = "Remove (disconnect widget)";
					_removeSet.Tooltip = "<b>Removes</b> " + dimCaption + " from " + _host.WidgetPanel.HeaderCaption +
					                     " and disconnect the relationship with " +
					                     TooltipData.ReplaceIllegalChars( ( ( IDocument )_setNode.Relationship.InputWidget( _host.Host.Environment ) ).Title ) +
					                     ".";
				}

				if( !isCube )
				{
					Add( _filterTitle );
					// Edit is offered only when SlicerView can edit this slicer; Filter is added
					// regardless.
					if( hasDoubleClickEditor )
					{
						Add( _edit );
						_edit.Caption = "Edit...";
						_edit.Tooltip = "<b>Edit</b> " + setCaption + ".";
						_edit.Enabled = !isCube;
					}

					Add( _filter );
					_filter.Caption = "Filter...";
					_filter.Tooltip = "<b>Apply a new Filter</b> on " + setCaption + ".";
					_filter.Enabled = anySet && !isCube;

					// Emptied first so the previous node's submenu is not kept; it is re-added
					// only for dimensions SimpleTimeFilterMenu supports, built from the last
					// level's type.
					_timeFilter.Items.Clear();
					if( SimpleTimeFilterMenu.IsSupportedDimension( _setNode.Set.Dimensionality ) )
					{
						var simpleTimeFilterMenu = new SimpleTimeFilterMenu( _setNode.Set.Dimensionality, TimeFilterHandler, _setNode.Set.Dimensionality.LastLevel.LevelType );
						_timeFilter.Caption = simpleTimeFilterMenu.Name;
						_timeFilter.Items.Add( simpleTimeFilterMenu );
						Add( _timeFilter );
					}

					if( hasInputParameter )
					{
						Add( _popLastFilter );
						// The caption names the slicer Pop would restore, which is the same first
						// input-parameter value its callback uses.
						var caption = TooltipData.ReplaceIllegalChars( ( ( ISlicer )setNode.Set.Slicer.InputParameter.Value[ 0 ] ).Caption );
						_popLastFilter.Caption = "Switch back to <b>" + caption + "</b>";
						_popLastFilter.Tooltip = "Replace <b>" + setNode.Caption + "</b> with <b>" + caption + "</b>.";
					}
				}
			}

			Add( _panelTitle );
			Add( _clearTree );

			_panelTitle.Caption = _host.WidgetPanel.HeaderCaption;

			_clearTree.Tooltip = "<b>Clear</b> all data from <b>" + _host.WidgetPanel.HeaderCaption + "</b> panel.";
			// Still listed when the tree is empty, just disabled.
			_clearTree.Enabled = !_host.IsEmpty;
			_host.Host.Environment.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu( this, _host, Control.MousePosition );
		}

		[SuppressMessage( "Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object", Justification = "We replace the names." )]
		private void TimeFilterHandler( Set set )
		{
			// Ignores a null choice or a missing node; otherwise the set is applied like the other
			// edits.
			if( set == null || _setNode == null )
				return;
			_host.UpdateSet( set, _host.Host.TryGetRelationship( set.Dimensionality, _host.PanelType ), true, true );
		}

		// ReSharper disable CSharpWarnings::CS1591
		private void BeforeApplied( RenameView.RenameView sender, BeforeAppliedArgs e )
		{
			if( _setNode == null )
				return;
			// Checks repository sets of the same dimensionality, not tree nodes. The match ignores
			// case and skips the set's own UniqueID, so keeping the current name passes, while
			// "sales" is rejected if another set there is named "Sales".
			var setsByCaption = MetadataCache.Instance.GetSets( _setNode.Set.Dimensionality );
			var selectSetGuid = _setNode.Set.UniqueID;

			// loop thru active sets to test if caption already exist
			for( int i = 0; i < setsByCaption.Count; i++ )
				if( setsByCaption[ i ].Caption.Equals( e.NewCaption, StringComparison.OrdinalIgnoreCase ) &&
						!selectSetGuid.Equals( setsByCaption[ i ].UniqueID ) )
				{
					// Cancel and ErrorMsg report the clash back to the RenameView; the first match
					// ends the check.
					e.Cancel = true;
					e.ErrorMsg = "<b>" + e.NewCaption + " Already exists in repository" + "</b>";
					return;
				}
		}

		private void Rename_BeforeApplied( RenameView.RenameView sender, BeforeAppliedArgs e )
		{
			if( _setNode == null )
				return;

			// Same check as BeforeApplied but against this tree's nodes, each cast to DLESetNode
			// to compare UniqueID; the caption is escaped before it goes into the message.
			for( int i = 0; i < _host.Nodes.Count; i++ )
				if( _host.Nodes[ i ].Caption.Equals( e.NewCaption, StringComparison.OrdinalIgnoreCase ) &&
						!_setNode.Set.UniqueID.Equals( ( ( DLESetNode )_host.Nodes[ i ] ).Set.UniqueID ) )
				{
					e.Cancel = true;
					e.ErrorMsg = "<b>" + TooltipData.ReplaceIllegalChars( e.NewCaption ) + " Already exists" + "</b>";
					return;
				}
		}

		/// <summary>
		/// Serves both the Edit and Filter dialogs. A caption clash cancels and shows a message
		/// box; otherwise the set is applied to the tree right here.
		/// </summary>
		private void BeforeOk( Set s, CancelableEventArgs e )
		{
			if( _setNode == null )
				return;

			// validate that the new caption does not exist
			for( int i = 0; i < _host.Nodes.Count; i++ )
				if( _host.Nodes[ i ].Caption.Equals( s.Caption, StringComparison.OrdinalIgnoreCase ) &&
						!_setNode.Set.UniqueID.Equals( ( ( DLESetNode )_host.Nodes[ i ] ).Set.UniqueID ) )
				{
					e.Cancel = true;
					_host.Host.Environment.FrameManager.ShowMessageBox( "'" + s.Caption + "' already exists", "Caption Exists", MessageBoxButtons.OK, MessageBoxIcon.Error );
					return;
				}

			_host.UpdateSet( s, _host.Host.TryGetRelationship( s.Dimensionality, _host.PanelType ), true, true );
		}
	}
}
