/*
 * Defines how an item is sorted (direction, order and whether groups are kept) and how that is
 * stored as attributes. It also provides helpers that reverse a SortTypes value or map it onto
 * SortingType. A new SortInformation keeps groups by default and has order 0. IsEqual treats a
 * missing sort and a natural sort as the same.
 */
namespace LanveRel.IntelliAppServices.Data
{
  using System;
  using System.Collections.Generic;
  using Prism.Runtime.AES.Tools;
  using System.Xml;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Tools;
using Prism.Runtime.Common.Sorting;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

  public static class SortTypesExtensions
  {
    /// <summary>
    /// asc and desc swap with each other; nat and any other value become nat.
    /// </summary>
    public static SortTypes Reverse(this SortTypes t)
    {
      if (t == SortTypes.asc)
        return SortTypes.desc;
      if (t == SortTypes.desc)
        return SortTypes.asc;
      return SortTypes.nat;
    }

    /// <summary>
    /// Every value other than asc and desc maps to SortingType.None.
    /// </summary>
    public static SortingType ToSortingType(this SortTypes t)
    {
      switch (t)
      {
        case SortTypes.desc: return SortingType.Descending;
        case SortTypes.asc: return SortingType.Ascending;
      }
      return SortingType.None;
    }
  }

  public class SortInformation : Iobject
  {
    #region constructors
    public SortInformation()
    {
      IsKeepingGroups = true;
    }
    public SortInformation(SortTypes type):this()
    {
      Type = type;
    }
    public SortInformation(SortTypes type, int order):this(type)
    {
      Order = order;
    }
    #endregion
    #region properties
    public int Order { get; set; }
    public bool IsKeepingGroups { get; set; }
    public SortTypes Type { get; set; }
    #endregion
    public void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
    {
      // The type and order keys are required and throw when absent. kgr is optional, and when it
      // is absent IsKeepingGroups becomes false, even though the constructor defaults it to true.
      Type = (SortTypes)IobjectTools.GetIntValue(attributes["type"]);
      Order = IobjectTools.GetIntValue(attributes["order"]);
      string ikg = null;
      IsKeepingGroups = attributes.TryGetValue("kgr", out ikg) && IobjectTools.GetBoolValue(ikg);
    }
    public void GetAttributes(Dictionary<string, string> attributes)
    {
      attributes["type"] = IobjectTools.GetStringValue((int)Type);
      attributes["order"] = IobjectTools.GetStringValue(Order);
      attributes["kgr"] = IobjectTools.GetStringValue(IsKeepingGroups);
    }

    public void Serialize(XmlTextWriter writer, string ssid)
    {
      
    }
    #region static
    /// <summary>
    /// Two non-null values are compared only by type and grouping flag, so Order is ignored: asc
    /// with order 1 equals asc with order 3.
    /// </summary>
    public static bool IsEqual(SortInformation a, SortInformation b)
    {
      if (a == null && b == null)
        return true;
      if (a == null && b != null && b.Type == SortTypes.nat)
        return true;
      if (b == null && a != null && a.Type == SortTypes.nat)
        return true;

      return a != null && b != null && b.Type == a.Type && b.IsKeepingGroups == a.IsKeepingGroups;

    }
    #endregion
  }

}
