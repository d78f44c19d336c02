/*
 * Empty marker attribute for classes; subclasses of marked classes inherit it.
 */
using System;

using Prism.Runtime.Common;

namespace Prism.Libraries.QuestionComposition.Management
{
    [AttributeUsage(AttributeTargets.Class, Inherited=true)]
    public class FunctionTypeAttribute : Attribute
    {
    }
}
