/*
 * Class-only marker attribute adding nothing to FunctionTypeAttribute; its type alone
 * distinguishes it.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Management
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MemberFunctionTypeCAttribute : FunctionTypeAttribute
    {
    }
}
