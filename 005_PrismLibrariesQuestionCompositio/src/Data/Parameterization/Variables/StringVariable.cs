using System;
using Prism.Libraries.QuestionComposition.Serialization;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization.Variables
{
    /// <summary>
    /// A variable that holds reference to a single <see cref="StaticString"/> object.
    /// </summary>
    /// <remarks>
    /// Use StringVariable only when a new value is required at query execution time (runtime).
    /// If a compile time calculated value is acceptable, consider using a <see cref="StringSlot"/> instead.
    /// </remarks>
    public class StringVariable : VariableBase
    {
        protected StaticString oValue;
        /// <summary>
        /// Starts as an empty StaticString through its conversion from string, so Value is non-null
        /// before CreateDefaultValue.
        /// </summary>
        protected StaticString oDefaultValue = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringVariable"/> class.
        /// </summary>
        public StringVariable()
        {

        }// initializer([])

        /// <summary>
        /// Initializes a new instance of the <see cref="StringVariable"/> class.
        /// </summary>
        public StringVariable(string caption)
            : base(caption)
        {

        }// initializer([string])

        /// <summary>
        /// Initializes a new instance of the <see cref="StringVariable"/> class.
        /// </summary>
        public StringVariable(string caption, string desc)
            : base(caption, desc)
        {

        }// initializer([string, string])

        /// <summary>
        /// Initializes a new instance of the <see cref="StringVariable"/> class.
        /// </summary>
        internal StringVariable(StaticString val, string id, string caption, string desc)
            : base(id, caption, desc)
        {
            // The base constructor also receives the id; this assigns oUniqueID directly as well.
            oUniqueID = id;
            oValue = val;

        }// initializer([StaticString * string * string * string])

        /// <summary>
        /// Gets the value of the <see cref="StringVariable"/>.
        /// </summary>
        public string StringAsString
        {
            get
            {
                // StringAsString reads oValue, not Value, so it returns null while only a default
                // exists.
                if (oValue == null)
                {
                    return null;
                }
                else
                {
                    return (string)oValue;
                }
            }
        }

        /// <summary>
        /// Gets the value of the <see cref="StringVariable"/>.
        /// </summary>
        public StaticString StringAsStaticString { get { return oValue; } }

        /// <summary>
        /// Creates the variable's default value.
        /// </summary>
        public override void CreateDefaultValue()
        {
            DefaultValue = (StaticString)string.Empty;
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
                // Null is accepted and clears the default; anything other than StaticString is
                // rejected.
                if (value != null && !(value is StaticString))
                {
                    throw new ArgumentException("StringVariable support only IMember type assignment!");
                }

                oDefaultValue = value as StaticString;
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
            // Null resets the value to the current default, which is the empty string unless
            // changed.
            if (val == null)
            {
                ClearValue();
                return;
            }

            if (!(val is StaticString))
            {
                throw new ArgumentException("StringVariable support only StaticString type assignment!");
            }

            // The instance is stored as given, not copied.
            oValue = (StaticString)val;

        }//  SetValue(StaticString)

        /// <summary>
        /// Clears the variable's value.
        /// </summary>
        public override void ClearValue()
        {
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
            return ParameterValueTypes.String | ParameterValueTypes.StringExpression;

        }// GetValueType()

        #endregion

        #region IDeepClone Members

        /// <summary>
        /// Creates a duplicate copy of this instance
        /// </summary>
        public override IAssignable DeepClone()
        {
            //clone value
            StaticString oValueCopy = null;
            if (oValue != null)
            {
                // A fresh StaticString is built from the text so the clone does not share the
                // value; the default is still shared.
                oValueCopy = new StaticString((string)oValue);
            }

            //create a new instance
            StringVariable oClone = new StringVariable(oCaption, oDescription);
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
