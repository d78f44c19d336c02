using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices.Data.DataMarks;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Serialization;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.Tools;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices.Data
{
  /// <summary>
  /// A very important object in the intelliApp, it is a right bowls containing all the scope values applied by
  /// an intilli app.
  /// What it does is that, when an IntelliApp object is activated it needs some values to continue, it will ask
  /// the scope container for those values and the scope container will revert back with some values or not.
  /// What also it does is that it also applies value on some other ISelctionWidget computing the proper scope / set
  /// equation and update the reappeard values of those widget.
  /// </summary>
  public class ScopeContainer : XmlAble, Iobject
  {      
    private Dictionary<IDimension, bool> _ignoredDimensions = new Dictionary<IDimension, bool>();
    private Environment _env;
    private IScopeHost _host;
    private List<IntelliValue> _list;
    private ScopeContainerQueryWrap _query;

    /// <summary>Initializes a new instance of the <see cref="ScopeContainer" /> class.</summary>
    /// <param name="env">   The environment.</param>
    /// <param name="host">  The host.</param>
    /// <exception cref="PrismNullArgumentException">
    /// <paramref name="env" /> is <see langword="null" />.<br />-or-<br /><paramref name="host" /> is <see langword="null" />.
    /// </exception>
    public ScopeContainer(Environment env, IScopeHost host)
    {
      PrismNullArgumentException.VerifyNotNull(env, "env");
      PrismNullArgumentException.VerifyNotNull(host, "host");

      _env  = env;
      _host = host;
      _list = new List<IntelliValue>();
    }

    /// <summary>Initializes a new instance of the <see cref="ScopeContainer" /> class.</summary>
    /// <param name="env">   The environment.</param>
    /// <param name="host">  The host.</param>
    /// <param name="root">  The XML.</param>
    /// <param name="ssid">  The session id.</param>
    /// <exception cref="PrismNullArgumentException">
    /// <paramref name="env" /> is <see langword="null" />.<br />-or-<br /><paramref name="host" /> is <see langword="null" />.
    /// </exception>
    public ScopeContainer(Environment env, IScopeHost host, XElement root, string ssid)
      : this(env, host)
    {
    }

    /// <summary>Gets a value indicating whether this instance has measurs.</summary>
    /// <value><see langword="true" /> if this instance has measurs; otherwise, <see langword="false" />.</value>
    public bool HasMeasurs
    {
      get { return Sets.FirstOrDefault(s => s.IsMeasures) != null; }
    }

    /// <summary>Gets the host of this ScopeContainer instance.</summary>
    public IScopeHost Host
    {
      get { return _host; }
    }

    /// <summary>Gets a value indicating whether this instance is empty; that is, it has no values.</summary>
    /// <value>
    ///   <see langword="true" /> if this instance is empty; otherwise, <see langword="false" />.
    /// </value>
    public bool IsEmpty
    {
      get { return _list.Count == 0; }
    }

    /// <summary>Gets all the intelliSets this container holds.</summary>
    public IEnumerable<Set> Sets
    {
      get { return _list.SelectMany<IntelliValue, Set>(ivalue => ivalue.ValueAsTuple); }
    }

    /// <summary>Gets all the intelliValues this container holds.</summary>
    public IEnumerable<IntelliValue> Values
    {
      get { return _list; }
    }

    /// <summary>Gets all the datasources associated with this container.</summary>
    public IEnumerable<DataSourceDocument> Datasources
    {
      get
      {
        var ism = InformationSourceManagerDocument.GetManager();
        // Values whose datasource cannot be found are left out. Two values on the same datasource
        // yield that datasource twice.
        return _list.Where(ivalue => ivalue.Value != null &&
                                     ism.GetDataSource(ivalue.DatasourceId) != null).Select(
                                       ivalue => ism.GetDataSource(ivalue.DatasourceId));
      }
    }

    /// <summary>
    /// Returns a new <see cref="SetCollection"/>, populated with migrated
    /// sets from all the values of the scope container, migrated to the passed
    /// <see cref="DataSourceDocument"/>, if it can be performed.
    /// 
    /// The returned sets might be a cloned set of a container set.
    /// </summary>
    public SetCollection GetValidSets(DataSourceDocument dsdoc)
    {
      var validSets = new SetCollection();      

      for (int i = 0; i < _list.Count; i++)
      {
        try
        {
          // A value that fails to migrate is reported and skipped. The sets of the remaining
          // values are still returned.
          var valueMigrated = _list[i].TryMigrate(dsdoc);
          validSets.Add((IEnumerable<Set>)valueMigrated.ValueAsTuple);
        }
        catch (Exception e)
        {
          ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "ScopeContainer.GetValidSets"));
        }
      }

      return validSets;        
    }

    /// <summary>
    /// Gets all the intelliSets by the given owner.
    /// </summary>
    /// <param name="ownerId">The owner id.</param>
    public IEnumerable<Set> GetSetsBy(string ownerId)
    {
      return _list.SelectMany<IntelliValue, Set>(ivalue => ivalue.ValueAsTuple).Where(set => set.Owner == ownerId);
    }

    /// <summary>Gets all the intelliSets by the given dataSource.</summary>
    /// <param name="dsource">  The dataSource.</param>
    /// <returns>All the set bounded to the passed datasource.</returns>
    public IEnumerable<Set> GetSetsBy(DataSource dsource)
    {
      return _list.SelectMany<IntelliValue, Set>(ivalue => ivalue.ValueAsTuple).Where(set => set.DataSource == dsource);
    }

    /// <summary>
    ///   Gets the IntelliSet by the dimension.
    /// </summary>
    /// <param name="dimensionality">  The dimension.</param>
    /// <returns>The corresponding intelliSet.</returns>
    public Set GetSetBy(IDimension dimensionality)
    {
      if (dimensionality == null)
      {
        return null;
      }

      Set rset = null;

      // Gets the IntelliSet based on dimensions and also on dimension ratios.
      foreach (var ivalue in _list)
      {
        rset = ivalue.ValueAsTuple.FindSetByDimensionality(dimensionality);

        if (rset != null)
        {
          break;
        }
      }

      return rset;
    }

    /// <summary>
    /// Finds the specified dimensionality.
    /// </summary>
    /// <param name="dimensionality">The dimensionality.</param>
    public bool ContainsSet(IDimension dimensionality)
    {
      if (dimensionality == null)
      {
        return false;
      }

      Set rset = null;

      // Gets the IntelliSet based on dimensions and also on dimension ratios.
      foreach (var ivalue in _list)
      {
        rset = ivalue.ValueAsTuple.FindSetByDimensionality(dimensionality);

        if (rset != null)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <param name="set">The set.</param>
    internal IntelliValue GetValue(Set set)
    {
      return _list.FirstOrDefault(
        ivalue => ivalue.ValueAsTuple.FirstOrDefault<Set>(s => s.UniqueID.Equals(set.UniqueID)) != null);
    }

    /// <summary>
    /// Finds the index of the specified set.
    /// </summary>
    internal int IndexOf(Set set)
    {
      IntelliValue ivalue = GetValue(set);
      if (ivalue == null)
      {
        return -1;
      }
      return _list.IndexOf(ivalue);
    }

    /// <summary>
    /// Removes the specified value from this container.
    /// </summary>
    /// <param name="item">The value to remove.</param>
    /// <param name="newItem">The set replacing the removed value, if any.</param>
    private void RemoveItemCore(IntelliValue item, Set newItem)
    {
      // Informs the selection widget that issued of this item removal scope.
      var selector = GetSelector<IWidgetV2>(item);
      if (selector != null)
      {
        // The issuing widget is notified before the value leaves the list, so handlers still see
        // the container in its old state. Only the first set of the tuple is reported.
        selector.Data.TriggerItemRemovedFromScope(item.ValueAsTuple[0], newItem);
      }

      // Informs all the affected widget that this item is removed from scope.
      foreach (var childselector in GetAffectedWidgets(item.ValueAsTuple.OfType<Set>()).OfType<IWidgetV2>())
      {
        // Do not inform twice.
        if (childselector != selector)
        {
          childselector.Data.TriggerItemRemovedFromScope(item.ValueAsTuple[0], newItem);
        }
      }

      _list.Remove(item);
    }

    /// <summary>
    /// Removes the specified value at the given order from this container.
    /// </summary>
    /// <param name="index">The index of the value to remove.</param>
    /// <param name="newItem">The set replacing the removed value, if any.</param>
    private void RemoveItemCore(int index, Set newItem)
    {
      var item = _list[index];

      // Informs the selection widget that issued of this item removal scope.
      var selector = GetSelector<IWidgetV2>(item);
      if (selector != null)
      {
        selector.Data.TriggerItemRemovedFromScope(item.ValueAsTuple[0], newItem);
      }

      _list.RemoveAt(index);
    }

    /// <summary>
    /// Removes the value containing the given set from this container.
    /// </summary>
    /// <param name="existingItem">The set whose value is removed.</param>
    /// <param name="newItem">The set replacing the removed value, if any.</param>
    private void RemoveItemCore(Set existingItem, Set newItem)
    {
      // If no value holds a set with that UniqueID, item is null and is passed on as is.
      var item = _list.FirstOrDefault(
          ivalue => ivalue.ValueAsTuple.FirstOrDefault<Set>(s => s.UniqueID.Equals(existingItem.UniqueID)) != null);

      RemoveItemCore(item, newItem);
    }

    /// <summary>
    /// Adds the already migrated dimension in the ignored dimensions dictionary.
    /// This means that when scope hierarchy will start propagating to this container,
    /// the ignored dimensions will be ignored.
    /// </summary>
    internal void AddIgnoredDimensions(IEnumerable<IDimension> dims)
    {
      // The flag value is never read. Only the presence of the key marks a dimension as ignored,
      // so adding the same dimension twice is harmless.
      dims.ForEach(d => _ignoredDimensions[d] = true);
    }

    /// <summary>
    /// Removes the given ignored dimensions.
    /// This should be called when the process of starting to add the propagated value
    /// is done.
    /// </summary>
    internal void RemoveIgnoredDimensions(IEnumerable<IDimension> dims)
    {
      // Removing a dimension that is not present is a no-op. Nesting is not counted, so the first
      // removal un-ignores the dimension.
      dims.ForEach(d => _ignoredDimensions.Remove(d));
    }

    /// <summary>Adds the intelliSets specified by the <see cref="IEnumerable{T}">IEnumerable</see>
    /// object to this container using the specified <see cref="JoinBehavior"/>.</summary>
    /// <param name="sets">The object whose elements are added to this container.</param>
    /// <param name="sourceId">The unique identifier of the widget that issued
    /// this overrideen value (scope).</param>
    /// <param name="jBehavior">The JoinBehavior to manage any already set dimensions by this container.</param>
    /// <param name="overrideOnChangeOnly"><see langword="true" /> to add a <see cref="IntelliSet"/> only if it changed from the already containing <see cref="IntelliSet"/>, <see langword="false" /> to add always.</param>
    /// <returns><see langword="true" /> if a set added; otherwise, <see langword="false" />.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="sets" /> is <see langword="null" />.</exception>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="jBehavior" /> is not one of the <see cref="JoinBehavior" /> values.</exception>
    private bool AddSetsCore(IEnumerable<Set> sets, string sourceId, JoinBehavior jBehavior, bool overrideOnChangeOnly)
    {
      PrismNullArgumentException.VerifyNotNull(sets, "sets");

      bool ret = false;

      // adds each element of the given IEnumerable object to this container.
      foreach (Set set in sets)
      {
        ret |= AddSetCore(set, sourceId, jBehavior, overrideOnChangeOnly);
      }

      return ret;
    }

    /// <summary>Adds the intelliSet specified by the <see cref="Set">IntelliSet</see>
    /// object to this container using the specified <see cref="JoinBehavior"/>.</summary>
    /// <param name="set">The object whose elements are added to this container.</param>
    /// <param name="sourceId">The unique identifier of the widget that issued
    /// this overrideen value (scope).</param>
    /// <param name="jBehavior">The JoinBehavior to manage any already set dimensions by this container.</param>
    /// <param name="overrideOnChangeOnly"><see langword="true" /> to add a <see cref="IntelliSet"/> only if it changed from the already containing <see cref="IntelliSet"/>, <see langword="false" /> to add always.</param>
    /// <returns><see langword="true" /> if a set added; otherwise, <see langword="false" />.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="set" /> is <see langword="null" />.</exception>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="jBehavior" /> is not one of the <see cref="JoinBehavior" /> values.</exception>
    private bool AddSetCore(Set set, string sourceId, JoinBehavior jBehavior, bool overrideOnChangeOnly)
    {
      PrismNullArgumentException.VerifyNotNull(set, "set");

      bool ret = false;

      // The set's own dimension is marked as ignored for the whole add. Any Update or AddSets that
      // this add triggers again for the same dimension, for example through ApplyScopeToWidget
      // below, is then dropped instead of re-entering this method.
      AddIgnoredDimensions(new IDimension[] { set.Dimensionality });
      try
      {
        // Saves the index of the old set.
        // If we found an old set with the exact dimension we use this index as the new index.
        int index = _list.Count;

        // Gets the previous set containing the same IDimension.
        var oldSet = GetSetBy(set.Dimensionality);
        if (oldSet != null)
        {
          // For optimization purposes, continue only if the set has changed from the previous one.
          if (overrideOnChangeOnly && AssignableTools.IsEqual(set, oldSet))
          {
            // The method leaves here before any removal or insert, so nothing changes and false is
            // returned. This happens only when overrideOnChangeOnly is set and the incoming set
            // equals the stored one.
            return ret;
          }

          switch (jBehavior)
          {
            // The new value merges with the old one rather than replacing it. The merged set is
            // what gets stored and is passed to the removal notifications as the replacing item.
            case JoinBehavior.Intersect:
              set = oldSet.Intersect(set);
              ret = true;
              break;

            case JoinBehavior.Union:
              set = oldSet.Union(set);
              ret = true;
              break;

            case JoinBehavior.Exclude:
              set = oldSet.Exclude(set);
              ret = true;
              break;

            // The existing set is kept, but it is still removed and reinserted below. The
            // selection widgets are therefore still told about a removal, with the old set as the
            // replacement.
            case JoinBehavior.IgnoreNew:
              set = oldSet;
              break;

            case JoinBehavior.IgnoreExisting:
              // The new set wins. Every other two-way bound selection widget on the old dimension
              // gets the new set pushed to it. The widget that issued the change, identified by
              // sourceId, is skipped so that it is not fed its own selection back.
              var swidgets = WidgetTools.GetSelectionWidgets((IDocument)_host, oldSet.Dimensionality);
              foreach (var swidget in swidgets.Where(swidget => swidget.DID != sourceId && (swidget.ScopeBinding & ScopeBindings.TwoWay) != 0))
              {
                // Apply the already computed scope to the widget. Also add any possible measures holders,
                // that are already set for this widget.
                ApplyScopeToWidget(swidget, new[] { set }, true, false, false);
              }
              ret = true;
              break;
          }

          // The index is taken before the old value is removed, so the replacement lands in the
          // same position in the list.
          index = IndexOf(oldSet);
          
          // Remove any value that contains the same dimension.
          RemoveItemCore(oldSet, set);
        }

        // Checks whether the given sourceId is null or empty. If it is, we apply the set's
        // owner id as the sourceId. So the scope processes don't break.
        if (string.IsNullOrEmpty(sourceId))
        {
          // An empty sourceId falls back to the set's owner, so the stored value always carries an
          // owner id when the set has one. GetSelector and owner-based removal depend on that id.
          sourceId = set.Owner;
        }

        // Insert the given set. Make sure the index into the array is up to date.
        _list.Insert(Math.Min(_list.Count, Math.Max(0, index)), new IntelliValue(_env, IntelliValueType.Tuple, set.DeepClone() as Set, sourceId));
        ((IDocument)_host).IsDirty = true;
      }
      finally
      {
        // This runs in finally so that the dimension is un-ignored even on an early return or an
        // exception. Otherwise every later update of that dimension would be rejected silently.
        RemoveIgnoredDimensions(new IDimension[] { set.Dimensionality });
      }

      return true;
    }

    /// <summary>Removes all the value that match the given predicate.</summary>
    /// <param name="predicate">The predicate.</param>
    /// <returns>The number of elements removed from this container.</returns>
    public int RemoveAll(Predicate<IntelliValue> predicate)
    {
      int index = 0;
      int removed = 0;

      RaisePropertyChanging("Values");

      while (index < _list.Count)
      {
        // The index is not advanced after a removal, because RemoveAt shifts the next item into
        // the current slot. For example, with [A,B,C] where A and B match: index 0 removes A, then
        // index 0 again removes B, then C at index 0 is checked.
        if (predicate.Invoke(_list[index]))
        {
          // Removal by index notifies only the widget that issued the value, not the other
          // affected widgets. RemoveItemCore(IntelliValue, Set) notifies both.
          RemoveItemCore(index, null);
          removed++;
          continue;
        }
        
        index++;
      }

      // The Changed event and the dirty flag are raised only when something was actually removed.
      // Changing, however, is always raised.
      if (removed > 0)
      {
        RaisePropertyChanged("Values");
        ((IDocument)_host).IsDirty = true;
      }

      return removed;
    }

    /// <summary>
    /// Applies this container to the given selection widget.
    /// </summary>
    /// <param name="w">The w.</param>
    /// <param name="overridenSets">The scope sets.</param>
    /// <param name="updateOutgoingWidget">if set to <c>true</c> [update outgoing widget].</param>
    /// <param name="updateScopeHierarchy">if set to <c>true</c> [update scope hierarchy].</param>
    /// <param name="refresh">if set to <c>true</c> [refresh].</param>
    public void ApplyScopeToWidget(ISelectionWidget w, IEnumerable<Set> overridenSets = null, bool updateOutgoingWidget = true, bool updateScopeHierarchy = false, bool refresh = true)
    {
      //Collect the already applied scopes on the scope container on this widget.
      var currentScope = w.CurrentValue;

      //Apply in place new sets or replaced sets
      if (currentScope != null)
      {
        // Checks for initial set
        if (overridenSets == null)
        {
          // With no sets given, only the container sets whose dimensions the widget shows in its
          // selection panel are applied.
          var widgetDimensions = w.GetDimensions(PanelType.Selection);
          overridenSets = Sets.Where(s => widgetDimensions.Contains(s.Dimensionality));
        }

        foreach (var set in overridenSets)
        {
          // Each applied set is a clone that replaces the widget's set of the same dimension in
          // its current value. When the current value is null, SetSelection still runs with null.
          currentScope.ValueAsTuple.AddAndReplace(set.DeepClone() as Set);
        }
      }
      
      // Apply the scope in the widget...
      w.SetSelection(SelectionChangedSources.environment, currentScope, updateOutgoingWidget, updateScopeHierarchy, refresh);
    }

    /// <summary>
    /// Applies this scope on the passed query.
    /// Creates a SetCollection with Scope sets.
    /// Finds on the widget affecting query the information of its filter binding and adds them if they are not an empty filter and there is not an existing set containing the same dimensions.
    /// </summary>
    /// <param name="queriable">The query.</param>
    public void ApplyScopeOn(IQueriable queriable, IQuery query, string requestingId)
    {
      if (query == null)
      {
        return;
      }

      // An empty container leaves the query's scope exactly as it was. Otherwise the scope is
      // rebuilt and replaced at the end.
      if (IsEmpty)
      {
        return;
      }

      // Create sets to match the input
      SetCollection querySets = query.Scope.CreateSets(false);

      // In case the query is a measured value's query, should add its measurements members to scope
      // so the query would become <Q+ by [Measures by Regions] where <Sales> >>
      if (query is MeasuredValue)
      {
        // The measured-value members are merged into the query sets, so the scope applies on top
        // of the measure selection. They are not dropped by the final Clear.
        querySets.AddAndReplace(SetTools.CreateSets((IEnumerable<IAssignable>)((MeasuredValue)query).Parameters["Measured Value Members"].Value));
      }

      // Collect input widgets...
      WidgetCollection inputwidgetdids = null;
      if (queriable is IWidget)
      {
        if (((IDocument)_host).Root is IIntelliApp app)
        {
          // Input widgets are resolved only when the queriable is a widget and the host's root is
          // an intelli app. Otherwise inputwidgetdids stays null and the input-widget check below
          // never skips anything.
          inputwidgetdids = app.IntelliApp.GetInputWidgets(queriable as IWidget);
        }
      }
      
      // Query building is for abacus connection
      var ds = InformationSourceManagerDocument.GetManager().GetDataSource(queriable.DataSourceDID);
      bool isAbacus = ds != null && ds.IsAbacus;

      bool isSelfAffecting = false;
      if (queriable is ISelectionWidget swidget)
      {
        isSelfAffecting = (swidget.ScopeBinding & ScopeBindings.SelfAffecting) != 0;
      }

      IWidgetV2 widget = null;
      Perspective scopeBlacklist = null;
      var blacklistedTables = new Dictionary<string, bool>();

      // Collect abacus tables to be removed as blacklisted
      if (isAbacus && (
        (widget = queriable as IWidgetV2) != null
       || (queriable is IWidget && (widget = ((IWidget)queriable).LinkedWidget as IWidgetV2) != null)))
      {
        if (widget.Data.QueryBuilder != null)
        {
          if ((scopeBlacklist = widget.Data.QueryBuilder.ScopeBlacklist) != null)
          {
            foreach (var item in scopeBlacklist.GetItems<PerspectiveTableItem>(PerspectiveItemsLookupType.TableItems, p => p.TableName != null && !blacklistedTables.ContainsKey(p.TableName)))
            {
              blacklistedTables[item.TableName] = true;
            }
          }
        }
      }

      foreach (Set set in this.GetSetsBy(query.DataSource))
      {
        // In case the scope container item's owner match the queriable's id, just ignore it
        if (set.Owner != null && set.Owner == requestingId && !isSelfAffecting)
        {
          continue;
        }

        // Ignore dimensions that is not valid.
        // If the scope parameter contains an invalid dimension, we just ignore it.
        if (set.Dimensionality == null)
        {
          continue;
        }

        Set querySet = null;
        //Try to find a query set containing the scope parameter's dimensionality
        querySets.TryGetByDimensionality(set.Dimensionality, out querySet);

        // Check input widgets (parents of the queriable) affecting this item's dimension all input widgets
        // and not only the first...
        if (!string.IsNullOrEmpty(set.Owner) && inputwidgetdids != null && inputwidgetdids.ContainsKey(set.Owner) && querySet != null)
        {
          continue;
        }

        // Scope is applied when the query has no set on this dimension or only a drill slicer on
        // it. Any other existing query set on the dimension takes precedence over the container's
        // set.
        if (querySet == null || QueryToolset.IsDrillScope(querySet.Slicer))
        {
          // For abacus, as a standard, every scope item will be napplied, because it is the same
          // for all abacus reports. Maybe this is not the best idea, and it should be changed.
          // Also, there are some cases that there should be applied abacus blacklisted data
          // as scope.
          if (isAbacus)
          {
            // Check if it is set as ignored.
            string tableName = set.Dimensionality.GetAbacusTableName();
            // Only Abacus sources consult the blacklist. A dimension without a table name is never
            // skipped.
            if (!string.IsNullOrEmpty(tableName) && blacklistedTables.ContainsKey(tableName))
            {
              continue;
            }
          }

          // The scope set is cloned before it is intersected and stripped of data marks, so the
          // container's stored set is not changed by building the query.
          Set computedSet = set.DeepClone() as Set;
          // If we found an old set and a new set, we can reactivate the old set!
          if (querySet != null)
          {
            // Remove the old set...
            querySets.Remove(querySet);

            // Apply the whole scope to the intersection...
            computedSet = querySet.Intersect(computedSet);
          }

          DataMarksManager.RemoveDataMarks(query.DataSource, computedSet);

          // add computed set to the set collection.
          querySets.Add(computedSet);
        }
      }
      
      // Replace the given query's set
      query.Scope.Clear();
      query.Scope.Add(querySets.SlicerCollection);
    }

    /// <summary>
    /// Updates the scope container with the given new value.
    /// If an old dimension is found the dimension with JoinBehavior is processed.
    /// If the previous value is null then the new value is just added.
    /// This method also computes scope's query builder and adds all the necessary
    /// information.
    /// </summary>
    /// <param name="ownerId">The owner id.</param>
    /// <param name="value">The new value.</param>
    /// <param name="jBehavior">The j behavior.</param>
    /// <param name="overrideOnChangeOnly">if set to <c>true</c> [override on change only].</param>
    public bool Update(string ownerId, IntelliValue value, JoinBehavior jBehavior, bool overrideOnChangeOnly)
    {
      if (value != null && !value.IsTuple)
      {
        return false;
      }

      SetCollection tuple = null;
      if (value != null)
      {
        tuple = value.ValueAsTuple;
      }

      // Finds all old values provided by the given source and removes them.
      return Update(ownerId, tuple, jBehavior, overrideOnChangeOnly);
    }

    /// <summary>
    /// Updates the scope container with the given new value.
    /// If an old dimension is found the dimension with JoinBehavior is processed.
    /// If the previous value is null then the new value is just added.
    /// This method also computes scope's query builder and adds all the necessary
    /// information.
    /// </summary>
    /// <param name="ownerId">The UniqueID of the widget that affected the scope container.</param>
    /// <param name="sets">The new tuple of sets.</param>
    /// <param name="jBehavior">JoinBehavior.</param>
    /// <param name="overrideOnChangeOnly">If true, the sets will be added only if containing an existing dimension </param>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public bool Update(string ownerId, SetCollection sets, JoinBehavior jBehavior, bool overrideOnChangeOnly)
    {
      IEnumerable<IntelliValue> removeSelection;
      bool updated;

      // Removal of ignored sets.
      // Will stop the update process if there is at least one
      // of the dimensions that should be ignored.
      if (sets != null && sets.RemoveAll(s => _ignoredDimensions.ContainsKey(s.Dimensionality)))
      {
        return false;
      }

      RaisePropertyChanging("Values");

      // Gets all the dimensions related with this new scope.
      var dimensions = new Dictionary<IDimension, IDimension>();
      
      if (sets != null)
      {
        dimensions = sets.Dimensions.OfType<IDimension>().ToDictionary(d => d, d => d);
      }

      // Collects all the values that must be overriden
      // The previous behaviour worked when non sets were specified, which caused the other not-overridable
      // sets to be also removed. Now only the specified dimensions will be removed.
      removeSelection = _list.Where(
        ivalue => ivalue.ValueAsTuple.FirstOrDefault<Set>(
          s => !string.IsNullOrEmpty(ownerId) && s.Owner == ownerId && (sets == null || !dimensions.ContainsKey(s.Dimensionality))) != null);

      // We have ungathered required values from the scope hierarchy.
      // Start adding the values and handle JoinBehavior and overrideOnChangeOnly and previous old selections.
      updated = false;
      if (sets != null)
      {
        updated = AddSetsCore(sets, ownerId, jBehavior, overrideOnChangeOnly);
      }

      // Remove the values that must be removed.
      foreach (var ivalue in removeSelection.ToArray())
      {
        updated = true;
        RemoveItemCore(ivalue, null);
      }

      ((IDocument)_host).IsDirty = true;
      RaisePropertyChanged("Values");

      return updated;
    }

    /// <summary>Adds the intelliSets specified by the <see cref="IEnumerable{T}">IEnumerable</see>
    /// object to this container using the specified <see cref="JoinBehavior"/>.</summary>
    /// <param name="sets">The object whose elements are added to this container.</param>
    /// <param name="jBehavior">The JoinBehavior to manage any already set dimensions by this container.</param>
    /// <param name="overrideOnChangeOnly"><see langword="true" /> to add a <see cref="IntelliSet"/> only if it changed from the already containing <see cref="IntelliSet"/>, <see langword="false" /> to add always.</param>
    /// <returns><see langword="true" /> if a set added; otherwise, <see langword="false" />.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="sets" /> is <see langword="null" />.</exception>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="jBehavior" /> is not one of the <see cref="JoinBehavior" /> values.</exception>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public bool AddSets(IEnumerable<Set> sets, JoinBehavior jBehavior, bool overrideOnChangeOnly)
    {
      PrismNullArgumentException.VerifyNotNull(sets, "sets");

      SetCollection sc = new SetCollection(sets);

      // Removal of ignored sets.
      // Will stop the update process if there is at least one
      // of the dimensions that should be ignored.
      if (sc != null && sc.RemoveAll(s => _ignoredDimensions.ContainsKey(s.Dimensionality)))
      {
        return false;
      }

      RaisePropertyChanging("Values");

      // An empty source id is passed, so each stored value takes the owner of its own set (see
      // AddSetCore).
      bool added = AddSetsCore(sc, string.Empty, jBehavior, overrideOnChangeOnly);

      RaisePropertyChanged("Values");

      return added;
    }

    /// <summary>Adds the intelliSet specified by the <see cref="Set">IntelliSet</see>
    /// object to this container using the specified <see cref="JoinBehavior"/>.</summary>
    /// <param name="set">The object whose elements are added to this container.</param>
    /// <param name="jBehavior">The JoinBehavior to manage any already set dimensions by this container.</param>
    /// <param name="overrideOnChangeOnly"><see langword="true" /> to add a <see cref="IntelliSet"/> only if it changed from the already containing <see cref="IntelliSet"/>, <see langword="false" /> to add always.</param>
    /// <returns><see langword="true" /> if a set added; otherwise, <see langword="false" />.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="set" /> is <see langword="null" />.</exception>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="jBehavior" /> is not one of the <see cref="JoinBehavior" /> values.</exception>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public bool AddSet(Set set, JoinBehavior jBehavior, bool overrideOnChangeOnly)
    {
      RaisePropertyChanging("Values");

      if (set != null && _ignoredDimensions.ContainsKey(set.Dimensionality))
      {
        return false;
      }

      bool added = AddSetCore(set, string.Empty, jBehavior, overrideOnChangeOnly);

      RaisePropertyChanged("Values");

      return added;
    }

    /// <summary>Removes all values coming from the given container.</summary>
    /// <param name="ownerId">The unique identifier of the container to be removed.</param>
    public void RemoveValuesBy(string ownerId)
    {
      if (ownerId == null)
      {
        return;
      }

      RemoveAll(ivalue => ivalue.ValueAsTuple.FirstOrDefault<Set>(s => s.Owner == ownerId) != null);
    }

    /// <summary>Removes a value based on the given set.</summary>
    /// <param name="set">The set to remove.</param>
    /// <param name="refresh">if set to <c>true</c> [refresh].</param>
    public void RemoveValueBy(Set set, bool refresh)
    {
      if (set == null)
      {
        return;
      }
      RemoveAll(ivalue => ivalue.ValueAsTuple.FirstOrDefault<Set>(s => s.UniqueID.Equals(set.UniqueID)) != null);

      // Refrech the environment after that
      if (refresh)
      {
        // Only widgets in the scope hierarchy on the removed set's datasource are refreshed. They
        // are refreshed even when nothing was removed.
        RefreshCommand.ExecuteUpdateStateOnly(_host, GetAffectedInstances<IWidget>(w => w.DataSourceDID == set.ParentDataSource.Tag));
      }
    }

    /// <summary>Removes the value by dimension.</summary>
    /// <param name="dimensionality">The dimensionality.</param>
    /// <param name="refresh">if set to <c>true</c> [refresh].</param>
    public void RemoveValueBy(IDimension dimensionality, bool refresh)
    {
      if (dimensionality == null)
      {
        return;
      }
      RemoveAll(ivalue => ivalue.ValueAsTuple.FirstOrDefault<Set>(s => s.Dimensionality == dimensionality) != null);

      // Refrech the environment after that
      if (refresh)
      {
        RefreshCommand.ExecuteUpdateStateOnly(_host, GetAffectedInstances<IWidget>(w => w.DataSourceDID == dimensionality.ParentDataSource.Tag));
      }
    }

    /// <summary>Clears all the intelliSets this container holds.</summary>
    public bool ClearSets()
    {
       // Removal goes through RemoveAll, so each issuing widget is notified for every value that
       // is cleared.
       return RemoveAll(v => true) > 0;
    }

    /// <summary>
    /// Collects all the instances containing in their body the given type.
    /// </summary>
    /// <typeparam name="T">Drill through the type.</typeparam>
    /// <param name="current">The current context.</param>
    /// <param name="result">The result container.</param>
    /// <param name="predicate">The filter predicate.</param>
    /// <param name="drillThrought">The drill through predicate.</param>
    private void CollectInstances<T>(IContext current, List<T> result, Predicate<T> predicate, Predicate<IContext> drillThrought)
      where T : IQueriable
    {
      // Reached the top of this hierarchy.
      if (current == null)
      {
        return;
      }

      // We have a match
      if (current is T)
      {
        if (predicate == null || predicate((T)current))
        {
          result.Add((T)current);
        }
      }

      // It does not allow drill through...
      if (drillThrought != null && !drillThrought(current))
      {
        return;
      }

      // Continue recursion.
      foreach(IContext child in ((IDocument)current).Children)
      {
        CollectInstances(child, result, predicate, drillThrought);
      }
    }

    /// <summary>
    /// Collects all the IQueriables affected with this scope container, that is they are the scope hierarchy and are containing 
    /// the same datasource with any of the sets contained.
    /// </summary>
    /// <typeparam name="T">Drill through the type.</typeparam>
    /// <param name="current">The current context.</param>
    /// <param name="result">The result container.</param>
    /// <param name="predicate">The filter predicate.</param>
    /// <param name="drillThrought">The drill through predicate.</param>
    private void CollectAffectedInstances<T>(IContext current, List<T> result, Predicate<T> predicate, Predicate<IContext> drillThrought)
      where T : IQueriable
    {
      // Only queriables in the scope hierarchy are collected. The caller's predicate is evaluated
      // only for those.
      CollectInstances(current, result, c => c.IsInScopeHierarchy && (predicate == null || predicate(c)), drillThrought);
    }

    public IEnumerable<T> GetAffectedInstances<T>(Predicate<T> predicate, Predicate<IContext> drillThrought)
      where T : IQueriable
    {
      List<T> instances = new List<T>();
      CollectAffectedInstances(_host, instances, predicate, drillThrought);
      return instances;
    }

    public IEnumerable<IWidget> GetAffectedWidgets(ISelectionWidget affecting)
    {
      return GetAffectedWidgets(affecting, null);
    }

    public IEnumerable<IWidget> GetAffectedWidgets(string datasourceId)
    {
      List<IWidget> instances = new List<IWidget>();

      // An empty or null datasource id yields an empty list rather than matching widgets that have
      // no datasource.
      if (string.IsNullOrEmpty(datasourceId))
      {
        return instances;
      }

      CollectAffectedInstances(_host, instances, w => w.DataSourceDID == datasourceId, i => i is IWidget == false);
      return instances;
    }

    /// <summary>
    /// Computes all the IWidgets containing the same datasource of the given sets and
    /// having either a truly linking or filter binding.
    /// The scope parameter given must be already migrated for each datasource.
    /// </summary>
    /// <param name="sets">Scope parameters to be applied.</param>
    public IEnumerable<IWidget> GetAffectedWidgets(IEnumerable<Set> sets)
    {
      return GetAffectedWidgets(
        sets.Select(s => DataSourceDocument.GetDatasourceId(s)).Distinct().ToDictionary(s => s, s => true));
    }

    /// <summary>
    /// Computes all the IWidgets containing the same datasource of the given sets and
    /// having either a truly linking or filter binding.
    /// The scope parameter given must be already migrated for each datasource.
    /// </summary>
    public IEnumerable<IWidget> GetAffectedWidgets(IEnumerable<string> datasourceIds)
    {
      List<IWidget> instances = new List<IWidget>();

      if (datasourceIds == null)
      {
        return instances;
      }

      return GetAffectedWidgets(datasourceIds.Distinct().ToDictionary(id => id, id => true));
    }

    public IEnumerable<IWidget> GetAffectedWidgets(Dictionary<string, bool> datasourceIds)
    {
      List<IWidget> instances = new List<IWidget>();

      if (datasourceIds == null)
      {
        return instances;
      }

      CollectAffectedInstances(_host, instances,
        w => !string.IsNullOrEmpty(w.DataSourceDID) && datasourceIds.ContainsKey(w.DataSourceDID),
        i => i is IWidget == false);
      return instances;
    }

    public IEnumerable<IWidget> GetAffectedWidgets(ISelectionWidget affecting, Predicate<IWidget> predicate)
    {
      List<IWidget> instances = new List<IWidget>();

      if (affecting == null || string.IsNullOrEmpty(affecting.DataSourceDID))
      {
        return instances;
      }

      bool isSelfAffecting = (affecting.ScopeBinding & ScopeBindings.SelfAffecting) != 0;

      CollectAffectedInstances(_host, instances, w =>
        {
          // In case we have a self affecting widget, we just ignore the above reasons but not that
          // the widget's current datasources is the same with the affecting.
          if (isSelfAffecting || w != affecting)
          {
            if (w.DataSourceDID == affecting.DataSourceDID)
            {
              if (w.LinkedWidget == null || w.LinkedWidget != affecting)
              {
                return predicate == null || predicate(w);
              }
            }
          }

          return false;
        },
        i => i is IWidget == false); // DO NOT DRILL THROUGH

      return instances;
    }

    /// <summary>
    /// Returns all the two way bound widgets, that have their datasource bound to the same with the given in the affecting
    /// parameter. If the affecting is null an empty list is returned.
    /// If the given widget is a self affecting one, then it will be also included in the result list.
    /// If the given widget's linked widget is the same with the affecting, the linked widget will not be included.
    /// </summary>
    /// <param name="affecting">The affecting.</param>
    public IEnumerable<IWidget> GetTwoWayBoundWidgets(ISelectionWidget affecting)
    {
      List<IWidget> instances = new List<IWidget>();

      if (affecting == null || string.IsNullOrEmpty(affecting.DataSourceDID))
      {
        return instances;
      }

      bool isSelfAffecting = (affecting.ScopeBinding & ScopeBindings.SelfAffecting) != 0;

      CollectInstances(_host, instances, w =>
      {
        // In case we have a self affecting widget, we just ignore the above reasons but not that
        // the widget's current datasources is the same with the affecting.
        if (isSelfAffecting || w != affecting)
        {
          if (w.DataSourceDID == affecting.DataSourceDID)
          {
            if (w.LinkedWidget == null || w.LinkedWidget != affecting)
            {
              // This is an exact comparison with TwoWay, not a flag test. A widget that combines
              // TwoWay with other bindings does not count. Unlike the affected-widget searches,
              // this one does not require IsInScopeHierarchy.
              return (w is ISelectionWidget) && ((ISelectionWidget)w).ScopeBinding == ScopeBindings.TwoWay;
            }
          }
        }

        return false;
      },
        i => i is IWidget == false); // DO NOT DRILL THROUGH

      return instances;
    }

    public IEnumerable<T> GetAffectedInstances<T>(Predicate<T> predicate)
       where T : IQueriable
    {
      List<T> instances = new List<T>();
      CollectAffectedInstances(_host, instances, predicate, null);
      return instances;
    }

    public IEnumerable<T> GetAffectedInstances<T>()
      where T : IQueriable
    {
      return GetAffectedInstances<T>(null);
    }

    public IEnumerable<IQueriable> GetAffectedInstances(Predicate<IQueriable> predicate)
    {
      return GetAffectedInstances<IQueriable>(predicate);
    }

    public IEnumerable<IQueriable> GetAffectedInstances()
    {
      return GetAffectedInstances<IQueriable>(null);
    }

    #region - Static Utilities -

    /// <summary>
    /// Gets the selector from the given value, by checking the owner id of the first
    /// set inside the given value.
    /// </summary>
    /// <typeparam name="TSelectorType">The type of the selector.</typeparam>
    /// <param name="value">The value.</param>
    public static TSelectorType GetSelector<TSelectorType>(IntelliValue value)
    {
      // Every early exit returns default(TSelectorType), which is null for reference types.
      // Callers such as RemoveItemCore check for null.
      if (value.Environment == null || value.ValueAsTuple == null)
      {
        return default(TSelectorType);
      }

      var ownerSet = value.ValueAsTuple.OfType<Set>().FirstOrDefault();
      if (ownerSet == null || string.IsNullOrEmpty(ownerSet.Owner))
      {
        return default(TSelectorType);
      }

      var wget = value.Environment.RDT.FindDocument<IWidget>(ownerSet.Owner);
      if (wget == null)
      {
        return default(TSelectorType);
      }

      if (wget is TSelectorType)
      {
        return (TSelectorType)(object)wget;
      }

      // When the owning widget is not of the requested type, the widget linked to it is tried. A
      // value set by a wrapper widget can therefore resolve to its linked selector.
      if (wget.LinkedWidget is TSelectorType)
      {
        return (TSelectorType)(object)wget.LinkedWidget;
      }

      return default(TSelectorType);
    }

    /// <summary>
    /// Returns all the intelliSets associated with the given widget, that are bounded with the
    /// datasource of the given widget.
    /// Also this method returns the applied scope up in scope hierarchy.
    /// </summary>
    /// <param name="widget">The widget.</param>
    public static IEnumerable<Set> GetScopeHierarchySets(IWidget widget)
    {
      if (widget == null)
      {
        return null;
      }

      var dsDoc = InformationSourceManagerDocument.GetManager().GetDataSource(widget);
      if (dsDoc == null)
      {
        // A widget without a resolvable datasource yields an empty list. A null widget yields
        // null.
        return new List<Set>(0);
      }

      var sets = new List<Set>();

      // Checks if the given document is of type IScopeHost, which means it's a container of the scope
      //  parameters.
      // This method gets all the intelliSets from all the scope containers, including iApps, iWidgets, iViews
      //  on the path of the given envitem's path.
      IContext current = widget;
      // The walk climbs through parents collecting sets from every scope host, including the
      // widget itself if it is one. The widget's own sets are excluded. It stops at the node whose
      // parent is itself.
      do
      {
        if (current is IScopeHost)
        {
          sets.AddRange(
            ((IScopeHost)current).ScopeContainer.GetSetsBy(dsDoc.DataSource).
              Where(set => set.Owner != widget.DID));
        }

        current = (IContext)((IDocument)current).Parent;
      }
      while (current != null && current != ((IDocument)current).Parent);
      
      return sets;
    }

    /// <summary>
    /// Returns the first IScopeHost object found in the scope hierarchy of the given widget.
    /// </summary>
    /// <param name="widget">The widget.</param>
    public static IScopeHost GetFirstScopeContainerHost(IWidget widget)
    {
      if (widget == null)
      {
        return null;
      }

      IContext current = widget;
      do
      {
        if (current is IScopeHost)
        {
          return (IScopeHost)current;
        }

        // The null check also ends the walk when a parent chain ends in null, not only at a
        // self-parented root.
        current = (IContext)((IDocument)current).Parent;
      } while (current != null && current != ((IDocument)current).Parent);

      // no host found
      return null;
    }

    public static string GetQueryId(IScopeHost schost)
    {
      // The id is the host's DID with a prefix, for example DID "W1" gives "SCQ_W1".
      return "SCQ_" + schost.DID;
    }

    #endregion - Static Utilities -

    #region - Iobject Implementation -
    public void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
    {
      // The count comes from GetAttributes at save time and must match the number of IntelliValue
      // elements that Serialize wrote.
      int count = IobjectTools.GetIntValue(attributes["count"]);

      for (int i = 0; i < count; i++)
      {
        try
        {
          _list.Add(new IntelliValue(_env, ssid, reader));
        }
        catch (Exception e)
        {
          ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "ScopeContainer.Deserialize"));
          // After a failed value, the reader is advanced past that value's end element, so the
          // next iteration starts at the next IntelliValue. The bad value is reported and skipped,
          // and the rest still load.
          AbstractReader.ReadAfterSt(reader, "IntelliValue", XmlNodeType.EndElement);
        }
      }

      // Listeners are notified only when at least one value was loaded.
      if (_list.Count > 0)
      {
        RaisePropertyChanged("Values");
      }
    }

    public void GetAttributes(Dictionary<string, string> attributes)
    {
      attributes["count"] = IobjectTools.GetStringValue(_list.Count);
    }

    public void Serialize(XmlTextWriter writer, string ssid)
    {
      foreach (IntelliValue ival in _list)
      {
        ival.Serialize(ssid, writer);
      }
    }

    #endregion
    
    #region - XML Tools -

    public override XElement GetXml()
    {
      XElement root = base.GetXml();
      
      return root;
    }

    public override void LoadXml(XElement root)
    {
      base.LoadXml(root);
    }

    #endregion
  }
}
