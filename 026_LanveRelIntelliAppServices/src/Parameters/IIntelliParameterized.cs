using Prism.Runtime.AES.Serialization;

namespace LanveRel.IntelliAppServices.Parameters
{
    /// <summary>
    /// Contract for an object whose parameters can be read, validated and updated, with events
    /// raised when values are added or removed.
    /// </summary>
    public interface IIntelliParameterized 
    {
        /// <summary>
        /// Gets all class parameters.
        /// </summary>
        IIntelliParameters Parameters
        {
            get;
        }

        /// <summary>
        /// Query if has any kind of parameter.
        /// </summary>
        bool HasParameters
        {
            get;
        }

        /// <summary>
        /// Gets path UID.
        /// </summary>
        string SheedId
        {
            // The member is named SheedId and returns a path UID.
            get;
        }

        /// <summary>
        /// Gets if value of any parameter is being updated.
        /// </summary>
        bool IsUpdatingParameters
        {
            get;
        }

        /// <summary>
        /// Validates if type of object are compatible with param type.
        /// </summary>
        /// <param name="param">parameter.</param>
        /// <param name="o">ImObject.</param>
        IntelliValidationResult ValidateAssignment(IntelliParameter param, IntelliValue o);

        /// <summary>
        /// Triggered when some value is added into this property.
        /// It is a raising event.
        /// </summary>
        event IntelliParameterEventHandler ParameterValueAdded;

        /// <summary>
        /// Call this function when some value is added into this property.
        /// </summary>
        /// <param name="param">Parameter to which value has been added.</param>
        /// <param name="values">Added values.</param>
        /// <remarks>
        /// Note to developers: every value assigned to a IParam has to call this function
        /// </remarks>
        void TriggerParameterValueAdded(IntelliParameter param, IntelliValues values);

        /// <summary>
        /// Triggered when some value is removed from this property.
        /// </summary>
        event IntelliParameterEventHandler ParameterValueRemoved;

        /// <summary>
        /// Call this function when some value is removed from this property.
        /// </summary>
        /// <param name="param">Parameter from which value has been deleted.</param>
        /// <param name="values">Deleted values.</param>
        void TriggerParameterValueRemoved(IntelliParameter param, IntelliValues values, bool silent);
    }
}
