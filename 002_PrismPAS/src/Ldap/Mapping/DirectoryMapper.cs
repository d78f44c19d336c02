using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Prism.PAS.Ldap.Mapping
{
    /// <summary>
    /// Marks a property filled from a directory attribute; without a name the property name is the
    /// attribute name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DirectoryAttribute : Attribute
    {
        public DirectoryAttribute()
        {
        }

        public DirectoryAttribute(string attributeName)
        {
            AttributeName = attributeName;
        }

        public string AttributeName { get; private set; }
    }

    /// <summary>
    /// How directory entries of one kind become objects: where they are searched and which
    /// attribute fills which property.
    /// </summary>
    public interface IObjectMapping
    {
        Type Type { get; }

        string NamingContext { get; }

        string ObjectCategory { get; }

        /// <summary>Properties by attribute name (case-insensitive).</summary>
        IDictionary<string, PropertyInfo> Properties { get; }

        /// <summary>The attribute that fills the property, or null when it is not mapped.</summary>
        string GetAttributeName(string propertyName);
    }

    internal class ObjectMapping : IObjectMapping
    {
        public ObjectMapping(Type type, string namingContext, string objectCategory)
        {
            Type = type;
            NamingContext = namingContext;
            ObjectCategory = objectCategory;
            Properties = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var directory = (DirectoryAttribute)Attribute.GetCustomAttribute(property, typeof(DirectoryAttribute));
                if (directory != null)
                    Properties[directory.AttributeName ?? property.Name] = property;
            }
        }

        public Type Type { get; private set; }

        public string NamingContext { get; private set; }

        public string ObjectCategory { get; private set; }

        public IDictionary<string, PropertyInfo> Properties { get; private set; }

        public string GetAttributeName(string propertyName)
        {
            return Properties.Where(p => p.Value.Name == propertyName).Select(p => p.Key).FirstOrDefault();
        }
    }

    /// <summary>
    /// The server's root entry (rootDSE): an empty naming context, every attribute listed.
    /// </summary>
    internal class ServerObjectMapping : ObjectMapping
    {
        public ServerObjectMapping()
            : base(typeof(KeyValuePair<string, Dictionary<string, object>>), string.Empty, null)
        {
        }
    }

    public static class DirectoryMapper
    {
        /// <summary>
        /// Maps T's [Directory] properties; without a naming context the users folder of
        /// LdapConfiguration is searched.
        /// </summary>
        public static IObjectMapping Map<T>(string namingContext, string objectCategory) where T : class
        {
            return new ObjectMapping(typeof(T), namingContext ?? LdapConfiguration.DefaultNamingContext, objectCategory);
        }
    }
}
