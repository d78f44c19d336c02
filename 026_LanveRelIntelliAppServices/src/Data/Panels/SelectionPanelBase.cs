using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Tools;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Tools;

namespace LanveRel.IntelliAppServices.Data.Panels
{
    /// <summary>
    /// Derived panels supply the four Core selection methods and the Selection value. This base
    /// decides when changes are announced, and to whom.
    /// </summary>
    public abstract class SelectionPanelBase : BindableObject, Iobject
    {
        #region Events

        private WeakEvent<SelectionChangedArgs> _selectionChanged;
        /// <summary>
        /// This event is raised when this selection has been changed.
        /// </summary>
        public event EventHandler<SelectionChangedArgs> SelectionChanged
        {
            // Handlers are held through WeakEvent, so subscribing does not by itself keep a
            // listener alive. Handlers on short-lived objects may stop receiving the event once
            // those objects are collected.
            add { WeakEvent<SelectionChangedArgs>.TryAdd(ref _selectionChanged, "SelectionChanged", value); }
            remove { WeakEvent<SelectionChangedArgs>.TryRemove(_selectionChanged, value); }
        }

        /// <summary>
        /// This method is raised when the SelectionChanged event has been raised.
        /// </summary>
        /// <param name="args">The SelectionChangedArgs object that contains information about the event that has
        /// just been raised.</param>
        protected virtual void OnSelectionChanged(SelectionChangedArgs args)
        {
            WeakEvent<SelectionChangedArgs>.TryRaise(_selectionChanged, this, args);
        }

        #endregion Events

        #region Members

        private WidgetData _host;
        /// <summary>
        /// This property returns the widget that owns this panel
        /// </summary>
        public WidgetData Host
        {
            get { return _host; }
            protected internal set
            {
                _host = value;
                // Setting a non-null host ties this panel to the owning thread of that host.
                // Setting null only drops the reference and leaves the owning thread as it was.
                if (value != null) SetOwningThread(_host);
            }
        }

        /// <summary>
        /// Retrieves the value type of this panel's selection.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public IntelliValueType ValueType { get; protected set; }

        /// <summary>
        /// OneWay is the default, so a new panel propagates its selection unless it is configured
        /// otherwise.
        /// </summary>
        private ScopeBindings _scopeBinding = ScopeBindings.OneWay;
        /// <summary>
        /// This property specifies the direction of scope propagation from and to.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public ScopeBindings ScopeBinding
        {
            get { return _scopeBinding; }
            // UpdateOnChangeAndRaise stores the value and notifies listeners of the change.
            set { UpdateOnChangeAndRaise(ref _scopeBinding, value); }
        }

        /// <summary>
        /// This property specifies whether auto update is activated.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool IsAutoUpdateEnabled
        {
            get { return _isAutoUpdateEnabled; }
            set
            {
                if (value == _isAutoUpdateEnabled)
                    return;
                _isAutoUpdateEnabled = value;
                RaisePropertyChanged("IsAutoUpdateEnabled");
            }
        }
        private bool _isAutoUpdateEnabled = true;

        private bool _propagateBackground;
        /// <summary>
        /// This property limits the scope propagation of the widget's selection.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool PropagateBackground
        {
            get { return _propagateBackground; }
            set
            {
                if (_propagateBackground == value) return;
                _propagateBackground = value;
                RaisePropertyChanged("PropagateBackground");
            }
        }

        private bool _propagateHierarchies;
        /// <summary>
        /// This property specifies whether the widget's selection should be applied to the scope hierarchy.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool PropagateHierarcies
        {
            get { return _propagateHierarchies; }
            set
            {
                if (_propagateHierarchies == value) return;
                _propagateHierarchies = value;
                // The notification name must match the property's spelling, PropagateHierarcies,
                // or bindings will miss it. This flag is not written by GetAttributes or read by
                // Deserialize, so it does not survive saving.
                RaisePropertyChanged("PropagateHierarcies");
            }
        }

        #endregion Members

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        protected SelectionPanelBase()
        {
        }

        #endregion Constructor

        #region Assignables

        /// <summary>
        /// This method copies the IAssignable objects that this object has to a given 
        /// IAssignableCollection.
        /// </summary>
        /// <param name="collection">The collection to copy this object's IAssignable to.</param>
        public virtual void CopyAssignables(IAssignableCollection collection)
        {
        }

        /// <summary>
        /// This method returns enumerator that contains all IAssignable objects within this instance.
        /// </summary>
        /// <returns>An IAssignableEnumerator instance with IAssignable objects.</returns>
        public virtual IAssignableEnumerator GetAssignables()
        {
            // The base panel has no assignables, so callers must handle a null return from here.
            return null;
        }

        #endregion Assignables

        #region Query Processing

        #region Protected Methods

        /// <summary>
        /// This method gets called before the query is being executed
        /// </summary>
        protected virtual void HandlePreQueryProcessCore()
        {
        }

        /// <summary>
        /// This method gets called after the query has been executed
        /// </summary>
        /// <param name="result">The query's result collection</param>
        protected virtual bool HandlePostQueryProcessCore(IResult result)
        {
            // The base implementation reports no change, so post-query processing raises nothing
            // unless a derived panel overrides this.
            return false;
        }

        #endregion Protected Methods

        #region Friend Methods

        /// <summary>
        /// This method gets called before the query is being executed
        /// </summary>
        internal void HandlePreQueryProcess()
        {
            // While the host container has a pending selection, the pre- and post-query hooks are
            // skipped, so the query run does not overwrite or re-raise that selection.
            if (ScopeContainerBehaviors.HasPendingSelection(Host.Host))
                return;
            HandlePreQueryProcessCore();
        }

        /// <summary>
        /// This method gets called after the query has been executed
        /// </summary>
        /// <param name="result">The query's result collection</param>
        internal virtual void HandlePostQueryProcess(IResult result)
        {
            if (ScopeContainerBehaviors.HasPendingSelection(Host.Host))
                return;
            // A derived panel returns true when the result changed its selection. The change is
            // then raised with every flag on, regardless of IsAutoUpdateEnabled.
            if (HandlePostQueryProcessCore(result))
                RaiseSelectionChange(SelectionChangedSources.environment, true, true, true);
        }

        #endregion Friend Methods

        #endregion Query Processing

        #region Selections

        #region Public Properties

        /// <summary>
        /// This abstract property will retrieve a value that reflects the current selection.
        /// </summary>
        public abstract IntelliValue Selection { get; }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// This abstract method clears the current selection.
        /// </summary>
        protected abstract bool ClearSelectionCore();

        /// <summary>
        /// This abstract method selects all elements within this panel.
        /// </summary>
        protected abstract bool SelectAllCore();

        /// <summary>
        /// This method explicitly sets the current selection to the given value.
        /// </summary>
        /// <param name="value">The value that defines the selection within this panel.</param>
        protected abstract bool SetSelectionCore(IntelliValue value);

        /// <summary>
        /// This method selects nothing within this panel
        /// </summary>
        protected abstract bool SelectNothingCore();

        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// This method notifies listeners and dependent widgets that the selection has changed.
        /// </summary>
        /// <param name="source">Retrieves the source that triggered the selection.</param>
        public virtual void RaiseSelectionChange(SelectionChangedSources source)
        {
            // Outgoing widgets and the scope hierarchy are always updated. Only the refresh flag
            // follows IsAutoUpdateEnabled.
            RaiseSelectionChange(source, true, true, IsAutoUpdateEnabled);
        }

        /// <summary>
        /// This method notifies listeners and dependent widgets that the selection has changed.
        /// </summary>
        /// <param name="source">Retrieves the source that triggered the selection.</param>
        /// <param name="updateOutgoingWidgets">Retrieves a boolean value whether outgoing widgets should be 
        /// refreshed.</param>
        /// <param name="updateScopeHierarchy">Retrieves a boolean value whether change should be propagated.</param>
        public virtual void RaiseSelectionChange(SelectionChangedSources source, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            // Nothing is raised while the host widget is loading, so values restored during load
            // do not fire events or start widget updates. This dereferences Host, so Host must be
            // set before any raise.
            if (Host.IsLoading)
                return;

            // Every change is reported with the type Changed, whatever the source or the method
            // that led here. Listeners therefore cannot tell select-all, set, select-nothing and
            // clear apart from this argument.
            OnSelectionChanged(new SelectionChangedArgs(Host, source, SelectionChangedArgs.SelectionChangedTypes.Changed));
            RaisePropertyChanged("Selection");

            // The query manager is called last, after local listeners and bindings have seen the
            // new Selection. The three flags pass through unchanged, so a caller can refresh
            // outgoing widgets without propagating to the scope hierarchy.
            Host.IntelliApp.QueryManager.ChangeWidgetsData(Host.Host, updateOutgoingWidgets, updateScopeHierarchy, refresh);
        }

        /// <summary>
        /// This method selects all elements within this panel.
        /// </summary>
        /// <param name="source">Retrieves the source that triggered the selection.</param>
        public void SelectAll(SelectionChangedSources source)
        {
            // Unlike the four-flag overload, this only changes the panel's state and raises
            // nothing, because all flags are false. The same holds for the short SelectNothing and
            // ClearSelection.
            SelectAll(source, false, false, false);

        }
        /// <summary>
        /// This method selects all elements within this panel.
        /// </summary>
        /// <param name="source">Retrieves the source that triggered the selection.</param>
        /// <param name="updateOutgoingWidgets">Retrieves a boolean value whether outgoing widgets should be 
        /// refreshed.</param>
        /// <param name="updateScopeHierarchy">Retrieves a boolean value whether change should be propagated.</param>
        public void SelectAll(SelectionChangedSources source, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            // The Core method returns false when it made no change, and nothing is then raised. A
            // notification happens only if at least one flag asks for it.
            if (!SelectAllCore()) return;
            // With all three flags false the selection changes silently: no SelectionChanged
            // event, no PropertyChanged and no query manager call.
            if (updateOutgoingWidgets || updateScopeHierarchy || refresh)
                RaiseSelectionChange(source, updateOutgoingWidgets, updateScopeHierarchy, refresh);
        }

        /// <summary>
        /// This method explicitly sets the current selection to the given assignables.
        /// </summary>
        /// <param name="value">The assignables that define the selection within this panel.</param>
        public bool SetSelection(SelectionChangedSources source, IEnumerable<IAssignable> value, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            IntelliValue selectionValue = null;
            if (value != null)
            {
                // The assignables are turned into sets and merged into one union, so duplicates
                // collapse. A null sequence passes a null IntelliValue on to SetSelectionCore, and
                // the derived panel decides what null means.
                selectionValue = new IntelliValue(Host.Host, SetTools.Union(SetTools.CreateSets(value)));
            }
            return SetSelection(source, selectionValue, updateOutgoingWidgets, updateScopeHierarchy, refresh);
        }

        /// <summary>
        /// This method explicitly sets the current selection to the given value.
        /// </summary>
        /// <param name="value">The value that defines the selection within this panel.</param>
        public bool SetSelection(SelectionChangedSources source, IntelliValue value, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            // The return value reports whether the Core method applied the value, not whether
            // listeners were notified.
            if (!SetSelectionCore(value)) return false;
            if (updateOutgoingWidgets || updateScopeHierarchy || refresh)
                RaiseSelectionChange(source, updateOutgoingWidgets, updateScopeHierarchy, refresh);
            return true;
        }

        /// <summary>
        /// This method selects nothing within this panel.
        /// </summary>
        /// <param name="source">Retrieves the source that triggered the selection.</param>
        public void SelectNothing(SelectionChangedSources source)
        {
            SelectNothing(source, false, false, false);
        }

        /// <summary>
        /// This method selects nothing within this panel.
        /// </summary>
        /// <param name="source">Retrieves the source that triggered the selection.</param>
        /// <param name="updateOutgoingWidgets">Retrieves a boolean value whether outgoing widgets should be 
        /// refreshed.</param>
        /// <param name="updateScopeHierarchy">Retrieves a boolean value whether change should be propagated.</param>
        public bool SelectNothing(SelectionChangedSources source, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            if (!SelectNothingCore()) return false;
            if (updateOutgoingWidgets || updateScopeHierarchy || refresh)
                RaiseSelectionChange(source, updateOutgoingWidgets, updateScopeHierarchy, refresh);
            return true;
        }

        /// <summary>
        /// This method clears the selection within this panel.
        /// </summary>
        /// <param name="source">Retrieves the source that triggered the selection.</param>
        public void ClearSelection(SelectionChangedSources source)
        {
            ClearSelection(source, false, false, false);
        }

        /// <summary>
        /// This method clears the selection within this panel.
        /// </summary>
        /// <param name="source">Retrieves the source that triggered the selection.</param>
        /// <param name="updateOutgoingWidgets">Retrieves a boolean value whether outgoing widgets should be 
        /// refreshed.</param>
        /// <param name="updateScopeHierarchy">Retrieves a boolean value whether change should be propagated.</param>
        public bool ClearSelection(SelectionChangedSources source, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            if (!ClearSelectionCore()) return false;
            if (updateOutgoingWidgets || updateScopeHierarchy || refresh)
                RaiseSelectionChange(source, updateOutgoingWidgets, updateScopeHierarchy, refresh);
            return true;
        }

        #endregion Public Methods

        #endregion Selections

        #region Serialization

        #region Public Methods

        /// <summary>
        /// This method assigns the deserialized fields of the panel.
        /// </summary>
        /// <param name="reader">The XMLReader.</param>
        /// <param name="attributes">The panel attribute collection.</param>
        /// <param name="ssid">The SSID to be used for serialization.</param>
        public virtual void Deserialize(System.Xml.XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
        {
            // The indexer throws KeyNotFoundException if "propagateBackground" is missing, so
            // every stored panel must carry this attribute. The optional ones below are checked
            // with ContainsKey first.
            PropagateBackground = IobjectTools.GetBoolValue(attributes["propagateBackground"]);
            if (attributes.ContainsKey("scopeBinding"))
            {
                // The stored value is the enum's integer, as written by GetAttributes. Renumbering
                // ScopeBindings would change the meaning of saved files.
                ScopeBinding = (ScopeBindings)IobjectTools.GetIntValue(attributes["scopeBinding"]);
            }
            else
            {
                // For Backwards compatibility of app files created prior the three serialized states for applied to scope hierarchy
                if (IobjectTools.GetBoolValue(attributes["isSelectionAppliedToScopeHierarchy"]))
                {
                    ScopeBinding = ScopeBindings.OneWay;
                }
                else
                {
                    ScopeBinding = ScopeBindings.None;
                }
            }
            // The backing field is set directly, so deserializing raises no PropertyChanged for
            // IsAutoUpdateEnabled. When the attribute is absent the current value is kept, which
            // is true by default.
            if (attributes.ContainsKey("isAutoUpdateEnabled"))
                _isAutoUpdateEnabled = IobjectTools.GetBoolValue(attributes["isAutoUpdateEnabled"]);
        }

        /// <summary>
        /// This method notifies the panel to add all attributes that might be required
        /// at serialization time to a given dictionary.
        /// </summary>
        /// <param name="attributes">The panel attribute collection.</param>
        public virtual void GetAttributes(Dictionary<string, string> attributes)
        {
            // These keys must match the ones read in Deserialize.
            // "isSelectionAppliedToScopeHierarchy" is never written, since "scopeBinding" replaces
            // it.
            attributes["isAutoUpdateEnabled"] = IobjectTools.GetStringValue(IsAutoUpdateEnabled);
            attributes["propagateBackground"] = IobjectTools.GetStringValue(PropagateBackground);
            attributes["scopeBinding"] = IobjectTools.GetStringValue((int)ScopeBinding);
        }

        /// <summary>
        /// This method performs additional serializations.
        /// </summary>
        /// <param name="writer">The XMLTextWriter to be used.</param>
        /// <param name="ssid">The SSID to be used for serialization.</param>
        public virtual void Serialize(System.Xml.XmlTextWriter writer, string ssid)
        {
        }

        #endregion Public Methods

        #endregion Serialization
    }
}
