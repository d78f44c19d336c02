/*
 * Holds per-query state in a property bag that is created on the first read of Properties. Dispose
 * does nothing here, and subclasses can override it.
 */
using System;
using Prism.Runtime.Base.ObjectModel;


namespace LanveRel.IntelliAppServices.Query
{
    public class QuerySession : IDisposable
    {
        PropertyBag _properties = null;
        public PropertyBag Properties
        {
            get
            {
                if (_properties == null)
                {
                    _properties = new PropertyBag();
                }
                return _properties;
            }
        }

        public virtual void Dispose() { }
    }
}
