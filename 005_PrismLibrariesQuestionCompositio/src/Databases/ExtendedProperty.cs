using System;

namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// A representation of an extended property.
    /// </summary>
    public class ExtendedProperty : IExtendedProperty
    {

        /// <summary>
        /// Also serves as the dictionary key, so it must be non-null.
        /// </summary>
        private string name;

        private object value;



        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedProperty"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        public ExtendedProperty(string name, object value)
        {
            // Name is the key used by IDictionaryElement, so null is refused; value may be null.
            if (name == null)
                throw new ArgumentNullException("name");

            this.name = name;
            this.value = value;
        }



        #region IExtendedProperty Members



        /// <summary>
        /// Gets the Name value.
        /// </summary>
        /// <value></value>
        public string Name
        {
            get { return this.name; }
        }



        /// <summary>
        /// Gets the Value value.
        /// </summary>
        /// <value></value>
        public object Value
        {
            get { return this.value; }
        }



        /// <summary>
        /// Gets value as string.
        /// </summary>
        /// <value></value>
        public string AsString
        {
            // A direct cast: throws InvalidCastException when the value is not a string, and
            // returns null when the value is null.
            get { return (string)this.value; }
        }

        #endregion

        #region IDictionaryElement Members

        /// <summary>
        /// Implemented explicitly so dictionaries key the property by its name without adding a
        /// public Key member.
        /// </summary>
        object Prism.Runtime.Common.Collections.IDictionaryElement.Key
        {
            get { return this.name; }
        }

        #endregion
    }
}
