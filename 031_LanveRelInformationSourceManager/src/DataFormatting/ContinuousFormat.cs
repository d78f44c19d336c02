using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Expressions;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using System.Collections.Generic;
using System.Windows.Media;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using System.Linq;
namespace LanveRel.InformationSourceManager.DataFormatting
{
    /// <summary>
    /// Represents a format which allows continuous stops with customizable colors
    /// </summary>
    public abstract class ContinuousFormat<TValue> : VisualFormat
    {
        static readonly string StopsPropertyXmlName = "ContinuousFormat.Stops";
        static readonly string TargetPropertyPropertyXmlName = "ContinuousFormat.TargetProperty";

         public override string DefaultName
        {
            get
            {
                return "Continuous Color Style";
            }
            protected set
            {
                base.DefaultName = value;
            }
        }

        LanveRel.InformationSourceManager.Expressions.UalExpression _expression;
        /// <summary>
        /// Gets or sets the expression which must evaluate into a double
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public LanveRel.InformationSourceManager.Expressions.UalExpression Expression
        {
            get { return _expression; }
            set 
            {
                // The check inspects the incoming value, so an expression whose result type is
                // not double is rejected when it is assigned; one without a result type is accepted.
                if (value!=null && value.ResultType != null && value.ResultType != typeof(double))
                    throw new UnexpectedExpressionReturnValue(string.Format("Expecting, expression with result type: {0}, got: {1}", typeof(double).Name, value.ResultType.Name));
                UpdateOnChangeAndRaise(ref _expression, value, "Expression");
            }
        }

        StyleProperty _targetProperty;
        /// <summary>
        /// Gets or sets the target attribute which value would be set according to the stops
        /// </summary>
        public StyleProperty TargetProperty
        {
            get { return _targetProperty; }
            set
            {
                UpdateOnChangeAndRaise(ref _targetProperty, value, "TargetProperty");
            }
        }
        ContinuousFormatStops<TValue> _stops = new ContinuousFormatStops<TValue>();
        public ContinuousFormatStops<TValue> Stops
        {
            get
            {
                return _stops;
            }
        }
 

        protected abstract TValue Resolve(ContinuousFormatStopEvaluationData<TValue> min, 
            ContinuousFormatStopEvaluationData<TValue> max, float relative);

       

        protected override IEnumerable<UalExpression> GetExpressionsCore()
        {
            // Stops without an expression are skipped here and in evaluation, so they never take
            // part in the blend.
            var expressions = Stops.Where(s => s.Expression != null).Select(s => s.Expression);
            if (Expression != null)
                expressions = expressions.Union(new UalExpression[] { Expression });
            return expressions;
        }
        

        protected override FormatEvaluationResult EvaluateCore(FormatEvaluationArgs formatEvaluationArgs)
        {
            // With no stops the shared Default result carries default(TValue), which ApplyOnCore
            // still writes to the target property.
            if (_stops == null || _stops.Count == 0)
                return ContinuousFormatEvaluationResult<TValue>.Default ;


            //get the top expression value
            double value = 0;
            // Without a top expression the value is 0, so the stops are compared against zero.
            if (_expression != null)
                value = (double)_expression.Evaluate(formatEvaluationArgs);

            // Stop positions are evaluated per call and sorted ascending, so stops may be listed
            // in any order and their positions may depend on the data.
            var evaluation = (from s in Stops where s.Expression!= null 
                              select new ContinuousFormatStopEvaluationData<TValue>(s,(double)s.Expression.Evaluate(formatEvaluationArgs))).OrderBy(kvp=>kvp.EvaluatedValue).ToArray();


            //find the neighbouring margins for the value
            ContinuousFormatStopEvaluationData<TValue> low = null;
            ContinuousFormatStopEvaluationData<TValue> high = null;
            // Scans from the highest stop down to find the first stop at or below the value; the
            // stop after it becomes the upper bound.
            for (int i = evaluation.Length - 1; i >= 0; i--)
            {
                if (value >= evaluation[i].EvaluatedValue)
                {
                    //if we're testing the last one
                    if (i == evaluation.Length - 1)
                    {
                        // A value at or above the highest stop gets only a low bound, so it clamps
                        // to that stop's value.
                        low = evaluation[i];
                        break;
                    }

                    //if not
                    low = evaluation[i];
                    high = evaluation[i + 1];
                    break;

                }
                //or if we've already got to the first one and it's still greater than the threshhold
                if (i == 0 && value <= evaluation[i].EvaluatedValue)
                {
                    // A value below every stop gets only a high bound, so it clamps to the lowest
                    // stop's value.
                    high = evaluation[i];
                    break;
                }
            }
            
            // If every stop lacks an expression, neither bound is found and default(TValue) is
            // returned.
            TValue result = default(TValue);

            //resolve our color according to the format specified mode
            if (low != null || high!=null)
            {
                //if we have no top bound, then use our lowest stop's value
                if (high == null)
                    result = low.Stop.Value;

                //if we have no low bound, then use our highest stop's value
                else if (low == null)
                    result = high.Stop.Value;
                else
                    result = Resolve(low, high, (float)((value - low.EvaluatedValue) / (high.EvaluatedValue - low.EvaluatedValue)));
            }

            return new ContinuousFormatEvaluationResult<TValue>(result);

        }

        
        protected override void ApplyOnCore(FormatEvaluationResult formatEvaluationResult, DataBoundStyle style)
        {
            TypeErrorException.CheckType<ContinuousFormatEvaluationResult<TValue>>(formatEvaluationResult);
            // ApplyOn throws when no target property is set, even for the default result.
            PrismNullArgumentException.VerifyNotNull(_targetProperty, "TargetProperty");
            //set the value for the target property
            style.SetValue(_targetProperty, ((ContinuousFormatEvaluationResult<TValue>)formatEvaluationResult).Result);
        }


        protected override IEnumerable<UalRefBase> GetUalRefsCore()
        {
            var refs = _stops.GetUalRefs();
            if (_expression != null)
                refs = refs.Union(_expression.GetUalRefs());
            return refs;
        }

        protected override IEnumerable<IAssignable> GetUalMetadataCore(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            var metadata = _stops.GetUalMetadata(dsdoc, refsResolver);
            if (_expression != null)
                metadata = metadata.Union(_expression.GetUalMetadata(dsdoc, refsResolver));
            return metadata;
        }

        public override System.Xml.Linq.XElement GetXml()
        {
            var xel = base.GetXml();
            // The target property and stops are each written only when present, and LoadXml leaves
            // them unchanged when their element is missing.
            if (_targetProperty != null)
                xel.Add(new System.Xml.Linq.XElement(TargetPropertyPropertyXmlName, 
                    _targetProperty.GetXml()));
            if (_stops !=null && _stops.Count>0)
                xel.Add(new System.Xml.Linq.XElement(StopsPropertyXmlName,
                    _stops.GetXml()));
            return xel;
        }


        public override void LoadXml(System.Xml.Linq.XElement root)
        {
            base.LoadXml(root);

            var xel = root.Element(TargetPropertyPropertyXmlName);
            if (xel != null && xel.HasElements)
                _targetProperty = StyleProperty.Get(xel.Elements().First());

            xel = root.Element(StopsPropertyXmlName);

            if (xel != null && xel.HasElements)
                _stops.LoadXml(xel.Elements().First());
        }
    }
}
