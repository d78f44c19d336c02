using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Base.ObjectModel;
using System.Xml;
using Prism.Libraries.QuestionComposition.Serialization;

namespace Prism.Libraries.QuestionComposition.Data.Expressions
{
    /// <summary>
    /// A class to define an Operator object to be used within an expression.
    /// </summary>
    public abstract class OperatorBase : IAssignable, IUalExpression, IParameterized, IMeasuredValueContainer
    {
        #region fields

        private ParameterReadOnlyCollection _Parameters = new ParameterReadOnlyCollection();
        private OwnerParameterReadOnlyCollection _OwnerParameters = new OwnerParameterReadOnlyCollection();
        /// <summary>
        /// Protected so subclasses can restore a stored id after construction; the UniqueID setter
        /// throws.
        /// </summary>
        protected string _UniqueId = System.Guid.NewGuid().ToString();
        /// <summary>
        /// Handlers are held through WeakEvent so subscribing does not on its own keep the
        /// subscriber alive.
        /// </summary>
        private WeakEvent<EventArgs> OnValidStateChangedEvent = new WeakEvent<EventArgs>("OnValidStateChanged");

        #endregion fields

        #region methods

        /// <summary>
        /// Clones this object to create a new, independent copy of the original object.
        /// </summary>
        /// <returns>A copy of this object.</returns>
        public abstract IAssignable DeepClone();

        /// <summary>
        /// Clones this object to create a new, independent copy of the original object.
        /// </summary>
        /// <param name="keepID">If true the clone operation yields the same ID as the source object.</param>
        /// <returns>A copy of this object.</returns>
        public abstract IAssignable DeepClone(bool keepID);

        /// <summary>
        /// Returns the flat query execution expression for this <see cref="Prism.Libraries.QuestionComposition.Data.Expressions.OperatorBase">OperatorBase</see> object.
        /// </summary>
        /// <returns>The query execution expression.</returns>
        public abstract string ToFlatExpression();
        /// <summary>
        /// Returns the reconstructable expression for this <see cref="Prism.Libraries.QuestionComposition.Data.Expressions.OperatorBase">OperatorBase</see> object.
        /// </summary>
        /// <returns>The query execution expression.</returns>
        public abstract string ToExpression();

        /// <summary>
        /// Invalidates the IParameterized object, and all dependent objects.
        /// </summary>
        public void Invalidate()
        {
        }

        #endregion methods

        #region properties

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Operators are always valid, and Invalidate and
                // AssignDefaultsToUnassignedParameters do nothing, so OnValidStateChanged is never
                // raised here.
                return true;
            }
        }

        /// <summary>
        /// Assigns default values to all parameters in the object hierarchy that have not been explicitly assigned.
        /// </summary>
        public void AssignDefaultsToUnassignedParameters()
        {
        }

        /// <summary>
        /// Clones this object to create a new, independent copy of the original object.
        /// </summary>
        /// <returns>A copy of this object.</returns>
        IParameterized IParameterized.DeepClone()
        {
            // Relies on every DeepClone result also being IParameterized; otherwise this cast
            // throws.
            return (IParameterized)DeepClone();
        }

        /// <summary>
        /// Gets the collection of <see cref="Prism.Libraries.QuestionComposition.Data.Parameterization.Parameter">Parameters</see> that influence the evaluation of this data source.
        /// </summary>
        public ParameterReadOnlyCollection Parameters
        {
            get { return _Parameters; }
        }

        /// <summary>
        /// Raised whenever the IsValid property of a <see cref="Prism.Libraries.QuestionComposition.Data.Parameterization.IParameterized">IParameterized</see> object changes state.
        /// It is raised both when a change from invalid to valid, or valid to invalid occurs.
        /// </summary>
        public event EventHandler OnValidStateChanged
        {
            add { OnValidStateChangedEvent.Add(value); }
            remove { OnValidStateChangedEvent.Remove(value); }
        }

        /// <summary>
        /// Returns parameter value type that the filter object expression returns.
        /// </summary>
        /// <returns>The value type that the calculation object returns.</returns>
        public virtual ParameterValueTypes GetValueType() {
            // Numeric by default; operators producing true/false, such as AndOperator, override
            // this.
            return ParameterValueTypes.NumericExpression;
        }

        #region IUalExpression Members

        /// <summary>
        /// Gets the unique ID for this <see cref="Prism.Libraries.QuestionComposition.Data.Expressions.OperatorBase">OperatorBase</see>.
        /// </summary>
        public string UniqueID
        {
            get
            {
                return _UniqueId;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        #endregion // IUalExpression Members

        /// <summary>
        /// Returns the name of the <see cref="Prism.Libraries.QuestionComposition.Data.Expressions.OperatorBase">OperatorBase</see> runtime class.
        /// </summary>
        public string Name
        {
            get
            {
                return "Operator";
            }
        }

        /// <summary>
        /// Gets the <see cref="Prism.Libraries.QuestionComposition.Data.Parameterization.OwnerParameterReadOnlyCollection">OwnerParameterReadOnlyCollection</see> owned by this <see cref="Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable">IAssignable</see> object.
        /// </summary>
        OwnerParameterReadOnlyCollection IAssignable.OwnerParameters { get { return _OwnerParameters; } }

        /// <summary>
        /// Returns a string representation of the object.
        /// </summary>
        /// <param name="context">Serialization context object.</param>
        /// <param name="type">Serialization type.</param>
        public string Serialize(SerializationContext context, SerializationType type)
        {
            OperatorWriter opWriter = new OperatorWriter();
            return opWriter.Write(this, context, type);
        }
        /// <summary>
        /// Writes the XML representation of the object to the specified XmlTextWriter.
        /// </summary>
        /// <param name="xtw"></param>
        /// <param name="context"></param>
        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            OperatorWriter opWriter = new OperatorWriter();
            opWriter.Write(this, xtw, context, type);
        }
        #endregion methods

        #region Comparison

        /// <summary>
        /// Gets the key of the <see cref="Prism.Libraries.QuestionComposition.Data.Expressions.OperatorBase">OperatorBase</see> to be used in a dictionary or other collection. 
        /// This is currently the Unique Id value.
        /// </summary>
        public object Key { get { return this.UniqueID; } }

        #endregion Comparison

        /// <summary>
        /// Gets an array of all measured values in used by this parameterized data source.
        /// </summary>
        /// <remarks>Note that the array may contain multiple measured values from the same MeasuredValueType. </remarks>
        public MeasuredValueCollection MeasuredValues {
            get {
                MeasuredValueCollection measuredValues = new MeasuredValueCollection();
                // Unassigned parameters are skipped; containers are searched one level down
                // through their own MeasuredValues.
                for (int i = 0; i < this.Parameters.Count; i++) {
                    if (this.Parameters[i].IsAssigned) {
                        AssignableReadOnlyDictionary values = this.Parameters[i].Value.AsReadOnlyDictionary;
                        for (int j = 0; j < values.Count; j++) {
                            // Measured Values
                            if (values[j] is MeasuredValue) {
                                measuredValues.Add(values[j] as MeasuredValue);
                            }
                            // Measured Value Container
                            else if (values[j] is IMeasuredValueContainer) {
                                MeasuredValueCollection measuredValuesFromContainer = (values[j] as IMeasuredValueContainer).MeasuredValues;
                                if (measuredValuesFromContainer.Count > 0) {
                                    measuredValues.AddRange(measuredValuesFromContainer);
                                }
                            }
                        }
                    }
                }
                return measuredValues;
            }
        }
    }
}
