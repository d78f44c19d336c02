using System;
using System.Text;
using System.Collections.Generic;
using System.Collections;

using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Databases;

using Prism.Runtime.Base.ObjectModel;


namespace Prism.Libraries.QuestionComposition.Data
{
    /// <summary>
    /// This class is a measured value that can be assigned to a parameter
    /// </summary>
    public sealed class MeasuredValue : IAssignable, IUalExpression, Prism.Runtime.Common.Collections.IDictionaryElement, IParameterized, IValidatable, INumericExpression, ISerializable, IQuery
    {
        #region Fields

        /// <summary>
        /// The unique idenfier.
        /// </summary>
        private string _UniqueID = null;

        /// <summary>
        /// The valid state.
        /// </summary>
        private bool isValid;

        /// <summary>
        /// The owner parameters.
        /// </summary>
        private OwnerParameterReadOnlyCollection _OwnerParameters = null;

        /// <summary>
        /// The parameters.
        /// </summary>
        private ParameterReadOnlyCollection _Parameters = null;

        /// <summary>
        /// The dimensions.
        /// </summary>
        private DimensionReadOnlyCollection _Dimensions = null;

        /// <summary>
        /// The slicer collection
        /// </summary>
        private SlicerCollection scope = null;

        /// <summary>
        /// The value if null.
        /// </summary>
        private object valueIfNull = null;

        /// <summary>
        /// The event raised when the valid state changes.
        /// </summary>
        private WeakEvent<EventArgs> OnValidStateChangedEvent = new WeakEvent<EventArgs>("OnValidStateChanged");
        #endregion Fields

        #region Static Methods

        /// <summary>
        /// Creates a new MeasuredValue object from a member expression.
        /// </summary>
        /// <param name="memberExpression">Member expression that will be placed in the correct parameter based on its dimension type.</param>
        /// <returns>The MeasuredValue object</returns>
        public static MeasuredValue CreateFromMember(IMemberExpression memberExpression)
        {
            // A null argument is rejected with ArgumentException rather than
            // ArgumentNullException, so callers catching the latter will not see it.
            if (memberExpression == null)
            {
                throw new ArgumentException(Prism.Runtime.Base.Exceptions.GeneralExceptionStrings.ArgumentCannotBeNull("memberExpression"));
            }

            MeasuredValue returnValue = new MeasuredValue();

            // Measure members go to parameter 0 and every other dimension type goes to parameter
            // 1, the scope. The index order matches the order the default constructor adds the
            // parameters.
            if (memberExpression.ParentDimension.DimensionType == DimensionTypes.Measure)
            {
                //put the member expression in the measure parameter
                returnValue.Parameters[0].Assign(memberExpression);
            }
            else
            {
                //put the member expression in the scope parameter
                returnValue.Parameters[1].Assign(memberExpression);
            }

            return returnValue;
        }

        /// <summary>
        /// Creates the from XML string.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <param name="session">The session.</param>
        /// <param name="dataSourceName">Name of the data source.</param>
        /// <returns>The measured value created from xml.</returns>
        public static MeasuredValue CreateFromXmlString(string xml, UalSession session, string dataSourceName)
        {
            MeasuredValueReader reader = new MeasuredValueReader(session, dataSourceName);
            // The "as" cast gives null rather than throwing when the XML reads back as some other
            // kind of object.
            return reader.Read(xml) as MeasuredValue;
        }

        /// <summary>
        /// Creates a new MeasuredValue object from its XML serialzed representation, and a specified context object.
        /// </summary>
        /// <param name="xml">The serialized XML text rep of the MeasuredValue.</param>
        /// <param name="session">The current session.</param>
        /// <param name="context">The serialization context.</param>
        /// <param name="dataSourceName">Name of the data source.</param>
        /// <returns>The MeasuredValue object</returns>
        public static MeasuredValue CreateFromXmlString(string xml, UalSession session, SerializationContext context, string dataSourceName)
        {
            MeasuredValueReader reader = new MeasuredValueReader(session, dataSourceName);
            // As with the overload without a context, a result that is not a MeasuredValue comes
            // back as null.
            return reader.Read(xml, context) as MeasuredValue;
        }
        #endregion Static Methods

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasuredValue"/> class.
        /// </summary>
        /// <param name="measure">The measure.</param>
        /// <param name="scope">The scope.</param>
        public MeasuredValue(IMember measure, IEnumerable<IAssignable> scope)
            : this()
        {
            // Either argument may be null, and then that parameter stays unassigned. A value with
            // neither only becomes valid once something is assigned and Invalidate runs.
            if (measure != null)
            {
                Parameters[0].Assign(measure);
            }

            if (scope != null)
            {
                Parameters[1].Assign(scope);
            }
        }

        public MeasuredValue(IMember measure)
            : this(measure, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasuredValue"/> class.
        /// </summary>
        public MeasuredValue()
        {
            // Every new instance gets a fresh GUID, so two instances never share an identity
            // unless the internal constructor overrides it afterwards.
            _UniqueID = Guid.NewGuid().ToString();

            _Parameters = new ParameterReadOnlyCollection();
            // The measure parameter is added first and the members parameter second. Code across
            // this class reaches them both by name and by index 0 and 1, so this order must not
            // change.
            Parameter param = new Parameter(this, "Measured Value Measure", Parameterization.ParameterValueTypes.Measure, false);
            _Parameters.Add(param);
            // The members parameter accepts slicers, members and member expressions, and its last
            // argument differs from the measure parameter's.
            param = new Parameter(this, "Measured Value Members", Parameterization.ParameterValueTypes.Slicer | Parameterization.ParameterValueTypes.Member | Parameterization.ParameterValueTypes.MemberExpression, true);
            _Parameters.Add(param);
            _OwnerParameters = new OwnerParameterReadOnlyCollection();
            this._Dimensions = null;
            this.valueIfNull = null;
            this.scope = new SlicerCollection();
            // Any change to the slicer collection rebuilds the members parameter from it, so Scope
            // and parameter 1 stay in step when edits go through Scope.
            this.scope.OnModified += new Prism.Runtime.Common.Collections.DictionaryEventHandler(scope_OnModified);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasuredValue"/> class.
        /// </summary>
        /// <param name="uniqueID">The unique ID.</param>
        internal MeasuredValue(string uniqueID)
            : this()
        {
            // This runs after the chained constructor, replacing the generated GUID with the
            // supplied one, for example when rebuilding a stored value.
            _UniqueID = uniqueID;
        }
        #endregion Constructors

        #region Events

        /// <summary>
        /// Called when [parameter unassigned].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Prism.Libraries.QuestionComposition.Data.Parameterization.ParameterEventArgs"/> instance containing the event data.</param>
        private void OnParameterUnassigned(Parameter sender, ParameterEventArgs e)
        {
            // The cached dimensions are dropped on every parameter change, though the Dimensions
            // getter rebuilds them on each read anyway.
            this._Dimensions = null;
        }

        /// <summary>
        /// Called when [parameter assigned].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Prism.Libraries.QuestionComposition.Data.Parameterization.ParameterAssignmentEventArgs"/> instance containing the event data.</param>
        private void OnParameterAssigned(Parameter sender, ParameterAssignmentEventArgs e)
        {
            this._Dimensions = null;
        }

        /// <summary>
        /// Called when [parameter value modified].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Prism.Libraries.QuestionComposition.Data.Parameterization.ParameterValueModifiedEventArgs"/> instance containing the event data.</param>
        private void OnParameterValueModified(Parameter sender, ParameterValueModifiedEventArgs e)
        {
            this._Dimensions = null;
        }

        /// <summary>
        /// Called when [modified].
        /// </summary>
        /// <param name="e">The <see cref="Prism.Runtime.Common.Collections.DictionaryEventArgs"/> instance containing the event data.</param>
        private void scope_OnModified(Prism.Runtime.Common.Collections.DictionaryEventArgs e)
        {
            // The members parameter is cleared first and then refilled in the collection's order.
            // Members appended straight to the parameter and not in Scope are lost here.
            this.Parameters["Measured Value Members"].Unassign();
            for (int objectIndex = 0; objectIndex < this.Scope.Count; objectIndex++)
            {
                this.Parameters["Measured Value Members"].Value.Append(this.Scope[objectIndex]);
            }
        }
        #endregion Events

        #region Private Methods

        /// <summary>
        /// Gets the query.
        /// </summary>
        /// <returns>The query</returns>
        private Query GetQuery()
        {
            // An unassigned value has nothing to query, so this throws instead of building an
            // empty query. Invalidate must have been called for IsValid to be current.
            if (!IsValid)
            {
                throw new InvalidOperationException("Cannot perform this operation on an invalid Measured Value.");
            }

            Prism.Libraries.QuestionComposition.Data.Query query = new Prism.Libraries.QuestionComposition.Data.Query(this.DataSource);
            QuerySection qs = new QuerySection();

            // This slicer and the section created before it are replaced inside the branch below,
            // so only a measure produces a row section.
            MemberSlicer ms = new MemberSlicer();

            // The measure becomes the single row section of the query, and each scope item becomes
            // a query scope slicer.
            if (this.Parameters["Measured Value Measure"].IsAssigned)
            {
                ms = new MemberSlicer();
                ms.Parameters[0].Assign(this.Parameters["Measured Value Measure"].Value.AsIAssignable);
                qs = new QuerySection();
                qs.Slicers.Add(ms);
                query.Rows.Add(qs);
            }

            if (this.Parameters["Measured Value Members"].IsAssigned)
            {
                AssignableCollection ass = this.Parameters["Measured Value Members"].Value.AsCollection;
                for (int assi = 0; assi < ass.Count; assi++)
                {
                    ISlicer slicer = null;
                    // Member expressions are wrapped in a MemberSlicer. Anything else is taken as
                    // an ISlicer as it is, and a non-slicer becomes a null entry.
                    if (ass[assi] is IMemberExpression)
                    {
                        MemberSlicer memberSlicer = new MemberSlicer();
                        memberSlicer.Parameters[0].Assign(ass[assi]);
                        slicer = memberSlicer;
                    }
                    else
                    {
                        slicer = ass[assi] as ISlicer;
                    }


                    query.Scope.Add(slicer);
                }
            }

            return query;
        }

        /// <summary>
        /// Compares the assignables.
        /// </summary>
        /// <param name="ass1">The Assignables 1.</param>
        /// <param name="ass2">The Assignables 2.</param>
        /// <returns>if the assignables are the same</returns>
        private bool CompareAssignables(AssignableReadOnlyDictionary ass1, AssignableReadOnlyDictionary ass2)
        {
            // Two dictionaries are equal when each holds the other's unique IDs. Order is ignored,
            // so (A,B) and (B,A) compare equal.
            for (int i = 0; i < ass1.Count; i++)
            {
                if (!ass2.Contains(ass1[i].UniqueID))
                {
                    return false;
                }
            }

            for (int k = 0; k < ass2.Count; k++)
            {
                if (!ass1.Contains(ass2[k].UniqueID))
                {
                    return false;
                }
            }

            return true;
        }
        #endregion Private Methods

        #region IValidatible methods

        /// <summary>
        /// Determines if empty parameters exist and sets valid to the correct value
        /// </summary>
        public void Invalidate()
        {

            bool originalValue = isValid;

            // The value is valid when at least one of measure or members is assigned. The event
            // fires only when this result differs from the previous one.
            isValid = (Parameters["Measured Value Measure"].IsAssigned || Parameters["Measured Value Members"].IsAssigned);

            if (originalValue != isValid)
            {
                OnValidStateChangedEvent.Raise(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Is the state value valid
        /// </summary>
        public bool IsValid
        {
            get { return isValid; }
        }

        /// <summary>
        /// Occurs when the valid state changes.
        /// </summary>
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

        #region IAssignable Members

        /// <summary>
        /// Gets the type of the value.
        /// </summary>
        /// <returns>The Value Type</returns>
        ParameterValueTypes IAssignable.GetValueType()
        {
            // The value reports itself as both a measured value and a numeric expression, so it
            // can fill parameters that accept either.
            return ParameterValueTypes.MeasuredValue | ParameterValueTypes.NumericExpression;
        }

        /// <summary>
        /// Gets the unique ID. Setting it is not supported.
        /// </summary>
        /// <value>The unique ID.</value>
        public string UniqueID
        {
            get
            {
                return _UniqueID;
            }
            set
            {
                // The ID is fixed for the object's lifetime because it also serves as the
                // dictionary Key.
                throw new NotSupportedException("The unique ID of a measured value cannot be set.");
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return "MeasuredValue";
            }
        }

        /// <summary>
        /// Gets the owner parameters.
        /// </summary>
        /// <value>The owner parameters.</value>
        OwnerParameterReadOnlyCollection IAssignable.OwnerParameters
        {
            get
            {
                return this._OwnerParameters;
            }
        }

        /// <summary>
        /// Clones the IAssignable object with the UniqueId changed.
        /// </summary>
        /// <returns>The cloned assignable object</returns>
        IAssignable IAssignable.DeepClone()
        {
            // Cloning through IAssignable gives the clone a new ID, while cloning through
            // IParameterized keeps it.
            return DeepClone(false);
        }

        /// <summary>
        /// Clones the IAssignable object with the UniqueId changed.
        /// </summary>
        /// <param name="keepID">if set to <c>true</c> [keep ID].</param>
        /// <returns>The cloned assignable object</returns>
        IAssignable IAssignable.DeepClone(bool keepID)
        {
            return DeepClone(keepID);
        }
        #endregion IAssignable Members

        #region IUalExpression Members

        /// <summary>
        /// Serializes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="type">The type.</param>
        /// <returns>The serialized version of the MeasuredValue</returns>
        public string Serialize(SerializationContext context, SerializationType type)
        {
            MeasuredValueWriter writer = new MeasuredValueWriter();
            return writer.Write(this, context, type);
        }

        /// <summary>
        /// Serializes the specified context.
        /// </summary>
        /// <param name="xtw">The XML text writer.</param>
        /// <param name="context">The context.</param>
        /// <param name="type">The type.</param>
        public void Serialize(System.Xml.XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            MeasuredValueWriter writer = new MeasuredValueWriter();
            writer.Write(this, xtw, context, type);
        }
        #endregion IUalExpressionExpression Members

        #region IParameterized Members

        /// <summary>
        /// Assigns the defaults to unassigned parameters.
        /// </summary>
        public void AssignDefaultsToUnassignedParameters()
        {
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The cloned parameterized object</returns>
        IParameterized IParameterized.DeepClone()
        {
            // Unlike the IAssignable and INumericExpression clones, this one passes true and so
            // keeps the IDs of the cloned contents.
            return DeepClone(true);
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <value>The parameters.</value>
        public ParameterReadOnlyCollection Parameters
        {
            get { return _Parameters; }
        }
        #endregion IParameterized Members

        #region Public Methods

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <param name="keepID">if set to <c>true</c> [keep ID].</param>
        /// <returns>The cloned parameterized object</returns>
        public MeasuredValue DeepClone(bool keepID)
        {
            // The clone always gets a new GUID of its own. keepID only affects the assigned
            // contents.
            MeasuredValue mv = new MeasuredValue();
            mv.ValueIfNull = this.ValueIfNull;
            for (int parameterindex = 0; parameterindex < this.Parameters.Count; parameterindex++)
            {
                if (this.Parameters[parameterindex].IsAssigned)
                {
                    IAssignableEnumerator ass = this.Parameters[parameterindex].Value.GetActualValues;
                    for (int assignableindex = 0; assignableindex < ass.Count; assignableindex++)
                    {
                        // Values that carry a wrapper are copied with that wrapper, and the
                        // wrapper's own DeepClone decides IDs. Only unwrapped values follow
                        // keepID.
                        if (this.Parameters[parameterindex].Value.Wrappers.Contains(ass[assignableindex].UniqueID))
                        {
                            mv.Parameters[parameterindex].Value.AppendWrapper(this.Parameters[parameterindex].Value.Wrappers[ass[assignableindex].UniqueID].DeepClone());
                        }
                        else
                        {
                            mv.Parameters[parameterindex].Value.Append(ass[assignableindex].DeepClone(keepID));
                        }
                    }
                }
            }

            return mv;
        }

        /// <summary>
        /// Gets the native query to execute and return the expected value.
        /// </summary>
        /// <returns>The value or 0 if none exists.</returns>
        public object GetValue()
        {
            Query query = this.GetQuery();
            // Opening the reader runs the query on the measure's or scope's data source. This
            // throws when GetQuery finds the value invalid.
            UalDataReader dataReader = query.DataSource.ParentConnection.CreateCommand().ExecuteReader(query);
            if (dataReader.HasRows)
            {
                dataReader.Read();
                object val = dataReader.Value;
                dataReader.Close();
                return val;
            }
            else
            {
                dataReader.Close();
            }
            // An empty result gives the integer 0, not null and not ValueIfNull.
            return 0;
        }

        /// <summary>
        /// Verifies if a measured value is the same as this one.
        /// </summary>
        /// <param name="measuredValue">The measured value to compare this with.</param>
        /// <returns>True if the measured values are the same, false if they are not</returns>
        public bool SameAs(MeasuredValue measuredValue)
        {
            if (measuredValue == null)
            {
                return false;
            }

            // Values differ when only one side has the measure, or only one side has members,
            // assigned.
            if (measuredValue.Parameters["Measured Value Measure"].IsAssigned != this.Parameters["Measured Value Measure"].IsAssigned)
            {
                return false;
            }

            if (measuredValue.Parameters["Measured Value Members"].IsAssigned != this.Parameters["Measured Value Members"].IsAssigned)
            {
                return false;
            }

            // The contents of each assigned parameter are compared by unique ID alone, with no
            // regard to order or count.
            if (measuredValue.Parameters["Measured Value Measure"].IsAssigned &&
               (!this.CompareAssignables(measuredValue.Parameters["Measured Value Measure"].Value.AsReadOnlyDictionary, this.Parameters["Measured Value Measure"].Value.AsReadOnlyDictionary)))
            {
                return false;
            }

            if (measuredValue.Parameters["Measured Value Members"].IsAssigned &&
               (!this.CompareAssignables(measuredValue.Parameters["Measured Value Members"].Value.AsReadOnlyDictionary, this.Parameters["Measured Value Members"].Value.AsReadOnlyDictionary)))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the dimensions.
        /// </summary>
        /// <value>The dimensions.</value>
        public DimensionReadOnlyCollection Dimensions
        {
            get
            {
                // The collection is rebuilt on every read, so the cached field only holds the
                // latest result.
                this._Dimensions = new DimensionReadOnlyCollection();

                if (!Parameters[0].IsAssigned && !Parameters[1].IsAssigned)
                {
                    this._Dimensions = new DimensionReadOnlyCollection();
                    return this._Dimensions;
                }


                if (Parameters[0].IsAssigned)
                {
                    AssignableReadOnlyDictionary collection = Parameters[0].Value.AsReadOnlyDictionary;
                    // Every measure entry is cast to IMemberExpression, and an entry of another
                    // type makes this throw. Each dimension is added once, keyed by its unique
                    // name.
                    IMemberExpression ime = collection[0] as IMemberExpression;
                    this._Dimensions = new DimensionReadOnlyCollection();
                    this._Dimensions.Add(ime.ParentDimension);
                    for (int i = 1; i < collection.Count; i++)
                    {
                        ime = collection[i] as IMemberExpression;
                        if (!_Dimensions.Contains(ime.ParentDimension.UniqueName))
                        {
                            _Dimensions.Add(ime.ParentDimension);
                        }
                    }
                }

                if (Parameters[1].IsAssigned)
                {
                    AssignableReadOnlyDictionary coll = Parameters[1].Value.AsReadOnlyDictionary;

                    for (int i = 0; i < coll.Count; i++)
                    {
                        IDimension d = null;
                        if (coll[i] is IMemberExpression)
                        {
                            d = ((IMemberExpression)coll[i]).ParentDimension;
                        }
                        else
                        {
                            // Entries that are not member expressions are taken to be slicers and
                            // give their Dimensionality.
                            d = ((ISlicer)coll[i]).Dimensionality;
                        }

                        if (!this._Dimensions.Contains(d.UniqueName))
                        {
                            this._Dimensions.Add(d);
                        }
                    }
                }
                return this._Dimensions;
            }
        }

        /// <summary>
        /// Gets the scope dimensions.
        /// </summary>
        /// <value>The scope dimensions.</value>
        public DimensionReadOnlyCollection ScopeDimensions
        {
            get
            {
                // This returns the data source dimensions that the measure and scope leave
                // uncovered. Current-function entries do not count as covering their dimension.
                if (!this.IsValid)
                {
                    throw new InvalidOperationException("Cannot perfrom this operation on an invalid MeasuredValue object.");
                }

                DataSource parentDataSource = null;

                Hashtable dimensionCoverage = new Hashtable();
                if (Parameters[0].IsAssigned)
                {
                    IMemberExpression member = this.Parameters[0].Value.AsIAssignable as IMemberExpression;
                    parentDataSource = member.ParentDimension.ParentDataSource;
                    if (!(member is Prism.Libraries.QuestionComposition.Data.Calculations.Functions.CurrentFunction))
                    {
                        dimensionCoverage.Add(member.ParentDimension, null);
                    }
                }

                if (Parameters[1].IsAssigned)
                {
                    AssignableReadOnlyDictionary scope = this.Parameters[1].Value.AsReadOnlyDictionary;
                    if (scope[0] is IMemberExpression)
                    {
                        IMemberExpression member = scope[0] as IMemberExpression;
                        // The scope's first item decides the data source and overrides the one
                        // taken from the measure.
                        parentDataSource = member.ParentDimension.ParentDataSource;
                    }
                    else
                    {
                        ISlicer slicer = scope[0] as ISlicer;
                        parentDataSource = slicer.DataSource;
                    }

                    for (int objectIndex = 0; objectIndex < scope.Count; objectIndex++)
                    {
                        if (!(scope[objectIndex] is Prism.Libraries.QuestionComposition.Data.Calculations.Functions.CurrentFunction))
                        {
                            if (scope[objectIndex] is IMemberExpression)
                            {
                                // Hashtable.Add throws on a duplicate key, so two scope items on
                                // the same dimension, or a scope item on the measure's dimension,
                                // make this property throw.
                                dimensionCoverage.Add((scope[objectIndex] as IMemberExpression).ParentDimension, null);
                            }
                            else
                            {
                                dimensionCoverage.Add((scope[objectIndex] as ISlicer).Dimensionality, null);
                            }
                        }
                    }
                }

                DimensionReadOnlyCollection returnValue = new DimensionReadOnlyCollection();
                for (int dimIndex = 0; dimIndex < parentDataSource.Dimensions.Count; dimIndex++)
                {
                    if (!dimensionCoverage.ContainsKey(parentDataSource.Dimensions[dimIndex]))
                    {
                        returnValue.Add(parentDataSource.Dimensions[dimIndex]);
                    }
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Gets the measure.
        /// </summary>
        /// <value>The measure.</value>
        public IMember Measure
        {
            get
            {
                ParameterValue pv = this.Parameters["Measured Value Measure"].Value;
                // This returns null when the measure slot holds something other than an IMember,
                // such as a placeholder.
                if (pv.Count > 0 && pv[0] is IMember)
                {
                    return (IMember)this.Parameters["Measured Value Measure"].Value.AsIAssignable;
                }
                return null;
            }
        }
        #endregion Public Properties
        /// <summary>
        /// A measured value is never reported as parenthesised, and setting this has no effect.
        /// </summary>
        bool INumericExpression.WithinParenthesis
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the value if null.
        /// </summary>
        /// <value>The value if null.</value>
        public object ValueIfNull
        {
            get
            {
                return valueIfNull;
            }
            set
            {
                valueIfNull = value;
            }
        }

        INumericExpression INumericExpression.DeepClone()
        {
            return DeepClone(false);
        }

        /// <summary>
        /// Deeps the clone.
        /// </summary>
        /// <param name="keepID">if set to <c>true</c> [keep ID].</param>
        /// <returns>A numeric expression</returns>
        INumericExpression INumericExpression.DeepClone(bool keepID)
        {
            return DeepClone(keepID);
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>The key.</value>
        public object Key
        {
            get
            {
                return this._UniqueID;
            }
        }

        /// <summary>
        /// Gets the data source.
        /// </summary>
        /// <value>The data source.</value>
        public DataSource DataSource
        {
            get
            {
                // The measure's data source wins. Placeholders are skipped so that an unresolved
                // slot falls through to the members or to null.
                if (Parameters["Measured Value Measure"].IsAssigned && !(Parameters["Measured Value Measure"].Value[0] is Prism.Libraries.QuestionComposition.Data.Parameterization.AssignablesPlaceholder))
                {
                    return ((IMemberExpression)(Parameters["Measured Value Measure"].Value.AsIAssignable)).ParentDimension.ParentDataSource;
                }
                else if (Parameters["Measured Value Members"].IsAssigned && !(Parameters["Measured Value Members"].Value[0] is Prism.Libraries.QuestionComposition.Data.Parameterization.AssignablesPlaceholder))
                {
                    if (Parameters["Measured Value Members"].Value.AsIAssignable is IMemberExpression)
                    {
                        return ((IMemberExpression)(Parameters["Measured Value Members"].Value.AsIAssignable)).ParentDimension.ParentDataSource;
                    }
                    else
                    {
                        return ((ISlicer)(Parameters["Measured Value Members"].Value.AsIAssignable)).DataSource;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the query object.
        /// </summary>
        /// <returns>The query object</returns>
        public Query GetQueryObject()
        {
            Query query = this.GetQuery();
            return query;
        }

        /// <summary>
        /// Gets the scope
        /// </summary>.
        public SlicerCollection Scope
        {
            get { return this.scope; }
        }

        /// <summary>
        /// Gets the native query string.
        /// </summary>
        /// <returns>The native query string</returns>
        public string GetNativeQueryString()
        {
            return GetNativeQueryString(true);
        }

        /// <summary>
        /// Gets the native query string.
        /// </summary>
        /// <param name="withTimeLevelCols">if set to <c>true</c> [with time level cols].</param>
        /// <returns>The native query string</returns>
        public string GetNativeQueryString(bool withTimeLevelCols)
        {
            return GetQueryObject().GetNativeQueryString(withTimeLevelCols);
        }

        /// <summary>
        /// Gets the value using an IDataRowReader.
        /// </summary>
        /// <param name="dataReader">The data reader from which to retrieve the value.</param>
        /// <returns>The value.</returns>
        object IQuery.GetValue(IDataRowReader dataReader)
        {
            // When the reader yields no row, this returns the shared default of 0.
            object val = defaultValueForNoValue;
            if (dataReader.MoveNext())
            {
                val = dataReader.Value;
            }

            return val;
        }

        /// <summary>
        /// Gets the value using an UalDataReader.
        /// </summary>
        /// <param name="dataReader">The data reader from which to retrieve the value.</param>
        /// <returns>The value.</returns>
        object IQuery.GetValue(UalDataReader dataReader)
        {
            object val = defaultValueForNoValue;
            if (dataReader.Read())
            {
                val = dataReader.Value;
            }

            return val;
        }

        /// <summary>
        /// Gets the query manifest.
        /// </summary>
        /// <returns>The Query Manifest.</returns>
        QueryManifest IQuery.GetManifest()
        {
            return new QueryManifest(this);
        }

        /// <summary>
        /// Gets or sets informtion about the paging of the results, if not null, pages results.
        /// </summary>
        /// <value>The paging informtion.</value>
        public PagingInfo PagingInfo
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets the scope by dimensionality.
        /// </summary>
        /// <param name="d">The slicers dimensionality.</param>
        /// <returns>The scope b dimensionality.</returns>
        public AssignableCollection GetScopeByDimensionality(IDimension d)
        {
            // Wrapped values are included, and each item is added at most once: by the first
            // matching branch of member, Set, slicer or member expression.
            IAssignableEnumerator iae = this.Parameters["Measured Value Members"].Value.GetValuesWithWrappers;
            AssignableCollection ac = new AssignableCollection();
            for (int assIndex = 0; assIndex < iae.Count; assIndex++)
            {
                //Get scope objects by dimensionality
                if (iae[assIndex] is IMember && (((IMemberExpression)(iae[assIndex] as IMember)).ParentDimension == d))
                {
                    ac.Add(iae[assIndex]);
                }
                else if (iae[assIndex] is Set && (((Set)iae[assIndex]).Dimensionality == d))
                {
                    ac.Add(iae[assIndex]);
                }
                else if (iae[assIndex] is ISlicer && (((ISlicer)iae[assIndex]).Dimensionality == d))
                {
                    ac.Add(iae[assIndex]);
                }
                else if (iae[assIndex] is IMemberExpression && (((IMemberExpression)iae[assIndex]).ParentDimension == d))
                {
                    ac.Add(iae[assIndex]);
                }
            }

            return ac;
        }

        /// <summary>
        /// Flattens the scope by dimensionality.
        /// </summary>
        /// <param name="dimension">The slicers dimensionality.</param>
        public void FlattenScopeByDimensionality(IDimension dimension)
        {
            // Only calculated members that aggregate a MemberSlicer are affected. Each one is
            // replaced in the members parameter by its underlying slicer, which is appended at the
            // end.
            AssignableCollection ac = GetScopeByDimensionality(dimension);
            if (ac != null && ac.Count > 0)
            {
                for (int scopeIndex = 0; scopeIndex < ac.Count; scopeIndex++)
                {
                    if (ac[scopeIndex] is IMember)
                    {
                        if (ac[scopeIndex] is CalculatedMember)
                        {
                            var cm = ac[scopeIndex] as CalculatedMember;
                            if (cm.IsAggregation)
                            {
                                if (cm.AggregatedSlicer is MemberSlicer)
                                {
                                    var ms = (MemberSlicer)cm.AggregatedSlicer;
                                    this.Parameters["Measured Value Members"].Value.RemoveByUniqueId(cm.UniqueID);
                                    this.Parameters["Measured Value Members"].Value.Append(ms);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts the measured value to a string representation.
        /// </summary>
        /// <returns>The measured value as a string.</returns>
        public string ToFlatExpression()
        {
            StringBuilder sb = new StringBuilder();
            string separator = string.Empty;
            sb.Append("(");
            if (this.Parameters["Measured Value Measure"].IsAssigned)
            {
                // The result is the IDs in parentheses, separated by commas, measure first. For a
                // measure "m" and scope "a" and "b" it gives "(m,a,b)", and with nothing assigned
                // it gives "()".
                sb.Append(this.Parameters["Measured Value Measure"].Value.AsIAssignable.UniqueID);
                separator = ",";
            }

            if (this.Parameters["Measured Value Members"].IsAssigned)
            {
                AssignableReadOnlyDictionary assignables = this.Parameters["Measured Value Members"].Value.AsReadOnlyDictionary;
                sb.Append(separator);
                sb.Append(assignables[0].UniqueID);
                for (int i = 1; i < assignables.Count; i++)
                {
                    sb.Append(",");
                    sb.Append(assignables[i].UniqueID);
                }
            }

            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// Converts the measured value to an Ual Epression.
        /// </summary>
        /// <returns>The Ual expression.</returns>
        public string ToExpression()
        {
            StringBuilder sb = new StringBuilder();
            string separator = string.Empty;
            sb.Append("(");
            if (this.Parameters["Measured Value Measure"].IsAssigned)
            {
                // This follows the same layout as ToFlatExpression but uses each item's UAL
                // expression. Every item must implement IUalExpression, or the cast throws.
                sb.Append(((IUalExpression)this.Parameters["Measured Value Measure"].Value.AsIAssignable).ToExpression());
                separator = ",";
            }

            if (this.Parameters["Measured Value Members"].IsAssigned)
            {
                AssignableReadOnlyDictionary assignables = this.Parameters["Measured Value Members"].Value.AsReadOnlyDictionary;
                sb.Append(separator);
                sb.Append(((IUalExpression)assignables[0]).ToExpression());
                for (int i = 1; i < assignables.Count; i++)
                {
                    sb.Append(",");
                    sb.Append(((IUalExpression)assignables[i]).ToExpression());
                }
            }

            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// The default value to return if no value is found by an adapter.
        /// </summary>
        private static object defaultValueForNoValue = 0;
    }
}
