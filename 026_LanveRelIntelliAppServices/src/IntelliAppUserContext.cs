/*
 * Narrows a query's scope using the user's context selections from ContextProvider. For each data
 * source, the provider's member references become one set per dimension. These sets are cached by
 * document DID together with LastModified, so they are rebuilt only when the document changes.
 * ApplyContext then finds a dimension of the query and gets the tables joined to it. Each cached
 * set whose first field sits in one of those tables is either added to the scope as a slicer or
 * intersected with the scope's existing set for the same dimensionality.
 */
namespace LanveRel.IntelliAppServices
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using LanveRel.InformationSourceManager.Documents;
  using Prism.Libraries.QuestionComposition.Data;
  using Prism.Libraries.QuestionComposition.Data.Sets;
  using LanveRel.InformationSourceManager.Tools;
  using System.Collections.Concurrent;
  using Prism.Libraries.QuestionComposition.Tools;
  using Prism.Libraries.QuestionComposition.Data.Slicers;
  using LanveRel.IntelliAppServices.Tools;
  using Prism.Runtime.Base.Exceptions;
  using LanveRel.IntelliAppServices.Query;

  public class IntelliAppUserContext
  {
    #region properties
    public IUserContextProvider ContextProvider { get; set; }
    #endregion
    #region private
    /// <summary>
    /// The key is the data source document's DID, and the long is the LastModified value the sets
    /// were built from.
    /// </summary>
    private ConcurrentDictionary<string, Tuple<Set[], long>> _cache = new ConcurrentDictionary<string, Tuple<Set[], long>>();
    #region private methods

    private Set[] GenerateUal(DataSourceDocument dsd, MemRef[] refs)
    {
      if (refs == null || refs.Length == 0)
        return new Set[] { };
      IDimension dimension;
      IEnumerable<IMember> members;
      var list = new List<Set>();

      // References are grouped by dimension; a dimension that does not resolve, or whose names
      // produce no members, is skipped instead of failing the whole list.
      foreach (var group in refs.GroupBy(r => r.Dimension))
      {
        if ((dimension = (group.Key.Resolve(dsd.DataSource))) == null)
          continue;
        if ((members = TEXT2UAL.CreateMembers(dimension, group.Select(m => m.Name), null, null)) == null)
          continue;
        if (group.Count() == 0)
          continue;
        list.Add(new Set(MSTools.Create(members)));
      }
      return list.ToArray();
    }

    #region IntelliAppM

    /// <summary>
    /// Returns the first live dimension that is not the measure dimension, or null when there is
    /// none.
    /// </summary>
    private IDimension GetValidDimension(DimensionReadOnlyCollection dimensions)
    {
      if (dimensions == null)
        return null;
      return dimensions.Where(d => !d.IsDeadDimension).Where(d => d.DimensionType != DimensionTypes.Measure).FirstOrDefault();
    }
    private IDimension GetValidMeasureDimension(DimensionReadOnlyCollection dimensions)
    {
      if (dimensions == null)
        return null;
      return dimensions.Where(d => !d.IsDeadDimension).Where(d => d.DimensionType == DimensionTypes.Measure).FirstOrDefault();
    }

    private IDimension GetDimensionFromForegroundSlicers(Prism.Libraries.QuestionComposition.Data.Query query)
    {
      if (query == null)
      {
        return null;
      }
      var slicers = query.GetForegroundSlicers();
      if (slicers == null || slicers.Count == 0)
      {
        return null;
      }
      // Only the first foreground slicer is drilled, and the search stops at the first valid
      // dimension.
      var dimensionFinder = new IAssignableSeeker<IDimension>(null, true) { HaltOnFirstValidDimension = true };
      dimensionFinder.Drill(slicers[0]);
      return dimensionFinder.FirstValidDimension;
    }


    private bool TryGetScopedDimension(IQuery query, out IDimension dim)
    {
      if (query == null || query.Scope == null)
      {
        dim = null;
        return false;
      }

      dim = GetValidDimension(query.Scope.Dimensions);
      if (dim == null)
        return false;
      return true;
    }
    private bool TryGetQueryDimension(Prism.Libraries.QuestionComposition.Data.Query query, out IDimension dim)
    {
      if (query == null)
      {
        dim = null;
        return false;
      }
      dim = GetValidDimension(query.Dimensions);
      if (dim == null)
        return false;
      return true;
    }
    private IDimension GetAnyDimension(IQuery query)
    {
      if (query == null)
        return null;
      var bq = query.GetQueryObject();
      IDimension selectedDimension;
      // Sources are tried in order: the query object's own dimensions, then the scope's
      // dimensions, then the first foreground slicer.
      if (TryGetQueryDimension(bq, out selectedDimension))
      {
        return selectedDimension;
      }
      if (TryGetScopedDimension(query, out selectedDimension))
      {
        return selectedDimension;
      }

      return GetDimensionFromForegroundSlicers(bq);
    }
    /// <summary>
    /// Returns null when no dimension is found; otherwise returns the table names joined to that
    /// dimension in its data source.
    /// </summary>
    private HashSet<string> GenerateDisjoinedSubGraphTableSet(IQuery query)
    {
      var dimension = GetAnyDimension(query);
      if (dimension == null)
        return null;
      return dimension.ParentDataSource.GetSubJoinedGraphTableNames(dimension);
    }

#endregion
#endregion
    #endregion
    internal void ApplyContext(IQuery query, IIntelliQuery iquery)
    {
      // Without a provider the query is left unchanged, and the argument checks below are never
      // reached.
      if (ContextProvider == null)
        return;
      PrismNullArgumentException.VerifyNotNull(query, "query");
      PrismNullArgumentException.VerifyNotNull(iquery, "iquery");
      var dsd = iquery.Datasource;
      Tuple<Set[],long> ustatus = null;
      // The entry is rebuilt when it is missing or stale; for example, a cached LastModified of
      // 100 against a current 105 triggers a new GetContext call.
      if (!_cache.TryGetValue(dsd.DID, out ustatus) || ustatus.Item2 != dsd.LastModified)
      {
        // A provider failure propagates to the caller, so nothing is cached for it.
        MemRef[] selectedItems = ContextProvider.GetContext(dsd);
        ustatus = new Tuple<Set[], long>(GenerateUal(dsd, selectedItems), dsd.LastModified);
        _cache[dsd.DID] = ustatus;
      }

      // An empty context has nothing to apply to the scope.
      if (ustatus.Item1.Length == 0)
        return;
      //it is only relevant in hierarchycal dimensions, thats why we pass it

      var sgts = GenerateDisjoinedSubGraphTableSet(query);
      if (sgts == null || sgts.Count == 0)
        return;
      foreach (var set in ustatus.Item1)
      {
        var fieldd = set.Dimensionality.DimensionFields.FirstOrDefault();
        // Only sets whose first dimension field belongs to a table in the query's joined subgraph
        // are applied.
        if (!sgts.Contains(fieldd.FieldTableName))
          continue;

        //if the dimension is not in the scope, we simply add it
        if (!query.Scope.Dimensions.Contains(set.Dimensionality))
        {
          query.Scope.Add(set.Slicer);
          continue;
        }
        //if the dimension is in the scope, we need to reduce its set
        var setcol = SetTools.CreateSets(query.Scope, false);
        Set clashingSet = null;
        if (setcol.TryGetByDimensionality(set.Dimensionality, out clashingSet))
        {
          //no questions asked, we simply intersect
          setcol.AddAndReplace(SetTools.Intersect(clashingSet, set));
          query.Scope.Clear();
          query.Scope.Add(setcol.SlicerCollection);
        }
      }

    }
  }

}
