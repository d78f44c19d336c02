/*
 * Menu item for one Set, backed either by a Set object or by a MetadataCache wrapper, plus
 * factories that build such items for a dimension. CreateItemsFor lists a dimension's cached sets
 * in a data source document and checks the ones embedded in an existing set. It also appends any
 * selected set that the cache lacks. CreateGroupItemsFor lists the dimension's groups under a
 * caption label. Items are checkable and keep the menu open by default, and the Set property
 * produces the set on demand from whichever source was given.
 */
using System;
using System.Collections.Generic;

using Prism.Runtime.Common.Menus;

using LanveRel.InformationSourceManager.Cache;

using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data;



using Prism.Runtime.Base.Online;
using LanveRel.InformationSharing.Tools.MetadataMenu.Resources;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Tools.MetadataMenu
{
    public class SetItem : PrismContextMenuItem
    {
        private Set _set;
        private CachedObjectWrap _cachedSet;

        /// <summary>
        /// base reads set.Caption, so a null set fails before _set is assigned.
        /// </summary>
        public SetItem(Set set)
            : base(set.Caption, set.UniqueID)
        {
            _set = set;

            IsStateControl = true;
            AutoCollapsOnClick = false;
        }

        public SetItem(CachedObjectWrap setWrap)
            : base(setWrap.Caption, setWrap.Key)
        {
           // Only wrappers whose ObjectType string equals typeof(Set).ToString() are accepted;
           // anything else throws TypeErrorException.
           if(setWrap.ObjectType != typeof(Set).ToString())
               throw new Runtime.Base.Exceptions.TypeErrorException("Expecting typeof Set, got " + setWrap.ObjectType);

            _cachedSet = setWrap;

            IsStateControl = true;
            AutoCollapsOnClick = false;
        }


        public Set Set
        {
            // Each read calls DeepClone or GetCloneCachedObject again rather than returning a
            // stored object, and a directly given Set takes precedence over the cache wrapper.
            get 
            {
                if (_set != null)
                {
                    return _set.DeepClone(true) as Set;
                }
                else if (_cachedSet != null)
                {
                    return _cachedSet.GetCloneCachedObject() as Set;
                }

                return null;
            }
        }

        public static PrismCustomContextMenuItems CreateItemsFor(DataSourceDocument dsdoc,
                                                                IDimension dim)
        {
            // Both shorter overloads pass no existing set, so nothing starts checked and the out
            // values are dropped.
            return CreateItemsFor(dsdoc, dim, null);
        }

        public static PrismCustomContextMenuItems CreateItemsFor(DataSourceDocument dsdoc,
                                                                IDimension dim,
                                                                EventHandler exeCallback)
        {
            bool isUnion, isIntersection;
            SetCollection sc;

            return CreateItemsFor(dsdoc, dim, null, exeCallback, out isUnion, out isIntersection, out sc);
        }

        public static PrismCustomContextMenuItems CreateItemsFor(DataSourceDocument dsdoc,
                                                    IDimension dim, 
                                                    Set existingSet,
                                                    EventHandler exeCallback,
                                                    out bool isCustomUnion,
                                                    out bool isCustomIntesection,
                                                    out SetCollection selectedSets)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            PrismNullArgumentException.VerifyNotNull(dim, "dim");

            PrismCustomContextMenuItems result = new PrismCustomContextMenuItems();

            // Cached sets are looked up by type name, the dimension's UniqueID and the document's
            // DID.
            CachedObjects cachedSets = MetadataCache.Instance.GetWrappedObjectsByDimensionality(
                                                    typeof(Set).ToString(),
                                                    dim.UniqueID,
                                                    dsdoc.DID);

            selectedSets = Set.ExtractEmbeddedSets(existingSet);
            // existingSets is built from selectedSets and shrinks in the first loop; what remains
            // are the selected sets with no cached counterpart.
            SetCollection existingSets = new SetCollection(selectedSets);

            // Both flags are false when there is no existing set.
            isCustomUnion = existingSet != null && existingSet.IsCustomUnion;
            isCustomIntesection = existingSet != null && existingSet.IsCustomIntersection;

            #region building the items collection

            SetItem item;

            // For example, a cache of {S1, S2, S3} with selected {S2, S9} gives items S1, S2
            // (checked) and S3, and then the second loop appends S9 checked.
            for (int i = 0; i < cachedSets.Count; i++)
            {
                item = new SetItem(cachedSets[i]);
                item.ExecutionCallback = exeCallback;

                if (selectedSets.ContainsKey(cachedSets[i].Key))
                    item.Checked = true;

                if (existingSets.ContainsKey(cachedSets[i].Key))
                    existingSets.Remove(cachedSets[i].Key);

                result.Add(item);
            }

            for (int i = 0; i < existingSets.Count; i++)
            {
                item = new SetItem(existingSets[i]);
                item.ExecutionCallback = exeCallback;
                item.Checked = true;

                result.Add(item);
            }
            #endregion

            return result;
        }


        public static PrismCustomContextMenuItems CreateGroupItemsFor(IDimension dim, bool autoCollapse)
        {
            return CreateGroupItemsFor(dim, autoCollapse, null);
        }

        public static PrismCustomContextMenuItems CreateGroupItemsFor(IDimension dim, bool autoCollapse, EventHandler exeCallback)
        {
            PrismNullArgumentException.VerifyNotNull(dim, "dim");

            PrismCustomContextMenuItems result = new PrismCustomContextMenuItems();

            // Groups are listed in the order GetGroupsSortedRaw returns them.
            CachedObjects cachedSetGroups = MetadataCache.Instance.GetGroupsSortedRaw(dim);
           

            #region building the groups collection
            
            SetItem groupItem;
            for (int i = 0; i < cachedSetGroups.Count; i++)
            {

                groupItem = new SetItem(cachedSetGroups[i]);
                groupItem.ExecutionCallback = exeCallback;
                groupItem.AutoCollapsOnClick = autoCollapse;

                result.Add(groupItem);
            }

            // The heading label goes first only when there is at least one group, for example
            // "Product Groups" for a dimension captioned Product; an empty result stays empty.
            if (!result.IsEmpty)
            {
                result.Insert(0, new PrismLabelItem(dim.Caption + " Groups"));
            }
            #endregion

            return result;
        }
    }

}
