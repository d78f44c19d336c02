using System;
using System.Xml.Serialization;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    /// <summary>
    /// Represents an expression reference object.
    /// <remarks>
    /// This object serves as an abstraction layer for each part of the expression parsing and composition.
    /// </remarks>
    /// </summary>
    public abstract class UalRefBase : XmlAble
    {
        /// <summary>
        /// Serialized as an XML attribute and also used as the text returned by ToString.
        /// </summary>
        private string _name;

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>The type of the data.</value>
        public abstract Type DataType { get; }

        /// <summary>
        /// Resolves the ual instance.
        /// </summary>
        /// <param name="dsdid">The dsdid.</param>
        /// <returns></returns>
        public abstract IAssignable ResolveUalInstance(String dsdid);
      
        /// <summary>
        /// Initializes a new instance of the <see cref="UalRefBase"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        protected UalRefBase(String name) : this()
        {
            // The parameterless constructor runs first, then the name is set.
            Name = name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UalRefBase"/> class.
        /// </summary>
        protected UalRefBase()
        {
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Returns null when no name was set.
            return this.Name;
        }
    }
}
