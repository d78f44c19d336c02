using System;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization.Variables
{
    /// <summary>
    /// A variable that holds reference to a single <see cref="IMember"/> object.
    /// </summary>
    /// <remarks>
    /// Use MemberVariable only when a new value is required at query execution time (runtime).
    /// If a compile time calculated value is acceptable, consider using a <see cref="MemberSlot"/> instead.
    /// </remarks>
    public class MemberVariable : VariableBase, IDataboundVariable
    {
        /// <summary>
        /// Set by CreateDefaultValue or DefaultValue. ClearValue copies it into oValue.
        /// </summary>
        protected IMember oDefaultValue;
        protected IMember oValue;

        /// <summary>
        /// Optional. When set, SetValue rejects members from other dimensions.
        /// </summary>
        protected IDimension oDimensionality;
        /// <summary>
        /// When set, it also fixes oDimensionality, and SetValue accepts only members of this exact
        /// level.
        /// </summary>
        protected ILevel oLevel;

        private WeakEvent<EventArgs> OnValidStateChangedEvent = new WeakEvent<EventArgs>("OnValidStateChanged");

        /// <summary>
        /// Initializes a new instance of the <see cref="MemberVariable"/> class.
        /// </summary>
        public MemberVariable()
        {

        }// initializer([])

        public MemberVariable(IDimension dimensionality)
        {
            oDimensionality = dimensionality;

        }// initializer([Dimension])

        /// <summary>
        /// Initializes a new instance of the <see cref="MemberVariable"/> class.
        /// </summary>
        public MemberVariable(ILevel level)
        {
            // A level implies its dimension, so both checks in SetValue apply to level-bound
            // variables.
            oLevel = level;
            if (oLevel != null)
            {
                oDimensionality = oLevel.ParentDimension;
            }

        }// initializer([Level])

        /// <summary>
        /// Initializes a new instance of the <see cref="MemberVariable"/> class.
        /// </summary>
        public MemberVariable(IMember val)
        {
            oValue = val;

        }// initializer([IMember])

        /// <summary>
        /// Initializes a new instance of the <see cref="MemberVariable"/> class.
        /// </summary>
        public MemberVariable(IMember val, string caption)
            : base(caption)
        {
            oValue = val;

        }// initializer([IMember, string])

        /// <summary>
        /// Initializes a new instance of the <see cref="MemberVariable"/> class.
        /// </summary>
        public MemberVariable(IMember val, string caption, string desc)
            : base(caption, desc)
        {
            oValue = val;

        }// initializer([IMember, string, string])

        /// <summary>
        /// Initializes a new instance of the <see cref="MemberVariable"/> class.
        /// </summary>
        internal MemberVariable(IMember val, string id, string caption, string desc)
            : base(id, caption, desc)
        {
            oValue = val;

        }// initializer([IMember * string * string * string])

        /// <summary>
        /// Gets the value of the <see cref="MemberVariable"/>.
        /// </summary>
        public IMember Member { get { return oValue; } }

        /// <summary>
        /// Gets or sets the <see cref="ILevel"/> which this <see cref="MemberVariable"/> can hold
        /// </summary>
        /// <remarks>
        /// Setting this property will also set the <c>ParentDimension</c> to the <c>Level</c>'s <c>ParentDimension</c> - 
        /// it overrides any value that might have been assigned by the <c>Dimensionality</c> property.
        /// </remarks>
        public ILevel Level
        {
            get
            {
                return oLevel;
            }
            set
            {
                oLevel = value;
                // Assigning null leaves the previous dimensionality in place; only a non-null
                // level overwrites it.
                if (value != null)
                {
                    oDimensionality = oLevel.ParentDimension;
                }
            }
        }

        /// <summary>
        /// Creates the variable's default value.
        /// </summary>
        public override void CreateDefaultValue()
        {
            if (Dimensionality == null && this.Level == null)
            {
                throw new InvalidOperationException("Cannot create default value to the Variable when no Dimensionality or Level are Set!");
            }

            //every dimension has a default member regardless so we must have a default value then
            if (this.Level != null)
            {
                // The level scenario takes the first member of the level. This assumes the level
                // has at least one member.
                DefaultValue = this.Level.Members[0];
            }
            else
            {
                // Without a level, the default is the dimension's default member, resolved by
                // unique name through the data source.
                DefaultValue = Dimensionality.ParentDataSource.FindMemberByUniqueName(Dimensionality.DefaultMember.UniqueName);
            }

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
                // Null is accepted and clears the default; any non-member is rejected.
                if (value != null && !(value is IMember))
                {
                    throw new ArgumentException("MemberVariable support only IMember type assignment!");
                }

                oDefaultValue = value as IMember;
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
            // Null falls back to the default, which may itself be null.
            if (val == null)
            {
                ClearValue();
                return;
            }

            if (!(val is IMember))
            {
                throw new ArgumentException("MemberVariable support only IMember type assignment!");
            }

            IMember oTmpVal = val as IMember;
            // Dimensions are compared by unique name, not by reference, so members from a cloned
            // dimension still match.
            if (oDimensionality != null && !oDimensionality.UniqueName.Equals(oTmpVal.ParentLevel.ParentDimension.UniqueName))
            {
                throw (new ArgumentException("Member set to SlicerVariable is not of same dimension as defined at variable"));
            }

            // When a level is set, the member must belong to exactly that level, not just to the
            // same dimension.
            if (oLevel != null && !oLevel.UniqueName.Equals(oTmpVal.ParentLevel.UniqueName))
            {
                throw (new ArgumentException("Member set to SlicerVariable is not of same dimension as defined at variable"));
            }

            // The value is stored only after both checks pass, so a rejected member leaves the
            // previous value intact.
            oValue = oTmpVal;

        }//  SetValue(IMember)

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
                // Unlike the other variables, this getter does not fall back to the default. It
                // stays null until SetValue or ClearValue runs.
                return oValue;
            }
        }

        #endregion


        /// <summary>
        /// Occurs when the Valid state changes.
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

        #region IValue Members

        /// <summary>
        /// returns type of the item this interface is implemented by
        /// </summary>
        public override ParameterValueTypes GetValueType()
        {
            return ParameterValueTypes.Member | ParameterValueTypes.MemberExpression;

        }// GetValueType()

        #endregion

        #region IDeepClone Members

        /// <summary>
        /// Creates a duplicate copy of this instance
        /// </summary>
        public override IAssignable DeepClone()
        {
            //clone value
            IMember oValueCopy = null;
            if (oValue != null)
            {
                oValueCopy = oValue.DeepClone() as IMember;
            }

            // Only one of level and dimensionality is cloned; the clone derives its dimensionality
            // from the level when one exists.
            ILevel oLevelCopy = null;
            IDimension oDimensionalityCopy = null;

            // Level wins over dimensionality because setting Level also sets the dimensionality.
            if (oLevel != null)
            {
                oLevelCopy = oLevel.DeepClone() as ILevel;
            }
            else if (oDimensionality != null)
            {
                //The dimensionality scenario
                oDimensionalityCopy = oDimensionality.DeepClone() as IDimension;
            }

            //create a new instance
            return new MemberVariable(oValueCopy, oCaption, oDescription)
            {
                Dimensionality = oDimensionalityCopy,
                Level = oLevelCopy,
                DefaultValue = oDefaultValue
            };

        }// DeepClone()

        #endregion


        #region IDataboundVariable Members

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
