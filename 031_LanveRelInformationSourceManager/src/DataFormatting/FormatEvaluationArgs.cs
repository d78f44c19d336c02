/*
 * Passes a function that maps each UalRefBase to a value straight to the base evaluation-arguments
 * class, adding nothing.
 */
using System;
using LanveRel.InformationSourceManager.Expressions;
using LanveRel.InformationSourceManager.Expressions.DataContext;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class FormatEvaluationArgs : ExpressionEvaluationArgs
    {
        public FormatEvaluationArgs(Func<UalRefBase, object> resolveArgumentFunc) : base(resolveArgumentFunc)
        {
        }
    }
}
