/*
 * Wraps a dimension, a parameter collection and a caption as a KPI formula that can stand in where
 * a slicer is expected, and turns itself into a Set on request. GenerateSet passes the instance
 * itself to the Set constructor. The Set property therefore stays null until that call is made,
 * and each later call replaces it. Apart from Parameters, Dimensionality, Caption, Set, Tag and
 * PagingInfo, the slicer, query, migration, serialization and metadata members return null, false
 * or an empty list, do nothing, or throw. The parameter and validity events forward handler
 * subscriptions to WeakEvent fields, one per event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.UAS.Providers;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;

using System.Reflection;

namespace Prism.Libraries.QuestionComposition.KPI
{
    #region IKPIFormula Class

    public class KPIFormula : ISlicer, IKPIFormula
    {
        #region Constructors

        /// <summary>
        /// Stores the dimension as given, with no null check, and starts with an empty parameter
        /// collection; caption and the Set stay null until they are assigned.
        /// </summary>
        public KPIFormula(IDimension dimension)
        {
            parameters = new ParameterReadOnlyCollection();
            dimensionality = dimension;
        }
        #endregion

        #region Public Properties

        public ParameterReadOnlyCollection Parameters { get { return parameters; } }

        public IDimension Dimensionality { get { return dimensionality; } }

        /// <summary>
        /// Only this class-typed property keeps the caption; reading or writing Caption through an
        /// IMetadataElement reference reaches the explicit member further down, which throws.
        /// </summary>
        public string Caption { get { return caption; } set { caption = value; } }

        /// <summary>
        /// Each call builds a fresh Set around this instance and drops the previous one, so a
        /// caller holding an earlier Set keeps a separate object.
        /// </summary>
        public void GenerateSet()
        {

            // The explicit ISlicer cast fixes which Set constructor overload is chosen for this
            // instance.
            kpiSet = new Set((ISlicer)this);
        }
        public Set Set { get { return this.kpiSet; } }
        /// <summary>
        /// Free-form slot for callers; nothing in this class reads or writes it.
        /// </summary>
        public object Tag { get; set; }

        #endregion

        #region ISlicer Methods

        /// <summary>
        /// Throws NotImplementedException for any argument, so scoping a KPI formula by dimensions
        /// fails at this call.
        /// </summary>
        public void ApplyDimensionalScope(IDimensionEnumerator dimensions) { throw new NotImplementedException(); }
        /// <summary>
        /// The level and member queries here and the explicit ISlicer overloads below return null,
        /// so callers that walk a slicer's levels or members must check for null.
        /// </summary>
        public LevelReadOnlyCollection GetLevels() { return null; }
        public MemberSlicer GetMembers() { return null; }
        MemberSlicer ISlicer.GetMembers(MemberEvaluationMethods memberEvaluationMethod) { return null; }
        MemberSlicer ISlicer.GetMembers(SlicerCollection scope) { return null; }
        MemberSlicer ISlicer.GetMembers(MemberEvaluationMethods memberEvaluationMethod, SlicerCollection scope) { return null; }
        /// <summary>
        /// Both clone overloads and ShallowClone return null rather than a copy; the IParameterized
        /// clone below forwards to this one and also yields null.
        /// </summary>
        public ISlicer DeepClone() { return null; }
        public ISlicer DeepClone(bool keepID) { return null; }
        public ISlicer ShallowClone() { return null; }
        /// <summary>
        /// The Aggregate and Count overloads all return null, so no calculated member is produced
        /// from a KPI formula.
        /// </summary>
        public Data.Calculations.CalculatedMember Aggregate() { return null; }
        Data.Calculations.CalculatedMember ISlicer.Aggregate(string caption) { return null; }
        Data.Calculations.CalculatedMember ISlicer.Aggregate(AggregationTypes aggregationType, string caption) { return null; }
        Data.Calculations.CalculatedMember ISlicer.Aggregate(AggregationTypes aggregationType, string caption, ILevel parentLevel) { return null; }
        public Data.Calculations.CalculatedMember Count(IDimension measuresDimension) { return null; }
        public Data.Calculations.CalculatedMember Count(IDimension measuresDimension, string caption) { return null; }
        public DataSource DataSource { get { return null; } }
        public object[] Arguments { get { return null; } }
        public SlicerCollection Scope { get { return null; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// This method and the GetValue and GetNativeQueryString overloads below throw
        /// NotSupportedException, so a KPI formula cannot be turned into a query or read from a
        /// data row through them.
        /// </summary>
        public Query GetQueryObject()
        {
            throw new NotSupportedException();
        }

        public object GetValue(IDataRowReader dataReader)
        {
            throw new NotSupportedException();
        }

        public object GetValue(UalDataReader dataReader)
        {
            throw new NotSupportedException();
        }
        public string GetNativeQueryString()
        {
            throw new NotSupportedException();
        }
        public string GetNativeQueryString(bool withTimeLevelCols)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Throws NotImplementedException, unlike its neighbours, so a handler that catches only
        /// NotSupportedException will not catch this one.
        /// </summary>
        public QueryManifest GetManifest() { throw new NotImplementedException(); }

        #endregion

        #region IQuery Methods
        public MemberCollection MembersToExclude
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Returns false to match ChangeDataSource below, which throws InvalidOperationException.
        /// </summary>
        public bool CanChangeDataSource
        {
            get { return false; }
        }

        /// <summary>
        /// The setter discards its value, so the getter returns false even after true is assigned.
        /// </summary>
        public bool UseDimensionalScope { get { return false; } set { } }

        public object Execute(IProvider provider) { return null; }

        #endregion

        #region IMigrationCapable Methods

        /// <summary>
        /// All three Migrate overloads and TestMigration throw NotSupportedException; this one
        /// passes an empty message.
        /// </summary>
        public IAssignable Migrate(DimensionLinkCollection dimensionLinks, ILevelEnumerator levels, SlicerCollection scope, MigrationPurpose purpose)
        {
            throw new NotSupportedException("");
        }

        public IAssignable Migrate(DimensionLinkCollection dimensionLinks, DataSource targetDataSource, SlicerCollection scope, MigrationPurpose purpose)
        {
            throw new NotSupportedException();
        }

        public IAssignable Migrate(DimensionLinkCollection dimensionLinks, IDimension targetDimension, SlicerCollection scope, MigrationPurpose purpose)
        {
            throw new NotSupportedException();
        }

        public MigrationTestResult TestMigration(IDimension dimension)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Kpi Fields

        /// <summary>
        /// The fields are protected, so derived classes can set them directly; the null initializer
        /// is overwritten by the constructor.
        /// </summary>
        protected IDimension dimensionality = null;
        protected ParameterReadOnlyCollection parameters;
        protected string caption;
        protected Set kpiSet;

        #endregion Declarations

        /// <summary>
        /// These properties return fixed values; the Description and ApplyDimensionalContext
        /// setters discard what they are given.
        /// </summary>
        public DimensionReadOnlyCollection DimensionalScope { get { return null; } }

        public string Description { get { return null; } set { } }

        public bool ApplyDimensionalContext { get { return false; } set { } }

        public bool ContainsEmptySlicer { get { return false; } }

        public Parameter InputParameter { get { return null; } }

        public Data.Calculations.CalculatedMemberCollection CalculationsAbove { get { return null; } }

        public Data.Calculations.CalculatedMemberCollection CalculationsBelow { get { return null; } }

        #region ISlicer Members


        /// <summary>
        /// Returns a new empty list on each call, so a caller may add to it without affecting other
        /// callers.
        /// </summary>
        public List<MeasuredValue> GetMeasuredValues()
        {
            return new List<MeasuredValue>();
        }

        public ISlicer ChangeDataSource(DataSource dataSource)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Stored and returned as given; nothing in this class reads it.
        /// </summary>
        public PagingInfo PagingInfo { get; set; }

        #endregion

        #region IParameterized Members

        /// <summary>
        /// Each parameter event keeps its subscribers in its own WeakEvent field, created with the
        /// event name; add and remove only forward to that field.
        /// </summary>
        WeakEvent<ParameterAssignmentEventArgs> ParameterAssignedEvent = new WeakEvent<ParameterAssignmentEventArgs>("ParameterAssigned");
        public event ParameterAssignmentEventHandler ParameterAssigned
        {
            add
            {
                ParameterAssignedEvent.Add(value);
            }
            remove
            {
                ParameterAssignedEvent.Remove(value);
            }
        }

        WeakEvent<ParameterEventArgs> ParameterUnassignedEvent = new WeakEvent<ParameterEventArgs>("ParameterUnassigned");
        public event ParameterEventHandler ParameterUnassigned
        {
            add
            {
                ParameterUnassignedEvent.Add(value);
            }
            remove
            {
                ParameterUnassignedEvent.Remove(value);
            }
        }

        WeakEvent<ParameterValueModifiedEventArgs> ParameterValueInsertedToEvent = new WeakEvent<ParameterValueModifiedEventArgs>("ParameterValueInsertedTo");
        public event ParameterValueModifiedEventHandler ParameterValueInsertedTo
        {
            add
            {
                ParameterValueInsertedToEvent.Add(value);
            }
            remove
            {
                ParameterValueInsertedToEvent.Remove(value);
            }
        }

        WeakEvent<ParameterValueModifiedEventArgs> ParameterValueRemovedFromEvent = new WeakEvent<ParameterValueModifiedEventArgs>("ParameterValueRemovedFrom");
        public event ParameterValueModifiedEventHandler ParameterValueRemovedFrom
        {
            add
            {
                ParameterValueRemovedFromEvent.Add(value);
            }
            remove
            {
                ParameterValueRemovedFromEvent.Remove(value);
            }
        }

        WeakEvent<ParameterValueModifiedEventArgs> ParameterValueAppendedToEvent = new WeakEvent<ParameterValueModifiedEventArgs>("ParameterValueAppendedTo");
        public event ParameterValueModifiedEventHandler ParameterValueAppendedTo
        {
            add
            {
                ParameterValueAppendedToEvent.Add(value);
            }
            remove
            {
                ParameterValueAppendedToEvent.Remove(value);
            }
        }

        /// <summary>
        /// Does nothing, so the parameters stay as they were after this call.
        /// </summary>
        public void AssignDefaultsToUnassignedParameters()
        {
        }

        #region IParameterized Members


        /// <summary>
        /// Forwards to the public DeepClone, which returns null.
        /// </summary>
        IParameterized IParameterized.DeepClone()
        {
            return DeepClone();
        }

        #endregion

        #endregion

        #region IValidatable Members

        /// <summary>
        /// Invalidate does nothing and IsValid always returns false, so validation reports the
        /// formula as invalid whatever its state.
        /// </summary>
        public void Invalidate()
        {
        }

        public bool IsValid
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Subscriptions are forwarded to the WeakEvent field, as with the parameter events above.
        /// </summary>
        WeakEvent<EventArgs> OnValidStateChangedEvent = new WeakEvent<EventArgs>("OnValidStateChanged");
        public event EventHandler OnValidStateChanged
        {
            add
            {
                OnValidStateChangedEvent.Add(value);
            }
            remove
            {
                OnValidStateChangedEvent.Remove(value);
            }
        }

        #endregion

        #region ISerializable Members
        /// <summary>
        /// Returns a null string for every context and type; the XmlTextWriter overload below
        /// throws instead of writing.
        /// </summary>
        public string Serialize(SerializationContext context, SerializationType type)
        {
            return null;
        }

        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IAssignable Members

        /// <summary>
        /// Reports ParameterValueTypes.Slicer for every instance, matching the ISlicer interface it
        /// implements.
        /// </summary>
        public ParameterValueTypes GetValueType()
        {
            return ParameterValueTypes.Slicer;
        }

        IAssignable IAssignable.DeepClone()
        {
            return null;
        }

        IAssignable IAssignable.DeepClone(bool keepID)
        {
            return null;
        }

        public OwnerParameterReadOnlyCollection OwnerParameters { get { return null; } }

        #endregion IAssignable

        #region IMetadataElement Members

        /// <summary>
        /// Reading gives null, while assigning any value throws NotImplementedException.
        /// </summary>
        public string UniqueID
        {
            get
            {
                return null;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public string Name
        {
            get
            {
                return null;
            }
        }

        #endregion


        #region IDictionaryElement Members

        public object Key
        {
            get { return null; }
        }

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            
        }

        #endregion

        #region IMetaEntity Members

        /// <summary>
        /// These explicit IMetadataElement members throw a plain Exception and are reachable only
        /// through an interface reference; Caption here differs from the public Caption above,
        /// which stores its value.
        /// </summary>
        DataSource IMetadataElement.ParentDataSource
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        string IMetadataElement.Caption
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

        string IMetadataElement.UniqueName
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
        #endregion

        #region IUalExpression Members

        public string ToFlatExpression()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string ToExpression()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion
    }
    #endregion
}
