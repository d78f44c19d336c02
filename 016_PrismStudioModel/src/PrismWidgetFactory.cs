/*
 * Builds PrismWidget wrappers for underlying widgets. The static constructor scans this assembly
 * for PrismWidget subclasses that carry exactly one UnderlyingWidgetsAttribute, and maps each
 * widget type listed there to that subclass. Create looks up the widget's runtime type and falls
 * back to plain PrismWidget, caching the fallback. It then calls the wrapper's non-public
 * constructor with the widget.
 */
using System;
using LanveRel.InformationSharing.Documents.Widgets;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using LanveRel.IntelliAppServices;
using Prism.Runtime.Base.Tools;

namespace Prism.StudioModel
{
    internal sealed class PrismWidgetFactory
    {
        #region Statics

        private static readonly Type FallbackPrismWidgetType = typeof(PrismWidget);

        #region Static ctor

        static PrismWidgetFactory()
        {
            _typeMap = new Dictionary<Type, Type>();

            var widgetsToRegister = typeof(PrismWidgetFactory).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(PrismWidget)))
                .Select(t => new { t, att = t.GetCustomAttributes(typeof(UnderlyingWidgetsAttribute), false) })
                .Where(c => c.att != null && c.att.Length == 1)
                .Select(c => new { UnderlyingTypes = c.att.OfType<UnderlyingWidgetsAttribute>().First().WidgetTypes, Type = c.t });

            foreach (var types in widgetsToRegister)
            {
                // If two subclasses list the same widget type, the indexer lets the one enumerated
                // last win.
                types.UnderlyingTypes.ForEach(t => _typeMap[t] = types.Type);
            }
        }

        #endregion

        #endregion


        #region Publics

        internal static PrismWidget Create(IWidget underlyingWidget)
        {
            Type type;

            // The lookup uses the exact runtime type, so a subclass of a registered widget type
            // gets the fallback.
            if (!_typeMap.TryGetValue(underlyingWidget.GetType(), out type))
            {
                type = FallbackPrismWidgetType;
                _typeMap.Add(underlyingWidget.GetType(), type);
            }

            // The wrapper type needs a non-public instance constructor with one parameter that
            // accepts the widget, as the internal constructors of the combo and list widgets have.
            return (PrismWidget)Activator.CreateInstance(type, 
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance, null, 
                new object[] { underlyingWidget }, Thread.CurrentThread.CurrentCulture);
        }

        #endregion


        private static Dictionary<Type, Type> _typeMap;
    }
}
