/*
 * Builds a level object from a data source, a parent dimension, a level type and an ordinal, and
 * identifies it by a GUID string made per instance. That one string serves as its base column,
 * caption, unique name, dictionary key, assignable ID and name, and as both UAL expression forms.
 * Anything that keys or prints levels can therefore hold this object like any other level. It
 * reports no members, no member attributes and no null member, counts as valid, and clones to
 * itself.
 */
using System;
using System.Xml;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.UalClient;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    internal class DummyLevel : ILevel, ILevelExpression, IMetadataElement, IAssignable, IValidatable, Prism.Libraries.QuestionComposition.Serialization.ISerializable, IUalExpression, Prism.Runtime.Common.Collections.IDictionaryElement, IQuery
    {
        private DataSource dataSource;
        private IDimension dimension;
        private long ordinal;
        /// <summary>
        /// Set once in the constructor but replaceable through IAssignable.UniqueID; after a
        /// replacement, every getter that reads this field returns the new value.
        /// </summary>
        private string uniqueID;
        private LevelTypes levelType;

        public DummyLevel(DataSource dataSource, IDimension parent, LevelTypes levelType, long ordinal)
        {
            this.dataSource = dataSource;
            dimension = parent;
            this.ordinal = ordinal;
            // A fresh GUID per instance gives two objects built from identical arguments distinct
            // keys and names, for example two levels with the same ordinal under one dimension.
            uniqueID = System.Guid.NewGuid().ToString();
            this.levelType = levelType;
        }

        #region ILevel Members

        /// <summary>
        /// Auto-property: besides the fields and PagingInfo, this is the only state the object
        /// keeps.
        /// </summary>
        MetaDataLevel ILevel.Metadata { get; set; }

        void ILevel.Reset()
        {
            throw new NotImplementedException();
        }

        MemberReadOnlyCollection ILevel.Members
        {
            // A new empty collection is built on every read, so callers always see zero members
            // and share no collection between reads.
            get { return new MemberReadOnlyCollection(); }
        }

        MemberAttributeReadOnlyCollection ILevel.MemberAttributes
        {
            get { return new MemberAttributeReadOnlyCollection(); }
        }

        long ILevel.Ordinal
        {
            get { return ordinal; }
        }

        /// <summary>
        /// Returns the generated identifier rather than any data source column name.
        /// </summary>
        string ILevel.BaseColumn
        {
            get { return uniqueID; }
        }

        LevelTypes ILevel.LevelType
        {
            get { return levelType; }
        }

        bool ILevel.HasCachedMembers
        {
            get { return false; }
        }

        /// <summary>
        /// The setter discards its value and the getter returns null, so a Tag assigned here is
        /// never read back.
        /// </summary>
        object ILevel.Tag
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        IMember ILevel.GetNullMember()
        {
            return null;
        }

        #endregion

        #region ILevelExpression Members

        IDimension ILevelExpression.ParentDimension
        {
            get { return dimension; }
        }

        #endregion

        #region IMetadataElement Members

        DataSource IMetadataElement.ParentDataSource
        {
            get { return dataSource; }
        }

        string IMetadataElement.Caption
        {
            get
            {
                return uniqueID;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        string IMetadataElement.UniqueName
        {
            get { return uniqueID; }
        }

        #endregion

        #region IDictionaryElement Members

        /// <summary>
        /// The key is the same field as UniqueID, so assigning UniqueID changes the key this object
        /// reports from then on.
        /// </summary>
        object Prism.Runtime.Common.Collections.IDictionaryElement.Key
        {
            get { return uniqueID; }
        }

        #endregion

        #region IAssignable Members

        ParameterValueTypes IAssignable.GetValueType()
        {
            return ParameterValueTypes.Level;
        }

        IAssignable IAssignable.DeepClone()
        {
            // Returns this same instance, so a "clone" shares all state with the original;
            // assigning UniqueID through either one renames both.
            return this;
        }

        IAssignable IAssignable.DeepClone(bool keepID)
        {
            // keepID has no effect; the result is the same instance either way.
            return this;
        }

        OwnerParameterReadOnlyCollection IAssignable.OwnerParameters
        {
            get { return new OwnerParameterReadOnlyCollection(); }
        }

        string IAssignable.UniqueID
        {
            get
            {
                return uniqueID;
            }
            set
            {
                // The value is stored unchecked. A null makes the name, key and caption getters
                // return null, and ToFlatExpression and ToExpression throw NullReferenceException,
                // since they call ToString on the field.
                uniqueID = value;
            }
        }

        string IAssignable.Name
        {
            get { return uniqueID; }
        }

        #endregion

        #region IValidatable Members

        /// <summary>
        /// No-op: no validity state is kept, so there is nothing to reset.
        /// </summary>
        void IValidatable.Invalidate()
        {
        }

        bool IValidatable.IsValid
        {
            // Fixed true regardless of the data source, dimension or any Invalidate call.
            get { return true; }
        }

        event EventHandler IValidatable.OnValidStateChanged
        {
            add
            {
                throw new NotImplementedException();
            }
            remove
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #region ISerializable Members

        string Prism.Libraries.QuestionComposition.Serialization.ISerializable.Serialize(Prism.Libraries.QuestionComposition.Serialization.SerializationContext context, Prism.Libraries.QuestionComposition.Serialization.SerializationType type)
        {
            throw new NotImplementedException();
        }

        void Prism.Libraries.QuestionComposition.Serialization.ISerializable.Serialize(XmlTextWriter xtw, Prism.Libraries.QuestionComposition.Serialization.SerializationContext context, Prism.Libraries.QuestionComposition.Serialization.SerializationType type)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IUalExpression Members

        string IUalExpression.ToFlatExpression()
        {
            // ToString on a string returns that same string, so both expression forms equal the
            // identifier itself.
            return uniqueID.ToString();
        }

        string IUalExpression.ToExpression()
        {
            return uniqueID.ToString();
        }

        #endregion

        #region IQuery Members

        DataSource IQuery.DataSource
        {
            get { return dataSource; }
        }

        Query IQuery.GetQueryObject()
        {
            throw new NotImplementedException();
        }

        SlicerCollection IQuery.Scope
        {
            get { throw new NotImplementedException(); }
        }

        object IQuery.GetValue(IDataRowReader dataReader)
        {
            throw new NotImplementedException();
        }

        object IQuery.GetValue(UalDataReader dataReader)
        {
            throw new NotImplementedException();
        }

        string IQuery.GetNativeQueryString()
        {
            throw new NotImplementedException();
        }

        string IQuery.GetNativeQueryString(bool withTimeLevelCols)
        {
            throw new NotImplementedException();
        }

        QueryManifest IQuery.GetManifest()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Public auto-property that implements IQuery implicitly, so it can be read and written
        /// through the class as well as the interface; nothing else in this class uses it.
        /// </summary>
        public PagingInfo PagingInfo { get; set; }

        #endregion
    }
}
