/*
 * Implements ILevelMeasure for a dimension's base column, so that an aggregation over that column
 * can be carried as a measure attached to a level. The constructor captures the column name,
 * aggregation type and parent level, gives the instance a fresh GUID as its ID, and builds its SQL
 * expression from the dimension's last level through SqlColumn.GetLevelColumn. The parent
 * dimension and data source are not stored. Each read casts parentLevel to ILevelExpression or
 * IMetadataElement and asks it, so that level must stay set. The UAL expression is built from the
 * aggregation and base column, and GetManifest wraps this instance in a QueryManifest.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;

using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// Identity is per instance. Two measures built from the same dimension and aggregation still
    /// get different GUIDs, so they never match as dictionary keys or unique names.
    /// </summary>
    internal class DummyMeasure : ILevelMeasure
    {
        /// <summary>
        /// baseColumn is copied from the dimension once, at construction. A later change to the
        /// dimension's BaseColumn does not reach this measure.
        /// </summary>
        string baseColumn, dimensionUniqueName;
        string uniqueID;
        AggregationTypes aggregation;
        ILevel parentLevel;
        /// <summary>
        /// Created once per instance, and OwnerParameters returns this same collection on every
        /// read, so items added to it are kept.
        /// </summary>
        OwnerParameterReadOnlyCollection ownerParams;

        // ILevelMeasure implementation

        public ISqlColumn Expression
        {
            get { return expression; }
        }
        /// <summary>
        /// Assigned only in the constructor; the public Expression property has no setter.
        /// </summary>
        private ISqlColumn expression;

        public DummyMeasure(IDimension dimension, AggregationTypes aggregation, ILevel parentLevel)
        {
            this.baseColumn = dimension.BaseColumn;
            // The GUID does not depend on column or aggregation. IAssignable.UniqueID can
            // overwrite it later.
            this.uniqueID   = Guid.NewGuid().ToString();
            this.aggregation = aggregation;
            this.parentLevel = parentLevel;
            this.ownerParams = new OwnerParameterReadOnlyCollection();
            // Built from the dimension's LastLevel, not from the parentLevel argument, so the
            // expression and ParentLevel may refer to different levels.
            this.expression = SqlColumn.GetLevelColumn(dimension.LastLevel);
        }

        DataTypes IMeasure.DataType
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        int IMeasure.NumericPrecision
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        int IMeasure.NumericScale
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        bool IMeasure.ReadOnly
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        bool IMeasure.IsNumeric
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        AggregationTypes IMeasure.AggregationType
        {
            get
            {
                // The setter changes the value that ToExpression reads on each call, so
                // reassigning the aggregation alters the UAL text returned afterwards.
                return aggregation;
            }
            set
            {
                this.aggregation = value;
            }
        }

        string IMeasure.BaseColumn
        {
            get
            {
                return baseColumn;
            }
        }

        string IMeasure.DimensionUniqueName
        {
            get
            {
                return dimensionUniqueName;
            }
        }

        MetaDataMeasure IMeasure.Metadata
        {
            get
            {
                // No metadata object backs this measure, so callers receive null.
                return null;
            }
        }

        bool IMeasure.Visible
        {
            get
            {
                // Always reports visible; the setter discards its value.
                return true;
            }
            set
            {
                
            }
        }

        PropertyBag IMember.AttachedProperties
        {
            get
            {
                return null;
            }
        }

        void IMember.Reset()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        MemberReadOnlyCollection IMember.GetSubTree()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        MemberReadOnlyCollection IMember.GetDescendants(ILevel level)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        IMember IMember.GetAncestor(ILevel level)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        List<object> IMember.GetMemberAttributeAllValues(string attributeName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        MemberReadOnlyCollection IMember.Children
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        IMember IMember.ParentMember
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        bool IMember.HasChildren
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        bool IMember.HasDateTimeInfo
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        bool IMember.HasCachedChildren
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        MemberDateTime IMember.DateTimeInfo
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        object IMember.Tag
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        IDimension IMemberExpression.ParentDimension
        {
            // Casts parentLevel and reads its ParentDimension on every call. If parentLevel is
            // null the cast yields null and the property access throws NullReferenceException.
            get { return ((ILevelExpression)parentLevel).ParentDimension; }
        }

        ILevel IMemberExpression.ParentLevel
        {
            get { return parentLevel; }
        }

        DataSource IMetadataElement.ParentDataSource
        {
            // Same path as ParentDimension: the data source comes from parentLevel through
            // IMetadataElement each time, so it follows whatever that level reports.
            get { return ((IMetadataElement)parentLevel).ParentDataSource;  }
        }

        string IMetadataElement.Caption
        {
            get
            {
                return uniqueID;
            }
            // Caption is tied to uniqueID; assigned captions are discarded, and only
            // IAssignable.UniqueID changes what is returned.
            set
            {
                
            }
        }

        string IMetadataElement.UniqueName
        {
            get { return uniqueID;  }
        }

        object IDictionaryElement.Key
        {
            get { return uniqueID; }
        }

        ParameterValueTypes IAssignable.GetValueType()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Returns this instance, so a clone shares the GUID, aggregation and owner parameters.
        /// Changing the aggregation or ID on the clone changes the original.
        /// </summary>
        IAssignable IAssignable.DeepClone()
        {
            return this;
        }

        IAssignable IAssignable.DeepClone(bool keepID)
        {
            return this;
        }

        OwnerParameterReadOnlyCollection IAssignable.OwnerParameters
        {
            get
            {
                return ownerParams;
            }
        }

        string IAssignable.UniqueID
        {
            get
            {
                return uniqueID;
            }
            set
            {
                uniqueID = value;
            }
        }

        string IAssignable.Name
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        void IValidatable.Invalidate()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        bool IValidatable.IsValid
        {
            // Fixed at true, so validation never blocks the use of this measure.
            get { return true;  }
        }

        event EventHandler IValidatable.OnValidStateChanged
        {
            add { throw new Exception("The method or operation is not implemented."); }
            remove { throw new Exception("The method or operation is not implemented."); }
        }

        string ISerializable.Serialize(SerializationContext context, SerializationType type)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void ISerializable.Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        string IUalExpression.ToFlatExpression()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        string IUalExpression.ToExpression()
        {
            // The enum member's name is used as written. Example: an aggregation value named Sum
            // over base column "Amount" gives "Sum(Amount)".
            return aggregation.ToString() + "(" + baseColumn + ")";
        }

        IMember ITuple.this[int index]
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        int ITuple.DimensionCount
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        DataSource IQuery.DataSource
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        Query IQuery.GetQueryObject()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public SlicerCollection Scope
        {
            get { throw new NotSupportedException(); }
        }

        object IQuery.GetValue(IDataRowReader dataReader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        object IQuery.GetValue(UalDataReader dataReader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        string IQuery.GetNativeQueryString()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        string IQuery.GetNativeQueryString(bool withTimeLevelCols)
        {
            throw new NotImplementedException();
        }

        QueryManifest IQuery.GetManifest()
        {
            // A new manifest is built from this measure on every call; none is cached between
            // calls.
            return new QueryManifest(this);
        }

        /// <summary>
        /// Plain auto-property that keeps whatever value a caller last assigned, with no
        /// validation.
        /// </summary>
        public PagingInfo PagingInfo { get; set; }
    }
}
