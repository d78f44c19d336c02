/*
 * Holds an ILevel value and a default for a variable that can be tied to a dimension. When
 * Dimensionality is set, SetValue accepts only levels whose parent dimension has the same
 * UniqueName, while the DefaultValue setter and the internal constructor store levels without that
 * check. Value falls back to the default when nothing is set, whereas Level returns only the
 * stored level.
 */
using System;
using Prism.Libraries.QuestionComposition.Serialization;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;

/// <summary>
/// This class represents the LevelVariable.
/// </summary>
public class LevelVariable : VariableBase, IDataboundVariable
{
    #region Private Variables
    protected ILevel oDefaultValue;
    protected ILevel oValue;
    protected IDimension oDimensionality;
    #endregion  #Private Variables

    #region Constructors
    public LevelVariable()
    {
    }

    public LevelVariable(string caption): base(caption)
    {
    }

    public LevelVariable(string caption, string desc): base(caption, desc)
    {
    }

    /// <summary>
    /// Stores the level directly, with no dimension check; Dimensionality is still null here.
    /// </summary>
    internal LevelVariable(ILevel val, string id, string caption, string desc): base(id, caption, desc)
    {
        oValue = val;
    }
    #endregion  #Constructors

    #region public Properties
    public ILevel Level
    {
        get { return oValue;}
    }

    public override void CreateDefaultValue()
    {
        if (Dimensionality == null)
            throw new System.InvalidOperationException("Cannot create default value to the Variable when no Dimensionality is Set!");
        
        // Uses the dimension's first level as the default, so Levels must not be empty.
        DefaultValue = Dimensionality.Levels[0];
    }

    /// <summary>
    /// Gets or sets the default value.
    /// </summary>
    /// <value>The default value.</value>
    public override IAssignable DefaultValue
    {
        get
        {
            return oDefaultValue;
        }
        set
        {
            if (value != null && !(value is ILevel))
                throw new System.ArgumentException("LevelVariable support only ILevel type assignment!");
            oDefaultValue = value as ILevel;
        }
    }

    /// <summary>
    /// Sets the value.
    /// </summary>
    /// <param name="val">The val.</param>
    public override void SetValue(IAssignable val)
    {
        if (val == null)
            ClearValue();
        else if (!(val is ILevel))
            throw new System.ArgumentException("LevelVariable support only ILevel type assignment!");
        else
        {
            ILevel value = val as ILevel;
            // With no Dimensionality, any level is accepted. Otherwise dimensions are compared by
            // UniqueName, not by reference.
            if (this.oDimensionality != null && !this.oDimensionality.UniqueName.Equals(value.ParentDimension.UniqueName))
                throw new System.ArgumentException("Level set to LevelVariable is not of same dimension as defined at variable");
            oValue = value;
        }
    }

    /// <summary>
    /// Clears the value.
    /// </summary>
    public override void ClearValue()
    {
        // The current default object becomes the value, so Level is non-null afterwards whenever a
        // default exists.
        oValue = oDefaultValue;
    }

    public override IAssignable Value
    {
        get
        {
            if (oValue == null)
                return oDefaultValue;
            else
                return oValue;
        }
    }

    /// <summary>
    /// Occurs when the valid state changes.
    /// </summary>
    public event EventHandler OnValidStateChanged;

    public override ParameterValueTypes GetValueType()
    {
        // Both flags are combined with bitwise OR, so the variable reports both kinds at once.
        return ParameterValueTypes.Level | ParameterValueTypes.LevelExpression;
    }

    public override IAssignable DeepClone()
    {
        ILevel cloneLevel = null;
        if (oValue != null)
            cloneLevel = oValue.DeepClone() as ILevel;
        IDimension cloneDimen = null;
        if (oDimensionality != null)
            cloneDimen = oDimensionality.DeepClone() as IDimension;
        LevelVariable clone = new LevelVariable(oCaption, oDescription);
        clone.DefaultValue = DefaultValue;
        // Dimensionality is set before SetValue so the cloned level is checked against the cloned
        // dimension. A null cloned level goes through ClearValue and picks up the shared default.
        clone.Dimensionality = cloneDimen;
        clone.SetValue(cloneLevel);
        return clone;
    }
    #endregion  #public Properties
    public override string Serialize(SerializationContext context, SerializationType type)
    {
        throw new NotImplementedException();
    }
    #region Member Variables Accessors
    public IDimension Dimensionality 
    { 
        get { return oDimensionality; }
        // Setting a new dimensionality does not recheck the level already stored.
        set { oDimensionality = value; } 
    }
    #endregion
	
}
