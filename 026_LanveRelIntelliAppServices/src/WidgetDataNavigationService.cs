/*
 * Static helpers that move around the set items on a widget's data panels. They find a set item's
 * hierarchy item and list hierarchies not yet used on the panels. They expand or drill down along
 * a hierarchy path, drill up or collapse back toward a named caption, and insert, replace or hide
 * items in the host collection. Expand and DrillDown first undo any existing expansion or drill on
 * the item, apply the child's set, and then step level by level toward an optional deeper target.
 * Methods that change the layout take a refresh flag and call Refresh on Host.Host once, after all
 * changes; recursive calls pass false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;

namespace LanveRel.IntelliAppServices
{
  public static class WidgetDataNavigationService
  {
    /// <summary>
    /// A null item, or one with no matching hierarchy, gives false instead of throwing.
    /// </summary>
    public static bool CanGoDown(SetItem item)
    {
      HierarchyItem hitem = GetHierarchyItem(item);
      if (hitem == null)
      {
        return false;
      }

      return !hitem.IsLeaf;
    }

    public static IEnumerable<string> GetAvailableReplacementsNames(SetItem item)
    {
      // Select is deferred, so names are produced only as the caller enumerates.
      return GetAvailableReplacements(item).Select<Hierarchy, string>(h => h.Name);
    }

    public static IEnumerable<Hierarchy> GetAvailableReplacements(SetItem item)
    {
      // A null item gives an empty sequence instead of throwing.
      if (item == null)
        return Enumerable.Empty<Hierarchy>();

      // Only data panels other than MeasuresPanel and BgPanel count as already showing a
      // hierarchy.
      var pnls = item.Host.Host.Panels.OfType<DataPanel>().Where(p => !(p is MeasuresPanel) && !(p is BgPanel));
      // Flattens every panel item with its enumerated sub-items and keeps one per Dimensionality,
      // so ToDictionary gets no duplicate keys.
      var itemsMap = pnls
        .SelectMany(p => p.Items.SelectMany(i => i.Enumerate()))
        .Distinct(i => i.Dimensionality)
        .ToDictionary(i => i.Dimensionality);

      var hms = item.Host.Host.HierarchyManager.AllAvailableHierarchies;

      // A hierarchy is offered only if its Dimensionality is not on any counted panel. The filter
      // is deferred, but the map was built when this method was called.
      return hms.Where(h => !itemsMap.ContainsKey(h.Dimensionality));
    }

    // Returns the hierarchy item corresponding to a Set Item.
    public static HierarchyItem GetHierarchyItem(SetItem setItem)
    {
      if (setItem == null)
      {
        return null;
      }

      Hierarchy hierarchy = null;
      // If the root is a HierarchySetItem, the hierarchy is looked up by name. Otherwise the first
      // hierarchy is taken that has a flattened item with the same Dimensionality that IsMatching
      // the set item.
      var hierarchySetItem = setItem.Root as HierarchySetItem;
      if (hierarchySetItem != null)
      {
        hierarchy = setItem.Host.Host.HierarchyManager[hierarchySetItem.HierarchyName];
      }
      else
      {
        hierarchy = setItem.Host.Host.HierarchyManager.AllAvailableHierarchies
          .Where(h => h.Flatten().Where(hitem => hitem.Dimensionality == setItem.Dimensionality && hitem.IsMatching(setItem)).FirstOrDefault() != null)
          .FirstOrDefault();
      }       

      if (hierarchy == null)
      {
        return null;
      }

      // Within the found hierarchy, the item at the set item's Dimensionality is returned.
      return hierarchy.Root.Get(setItem.Dimensionality);
    }

    public static void Expand(SetItem setItem, HierarchyItem child, IEnumerable<Object> memberObjects,
      IFormatProvider formatProvider, string format,
      bool refresh)
    {
      // Passes no target, so only the single child level is applied.
      Expand(setItem, child, memberObjects, null, formatProvider, format, refresh);
    }

    public static void Expand(SetItem setItem, HierarchyItem child, IEnumerable<Object> memberObjects,
      HierarchyItem target,
      IFormatProvider formatProvider, string format,
      bool refresh)
    {
      PrismNullArgumentException.VerifyNotNull(setItem, "setItem");
      PrismNullArgumentException.VerifyNotNull(child, "child");

      // When memberObjects is null, members stays null and is passed on as null.
      IEnumerable<IMember> members = null;
      if (memberObjects != null)
      {
        members = TEXT2UAL.CreateMembers(setItem.Dimensionality, memberObjects, formatProvider, format);
      }

      // Clears any current state first. Because of else-if, only one of collapse or drill-up runs.
      if (setItem.IsExpanded)
      {
        setItem.Collapse(false, true);
      }
      else if (setItem.IsDrilled)
      {
        setItem.DrillUp(false, true);
      }

      // Expands with a DeepClone of the child's set and continues from the first resulting item.
      SetItem target_item = setItem.Expand(members, new Set[] { child.Set.DeepClone() }, true, false, false).FirstOrDefault();

      // Target is appended to its parent list and the first entry dropped. Each remaining level is
      // then applied in turn, stopping once the current item's Dimensionality equals the entry's.
      // For a parent list [A, B], the loop visits B, then target.
      if (target != null && target != child)
      {
        var parents = target.GetParents(target_item.Dimensionality);
        parents.AddLast(target);
        parents.RemoveFirst();
        foreach (var h in parents)
        {
          if (target_item.Dimensionality == h.Dimensionality)
          {
            break;
          }
          target_item = target_item.Expand(null, new Set[] { h.Set.DeepClone() }, true, false, false).FirstOrDefault();
        }
      }

      // Refreshes once, after the whole path has been applied.
      if (refresh)
        setItem.Host.Host.Refresh(false, false, false);
    }

    public static void DrillDown(SetItem setItem, Set child, IEnumerable<IMember> members, bool refresh)
    {
      PrismNullArgumentException.VerifyNotNull(setItem, "setItem");
      PrismNullArgumentException.VerifyNotNull(child, "child");

      // Unlike the other overloads, this one does not reset existing expansion or drill. It passes
      // refresh straight to the set item's DrillDown.
      setItem.DrillDown(members, Prism.Runtime.Base.Tools.Collections.CreateList<Set>(child), true, false, refresh);
    }

    public static void DrillDown(SetItem setItem, HierarchyItem child, IEnumerable<Object> memberObjects,
      HierarchyItem target,
      IFormatProvider formatProvider, string format,
      bool refresh)
    {
      PrismNullArgumentException.VerifyNotNull(setItem, "setItem");
      PrismNullArgumentException.VerifyNotNull(child, "child");

      IEnumerable<IMember> members = null;
      if (memberObjects != null)
      {
        members = TEXT2UAL.CreateMembers(setItem.Dimensionality, memberObjects, formatProvider, format);
      }

      // Same steps as Expand, but each level is drilled instead of expanded.
      if (setItem.IsExpanded)
      {
        setItem.Collapse(false, true);
      }
      else if (setItem.IsDrilled)
      {
        setItem.DrillUp(false, true);
      }

      SetItem target_item = setItem.DrillDown(members, new Set[] { child.Set.DeepClone() }, true, false, false).FirstOrDefault();

      if (target != null && target != child)
      {
        var parents = target.GetParents(target_item.Dimensionality);
        parents.AddLast(target);
        parents.RemoveFirst();                
        foreach (var h in parents)
        {
          if (target_item.Dimensionality == h.Dimensionality)
          {
            break;
          }
          target_item = target_item.DrillDown(null, new Set[] { h.Set.DeepClone() }, true, false, false).FirstOrDefault();
        }
      }

      if (refresh)
        setItem.Host.Host.Refresh(false, false, false);
    }

    public static void DrillDown(SetItem setItem, Set child, IEnumerable<Object> memberObjects,
      IFormatProvider formatProvider, string format,
      bool refresh)
    {
      // Passes no target, so only the single child level is drilled.
      DrillDown(setItem, (HierarchyItem)child, memberObjects, null, formatProvider, format, refresh);
    }

    /// <summary>
    /// Drills down on a hierarchy with a simple default behavior
    /// </summary>
    /// <param name="sitem"></param>
    /// <param name="hitem"></param>
    /// <param name="members"></param>
    /// <param name="refresh"></param>
    public static void DrillDownDefaultHierarchy(SetItem sitem, HierarchyItem hitem, IEnumerable<IMember> members, bool refresh)
    {
      PrismNullArgumentException.VerifyNotNull(sitem, "setItem");
      PrismNullArgumentException.VerifyNotNull(hitem, "hitem");
      // A leaf throws here, whereas CanGoDown just returns false.
      if (hitem.IsLeaf)
      {
        throw new InvalidOperationException(String.Format("'{0}' is a leaf item and cannot be drilled down", hitem.Set.Caption));
      }

      // Unlike Expand, these are two separate checks, so both drill-up and collapse can run.
      if (sitem.IsDrilled)
      {
        sitem.DrillUp(false, true);
      }
      if (sitem.IsExpanded)
      {
        sitem.Collapse(false, true);
      }
      // Drills to the first child's set through the Set overload, which does not reset the state
      // again.
      DrillDown(sitem, hitem.Children[0].Set, members, refresh);
    }

    #region common code


    public static void DrillUp(SetItem setItem, string target, bool refresh)
    {
      PrismNullArgumentException.VerifyNotNull(setItem, "setItem");

      // Leaf items return at once, with no refresh even when one was asked for.
      if (setItem.IsLeaf)
      {
        return;
      }

      setItem.DrillUp(false, true);
      // Walks to parents until the caption matches target, ignoring case, or the root is reached.
      // The matching item is drilled up too. From Month to target Year: Month, Quarter, then Year
      // are drilled up, and the walk stops at Year. An empty target means one level only.
      if (!string.IsNullOrEmpty(target) && !setItem.IsRoot && !setItem.Caption.Equals(target, StringComparison.OrdinalIgnoreCase))
      {
        DrillUp((SetItem)setItem.Parent, target, false);
      }
      
      if (refresh)
      {
        setItem.Host.Host.Refresh(false, false, false);
      }
    }

    public static void Collapse(SetItem setItem, string target, bool refresh)
    {
      PrismNullArgumentException.VerifyNotNull(setItem, "setItem");

      if (setItem.IsLeaf)
      {
        return;
      }

      setItem.Collapse(false, true);
      // Same walk as DrillUp, but collapsing each level instead.
      if (!string.IsNullOrEmpty(target) && !setItem.IsRoot && !setItem.Caption.Equals(target, StringComparison.OrdinalIgnoreCase))
      {
        Collapse((SetItem)setItem.Parent, target, false);
      }

      if (refresh)
      {
        setItem.Host.Host.Refresh(false, false, false);
      }
    }

    public static void InsertBefore(SetItem s, Hierarchy h, bool refresh)
    {
      // Math.Max turns a negative index into 0, so the new set goes to the front.
      int index = s.Host.IndexOf(s);
      s.Host.Insert(Math.Max(0, index), h.Root.Set.DeepClone());
      if (refresh)
        s.Host.Host.Refresh(false, false, false);
    }

    public static void InsertAfter(SetItem s, Hierarchy h, bool refresh)
    {
      int index = s.Host.IndexOf(s);
      // Math.Min keeps the position within Count. An index of -1 becomes 0.
      s.Host.Insert(Math.Min(index + 1, s.Host.Count), h.Root.Set.DeepClone());
      if (refresh)
        s.Host.Host.Refresh(false, false, false);
    }

    public static void Replace(SetItem s, Hierarchy h, bool refresh)
    {
      int index = s.Host.IndexOf(s);
      // Removing, then inserting at the same index, puts the new root set in the old item's place.
      // The index is not clamped here.
      s.Host.RemoveAt(index);
      s.Host.Insert(index, h.Root.Set.DeepClone());
      if (refresh)
        s.Host.Host.Refresh(false, false, false);
    }

    public static void Hide(SetItem s, bool refresh)
    {
      s.Host.Remove(s);
      if (refresh)
        s.Host.Host.Refresh(false, false, false);
    }
    #endregion
  }
}
