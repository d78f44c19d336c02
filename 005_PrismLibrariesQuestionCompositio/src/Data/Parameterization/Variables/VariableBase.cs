using Prism.Libraries.QuestionComposition;
using System;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;

/// <summary>
/// This class acts as a Base Class for all Parameter Variables
/// </summary> 
public abstract class VariableBase : IVariable, IUalExpression, IDictionaryElement
{
    #region Private variables

    /// <summary>
    /// A weak event, so subscribers are not kept alive only by this variable.
    /// </summary>
    private WeakEvent<EventArgs> OnValidStateChangedEvent = new WeakEvent<EventArgs>("OnValidStateChanged");
    // Fields
    private bool oIsValid;
    protected string oInputWidget = null;
    protected string oCaption;
    protected string oDescription;
    protected string oUniqueID;
    protected OwnerParameterReadOnlyCollection oOwnerParameters;
    #endregion  #Private variables

    internal VariableBase()
    {
        oOwnerParameters = new OwnerParameterReadOnlyCollection();
        // Every variable gets a fresh GUID unless the id constructor sets it explicitly.
        oUniqueID = Guid.NewGuid().ToString();
    }
    internal VariableBase(string caption): this()
    {
        oCaption = caption;
    }

    internal VariableBase(string caption, string desc): this(caption)
    {
        oDescription = desc;
    }

    internal VariableBase(string id, string caption, string desc): this(caption, desc)
    {
        oUniqueID = id;
    }

    /// <summary>
    /// Creates the default value.
    /// </summary>
    public abstract void CreateDefaultValue();

    /// <summary>
    /// Gets or sets the default value.
    /// </summary>
    /// <value>The default value.</value>
    public abstract IAssignable DefaultValue { get; set; }

    /// <summary>
    /// Sets the value.
    /// </summary>
    /// <param name="val">The val.</param>
    public abstract void SetValue(IAssignable val);

    /// <summary>
    /// Clears the value.
    /// </summary>
    public abstract void ClearValue();

    public abstract IAssignable Value { get; }

    public abstract ParameterValueTypes GetValueType();

    public virtual IAssignable DeepClone(bool keepID)
    {
        throw new NotImplementedException();
    }

    public abstract IAssignable DeepClone();
    public void Serialize(System.Xml.XmlTextWriter xtw, SerializationContext context, SerializationType type)
    {
        throw new NotImplementedException();
    }

    public abstract string Serialize(SerializationContext context, SerializationType type);
    /// <summary>
    /// Dictionary key equal to the UniqueID.
    /// </summary>
    public object Key
    {
        get
        {
            return oUniqueID;
        }
    }
    public string InputWidgetKey
    {
        get
        {
            return oInputWidget;
        }
        set
        {
            oInputWidget = value;
        }
    }
    /// <summary>
    /// True whenever the default is non-null, including an empty StaticString default.
    /// </summary>
    public bool HasDefaultValue
    {
        get
        {
            return DefaultValue != null;
        }
    }
    public bool HasInputWidget
    {
        get
        {
            return (InputWidgetKey != null && !InputWidgetKey.Equals(string.Empty));
        }
    }
    /// <summary>
    /// Gets a value indicating whether this Value is set or not.
    /// When this property is true, <see cref="Value"/> will be non-null instance.
    /// </summary>
    /// <value><c>true</c> if this instance is set; otherwise, <c>false</c>.</value>
    public virtual bool IsSet
    {
        get 
        {
            return (Value != null);
        }
    }
    /// <summary>
    /// This Property gets or sets the Caption of this Variable.
    /// Caption can be used to represent the Variable.
    /// <remarks>This property is normally required to ID the Variable in the UI.</remarks>
    /// </summary>
    public virtual string Caption
    {
        get
        {
            return oCaption;
        }
        set
        {
            oCaption = value;
        }
    }

    /// <summary>
    /// Gets or sets the description of this Variable.
    /// </summary>
    public virtual string Description
    {
        get
        {
            return oDescription;
        }
        set
        {
            oDescription = value;
        }
    }
    /// <summary>
    /// Invalidates this instance.
    /// </summary>
    public void Invalidate()
    {
        // The event fires only when validity changes, and IsValid is updated only by this call,
        // not when the value is set.
        bool oldValidState = oIsValid;
        oIsValid = (Value != null);
        if(oIsValid != oldValidState)
            OnValidStateChangedEvent.Raise(this, EventArgs.Empty);
    }
    public bool IsValid { get { return oIsValid; } }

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
    /// <summary>
    /// Gets the unique ID.
    /// </summary>
    /// <value>The unique ID.</value>
    public virtual string UniqueID
    {
        get 
        {
            return oUniqueID;
        }
        set
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gets the owner parameters.
    /// </summary>
    /// <value>The owner parameters.</value>
    public virtual OwnerParameterReadOnlyCollection OwnerParameters
    {
        get
        {
            return oOwnerParameters;
        }
    }

    public override string ToString()
    {
        return Caption;
    }

    public string Name
    {
        get
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
    /// <summary>
    /// Returns a flattened mdx expression.
    /// </summary>
    /// <returns>flattened mdx expression</returns>
    public string ToFlatExpression()
    {
        throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// Returns an mdx expression.
    /// </summary>
    /// <returns>mdx expression</returns>
    public string ToExpression()
    {
        throw new Exception("The method or operation is not implemented.");
    }
}
