/*
 * Produces a JavaScript statement that assigns a JSON object to prism.jaql. The object describes
 * the names of several enums, the public static members of a date-time format class, and widget
 * panel manifests from the service. WriteTo builds the JSON through Generate on its first call and
 * caches the text in _content. Later calls on the same instance reuse that text, so later changes
 * to those sources do not show up.
 */
using System;
using System.Dynamic;
using System.IO;
using System.Web;

using LibAbVis = Prism.Libraries.QuestionComposition.Data.DynamicUal;

namespace Prism.Web.AppServices.Jaql
{
    public class JaqlScriptSource : Source
    {
        private const string Template = "prism.jaql = {0};";
        private string _content = null;

        /// <summary>
        /// Maps each enum member to its own name. With lowerName, the key is lowercased but the
        /// value keeps its original casing, so a member Time gives key "time" and value "Time".
        /// </summary>
        private static object GetDynamicEnumInstance<TEnum>(bool lowerName)
        {
            dynamic ret = newd.Activate().result();

            foreach (var name in Enum.GetNames(typeof(TEnum)))
            {
                var fname = name;
                if (lowerName)
                {
                    fname = name.ToLower();
                }

                ret[fname] = name;
            }

            return ret;
        }

        private static object GetDynamicStaticClassInstance(Type classtype, bool lowername)
        {
            dynamic ret = newd.Activate().result();

            // Static properties are copied first and static fields second, so a property and a
            // field with the same key are both assigned, with the field last.
            foreach (var property in classtype.GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty))
            {
                var name = property.Name;
                if (lowername)
                {
                    name = name.ToLower();
                }

                ret[name] = property.GetValue(null, null);
            }

            foreach (var field in classtype.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetField))
            {
                var name = field.Name;
                if (lowername)
                {
                    name = name.ToLower();
                }

                ret[name] = field.GetValue(null);
            }

            return ret;
        }

        private static string Generate()
        {
            var obj = new obj();

            obj.Set("types", GetDynamicEnumInstance<LibAbVis.types>(false));
            obj.Set("aggTypes", GetDynamicEnumInstance<LibAbVis.aggtypes>(false));
            obj.Set("dimTypes", GetDynamicEnumInstance<LanveRel.InformationSourceManager.Abacus.Model.DimensionType>(true));
            obj.Set("levelTypes", GetDynamicEnumInstance<LibAbVis.leveltypes>(true));
            obj.Set("filterTypes", GetDynamicEnumInstance<LibAbVis.filtertypes>(false));
            obj.Set("dateTimeFormats", GetDynamicStaticClassInstance(typeof(LibAbVis.DateTimeFormats), false));
            obj.Set("widgetPanels", Service.HierarchyManifest.GetDynamicWidgetsManifests());

            return obj.ToJson();
        }

        public override void WriteTo(TextWriter writer)
        {
            if (_content == null)
            {
                _content = Generate();
            }

            // The JSON is passed as a format argument rather than as the format string, so braces
            // inside it are not parsed as format items.
            writer.Write(Template, _content);
        }
    }
}
