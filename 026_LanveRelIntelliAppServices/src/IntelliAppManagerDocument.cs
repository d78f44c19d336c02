/*
 * Keeps a registry of input-to-output widget relationships for one hosted app, keyed by input
 * widget DID, and answers queries over it: which widgets a selection affects, which widgets feed
 * or are fed by a given widget, and whether inputs overlap on dimensions. The removal methods
 * unlink outputs from inputs. When the two widgets use different data sources, they first
 * translate the input's selection dimensions into the output's source. They then run string-named
 * context commands on the widgets so metadata updates, and may refresh outputs. At construction it
 * subscribes to the environment's document-constructed event to register commands on widgets and
 * panels of its parent, and Dispose unsubscribes. Notifications are skipped while the root
 * environment document is loading or saving, and per widget while that widget is being removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.DataMarks;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Relationships;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Environment = System.Environment;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices
{
	/// <summary>
	///  Represents a document capable of managing visual analytic studio applications.
	///  Tracks the relationships between the widgets of an application.
	/// </summary>
	[AttachContextCommand("LanveRel.IntelliAppServices.AttachWidgetToWidgetCommand")]
	[AttachContextCommand("LanveRel.IntelliAppServices.ChangeWidgetDataCommand")]
	[AttachContextCommand("LanveRel.IntelliAppServices.ClearWidgetIncommingRelationsCommand")]
	[AttachContextCommand("LanveRel.IntelliAppServices.RefreshCommand")]
	[AttachContextCommand("Prism.Runtime.AES.Commands.ChainsCommand")]
	[AttachContextCommand("LanveRel.IntelliAppServices.RemoveWidgetFromWidgetCommand")]
	[AttachContextCommand( "LanveRel.IntelliAppServices.ClearWidgetOutgoingRelationsCommand" )]
	public class IntelliAppManagerDocument : HistoryDocument
	{
		#region Class Constants

		public const string _RootNode = "IntelliAppManager"; 
		
		#endregion
		
		#region Class Members
		protected IntelliConnectionManager _connectionManager;
		protected IntelliAppUserContext _userContext;

		/// <summary>
		/// Built in Init with this document and its environment, exposed as QueryManager, and
		/// disposed in Dispose.
		/// </summary>
		protected IntelliQueryManager _updater;
		protected IntelliMenuCreator _menuCreator;
		
		protected Dictionary< string, IWidgetV2 > _widgets;

		/// <summary>
		/// Relationship registry: each entry holds one input widget and its outputs. It is looked
		/// up by input widget DID through ContainsKey and the string indexer, and also walked by
		/// position. Entries are removed and disposed once their output set is empty.
		/// </summary>
		protected WidgetToWidgetRelationshipCollection widgetRelationships 
			= new WidgetToWidgetRelationshipCollection();
		#endregion
		
		#region Constructor
		/// <summary>
		/// Init runs after the base constructor, because it uses _env to subscribe to the
		/// environment's construction event.
		/// </summary>
		public IntelliAppManagerDocument( IIntelliApp intelliApp ) : base( intelliApp )
		{
			Init();
		}

		/// <summary>
		/// Virtual and called from the constructor, so an override runs before any derived
		/// constructor body and sees derived fields still unset.
		/// </summary>
		protected virtual void Init()
		{
			_widgets = new Dictionary< string, IWidgetV2 >();
			_updater = new IntelliQueryManager( this, GetEnvironment() );
			_menuCreator = new IntelliMenuCreator( this );
			_connectionManager = new IntelliConnectionManager();
			_userContext = new IntelliAppUserContext();

			// This subscription lets HandleDocumentConstructed attach commands to widgets as they
			// are created. Dispose removes it so the environment stops calling into a disposed
			// document.
			_env.ContextDocumentConstructed += HandleDocumentConstructed;
		} 
		#endregion

		#region IDisposable Implementation
		public override void Dispose()
		{
			// A second Dispose call returns here and does nothing.
			if ( Disposed )
			{
				return;
			}

			// The handler is detached before base disposal, so no construction events reach this
			// document while it tears down.
			_env.ContextDocumentConstructed -= HandleDocumentConstructed;  

			base.Dispose();

			if ( _updater != null )
			{
				_updater.Dispose();
			} 
			// These fields are nulled after disposal, so methods that read them cannot be used
			// after Dispose.
			widgetRelationships	= null;
			_menuCreator		= null;
			_widgets			= null;
			_updater			= null; 
		} 
		#endregion

		#region Methods

		#region Widget Registration
		public void RegisterWidget( IWidgetV2 widget )
		{
		}

		public void UnregisterWidget( IWidgetV2 widget )
		{
		}
		#endregion
		
		#region Query State
		/// <summary>
		/// A null widget yields an empty list. Otherwise the widget is wrapped in a one-element
		/// array and passed to the collection overload.
		/// </summary>
		public IEnumerable< IWidget > GetAffectedWidgets( ISelectionWidget w )
		{
			if ( w == null )
			{
				return new List< IWidget >( 0 );
			}
			
			return GetAffectedWidgets( new ISelectionWidget[]{ w } );
		}

		/// <summary>
		/// Finds sibling widgets, meaning children of the selection widget's parent, that data
		/// marks tie to it, in two groups. Each group checks IWidgetV2 widgets directly, and also
		/// any widget whose LinkedWidget is an IWidgetV2 carrying the mark. The results are lazy:
		/// the children are scanned only when the caller enumerates. The widget and its Parent must
		/// be non-null.
		/// </summary>
		public IEnumerable< IWidget > GetAffectedWidgetsByDataMarks( ISelectionWidget widget )
		{ 
			// Input group: a widget qualifies when its data, or its linked widget's data, holds a
			// SelectionWidgetDataMark that reports this selection widget as an input.
			IEnumerable< IWidget > inputs = widget.Parent.Children
				.OfType< IWidgetV2 >()
				.Where( w => w.Data != null && w.Data.DataMarks.DataMarks.OfType< SelectionWidgetDataMark >().FirstOrDefault( ( SelectionWidgetDataMark dm ) => dm.IsDataMarkInput( widget ) ) != null )
				.Select( ( IWidgetV2 w ) => w )
				.Union
				( 
				    widget.Parent.Children
					.OfType< IWidget >()
					.Where( w => w.LinkedWidget is IWidgetV2 && ( ( IWidgetV2 ) w.LinkedWidget ).Data != null && ( ( IWidgetV2 ) w.LinkedWidget ).Data.DataMarks.DataMarks.OfType< SelectionWidgetDataMark >().FirstOrDefault ( ( SelectionWidgetDataMark dm ) => dm.IsDataMarkInput( widget ) ) != null )
				);

			// Global group: a widget qualifies when it holds a GlobalScopeDataMark whose host data
			// source id equals the widget's DataSourceDID. In the linked case the outer widget's
			// DataSourceDID is compared, not the linked widget's. This test does not depend on
			// which selection widget was passed.
			IEnumerable< IWidget > global = widget.Parent.Children
			    .OfType< IWidgetV2 >()
			    .Where( w => w.Data != null && w.Data.DataMarks.DataMarks.OfType< GlobalScopeDataMark >().FirstOrDefault( ( GlobalScopeDataMark dm ) => dm.Host.DatasourceId == w.DataSourceDID ) != null )
			    .Select( ( IWidgetV2 w ) => w )
			    .Union
			    (
			        widget.Parent.Children
			              .OfType< IWidget >()
			              .Where( w => w.LinkedWidget is IWidgetV2 && ( ( IWidgetV2 ) w.LinkedWidget ).Data != null && ( ( IWidgetV2 ) w.LinkedWidget ).Data.DataMarks.DataMarks.OfType< GlobalScopeDataMark >().FirstOrDefault ( ( GlobalScopeDataMark dm ) => dm.Host.DatasourceId == w.DataSourceDID ) != null )
			    );

			// A widget found in both groups, or both directly and through a link, appears once, by
			// default equality.
			return inputs.Union( global ).Distinct();
		}

		/// <summary>
		/// For each selection widget that has a data source, gathers affected widgets from three
		/// places: its explicit relationship outputs, its nearest scope container when it affects
		/// scope, and data-mark matches. No de-duplication is done here, so a widget reached by two
		/// paths is added twice unless WidgetCollection itself filters repeats.
		/// </summary>
		public IEnumerable< IWidget > GetAffectedWidgets( IEnumerable< ISelectionWidget > widgets )
		{
			if ( widgets == null )
			{
				return new List< IWidget >( 0 );
			}

			WidgetCollection		acummulator	= new WidgetCollection();

			InformationSourceManagerDocument ism = InformationSourceManagerDocument.GetManager();

			// Widgets without a data source in the information source manager are skipped
			// entirely, so none of the three steps runs for them.
			foreach ( ISelectionWidget widget in widgets.Where( w => ism.GetDataSource( w ) != null ) )
			{ 
				if ( widgetRelationships.ContainsKey( widget.DID ) )
				{
					// Each output entry is resolved to its widget through the environment, and
					// entries that resolve to null are dropped.
					acummulator.Add
					( 
						widgetRelationships[widget.DID].Outputs.Select //simple join
						( 
							output => new
							{ 
								output, 
								outputWidget = output.OutputWidget( GetEnvironment() ) 
							} 
						)
						.Where( a => ! (a.outputWidget == null ) )
						.Select( a => a.outputWidget )
					);
				}

				// ScopeBinding is a flag set and only the AffectsScope bit is tested. For example,
				// a value with AffectsScope plus other bits masks to non-zero, so the scope
				// container is consulted.
				if ( ( widget.ScopeBinding & ScopeBindings.AffectsScope ) != 0 )
				{
					// Only the first scope container host found for the widget is asked. If there
					// is none, the scope step is skipped.
					IScopeHost scopeContainer = ScopeContainer.GetFirstScopeContainerHost( widget );

					if ( scopeContainer != null )
					{
						acummulator.Add( scopeContainer.ScopeContainer.GetAffectedWidgets( widget ) );
					}
				}

				acummulator.Add( GetAffectedWidgetsByDataMarks( widget ) );
			}

			return acummulator;
		}
		#endregion
		 
		#region Properties
		public IntelliAppUserContext UserContext
		{
			get{ return _userContext; }
		}

		public IntelliConnectionManager ConnectionManager
		{
			get{ return _connectionManager; }
			set{ _connectionManager = value; }
		}
		
		/// <summary>
		/// When true, HandleWidgetPropertyChanged skips the update-state refresh it would otherwise
		/// run when IsInScopeHierarchy changes.
		/// </summary>
		public bool SuspendRefreshOnPropertyChange
		{
			get;
			set;
		}
		
		/// <summary>
		/// Null when the parent document is not an IIntelliApp. HandleWidgetPropertyChanged ignores
		/// all changes in that case.
		/// </summary>
		public IIntelliApp Host 
		{ 
			get
			{ 
				return Parent as IIntelliApp; 
			} 
		}

		public IntelliMenuCreator IntelliMenuCreator
		{
			get { return _menuCreator;}
		}

		/// <summary>
		/// Returns the live registry, so callers that change this collection change this document's
		/// relationships.
		/// </summary>
		public WidgetToWidgetRelationshipCollection WidgetRelationships
		{
			get
			{
				return widgetRelationships;
			}
		}

		public IntelliQueryManager QueryManager
		{
			get {return _updater;}
		}

		#endregion
		  
		#region Widget Relationships Management 
		/// <summary>
		/// Removes the widget as an output from every relationship and drops relationships left
		/// with no outputs. It then notifies each affected input, and notifies the output itself
		/// unless the environment is loading or saving or the output is being removed. A null
		/// widget is ignored.
		/// </summary>
		internal void RemoveWidgetIncommingRelations( IWidget outputWidget )
		{
			if ( outputWidget == null )
			{
				return;
			}
			
			// Commands run only when the widget's root is an EnvironmentDocument that is neither
			// loading nor saving. A widget whose root is any other document never triggers
			// commands here.
			bool nonLoadingOrSavingEnvironment = outputWidget.Root is EnvironmentDocument 
											     && ! ( outputWidget.Root as EnvironmentDocument ).Loading
											     && ! ( outputWidget.Root as EnvironmentDocument ).Saving;

			bool processInput = nonLoadingOrSavingEnvironment
								&& ! outputWidget.IsInRemoveProcess;
			
			// The index advances only when an entry is kept, because RemoveAt shifts the next
			// entry into position i. For example, with entries A, B and C where A loses its last
			// output, A is removed, B moves to index 0 and is checked next.
			for ( int i = 0; i < widgetRelationships.Count; )
			{
				if ( ! widgetRelationships[i].Outputs.ContainsKey( outputWidget.DID ) )
				{
					i++;
					continue;
				}
					
				widgetRelationships[i].Outputs.Remove( outputWidget.DID );  // removing output from relation

				ISelectionWidget inputWidget = widgetRelationships[i].InputWidget( _env );

				// An input that lost this output is told through its outputs-changed command,
				// unless that input is itself being removed.
				if ( inputWidget != null && nonLoadingOrSavingEnvironment)
				{
					if ( ! inputWidget.IsInRemoveProcess )
					{
						// Commands are looked up by name, so a widget without that command
						// registered is skipped silently.
						if ( inputWidget.ContextCommands.ContainsKey( "IntelliApp_OutputsChanged" ) )
						{
							inputWidget.CreateContextCommand( "IntelliApp_OutputsChanged" ).Execute();
						}
					}
				}

				// relation has no more outputs
				if ( widgetRelationships[i].Outputs.IsEmpty )
				{                             
					widgetRelationships.RemoveAt( i );
				}
				else
				{
					i++;
				}
			}
			
			//clean widgets metadata
			if ( processInput )
			{
				// The output receives its inputs-changed and metadata-changed commands once, after
				// all relationships are processed, not once per relationship.
				if ( outputWidget.ContextCommands.ContainsKey( "IntelliApp_InputsChanged" ) )
				{
					outputWidget.CreateContextCommand( "IntelliApp_InputsChanged" ).Execute();
				}

				if ( outputWidget.ContextCommands.ContainsKey( "IntelliApp_WidgetMetadatChanged" ) )
				{
					outputWidget.CreateContextCommand( "IntelliApp_WidgetMetadatChanged" ).Execute();
				}
			}
		}
		
		
		/// <summary>
		/// Deletes the whole relationship whose input is inputWidget. It can also strip the input's
		/// selection dimensions from each live output and refresh those outputs together. Returns
		/// null when the widget is null or has no outgoing relationship, and otherwise returns a
		/// new empty dictionary.
		/// </summary>
		internal Dictionary< string, DimensionLink > RemoveWidgetOutgoingRelations( IWidget inputWidget, bool notifyOutputs, bool queryOutputs )
		{
			if ( inputWidget == null )
			{ 
				return null;
			}
			
			if ( ! widgetRelationships.ContainsKey( inputWidget.DID ) )
			{
				return null;
			}
			  
			IntelliQueryCollection outputQueries = new IntelliQueryCollection();

			bool nonLoadingOrSavingEnvironment = inputWidget.Root is EnvironmentDocument 
											     && ! ( inputWidget.Root as EnvironmentDocument ).Loading
											     && ! ( inputWidget.Root as EnvironmentDocument ).Saving;  
			
			InformationSourceManagerDocument ism = InformationSourceManagerDocument.GetManager();

			DataSourceDocument inputWidgetDB = ism.GetDataSource( inputWidget );  
			DataSourceDocument outputWidgetDB;

			// The input's selection-panel dimensions are read once and serve as the starting set
			// for every output.
			DimensionDictionary inputDims = inputWidget.GetDimensions( PanelType.Selection );

			IWidget outputWidget;
			
			WidgetToWidgetRelationship currentRelation = widgetRelationships[inputWidget.DID];
			
			// Outputs are notified only outside loading or saving and only when notifyOutputs is
			// set. The relationship itself is removed in every case past the early returns.
			if ( nonLoadingOrSavingEnvironment )
			{   
				if ( notifyOutputs )
				{
					for ( int i = 0; i < currentRelation.Outputs.Count; i ++ )
					{
						outputWidget = currentRelation.Outputs[i].OutputWidget( _env ); 

						if ( outputWidget == null || outputWidget.IsInRemoveProcess )
						{
							continue;
						}
						
						outputWidgetDB 	= ism.GetDataSource( outputWidget );
						queryOutputs   &= ! outputWidget.IsInRemoveProcess;
						
						DimensionDictionary outputDims = inputDims;
						// Dimensions are translated only when the output uses a different data
						// source than the input: each input dimension is kept if an identical one
						// exists in the output's source. For example, input dimensions {Region,
						// Year} against a source that has only Region give {Region}. Measures are
						// translated too here, unlike in RemoveWidgetFromWidget.
						if ( inputWidgetDB != outputWidgetDB )
						{
							IDimension outputDimension;
							DimensionDictionary dims = new DimensionDictionary( inputDims.Count );
							
							for ( int j = 0; j < inputDims.Count; j++ )
							{
								outputDimension = outputWidgetDB.DataSource.FindIdenticalDimension( inputDims[ j ] );
								if ( outputDimension != null )
								{
									dims.Add( outputDimension );
								}
							}
							
							// Only this output's set is replaced here, so later outputs in this loop
							// still start from the input widget's original selection dimensions.
							outputDims = dims;
						}

						// Uses the axis stored for this output entry in the relationship.
						outputWidget.RemoveInputs( outputDims, currentRelation.Outputs[i].Axis );

						if ( queryOutputs )
						{
							// Queries are collected here and run together in one refresh after the
							// relationship is gone.
							outputQueries.Add( IntelliQuery.Create( outputWidget ) );
						}

						if ( outputWidget.ContextCommands.ContainsKey( "IntelliApp_WidgetMetadatChanged" ) )
						{
							outputWidget.CreateContextCommand( "IntelliApp_WidgetMetadatChanged" ).Execute();
						}

						if ( outputWidget.ContextCommands.ContainsKey( "IntelliApp_InputsChanged" ) )
						{
							outputWidget.CreateContextCommand( "IntelliApp_InputsChanged" ).Execute();
						}
					}
				}
			}
			
			// finish removing the relation
			WidgetRelationships.Remove( currentRelation.Key );
			// Disposed after its removal from the registry, so currentRelation must not be used
			// past this point.
			currentRelation.Dispose();
			
			//clear input metadata
			if ( nonLoadingOrSavingEnvironment )
			{
				// The input is told that its outputs changed only after the relationship has left
				// the registry.
				if ( ! inputWidget.IsInRemoveProcess )
				{
					if ( inputWidget.ContextCommands.ContainsKey( "IntelliApp_OutputsChanged" ) )
					{
						inputWidget.CreateContextCommand( "IntelliApp_OutputsChanged" ).Execute();
					}
				}
			}
			
			// A single refresh runs every collected query, with metadata and data source updates
			// switched off.
			if ( queryOutputs && outputQueries.Count > 0 )
			{
				// The 'IntelliApp_RefreshElement' command created on this document must resolve to
				// a RefreshCommand for the property settings below to apply.
				RefreshCommand command = CreateContextCommand( "IntelliApp_RefreshElement" ) as RefreshCommand;
				command.UpdatePrismMetadata = false;
				command.IsUpdatingDatasource = false;
				command.Execute( outputQueries );
			}

			return new Dictionary< string, DimensionLink >();
		}
		
		/// <summary>
		/// Removes one input-to-output link. It returns silently when either widget is null, when
		/// the input has no relationship, or when the output is not among its outputs. The
		/// relationship is dropped and disposed once its last output goes.
		/// </summary>
		internal void RemoveWidgetFromWidget( IWidget inputWidget, IWidget outputWidget, bool queryOutput )
		{
			if ( inputWidget == null )
			{
				return;
			}

			if ( outputWidget == null )
			{
				return;
			}

			if ( ! widgetRelationships.ContainsKey( inputWidget.DID ) )
			{
				return;
			}
			
			IntelliQueryCollection	queryCollection	= new IntelliQueryCollection();

			bool nonLoadingOrSavingEnvironment = inputWidget.Root is EnvironmentDocument 
											     && ! ( inputWidget.Root as EnvironmentDocument ).Loading
											     && ! ( inputWidget.Root as EnvironmentDocument ).Saving;  
			
			// The gating is split so that each side is skipped only when that particular widget is
			// being removed, or when the environment is loading or saving.
			bool processInput = nonLoadingOrSavingEnvironment
													&& ! inputWidget.IsInRemoveProcess;

			bool processOutput = nonLoadingOrSavingEnvironment
			                     && ! outputWidget.IsInRemoveProcess;
			
			InformationSourceManagerDocument	ism			= InformationSourceManagerDocument.GetManager();
			DataSourceDocument					inputWidgetDB		= ism.GetDataSource( inputWidget );
			DataSourceDocument					outputWidgetDB		= ism.GetDataSource( outputWidget );

			DimensionDictionary		inputWidgetDimensions	= inputWidget.GetDimensions( PanelType.Selection );
	
			WidgetToWidgetRelationship	wwr						= widgetRelationships[inputWidget.DID];

			if ( ! wwr.Outputs.ContainsKey( outputWidget.DID ) )
			{
				return;//no relation to remove
			}
			
			if ( processOutput )
			{
				if ( inputWidgetDB != outputWidgetDB )
				{
					IDimension outputDimension;
					DimensionDictionary dims = new DimensionDictionary( inputWidgetDimensions.Count );
					
					for ( int j = 0; j < inputWidgetDimensions.Count; j++ )
					{
						// Across different data sources, measures are left out of the translated
						// set. When both widgets share a source, the full set, measures included,
						// is passed to RemoveInputs.
						if ( inputWidgetDimensions[j].DimensionType == DimensionTypes.Measure )
						{
							continue;
						}

						outputDimension = outputWidgetDB.DataSource.FindIdenticalDimension( inputWidgetDimensions[ j ] );
						
						if ( outputDimension != null )
						{
							dims.Add( outputDimension );
						}
					}
					
					inputWidgetDimensions = dims;
				}
				
				outputWidget.RemoveInputs( inputWidgetDimensions, wwr.Outputs[outputWidget.DID].Axis );
				
				if ( outputWidget.ContextCommands.ContainsKey( "IntelliApp_WidgetMetadatChanged" ) )
				{
					outputWidget.CreateContextCommand( "IntelliApp_WidgetMetadatChanged" ).Execute();
				}
				
				if ( outputWidget.ContextCommands.ContainsKey( "IntelliApp_InputsChanged" ) )
				{
					outputWidget.CreateContextCommand( "IntelliApp_InputsChanged" ).Execute();
				}
			}

			// The output leaves the relationship whether or not it was processed, so the registry
			// is updated even during load, save or widget removal.
			wwr.Outputs.Remove( outputWidget.DID );

			if ( wwr.Outputs.IsEmpty )
			{
				WidgetRelationships.Remove( wwr.Key );
				wwr.Dispose();
			}

			if ( processInput )
			{
				if ( inputWidget.ContextCommands.ContainsKey( "IntelliApp_OutputsChanged" ) )
				{
					inputWidget.CreateContextCommand( "IntelliApp_OutputsChanged" ).Execute();
				}
			}

			// The single output is refreshed directly, and only when the caller asked for a query
			// and the output was processed.
			if ( queryOutput )
			{
				if ( processOutput )
				{
					RefreshCommand.ExecuteUpdateStateOnly( outputWidget );
				}
			}
		}

		/// <summary>
		/// Removes each listed relationship to outputWidget through the RemoveWidgetFromWidget
		/// command, with auto refresh off, and shows an error dialog listing the input widget
		/// titles. A null or empty relations collection returns before the null check, so a null
		/// outputWidget throws only when there is something to remove.
		/// </summary>
		internal void ShowRelationshipRemovalMessage( IWidget outputWidget, WidgetToWidgetRelationshipCollection relations)
		{
			if ( relations == null || relations.Count == 0)
			{
				return;
			}

			PrismNullArgumentException.VerifyNotNull( outputWidget, "outputWidget" );

			StringBuilder	removalMessage	= new StringBuilder();

			// For example, for an output titled Sales with inputs Region and Year the text is: The
			// following relationships to 'Sales' from:, a blank line, 'Region', 'Year', a blank
			// line, then Are invalid and will be removed.
			removalMessage.Append( "The following relationships to '" );
			removalMessage.Append( outputWidget.Title );
			removalMessage.Append( "' from:" );
			removalMessage.Append( Environment.NewLine );
			removalMessage.Append( Environment.NewLine );

			for( int i = 0; i < relations.Count; i++ )
			{
				removalMessage.Append( "'" );
				// Each input's title is read before its relationship is removed below, so the
				// input widget must still resolve through the environment.
				removalMessage.Append( relations[i].InputWidget( _env ).Title );
				removalMessage.Append( "'" );
				removalMessage.Append( Environment.NewLine );

				RemoveWidgetFromWidgetCommand command = CreateContextCommand( "IntelliApp.RemoveWidgetFromWidget" ) as RemoveWidgetFromWidgetCommand;
				command.AutoRefresh = false;
				command.Execute( relations[i].InputWidgetId, outputWidget.DID, PanelType.DocOnly );
			}
			
			removalMessage.Append( Environment.NewLine );
			removalMessage.Append( "Are invalid and will be removed." );

			// The dialog appears after all removals, so it reports relationships that are already
			// gone.
			_env.FrameManager.ShowErrorMessageBox( removalMessage.ToString(), "Invalid Relationships Found", MessageBoxButtons.OK );
		}
		 
		#endregion
		  
		#region Widget Hierarchy Management
		/// <summary>
		/// True when the widget is the input of a registered relationship. A null widget gives
		/// false.
		/// </summary>
		public bool HasOutgoingRelations( IWidget inputWidget )
		{
			if ( inputWidget == null )
			{
				return false;
			}

			return WidgetRelationships.ContainsKey( inputWidget.DID );
		}

		/// <summary>
		/// Also counts a widget as having outgoing relations when any parameterized document in the
		/// environment's document table holds it among a parameter's values.
		/// </summary>
		public bool HasOutgoingRelationsIncludingParameters( IWidget inputWidget )
		{
			if ( inputWidget == null )
			{
				return false;
			}

			if ( WidgetRelationships.ContainsKey( inputWidget.DID ) )
			{
				return true;
			}

			DocumentsCollection	     parameterizedDocuments		= _env.RDT.GetDocuments( typeof( IIntelliParameterized ), true );
			// The widget is wrapped as a document-typed IntelliValue so Values.Contains can
			// compare it with stored parameter values. The match therefore depends on IntelliValue
			// equality.
			IntelliValue widgetValue			= new IntelliValue( GetEnvironment(), IntelliValueType.Document, inputWidget );

			for ( int i = 0; i < parameterizedDocuments.Count; i++ )
			{				
				IIntelliParameterized parameterizedDocument = parameterizedDocuments[i] as IIntelliParameterized;

				if ( parameterizedDocument.HasParameters )
				{
					for ( int j = 0; j < parameterizedDocument.Parameters.Count; j++ )
					{
						if ( parameterizedDocument.Parameters[j].Values.Contains( widgetValue ) )
						{
							return true;
						}
					}
				}
				
			}

			return false;
		}
		
		/// <summary>
		/// Scans every relationship for the widget's DID among its outputs. Unlike the
		/// null-tolerant checks beside it, this one throws NullReferenceException for a null
		/// widget.
		/// </summary>
		public bool HasIncommingRelations( IWidget outputWidget )
		{
			if ( outputWidget == null )
			{ 
				throw new System.NullReferenceException();
			}

			for ( int i = 0; i < widgetRelationships.Count; i++ )
			{
				if ( widgetRelationships[i].Outputs.ContainsKey( outputWidget.DID ) )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Behaves like HasIncommingRelations but returns false for null and also checks parameter
		/// values. It builds the IntelliValue from the widget's own environment rather than this
		/// document's.
		/// </summary>
		public bool HasIncommingRelationsIncludingParameters( IWidget outputWidget )
		{
			if( outputWidget == null ) 
			{
				return false;
			}

			if ( HasIncommingRelations( outputWidget ) )
			{
				return true;
			}

			DocumentsCollection parameterizedDocuments = _env.RDT.GetDocuments( typeof( IIntelliParameterized ), true );
			IntelliValue widgetValue = new IntelliValue( outputWidget.GetEnvironment(), IntelliValueType.Document, outputWidget );

			for ( int i = 0; i < parameterizedDocuments.Count; i++ )
			{				
				IIntelliParameterized parameterizedDocument = parameterizedDocuments[i] as IIntelliParameterized;

				if ( parameterizedDocument.HasParameters )
				{
					for ( int j = 0; j < parameterizedDocument.Parameters.Count; j++ )
					{
						if ( parameterizedDocument.Parameters[j].Values.Contains( widgetValue ) )
						{
							return true;
						}
					}
				}
				
			}

			return false;
		}

		/// <summary>
		/// Answers whether any output of inputWidget is also fed by another input whose selection
		/// dimensions contain any of inputDims. For example, with A→C and B→C and inputDims {Year},
		/// the result is true if B's selection dimensions contain Year.
		/// </summary>
		public bool HasOverloadingRelations( IWidget inputWidget, DimensionDictionary inputDims )
		{
			PrismNullArgumentException.VerifyNotNull( inputWidget, "inputWidget" );
			PrismNullArgumentException.VerifyNotNull( inputDims, "inputDims" );

			// The widget's root must be an IIntelliApp whose IntelliApp is this document,
			// otherwise ArgumentException is thrown.
			if ( ( inputWidget.Root as IIntelliApp ).IntelliApp != this )
			{
				throw new ArgumentException ( "Given widget is not hosted by the IntelliApp instance" );
			}

			WidgetRelationshipOutputCollection outputs = GetOutputRelations( inputWidget );

			if ( outputs == null || outputs.Count == 0 )
			{
				return false;
			}

			IWidget outputWidget;
			IWidget relationshipWidget;

			DimensionDictionary widgetDimensions;
			WidgetToWidgetRelationshipCollection	relationships;

			for ( int i = 0; i < outputs.Count; i++ )
			{
				outputWidget = outputs[i].OutputWidget( inputWidget.GetEnvironment() );

				relationships = GetInputRelationships( outputWidget );

				for ( int j = 0; j < relationships.Count; j++ )
				{
					relationshipWidget = relationships[j].InputWidget( inputWidget.GetEnvironment() );

					// A reference comparison skips the relationship that comes from inputWidget
					// itself.
					if ( relationshipWidget != inputWidget )
					{
						widgetDimensions = relationshipWidget.GetDimensions( PanelType.Selection );

						for ( int k = 0; k < inputDims.Count; k++ )
						{
							if ( widgetDimensions.Contains( inputDims[k] ) )
							{
								return true;
							}
						}
					} 
				}
			}
			
			return false;
		}

		/// <summary>
		/// Applies the same test as HasOverloadingRelations, but collects every output with a
		/// conflict instead of stopping at the first one. It returns an empty list when there are
		/// no outputs.
		/// </summary>
		public List< IWidget > GetOverloadingRelations( IWidget inputWidget, DimensionDictionary inputDims )
		{
			PrismNullArgumentException.VerifyNotNull( inputWidget, "inputWidget" );
			PrismNullArgumentException.VerifyNotNull( inputDims, "inputDims" );

			if ( ( inputWidget.Root as IIntelliApp ).IntelliApp != this )
			{
				throw new ArgumentException ( "Given widget is not hosted by the IntelliApp instance" );
			}

			List< IWidget > acummulator = new List< IWidget >();

			WidgetRelationshipOutputCollection outputs = GetOutputRelations( inputWidget );

			if ( outputs == null || outputs.Count == 0 )
			{
				return acummulator;
			}

			IWidget outputWidget;
			IWidget relationshipWidget;

			DimensionDictionary widgetDimensions;
			WidgetToWidgetRelationshipCollection inputRelationships;

			for ( int i = 0; i < outputs.Count; i++ )
			{
				// match is reset for each output and both inner loops break on the first hit, so
				// each output entry adds its widget at most once.
				bool match = false;
				outputWidget = outputs[i].OutputWidget( inputWidget.GetEnvironment() );

				inputRelationships = GetInputRelationships( outputWidget );

				for ( int j = 0; j < inputRelationships.Count; j++ )
				{
					relationshipWidget = inputRelationships[j].InputWidget( inputWidget.GetEnvironment() );

					if ( relationshipWidget != inputWidget )
					{
						widgetDimensions = relationshipWidget.GetDimensions( PanelType.Selection );

						for ( int k = 0; k < inputDims.Count; k++ )
						{
							if ( widgetDimensions.Contains( inputDims[k] ) )
							{
								match = true;
								break; 
							}
						}
						
						if ( match )
						{
							break;
						}
					} 
				}

				if ( match )
				{
					acummulator.Add( outputWidget );
				}
			}
			
			return acummulator;
		}

		/// <summary>
		/// Returns the relationship's live output collection, or null when the widget has none. A
		/// null widget throws.
		/// </summary>
		public WidgetRelationshipOutputCollection GetOutputRelations( IWidget inputWidget )
		{
			if ( inputWidget == null )
			{
				throw Exceptions.NullReference( "inputWidget" );
			}

			WidgetRelationshipOutputCollection outputs = null;

			if ( widgetRelationships.ContainsKey( inputWidget.DID ) )
			{
				outputs = widgetRelationships[inputWidget.DID].Outputs;
			}

			return outputs;
		}

		/// <summary>
		/// Unlike GetOutputRelations, this returns a new collection, which is empty when the widget
		/// has no relationship.
		/// </summary>
		public WidgetCollection GetOutputWidgets( IWidget inputWidget )
		{
			if ( inputWidget == null )
			{
				throw Exceptions.NullReference( "inputWidget" );
			}

			WidgetCollection outputs = new WidgetCollection();

			if ( widgetRelationships.ContainsKey( inputWidget.DID ) )
			{
				widgetRelationships[inputWidget.DID].Outputs.ToWidgetCollection( outputs, _env );
			}

			return outputs;
		}

		public List< string > GetOutputWidgetsIds( IWidget inputWidget )
		{
			if ( inputWidget == null )
			{
				throw Exceptions.NullReference( "inputWidget" );
			}

			WidgetCollection outputs = new WidgetCollection();

			if ( widgetRelationships.ContainsKey( inputWidget.DID ) )
			{
				widgetRelationships[inputWidget.DID].Outputs.ToWidgetCollection( outputs, _env );
			}

			return outputs.ToIdCollection();
		}

		/// <summary>
		/// Builds a new collection of the relationships that list outputWidget among their outputs.
		/// The entries themselves are the ones in the registry.
		/// </summary>
		public WidgetToWidgetRelationshipCollection GetInputRelationships( IWidget outputWidget )
		{
			PrismNullArgumentException.VerifyNotNull( outputWidget, "outputWidget" );

			WidgetToWidgetRelationshipCollection relations = new WidgetToWidgetRelationshipCollection();

			for ( int i = 0; i < widgetRelationships.Count; i++ )
			{
				if ( widgetRelationships[i].Outputs.ContainsKey( outputWidget.DID ) )
				{
					relations.Add( widgetRelationships[i] );
				}
			}

			return relations;
		}

		public WidgetCollection GetInputWidgets( IWidget outputWidget )
		{
			if ( outputWidget == null )
			{ 
				throw new System.NullReferenceException();
			}

			WidgetCollection widgets = new WidgetCollection();
			
			for ( int i = 0; i < widgetRelationships.Count; i++ )
			{
				if ( widgetRelationships[i].Outputs.ContainsKey( outputWidget.DID ) )
				{
					widgets.Add( ( IWidget ) widgetRelationships[i].InputWidget( _env ) );
				}
			}

			return widgets;
		}

		public List< string > GetInputWidgetsDIDS( IWidget outputWidget )
		{
			if ( outputWidget == null )
			{ 
				throw new System.NullReferenceException();
			}

			List< string > widgetsDIDS = new List<string>();
			
			for ( int i = 0; i < widgetRelationships.Count; i++ )
			{
				if ( widgetRelationships[i].Outputs.ContainsKey( outputWidget.DID ) )
				{
					widgetsDIDS.Add( widgetRelationships[i].InputWidgetId );
				}
			}

			return widgetsDIDS;
		}
		
		/// <summary>
		/// Keeps those inputs of outputWidget whose selection dimensions contain the given
		/// dimensionality string. Either argument being null throws NullReferenceException.
		/// </summary>
		public WidgetCollection GetInputWidgetRelations( IWidget outputWidget, string dimensionality )
		{
			if ( outputWidget == null )
			{ 
				throw new System.NullReferenceException();
			}

			if ( dimensionality == null )
			{ 
				throw new System.NullReferenceException();
			}

			WidgetCollection widgets = new WidgetCollection();

			DimensionDictionary inputDimensionality;

			for ( int i = 0; i < widgetRelationships.Count; i++ )
			{
				if ( widgetRelationships[i].Outputs.ContainsKey( outputWidget.DID ) )
				{ 
					inputDimensionality = ( ( IWidget ) widgetRelationships[i].InputWidget( _env ) ).GetDimensions( PanelType.Selection );

					if ( inputDimensionality.Contains( dimensionality ) )
					{
						widgets.Add( ( IWidget ) widgetRelationships[i].InputWidget( _env ) );
					}
				}
			}

			return widgets;
		}
		#endregion

		#region Utils 
		/// <summary>
		/// Looks the key up in the environment's running document table. Returns null when the
		/// document is missing or is not an IWidget.
		/// </summary>
		public IWidget GetWidgetByKey( string key )
		{
			return _env.RDT.FindDocument( key ) as IWidget;
		}

		#endregion

		#endregion
		
		#region Private Methods
		/// <summary>
		/// Runs for every document the environment constructs. It acts only on documents whose root
		/// is null, the document itself, or this document's parent.
		/// </summary>
		protected virtual void HandleDocumentConstructed( object sender, DocumentEventArgs args )
		{
			IDocument owner = args.Document.Root;

			if ( owner != null && owner != args.Document && owner != this.Parent )
			{
				return; //document is not of my responsibility
			}

			if ( args.Document is IWidget )
			{
				IWidget widget			= args.Document as IWidget;

				// HandleWidgetPropertyChanged removes this subscription when the widget reports
				// Disposed.
				widget.PropertyChanged += HandleWidgetPropertyChanged;

				// Each widget gets update, refresh and relationship-change commands. Selection
				// widgets also get an outgoing-relations command.
				widget.ContextCommands.Register( new BeginUpdateCommand( widget ) );
				widget.ContextCommands.Register( new EndUpdateCommand( widget ) );
				widget.ContextCommands.Register( new RefreshCommand( widget ) );
				widget.ContextCommands.Register( new WidgetMetadataChangedCommand( widget ) );
				widget.ContextCommands.Register( new InputRelationsChanged( widget ) );

				if ( widget is ISelectionWidget )
				{
					ISelectionWidget selectionWidget = widget as ISelectionWidget;
					widget.ContextCommands.Register( new OutgoingRelationsChanged( selectionWidget ) );
				}
			}
			else if ( args.Document is IAnalyticalPanel )
			{
				IAnalyticalPanel panel = args.Document as IAnalyticalPanel;
				// Analytical panels get a refresh command and nothing else.
				panel.ContextCommands.Register( new RefreshCommand( panel ) );
			}
		}

		/// <summary>
		/// Unhooks itself when the widget reports Disposed. It ignores changes while the host is
		/// missing or loading, or while the widget is disposed or initializing. On an
		/// IsInScopeHierarchy change it refreshes the widget's state.
		/// </summary>
		void HandleWidgetPropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
		{
			IWidget widget			= sender as IWidget;

			// Unsubscribing comes before the host check, so a disposed widget is released even
			// while the host is loading.
			if ( e.PropertyName.Equals( "Disposed" ) )
			{
				widget.PropertyChanged -= HandleWidgetPropertyChanged;
			}

			if ( Host == null || Host.Loading || widget.Disposed || widget.IsInitializing ) 
			{ 
				return;
			}
			
			if ( e.PropertyName.Equals( "IsInScopeHierarchy" ) )
			{
				IScopeHost scopeContainer = ScopeContainer.GetFirstScopeContainerHost( widget );

				// The refresh runs only when the widget sits in a non-empty scope container and
				// SuspendRefreshOnPropertyChange is false.
				if ( scopeContainer != null && 
				     ! scopeContainer.ScopeContainer.IsEmpty &&
				     ! SuspendRefreshOnPropertyChange )
				{
					RefreshCommand.ExecuteUpdateStateOnly( widget );
				}
			}
		}
		#endregion

		#region IIntelliAppDocument Implementation
		public override void Delete()
		{ 
		}
		#endregion
	}
}
