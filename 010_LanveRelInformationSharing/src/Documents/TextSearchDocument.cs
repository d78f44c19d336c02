using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices;

namespace LanveRel.InformationSharing.Documents
{
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using IntelliAppServices.Data;
	using IntelliAppServices.Parameters;
	using Resources;
	using Runtime.AES;
	using Runtime.AES.Commands;
	using Runtime.AES.Documents;
	using Runtime.AES.Host;
	using Runtime.AES.IntelliApp;
	using Runtime.AES.IntelliTheme;
	using Runtime.AES.Serialization;
	using Runtime.Base.Exceptions;
	using Runtime.Base.ObjectModel;
	using Runtime.Common;
	using Serialization;
	using InformationSourceManager;
	using InformationSourceManager.Documents;
	using InformationSourceManager.MetadataRefresh;
	using InformationSourceManager.Tools;
	using IntelliAppServices.WidgetInput;
	using IntelliAppServices.Query;
	using Prism.Libraries.QuestionComposition;
	using Prism.Libraries.QuestionComposition.Data;
	using Prism.Libraries.QuestionComposition.Data.Calculations;
	using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
	using Prism.Libraries.QuestionComposition.Data.Parameterization;
	using Prism.Libraries.QuestionComposition.Data.Sets;
	using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
	using Prism.Libraries.QuestionComposition.Tools.Collections;
	using Prism.Libraries.QuestionComposition.UalClient;
	using SpreadsheetGear;

	[AttachContextCommand("LanveRel.InformationSharing.Commands.BatchUpdateWidgetDataCommand", PrismEnvironmentType.Desktop)]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.AttachSetCommand", PrismEnvironmentType.Desktop)]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.UpdateSearchTerm")]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.ShowFindButtonCommand", PrismEnvironmentType.Desktop)]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.EditWidgetDataCommand", PrismEnvironmentType.Desktop)]
    public class TextSearchDocument : ElementDocument, ISetConsumer, IDatasourceConsumer, IPrismMetadataOwner, ISelectionWidget, IWidget, IQueriable, IIntelliDataObject, ICommandsManagedThemed, IThemed
    {
        #region Constructors and destructors

        private const string _SetKeyPrefix = "TSDOC";
		public const string _RootNode = "TextSearchDoc";

		private bool _isInQueryErrorState;
		private PropertyBag _attachedProperties;
		private bool _isInScopeHierarchy;
		private ScopeBindings _scopeBinding;
		private TextSearchType _searchType;
		private string _dataSourceDID;
		private DimensionDictionary _dimensions;
		private WidgetInputs _inputs;
		private Theme _theme;
		private string _tooltip = string.Empty;
		private bool _isFindButtonVisible = true;
		private string _searchTerm = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextSearchDocument"/> class.
		/// </summary>
		/// <param name="title">
		/// The title.
		/// </param>
		/// <param name="parent">
		/// The parent context.
		/// </param>
		public TextSearchDocument(string title, IContext parent) : base(title, parent)
		{
			_inputs = new WidgetInputs(this, PanelType.Filter | PanelType.Constant);
			_dimensions = new DimensionDictionary(1);
            this.Set = null;
			_theme = new Theme(this);
			_theme.UpdateContextCommands();

            IsAutoUpdateEnabled = true;
            IsInScopeHierarchy = false;
            this._scopeBinding = ScopeBindings.None;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="TextSearchDocument"/> class.
		/// </summary>
		/// <param name="parent">
		/// The parent context.
		/// </param>
		public TextSearchDocument(IContext parent) : this(string.Empty, parent) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextSearchDocument"/> class.
		/// </summary>
		/// <param name="parent">
		/// The parent context.
		/// </param>
		/// <param name="DID">
		/// The document identifier.
		/// </param>
		public TextSearchDocument(IContext parent, string DID) : base(parent, DID) {
            IsAutoUpdateEnabled = true;
            IsInScopeHierarchy = false;
            this._scopeBinding = ScopeBindings.None;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="TextSearchDocument"/> class.
		/// </summary>
		/// <param name="env">
		/// The PRISM Environment.
		/// </param>
		/// <param name="DID">
		/// The document identifier.
		/// </param>
		public TextSearchDocument(Environment env, string DID) : base(env, DID) {
            IsAutoUpdateEnabled = true;
            IsInScopeHierarchy = false;
            this._scopeBinding = ScopeBindings.None;
        }

		#endregion

		#region **---Internal Event Handling---**

		private void InvokeSelectionChanged() => (Root.IntelliApp.CreateContextCommand("ChangeWidgetData") as ChangeWidgetDataCommand).Execute(this);

		#endregion

		#region **---Internal UI Event handling---**

		private void UpdateCommandsState(Set set) => UpdateStateCommand("IntelliApp_RefreshElement", set != null);

		private void UpdateTextSearchFunction(FilterSlicer filter)
		{
			var isAnd = true;
			IFunction function = null;
			// Each search type picks a label function plus an and/or flag; for example ContainsOr
			// gives ContainsFunction with isAnd false. A value outside the listed cases leaves the
			// function null with isAnd true.
			switch (_searchType)
			{
				case TextSearchType.ContainsAnd:
					function = new ContainsFunction();
					break;
				case TextSearchType.EndsWithAnd:
					function = new EndsWithFunction();
					break;
				case TextSearchType.ExactlyMatchesAnd:
					function = new EqualsFunction();
					break;
				case TextSearchType.ContainsOr:
					function = new ContainsFunction();
					isAnd = false;
					break;
				case TextSearchType.EndsWithOr:
					function = new EndsWithFunction();
					isAnd = false;
					break;
				case TextSearchType.ExactlyMatchesOr:
					function = new EqualsFunction();
					isAnd = false;
					break;
				case TextSearchType.BeginsWithOr:
					function = new BeginsWithFunction();
					isAnd = false;
					break;
				case TextSearchType.BeginsWithAnd:
					function = new BeginsWithFunction();
					break;
			}
			FilterTools.UpdateLabelCriteriaFunction(filter, function, isAnd);
		}

		private Set UpdateToFilter(Set set)
		{
			// The label filter wraps the dropped set as its input, so InputSet and CurrentValue
			// later read the original set back through Wrappers[0]; each call yields a new set
			// whose key is the prefix plus a fresh Guid, which is what IsTextSearchSet relies on.
			var filter = FilterTools.FilterByLabel;
			UpdateTextSearchFunction(filter);
			FilterTools.UpdateLabelCriteriaText(filter, _searchTerm);
			FilterTools.UpdateLabelCriteriaDimensionality(filter, set.Dimensionality);
			filter.InputParameter.AssignWrappers(set);
			return new Set(filter, _SetKeyPrefix + Guid.NewGuid(), set.Caption, _SetKeyPrefix);
		}

		/// <summary>
		/// Fields are written straight rather than through the properties, so loading a saved
		/// widget does not refresh the filter or fire a selection change.
		/// </summary>
		internal void InitFromDeserialization(TextSearchDocumentReader reader)
		{
			Theme = reader.Theme;
			Theme.Host = this;

			_searchTerm = reader.SearchTerm;
			_searchType = reader.SearchType;
			_inputs = reader.Inputs;
			IsFindButtonVisible = reader.IsFindButtonVisible;

			_isInScopeHierarchy = reader.IsInScopeHierarchy;
			_scopeBinding = reader.ScopeBinding;

			// Set reads from the just-restored inputs, so _inputs must be assigned before the
			// dimension list is rebuilt from it.
			_dimensions = new DimensionDictionary(1);
			var set = Set;
			if (set != null)
			{
				_dimensions.Add(set.Dimensionality);
			}
			UpdateCommandsState(set);
		}

		#endregion **---Internal UI Event handling---**

		#region **---Properties---**

        /// <summary>
        /// The prefix tells a set this widget built (key "TSDOC" followed by a Guid) from any set
        /// dropped on it.
        /// </summary>
        private bool IsTextSearchSet(Set set)
        {
            return (set != null) && set.UniqueID.StartsWith(_SetKeyPrefix);
        }

		/// <summary>
		/// Gets a value indicating whether we can execute a query
		/// </summary>
		private bool CanExecuteQuery
		{
			get
			{
				//This widget can be executed when it has input element!
				return Set != null;
			}
		}

		public bool HasSearchTerm => !string.IsNullOrEmpty(_searchTerm);

        /// <summary>
        /// The set passed on by the widget is the filter; this returns the field set it filters,
        /// which is what the Items panel shows.
        /// </summary>
        private Set InputSet
		{
			get
			{
				var set = Set;
				if (set == null) return null;
				return Set.Slicer.InputParameter.Value.Wrappers[0] as Set;
			}
		}



		/// <summary>
		/// Gets or sets ToolTip Message
		/// </summary>
		[AsProperty]
		public string Tooltip
		{
			get
			{
				return _tooltip;
			}

			set
			{
				var val = value ?? string.Empty;
				//Don't raise event when the text don't changed
				if (_tooltip == val)
					return;
				_tooltip = val;
				RaisePropertyChanged("Tooltip");
			}
		}
		[AsProperty]
		public bool IsFindButtonVisible
		{
			get
			{
				return _isFindButtonVisible;
			}

			internal set
			{
				_isFindButtonVisible = value;

				// update the state of the show find button command too
				UpdateStateCommand("TS_ShowFindButton", value);
			}
		}

		/// <summary>
		/// True only when the filter set has members and its first member parameter has been
		/// assigned.
		/// </summary>
		public bool HasFilteredMembers
        {
			get
			{
				var set = this.Set;
				return (set != null) && set.HasMembers && set.Members.Parameters[0].IsAssigned;
			}
		}

		[AsProperty]
		public string SearchTerm
        {
			get
			{
				return _searchTerm;
			}
			// A null term is stored as an empty string. The filter text and the caption are
			// refreshed before the selection change is raised, so linked widgets read the new
			// term.
			internal set
			{
				_searchTerm = value ?? string.Empty;
                if (Set == null) return;
                FilterTools.UpdateLabelCriteriaText(this.Set.Slicer as FilterSlicer, SearchTerm);
				// Caption is the display form of the search type followed by the term, for example
				// a contains label followed by the typed word.
				Set.Caption = Set.Slicer.Caption = $"{SearchType.GetDisplayString()} {SearchTerm}";
				//if the widget query can be executed!
				if (CanExecuteQuery)
				{
					InvokeSelectionChanged();
				}
			}
		}

		[AsProperty]
		public TextSearchType SearchType
		{
			get
			{
				return _searchType;
			}

			set
			{
				// The type is stored even when no set is attached, so it is applied when a set is
				// dropped later.
				_searchType = value;
				if (Set == null) return;
				UpdateTextSearchFunction(Set.Slicer as FilterSlicer);
                Set.Caption = Set.Slicer.Caption = $"{SearchType.GetDisplayString()} {SearchTerm}";
				//if the widget query can be executed!
				if (CanExecuteQuery)
				{
					InvokeSelectionChanged();
				}
			}
		}

		internal WidgetInputs Inputs => _inputs;

		#endregion **---Properties---**
		#region **---Overrides---**

		/// <summary>
		/// Called when [command execution finished].
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="e">The <see cref="CommandEventArgs"/> instance containing the event data.</param>
		public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
		{
			base.OnCommandExecutionFinished(source, e);
		}

		/// <summary>
		/// Sets the element data.
		/// </summary>
		/// <param name="data">The data.</param>
		public override void SetElementData(object data)
		{
			// A null argument reaches data.GetType() and throws a NullReferenceException rather
			// than the ArgumentException.
			if (!(data is Set))
				throw new ArgumentException("Expecting Set object, got " + data.GetType().ToString());
			this.Set = (Set)data;
		}

		#endregion

		#region Implementation of ISetConsumer

		/// <summary>
		/// Gets a value indicating whether AutoRefreshOnSetAssignment.
		/// </summary>
		public bool AutoRefreshOnSetAssignment => false;

		/// <summary>
		/// Gets and sets the document's selected Set
		/// </summary>
		public Set Set
		{
			get
			{
				// Only the first static input of the filter panel counts; dynamic inputs are not
				// looked at here.
				if (_inputs == null)
					return null;
				//We assume there's no dynamics here!
				if (_inputs[PanelType.Filter].StaticInput.Data.IsEmpty)
					return null;
				return _inputs[PanelType.Filter].StaticInput.Data[0];
			}
			set
			{
                if (_inputs == null)
                    throw new InvalidOperationException("Document not intialized properly!");
                var hasSet = value != null;

                if (_inputs[PanelType.Filter].HasStaticInput)
				{
					//We need to modify the Document's inputs ONLY if dropped text set is NOT same dimensionality with current item!
					if ((!hasSet) || (!_inputs[PanelType.Filter].StaticInput.Data[0].Dimensionality.Equals(value.Dimensionality)))
					{
						// Clear the attached widget outgoing relations
						var cmd = Root.IntelliApp.CreateContextCommand("IntelliApp.ClearWidgetOutgoingRelations") as ClearWidgetOutgoingRelationsCommand;
						cmd.Execute(DID);
					}
				}
				// The old input is always dropped before the new one is added, so the filter panel
				// holds at most one set and _dimensions at most one dimensionality.
				_dimensions.Clear();
				_inputs[PanelType.Filter].StaticInput.Data.Clear();
				DataSourceDID = string.Empty;

				UpdateCommandsState(value);
				if (hasSet)
				{
                    // This check runs after the inputs were cleared, so a dropped measure leaves
                    // the widget empty and then throws.
                    if (value.Dimensionality.DimensionType == DimensionTypes.Measure)
                        throw new InvalidOperationException("Measures cannot be dropped on a TextSearchDocument");

					// When a single all member is dropped we should convert it to be all instances of its dimension!
					if (((value.Slicer is MemberSlicer) && (value.Slicer as MemberSlicer).IsSingleAllMember))
					{
						var all = (value.Slicer as MemberSlicer).Parameters["Members Of The Same Dimension"].Value.AsIAssignable as AllMember;
						value.Update(DescendantsSlicer.Create(all.ParentDimension.Levels[1L]));
					}

					var renameCmd = this.CreateContextCommand("Document_Rename") as RenameDocumentCommand;
					renameCmd.SupportUndo = false;
					renameCmd.Execute(value.Caption, true);

					// Here we figure out if the dropped set is a selection depenedent set or a
					// fresh state widget. We only have to do different things
					if (IsTextSearchSet(value))
					{
						UpdateTextSearchFunction(value.Slicer as FilterSlicer);
						FilterTools.UpdateLabelCriteriaText(value.Slicer as FilterSlicer, _searchTerm);
						FilterTools.UpdateLabelCriteriaDimensionality(value.Slicer as FilterSlicer, value.Dimensionality);
					}
					else
					{
						value = UpdateToFilter(value);
					}

					_inputs[PanelType.Filter].StaticInput.Data.Add(value);
					_dimensions.Add(value.Dimensionality);
					// Assumes the data source of the dropped set is an ApplicationDocument; any
					// other type makes the cast null and the DID lookup throws.
					DataSourceDID = (InformationSourceManagerDocument.GetManager().GetDataSource(value.ParentDataSource) as ApplicationDocument).DID;
				}
				else
				{
					//Refresh the element whenever we get a null text search set!
					this.CreateContextCommand("Element_Refresh").Execute();
				}

				// Runs for both a new set and a cleared one, so linked widgets are told about the
				// metadata change and the selection is re-sent even when the widget becomes empty.
				this.CreateContextCommand("IntelliApp_WidgetMetadatChanged").Execute();
                InvokeSelectionChanged();
			}
		}

		/// <summary>
		/// Gets and sets the document SourceDID
		/// </summary>
		public string DataSourceDID { get => _dataSourceDID;
            set => _dataSourceDID = value;
        }

        /// <summary>
        /// Gets DataSource Enabled state
        /// </summary>
        public bool Enabled
		{
			get
			{
				// Only null counts as no data source; the empty string stored when the set is
				// cleared still consults DataSourceDocument.
				if (_dataSourceDID == null)
					return false;
				return DataSourceDocument.IsConnected;
			}
			set { }
		}

		/// <summary>
		/// Gets DataSource Document
		/// </summary>
		public DataSourceDocument DataSourceDocument => InformationSourceManagerDocument.GetManager().GetDataSource(this as IDatasourceConsumer);

		/// <summary>
		/// Gets Assignables Enumerator
		/// </summary>
		public IAssignableEnumerator AssignablesEnumerator => _inputs.AssignableEnumerator;

		#endregion

		#region Implementation of ISelectionWidget

		/// <summary>
		/// Sets selection
		/// </summary>
		/// <param name="source"/><param name="value"/><param name="updateOutgoingWidgets"/><param name="updateScopeHierarchy"/><param name="refresh"/>
		/// <returns/>
		public bool SetSelection(SelectionChangedSources source, IntelliValue value, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
		{
			// Returns false for a non-set value or an unchanged term, so repeating the same term
			// does not refresh or mark the widget dirty.
			if (value.ValueType != IntelliValueType.Set || _searchTerm == value.ValueAsString)
				return false;

			_searchTerm = value.ValueAsString;
			this.CreateContextCommand("Element_Refresh").Execute();
			this.Root.IntelliApp.QueryManager.ChangeWidgetsData(this, updateOutgoingWidgets, updateScopeHierarchy, refresh);

			IsDirty = true;
			return true;
		}

		/// <summary>
		/// Clears selection
		/// </summary>
		/// <param name="source"/><param name="updateOutgoingWidgets"/><param name="updateScopeHierarchy"/><param name="refresh"/>
		/// <returns/>
		public bool ClearSelection(SelectionChangedSources source, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
		{
			// Nothing happens when there is no term, which keeps a repeated clear from refreshing
			// linked widgets.
			if (_searchTerm == string.Empty)
				return false;

			_searchTerm = string.Empty;
			this.CreateContextCommand("Element_Refresh").Execute();
			this.Root.IntelliApp.QueryManager.ChangeWidgetsData(this, updateOutgoingWidgets, updateScopeHierarchy, refresh);

			IsDirty = true;
			return true;
		}

		/// <summary>
		/// Auto Update Enabled
		/// </summary>
		public bool IsAutoUpdateEnabled { get; set; }

		/// <summary>
		/// Automatic Scope Properties.
		/// </summary>
		public ScopeBindings ScopeBinding
		{
			get
			{
				return _scopeBinding;
			}

			set
			{
				if (_scopeBinding == value) return;
				_scopeBinding = value;
				RaisePropertyChanged("ScopeBinding");
			}
		}

		/// <summary>
		/// Current item set.
		/// </summary>
		/// <value>The current set.</value>
		public IntelliValue CurrentValue
		{
			get
			{
                // With no term the unfiltered field set is passed on; with a term a deep clone of
                // the filter with its members and scope cleared is passed instead, followed by any
                // background sets.
                var sc = new SetCollection();
				if (CanExecuteQuery)
				{
                    if (!HasSearchTerm)
                    {
                        sc.Add(Set.Slicer.InputParameter.Value.Wrappers[0] as Set);
                    }
                    else
                    {
                        if (Set != null)
                        {
                            var clnSet = Set.DeepClone(true) as Set;
                            clnSet.ClearMembers();
                            clnSet.Scope.Clear();
                            sc.Add(clnSet);
                        }
                    }
				}
				if (Inputs[PanelType.Constant].HasData)
					sc.Add(Inputs[PanelType.Constant].Data);
				return new IntelliValue(this, sc);
			}
		}

		/// <summary>
		/// Selection value type.
		/// </summary>
		/// <value>The selection value type.</value>
		public IntelliValueType SelectionType => IntelliValueType.TupleCollection;

		/// <summary>
		/// true if current widget is in the rightmost region of
		/// the scope hierarchy or the current widget is isolated.
		/// </summary>
		[AsProperty(AlwaysSerialize = true)]
		public bool IsInScopeHierarchy
		{
			get
			{
				return _isInScopeHierarchy;
			}
			set
			{
				if (_isInScopeHierarchy == value) return;
				_isInScopeHierarchy = value;
				RaisePropertyChanged("IsInScopeHierarchy");
			}
		}

		#endregion Implementation of ISelectionWidget

		#region Implementation of IQueriable

		/// <summary>
		/// Is the query information result is in error state?
		/// </summary>
		public bool InQueryErrorState
		{
			get
			{
				return _isInQueryErrorState;
			}
			set
			{
				_isInQueryErrorState = value;
			}
		}

		/// <summary>
		/// IntelliQuery Query
		/// </summary>
		public virtual IQuery Query
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Handle parsing of query results that query returns.
		/// </summary>
		/// <param name="queryResult">Basic information returned from PublicDomainEngine after a query.</param>
		/// <param name="result">
		/// The result.
		/// </param>
		public void UpdateQueriable(IIntelliQuery queryResult, QueryResult result) => InvokeSelectionChanged();

		#endregion Implementation of IQueriable

		#region **---ICalcDestination---**

		/// <summary>
		/// Attached Properties in a dedicated PropertyBag
		/// </summary>
		/// <remarks>
		/// Don't use for internal properties - use properties with [AsProperty] attribute instead
		/// </remarks>
		public PropertyBag AttachedProperties
		{
			[DebuggerStepThrough]
			get
			{
				if (_attachedProperties == null)
					_attachedProperties = new PropertyBag();
				return _attachedProperties;
			}
		}

		public IWidget LinkedWidget => null;

		public void UpdateInput(IntelliValue v, PanelType axis)
		{
			if (_inputs == null) return;
			_inputs[axis].DynamicInput.UpdateInput(v.ValueAsTuple);
			// A dynamic input on a dimension replaces any static set of the same dimensionality on
			// that panel.
			if (_inputs[axis].HasStaticInput)
			{
				//remove any static sets at this dim
				for (int i = 0; i < v.ValueAsTuple.Count; i++)
				{
					_inputs[axis].StaticInput.Data.RemoveSetsByDimensionality(v.ValueAsTuple[i].Dimensionality);
				}
			}
		}

		public void RemoveInputs(DimensionDictionary dims, PanelType axis)
		{
			if (_inputs == null) return;
			for (int i = 0; i < dims.Count; i++)
				_inputs[axis].DynamicInput.RemoveInput(dims[i]);
		}

		public DimensionDictionary GetDimensions(PanelType axis) => (_inputs == null) ? new DimensionDictionary(0) : _inputs.GetDimensions(axis);
		#endregion **---ICalcDestination---**


		#region **---IAnalyticalPanelWidget---**

		public WidgetPanel[] Panels
		{
			get
			{
				// textSearch has only one "real" panel: the rows.
				// we also use the background for other auto-things
				// (like how the grid does).

				var ret = new WidgetPanel[2];
				// the dimensions PRISM will show at this panel.
				// set to no measures and no repetitions
				// to ensure user can drag most dims, but can't
				// repeat the same field.

				// rows are empty initially, but when a dimension is dragged here
                // we update the document's widget inputs and show the query result's
				// data at ILR.
				ret[0] = new WidgetPanel(PanelType.Filter, "Items");
                ret[0].AcceptOnlyTextual = true;
                ret[0].AcceptMultiElements = false;
                ret[0].CanBeEmpty = false;
                var set = InputSet;
	            if (set != null)
	                ret[0].AddSet(set);

				ret[1] = new WidgetPanel(PanelType.Constant, "Background");
                ret[1].CanBeEmpty = true;
                ret[1].AcceptMultiElements = true;
                ret[1].Sets = Inputs[PanelType.Constant].ReadOnlySetCollection.ToArrayList();

				return ret;
			}
			set
			{
				if (value == null)
				{
					//Empty filter WS!
					Inputs[PanelType.Filter].Clear();
					Inputs[PanelType.Constant].Clear();
					return;
				}
				// Panels must have two panes: Rows and Background.
				if (value.Length != 2)
					throw new ArgumentException("Expecting two WidgetPanel objects, got " + value.Length);
				if (value[0] == null)
					throw Exceptions.NullReference("RowsPanel");
				if (value[1] == null)
					throw Exceptions.NullReference("BackgroundPanel");
				// The bag holds every incoming background set by UniqueID; both loops below then
				// drop static and dynamic sets missing from it. Duplicate IDs in the incoming list
				// make Add throw.
				var bag = new Dictionary<string, Set>(value[1].Sets.Count);
				Set s;
				for (var i = 0; i < value[1].Sets.Count; i++)
				{
					s = (Set)value[1].Sets[i];
					if ((!Inputs[PanelType.Constant].DynamicInput.ContainsSet(s.UniqueID)) && (!Inputs[PanelType.Constant].StaticInput.ContainsSet(s.UniqueID)))
						Inputs[PanelType.Constant].StaticInput.Data.Add(s);
					bag.Add(s.UniqueID, s);
				}
				var index = 0;
				// The index only moves on when nothing was removed, since RemoveAt shifts the next
				// set into the same slot.
				while (index < Inputs[PanelType.Constant].StaticInput.Data.Count)
				{
					var tmpSet = Inputs[PanelType.Constant].StaticInput.Data[index];
					if (!bag.ContainsKey(tmpSet.UniqueID))
						Inputs[PanelType.Constant].StaticInput.Data.RemoveAt(index);
					else
						index++;
				}
				index = 0;
				while (index < Inputs[PanelType.Constant].DynamicInput.Data.Count)
				{
					var tmpSet = Inputs[PanelType.Constant].DynamicInput.Data[index];
					if (!bag.ContainsKey(tmpSet.UniqueID))
						Inputs[PanelType.Constant].DynamicInput.Data.RemoveAt(index);
					else
						index++;
				}

                // Background sets are synced first; an empty Items panel then clears the widget
                // through the Set setter, otherwise only its first set is used.
                if (value[0].Sets.Count == 0)
                {
                    this.Set = null;
                    return;
                }

				this.Set = (Set)value[0].Sets[0];
			}
		}

		public IAnalyticalPanel Container => this.Parent as IAnalyticalPanel;

		#endregion

		#region **---ICommandsManagedThemed---**

		public bool SupportBodyColorChanges => true;

		public bool SupportFontChanges => true;

		public bool SupportBorderChanges => true;

		public ThemeBorderDef ContextedBorderDefinition => Theme[ThemeBorderDefs.OuterBorders, ThemeBorderDefs.FieldOuterBorders];

		public ThemeColorDef ContextedBodyColorDefinition => Theme.GetColorDef(ThemeBodyColorDefs.AnalyticalPaneBody);

		public ThemeFontDef ContextedFontDefinition => Theme.GetFontDef(ThemeFontDefs.AnalyticalPaneDefaultFont);

		public virtual void CreateCustomDefinitions(CustomDefinitions defs)
		{
		}

		#endregion

		#region **---IThemed---**

		public bool IsThemeRoot => false;

		public IThemed ThemeRoot => this.Parent as IThemed;

		public Theme Theme
		{
			get
			{
				return _theme;
			}
			set
			{
				_theme = value;
				if (_theme != null)
					_theme.UpdateContextCommands();
			}
		}

		public ThemeBodyColorDefs BodyColorDefs => ThemeBodyColorDefs.AnalyticalPaneBody;

		public ThemeBorderDefs BorderDefs => ThemeBorderDefs.OuterBorders;

		public ThemeFontDefs FontDefs => ThemeFontDefs.AnalyticalPaneDefaultFont;

		#endregion

		#region **---Update---**

		/// <summary>
		/// Updates the sets that already in this document based on the incoming metadata instance.
		/// </summary>
		/// <param name="args">
		/// The metadata update arguments.
		/// </param>
		public void UpdateMetadata(MetadataUpdateArgs args)
		{
			PrismNullArgumentException.VerifyNotNull(args, "args");

			for (int i = 0; i < args.UpdatedMetadata.Count; i++)
			{
				if (args.UpdatedMetadata[i] is Set)
				{
					var newSet = args.UpdatedMetadata[i] as Set;
					// Only the field set wrapped by the filter is matched; when it was refreshed
					// the filter is rewired to the new instance and the widget renamed to its
					// caption without an undo entry.
					if ((Set != null) && (Set.Slicer.InputParameter.Value.Wrappers[0].Key).Equals(newSet.UniqueID))
					{
						Set.Slicer.InputParameter.AssignWrappers(newSet);
						var renameCmd = this.CreateContextCommand("Document_Rename") as RenameDocumentCommand;
						renameCmd.SupportUndo = false;
						renameCmd.Execute(newSet.Caption, true);
					}
					else if (_inputs[PanelType.Constant].DynamicInput.ContainsSet(newSet.UniqueID))
					{
						_inputs[PanelType.Constant].DynamicInput.UpdateInput(newSet);
					}
				}
			}
		}

		#endregion
	}
}
