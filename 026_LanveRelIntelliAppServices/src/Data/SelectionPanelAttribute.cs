/*
 * A class-level attribute, once per class and inherited, that names a panel type. It rejects null,
 * and the private setter fixes the type at construction.
 */
using System;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Data
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited=true)]
    public class SelectionPanelAttribute: Attribute 
    {
        public SelectionPanelAttribute(Type panelType)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(panelType, "panelType");
            this.PanelType = panelType;
        }

        public Type PanelType { private set; get;}
    }
}
