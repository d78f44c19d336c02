/*
 * Declares concrete evaluators for boolean and double results, which only pass an optional context
 * to Evaluator<T>, and the name converter used when expression metadata is built.
 */
using LanveRel.InformationSourceManager.Expressions.DataContext;
using Prism.Runtime.Base.Tools;

namespace LanveRel.InformationSourceManager.Expressions.Quering
{
    public class BooleanEvaluator : Evaluator<bool>
    {
        public BooleanEvaluator()
        {
        }

        public BooleanEvaluator(UalRefs context) : base(context)
        {
        }
    }

    public class DoubleEvaluator : Evaluator<double>
    {
        public DoubleEvaluator()
        {
        }

        public DoubleEvaluator(UalRefs context) : base(context)
        {
        }
    }

    /// <summary>
    /// Returns the text unchanged, so names reach the metadata exactly as written.
    /// </summary>
    public class PhysicalNameConverter : IStringManipulator
    {
        public string Manipulate(string text)
        {
            return text;
        }
    }
}
