/*
 * Turns LDAP search result entries into query results. ObjectTransformer creates an instance of
 * the mapped type and sets each mapped property from the entry's attribute, converting the
 * attribute's first value, or all of its values for string arrays, to the property's type.
 * DictionaryTransformer pairs an entry's distinguished name with all of its attributes for
 * attribute listings. QueryCommand uses the first for mapped results and the second for
 * ListAttributes.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Globalization;
using Prism.PAS.Ldap.Exceptions;
using Prism.PAS.Ldap.Mapping;
using Prism.PAS.Ldap.Query.Collections;

namespace Prism.PAS.Ldap.Transformers
{
    /// <summary>
    /// Turns one search result entry into the object a query returns.
    /// </summary>
    internal interface IResultTransformer
    {
        object Transform(SearchResultEntry entry);
    }

    /// <summary>
    /// A new instance of the mapped type, each mapped property set from its attribute when the
    /// entry has it.
    /// </summary>
    internal class ObjectTransformer : IResultTransformer
    {
        private readonly IObjectMapping _mapping;

        public ObjectTransformer(IObjectMapping mapping)
        {
            _mapping = mapping;
        }

        public object Transform(SearchResultEntry entry)
        {
            object instance;
            try
            {
                // Activator throws MissingMethodException when the type has no public
                // parameterless constructor; it is rethrown as MissingConstructorException naming
                // the type.
                instance = Activator.CreateInstance(_mapping.Type);
            }
            catch (MissingMethodException ex)
            {
                throw new MissingConstructorException(_mapping.Type.FullName + " has no parameterless constructor.", ex);
            }

            foreach (var property in _mapping.Properties)
            {
                // The distinguished name comes from the entry itself rather than its attribute
                // list, so the property is filled even when the server returns no such attribute.
                if (property.Key.Equals("distinguishedName", StringComparison.OrdinalIgnoreCase))
                {
                    property.Value.SetValue(instance, entry.DistinguishedName, null);
                    continue;
                }

                var attribute = FindAttribute(entry, property.Key);
                // A missing or valueless attribute leaves the property at whatever the constructor
                // set.
                if (attribute == null || attribute.Count == 0)
                    continue;

                // Any failure while converting or setting, such as an unparsable number, is
                // wrapped in a MappingException that names the property and attribute.
                try
                {
                    property.Value.SetValue(instance, Convert(attribute, property.Value.PropertyType), null);
                }
                catch (Exception ex)
                {
                    throw new MappingException(string.Format("Cannot set {0} from attribute {1}.", property.Value.Name, property.Key), ex);
                }
            }
            return instance;
        }

        private static System.DirectoryServices.Protocols.DirectoryAttribute FindAttribute(SearchResultEntry entry, string name)
        {
            // Attribute names are matched case-insensitively, the same way the mapping's keys are,
            // because the server may return them in another case.
            foreach (string attributeName in entry.Attributes.AttributeNames)
            {
                if (attributeName.Equals(name, StringComparison.OrdinalIgnoreCase))
                    return entry.Attributes[attributeName];
            }
            return null;
        }

        private static object Convert(System.DirectoryServices.Protocols.DirectoryAttribute attribute, Type type)
        {
            // Nullable property types are converted as their underlying type, so an int? property
            // is filled like an int.
            var target = Nullable.GetUnderlyingType(type) ?? type;

            // Binary types take the first value as raw bytes; a Guid is built from those bytes,
            // and Guid's constructor throws unless there are exactly 16.
            if (target == typeof(byte[]))
                return attribute.GetValues(typeof(byte[]))[0];
            if (target == typeof(Guid))
                return new Guid((byte[])attribute.GetValues(typeof(byte[]))[0]);
            if (target == typeof(string[]))
                return (string[])attribute.GetValues(typeof(string));

            // Every remaining type is read from the first value as text; later values are ignored.
            var text = (string)attribute.GetValues(typeof(string))[0];
            if (target == typeof(string))
                return text;
            // LDAP generalized time with no fraction, or with a one-digit fraction, is parsed as
            // UTC and returned with a UTC kind.
            if (target == typeof(DateTime))
                return DateTime.ParseExact(text, new[] { "yyyyMMddHHmmss.0Z", "yyyyMMddHHmmssZ", "yyyyMMddHHmmss.fZ" },
                                           CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
            // Other targets use ChangeType with the invariant culture, so "42" fills an int
            // property with 42 and "1.5" fills a double with 1.5 on any locale.
            return System.Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The entry's distinguished name with all of its attributes.
    /// </summary>
    internal class DictionaryTransformer : IResultTransformer
    {
        public object Transform(SearchResultEntry entry)
        {
            // SearchResultAttributeDictionary is built over the entry's attribute collection.
            return new KeyValuePair<string, Dictionary<string, object>>(entry.DistinguishedName, new SearchResultAttributeDictionary(entry.Attributes));
        }
    }
}
