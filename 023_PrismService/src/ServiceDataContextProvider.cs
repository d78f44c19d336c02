/*
 * Supplies the current dashboard user's context members for a datasource, fetched from the
 * RenneTia service and flattened into MemRef values. Fetched contexts are kept in a static cache
 * shared by all instances. The cache is keyed by datasource id and user name, and an entry is
 * valid only while the datasource's LastModified value is unchanged.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.Documents;
using RenneTia.Shared.DataContext;
using RenneTia.Shared.WCF;
using RenneTia.Shared.Interfaces;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Service
{
  public class ServiceDataContextProvider : IUserContextProvider
  {
    internal ServiceDataContextProvider(PrismDashboard dashboard)
    {
      PrismNullArgumentException.VerifyNotNull(dashboard, "dashboard");
      Dashboard = dashboard;
    }

    public PrismDashboard Dashboard { get; private set; }

    #region static part to cache user contexts
    static private ConcurrentDictionary<string, Tuple<long, UserContext>> _cache
      = new ConcurrentDictionary<string, Tuple<long, UserContext>>();

    /// <summary>
    /// For example, datasource id "d1" and user "u1" give the key "d1_u1".
    /// </summary>
    static private string GetUserContextKey(string dsdid, string username)
    {
      return dsdid + '_' + username;
    }
    #endregion

    /// <summary>
    /// Turns each member of each dimension into a MemRef whose DimRef is built from the dimension
    /// name; a null context or one without dimensions yields an empty array.
    /// </summary>
    private MemRef[] Convert(UserContext context)
    {
      var contextvalues = new System.Collections.Generic.List<MemRef>();
      if (context != null)
      {
        DimRef dimref;
        foreach (var dimctxt in context.DimensionsContext)
        {
          dimref = new DimRef(dimctxt.DimensionName, null);
          foreach (var member in dimctxt.Members)
            contextvalues.Add(new MemRef(dimref, member));
        }
      }
      return contextvalues.ToArray();
    }

    private UserContext GetUserContext(DataSourceDocument dsd)
    {
      var username = this.Dashboard.UserName;
      var ckey = GetUserContextKey(dsd.DID, username);
      UserContext context = null;

      Tuple<long, UserContext> timedcontext;
      // A cached entry is reused only if it was stored with the same LastModified value; otherwise
      // a fresh context is fetched and overwrites the entry.
      if (_cache.TryGetValue(key: ckey, value: out timedcontext) &&
        timedcontext.Item1 == dsd.LastModified)
      {
        context = timedcontext.Item2;
      }
      else
      {
        using (RenneTiaClient<IRenneTiaService> client = LanveRel.InformationSourceManager.Abacus.Service.CreateClient<IRenneTiaService>(dsd))
        {
          context = client.Service.GetDataContext(dsd.AbacusData.Cloud.ID, username);
          // A null reply is replaced by an empty context, so the cache and callers get a non-null
          // value, and the user name is set on the context in both cases.
          if (context == null) context = new UserContext(username, Enumerable.Empty<DimensionContext>());
          context.UserName = username;
          _cache[ckey] = new Tuple<long, UserContext>(dsd.LastModified, context);
        }
      }

      return context;
    }

    public MemRef[] GetContext(DataSourceDocument dsd)
    {
      // Null and non-Abacus datasources return null rather than an empty array.
      if (dsd == null || !dsd.IsAbacus) return null;

      return Convert(GetUserContext(dsd));
    }
  }
}
