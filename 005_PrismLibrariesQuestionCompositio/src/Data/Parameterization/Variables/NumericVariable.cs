using System;
using Prism.Libraries.QuestionComposition.Serialization;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization.Variables
{
    /// <summary>
    /// A variable that holds reference to a single <see cref="NumericExpression"/> object.
    /// </summary>
    /// <remarks>
    /// Use NumericVariable only when a new value is required at query execution time (runtime).
    /// If a compile time calculated value is acceptable, consider using a <see cref="NumericSlot"/> instead.
    /// </remarks>
    public class NumericVariable : VariableBase
    {
        /// <summary>
        /// Null means unset. Readers then see the default, or 0 through NumberAsDouble.
        /// </summary>
        protected StaticNumber oValue;
        /// <summary>
        /// Starts at zero through StaticNumber's conversion from double, so Value is non-null even
        /// before CreateDefaultValue.
        /// </summary>
        protected StaticNumber oDefaultValue = 0D;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericVariable"/> class.
        /// </summary>
        public NumericVariable()
        {

        }// initializer([])

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericVariable"/> class.
        /// </summary>
        public NumericVariable(string caption)
            : base(caption)
        {

        }// initializer([string])

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericVariable"/> class.
        /// </summary>
        public NumericVariable(string caption, string desc)
            : base(caption, desc)
        {

        }// initializer([string, string])

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericVariable"/> class.
        /// </summary>
        internal NumericVariable(StaticNumber val, string id, string caption, string desc)
            : base(id, caption, desc)
        {
            oValue = val;

        }// initializer([Number * string * string * string])

        /// <summary>
        /// Gets the value of the <see cref="NumericVariable"/>.
        /// </summary>
        public double NumberAsDouble
        {
            get
            {
                // NumberAsDouble reads oValue, not Value, so a custom default is not reflected
                // here while the value is unset. In that case it returns 0.
                if (oValue == null)
                {
                    return 0;
                }
                else
                {
                    return (double)oValue;
                }
            }
        }

        /// <summary>
        /// Gets the value of the <see cref="NumericVariable"/>.
        /// </summary>
        public StaticNumber NumberAsStaticNumber { get { return oValue; } }

        /// <summary>
        /// Creates the variable's default value.
        /// </summary>
        public override void CreateDefaultValue()
        {
            DefaultValue = (StaticNumber)0;
        }// CreateDefaultValue()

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
                // Null is accepted and clears the default; anything other than StaticNumber is
                // rejected.
                if (value != null && !(value is StaticNumber))
                {
                    throw new ArgumentException("NumericVariable support only IMember type assignment!");
                }

                oDefaultValue = value as StaticNumber;
            }
        }

        #endregion

        #region IValue Members

        /// <summary>
        /// Sets the variable's value to the specified value.
        /// If null is passed, then the variable's default value is used.
        /// </summary>
        public override void SetValue(IAssignable val)
        {
            // Null resets the value to the current default, which is 0 unless changed.
            if (val == null)
            {
                ClearValue();
                return;
            }

            if (!(val is StaticNumber))
            {
                throw new ArgumentException("NumericVariable support only StaticNumber type assignment!");
            }

            // The instance is stored as given, not copied.
            oValue = (StaticNumber)val;

        }//  SetValue(Number)

        /// <summary>
        /// Clears the variable's value.
        /// </summary>
        public override void ClearValue()
        {
            // The value and the default then refer to the same StaticNumber instance.
            oValue = oDefaultValue;

        }// ClearValue()

        /// <summary>
        /// Gets the variable's current value.
        /// </summary>
        public override IAssignable Value
        {
            get
            {
                if (oValue == null)
                {
                    return oDefaultValue;
                }
                else
                {
                    return oValue;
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
            return ParameterValueTypes.Number | ParameterValueTypes.NumericExpression;

        }// GetValueType()

        #endregion

        #region IDeepClone Members

        /// <summary>
        /// Creates a duplicate copy of this instance
        /// </summary>
        public override IAssignable DeepClone()
        {
            //clone value
            StaticNumber oValueCopy = null;
            if (oValue != null)
            {
                // A fresh StaticNumber is built from the double, so the clone does not share the
                // value instance; the default is still shared.
                oValueCopy = new StaticNumber((double)oValue);
            }

            //create a new instance
            NumericVariable oClone = new NumericVariable(oCaption, oDescription);
            // The default must be assigned before SetValue so that a null copy falls back to it.
            oClone.DefaultValue = oDefaultValue;
            oClone.SetValue(oValueCopy);

            return oClone;

        }// DeepClone()

        #endregion
        // Like LevelVariable: variables are written by their VariableWriter, not through this string form.
        public override string Serialize(SerializationContext context, SerializationType type)
        {
            throw new NotImplementedException();
        }
    }
}
