/*
 * Holds a StaticString value and a fallback default, and reports whatever value type it was
 * constructed with. Value returns the set value, or the default when none is set. Clearing puts
 * the current default object into the value slot, and serialization yields an empty string.
 */
using Prism.Libraries.QuestionComposition.Serialization;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;

/// <summary>
/// This class represents the CustomVariable
/// </summary> 
public class CustomVariable: VariableBase
{
    #region Private Variables
    /// <summary>
    /// Starts as an empty StaticString, so a new variable reports IsSet true until DefaultValue is
    /// set to null.
    /// </summary>
    protected StaticString oDefaultValue = (StaticString)string.Empty; 
    protected StaticString oValue;
    protected ParameterValueTypes _type;
    #endregion  #Private Variables
    #region Constructors
    public CustomVariable(string caption, ParameterValueTypes type): base(caption)
    {
        _type = type;
    }
    #endregion  #Constructor

    #region public Properties

    public string StringAsString
    {
        get { return (oValue == null) ? null : (string)oValue;}
    }
    public StaticString StringAsStaticString
    {
        get { return oValue;}
    }

    public override void CreateDefaultValue()
    {            
        DefaultValue = (StaticString)string.Empty;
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
            if (value != null && !(value is StaticString))
                throw new System.ArgumentException("StringVariable support only IMember type assignment!");
            oDefaultValue = value as StaticString;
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
        else if (!(val is StaticString))
            throw new System.ArgumentException("StringVariable support only StaticString type assignment!");
        else
            oValue = val as StaticString;
    }

    /// <summary>
    /// Clears the value.
    /// </summary>
    public override void ClearValue()
    {
        // The value takes the default object current at this moment, so a later DefaultValue
        // change does not reach it.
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
    /// Returns the type fixed at construction; it does not depend on the stored value.
    /// </summary>
    public override ParameterValueTypes GetValueType()
    {
        return _type;
    }
    public override IAssignable DeepClone()
    {
        StaticString svlue = null;
        if (oValue != null)
            svlue = new StaticString((string)oValue);
        // The new instance gets a fresh GUID from the base constructor. DefaultValue is set before
        // SetValue because SetValue(null) calls ClearValue, which copies the default into the
        // clone's value slot; the default object is shared, not copied.
        CustomVariable clone = new CustomVariable(Caption,_type);
        clone.DefaultValue = DefaultValue;
        clone.SetValue(svlue);
        return clone;
    }

    public override string Serialize(SerializationContext context, SerializationType type)
    {
        return string.Empty;
    }
    #endregion
}
