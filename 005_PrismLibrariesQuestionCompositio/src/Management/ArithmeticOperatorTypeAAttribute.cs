/*
 * Declares a class-only marker attribute derived from FunctionTypeAttribute with no members of its
 * own, so a lookup for FunctionTypeAttribute also matches classes marked with it.
 */
using System;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.UAS.Providers;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.KPI;

namespace Prism.Libraries.QuestionComposition.Management
{
    #region ArithmeticOperator As Member Of Function Type

    /// <summary>
    /// Inherited is left at its default of true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ArithmeticOperatorTypeAAttribute : FunctionTypeAttribute
    {
    }

    #endregion
}
