// Stand-in for the early Google APIs .NET client (Google.Apis.Util): string values attached to enum members.
using System;
using System.Reflection;

namespace Google.Apis.Util
{
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    public static class Utilities
    {
        /// <summary>The StringValue text of the enum member; throws when the member has none.</summary>
        public static string GetStringValue(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            StringValueAttribute attribute = field == null ? null : (StringValueAttribute)Attribute.GetCustomAttribute(field, typeof(StringValueAttribute));
            if (attribute == null)
                throw new ArgumentException("Enum value '" + value + "' has no StringValue attribute.", "value");
            return attribute.Text;
        }
    }
}
