/*
 * Menu items that stand for a Set, held either directly or through a cached wrapper. Every item is
 * a checkable state control that does not collapse on click. CreateItems lists the cached sets for
 * a dimension and checks those embedded in an existing set. It then appends checked items for
 * embedded sets that the cache list lacks. Through out parameters it also reports whether the
 * existing set is a custom union or a custom intersection. CreateGroupItems lists the sorted
 * cached groups of a dimension under a caption label.
 */
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Menus;
using System;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices.iMenu.Items.Metadata
{
    public class SetItem : iItem
    {
        private Set _set;
        private CachedObjectWrap _cachedSet;

        /// <summary>
        /// set.Caption is read in the base call, so a null set throws NullReferenceException.
        /// </summary>
        public SetItem(Environment env, Set set)
            : base(env, set.Caption, set.UniqueID)
        {
            _set = set;
            this.IsStateControl = true;
            this.AutoCollapsOnClick = false;
        }
        public SetItem(Environment env, CachedObjectWrap setWrap)
            : base(env, setWrap.Caption, setWrap.Key)
        {
            // The check compares the stored type-name string with the full name of Set, and throws
            // TypeErrorException on any other type.
            if(setWrap.ObjectType != typeof(Set).ToString())
            {
                throw new TypeErrorException("Expecting typeof Set, got " + setWrap.ObjectType);
            }

            _cachedSet = setWrap;
            this.IsStateControl = true;
            this.AutoCollapsOnClick = false;
        }

        /// <summary>
        /// A directly held set wins over the cached one. Each read returns a new DeepClone or
        /// GetCloneCachedObject result, and null if the cast to Set fails.
        /// </summary>
        public Set Set
        {
            get
            {
                if (_set != null)
                    return _set.DeepClone(true) as Set;
                if (_cachedSet != null)
                    return _cachedSet.GetCloneCachedObject() as Set;

                return null;
            }
        }

        public static PrismCustomContextMenuItems CreateItems(Environment env, DataSourceDocument dsdoc, IDimension dim)
        {
            return CreateItems(env, dsdoc, dim, null);
        }
        /// <summary>
        /// Passes a null existing set and discards all three out values.
        /// </summary>
        public static PrismCustomContextMenuItems CreateItems(Environment env, DataSourceDocument dsdoc, IDimension dim, EventHandler exeCallback)
        {
            bool isCustomUnion, isCustomIntesection;
            SetCollection selectedSets;
            return CreateItems(env, dsdoc, dim, null, exeCallback, out isCustomUnion, out isCustomIntesection, out selectedSets);
        }
        public static PrismCustomContextMenuItems CreateItems(Environment env, DataSourceDocument dsdoc, IDimension dim,
            Set existingSet, EventHandler exeCallback, out bool isCustomUnion, out bool isCustomIntesection, out SetCollection selectedSets)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            PrismNullArgumentException.VerifyNotNull(dim, "dim");

            PrismCustomContextMenuItems output = new PrismCustomContextMenuItems();

            CachedObjects cachedSets = MetadataCache.Instance.GetWrappedObjectsByDimensionality(typeof(Set).ToString(), dim.UniqueID, dsdoc.DID);

            // selSetsCln is a second collection of the embedded sets. Entries are removed from it
            // as they are matched in the cache list, so that only unmatched sets remain.
            selectedSets = Set.ExtractEmbeddedSets(existingSet);
            SetCollection selSetsCln = new SetCollection(selectedSets);

            isCustomUnion = existingSet != null && existingSet.IsCustomUnion;
            isCustomIntesection = existingSet != null && existingSet.IsCustomIntersection;

            SetItem si;
            for (int i = 0; i < cachedSets.Count; i++)
            {
                si = new SetItem(env, cachedSets[i]);
                si.ExecutionCallback = exeCallback;
                // Example: embedded sets A and B, cached sets A and C. A is checked and C is not.
                // A is removed from the copy, so B is appended checked afterwards, giving A, C, B.
                if (selectedSets.ContainsKey(cachedSets[i].Key))
                    si.Checked = true;

                if (selSetsCln.ContainsKey(cachedSets[i].Key))
                    selSetsCln.Remove(cachedSets[i].Key);

                output.Add(si);

            }
            for (int i = 0; i < selSetsCln.Count; i++)
            {//Set temp custom, sets in the where clause are embeded in the set's UID.
                //If a set is in the where of a custom set but is not selected in top the list, we have to add it to show the selection
                si = new SetItem(env, selSetsCln[i]);
                // Appended items share the same callback and are always checked, because they come
                // only from the existing set.
                si.ExecutionCallback = exeCallback;
                si.Checked = true;
                output.Add(si);
            }
            return output;
        }

        public static  PrismCustomContextMenuItems  CreateGroupItems(Environment env, IDimension dim, bool autoCollapse)
        {
            return CreateGroupItems(env, dim, autoCollapse, null);
        }
        public static PrismCustomContextMenuItems CreateGroupItems(Environment env, IDimension dim, bool autoCollapse, EventHandler exeCallback)
        {
            PrismNullArgumentException.VerifyNotNull(dim, "dim");

            PrismCustomContextMenuItems output = new PrismCustomContextMenuItems();

            // Groups keep the cache's sorted order.
            CachedObjects cachedGroups = MetadataCache.Instance.GetGroupsSortedRaw(dim);

            SetItem si;
            for (int i = 0; i < cachedGroups.Count; i++)
            {
                si = new SetItem(env, cachedGroups[i]);
                si.ExecutionCallback = exeCallback;
                // Unlike the defaults set in the constructors, the caller chooses whether group
                // items collapse on click.
                si.AutoCollapsOnClick = autoCollapse;
                output.Add(si);
            }

            // The label is inserted at index 0 only when at least one group exists. A dimension
            // without groups therefore yields an empty list rather than a lone label.
            if (!output.IsEmpty)
                output.Insert(0, new PrismLabelItem(dim.Caption + " Groups"));

            return output;
        }
    }
}
