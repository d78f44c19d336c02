using System;
using System.Collections.Generic;
using System.Globalization;

namespace Prism.Web.Server
{
    /// <summary>
    /// E-mail template values (EmailSender.Generate) from an object's properties: each property
    /// fills the placeholder of its name, e.g. url -> %url%.
    /// </summary>
    internal static class TemplateValuesExtensions
    {
        public static Dictionary<string, string> Transform(this object values)
        {
            var result = new Dictionary<string, string>();
            foreach (var property in values.GetType().GetProperties())
            {
                result["%" + property.Name + "%"] = Convert.ToString(property.GetValue(values, null), CultureInfo.InvariantCulture);
            }
            return result;
        }
    }
}
