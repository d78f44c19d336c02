/*
 * Carries the old and new value of one style property change; StylePropertyBag.SetValue creates it
 * with the coerced new value, passing null as the old value for a newly added entry.
 */
using System;
using Prism.Runtime.Base;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class StylePropertyValueChangedArgs : EventArgs
    {

        #region Constructors

        internal StylePropertyValueChangedArgs(object previousValue, object newValue)
        {
            PreviousValue = previousValue;
            NewValue = newValue;
        }

        #endregion
        #region Properties

        public object PreviousValue
        {
            get;
            internal set;
        }

        public object NewValue
        {
            get;
            internal set;
        }

        #endregion
    }
}
