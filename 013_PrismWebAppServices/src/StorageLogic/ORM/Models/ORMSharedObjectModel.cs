/*
 * Gives typed access to a shared object's fields, which are held in a dynamic model handed to the
 * base class. Each property reads and writes the DynamicModel member of the same name through
 * dobject helpers, so the dynamic object stays the only store and no property keeps its own field.
 * Shares wraps this model in an ORMSharedObjectSharesModel made once in the constructor, while
 * Tags has no backing data.
 */
using System;
using System.Dynamic;

// (namespace Prism.Interfaces is declared nowhere and nothing from it is used) using Prism.Interfaces;
using ValvaRo.Repository;
// (namespace Prism.Web.AppServices.StorageLogic.ORM.Repository is declared nowhere and nothing from it is used) using Prism.Web.AppServices.StorageLogic.ORM.Repository;

namespace Prism.Web.AppServices.StorageLogic.ORM.Models
{
  public class ORMSharedObjectModel : ORMModelBase, ISharedObjectModel
  {
    private ORMSharedObjectSharesModel _shares;

    public ORMSharedObjectModel(object model)
      : base(model)
    {
      // Runs after base(model) and passes this, so the shares wrapper works on the same object
      // instead of a copy.
      _shares = new ORMSharedObjectSharesModel(this);
    }

    public string type 
    {
      get { return dobject.GetString(DynamicModel, "type"); }
      set { dobject.Set(DynamicModel, "type", value); }
    }

    public string id 
    {
      get { return dobject.GetString(DynamicModel, "id"); }
      set { dobject.Set(DynamicModel, "id", value); }
    }
    
    
    public string desc
    {
      get { return dobject.GetString(DynamicModel, "desc"); }
      set { dobject.Set(DynamicModel, "desc", value); }
    }


    public string title
    {
      get { return dobject.GetString(DynamicModel, "title"); }
      set { dobject.Set(DynamicModel, "title", value); }
    }


    public string did
    {
      get { return dobject.GetString(DynamicModel, "did"); }
      set { dobject.Set(DynamicModel, "did", value); }
    }


    public string user
    {
      get { return dobject.GetString(DynamicModel, "user"); }
      set { dobject.Set(DynamicModel, "user", value); }
    }


    public string owner
    {
      get { return dobject.GetString(DynamicModel, "owner"); }
      set { dobject.Set(DynamicModel, "owner", value); }
    }

    
    public string source
    {
      get { return dobject.GetString(DynamicModel, "source"); }
      set { dobject.Set(DynamicModel, "source", value); }
    }


    /// <summary>
    /// The dates and usageCount use typed Get&lt;T&gt; reads, while the string fields go through
    /// GetString.
    /// </summary>
    public DateTime created
    {
      get { return dobject.Get<DateTime>(DynamicModel, "created"); }
      set { dobject.Set(DynamicModel, "created", value); }
    }


    public DateTime lastUpdated
    {
      get { return dobject.Get<DateTime>(DynamicModel, "lastUpdated"); }
      set { dobject.Set(DynamicModel, "lastUpdated", value); }
    }


    public DateTime lastUsed
    {
      get { return dobject.Get<DateTime>(DynamicModel, "lastUsed"); }
      set { dobject.Set(DynamicModel, "lastUsed", value); }
    }


    public long usageCount
    {
      get { return dobject.Get<long>(DynamicModel, "usageCount"); }
      set { dobject.Set(DynamicModel, "usageCount", value); }
    }

    /// <summary>
    /// Always null, so callers must check before using tags.
    /// </summary>
    public ISharedObjectTagsModel Tags { get { return null; } }

    /// <summary>
    /// Returns the same instance on every call, the one created in the constructor.
    /// </summary>
    public ISharedObjectSharesModel Shares { get { return _shares; } }
  }
}
