/*
 * Models a measure as a named column attached to a parent dimension. It keeps a base column, a
 * unique name, an aggregation type and the parent, and turns these into expressions. ToExpression
 * gives the aggregation applied to the column, and ToFlatExpression gives the unique name. Key,
 * UniqueID and Caption also all return the unique name. Parent level and data source are read
 * through the parent dimension, so that dimension must be set, and for ParentLevel it must hold at
 * least one level. DeepClone builds a new instance from the same column, name, parent and
 * aggregation.
 */
namespace Prism.Libraries.QuestionComposition.UalClient.CachedExecution
{
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Databases;
    using Prism.Libraries.QuestionComposition.Serialization;
    using Prism.Runtime.Base.ObjectModel;
    using Prism.Runtime.Common.Collections;
    using System;
    using System.Collections.Generic;
    using System.Xml;

    public class DummyMeasure : IMeasure, IMember, IMemberExpression, IMetadataElement, IAssignable, IValidatable, ISerializable, IUalExpression, IDictionaryElement, ITuple, IQuery
    {
        private string baseColumn;
        private string dimensionUniqueName;
        private string caption;
        private string uniqueName;
        private AggregationTypes aggregationType;
        private IDimension parentDim;
        /// <summary>
        /// Assigned only in the constructor, so OwnerParameters always returns this instance, which
        /// starts empty.
        /// </summary>
        private OwnerParameterReadOnlyCollection ownerParameterReadOnlyCollection;
        /// <summary>
        /// Backs OnValidStateChanged; handler additions and removals are forwarded to it.
        /// </summary>
        private WeakEvent<EventArgs> OnValidStateChangedEvent = new WeakEvent<EventArgs>("OnValidStateChanged");

        /// <summary>
        /// All arguments are stored as given. AggregationType keeps its default until set, and
        /// DimensionUniqueName stays null until a caller assigns it.
        /// </summary>
        public DummyMeasure(string baseColumn, string caption, string uniqueName, IDimension parentDim)
        {
            this.parentDim = parentDim;
            this.uniqueName = uniqueName;
            this.baseColumn = baseColumn;
            this.caption = caption;
            this.ownerParameterReadOnlyCollection = new OwnerParameterReadOnlyCollection();
        }

        public DataTypes DataType
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public int NumericPrecision
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public int NumericScale
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool ReadOnly
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// Always true, whatever the column.
        /// </summary>
        public bool IsNumeric
        {
            get { return true; }
        }

        /// <summary>
        /// Both ToExpression and DeepClone read this, so set it before building expressions or
        /// clones that must reflect it.
        /// </summary>
        public AggregationTypes AggregationType
        {
            get
            {
                return this.aggregationType;
            }
            set
            {
                this.aggregationType = value;
            }
        }

        public string BaseColumn
        {
            get
            {
                return this.baseColumn;
            }
            set
            {
                this.baseColumn = value;
            }
        }

        /// <summary>
        /// Independent of parentDim: setting this name does not change ParentDimension, and
        /// DeepClone does not copy it.
        /// </summary>
        public string DimensionUniqueName
        {
            get
            {
                return this.dimensionUniqueName;
            }
            set
            {
                this.dimensionUniqueName = value;
            }
        }

        #region IMeasure Members

        /// <summary>
        /// Explicit implementation returning null, so it is reachable only through an IMeasure
        /// reference and gives no metadata.
        /// </summary>
        Prism.Libraries.QuestionComposition.Metadata.MetaDataMeasure IMeasure.Metadata
        {
            get { return null; }
        }

        #endregion

        #region IMember Members

        public bool Visible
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

        /// <summary>
        /// Also an explicit implementation, returning null, so there is no attached property bag.
        /// </summary>
        PropertyBag IMember.AttachedProperties
        {
            get { return null; }
        }

        #endregion

        #region IMember Members

        public void Reset()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public MemberReadOnlyCollection GetSubTree()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public MemberReadOnlyCollection GetDescendants(ILevel level)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IMember GetAncestor(ILevel level)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public List<object> GetMemberAttributeAllValues(string attributeName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public MemberReadOnlyCollection Children
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public IMember ParentMember
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool HasChildren
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool HasDateTimeInfo
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool HasCachedChildren
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public MemberDateTime DateTimeInfo
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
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

        /// <summary>
        /// Returns the dimension given to the constructor; clones share this same reference.
        /// </summary>
        public IDimension ParentDimension
        {
            get
            {
                return parentDim;
            }
        }

        /// <summary>
        /// Takes the first level of the parent dimension, so parentDim must have at least one
        /// level; a parent whose Levels is empty has no entry at index 0.
        /// </summary>
        public ILevel ParentLevel
        {
            get
            {
                return parentDim.Levels[0];
            }
        }

        /// <summary>
        /// Delegates to the parent on each read, so it follows any change in the parent's data
        /// source.
        /// </summary>
        public DataSource ParentDataSource
        {
            get { return parentDim.ParentDataSource; }
        }

        #endregion

        #region IMember Members

        /// <summary>
        /// The getter returns the unique name, not the caption passed to the constructor; no member
        /// of this class reads that caption field.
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
            get { return this.uniqueName; }
        }

        #endregion

        #region IDictionaryElement Members

        /// <summary>
        /// The same string as UniqueName and UniqueID, so the unique name is the only identity used
        /// for lookups.
        /// </summary>
        public object Key
        {
            get { return this.UniqueName; }
        }

        #endregion

        #region IAssignable Members

        public ParameterValueTypes GetValueType()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Delegates with keepID true; the value of keepID does not change the result.
        /// </summary>
        public IAssignable DeepClone()
        {
            return DeepClone(true);
        }

        /// <summary>
        /// The clone gets the same base column, unique name, parent dimension and aggregation type.
        /// Because Caption reads the unique name, the clone's caption field is also set to the
        /// unique name. DimensionUniqueName is not copied, and the clone receives a fresh, empty
        /// owner-parameter collection.
        /// </summary>
        public IAssignable DeepClone(bool keepID)
        {
            return new DummyMeasure(this.BaseColumn, this.Caption, this.uniqueName, this.ParentDimension) { AggregationType = this.AggregationType };
        }

        public OwnerParameterReadOnlyCollection OwnerParameters
        {
            get
            {
                return this.ownerParameterReadOnlyCollection;
            }
        }

        public string UniqueID
        {
            get
            {
                return this.UniqueName;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        #endregion

        public string Name
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        #region IValidatable Members

        public void Invalidate()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Reports valid for every instance.
        /// </summary>
        public bool IsValid
        {
            get { return true; }
        }

        public event EventHandler OnValidStateChanged
        {
            add { OnValidStateChangedEvent.Add(value); }
            remove { OnValidStateChangedEvent.Remove(value); }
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

        /// <summary>
        /// Returns the unique name with no aggregation wrapped around it.
        /// </summary>
        public string ToFlatExpression()
        {
            return this.UniqueID;
        }

        /// <summary>
        /// Builds aggregation(column) text, where the enum prints as its name when the value is
        /// defined and as its number otherwise. For example, an aggregation value named Sum with
        /// BaseColumn Sales gives Sum(Sales), and a null BaseColumn gives Sum().
        /// </summary>
        public string ToExpression()
        {
            return "" + this.AggregationType + "(" + this.BaseColumn + ")";
        }

        #region ITuple Members

        public IMember this[int index]
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public int DimensionCount
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        #endregion

        #region IQuery Members

        public DataSource DataSource
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection Scope
        {
            get { throw new NotSupportedException(); }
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
            throw new NotImplementedException();
        }

        public QueryManifest GetManifest()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Auto-property that starts at its default and holds whatever a caller assigns.
        /// </summary>
        public PagingInfo PagingInfo { get; set; }

        #endregion

    }
}
