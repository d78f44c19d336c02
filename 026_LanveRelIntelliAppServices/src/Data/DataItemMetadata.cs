/*
 * Builds the sort part of an item's metadata, which derived classes write out through CopyTo. The
 * constructor keeps the item and its current SortInfo. GetSortInfo reports that sort unless it is
 * missing or natural. In that case it borrows the grouping flag from another foreground item that
 * has a real sort, and still reports the sort as natural.
 */
namespace LanveRel.IntelliAppServices.Data
{
  using System;
  using LanveRel.IntelliAppServices.Data.Panels.Items;
  using LanveRel.IntelliAppServices.Data.Panels;
  using Prism.Runtime.Base.Exceptions;
  using System.Dynamic;
  using System.Linq;

  public abstract class DataItemMetadata<TItem> where TItem : DataPanelItem
  {
    #region properties
    public SortInformation SortInfo { get; protected set; }
    public TItem Item { get; protected set; }
    #endregion
    #region methods
    protected obj TryGetSiblingSortInfo()
    {
      // Searches Item.Host.Host.Panels for the first non-background item, other than this one,
      // whose sort is set and not nat; only its IsKeepingGroups value is carried over.
      var sibling = Item.Host.Host.Panels.EnumerateNonBackgroundItems().Where(item => item != this.Item && item.SortInfo != null && item.SortInfo.Type != SortTypes.nat).FirstOrDefault();
      
      if (sibling == null)
      {
        return null;
      }
      var sortInfo = new obj();
      sortInfo["sort"] = SortTypes.nat.ToString();
      sortInfo["isKeepingGroups"] = sibling.SortInfo.IsKeepingGroups;

      return sortInfo;
    }
    protected obj GetSortInfo()
    {
      if (this.SortInfo == null || this.SortInfo.Type == SortTypes.nat)
        return TryGetSiblingSortInfo();
      var sortInfo = new obj();
      sortInfo["sort"] = this.SortInfo.Type.ToString();
      sortInfo["isKeepingGroups"] = this.SortInfo.IsKeepingGroups;
      // Order is written only when it is positive, so an order of 0 leaves out the sortOrder key.
      if (this.SortInfo.Order > 0)
        sortInfo["sortOrder"] = this.SortInfo.Order;
      return sortInfo;
    }
    #endregion
    #region constructors
    public DataItemMetadata(TItem item)
    {
      PrismNullArgumentException.VerifyNotNull(item, "item");
      Item = item;
      this.SortInfo = item.SortInfo;
    }
    #endregion

    public abstract void CopyTo(obj d);

  }
}
