using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

namespace LanveRel.IntelliAppServices.Data
{
	using Builders;
	using DataMarks;
	using Panels;

	/// <summary>
	/// Describes an IWidget's data contents.
	/// </summary>
	public class WidgetData : BindableObject, Iobject
	{

		#region private data

		/// <summary>
		/// Created on the first subscription and dropped again when the last handler is removed, so
		/// null means nobody is listening.
		/// </summary>
		private WeakEvent< MetadataChangedArgs > _metadataChangedEvent;
		private bool _isLoading;
		private bool _isQuerying;
		private bool _isInScopeHierarchy;
		private IWidgetV2 _host;
		private DataPanels _panels;
		private DataMarksManager _dataMarks;
		private SelectionPanelBase _selectionPanel;
		private IResult _qresult;
		private QueryBuilder _qbuilder;
		private WidgetOutputs _outputs;
		private Query.QueryInfo _qinfo;
		private HierarchyManager _hierarchyManager;
		private IResult _resultBackup;

		#endregion

		#region Events

		/// <summary>
		/// Raised when the metadata of the widget data changes.
		/// </summary>
		public event EventHandler< MetadataChangedArgs > MetadataChanged
		{
			add
			{
				if( _metadataChangedEvent == null )
				{
					// The name passed here identifies the event inside the weak event; it should
					// stay in step with the public event name.
					_metadataChangedEvent = new WeakEvent< MetadataChangedArgs >( "MetadataChanged" );
				}

				_metadataChangedEvent.Add( value );
			}
			remove
			{
				if( _metadataChangedEvent == null ) return;

				_metadataChangedEvent.Remove( value );

				// Resetting to null once empty lets OnMetadataChanged return at once instead of
				// building and raising args nobody receives.
				if( _metadataChangedEvent.IsEmpty )
				{
					_metadataChangedEvent = null;
				}
			}
		}

		/// <summary>
		/// Raises the MetadataChanged event, resetting any paged result offset.
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnMetadataChanged( MetadataChangedArgs args )
		{
			// With no subscribers the paged offset is left alone as well, so a metadata change
			// only resets paging when someone is listening.
			if( _metadataChangedEvent == null ) return;

			// A metadata change can alter the shape of the result, so any paged offset is sent
			// back to the first page before listeners are told.
			if( _qbuilder != null && _qbuilder.PagedResultRowOffset > 0 )
			{
				_qbuilder.PagedResultRowOffset = 0;
			}

			// The args are stamped with this instance here, so callers never need to set
			// WidgetData themselves.
			args.WidgetData = this;
			_metadataChangedEvent.Raise( this, args );
		}

		#endregion

		#region Constructors

		/// <summary>
		/// default constructor
		/// </summary>
		public WidgetData()
			: base( ThreadContextType.None )
		{
		}

		/// <summary>
		/// Creates the widget data for the given host.
		/// </summary>
		/// <param name="host"></param>
		public WidgetData( IWidgetV2 host )
			: this()
		{
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull( host, "host" );

			// The owning thread comes from the host's environment, so the host must already be
			// attached to an environment when this runs.
			SetOwningThread( (ThreadAwareObject)host.GetEnvironment() );

			_host = host;
			_panels = new DataPanels( this );
			// The host must also implement ISelectionWidget, or this cast throws and the
			// construction fails.
			_outputs = new WidgetOutputs( (ISelectionWidget)host );
			_qbuilder = new QueryBuilder( this );
			// QueryResult starts as an EmptyResult rather than null, so readers such as
			// IsInErrorState and GetAssignables never see null.
			_qresult = new Results.EmptyResult( this );
			_qinfo = new Query.QueryInfo( host.DID );
			// Datamarks are created last, after panels, builder and result exist, because the
			// manager is handed this instance.
			_dataMarks = new DataMarksManager( this );
		}

		#endregion

		#region Public class API

		/// <summary>
		/// Retrieves an enumerator to all assignables provided by this WidgetData
		/// </summary>
		/// <returns></returns>
		public Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignableEnumerator GetAssignables()
		{
			var results = new Prism.Libraries.QuestionComposition.Data.Parameterization.AssignableCollection();

			// Panel assignables are copied first, then result assignables, selection assignables
			// and finally hierarchy sets; the collection keeps that order.
			Panels.CopyAssignables( results );
			QueryResult.CopyAssignables( results );

			// attach to the selection set
			if( SelectionPanel != null ) SelectionPanel.CopyAssignables( results );

			// attach to hierarchies
			results.AddRange( from hier in HierarchyManager.Hierarchies
			                  from item in hier.Flatten()
			                  select item.Set );

			return results;
		}

		/// <summary>
		/// Returns a collection of all widgets that have same parent as this one
		/// </summary>
		public IEnumerable< IWidget > Siblings
		{
			get
			{
				if( Host == null || Host.Parent == null )
				{
					return new IWidget[ 0 ];
				}

				// When the parent is itself a widget, siblings are taken from the grandparent, so
				// a nested widget lists the widgets beside its container.
				return Host.Parent is IWidget
				       	? Host.Parent.Parent.Children.OfType< IWidget >()
				       	: Host.Parent.Children.OfType< IWidget >();
			}
		}

		/// <summary>
		/// A quick way to see whether the widget's data is allowed to send or respond to queries at the present time
		/// </summary>
		public bool IsLoading
		{
			get { return _isLoading; }
		}

		/// <summary>
		/// Indicates whether the active panels require Hybrid Query Mode
		/// </summary>
		public bool IsHybridMode { get; set; }

		/// <summary>
		/// Indicates whether any panel is actively using hierarchies
		/// </summary>
		public bool HasPanelHierarchy
		{
			// A panel counts as hierarchical only when its Parent is non-empty.
			get { return Panels.OfType< DataPanel >().Any( p => !string.IsNullOrEmpty( p.Parent ) ); }
		}

		#endregion

		#region Public properties

		/// <summary>
		/// How broken datamarks are managed.
		/// </summary>
		public DataMarksManager DataMarks
		{
			get { return _dataMarks; }
		}

		/// <summary>
		/// Lazily initialized manager for WidgetData hierarchies.
		/// </summary>
		public HierarchyManager HierarchyManager
		{
			get
			{
				// The manager is created on first use. Deserialize only assigns it when the saved
				// data had hierarchies.
				if( _hierarchyManager == null )
				{
					_hierarchyManager = new HierarchyManager( this );
				}

				return _hierarchyManager;
			}
		}

		/// <summary>
		/// indicates whether this widget affects the Scope Hierarchy aggregation Hierarchy in the environment
		/// </summary>
		public bool IsInScopeHierarchy
		{
			get { return _isInScopeHierarchy; }
			set
			{
				// Setting the same value again raises no PropertyChanged.
				if( _isInScopeHierarchy == value ) return;

				_isInScopeHierarchy = value;
				RaisePropertyChanged( "IsInScopeHierarchy" );
			}
		}

		/// <summary>
		/// The currently active selection panel (if any) used by this widgets outputs
		/// </summary>
		public SelectionPanelBase SelectionPanel
		{
			get { return _selectionPanel; }
			set
			{
				// clear old
				if( _selectionPanel != null )
				{
					// The old panel is detached before the new one is attached, so a panel never
					// keeps pointing at this instance after being replaced.
					_selectionPanel.Host = null;
				}

				_selectionPanel = value;

				// set new
				if( _selectionPanel != null )
				{
					_selectionPanel.Host = this;
				}

				RaisePropertyChanged( "SelectionPanel" );
			}
		}

		/// <summary>
		/// Indicates whether the widget is currently querying the back-end
		/// </summary>
		public bool IsQuerying
		{
			get { return _isQuerying; }
			internal set
			{
				_isQuerying = value;
				RaisePropertyChanged( "IsQuerying" );
			}
		}

		/// <summary>
		/// gets an indication of whether the current result is an error result
		/// </summary>
		public bool IsInErrorState
		{
			get { return _qresult as Results.ErrorResult != null; }
		}

		/// <summary>
		/// Information panels collection.
		/// </summary>
		public DataPanels Panels
		{
			get { return _panels; }
			// The setter ignores its value, so the panels collection cannot be replaced from
			// outside.
			set { }
		}

		/// <summary>
		/// The host of the widget data (if any) assigned with this instance.
		/// </summary>
		public IWidgetV2 Host
		{
			get { return _host; }
			private set { _host = value; }
		}

		/// <summary>
		/// The document containing the host of the widget data (if any) assigned with this instance.
		/// </summary>
		public IntelliAppManagerDocument IntelliApp
		{
			// Throws if this instance was built with the default constructor and has no host.
			get { return _host.IntelliApp; }
		}

		/// <summary>
		/// Returns the value of the currently used datasource
		/// </summary>
		public string DatasourceId
		{
			get { return _panels.DatasourceId; }
		}

		/// <summary>
		/// Returns the widgetdata's currently applied datasource.
		/// </summary>
		public InformationSourceManager.Documents.DataSourceDocument Datasource
		{
			get { return _panels.Datasource; }
		}

		/// <summary>
		/// Indicates whether this instance has a datasource assigned or not.
		/// </summary>
		public bool HasDatasource
		{
			get { return _panels.Datasource != null; }
		}

		/// <summary>
		/// The query builder is used in the creation of queries.
		/// </summary>
		public QueryBuilder QueryBuilder
		{
			get { return _qbuilder; }
			set
			{
				// Null is replaced by a fresh builder, so QueryBuilder is never null after it is
				// set.
				if( value == null ) value = new QueryBuilder( this );

				_qbuilder = value;

				RaisePropertyChanged( "QueryBuilder" );
			}
		}

		/// <summary>
		/// The current result of the query sent by this widget. Results could be empty result when not used or an error result.
		/// </summary>
		public IResult QueryResult
		{
			get { return _qresult; }
			set
			{
				// Null becomes an EmptyResult, keeping the rule that a result is always present.
				if( value == null ) value = new Results.EmptyResult( this );

				if( _qresult != null )
				{
					// The outgoing result is detached and disposed before it is replaced, so
					// callers must not keep using a result after it has been swapped out.
					_qresult.Host = null;
					if( _qresult is IDisposable ) ((IDisposable) _qresult).Dispose();
				}

				_qresult = value;

				RaisePropertyChanged( "QueryResult" );
				// IsInErrorState is derived from the result, so it is announced on every change of
				// result.
				RaisePropertyChanged( "IsInErrorState" );
			}
		}

		/// <summary>
		/// Holds all of the widget outputs.
		/// </summary>
		public WidgetOutputs Outputs
		{
			get { return _outputs; }
		}

		/// <summary>
		/// Holds information collected during a query.
		/// </summary>
		public Query.QueryInfo QueryInfo
		{
			get { return _qinfo; }
			internal set
			{
				_qinfo = value;
				RaisePropertyChanged( "QueryInfo" );
			}
		}


		#endregion

		#region Public methods

		/// <summary>
		/// Flags that a load operation has started - after which any panels, filters, sources, outputs 
		/// can be loaded remains inactive until the EndLoad is called.
		/// </summary>
		public void BeginLoad()
		{
			// Loading is a flag, not a counter: nested Begin/End pairs end at the first EndLoad.
			if( _isLoading ) return;

			_isLoading = true;
		}

		/// <summary>
		/// Flags that the load operation has completed
		/// </summary>
		public void EndLoad()
		{
			if( !_isLoading ) return;

			_isLoading = false;

			// When the widget data has loaded, synthesize an "add" event to load all databindings, 
			// and panel item validations
			HandleDataPanelItemsAdded( 0, Panels.EnumerateAll() );
		}

		/// <summary>
		/// Refreshes the widget context, updating the Metadata if needed.
		/// </summary>
		public void Refresh(bool updateMetadata, bool useOptimizer, bool keepPagedData)
		{
			// The host must create a RefreshCommand for this key, or the cast throws.
			var refreshCommand = (RefreshCommand)Host.CreateContextCommand( "IntelliApp_RefreshElement" );

			refreshCommand.UpdatePrismMetadata = updateMetadata;
			// useOptimizer is not used in this method. Updating the datasource follows
			// updateMetadata.
			refreshCommand.IsUpdatingDatasource = updateMetadata;
			refreshCommand.IsResettingPagedWidgets = !keepPagedData;

			refreshCommand.Execute();

		}

		/// <summary>
		/// Refreshes the widget context, updating the Metadata if needed.
		/// </summary>
		public void Refresh(bool updateMetadata, bool keepPagedData)
		{
			Refresh( updateMetadata, false, keepPagedData );
		}

		/// <summary>
		/// Refreshes the widget context, updating the Metadata if needed
		/// </summary>
		public void Refresh()
		{
			Refresh( true, false, false );
		}

		/// <summary>
		/// Attaches a new data panel to this widget data and initializes it for use.
		/// </summary>
		public DataPanel AttachPanel( Type panelType )
		{
			// A value of -1 and null mean "keep the panel's own defaults" in the full overload.
			return AttachPanel( panelType, null, null, -1, -1, null, null );
		}

		/// <summary>
		/// Attaches a new data panel to this widget data of type specified. The type is required to derive from class DataPanel and to have a constructor of (WidgetData wd).
		/// </summary>
		/// <param name="panelType"></param>
		/// <param name="overridenID"></param>
		/// <param name="group"></param>
		/// <param name="minItems"></param>
		/// <param name="maxItems"></param>
		/// <param name="targetUalPanel"></param>
		/// <param name="parent"></param>
		public DataPanel AttachPanel( Type panelType, string overridenID, string group, int minItems, int maxItems, PanelType? targetUalPanel, string parent )
		{
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull( panelType, "panelType" );

			if( !typeof( DataPanel ).IsAssignableFrom( panelType ) )
			{
				throw Prism.Runtime.Base.Exceptions.TypeErrorException.Generate( panelType, typeof( DataPanel ) );
			}

			// This checks up front that the constructor Activator will call exists, so a missing
			// constructor gives a clear type error instead of a reflection failure.
			if( panelType.GetConstructor( new[] { typeof( WidgetData ) } ) == null )
			{
				throw new Prism.Runtime.Base.Exceptions.TypeErrorException( "Expecting a DataPanel with (WidgetData ...) constructor, got " + panelType.ToString() );
			}

			DataPanel dp = null;

			// create panel
			try
			{
				// Errors thrown inside the panel constructor are wrapped, and the real cause is
				// kept as the inner exception.
				dp = (DataPanel)Activator.CreateInstance( panelType, this );
			}
			catch( Exception ex )
			{
				throw new InvalidOperationException( "Error Creating " + panelType.ToString(), ex );
			}

			if( dp != null )
			{
				if( targetUalPanel != null ) dp.TargetUalPanel = (PanelType) targetUalPanel;
				if( !string.IsNullOrEmpty( parent ) ) dp.Parent = parent;
				if( !string.IsNullOrEmpty( overridenID ) ) dp.ID = overridenID;
				// Limits are applied only when they are 0 or more; -1 leaves the panel's value
				// unchanged.
				if( minItems > -1 ) dp.MinItems = minItems;
				if( maxItems > -1 ) dp.MaxItems = maxItems;

				// add to widget
				_panels.Add( dp );
			}

			return dp;
		}

		#endregion

		#region Internals API

		/// <summary>
		/// Sets the Result and QueryInfo for the query builder.
		/// If the next query step is needed it will return it. 
		/// If the widget has a ScopeHierarchyDimension in the hierarchies it will compare the result to the first Dimension 
		/// member to determine which result should be displayed. The current "most selective" result will be displayed. Otherwise if the result is 
		/// the first result, it will be displayed.
		/// </summary>
		/// <param name="iquery"></param>
		/// <param name="currentResult"></param>
		/// <returns></returns>
		public Prism.Libraries.QuestionComposition.Data.IQuery SetResult( Query.IIntelliQuery iquery, Prism.Libraries.QuestionComposition.UalClient.QueryResult currentResult )
		{
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull( iquery, "iquery" );
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull( currentResult, "currentResult" );

			// If there was no need for a new query, create a result out of the single current internal builder state
			if( _qbuilder.SetResult( iquery, currentResult ) )
			{
				// The builder returns true when no further query step is needed; in that case the
				// result is built from its current state.
				var newResult = _qbuilder.BuildResultObj( iquery );

				// Complete the data refresh
				QueryResult = newResult;

				// The queryBuilder should no longer contain anything we need
				_qbuilder.EndQueryProcess( iquery );

				if( _selectionPanel != null )
				{
					_selectionPanel.HandlePostQueryProcess( newResult );
				}

				// Null tells the caller the query sequence is complete; a non-null value is the
				// next query to queue.
				return null;
			}

			// At least one more query is needed to fill the data. Re-queue this same query with additional data. Return the updated QueryData object.
			return _qbuilder.BuildNextQuery( iquery );
		}

		/// <summary>
		/// Applies the given result within a begin/end update of the host context.
		/// </summary>
		/// <param name="qresult"></param>
		internal void SimulateQuery( IResult qresult )
		{
			Host.CreateContextCommand( "IntelliApp.BeginUpdate" ).Execute();

			if( qresult != null )
			{
				// Passing null leaves the current result in place, but the begin and end update
				// still run, so dependants are refreshed anyway.
				QueryResult = qresult;
			}

			Host.CreateContextCommand( "IntelliApp.EndUpdate" ).Execute();
		}

		/// <summary>
		/// overload for default EmptyResult behavior
		/// </summary>
		internal void SimulateQuery()
		{
			SimulateQuery( null );
		}

		/// <summary>
		/// Called to notify the datamark manager queries are starting.
		/// </summary>
		internal void HandleQueryStart()
		{
			// An error result is never kept as the backup, so the backup holds the last good
			// result.
			if( _qresult != null && !( _qresult is Results.ErrorResult ) )
			{
				_resultBackup = _qresult;
			}

			if( _selectionPanel != null )
			{
				_selectionPanel.HandlePreQueryProcess();
			}
		}

		/// <summary>
		/// Called to notify the datamark manager queries are done.
		/// </summary>
		internal void HandleQueryEnd()
		{
			_resultBackup = null;
		}

		/// <summary>
		/// Handles the odd case where scope hierarchy widgets no longer receive a value they received previously.
		/// </summary>
		/// <param name="removedItem"></param>
		/// <param name="newItem"></param>
		internal void TriggerItemRemovedFromScope( Prism.Libraries.QuestionComposition.Data.Sets.Set removedItem,
		                                           Prism.Libraries.QuestionComposition.Data.Sets.Set newItem )
		{
		}

		/// <summary>
		/// run a datamark validation pass after the datamark has been removed.
		/// </summary>
		/// <param name="startindex"></param>
		/// <param name="dpis"></param>
		internal void HandleDataPanelItemsRemoved( int startindex, IEnumerable< Panels.Items.DataPanelItem > dpis )
		{
			// All of these item handlers do nothing while loading; EndLoad replays the additions
			// afterwards, but removals, renames and updates made during loading are not replayed.
			if( _isLoading ) return;

			// evaluate broken datamarks
			foreach( var dpi in dpis )
			{
				_dataMarks.EvaluateOnRemoval( dpi );
			}

			// raise event
			OnMetadataChanged( new MetadataRemovedArgs( this, startindex, dpis ) );
		}

		/// <summary>
		/// called after all DataPanelItems were added into a panel, rerun validation procedure.
		/// </summary>
		/// <param name="startindex"></param>
		/// <param name="dpis"></param>
		internal void HandleDataPanelItemsAdded( int startindex, IEnumerable< Panels.Items.DataPanelItem > dpis )
		{
			if( _isLoading ) return;

			// One refs provider is shared by every item in the batch.
			var provider = new WidgetUalRefsProvider( this );

			// evaluate broken datamarks
			foreach( var dpi in dpis )
			{
				_dataMarks.EvaluateOnAddition( dpi, provider );
			}

			// raise event
			OnMetadataChanged( new MetadataAddedArgs( this, startindex, dpis ) );
		}

		/// <summary>
		/// called after a DataPanelItem was renamed.
		/// </summary>
		/// <param name="dpi"></param>
		internal void HandleDataPanelItemRenamed( LanveRel.IntelliAppServices.Data.Panels.Items.DataPanelItem dpi )
		{
			if( _isLoading ) return;

			OnMetadataChanged( new ItemRenamedArgs( this, dpi ) );
		}

		/// <summary>
		/// called after a new DataPanelItem replaced an old one.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		internal void HandleDataPanelItemReplaced( Panels.Items.DataPanelItem a, Panels.Items.DataPanelItem b )
		{
			if( _isLoading ) return;

			// evaluate broken datamarks
			_dataMarks.EvaluateOnRemoval( a );
			_dataMarks.EvaluateOnAddition( b, null );

			// raise event
			OnMetadataChanged( new MetadataReplacedArgs( this, a, b ) );
		}

		internal void HandleDataPanelItemUpdated( LanveRel.IntelliAppServices.Data.Panels.Items.DataPanelItem dpi )
		{
			if( _isLoading ) return;

			// re-evaluate broken datamarks
			_dataMarks.EvaluateOnRemoval( dpi );
			_dataMarks.EvaluateOnAddition( dpi, null );

			OnMetadataChanged( new MetadataItemUpdatedArgs( this, dpi ) );
		}

		internal void HandleDataPanelItemFormattingsRemoved( Panels.Items.DataPanelItem dpi, IEnumerable< VisualFormat > formats )
		{
			if( _isLoading ) return;

			// revaluate broken datamarks
			_dataMarks.EvaluateOnRemoval( dpi );
			_dataMarks.EvaluateOnAddition( dpi, null );

			OnMetadataChanged( new FormatsRemovedArgs( this, dpi, formats ) );
		}

		internal void HandleDataPanelItemFormattingsAdded( Panels.Items.DataPanelItem dpi, IEnumerable< VisualFormat > formats )
		{
			if( _isLoading ) return;

			// revaluate broken datamarks
			_dataMarks.EvaluateOnRemoval( dpi );
			_dataMarks.EvaluateOnAddition( dpi, null );

			OnMetadataChanged( new FormatsAddedArgs( this, dpi, formats ) );
		}

		internal void HandleDataPanelItemAggregationsRemoved( Panels.Items.SetItem dpi, IEnumerable< AggregationBase > a )
		{
			if( _isLoading ) return;

			// Aggregation changes only raise the event; datamarks are not evaluated for them.
			OnMetadataChanged( new AggregationsRemovedArgs( this, dpi, a ) );
		}

		internal void HandleDataPanelItemAggregationsAdded( Panels.Items.SetItem dpi, IEnumerable< AggregationBase > a )
		{
			if( _isLoading ) return;

			OnMetadataChanged( new AggregationsAddedArgs( this, dpi, a ) );
		}

		internal void HandleDataPanelItemFormattingUpdated( Panels.Items.DataPanelItem dpi, VisualFormat format )
		{
			if( _isLoading ) return;

			_dataMarks.EvaluateOnRemoval( dpi );
			_dataMarks.EvaluateOnAddition( dpi, null );

			OnMetadataChanged( new FormatUpdatedArgs( this, dpi, format ) );
		}

		#endregion

		#region Iobject Serialization Members

		/// <summary>
		/// deserializes this from xml
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="attributes"></param>
		/// <param name="ssid"></param>
		void Iobject.Deserialize( XmlTextReader reader, Dictionary< string, string > attributes, string ssid )
		{
			var widgetArg = new object[] { this };

			// All four attributes must be present, or the dictionary lookup throws. GetAttributes
			// always writes them.
			IsHybridMode = IobjectTools.GetBoolValue( attributes[ "isHybridMode" ] );
			_isInScopeHierarchy = IobjectTools.GetBoolValue( attributes[ "isInScopeHierarchy" ] );

			// Read objects in a fixed/sure order
			_panels = (DataPanels)IobjectTools.Create( reader, ssid, widgetArg );
			_qbuilder = (QueryBuilder)IobjectTools.Create( reader, ssid, widgetArg );
			_qresult = (Results.Result)IobjectTools.Create( reader, ssid, widgetArg );
			_qinfo = (Query.QueryInfo)IobjectTools.Create( reader, ssid );


			if( IobjectTools.GetBoolValue( attributes[ "hasSelectionPanel" ] ) )
			{
				// This goes through the setter so the restored panel's Host is set to this
				// instance.
				SelectionPanel = (SelectionPanelBase)IobjectTools.Create( reader, ssid, widgetArg );
			}

			if( IobjectTools.GetBoolValue( attributes[ "hasHierarchies" ] ) )
			{
				_hierarchyManager = (HierarchyManager)IobjectTools.Create( reader, ssid, widgetArg );
			}

			// in case datamarks were restored
			_dataMarks.ReEvaluate();
		}

		/// <summary>
		/// collects the xml attributes of this
		/// </summary>
		/// <param name="attributes"></param>
		void Iobject.GetAttributes( Dictionary< string, string > attributes )
		{
			attributes.Add( "hasHierarchies", IobjectTools.GetStringValue( _hierarchyManager != null ) );
			attributes.Add( "hasSelectionPanel", IobjectTools.GetStringValue( SelectionPanel != null ) );
			attributes.Add( "isInScopeHierarchy", IobjectTools.GetStringValue( IsInScopeHierarchy ) );
			attributes.Add( "isHybridMode", IobjectTools.GetStringValue( IsHybridMode ) );
		}

		/// <summary>
		/// serializes this to xml
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="ssid"></param>
		void Iobject.Serialize( XmlTextWriter writer, string ssid )
		{
			IobjectTools.Save( _panels, writer, ssid );
			IobjectTools.Save( _qbuilder, writer, ssid );
			IobjectTools.Save( _qresult, writer, ssid );
			IobjectTools.Save( _qinfo, writer, ssid );

			if( SelectionPanel != null )
			{
				IobjectTools.Save( SelectionPanel, writer, ssid );
			}

			if( _hierarchyManager != null )
			{
				// before saving, clean dead dimensions
				for( int i = 0; i < _hierarchyManager.Hierarchies.Count; )
				{
					var dims = from item in _hierarchyManager.Hierarchies[ i ].Flatten()
										 select item.Dimensionality;

					// A hierarchy is dropped when any of its items has no dimensionality or a dead
					// dimension.
					if( dims.Any( d => d == null || d.IsDeadDimension ) )
					{
						_hierarchyManager.Hierarchies.RemoveAt( i );
					}
					else
					{
						i++;
					}
				}

				IobjectTools.Save( _hierarchyManager, writer, ssid );
			}
		}

		#endregion

		#region (public) Custom serialization overloads

		/// <summary>
		/// Provides a serialization by which the result of a query may not be persisted and restored with the widget data
		/// If the query result is not serialized, the restored widget data will appear empty until the time a refresh takes place
		/// In some special cases the refresh may still effectively take place without a new query in case the data were cached and hence
		/// the server may deactivate the query request and use the metadata only.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="ssid"></param>
		/// <param name="serializeResult"></param>
		public void Serialize( XmlTextWriter writer, string ssid, bool serializeResult )
		{
			// The result is swapped out by field only, so the current result is neither disposed
			// nor announced, and it is put back afterwards.
			var qresult = QueryResult;
			if( !serializeResult )
			{
				_qresult = new Results.EmptyResult( this );
			}

			// If saving throws, the original result is not put back and the EmptyResult stays in
			// place.
			IobjectTools.Save( this, writer, ssid );

			_qresult = qresult;
		}

		#endregion

	}
	
}
