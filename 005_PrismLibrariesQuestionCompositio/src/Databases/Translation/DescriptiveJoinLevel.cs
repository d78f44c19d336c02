/*
 * Represents a level inside a dimension used for descriptive joins, identified only by a GUID
 * string generated when the object is created. The constructor requires a non-null parent
 * dimension and stores an ordinal. Every name-like member (UniqueName, Caption, Key, UniqueID,
 * Name) reads that same GUID string, so they agree for the object's whole life. ParentDimension
 * and ParentDataSource come from the stored parent. LevelType reports Undetermined, Scope hands
 * out an empty SlicerCollection, and validation-state subscribers are kept in a WeakEvent field.
 */
using System;
using System.Collections.Generic;
using Prism.Runtime.Base.ObjectModel;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using System.Xml.Linq;
using Prism.Libraries.QuestionComposition.Metadata;
using System.Xml;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// Implements the level, expression, metadata, assignable, validation, serialization and query
    /// contracts so it can be passed wherever those interfaces are expected.
    /// </summary>
    internal class DescriptiveJoinLevel : ILevel, ILevelExpression, IMetadataElement, IAssignable, IValidatable, ISerializable, IUalExpression, Prism.Runtime.Common.Collections.IDictionaryElement, IQuery
    {
        /// <summary>
        /// Set once in the constructor and never reassigned, so the GUID stays stable as the
        /// object's identity.
        /// </summary>
        private string uniqueName;
        /// <summary>
        /// Never null after construction because the constructor rejects null; ParentDataSource
        /// relies on this when it dereferences it.
        /// </summary>
        private IDimension parent;
        /// <summary>
        /// Stored exactly as given, with no range check, so negative values pass through unchanged.
        /// </summary>
        private long ordinal;


        /// <summary>
        /// OnValidStateChanged adds and removes handlers here rather than through a
        /// compiler-generated delegate field.
        /// </summary>
        private WeakEvent<EventArgs> OnValidStateChangedEvent = new WeakEvent<EventArgs>("OnValidStateChanged");

        /// <summary>
        /// For example, building two levels with the same parent and ordinal 3 gives two objects
        /// that both report Ordinal 3 but have different GUID keys, so they never collide by name.
        /// </summary>
        public DescriptiveJoinLevel(IDimension parent, long ordinal)
        {
            // Checked before any field is set, so a failed call leaves no partly built object
            // behind.
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            this.parent = parent;
            this.ordinal = ordinal;

            // The GUID's default string form is 36 characters: hex digits in groups separated by
            // hyphens.
            this.uniqueName = Guid.NewGuid().ToString();
        }


        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an ILevel reference.
        /// It stays null until someone assigns it, because the constructor never sets it.
        /// </summary>
        MetaDataLevel ILevel.Metadata { get; set; }

        public void Reset()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public MemberReadOnlyCollection Members
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public MemberAttributeReadOnlyCollection MemberAttributes
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }


        public long Ordinal
        {
            get { return ordinal; }
        }   

        public string BaseColumn
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Always Undetermined, whatever parent or ordinal was supplied.
        /// </summary>
        public LevelTypes LevelType
        {
            get { return  LevelTypes.Undetermined; }
        }

        public bool HasCachedMembers
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
        
        public object Tag
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public IMember GetNullMember()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IDimension ParentDimension
        {
            get { return parent; }
        }

        /// <summary>
        /// Forwards to the parent dimension on each read, so it follows any change in the parent's
        /// data source instead of caching one.
        /// </summary>
        public DataSource ParentDataSource
        {
            get { return parent.ParentDataSource; }
        }
        #region IMetadataElement Members

        /// <summary>
        /// Reading returns the GUID, so a displayed caption is the generated identifier rather than
        /// a readable label.
        /// </summary>
        public string Caption
        {
            get
            {
                return uniqueName;
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public string UniqueName
        {
            get { return uniqueName; }
        }
        #endregion

        #region IAssignable Members

        /// <summary>
        /// Returns the same GUID string as UniqueName, so lookups by key match lookups by unique
        /// name.
        /// </summary>
        public object Key
        {
            get { return uniqueName; }
        }

        public ParameterValueTypes GetValueType()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IAssignable DeepClone()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IAssignable DeepClone(bool keepID)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public OwnerParameterReadOnlyCollection OwnerParameters
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Reading gives the constructor's GUID.
        /// </summary>
        public string UniqueID
        {
            get { return uniqueName; }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Returns the same GUID string as the other identity members.
        /// </summary>
        public string Name
        {
            get { return uniqueName; }
        }

        #endregion

        #region IValidatable Members

        public void Invalidate()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool IsValid
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Add and remove both forward to the WeakEvent field, so handlers are stored and removed
        /// there.
        /// </summary>
        public event EventHandler OnValidStateChanged
        {
            add { this.OnValidStateChangedEvent.Add(value); }
            remove { this.OnValidStateChangedEvent.Remove(value); }
        }

        #endregion

        #region ISerializable Members

        public string Serialize(SerializationContext context, SerializationType type)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IUalExpression Members

        public string ToFlatExpression()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        public string ToExpression()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #region IQuery Members

        public DataSource DataSource
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Builds a new collection on every read, so anything a caller adds to one result is absent
        /// from the next read.
        /// </summary>
        public SlicerCollection Scope
        {
            get { return new SlicerCollection(); }
        }

        public Query GetQueryObject()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public object GetValue(IDataRowReader dataReader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public object GetValue(UalDataReader dataReader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string GetNativeQueryString()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string GetNativeQueryString(bool withTimeLevelCols)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public QueryManifest GetManifest()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Auto-property that is null until assigned; no other member of this class reads it.
        /// </summary>
        public PagingInfo PagingInfo
        {
            get;
            set;
        }

        #endregion
    }
}
