/*
 * Carries the outcome of a metadata update: whether a query should run, and the root assignables
 * touched by the given items, one per UniqueID.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSourceManager.MetadataRefresh 
{
    public class MetadataUpdateArgs
    {
        private AssignableDictionary _updatedItems;
        private bool _executeQuery;

        /// <summary>
        /// Items that share a root UniqueID collapse to one entry, and the later item's root
        /// replaces the earlier one. For example, items with roots A, A, B give two entries.
        /// items.Count only sets the starting capacity.
        /// </summary>
        internal MetadataUpdateArgs(MetadataItems items, bool executeQuery)
        {
            _executeQuery = executeQuery;
            this._updatedItems = new AssignableDictionary(items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                if(_updatedItems.Contains(items[i].RootAssignable.UniqueID))
                {
                    _updatedItems.Remove(items[i].RootAssignable.UniqueID);
                }
                this._updatedItems.Add(items[i].RootAssignable);
            }
        }

        public bool ExecuteQuery 
        {
            get
            {
                return _executeQuery;
            } 
        }


        public AssignableDictionary UpdatedMetadata
        {
            get
            {
                return _updatedItems;
            }
        }
    }
}
