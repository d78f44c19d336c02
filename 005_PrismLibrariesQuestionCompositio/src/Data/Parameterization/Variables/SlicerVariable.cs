using System;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization.Variables
{
    /// <summary>
    /// A variable that holds reference to a single <see cref="ISlicer"/> object.
    /// </summary>
    /// <remarks>
    /// Use SlicerVariable only when a new value is required at query execution time (runtime).
    /// If a compile time calculated value is acceptable, consider using a <see cref="SlicerSlot"/> instead.
    /// </remarks>
    public class SlicerVariable : VariableBase, IDataboundVariable
    {
        protected ISlicer oValue;
        protected ISlicer oDefaultValue;

        protected IDimension oDimensionality;
        protected ILevel oLevel;
        /// <summary>
        /// Only stored and cloned here. SetValue checks the level only when Level is non-null,
        /// regardless of this flag.
        /// </summary>
        protected bool oRestrictToLevel;

        private WeakEvent<EventArgs> OnValidStateChangedEvent = new WeakEvent<EventArgs>("OnValidStateChanged");

        /// <summary>
        /// Initializes a new instance of the <see cref="SlicerVariable"/> class.
        /// </summary>
        public SlicerVariable(bool restrictToLevel)
        {
            RestrinctToLevel = restrictToLevel;

        }// initializer([bool])

        /// <summary>
        /// Initializes a new instance of the <see cref="SlicerVariable"/> class.
        /// </summary>
        public SlicerVariable(IDimension dimensionality, bool restrictToLevel)
            : this(restrictToLevel)
        {
            oDimensionality = dimensionality;

        }// initializer([Dimension])

        /// <summary>
        /// Initializes a new instance of the <see cref="SlicerVariable"/> class.
        /// </summary>
        public SlicerVariable(ILevel level)
        {
            // Binding to a level always turns the restriction on and derives the dimension from
            // the level.
            RestrinctToLevel = true;
            oLevel = level;
            if (oLevel != null)
            {
                oDimensionality = oLevel.ParentDimension;
            }

        }// initializer([Level])

        /// <summary>
        /// Initializes a new instance of the <see cref="SlicerVariable"/> class.
        /// </summary>
        public SlicerVariable(string caption, bool restrictToLevel)
            : base(caption)
        {
            RestrinctToLevel = restrictToLevel;

        }// initializer([string])

        /// <summary>
        /// Initializes a new instance of the <see cref="SlicerVariable"/> class.
        /// </summary>
        public SlicerVariable(string caption, string desc, bool restrictToLevel)
            : base(caption, desc)
        {
            RestrinctToLevel = restrictToLevel;

        }// initializer([string, string])

        /// <summary>
        /// Initializes a new instance of the <see cref="SlicerVariable"/> class.
        /// </summary>
        internal SlicerVariable(ISlicer val, string id, string caption, string desc, bool restrictToLevel)
            : base(id, caption, desc)
        {
            oValue = val;
            RestrinctToLevel = restrictToLevel;

        }// initializer([ISlicer * string * string * string * bool])

        /// <summary>
        /// Gets or sets whether the <see cref="SlicerVariable"/> is restricted to a certain <see cref="ILevel"/>.
        /// </summary>
        public bool RestrinctToLevel
        {
            get
            {
                return oRestrictToLevel;
            }
            set
            {
                oRestrictToLevel = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ILevel"/> which this <see cref="SlicerVariable"/> is restricted to.
        /// </summary>
        public ILevel Level
        {
            get
            {
                return oLevel;
            }
            set
            {
                // Unlike MemberVariable.Level, this setter does not update Dimensionality.
                oLevel = value;
            }
        }

        /// <summary>
        /// returns the current slicer independently of whether it is the default or not
        /// </summary>
        public ISlicer Slicer
        {
            get
            {
                // Reads through to the default when no value is set, the same as Value.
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
            ISlicer oDefaultSlicer = null;
            // Level takes precedence over dimensionality when both are set.
            if (this.Level != null) //The level scenario
            {
                oDefaultSlicer = new DescendantsSlicer();
                oDefaultSlicer.Caption = this.Level.UniqueName;
                // The slicer parameter is looked up by the name "Levels", so DescendantsSlicer
                // must expose a parameter with that name.
                oDefaultSlicer.Parameters["Levels"].Assign(new IAssignable[] { this.Level });
            }
            else //The dimensionality scenario
            {
                oDefaultSlicer = new MemberSlicer();
                // MemberSlicer is filled positionally through its first parameter, with the
                // dimension's default member.
                oDefaultSlicer.Parameters[0].Assign(new IAssignable[] { Dimensionality.DefaultMember });
                oDefaultSlicer.Caption = Dimensionality.DefaultMember.Caption;
            }

            // DefaultValue is only assigned here, so the slicer is not checked against the
            // variable's level the way SetValue would check it.
            DefaultValue = oDefaultSlicer;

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
                // Null is accepted and clears the default; any non-slicer is rejected.
                if (value != null && !(value is ISlicer))
                {
                    throw new ArgumentException("SlicerVariable support only ISlicer type assignment!");
                }

                oDefaultValue = value as ISlicer;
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

            if (!(val is ISlicer))
            {
                throw new ArgumentException("SlicerVariable support only ISlicer type assignment!");
            }

            ISlicer oTmpVal = val as ISlicer;

            // The dimension check is skipped when either side has no dimensionality, so
            // dimension-less slicers pass.
            if (oDimensionality != null && oTmpVal.Dimensionality != null && !oDimensionality.UniqueName.Equals(oTmpVal.Dimensionality.UniqueName))
            {
                throw (new ArgumentException("Slicer set to SlicerVariable is not of same dimension as defined at variable"));
            }

            // GetLevels is called even when no level check follows, so the slicer must be able to
            // report its levels.
            LevelReadOnlyCollection oLevels = oTmpVal.GetLevels();
            if (oLevel != null)
            {
                // A level-bound variable accepts only slicers covering exactly one level. For
                // example, a slicer over two levels is rejected even when one of them matches.
                if (oLevels.Count != 1)
                {
                    throw new ArgumentException("Only single level slicer input is current supported!");
                }
                if (!oLevel.UniqueName.Equals(oLevels[0].UniqueName))
                {
                    throw (new ArgumentException("Slicer set to SlicerVariable is not of same level as defined at variable"));
                }
            }

            // Stored only after every check passes, so a rejected slicer leaves the previous value
            // intact.
            oValue = oTmpVal;
        }//  SetValue(ISlicer)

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


        #endregion

        #region IValue Members

        /// <summary>
        /// returns type of the item this interface is implemented by
        /// </summary>
        public override ParameterValueTypes GetValueType()
        {
            return ParameterValueTypes.Slicer | ParameterValueTypes.SlicerExpression;

        }// GetValueType()

        #endregion

        #region IDeepClone Members

        /// <summary>
        /// Creates a duplicate copy of this instance
        /// </summary>
        public override IAssignable DeepClone()
        {
            //clone value
            ISlicer oValueCopy = null;
            if (oValue != null)
            {
                oValueCopy = oValue.DeepClone();
            }

            // Both dimensionality and level are cloned independently. The Level setter does not
            // derive dimensionality, so both must be copied.
            IDimension oDimensionalityCopy = null;
            if (oDimensionality != null)
            {
                oDimensionalityCopy = oDimensionality.DeepClone() as IDimension;
            }

            ILevel oLevelCopy = null;
            if (oLevel != null)
            {
                oLevelCopy = oLevel.DeepClone() as ILevel;
            }

            //create a new instance
            SlicerVariable oClone = new SlicerVariable(oCaption, oDescription, oRestrictToLevel);
            // Level and dimensionality must be assigned before SetValue, because SetValue
            // validates the copied slicer against them.
            oClone.Level = oLevelCopy;
            oClone.Dimensionality = oDimensionalityCopy;
            // The default is shared, not cloned, and must be set before SetValue so that a null
            // copy falls back to it.
            oClone.DefaultValue = oDefaultValue;
            oClone.SetValue(oValueCopy);

            return oClone;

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
