/*
 * ActionTypeAttribute is a repeatable class-level attribute that hands an action type to the
 * package type registration base.
 */
using System;
using Prism.Runtime.AES.Packages;

namespace LanveRel.IntelliAppServices.Actions
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ActionTypeAttribute : PackageTypesAttributes
    {
        public ActionTypeAttribute(Type actionType)
            : base(actionType)
        {
        }
    }
}
