using System;

using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.Packages
{
    #region PackageTypesAttributes

    /// <summary>
    /// This attribute declares a specific type supported by the package
    /// </summary>
    [AttributeUsageAttribute(AttributeTargets.Class, AllowMultiple = true)]
    public class PackageTypesAttributes : Attribute
    {
        #region protected members
        /// <summary>
        /// holds the supporting type
        /// </summary>
        protected string _type;
        #endregion

        #region ctor
        /// <summary>
        /// Package attribute may indicate what is the specific type of the package 
        /// </summary>
        /// <param name="type">the type</param>
        public PackageTypesAttributes(Type type)
        {
            // Throws before the property is set, so Type is never null on a built attribute.
            PrismNullArgumentException.VerifyNotNull(type, "type");

            // The protected _type string field is not assigned by this constructor.
            Type = type;
        }
        #endregion

        #region public properties
        /// <summary>
        /// gets the type of the package
        /// </summary>
        public Type Type { get; private set; }
        #endregion
    }
    #endregion
}
