/*
 * Implements a combo-box widget that shows the members of one set's dimension and publishes the
 * user's pick to other widgets. Assigning Set, either directly or through the Panels setter,
 * stores it as the first static input, renames the document and resets dependent commands. The
 * Query property builds a rows query from that set, scoped by the background inputs.
 * UpdateQueriable takes the returned rows, replaces the set's members, rebuilds the total, then
 * prunes or defaults the selection. The selection lives in oCurrentSelction and is changed through
 * CurrentSelection, SetSelection, ClearSelection, InvertSelection and SelectMembers. CurrentValue
 * turns that selection into the SetCollection that other widgets consume.
 */
namespace LanveRel.InformationSharing.Documents
{
    #region Namespaces

    using System;
    using System.Windows;
    using System.Linq;
    using System.Collections.Generic;
    using System.ComponentModel;


    using Prism.Runtime.Common;
	using Prism.Runtime.Common.Resources;
    using Prism.Runtime.Base.ObjectModel;
    using Prism.Runtime.Base.Exceptions;

    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.AES.Host;

    using Prism.Runtime.AES.IntelliTheme;
    using Prism.Runtime.AES.IntelliApp;
    using Prism.Runtime.AES.Serialization;

    using LanveRel.IntelliAppServices;
    using LanveRel.IntelliAppServices.Parameters;
    using LanveRel.IntelliAppServices.Query;
    using LanveRel.IntelliAppServices.Data;
    using LanveRel.IntelliAppServices.Tools;
    using LanveRel.IntelliAppServices.WidgetInput;

    using LanveRel.InformationSourceManager;
    using LanveRel.InformationSourceManager.Tools;
    using LanveRel.InformationSourceManager.Documents;
    using LanveRel.InformationSourceManager.MetadataRefresh;

    using Prism.Libraries.QuestionComposition;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Time;
    using Prism.Libraries.QuestionComposition.Tools.Collections;

    using Prism.Runtime.Common.Collections;

    using LanveRel.InformationSharing;
    using LanveRel.InformationSharing.Commands;
    using LanveRel.InformationSharing.Widgets;
    using LanveRel.InformationSharing.Widgets.Settings;

    using LanveRel.Visualization;


    using Environment = Prism.Runtime.AES.Host.Environment;


	using QLib = Prism.Libraries.QuestionComposition;
    #endregion

	/// <summary>
    /// <para>
    /// Implements the <see cref="IWidget"/> interface for a single element (a single member)
    /// to be presented on a visualization panel (typically on a drop-down combo)
    /// <see cref="IWidget"/>.
    /// </para>
    /// <para>
    /// A <see cref="MembersComboBoxDocument"/> document instance represents a member from a specific
    /// dimensions. A set with the same dimensionality can be used with a number of different <see cref="MembersComboBoxDocument"/>
    /// instances. The <see cref="MembersComboBoxDocument"/> class is also responsible for creating and
    /// managing intelliApp elements holding references to the visualization panel of the widget
    /// <seealso cref="IWidget"/>.
    /// </para>
    /// <para>
    /// The analytical value of the element is provided by the <see cref="O:Set"/> object. The UI of the widget
    /// is defined by the number of different parameters.
    /// </para>
    /// </summary>
	[DefaultScopeBinding(ScopeBindings.WidgetWorkflow)]
	[AttachContextCommand(typeof(CopyWidgetDataToClipboard))]
    [AttachContextCommand(typeof(ExportQADataToExcelCommand), PrismEnvironmentType.Browser)]
    [AttachContextCommand(typeof(ExportQADataToExcelWithDialogCommand), PrismEnvironmentType.Browser)]
    [AttachContextCommand(typeof(AttachSetCommand), PrismEnvironmentType.Browser)]
    [AttachContextCommand(typeof(SwitchToDatetimeCommand), PrismEnvironmentType.Browser)]
    [AttachContextCommand(typeof(SwitchToDatetimeRangeCommand), PrismEnvironmentType.Browser)]
    [AttachContextCommand(typeof(ShowQuickFindCommand), PrismEnvironmentType.All)]
    [AttachContextCommand(typeof(ShowTotalCommand), PrismEnvironmentType.Browser)]
    [AttachContextCommand(typeof(EditWidgetDataCommand), PrismEnvironmentType.Browser)]
    [AttachContextCommand(typeof(ExportWidgetsToExcelCommand), PrismEnvironmentType.All)]
    [AttachContextCommand(typeof(UpdateMemberSelectionCommand), PrismEnvironmentType.All)]
    [AttachContextCommand(typeof(CopySelectedMembersTextCommand), PrismEnvironmentType.All)]
    [AttachContextCommand(typeof(ShowDropDownArrowCommand), PrismEnvironmentType.Browser)]
    [AttachContextCommand(typeof(AutoSelectLastMemberCommand), PrismEnvironmentType.Browser)]
	[AttachContextCommand(typeof(AutoSelectFirstMemberCommand), PrismEnvironmentType.Browser)]
    [AttachContextCommand(typeof(BatchUpdateWidgetDataCommand), PrismEnvironmentType.Browser)]
	[AttachContextCommand(typeof(UpdateComboToMultiSelectionCommand), PrismEnvironmentType.Browser)]
	[AttachContextCommand(typeof(UpdateComboToSingleSelectionCommand), PrismEnvironmentType.Browser)]
	public class MembersComboBoxDocument
		: ElementDocument, ISetConsumer, IDatasourceConsumer, IPrismMetadataOwner,
		  ISelectionWidget, IQueriable, ICommandsManagedThemed, IMemberSelector
	{
		public const string _RootNode = "ComboBoxDocument";

		#region Fields

		// Reset to null whenever an OutgoingRelationsChanged command finishes.
		private bool? _hasOutgoingRelations;
		// Written through InQueryErrorState. While true, UpdateTotal aggregates the whole slicer
		// instead of the fetched members.
		private bool _isInQueryErrorState;
		// Raised when a non-null set is assigned and lowered at the end of every UpdateQueriable
		// call.
		private bool _forceNextAutoSelectionOnQueryResult;
		private bool _isDropdownArrowVisible = true;
		private bool _allowDrill;
		private bool _isInScopeHierarchy;
		// Turned off automatically when a measure set is assigned, because measures do not get a
		// total entry.
		private bool _showTotal = true;

		// The field initializers apply to every constructor. The title constructor then switches
		// to SingleSelection and LastMember, while the DID and environment constructors keep
		// MultiSelection and FirstMember.
		private ComboType oComboType = ComboType.MultiSelection;
		private AutoSelectionType _autoSelectionType = AutoSelectionType.FirstMember;
		private ScopeBindings _scopeBinding;
		private PropertyBag _attachedProperties;

		// Holds the selection. It may contain picked members, a single all-members set (a
		// dimension set), or a single aggregated CalculatedMember that acts as the total. Null and
		// empty both mean that nothing explicit is picked.
		private AssignableDictionary oCurrentSelction;
		// Tag of the set's parent data source. Set clears it to empty on every assignment, Enabled
		// reports false only when it is null, and CurrentValue returns null when it is null or
		// empty.
		private string oDataSourceDID;
		// Holds at most one entry: the dimensionality of the current set.
		private DimensionDictionary oDimensions;
		// The StaticScope static input holds the bound set at index 0, and the DynamicScope inputs
		// hold the background sets. Set throws while this field is null.
		private WidgetInputs oInputs;

		private string _tooltip = string.Empty;
		private Theme _theme;

		// Aggregate of the set built by UpdateTotal. It is null while no set is bound.
		private CalculatedMember _total;
		private TextSearchType _searchType;
		#endregion

		#region Methods

		/// <summary>
		/// Initializes a new instance of the MembersComboBoxDocument Class.
		/// </summary>
		/// <param name="parent">The parent context.</param>
		public MembersComboBoxDocument(IContext parent)
			: this(string.Empty, parent)
		{ }

        /// <summary>
		/// Initializes a new instance of the <see cref="MembersComboBoxDocument"/> Class.
		/// </summary>
		/// <param name="title">The title String argument.</param>
		/// <param name="parent">The parent context.</param>
		public MembersComboBoxDocument(string title, IContext parent)
			: base(title, parent)
		{
			// The order matters here: oInputs has to exist before Set = null runs, because the Set
			// setter throws when inputs are missing. That null assignment clears the selection,
			// recomputes the total and raises the refresh and metadata commands.
			IsAutoUpdateEnabled = true;
			IsInScopeHierarchy = false;

			_scopeBinding = Settings__Widgets__List.Instance.Default_SelectionScopeBinding;
			oInputs = new WidgetInputs(this, PanelType.Background);
			oDimensions = new DimensionDictionary(1);
			Set = null;
			ComboType = ComboType.SingleSelection;
			// Goes through UpdateAutoSelectionType with updateSelection true. With no set,
			// GetDefaultSelection returns null, so CurrentSelection stays null and only
			// Element_Refresh runs. The theme is created only after these setters run.
			AutoselectionType = AutoSelectionType.LastMember;
			_theme = new Theme(this);
			_theme.UpdateContextCommands();
            this.UpdateCommands();

		}

        /// <summary>
        /// Initializes a new instance of the <see cref="MembersComboBoxDocument"/> Class.
        /// </summary>
        /// <param name="parent">The parent context.</param>
        /// <param name="DID">The DID String argument.</param>
        public MembersComboBoxDocument(IContext parent, string DID)
			: base(parent, DID)
		{
			// No inputs are created here, so Set, IsEmpty and similar members throw until
			// InitFromDeserialization supplies them.
			UpdateCommands();
			IsAutoUpdateEnabled = true;
			IsInScopeHierarchy = false;

			_scopeBinding = Settings__Widgets__List.Instance.Default_SelectionScopeBinding;
		}

		public MembersComboBoxDocument(Prism.Runtime.AES.Host.Environment env, string DID)
			: base(env, DID)
		{
			UpdateCommands();
			IsAutoUpdateEnabled = true;
			IsInScopeHierarchy = false;

			_scopeBinding =
				Settings__Widgets__List.Instance.Default_SelectionScopeBinding;
		}

		// Enables or disables context commands to match the given set, which may be null.
		private void UpdateCommandsState(Set set)
		{
			// Only a DateTime-typed dimensionality whose time dimension reports date-time members
			// enables the two date-time switch commands.
			bool hasDateTimeMembers =
				set != null &&
				set.Dimensionality.DimensionType == DimensionTypes.DateTime &&
				(set.Dimensionality as ITimeDimension).HasDateTimeMembers;

			base.UpdateCommandState("Combo_SwitchToDatetime", hasDateTimeMembers);
			base.UpdateCommandState("Combo_SwitchToDatetimeRange", hasDateTimeMembers);
            base.UpdateCommandState("IntelliApp_RefreshElement", set != null);
            
			// The total toggle is offered only for a bound set that is not a measure.
			base.UpdateCommandState(
				"Combo_ShowTotal",
				set != null && (set.Dimensionality.DimensionType != DimensionTypes.Measure));
            
			base.UpdateCommandState("Widget_CopyDataToClipboard", set != null);
        }

		/// <summary>
		/// <para>
		/// Auto selection for fresh model -
		/// <list type="bullet">
		///		<item>If total is shown and the auto selection type is
		///						<see cref="AutoSelectionType.FirstMember"/> then the all members set is chosen.</item>
		///		<item>If the auto selection type is set to <see cref="AutoSelectionType.LastMember"/>
		///						then the last member in the set is chosen, and if the auto selection type is set
		///						to <see cref="AutoSelectionType.FirstMember"/> then the first one.</item>
		///		<item>If nothing could be chosen and there is no current selection
		///						then null is returned.</item>
		///	</list>
		/// </para>
		/// </summary>
		/// <returns>
		/// Returns an instance of <see cref="AssignableDictionary"/>
		/// which contains a default selection (if exists).
		/// </returns>
		private AssignableDictionary GetDefaultSelection()
		{
			// Returns null when there is no usable set. Otherwise it returns a dictionary that
			// holds at most one item.
			Set set = Set;

			if (set == null || set.Dimensionality == null)
			{
				return null;
			}
			AssignableDictionary ret = new AssignableDictionary();

			IAssignable selection = null;

			// None never picks anything. The result then depends only on whether a selection
			// already exists.
			if (_autoSelectionType == AutoSelectionType.None)
				selection = null;

			else if (ShowTotal && _total != null && _autoSelectionType == AutoSelectionType.FirstMember)
				selection = SetTools.CreateAllMembersSet(Set.Dimensionality);

			else if (set.Members != null && set.Members.Parameters[0].IsAssigned)
			{
				// For fetched members [A, B, C], FirstMember picks A and LastMember picks C.
				if (_autoSelectionType == AutoSelectionType.FirstMember)
					selection = set.Members.Parameters[0].Value[0];
				else
					selection = set.Members.Parameters[0].Value[set.Members.Parameters[0].Value.Count - 1];
			}

			// Nothing was picked and nothing is selected, so null is returned. If a selection does
			// exist, an empty dictionary is returned instead, and assigning it clears that
			// selection.
			if (selection == null)
			{
				if (oCurrentSelction == null || oCurrentSelction.Count == 0)
                    return null;
			}

			if (selection != null) 
                ret.Add(selection);

			return ret;
		}

		// Rebuilds _total from scratch. A missing set leaves it null.
		private void UpdateTotal()
		{
			_total = null;

			Set set = this.Set;

			if (set == null) return ;

			// Fetched members are used only while the query is not in an error state and members
			// are assigned. Otherwise the aggregate covers the set's whole slicer.
			if (!_isInQueryErrorState && set.HasMembers && set.Members.Parameters[0].IsAssigned)
			{
				// Inside this branch the first two tests are already false. The slicer is
				// therefore aggregated only for a dimension set with no background data, and the
				// fetched members are aggregated in every other case.
				if (
					!set.HasMembers ||
					!set.Members.Parameters[0].IsAssigned ||
					(set.IsDimension && !this.oInputs[PanelType.DynamicScope].HasData)
				)
				{
                    this._total = (set.Slicer.DeepClone(true) as ISlicer).Aggregate(set.Caption);
				}
				else
					this._total = (set.Members.DeepClone(true) as MemberSlicer).Aggregate(set.Caption);
			}
			else
				this._total = (set.Slicer.DeepClone(true) as ISlicer).Aggregate(set.Caption);
		}

		// Stores the type and reflects it in the two toggle commands. Both commands read false for
		// None.
		internal void UpdateAutoSelectionType(AutoSelectionType type, bool updateSelection)
		{
			_autoSelectionType = type;

			UpdateStateCommand(
				"Combo_AutoSelectFirstMember",
				_autoSelectionType == AutoSelectionType.FirstMember);

			UpdateStateCommand(
				"Combo_AutoSelectLastMember",
				_autoSelectionType == AutoSelectionType.LastMember);

			// When requested, the default selection is recomputed for the new type and the element
			// is refreshed.
			if (updateSelection)
			{
				CurrentSelection = GetDefaultSelection();
				this.CreateContextCommand("Element_Refresh").Execute();
			}
		}

		// Restores state after loading. A missing inputs object is replaced by an empty one, so
		// Set can be read afterwards.
		internal void InitFromDeserialization(
			WidgetInputs inputs, AssignableDictionary currentSelection, bool totalSelected)
		{
			if (inputs == null)
				inputs = new WidgetInputs(this, PanelType.Background);

			oInputs = inputs;
			oCurrentSelction = currentSelection;

			// The dimension list is rebuilt from the restored set rather than loaded.
			oDimensions = new DimensionDictionary(1);

			Set set = Set;

			if (set != null)
            {
				oDimensions.Add(set.Dimensionality);
            }

            // The total is recomputed before the selection is examined, so commands and the total
            // match the restored set.
            UpdateTotal();

			if (oCurrentSelction != null)
			{
				// A restored single aggregation member outside the measure dimension is moved into
				// a fresh dictionary on its own.
				if (oCurrentSelction.Count == 1)
				{
					CalculatedMember total = oCurrentSelction[0] as CalculatedMember;

                    if (total != null &&
                        total.IsAggregation &&
                        total.AggregatedSlicer != null &&
                        total.ParentDimension.DimensionType != DimensionTypes.Measure)
					{
						oCurrentSelction = new AssignableDictionary();
						oCurrentSelction.Add(total);
					}
				}
			}
			UpdateCommandsState(set);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the text search type.
		/// </summary>
		public TextSearchType SearchType
		{
			get { return _searchType; }
			set { base.UpdateOnChangeAndRaise(ref _searchType, value, () => SearchType); }
		}

		/// <summary>
		/// Gets the <see cref="Tooltip"/> element that is used as a mouse over hint.
		/// </summary>
		public string Tooltip
		{
			get { return _tooltip; }
			// Null is stored as an empty string, so the getter never returns null. An unchanged
			// value raises no notification.
			set
			{
				if (value == null)
					value = string.Empty;

				if (_tooltip == value)
					return;

				_tooltip = value;
				RaisePropertyChanged("Tooltip");
			}
		}

		/// <summary>
		/// Gets/Sets the selection scope binding behavior.
		/// </summary>
		public ScopeBindings ScopeBinding
		{
			get { return _scopeBinding; }
			set
			{
				// Notification is raised only on an actual change.
				if (_scopeBinding == value)
					return;

				_scopeBinding = value;
				RaisePropertyChanged("ScopeBinding");
			}
		}

		/// <summary>
		/// Gets/Sets the scope hierarchy flag.
		/// </summary>
		public bool IsInScopeHierarchy
		{
			get { return _isInScopeHierarchy; }
			set
			{
				if (_isInScopeHierarchy == value)
					return;

				_isInScopeHierarchy = value;
				RaisePropertyChanged("IsInScopeHierarchy");
			}
		}

		/// <summary>
		/// Gets if the associated set is measures dimension.
		/// </summary>
		public bool IsMeasures
		{
			get
			{
				Set set = Set;
				return set != null &&
					   set.Dimensionality != null &&
					   Set.Dimensionality.DimensionType == DimensionTypes.Measure;
			}
		}

		public bool IsEmpty
		{
			// True while no set is bound. Like Set, this throws if the inputs are missing.
			get { return Set == null; }
		}

		public bool IsTotalSelected
		{
			// True for exactly one selected CalculatedMember outside the measure dimension. The
			// member is not compared with _total, so any such calculated member counts as the
			// total.
			get
			{
				return (Inputs != null &&
						Set != null &&
						oCurrentSelction != null && oCurrentSelction.Count == 1 &&
						oCurrentSelction[0] is CalculatedMember
						&& (oCurrentSelction[0] as CalculatedMember).ParentDimension.DimensionType != DimensionTypes.Measure);
			}
		}

		public CalculatedMember Total
		{
			get { return _total; }
		}

		/// <summary>
		/// Gets or sets the visibility state of the drop down arrow.
		/// </summary>
		public bool IsDropdownArrowVisible
		{
			get { return _isDropdownArrowVisible; }
			internal set
			{
				// The value is mirrored into the command state only. No property-changed event is
				// raised.
				_isDropdownArrowVisible = value;
				UpdateStateCommand("Combo_ShowDropDownArrow", value);
			}
		}

		public bool AllowDrill
		{
			get { return _allowDrill; }
			internal set
			{
				_allowDrill = value;
				UpdateStateCommand("Combo_AllowDrill", value);
			}
		}

		/// <summary>
		/// Gets or sets the visibility state of <see cref="P:Total"/> member selection.
		/// </summary>
		public bool ShowTotal
		{
			get { return _showTotal; }
			// Hiding the total while it is selected falls back to the default selection. Because
			// _showTotal is already false at that point, GetDefaultSelection skips the total
			// branch.
			internal set
			{
				_showTotal = value;
				UpdateStateCommand("Combo_ShowTotal", value);

				if (value == false && IsTotalSelected)
				{
					CurrentSelection = GetDefaultSelection();
				}
			}
		}

		/// <summary>
		/// Gets or sets the selection option for the widget whether
		/// it supports single or multiple selections.
		/// </summary>
		public ComboType ComboType
		{
			get { return oComboType; }
			// The selection is not trimmed here. Trimming to one item happens when
			// UpdateComboToSingleSelectionCommand finishes, in OnCommandExecutionFinished.
			internal set
			{
				oComboType = value;
				UpdateStateCommand(
					"UpdateComboToSingleSelection",
					oComboType == ComboType.SingleSelection);

				UpdateStateCommand(
					"UpdateComboToMultiSelection",
					oComboType == ComboType.MultiSelection);
			}
		}

		/// <summary>
		/// Gets or sets the auto selection argument on the widget initiation.
		/// </summary>
		public AutoSelectionType AutoselectionType
		{
			get { return _autoSelectionType; }
			// Every assignment recomputes the default selection and refreshes, even when the value
			// is unchanged.
			internal set { UpdateAutoSelectionType(value, true); }
		}

		/// <summary>
		/// Gets the input that is associated with the widget.
		/// </summary>
		public WidgetInputs Inputs
		{
			get { return oInputs; }
		}

		#endregion

		#region Commnad's Events

		// Copies the fetched member values as CSV. It does nothing when there is no set or the
		// query has not filled members.
		public virtual void CommandExecutionFinished_CopyWidgetDataToClipboard(CopyWidgetDataToClipboard command, CommandEventArgs e)
		{
			if (Set == null || !Set.HasMembers || !Set.Members.Parameters[0].IsAssigned)
			{
				return;
			}

			CopyWidgetDataToClipboard.CopyCsvToClipboard(Set.Members.Parameters[0].Value.AsReadOnlyDictionary);
		}

		// Replaces the selection with its complement among the set's members and sends it through
		// UpdateMemberSelection.
		public void InvertSelection()
		{
			if (Set == null)
				return;

			if (Set.Members == null)
				return;

			// Works only once the "Members Of The Same Dimension" parameter of the members slicer
			// is assigned.
			if (!Set.Members.Parameters["Members Of The Same Dimension"].IsAssigned)
				return;

			AssignableDictionary changeSelection = null;

			// When the total is selected, changeSelection stays null and the update command runs
			// with null.
			if (!IsTotalSelected)
			{
				// An empty selection inverts to the total, provided the total is shown and exists.
				if ((CurrentSelection == null || CurrentSelection.Count == 0) && ShowTotal && _total != null)
				{
					changeSelection = new AssignableDictionary();
					changeSelection.Add(_total);
				}
				else
				{
					changeSelection = new AssignableDictionary();

					// For members [A, B, C, D] with B selected, the complement is [A, C, D]. If no
					// total is available and nothing is selected, every member is included.
					foreach (IMemberExpression member in Set.Members.Parameters["Members Of The Same Dimension"].Value.OfType<IMemberExpression>())
					{
						if (CurrentSelection == null || !CurrentSelection.Contains(member.UniqueID))
						{
							changeSelection.Add(member);
						}
					}
					// A complement of more than one member in single-selection mode first switches
					// the combo to multi-selection, so the full inverse can be kept.
					if (this.ComboType == ComboType.SingleSelection && changeSelection.Count > 1)
					{
						UpdateComboToMultiSelectionCommand cmd = 
                            (UpdateComboToMultiSelectionCommand)this.CreateContextCommand("UpdateComboToMultiSelection");
						cmd.State = true;
						cmd.Execute();
					}
				}
			}

			UpdateMemberSelectionCommand cmd2 =
                (UpdateMemberSelectionCommand)this.CreateContextCommand("UpdateMemberSelection");
			cmd2.Execute(changeSelection);
		}

		/// <exclude/>
		public void SelectMembers(IEnumerable<IMember> members, bool refresh)
		{
			if (members == null || members.Count() == 0)
			{
				oCurrentSelction = null;
			}
			else
			{
				oCurrentSelction = new AssignableDictionary(members.Cast<IAssignable>());
			}

			ChangeWidgetDataCommand cmd =
				Root.IntelliApp.CreateContextCommand("ChangeWidgetData") as ChangeWidgetDataCommand;
			cmd.AutoRefresh = refresh;
			cmd.Execute(this);
		}

		/// <exclude/>
		public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
		{
			// Reacts to finished commands before handing them to the base class.
			if (source is UpdateComboToSingleSelectionCommand)
			{
				if (oComboType == ComboType.SingleSelection &&
					oCurrentSelction != null &&
					oCurrentSelction.Count > 0)
				{
					// In single-selection mode, every item after the first is removed. For [A, B,
					// C] the result is [A].
					bool wasChanged = oCurrentSelction.Count > 1;

					while (oCurrentSelction.Count > 1)
					{
						oCurrentSelction.RemoveAt(1);
					}

					this.CreateContextCommand("Element_Refresh").Execute();

					// The trimmed dictionary is reassigned so that ChangeWidgetData runs, but only
					// when something was actually removed.
					if (wasChanged)
						CurrentSelection = oCurrentSelction;
				}
			}
			else if (source is ShowTotalCommand)
			{
				// Unlike IsTotalSelected, this compares the selected item with _total by
				// reference.
				if (ShowTotal == false &&
					oCurrentSelction != null &&
					oCurrentSelction.Count == 1 &&
					oCurrentSelction[0] == _total)
				{
					CurrentSelection = GetDefaultSelection();
					this.CreateContextCommand("Element_Refresh").Execute();
				}
			}
			else if (source is OutgoingRelationsChanged)
			{
				_hasOutgoingRelations = null;
			}
			else if (source is RenameDocumentCommand && Set != null)
			{
				Set.Caption = this.Title;
				this.Execute<WidgetMetadataChangedCommand>();
			}
			base.OnCommandExecutionFinished(source, e);
		}

		#endregion


		#region ISetConsumer Members

		/// <exclude/>
		public override void SetElementData(object data)
		{
			// Only Set instances are accepted. Any other type raises ArgumentException, and the
			// accepted set goes through the Set setter.
			if (!(data is Set))
			{
				throw new ArgumentException("Expecting Set object, got " + data.GetType().ToString());
			}
			Set = data as Set;
		}


		/// <exclude/>
		public bool AutoRefreshOnSetAssignment
		{
			// Always true for this widget.
			get { return true; }
		}

		/// <exclude/>
		public Set Set
		{
			get
			{
				if (oInputs == null)
				{
					throw new InvalidOperationException("Document not intialized properly!");
				}
				// The bound set is the first item of the StaticScope static input, or null when
				// that input is empty.
				return oInputs[PanelType.StaticScope].StaticInput.Data.IsEmpty ? null : oInputs[PanelType.StaticScope].StaticInput.Data[0];
			}
			set
			{
				if (oInputs == null)
				{
					throw new InvalidOperationException("Document not intialized properly!");
				}
				bool hasSet = (value != null);
				if (oInputs[PanelType.StaticScope].HasStaticInput)
				{
					// When replacing a set with null, or with a set of different dimensionality,
					// the widget's outgoing relations are cleared without undo. A set of the same
					// dimensionality keeps them.
					if (!hasSet || !(oInputs[PanelType.StaticScope].StaticInput.Data[0].Dimensionality).Equals(value.Dimensionality))
					{
						ClearWidgetOutgoingRelationsCommand cmdClearInput =
							Root.IntelliApp.CreateContextCommand("IntelliApp.ClearWidgetOutgoingRelations") as
							ClearWidgetOutgoingRelationsCommand;
						cmdClearInput.SupportUndo = false;
						cmdClearInput.Execute(this.DID);
					}
				}

				// All dimension, input and data-source state is reset before the new set, if any,
				// is stored.
				oDimensions.Clear();
				oInputs[PanelType.StaticScope].StaticInput.Data.Clear();
				DataSourceDID = string.Empty;

				UpdateCommandsState(value);

				if (hasSet)
				{
					// A slicer holding only the single All member is rewritten as the descendants
					// at the dimension's last level. This makes the query return leaf members
					// rather than the All member.
					if (value.Slicer is MemberSlicer
						&& (value.Slicer as MemberSlicer).IsSingleAllMember)
					{
						AllMember allMember = ((value.Slicer as IParameterized).Parameters["Members Of The Same Dimension"].Value.AsIAssignable as AllMember);
						value.Update(DescendantsSlicer.Create(allMember.ParentDimension.LastLevel));
					}

					// The document takes the set's caption as its title, without undo.
					RenameDocumentCommand cmdRename = this.CreateContextCommand("Document_Rename") as RenameDocumentCommand;
					cmdRename.SupportUndo = false;
					cmdRename.Execute(value.Caption, true);

					// Measures never offer a total entry.
					if (value.Dimensionality.DimensionType == DimensionTypes.Measure)
						ShowTotal = false;

					oInputs[PanelType.StaticScope].StaticInput.Data.Add(value);
					oDimensions.Add(value.Dimensionality);
					oDataSourceDID = value.ParentDataSource.Tag;

					// Measure sets also run IntelliApp.EndUpdate. Their Query is null, so no query
					// is built for them.
					if (Set.Dimensionality.DimensionType == DimensionTypes.Measure)
						this.CreateContextCommand("IntelliApp.EndUpdate").Execute();


					// With a new set the selection is left as it is. It is reconciled later, when
					// UpdateQueriable receives the members.
					_forceNextAutoSelectionOnQueryResult = true;
				}
				else
				{
					// Unbinding clears the selection and the total, then refreshes the element.
					oCurrentSelction = null;

					UpdateTotal();
					this.CreateContextCommand("Element_Refresh").Execute();
				}

                this.CreateContextCommand("IntelliApp_WidgetMetadatChanged").Execute();
			}
		}


		/// <summary>
		/// Gets and set the <see cref="AssignableDictionary"/>
		/// on the combo that represents the current selection status.
		/// </summary>
		public AssignableDictionary CurrentSelection
		{
			get { return oCurrentSelction; }
			// Assigning null over null is ignored. Any other assignment, even of the same
			// dictionary, stores the value and runs ChangeWidgetData for this document.
			set
			{
				if (value == null && oCurrentSelction == null)
					return;

				oCurrentSelction = value;
				ChangeWidgetDataCommand cmd =
					Root.IntelliApp.CreateContextCommand("ChangeWidgetData") as ChangeWidgetDataCommand;
				cmd.Execute(this);
			}
		}

		/// <exclude/>
		public string DataSourceDID
		{
			get { return oDataSourceDID; }
			set { oDataSourceDID = value; }
		}

		/// <exclude/>
		public bool Enabled
		{
			// The setter ignores its value. The getter is false only for a null tag; an empty tag
			// still asks the data source for its connection state.
			get
			{
				if (oDataSourceDID == null)
				{
					return false;
				}
				return this.DataSourceDocument.IsConnected;
			}
			set { }
		}

		/// <exclude/>
		public DataSourceDocument DataSourceDocument
		{
			// Looked up from the information source manager on every read.
			get { return InformationSourceManagerDocument.GetManager().GetDataSource(this); }
		}

		/// <exclude/>
		public IAssignableEnumerator AssignablesEnumerator
		{
			get { return oInputs.AssignableEnumerator; }
		}

		/// <exclude/>
		public bool IsAutoUpdateEnabled
		{
			get;
			set;
		}

		/// <exclude/>
		public bool SetSelection(SelectionChangedSources source, IntelliValue value, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
		{
			if (Set == null)
			{
				return false;
			}

			if (!Set.HasMembers)
			{
				return false;
			}

			bool selectionHasChanged = false;
			// A null, empty, EmptySet or dimension value means "select everything".
			if (value.ValueAsTuple == null
				|| value.ValueAsTuple.IsEmpty
				|| value.ValueAsTuple[0] is EmptySet
				|| value.ValueAsTuple[0].IsDimension
				)
			{
				// This counts as a change unless the selection is already a single dimension set.
				// Measures then select a deep clone of the total, while other dimensions select
				// the all-members set.
				selectionHasChanged = (oCurrentSelction == null
									   || oCurrentSelction.Count == 0
									   || !(oCurrentSelction[0] is Set)
									   || !(oCurrentSelction[0] as Set).IsDimension);
				oCurrentSelction = new AssignableDictionary();

				if (Set.Dimensionality.DimensionType == DimensionTypes.Measure)
				{
					if (_total == null)
						UpdateTotal();

					oCurrentSelction.Add(_total.DeepClone(true));
				}
				else
				{
					oCurrentSelction.Add(SetTools.CreateAllMembersSet(Set.Dimensionality));
				}
			}
			else
			{
				// The incoming tuple is compared with the current value, not with oCurrentSelction
				// directly.
				selectionHasChanged = !AssignableTools.IsEqual(CurrentValue.ValueAsTuple, value.ValueAsTuple);
				if (selectionHasChanged)
				{
					// An incoming item without members, such as a calculated member, is stored as
					// a deep clone on its own.
					if (value.ValueAsTuple[0].Members == null)
					{
						oCurrentSelction = new AssignableDictionary();
						oCurrentSelction.Add(value.ValueAsTuple[0].DeepClone());
					}
					else
					{
						// Keeps only incoming members that the set actually fetched. With fetched
						// [A, B, C] and incoming [B, D, C], sel is [B, C]. Single selection with
						// LastMember keeps C, with FirstMember keeps B, and multi-selection keeps
						// both.
						ParameterValue pvalue = Set.Members.Parameters[0].Value;

						IAssignable[] sel =
							((value.ValueAsTuple[0] as Set).Members.Parameters[0].Value.Where(
								a => pvalue.ContainsUniqueId(a.UniqueID))).ToArray();

						if (sel.Length == 0)
						{
							oCurrentSelction = null;
						}
						else if (ComboType == ComboType.SingleSelection)
						{
							if (AutoselectionType == AutoSelectionType.LastMember)
								oCurrentSelction = new AssignableDictionary(new IAssignable[] { sel[sel.Length - 1] });
							else
								oCurrentSelction = new AssignableDictionary(sel.Take(1));
						}
						else
						{
							oCurrentSelction = new AssignableDictionary(sel);
						}
					}
				}

				// If nothing usable is left, the selection falls back to the all-members set. This
				// can happen without being reported as a change.
				if (oCurrentSelction == null || oCurrentSelction.Count == 0)
				{
					oCurrentSelction = new AssignableDictionary();
					oCurrentSelction.Add(SetTools.CreateAllMembersSet(Set.Dimensionality));
				}
			}

			// A change refreshes the element, propagates through the query manager with the
			// caller's flags, and marks the document dirty.
			if (selectionHasChanged)
			{
				(this.CreateContextCommand("Element_Refresh")).Execute();
				Root.IntelliApp.QueryManager.ChangeWidgetsData(this, updateOutgoingWidgets, updateScopeHierarchy, refresh);
				IsDirty = true;
			}

			return selectionHasChanged;
		}

		/// <exclude/>
		public bool ClearSelection(SelectionChangedSources source, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
		{
			// Resets to the same "everything" selection as SetSelection, but needs only a bound
			// set, not fetched members.
			if (Set == null)
			{
				return false;
			}

			bool selectionHasChanged = (oCurrentSelction == null || oCurrentSelction.Count == 0 || !(oCurrentSelction[0] is Set) || !(oCurrentSelction[0] as Set).IsDimension);
			oCurrentSelction = new AssignableDictionary();

			if (Set.Dimensionality.DimensionType == DimensionTypes.Measure)
			{
				if (_total == null)
					UpdateTotal();

				oCurrentSelction.Add(_total.DeepClone(true));
			}
			else
			{
				oCurrentSelction.Add(SetTools.CreateAllMembersSet(Set.Dimensionality));
			}

			if (selectionHasChanged)
			{
				(this.CreateContextCommand("Element_Refresh")).Execute();
				Root.IntelliApp.QueryManager.ChangeWidgetsData(this, updateOutgoingWidgets, updateScopeHierarchy, refresh);
			}

			if (selectionHasChanged)
			{
				IsDirty = true;
			}

			return selectionHasChanged;
		}

		/// <summary>
		/// Gets the current value of the widget.
		/// </summary>
		public IntelliValue CurrentValue
		{
			get
			{
				// Builds the value that other widgets receive. It is null after disposal, and also
				// without inputs, a set or a data-source tag.
				if (Disposed)
					return null;

				if (oInputs == null ||
					Set == null ||
				    string.IsNullOrEmpty(DataSourceDID))
				{
					return null;
				}

				SetCollection sets = new SetCollection();

				if (oCurrentSelction != null && oCurrentSelction.Count > 0)
				{
					// A selected set, such as the all-members set, is passed on as a deep clone.
					if (oCurrentSelction[0] is Set)
					{
						sets.Add(oCurrentSelction[0].DeepClone(true) as Set);
					}
					else
					{
						if (_total != null)
						{
							// A measure CalculatedMember whose aggregated slicer has the same
							// UniqueID as the fetched members is also treated as the total.
							if (IsTotalSelected ||
								(Set.Dimensionality.DimensionType == DimensionTypes.Measure &&
								oCurrentSelction[0] is CalculatedMember &&
								(oCurrentSelction[0] as CalculatedMember).AggregatedSlicer != null &&
								(oCurrentSelction[0] as CalculatedMember).AggregatedSlicer.UniqueID == Set.Members.UniqueID))
							{
								// The total becomes a concrete set. For measures and for a
								// filtered background it is the fetched members. With no
								// background data, or an all background, it is a clone of the
								// bound set that carries its caption.
								if (Set.Dimensionality.DimensionType == DimensionTypes.Measure)
								{
									sets.Add(new Set(this.Set.Members));
								}
								else if (!oInputs[PanelType.DynamicScope].HasData || oInputs[PanelType.DynamicScope].IsAll())
								{
									Set set = Set.Clone();
									set.Caption = set.Slicer.Caption = Set.Caption;
									sets.Add(set);
								}
								else 
								{
									sets.Add(new Set(this.Set.Members));
								}
							}
							else
							{
								// Ordinary selected members are wrapped into one set.
								sets.Add(new Set(oCurrentSelction as IAssignableEnumerator));
							}
						}
						else
						{
							sets.Add(new Set(oCurrentSelction as IAssignableEnumerator));
						}
					}
				}
				else if (Set != null && Set.Members != null && !Set.Members.Parameters[0].IsAssigned)
				{
					sets.Add(new EmptySet(Set.Dimensionality));
				}
				else if (
                    Set != null &&
                    Set.Members != null &&
                    Set.Dimensionality.DimensionType == DimensionTypes.Measure)
				{
					// With no selection, a measure falls back to all fetched measures and any
					// other dimension falls back to the all-members set.
					sets.Add(new Set(this.Set.Members));
				}
				else if (Set != null)
				{
					sets.Add(SetTools.CreateAllMembersSet(Set.Dimensionality));
				}
				return new IntelliValue(this, sets);
			}
		}

		/// <exclude/>
		public IntelliValueType SelectionType
		{
			get
			{
				return IntelliValueType.DataSelection;
			}
		}
		#endregion

		#region IQueriable Members

		/// <exclude/>
		public bool InQueryErrorState
		{
			get { return _isInQueryErrorState; }
			set { _isInQueryErrorState = value; }
		}

		/// <exclude/>
		public virtual IQuery Query
		{
			get
			{
				// Reading Query clears the set's scope each time, even when null is returned.
				Set set = Set;
                if (set != null)
                    set.Scope.Clear();

				// Measures, and sets without dimensionality, produce no query.
				if (set == null || set.Dimensionality == null ||
					set.Dimensionality.DimensionType == DimensionTypes.Measure)
				{
					return null;
				}

				// The set's slicer forms the single rows section, and the background inputs become
				// the query scope.
				Query query = new Query(DataSourceDocument.DataSource);
				query.Rows.Add(new QuerySection(new ISlicer[] { set.Slicer }));
				query.Scope.AddRange(Inputs[PanelType.DynamicScope].DataAsSlicers);

				return query;
			}
		}

		// Lazily yields the last foreground member of each row, skipping rows that have none. A
		// row whose foreground holds two members yields the second.
		IEnumerable<IMemberExpression> IterateReader(Prism.Libraries.QuestionComposition.UalClient.IUalDataReader reader)
		{
			while (reader.Read())
			{
				if (reader.ForegroundMembers.Length > 0)
				{
					yield return reader.ForegroundMembers[reader.ForegroundMembers.Length - 1];
				}
			}
		}

		/// <exclude/>
		public void UpdateQueriable(IIntelliQuery queryResult, QLib.UalClient.QueryResult result)
		{
			Set set = Set;
			MemberSlicer members = null;

			if (result.ResultObj is Prism.Libraries.QuestionComposition.UalClient.IUalDataReader)
			{
				members = MemberSlicer.CreateFromList(
					IterateReader(result.ResultObj as Prism.Libraries.QuestionComposition.UalClient.IUalDataReader));
			}
			else
			{
				// A result that is not a data reader yields a member slicer over the last level,
				// built with no values from the rows.
				members = new MemberSlicer(Set.Dimensionality, new ILevel[] { Set.Dimensionality.LastLevel });
			}

			bool newMembersFound = members.Parameters[0].IsAssigned;
			MemberSlicer oldMembers = set.Members;

			bool oldHasMembers = (oldMembers != null && oldMembers.Parameters[0].IsAssigned);

			// This is compared before SetMembers overwrites the old members.
			bool membersHasChanged = !AssignableTools.IsEqual(oldMembers, members);

			// The members are replaced before UpdateTotal, so the total aggregates the new
			// members.
			set.SetMembers(members);

			bool selectionHasChanged = false;
			bool oldSelectionWasTotal = IsTotalSelected;
			// The selection is edited as a copy and committed at the end only if it changed.
			AssignableDictionary newSelection = new AssignableDictionary();

			if (oCurrentSelction != null)
				newSelection.AddRange(oCurrentSelction);

			UpdateTotal();

			// No members came back, so the selection becomes the all-members set.
			if (!newMembersFound)
			{
				newSelection = new AssignableDictionary();
				newSelection.Add(SetTools.CreateAllMembersSet(set.Dimensionality));
				selectionHasChanged = true;
			}
			else if (oldSelectionWasTotal)
			{
				// A total built over the old members is replaced by the new _total when the
				// members differ.
				if (membersHasChanged)
				{
					newSelection.Clear();
					newSelection.Add(_total);
					selectionHasChanged = true;
				}
			}
			else if (newSelection.Count == 1 && newSelection[0] is Set && (newSelection[0] as Set).IsDimension)
			{
				// An all-members selection is replaced by the default only on the first members to
				// arrive, and only if they differ.
				if (!oldHasMembers)
				{
					if (membersHasChanged)
					{
						newSelection = GetDefaultSelection();
						selectionHasChanged = true;
					}
				}
			}
			else
			{
				// Drops selected items that are no longer among the members. Selected [B, E] with
				// new members [A, B, C] leaves [B].
				for (int i = 0; i < newSelection.Count; )
				{
					if (set.Members != null && !set.Members.Parameters[0].Value.ContainsUniqueId(newSelection[i].UniqueID))
					{
						newSelection.RemoveAt(i);
						selectionHasChanged = true;
					}
					else
						i++;
				}
			}

			if (newMembersFound)
			{
				// If pruning emptied the selection, the default selection is used unless
				// auto-selection is None.
				if (newSelection == null || newSelection.Count == 0)
				{
					if (set.Members.Parameters[0].Value.Count > 0 && _autoSelectionType != AutoSelectionType.None)
					{
						newSelection = GetDefaultSelection();
						selectionHasChanged = true;
					}
				}
			}

			_forceNextAutoSelectionOnQueryResult = false;

			// Nothing is committed while ScopeContainerBehaviors reports a pending selection for
			// this widget.
			if (selectionHasChanged && !ScopeContainerBehaviors.HasPendingSelection(this))
			{
				if (!oldHasMembers)
				{
					// GetDefaultSelection can return null, so on the first arrival of members it
					// is retried here.
					if (newMembersFound && newSelection == null)
					{
						newSelection = GetDefaultSelection();
					}
				}
				// The assignment runs ChangeWidgetData. Assigning null over a null selection is
				// silently ignored.
				CurrentSelection = newSelection;
			}
		}

		#endregion

		#region ISelectionWidget Members

		/// <exclude/>
		public PropertyBag AttachedProperties
		{
			get
			{
				// Created on first access, so the getter never returns null.
				if (_attachedProperties == null)
				{
					_attachedProperties = new PropertyBag();
				}

				return _attachedProperties;
			}
		}

		public IWidget LinkedWidget
		{
			// This widget never reports a linked widget.
			get { return null; }
		}

		#endregion

		#region IDynamicInput Members

		/// <exclude/>
		public void UpdateInput(IntelliValue v, PanelType axis)
		{
			if (oInputs == null)
			{
				return;
			}
			// Stores the incoming tuple as dynamic input on the given axis. It then removes static
			// sets of the same dimensionalities, so the dynamic value takes their place.
			Inputs[axis].DynamicInput.UpdateInput(v.ValueAsTuple);

			if (Inputs[axis].HasStaticInput) // Remove any static inputs
			{
				for (int i = 0; i < v.ValueAsTuple.Count; ++i)
				{
					Inputs[axis].StaticInput.Data.RemoveSetsByDimensionality(v.ValueAsTuple[i].Dimensionality);
				}
			}
		}

		/// <exclude/>
		public void RemoveInputs(DimensionDictionary dims, PanelType axis)
		{
			if (oInputs == null)
			{
				return;
			}
			// Removes the dynamic input for each listed dimension on the axis.
			for (int i = 0; i < dims.Count; ++i)
			{
				Inputs[axis].DynamicInput.RemoveInput(dims[i]);
			}
		}

		/// <exclude/>
		public DimensionDictionary GetDimensions(PanelType axis)
		{
			if (oInputs == null)
			{
				// Returns an empty list instead of throwing when inputs are missing.
				return new DimensionDictionary(0); ;
			}
			return oInputs.GetDimensions(axis);
		}

		#endregion

		#region IPanelContained Members

		/// <exclude/>
		public WidgetPanel[] Panels
		{
			get
			{
				// Always returns two panels. Index 0, "Items", holds the bound set and takes
				// exactly one set. Index 1, "Background", lists the background sets and may be
				// empty.
				WidgetPanel[] ret = new WidgetPanel[2];
				ret[0] = new WidgetPanel(PanelType.RowsScope, "Items");

				ret[0].AcceptMultiElements = false;
				ret[0].CanBeEmpty = false;

				if (Set != null)
				{
					ret[0].AddSet(Set);
				}

				ret[1] = new WidgetPanel(PanelType.DynamicScope, "Background");
				ret[1].CanBeEmpty = true;
				ret[1].AcceptMultiElements = true;
				ret[1].Sets = Inputs[PanelType.DynamicScope].ReadOnlySetCollection.ToArrayList();

				return ret;
			}
			set
			{
				// Null clears the RowsScope and DynamicScope inputs and returns without
				// refreshing.
				if (value == null)
				{
					Inputs[PanelType.RowsScope].Clear();
					Inputs[PanelType.DynamicScope].Clear();

					return;
				}
				// Anything other than two non-null panels is rejected.
				if (value.Length != 2)
				{
					throw new ArgumentException("Expecting two WidgetPanel objects, got " + value.Length);
				}

				if (value[0] == null)
				{
					throw Exceptions.NullReference("RowsPanel");
				}
				if (value[1] == null)
				{
					throw Exceptions.NullReference("BackgroundPanel");
				}
				// Keyed by UniqueID, so a background panel listing the same set twice makes
				// Dictionary.Add throw.
				Dictionary<string, Set> sets = new Dictionary<string, Set>(value[1].Sets.Count);
				for (int i = 0; i < value[1].Sets.Count; ++i)
				{
					Set set = (Set)value[1].Sets[i];
					// A background set not already present in either the dynamic or the static
					// input is added as static input.
					if (!Inputs[PanelType.DynamicScope].DynamicInput.ContainsSet(set.UniqueID) &&
						!Inputs[PanelType.DynamicScope].StaticInput.ContainsSet(set.UniqueID))
					{
						Inputs[PanelType.DynamicScope].StaticInput.Data.Add(set);
					}
					sets.Add(set.UniqueID, set);
				}
				// Static and dynamic background sets missing from the panel are removed. If the
				// inputs hold [X, Y] and the panel lists [Y, Z], the result keeps Y and adds Z.
				int j = 0;
				for (; j < Inputs[PanelType.DynamicScope].StaticInput.Data.Count; )
				{
					Set set = Inputs[PanelType.DynamicScope].StaticInput.Data[j];
					if (!sets.ContainsKey(set.UniqueID))
					{
						Inputs[PanelType.DynamicScope].StaticInput.Data.RemoveAt(j);
					}
					else
					{
						++j;
					}
				}

                for (j = 0; j < Inputs[PanelType.DynamicScope].DynamicInput.Data.Count; )
                {
                    Set set = Inputs[PanelType.DynamicScope].DynamicInput.Data[j];
                    if (!sets.ContainsKey(set.UniqueID))
                    {
                        Inputs[PanelType.DynamicScope].DynamicInput.Data.RemoveAt(j);
                    }
                    else
                    {
                        ++j;
                    }
                }

                // The set is taken from the first item of panel 0, or cleared when that panel is
                // empty. Either way it goes through the Set setter.
                if (value[0].Sets.Count == 0)
                {
                    Set = null;
                }
                else
                {
                    Set = (Set)value[0].Sets[0];
                }

                // Refreshes with a data-source update but without a metadata update.
                RefreshCommand cmd = this.CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
                cmd.UpdatePrismMetadata = false;
                cmd.IsUpdatingDatasource = true;
                cmd.Execute();
			}
		}

		public IAnalyticalPanel Container
		{
			get { return this.Parent as IAnalyticalPanel; }
		}

		#endregion IPanelContained Members

		#region IThemeable Members

		public bool SupportBodyColorChanges
		{
			get { return true; }
		}

		public bool SupportFontChanges
		{
			get { return true; }
		}

		public bool SupportBorderChanges
		{
			get { return true; }
		}

		public ThemeBorderDef ContextedBorderDefinition
		{
			// Returns the border definition that the theme indexer resolves for the output border
			// and the context combo border.
			get { return Theme[ThemeBorderDefs.Output_Border, ThemeBorderDefs.ContextCombo_Border]; }
		}

		public ThemeColorDef ContextedBodyColorDefinition
		{
			get { return Theme.GetColorDef(ThemeBodyColorDefs.ContextCombo_BodyColor); }
		}

		public ThemeFontDef ContextedFontDefinition
		{
			get { return Theme.GetFontDef(ThemeFontDefs.ContextCombo_Font); }
		}

		public virtual void CreateCustomDefinitions(CustomDefinitions defs)
		{
		}

		public bool IsThemeRoot
		{
			get { return false; }
		}

		public IThemed ThemeRoot
		{
			get { return Parent as IThemed; }
		}

		public Theme Theme
		{
			get { return _theme; }
			// Null is accepted. Context commands are updated only for a non-null theme.
			set
			{
				_theme = value;
				if (_theme != null)
				{
					_theme.UpdateContextCommands();
				}
			}
		}

		public ThemeBodyColorDefs BodyColorDefs
		{
			get { return ThemeBodyColorDefs.ContextCombo_BodyColor; }
		}

		public ThemeBorderDefs BorderDefs
		{
			get { return ThemeBorderDefs.Output_Border; }
		}

		public ThemeFontDefs FontDefs
		{
			get { return ThemeFontDefs.ContextCombo_Font; }
		}

		#endregion IThemeable Members

		#region IPrismMetadataOwner Members

		// Applies refreshed metadata. A null args value throws, and items that are not sets are
		// skipped.
		public void UpdateMetadata(MetadataUpdateArgs args)
		{
			PrismNullArgumentException.VerifyNotNull(args, "args");

            for (int i = 0; i < args.UpdatedMetadata.Count; i++)
            {
                if (args.UpdatedMetadata[i] is Set)
                {
                    Set set = args.UpdatedMetadata[i] as Set;
                    // The matching static set is replaced and its caption becomes the document
                    // title, without undo. A matching dynamic input is updated in place instead.
                    if (this.oInputs[PanelType.StaticScope].StaticInput.ContainsSet(set.UniqueID))
                    {
                        this.oInputs[PanelType.StaticScope].StaticInput.Data.AddAndReplace(set);
                        RenameDocumentCommand cmdRename = this.CreateContextCommand("Document_Rename") as RenameDocumentCommand;
                        cmdRename.SupportUndo = false;
                        cmdRename.Execute(set.Caption);
                    }
                    else if (this.oInputs[PanelType.DynamicScope].DynamicInput.ContainsSet(set.UniqueID))
                    {
                        this.oInputs[PanelType.DynamicScope].DynamicInput.UpdateInput(set);
                    }
                }
            }

            // Metadata change is always announced. A re-query runs only when args asks for one.
            this.CreateContextCommand("IntelliApp_WidgetMetadatChanged").Execute();

            if (args.ExecuteQuery)
            {
                this.CreateContextCommand("IntelliApp_RefreshElement").Execute();
            }
		}

		#endregion
	}

	/// <summary>
	/// Checkbox shares the value 0 with MultiSelection, so the two cannot be told apart at run
	/// time.
	/// </summary>
	public enum ComboType
	{
		MultiSelection = 0,
		SingleSelection = 1,
		// The check-box combo of 001's combo migrator.
		Checkbox = MultiSelection
	}

	/// <summary>
	/// SingleCategory and SingleCardinalCategory share values with FirstMember and LastMember, so
	/// comparisons treat them as the same.
	/// </summary>
	public enum AutoSelectionType
	{
		None = 0,
		FirstMember = 1,
		LastMember = 2,
		// The auto-selection names of 001's combo migrator.
		SingleCategory = FirstMember,
		SingleCardinalCategory = LastMember
	}
}
