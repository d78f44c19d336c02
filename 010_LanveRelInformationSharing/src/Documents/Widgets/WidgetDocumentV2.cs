/*
 * Base document for widgets that builds their data model from class attributes and links each
 * widget to the IntelliApp at the root of its parent context. A widget created in code runs Init,
 * which makes a theme and, unless the type carries NotDataBoundAttribute, creates WidgetData, adds
 * panels, a query builder and a selection panel from attributes, and registers the widget. A
 * widget created from a stored id only registers, and HandleDeserializationEnd later reconciles
 * its loaded panels with the attributes. Attribute lookups are cached per concrete type in static
 * concurrent dictionaries, and most selection, scope and metadata members return neutral values
 * when data is absent.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Reflection;
using System.Xml.Linq;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Builders;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.MetadataRefresh;
using LanveRel.Repository;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Tools;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.UalClient;
using Convert = System.Convert;
using Environment = Prism.Runtime.AES.Host.Environment;


namespace LanveRel.InformationSharing.Documents.Widgets {
	public class WidgetDocumentV2 : ElementDocument, ICommandsManagedThemed, IThemed, IWidgetV2, ISelectionWidget, IWidget, IQueriable, IDatasourceConsumer, IPrismMetadataOwner {
		#region Static members

		/// <summary>
		/// Holds whether each concrete type is data-bound, so reflection over NotDataBoundAttribute
		/// runs once per type; the cache is shared across all instances and threads.
		/// </summary>
		private static readonly ConcurrentDictionary<Type, bool> dataBoundWidgets = new ConcurrentDictionary<Type, bool>();
		/// <summary>
		/// Per-type panel attributes, already sorted by Index, so panels are created and reconciled
		/// in the same order every time.
		/// </summary>
		private static readonly ConcurrentDictionary<Type, DataPanelAttribute[]> dataPanelAttributes = new ConcurrentDictionary<Type, DataPanelAttribute[]>();
		/// <summary>
		/// A null is cached for types without the attribute, so TryGetValue succeeds afterwards and
		/// the reflection lookup is not repeated.
		/// </summary>
		private static readonly ConcurrentDictionary<Type, QueryBuilderAttribute> queryBuilderAttributes = new ConcurrentDictionary<Type, QueryBuilderAttribute>();

		public const string DefaultXmlRoot = "WidgetDocumentV2";
		#endregion

		private String _tooltip = string.Empty;

		public WidgetDocumentV2(string title, IContext parent) : base(title, parent) { Init(); }
		public WidgetDocumentV2(IContext parent) : this(string.Empty, parent) { }
		
		/// <summary>
		/// Restoring constructor: it creates no theme, WidgetData or panels and only registers with
		/// the IntelliApp, so _data has to be assigned before HandleDeserializationEnd runs.
		/// </summary>
		public WidgetDocumentV2(Environment env, string did)
			: base(env, did) {
			InitFromSerialization();
		}

		public WidgetDocumentV2(IContext parent, string did)
			: base(parent, did) {
			InitFromSerialization();
		}

		protected virtual void Init() {
			_isInitializing = true;
			InitTheme();
			// WidgetData must exist before InitDataAttributes adds panels to it, and before
			// IsInScopeHierarchy is set, because that setter does nothing while _data is null.
			if (this.IsDataBound) {
				this.Data = new WidgetData(this);
				InitDataAttributes();
				// Parent is the PageDocument cast of the parent, so any other parent type yields
				// null and registration is skipped here; SetParent can register the widget later.
				AttachIntelliApp(this.Parent);
				((IQueriable)this).IsInScopeHierarchy = true;
			}
			_isInitializing = false;
		}

		protected virtual void InitFromSerialization() {
			_isInitializing = true;
			if (this.IsDataBound) {
				AttachIntelliApp(this.Parent);
			}
			_isInitializing = false;
		}

		#region Data members
		
		public bool IsDataBound {
			get {
				Boolean res;
				if (!dataBoundWidgets.TryGetValue(this.GetType(), out res)) {
					// GetType gives the runtime type, and inherit is true, so an attribute on the
					// class or on any base class counts. For example, a type marked NotDataBound
					// caches false, and Init then creates no WidgetData.
					res = this.GetType().GetCustomAttributes(typeof(NotDataBoundAttribute), true).Length == 0;
					dataBoundWidgets[this.GetType()] = res;
				}
				return res;
			}
		}

		/// <summary>
		/// Gets or sets the tooltip.
		/// </summary>
		/// <value>The tooltip.</value>
		public String Tooltip {
			get { return this._tooltip; }
			set {
				// Null is stored as the empty string, so setting null over an empty tooltip raises
				// no PropertyChanged.
				if (value == null) value = string.Empty;
				if (this._tooltip == value) return;
				this._tooltip = value;
				RaisePropertyChanged("Tooltip");
			}
		}

		private DataPanelAttribute[] GetDataPanelAttributes() {
			DataPanelAttribute[] res = null;
			if (!dataPanelAttributes.TryGetValue(this.GetType(), out res)) {
				// If two threads miss the cache at once, both compute the same sorted array and
				// the last write is kept.
				dataPanelAttributes[this.GetType()] = res = ((DataPanelAttribute[])this.GetType().GetCustomAttributes(typeof(DataPanelAttribute), true)).OrderBy(att => att.Index).ToArray();
			}
			return res;
		}

		private QueryBuilderAttribute GetQueryBuilderAttribute() {
			QueryBuilderAttribute res = null;
			if (!queryBuilderAttributes.TryGetValue(this.GetType(), out res)) {
				queryBuilderAttributes[this.GetType()] = res = Attribute.GetCustomAttribute(this.GetType(), typeof(QueryBuilderAttribute)) as QueryBuilderAttribute;
			}
			return res;
		}

		/// <summary>
		/// For each attribute-declared panel, a panel missing from the loaded data is created, and
		/// a present one has the attribute's set values reapplied, so those values win over stored
		/// ones. The query builder is then initialized with the attribute, which is null for types
		/// without one.
		/// </summary>
		internal protected virtual void HandleDeserializationEnd() {
			var atts = this.GetDataPanelAttributes();
			DataPanel pnl;
			foreach (DataPanelAttribute att in atts) {
				pnl = _data.Panels.TryGetValue(att.ID);
				if (pnl == null) {
					this.CreateDataPanel(att);
				}
				else {
					this.ApplyDataPanelAttributes(pnl, att);
				}
			}
			if (this._data != null && this._data.QueryBuilder != null) {
				_data.QueryBuilder.Init(this.GetQueryBuilderAttribute());
			}
		}

		/// <summary>
		/// Only values set on the attribute overwrite the panel: -1 item counts, PanelType.NONE and
		/// a null Parent all keep the panel's current value. For example, MinItems 1 with MaxItems
		/// -1 sets MinItems to 1 and leaves MaxItems as loaded.
		/// </summary>
		protected virtual DataPanel ApplyDataPanelAttributes(DataPanel panel, DataPanelAttribute att) {
			if (att.MinItems > -1) panel.MinItems = att.MinItems;
			if (att.MaxItems > -1) panel.MaxItems = att.MaxItems;
			if (att.TargetUalPanel != PanelType.NONE) panel.TargetUalPanel = att.TargetUalPanel;
			if (att.Parent != null) panel.Parent = att.Parent;

			// Synchronized panel names are copied only when both the attribute and the panel are
			// the measures types.
			if (att is MeasuresDataPanelAttribute && panel is MeasuresPanel) {
				((MeasuresPanel)panel).AutoSynchronizedPanelNames = ((MeasuresDataPanelAttribute)att).AutoSynchronizedPanelNames;
			}
			return panel;
		}

		protected virtual DataPanel CreateDataPanel(DataPanelAttribute att) {
			// All attribute values, -1 limits included, are passed to AttachPanel; nothing is
			// filtered as it is in ApplyDataPanelAttributes.
			DataPanel res = _data.AttachPanel(att.PanelType, att.ID, att.Group, att.MinItems, att.MaxItems, att.TargetUalPanel, att.Parent);
			if (att is MeasuresDataPanelAttribute && res is MeasuresPanel) {
				((MeasuresPanel)res).AutoSynchronizedPanelNames = ((MeasuresDataPanelAttribute)att).AutoSynchronizedPanelNames;
			}
			return res;
		}

		/// <summary>
		/// Expects _data to be set already, as Init does just before calling it. The order matters:
		/// the panels exist before the query builder is constructed over _data, and the selection
		/// panel is created before the scope binding is applied to it.
		/// </summary>
		public virtual void InitDataAttributes() {
			var atts = GetDataPanelAttributes();
			foreach (DataPanelAttribute att in atts) {
				CreateDataPanel(att);
			}

			QueryBuilderAttribute qatt = GetQueryBuilderAttribute();
			if (qatt != null) {
				// Activator passes _data as the only constructor argument, so the builder type
				// needs a constructor that accepts WidgetData.
				_data.QueryBuilder = (QueryBuilder)Activator.CreateInstance(qatt.QueryBuilderType, _data);
				_data.QueryBuilder.Init(qatt);
			}


			SelectionPanelAttribute satt = Attribute.GetCustomAttribute(this.GetType(), typeof(SelectionPanelAttribute)) as SelectionPanelAttribute;
			if (satt != null) {
				// The panel type needs a public parameterless constructor; NumericSelectionPanel
				// and TextSelectionPanel are created this way from the subclasses' attributes.
				_data.SelectionPanel = (SelectionPanelBase)Activator.CreateInstance(satt.PanelType);
			}

			// Unlike the other lookups, inherit is false here, so only an attribute declared on
			// the concrete type applies; the result is also not cached.
			var defaultScopeBindingAtt = Attribute.GetCustomAttribute(this.GetType(), typeof(DefaultScopeBindingAttribute), false) as DefaultScopeBindingAttribute;
			if (defaultScopeBindingAtt != null) {
				_data.SelectionPanel.ScopeBinding = defaultScopeBindingAtt.Binding;
			}
		}

		/// <summary>
		/// A null parent is ignored. A parent whose root is null, or is not an IIntelliApp, throws
		/// ArgumentException naming the widget type; otherwise the root's IntelliApp is kept and
		/// this widget is registered with it.
		/// </summary>
		protected virtual void AttachIntelliApp(IContext parent) {
			if (parent == null) return;
			IDocument root = parent.Root;
			if (root == null) throw new ArgumentException("Null Root when creating " + this.GetType().ToString());
			if (!(root is IIntelliApp)) throw new ArgumentException("Root isnt IIntelliApp when creating " + this.GetType().ToString());
			_intelliApp = (root as IIntelliApp).IntelliApp;
			_intelliApp.RegisterWidget(this);
		}

		public virtual void CommandExecutionFinished_EndUpdateCommand(EndUpdateCommand command, CommandEventArgs e) {
			if (this.View != null) {
				(this.View as IWidgetVisual).LoadResult();
			}
		}

		public override void AttachVisuals(Core.Visualization.Canvas.Interfaces.IElementVisual visual, Core.Visualization.Canvas.Interfaces.IElementHostVisual visualHost) {
			// LoadResult on the visual is called only after the base has attached the visual and
			// its host.
			TypeErrorException.CheckType<IWidgetVisual>(visual);
			base.AttachVisuals(visual, visualHost);
			(visual as IWidgetVisual).LoadResult();
		}

		#region ContextDocument Members

		public PageDocument Parent {
			get { return _parent as PageDocument; }
		}

		public override void SetParent(ContextDocument parent) {
			base.SetParent(parent);
			// The raw parent is passed rather than the PageDocument cast, so any context with an
			// IIntelliApp root works; each call with a non-null parent calls RegisterWidget again.
			if (_parent != null) AttachIntelliApp(parent);
		}

		#endregion

		#region IDocument Members

		public override void Dispose() {
			// Unregisters before dropping the reference so the IntelliApp no longer lists this
			// widget; with _data cleared, data-backed members then return their neutral values.
			if (_intelliApp != null) {
				_intelliApp.UnregisterWidget(this);
				_intelliApp = null;
			}
			_data = null;
			base.Dispose();
		}

		#endregion
		#endregion

		#region Theme Members

		private bool _isThemeDisabled;
		public virtual void CreateCustomDefinitions(CustomDefinitions defs) { }

		private bool _isThemeDefinitionLoaded;

		protected virtual void InitTheme() {
			_theme = new Theme(this);
			InitThemeContext();
		}

		/// <summary>
		/// Reads WidgetThemeAttribute once per instance, lazily on first access to any definition
		/// set or support flag; without the attribute, the fields keep their defaults.
		/// </summary>
		protected virtual void InitThemeAttributes() {
			if (this._isThemeDefinitionLoaded)
				return;
			this._isThemeDefinitionLoaded = true;
			WidgetThemeAttribute satt = Attribute.GetCustomAttribute(this.GetType(), typeof(WidgetThemeAttribute), true) as WidgetThemeAttribute;
			if (satt != null) {
				this._theme_fontDefs = satt.FontDefs;
				this._theme_bodyDefs = satt.BodyColorDefs;
				this._theme_borderDefs = satt.BorderDefs;

				this._theme_commandManaged_fontDefs = satt.SupportFontChanges;
				this._theme_commandManaged_bodyDefs = satt.SupportBodyColorChanges;
				this._theme_commandManaged_borderDefs = satt.SupportBorderChanges;
			}
		}

		public bool IsThemeRoot {
			get { return false; }
		}

		public IThemed ThemeRoot {
			// Null when the parent page does not implement IThemed.
			get { return this.Parent as IThemed; }
		}

		protected Theme _theme;

		public virtual Theme Theme {
			get { return this._theme; }
			// An assigned theme gets this widget as host and has its context commands refreshed;
			// assigning null only clears the field.
			set {
				_theme = value;
				if (this._theme != null) {
					this._theme.Host = this;
					_theme.UpdateContextCommands();
				}
			}
		}

		protected ThemeFontDefs _theme_fontDefs;
		protected ThemeBorderDefs _theme_borderDefs;
		protected ThemeBodyColorDefs _theme_bodyDefs;

		public ThemeBodyColorDefs BodyColorDefs {
			get {
				this.InitThemeAttributes();
				return this._theme_bodyDefs;
			}
		}

		public ThemeBorderDefs BorderDefs {
			get {
				this.InitThemeAttributes();
				return this._theme_borderDefs;
			}
		}

		public ThemeFontDefs FontDefs {
			get {
				this.InitThemeAttributes();
				return this._theme_fontDefs;
			}
		}

		protected bool _theme_commandManaged_bodyDefs, _theme_commandManaged_fontDefs, _theme_commandManaged_borderDefs;

		public virtual bool SupportBodyColorChanges {
			get {
				this.InitThemeAttributes();
				return _theme_commandManaged_bodyDefs;
			}
		}


		public virtual bool SupportFontChanges {
			get {
				this.InitThemeAttributes();
				return _theme_commandManaged_fontDefs;
			}
		}


		public virtual bool SupportBorderChanges {
			get {
				this.InitThemeAttributes();
				return _theme_commandManaged_borderDefs;
			}
		}

		protected ThemeBorderDef _theme_commandManaged_contextedBorder;
		protected ThemeColorDef _theme_commandManaged_contextedBody;
		protected ThemeFontDef _theme_commandManaged_contextedFont;

		public virtual ThemeBorderDef ContextedBorderDefinition {
			get {
				this.InitThemeAttributes();
				return this._theme_commandManaged_contextedBorder;
			}
			internal set {
				InitThemeAttributes();
				// Border commands are refreshed only when UpdateOnChangeAndRaise returns true, so
				// assigning the same definition triggers nothing more; the body and font setters
				// below follow the same rule.
				if (this.UpdateOnChangeAndRaise(ref this._theme_commandManaged_contextedBorder, value)) {
					this.Theme.UpdateContextedBorderCommands();
				}
			}
		}

		public virtual ThemeColorDef ContextedBodyColorDefinition {
			get {
				this.InitThemeAttributes();
				return this._theme_commandManaged_contextedBody;
			}
			internal set {
				InitThemeAttributes();
				if (this.UpdateOnChangeAndRaise(ref this._theme_commandManaged_contextedBody, value)) {
					this.Theme.UpdateContextedBodyCommands();
				}
			}
		}

		public virtual ThemeFontDef ContextedFontDefinition {
			get {
				this.InitThemeAttributes();
				return this._theme_commandManaged_contextedFont;
			}
			internal set {
				InitThemeAttributes();
				if (this.UpdateOnChangeAndRaise(ref this._theme_commandManaged_contextedFont, value)) {
					this.Theme.UpdateContextedFontCommands();
				}
			}
		}

		/// <summary>
		/// Updates the theme context commands, if a theme is set.
		/// </summary>
		protected internal virtual void InitThemeContext() {
			// The theme is null for widgets built by the restoring constructors, which never call
			// InitTheme.
			if (this.Theme == null) return;
			Theme.UpdateContextCommands();
		
		}

		
		#endregion

		#region WidgetDocumentV2 Members

		protected WidgetData _data;
		protected IntelliAppManagerDocument _intelliApp;

		public IntelliAppManagerDocument IntelliApp { get { return _intelliApp; } }
		public virtual WidgetData Data {
			get { return this._data; }
			set {
				// Null is rejected here, so _data returns to null only through Dispose.
				PrismNullArgumentException.VerifyNotNull(value, "Data");
				this._data = value;
			}
		}

		#region Serialization members

		public override void SetElementData(object data) { }

		#endregion
		#endregion

		#region IQueriable

		public bool IsInScopeHierarchy {
			get {
				// Without data, reads give false and writes are ignored without notification.
				if (this._data == null) return false;
				return this._data.IsInScopeHierarchy;
			}
			set {
				if (this._data == null) return;
				this._data.IsInScopeHierarchy = value;
				this.RaisePropertyChanged("IsInScopeHierarchy");
			}
		}

		void IQueriable.UpdateQueriable(IIntelliQuery queryResult, QueryResult result) {
			throw new NotImplementedException();
		}

		bool IQueriable.InQueryErrorState {
			get {
				if (this._data == null) return false;
				return this._data.IsInErrorState;
			}
			set {
			}
		}

		IQuery IQueriable.Query {
			get {
				return null;
			}
		}

		#endregion

		#region IDataContext members

		PropertyBag _attachedProperties;

		public PropertyBag AttachedProperties {
			get {
				// Created on first read, so callers never get null.
				if (this._attachedProperties == null) {
					this._attachedProperties = new PropertyBag();
				}
				return this._attachedProperties;
			}
		}

		#endregion

		#region IWidget members

		public virtual WidgetPanel[] Panels {
			get {
				if (this._data == null) return null;
				return this._data.Panels.oToOldPanels();
			}
			set { throw new NotImplementedException(); }
		}

		IWidget IWidget.LinkedWidget {
			get { return null; }
		}

		/// <summary>
		/// axis is treated as flags: each set bit copies dimensions from a fixed panel id into one
		/// dictionary (ROW from ROWS, COLUMN from COLUMNS, BY from BG, MEASURE from MEASURES). For
		/// example, ROW | MEASURE merges ROWS and MEASURES; missing panels are skipped, and with no
		/// data the dictionary is empty.
		/// </summary>
		DimensionDictionary IWidget.GetDimensions(PanelType axis) {
			if (this._data == null) return new DimensionDictionary(0);

			DataPanel pnl;
			DimensionDictionary dims = new DimensionDictionary();
			if ((axis & PanelType.ROW) == PanelType.ROW && _data.Panels.TryGetValue("ROWS", out pnl)) {
				pnl.CopyDimensions(dims);
			}
			if ((axis & PanelType.COLUMN) == PanelType.COLUMN && _data.Panels.TryGetValue("COLUMNS", out pnl)) {
				pnl.CopyDimensions(dims);
			}
			if ((axis & PanelType.BY) == PanelType.BY && _data.Panels.TryGetValue("BG", out pnl)) {
				pnl.CopyDimensions(dims);
			}
			if ((axis & PanelType.MEASURE) == PanelType.MEASURE && _data.Panels.TryGetValue("MEASURES", out pnl)) {
				pnl.CopyDimensions(dims);
			}
			return dims;
		}

		/// <summary>
		/// Replaces the by-group members on the dimensions of the incoming value with the value itself.
		/// </summary>
		/// <param name="v">IntelliValue that represents the new input value.</param>
		/// <param name="axis">The axis this input was set to.</param>
		public virtual void UpdateInput(IntelliValue v, PanelType axis) {
			// Widgets without a BG panel ignore input. Removal by the value's dimension keys must
			// run before AddRange, or the earlier members on those dimensions would remain next to
			// the new ones.
			BgPanel bg = Data.Panels.Get<BgPanel>("BG");
			if (bg == null) return;
			bg.Remove(v.ValueAsTuple.ToMapByDimensionality().Keys);
			bg.AddRange(v.ValueAsTuple.ToArray());
		}

		void IWidget.RemoveInputs(DimensionDictionary dims, PanelType axis) {
			BgPanel bg = Data.Panels.Get<BgPanel>("BG");
			if (bg != null) bg.Remove(dims);
		}

		#endregion

		#region ISelectionWidget Members

		/// <summary>
		/// The document is marked dirty only when the panel returns true; false is also returned
		/// when there is no data or no selection panel.
		/// </summary>
		public bool SetSelection(SelectionChangedSources source, IntelliValue value, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh) {
			if (this._data == null || this._data.SelectionPanel == null) return false;
			bool resdouble = this._data.SelectionPanel.SetSelection(source, value, updateOutgoingWidgets, updateScopeHierarchy, refresh);
			if (resdouble) this.IsDirty = true;
			return resdouble;
		}


		bool ISelectionWidget.ClearSelection(SelectionChangedSources source, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh) {
			if (this._data == null || this._data.SelectionPanel == null) return false;
			bool resdouble = this._data.SelectionPanel.ClearSelection(source, updateOutgoingWidgets, updateScopeHierarchy, refresh);
			if (resdouble) this.IsDirty = true;
			return resdouble;			
		}

		/// <summary>
		/// Gets/sets whether the selection panel updates automatically.
		/// </summary>
		public bool IsAutoUpdateEnabled {
			get { return this._data == null || this._data.SelectionPanel == null ? false : this._data.SelectionPanel.IsAutoUpdateEnabled; }
			set {
				if (this._data == null || this._data.SelectionPanel == null) return;
				this._data.SelectionPanel.IsAutoUpdateEnabled = value;
			}
		}

		public ScopeBindings ScopeBinding {
			get { return this._data == null || this._data.SelectionPanel == null ? ScopeBindings.None : this._data.SelectionPanel.ScopeBinding; }
			set {
				if (this._data == null || this._data.SelectionPanel == null) return;
				// Assigning the current binding again raises nothing; without a selection panel,
				// the getter gives ScopeBindings.None.
				if (this._data.SelectionPanel.ScopeBinding == value) return;
				this._data.SelectionPanel.ScopeBinding = value;
				this.RaisePropertyChanged("ScopeBinding");
			}
		}

		/// <summary>
		/// Gets the type of values the selection panel accepts.
		/// </summary>
		IntelliValueType ISelectionWidget.SelectionType {
			get { return this._data == null || this._data.SelectionPanel == null ? IntelliValueType.NONE : this._data.SelectionPanel.ValueType; }
		}

		/// <summary>
		/// Gets the current selection of the selection panel.
		/// </summary>
		IntelliValue ISelectionWidget.CurrentValue {
			get { return this._data == null || this._data.SelectionPanel == null ? null : this._data.SelectionPanel.Selection; }
		}
		#endregion

		#region IDatasourceConsumer

		public String DataSourceDID {
			get { return this._data == null ? null : this._data.DatasourceId; }
			set { }
		}

		bool IDatasourceConsumer.Enabled {
			get { return true; }
			set { }
		}

		DataSourceDocument IDatasourceConsumer.DataSourceDocument {
			// Looked up from the InformationSourceManager on every read rather than stored on the
			// widget.
			get { return InformationSourceManagerDocument.GetManager().GetDataSource(this); }
		}

		#endregion

		#region IPrismMetadataOwner Members
		public IAssignableEnumerator AssignablesEnumerator {
			get {
				// Returns an empty collection rather than null when there is no data.
				return this._data == null ? new AssignableCollection(0) : this.Data.GetAssignables();
			}
		}

		void IPrismMetadataOwner.UpdateMetadata(MetadataUpdateArgs args) {
			if (this._data == null) return;
			// Each updated item is applied to the panels in order; if the arguments ask for a
			// query, the IntelliApp_RefreshElement context command runs once, after all updates.
			for (int i = 0; i < args.UpdatedMetadata.Count; i++) {
				this.Data.Panels.UpdateAssignable(args.UpdatedMetadata[i], false);
			}
			if (args.ExecuteQuery) {
				CreateContextCommand("IntelliApp_RefreshElement").Execute();
			}
		}

		#endregion
	}
}
