/*
 * Records one pending metadata change: the owner, the root assignable, the new assignable, a
 * mapping key and a copy of the owner's parameters. Key joins the root's key and the new
 * assignable's UniqueID, which lets MetadataItems index the items, while MetadataUpdateArgs groups
 * them by their root assignable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSourceManager.MetadataRefresh
{
    public class MetadataItem
    {
        private IPrismMetadataOwner _owner;
        private IAssignable _rootAssignable;
        private List<Parameter> _ownerParameters;
        private IAssignable _newAssignable;
        private  string _mappingKey;

        /// <summary>
        /// All arguments are required. The parameters are copied into a new list, so later changes
        /// to the passed collection don't reach this item.
        /// </summary>
        internal MetadataItem( IPrismMetadataOwner owner, IAssignable rootAssignable, IAssignable newAssignable, OwnerParameterReadOnlyCollection ownerParameters, string mappingKey )
        {
            if(owner == null)
            {
                throw Exceptions.NullReference("owner");
            }
            if(rootAssignable == null)
            {
                throw Exceptions.NullReference("rootAssignable");
            }
            if(newAssignable == null)
            {
                throw Exceptions.NullReference("newAssignable");
            }
            PrismNullArgumentException.VerifyNotNullOrEmpty(mappingKey , "mappingKey");
            if(ownerParameters == null)
            {
                throw Exceptions.NullReference("ownerParameters");
            }

            this._owner = owner;
            this._mappingKey = mappingKey;
            this._newAssignable = newAssignable;
            this._rootAssignable = rootAssignable;
            this._ownerParameters = new List<Parameter>(ownerParameters.Count);
            for(int i = 0; i < ownerParameters.Count; i++)
            {
                this._ownerParameters.Add(ownerParameters[i]);
            }
        }

        /// <summary>
        /// Root Key, a colon, then the new assignable's own UniqueID; for example, root key "R" and
        /// UniqueID "N7" give "R:N7". For a wrapper this is the wrapper's UniqueID, not the wrapped
        /// one.
        /// </summary>
        public string Key 
        { 
            get 
            { 
                return this.RootAssignable.Key + ":" + this._newAssignable.UniqueID; 
            } 
        }

        public string MappingKey 
        { 
            get 
            { 
                return this._mappingKey; 
            } 
        }

        /// <summary>
        /// Unlike Key, this unwraps an IAssignableWrapper. Two wrappers around the same assignable
        /// therefore match here but can differ in Key.
        /// </summary>
        public string NewAssignableKey 
        { 
            get 
            {
                if (this._newAssignable is IAssignableWrapper)
                {
                    return (this._newAssignable as IAssignableWrapper).Assignable.UniqueID;
                }
                return this._newAssignable.UniqueID; 
            } 
        }

        public IAssignable NewAssignable 
        { 
            get 
            { 
                return this._newAssignable; 
            } 
        }

        public IAssignable RootAssignable 
        { 
            get
            {
                return this._rootAssignable; 
            } 
        }

        public IPrismMetadataOwner Owner 
        { 
            get 
            { 
                return this._owner; 
            } 
        }

        /// <summary>
        /// Returns the item's own list, not a copy, so changing it changes this item.
        /// </summary>
        public List<Parameter> OwnerParameters 
        { 
            get 
            { 
                return this._ownerParameters; 
            } 
        }
    }
}
