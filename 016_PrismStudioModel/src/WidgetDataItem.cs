/*
 * Immutable output cell holding whether it is metadata or data, the CLR type of its value, and the
 * value itself; only this assembly creates items.
 */
using System;

namespace Prism.StudioModel
{
    public class WidgetDataItem
    {
        internal WidgetDataItem(WidgetDateItemType itemType, Type valueType, object value)
        {
            Value = value;
            Type = itemType;
            ValueType = valueType;
        }

        public WidgetDateItemType Type { get; private set; }

        public Type ValueType { get; private set; }

        public object Value { get; private set; }
    }
}
