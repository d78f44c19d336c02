using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;

namespace Prism.Runtime.Common.Serialization.Compound
{
  /// <summary>
  /// A smart container class that used to store <see cref="CResource"/> within a compound
  /// storage. This class stores resource in the Resources folder of the compound
  /// storage the resources belongs to. All places that required extendability might store their
  /// resources in here, identified by their key.
  /// </summary>
  public class CResources : IEnumerable<CResource>
  {
    /// <summary>
    /// Ordered list of the resources contained within this instance.
    /// </summary>
    private List<CResource> _list;

    /// <summary>
    /// Resources contained within this instance, indexed by their key.
    /// </summary>
    private Dictionary<string, CResource> _map;

    /// <summary>
    /// Initializes a new instance of the <see cref="CResources"/> class.
    /// </summary>
    public CResources(CFolder folder)
    {
      PrismNullArgumentException.VerifyNotNull(folder, "folder");

      // The lists stay null until Load assigns them, so IsInitialized remains false.
      this.Folder = folder;
    }

    void Load()
    {
    }

    void Save()
    {
    }

    /// <summary>
    /// Gets a value indicating whether this resources container is fully initialized.
    /// </summary>
    /// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
    internal bool IsInitialized
    {
      get { return _list != null && _map != null; }
    }

    /// <summary>
    /// Gets the compound folder where resources contained within this instance are stored into.
    /// </summary>
    internal CFolder Folder
    {
      get;
      private set;
    }

    #region IEnumerable<T> interface implementation

    IEnumerator IEnumerable.GetEnumerator()
    { 
      if (!this.IsInitialized)
        Load();

      return _list.GetEnumerator();
    }

    public IEnumerator<CResource> GetEnumerator()
    {
      if (!this.IsInitialized)
        Load();

      return _list.GetEnumerator();
    }

    public CResource this[string key]
    {
      get
      {
        if (!this.IsInitialized)
          Load();

        // Throws KeyNotFoundException for an unknown key.
        return _map[key];
      }
    }
    #endregion

    #region Resources Collection
    /// <summary>
    /// Remove the given resource from this resources collection.
    /// </summary>
    /// <param name="key">the resource indentifier to be removed</param>
    public void Remove(string key)
    {
      if (!this.IsInitialized)
        Load();

      CResource cresource;
      if (!_map.TryGetValue(key, out cresource))
        return;

      // The stream is deleted from storage before the in-memory entries, so a failing delete
      // leaves the collection unchanged.
      Folder.DeleteCFile(cresource.File.Name);
      _list.Remove(cresource);
      _map.Remove(cresource.Key);
    }

    /// <summary>
    /// Add a new resource to this resource collection.
    /// </summary>
    /// <param name="resource">the resource to be add to this collection</param>
    public void Add(CResource resource)
    {
      PrismNullArgumentException.VerifyNotNull(resource, "resource");

      if (!this.IsInitialized)
        Load();

      if (_map.ContainsKey(resource.Key))
        throw KeyAlreadyExistsException.Generate(resource.Key);

      // A file name already in the folder throws rather than overwriting an existing stream.
      string filename = GetFilename(resource.Key);
      if (Folder.CFiles.Contains(filename))
        throw KeyAlreadyExistsException.Generate(filename);

      resource.Host = this;
      // create is true, so a missing stream is made here and the resource becomes hosted.
      resource.File = Folder.GetFile(filename, true);
      _list.Add(resource);
      _map.Add(resource.Key, resource);
    }
    #endregion

    #region Types registration
    static Dictionary<string, Type> _resourceTypes = new Dictionary<string, Type>();

    /// <summary>
    /// Registers the resource type.
    /// </summary>
    /// <param name="resourceType">Type of the resource.</param>
    public static void RegisterResourceType(Type resourceType)
    {
    }

    #endregion

    #region Helper methods
    static string GetFilename(string key)
    {
      // Resources folder cannot store more than 31 characters filenames,
      // but in fact it takes less: 30!
      return StringTools.ToCharactersOnlyKeepLength(Guid.NewGuid().ToString(), 30);
    }
    #endregion
  }
}
