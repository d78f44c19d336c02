/*
 * Defines the class attributes that tie a database model to a default query type, a schema
 * generator type and a provider name. GenericDatabase reads the last two by reflection in its
 * constructor and throws InvalidOperationException when either is missing. Each constructor passes
 * its argument through a PrismNullArgumentException check before storing it. Inherited = false
 * means a subclass of a decorated database does not see these attributes and must declare them
 * again.
 */
using System;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// Decorates a class with its default query type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class DefaultQueryAttribute : Attribute
    {
        public DefaultQueryAttribute(Type queryType)
        {
            PrismNullArgumentException.VerifyNotNull(queryType, "queryType");

            QueryType = queryType;
        }

        public Type QueryType { get; private set; }
    }

    /// <summary>
    /// Decorates database with specific schema generator.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class SchemaGeneratorAttribute : Attribute
    {
        /// <summary>
        /// GenericDatabase creates this type with Activator.CreateInstance and casts the result to
        /// IDatabaseSchemaGenerator of its database type, so the type needs a public parameterless
        /// constructor and must implement that interface.
        /// </summary>
        public SchemaGeneratorAttribute(Type type)
        {
            PrismNullArgumentException.VerifyNotNull(type, "type");

            Type = type;
        }

        public Type Type { get; private set; }
    }

    /// <summary>
    /// Decorates database with specific provider.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ProviderAttribute : Attribute
    {
        public ProviderAttribute(string providerName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(providerName, "providerName");

            ProviderName = providerName;
        }

        public string ProviderName { get; private set; }
    }
}
