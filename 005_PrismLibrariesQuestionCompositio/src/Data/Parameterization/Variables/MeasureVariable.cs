using System;


using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization.Variables
{
    /// <summary>
    /// A variable that holds reference to a single <see cref="IMeasure"/> object.
    /// </summary>
    /// <remarks>
    /// Use MeasureVariable only when a new value is required at query execution time (runtime).
    /// If a compile time calculated value is acceptable, consider using a <see cref="MeasureSlot"/> instead.
    /// </remarks>
    public class MeasureVariable : VariableBase, IDataboundVariable
    {
        /// <summary>
        /// Optional. When set, CreateDefaultValue resolves the default from this dimension.
        /// </summary>
        protected IDimension oDimensionality;
        protected IMeasure oDefaultValue;
        protected IMeasure oValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasureVariable"/> class.
        /// </summary>
        public MeasureVariable()
        {

        }// initializer([])

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasureVariable"/> class.
        /// </summary>
        public MeasureVariable(string caption)
            : base(caption)
        {

        }// initializer([string])

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasureVariable"/> class.
        /// </summary>
        public MeasureVariable(string caption, string desc)
            : base(caption, desc)
        {

        }// initializer([string, string])

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasureVariable"/> class.
        /// </summary>
        internal MeasureVariable(IMeasure val, string id, string caption, string desc)
            : base(id, caption, desc)
        {
            // Only this internal constructor seeds a value without the type check done in
            // SetValue.
            oValue = val;

        }// initializer([IMeasure * string * string * string])

        /// <summary>
        /// Gets the value of the <see cref="MeasureVariable"/>.
        /// </summary>
        public IMeasure Measure { get { return oValue; } }

        #region IHasDefaultValue Members

        /// <summary>
        /// Gets or sets the variable's default value.
        /// </summary>
        public override IAssignable DefaultValue
        {
            get
            {
                return oDefaultValue;
            }
            set
            {
                // Null is accepted and clears the default; any non-measure is rejected.
                if (value != null && !(value is IMeasure))
                {
                    throw new ArgumentException("MeasureVariable support only IMember type assignment!");
                }

                oDefaultValue = value as IMeasure;
            }
        }

        /// <summary>
        /// Creates the variable's default value.
        /// </summary>
        public override void CreateDefaultValue()
        {
            // The default is looked up through the dimension, so a dimension must be assigned
            // first.
            if (Dimensionality == null)
            {
                throw new InvalidOperationException("Cannot create default value to the Variable when no Dimensionality is Set!");
            }

            //every dimension has a default ID measure regardless so we must have a default value then
            DefaultValue = Dimensionality.ParentDataSource.FindMemberByUniqueName(Dimensionality.DefaultMember.UniqueName);

        }// CreateDefaultValue()

        #endregion

        #region IHasValue Members

        /// <summary>
        /// Sets the variable's value to the specified value.
        /// If null is passed, then the variable's default value is used.
        /// </summary>
        public override void SetValue(IAssignable val)
        {
            // Null never clears the variable to empty. It falls back to the current default, which
            // may itself be null.
            if (val == null)
            {
                ClearValue();
                return;
            }

            if (!(val is IMeasure))
            {
                throw new ArgumentException("MeasureVariable support only IMeasure type assignment!");
            }

            oValue = val as IMeasure;

        }//  SetValue(IMeasure)

        /// <summary>
        /// Clears the variable's value.
        /// </summary>
        public override void ClearValue()
        {
            // This shares the default instance rather than copying it, so the value and the
            // default are the same object until SetValue is called.
            oValue = oDefaultValue;

        }// ClearValue()

        /// <summary>
        /// Gets the variable's current value.
        /// </summary>
        public override IAssignable Value
        {
            get
            {
                // A null value reads through to the default, so a variable with only a default
                // still yields a value.
                if (oValue != null)
                {
                    return oValue;
                }
                else
                {
                    return DefaultValue;
                }
            }
        }

        #endregion

        #region IValue Members

        /// <summary>
        /// returns type of the item this interface is implemented by
        /// </summary>
        public override ParameterValueTypes GetValueType()
        {
            return ParameterValueTypes.Measure;

        }// GetValueType()

        #endregion

        #region IDeepClone Members

        /// <summary>
        /// Creates a duplicate copy of this instance
        /// </summary>
        public override IAssignable DeepClone()
        {
            //clone value
            IMeasure oValueCopy = null;
            // Only the value is deep-cloned. The clone shares the default instance and gets no
            // dimensionality.
            if (oValue != null)
            {
                oValueCopy = oValue.DeepClone() as IMeasure;
            }

            //create a new instance
            MeasureVariable oClone = new MeasureVariable(oCaption, oDescription);
            // The default must be set before SetValue, because a null copied value makes SetValue
            // fall back to that default.
            oClone.DefaultValue = oDefaultValue;
            oClone.SetValue(oValueCopy);

            return oClone;

        }// DeepClone()

        #endregion

        #region IDataboundVariable Members

        /// <summary>
        /// Gets or sets the dimensionality.
        /// </summary>
        /// <value>The dimensionality.</value>
        public IDimension Dimensionality
        {
            get
            {
                return oDimensionality;
            }
            set
            {
                oDimensionality = value;
            }
        }


        #endregion
        // Like LevelVariable: variables are written by their VariableWriter, not through this string form.
        public override string Serialize(SerializationContext context, SerializationType type)
        {
            throw new NotImplementedException();
        }
    }
}
