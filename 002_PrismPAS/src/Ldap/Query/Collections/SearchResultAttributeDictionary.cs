/*
 * Flattens the attribute collection of a search result into a dictionary keyed by attribute name.
 * A single value is stored as itself, several values as an array, and an attribute with no values
 * as the string "No Value".
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Linq;

// ReSharper disable CheckNamespace
namespace Prism.PAS.Ldap.Query.Collections
// ReSharper restore CheckNamespace
{
    public class SearchResultAttributeDictionary : Dictionary<string, object>
    {
        public SearchResultAttributeDictionary(SearchResultAttributeCollection collection)
        {
            foreach (var key in collection.AttributeNames.Cast<string>())
            {
                var value = collection[key];
                if (value.Count == 1)
                {
                    Add(key, value[0]);
                }
                else if (value.Count > 1)
                {
                    // The type of the first value decides the array type: values "a" and "b" give
                    // a string[] from GetValues(typeof(string)); otherwise every value is read as
                    // bytes, giving a byte[][].
                    var type = value[0] is String ? typeof (string) : typeof (byte[]);
                    Add(key, value.GetValues(type));
                }
                else
                {
                    Add(key, "No Value");
                }
            }
        }

    }
}
