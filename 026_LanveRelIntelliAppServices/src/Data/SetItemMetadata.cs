using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Tools;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;

namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// Describes to the client which actions a set item allows (expand, drill, collapse, hide and
    /// so on).
    /// </summary>
    public class SetItemMetadata : DataItemMetadata<SetItem>
    {
        public SetItemMetadata(SetItem sitem) : base(sitem)
        {

        }

        #region Public Properties
        /// <summary>
        /// Gets a value indicating whether the Item can support [collapse].
        /// 
        /// The condition: If the item is expanded but not drilled down
        /// </summary>
        /// <value>
        ///   <c>true</c> if [collapse] support; otherwise, <c>false</c>.
        /// </value>
        public bool CanCollapse
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets a value indicating whether the Item can support [drill down].
        /// 
        /// The condition: this set item is a leaf. There is a children parameter that points to a
        /// hierarchy, which is a non-leaf hierarchy and there is no item for that hierarchy dimension 
        /// in the panel already.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the Item can support [drill down]; otherwise, <c>false</c>.
        /// </value>
        public bool CanDrillDown
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether the Item can support [expand].
        /// 
        /// The condition: If the item is a leaf
        /// </summary>
        /// <value>
        ///   <c>true</c> if the Item can support [expand]; otherwise, <c>false</c>.
        /// </value>
        public bool CanExpand
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets a value indicating whether this instance can hide.
        /// </summary>
        /// <value><c>true</c> if this instance can hide; otherwise, <c>false</c>.</value>
        public bool CanHide
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether the item can support [drill up].
        /// 
        /// The condition : is not the root item and the parent item isn't drilled
        /// </summary>
        public bool CanDrillUp
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the item's available aggregattion setting.
        /// </summary>
        /// <value>The aggregations.</value>
        public AggregationBase[] Aggregations
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the availabe drill up a pointer.
        /// </summary>
        public SetItem[] AvailableDrillUpTo
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the availabe drill down a pointer.
        /// </summary>
        public HierarchyItem[] AvailableDowns
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the availabe replacements dimension.
        /// </summary>
        public Hierarchy[] AvailableReplacements
        {
            get;
            private set;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Background items contribute nothing. Optional entries are written only when they have
        /// content, so the client must treat a missing key as empty.
        /// </summary>
        public override void CopyTo(obj d)
        {
            if (d == null) return;
            if (Item.Host is BgPanel) return;

            obj sortInfo = GetSortInfo();
            if (sortInfo != null)
            {
                d["sort"] = sortInfo;
            }
            d["canExpand"] = CanExpand;
            d["canDrillDown"] = CanDrillDown;
            d["canCollapse"] = CanCollapse;
            d["canDrillUp"] = CanDrillUp;
            d["canHide"] = CanHide;
            d["isExpanded"] = Item.IsExpanded;
            d["isDrilled"] = Item.IsDrilled;
            // Children and the drilled context are sent only for an expanded or drilled item.
            if (Item.IsExpanded || Item.IsDrilled)
            {
                d["children"] = DynamicMetadataFactory.CreateDynamic(
                    Item.Children, startIndex: 0, inclueMeasuresSlicers: true);
                d["context"] = DynamicSlicerFactory.CreateDynamic(
                    new UalContext(Item.Host.Host.Datasource), Item.DrilledSlicer);
            }
            
            if (Aggregations != null && Aggregations.Length > 0)
            {
                d["aggregations"] = new arr(
                    Aggregations.Select(a => a.PrimitiveType.ToString()));
            }

            if (AvailableReplacements != null && AvailableReplacements.Length > 0)
            {
                d["availableReplacements"] = new arr(
                    AvailableReplacements.Select(h => h.Name));
            }

            if(AvailableDrillUpTo != null && AvailableDrillUpTo.Length > 0)
            {
                d["availableUps"] = new arr(
                    AvailableDrillUpTo.Select(i => i.Caption));
            }

            if(AvailableDowns != null && AvailableDowns.Length > 0)
            {
                d["availableDowns"] =new arr(AvailableDowns.Select(i => i.Caption));
            }
        }
        #endregion

        #region Public Operators
        /// <summary>
        /// Computes the capability flags from the item's position in the hierarchy and the
        /// dimensions already used by the non-background panels.
        /// </summary>
        public static SetItemMetadata CreateFrom(SetItem item)
        {
            var si = new SetItemMetadata(item);

            // A background item is returned with every flag false and every array null.
            if (item.Host is BgPanel) return si; // background set item are meta data

            // get corresponding hierarchy item
            HierarchyItem hi = WidgetDataNavigationService.GetHierarchyItem(item);

            // can expand and drill down
            var mapping = item.Host.Host.Panels.EnumerateNonBackground()
                .SelectMany(p => p.Items.SelectMany(i => i.Enumerate())).OfType<SetItem>();
            // Keeps one item per dimensionality so that ToDictionary does not throw on duplicate
            // keys. Only the presence of a key is checked afterwards.
            var itemsMap = mapping.Distinct(i => i.Dimensionality).ToDictionary(i => i.Dimensionality); 

            // can expand
            bool boolCanExpand = (hi != null && !hi.IsLeaf && item.IsLeaf && !itemsMap.ContainsKey(hi.Children[0].Dimensionality));
            // Expand is allowed when the item is a leaf while its hierarchy level is not, and the
            // child level's dimension is not already placed. Drill down follows the same rule.
            si.CanExpand = si.CanDrillDown = boolCanExpand;
            // The item's parent is assumed to be a SetItem; any other parent makes the cast throw.
            si.CanDrillUp = !item.IsRoot && ((SetItem)item.Parent).IsDrilled;
            si.CanCollapse = item.IsExpanded;

            si.SortInfo = item.SortInfo;

            // Only an item at the hierarchy root can be replaced, and only by hierarchies whose
            // dimension is not yet in use.
            if (hi != null && hi.IsRoot)
            {
                // either root item is collapsed or never drilled down
                si.AvailableReplacements = item.Host.Host.HierarchyManager.AllAvailableHierarchies.Where(
                    h => h.Dimensionality != null && !itemsMap.ContainsKey(h.Dimensionality)
                    ).ToArray();
            }
            else
            {
                si.AvailableReplacements = new Hierarchy[0];
            }

            if (hi != null)
            {
                if (si.CanDrillUp)
                {
                    var pt = item.Parent as SetItem;
                    var l = new List<SetItem>();
                    // Gathers the chain of drilled ancestors, nearest first, and stops at the
                    // first ancestor that is not drilled.
                    while (pt != null && pt.IsDrilled)
                    {
                        l.Add(pt);
                        pt = pt.Parent as SetItem;
                    }
                    if (l.Count > 0)
                    {
                        si.AvailableDrillUpTo = l.ToArray();
                    }

                }
                if(boolCanExpand && !hi.IsLeaf)
                {
                    // Skips the current level and offers the deeper levels up to, but not
                    // including, the first one whose dimension is already placed.
                    si.AvailableDowns = hi.FlattenDefault().Skip(1).TakeWhile(i => !itemsMap.ContainsKey(i.Dimensionality)).ToArray();
                }
            }

            if (item.HasAggregations)
            {
                si.Aggregations = item.Aggregations.ToArray();
            }


            // CanHide
            si.CanHide = item.Host.Count > 1;
            return si;
        }
        #endregion
    }
}
