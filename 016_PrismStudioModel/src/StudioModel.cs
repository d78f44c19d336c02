/*
 * Declares two class attributes, one per class and not inherited. WidgetDataModelAttribute names
 * the WidgetDataModel subclass that PrismWidget instantiates. UnderlyingWidgetsAttribute lists the
 * document types a widget class wraps and rejects a null list.
 */
using System;

namespace Prism.StudioModel
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    class WidgetDataModelAttribute : Attribute
    {
        internal WidgetDataModelAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    class UnderlyingWidgetsAttribute : Attribute
    {
        internal UnderlyingWidgetsAttribute(params Type[] widgetTypes)
        {
            Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(widgetTypes, "widgetTypes");

            WidgetTypes = widgetTypes;
        }

        public Type[] WidgetTypes { get; private set; }
    }
}
