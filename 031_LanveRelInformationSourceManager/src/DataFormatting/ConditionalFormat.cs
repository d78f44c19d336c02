/*
 * Picks one formatting rule from an ordered list of boolean conditions and applies that rule's own
 * VisualFormat to a style. Evaluate walks the conditions until one matches, falling back to the
 * first condition flagged as default, and ApplyOn hands that condition's format the same result.
 * The conditions collection is created with the object and is shared by evaluation, reference and
 * metadata collection, and the XML round trip, which writes it as one wrapper element.
 */
using LanveRel.InformationSourceManager.DataFormatting.resources;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Expressions;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using LanveRel.InformationSourceManager.Expressions.Quering;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using System.Linq;
namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class ConditionalFormat : VisualFormat
    {
         static readonly string ConditionsPropertyXmlName = "ConditionalFormat.Conditions";

        ConditionalFormatConditions _conditions = new ConditionalFormatConditions();
     
         /// <summary>
        /// Called to obtain an expression which would be used as a default condition when adding new condition
        /// </summary>
         protected virtual UalExpression GetDefaultConditionExpression(ConditionalFormatAddDefaultConditionArgs args)
         {
             // Metadata that is not a member yields an empty boolean column expression; for a
             // member captioned Sales the default text is [Sales] >= avg([Sales]).
             IMember m = args.Metadata as IMember;
             if (m == null)
                 return UalColumnExpression<bool>.Create(string.Empty, null, null);
             return DataFormattingDefaults.GetBooleanExpression(m, 
                 string.Format("[{0}] >= avg([{0}])",m.Caption),
                 args.UalResolver);
             

         }

         /// <summary>
         /// Called to obtain a formatting element which would be used as a default condition's format when adding new condition
         /// </summary>
         protected virtual VisualFormat GetDefaultConditionFormat(ConditionalFormatAddDefaultConditionArgs args)
         {
             var gaf = new ExplicitFormat();

             // The default format sets only the background colour, taken from the configured
             // first-condition colour.
             gaf.Properties.SetValue(StyleProperties.BackgroundColorProperty, Settings__Data__DataFormatting.Instance.FirstConditionBackColor);
             return gaf;
         }

         public ConditionalFormatConditions Conditions
         {
             get { return _conditions; }
         }

         public override string DefaultName
         {
             get { return FormatResources.ConditionalFormatName; }
         }

         public Condition AddDefaultCondition(ConditionalFormatAddDefaultConditionArgs args)
         {
             // Format is set before Expression, whose setter throws on a non-boolean result type;
             // the condition is added only after both succeed, so a failure leaves Conditions
             // unchanged.
             Condition cnd = new Condition();
             cnd.Format = GetDefaultConditionFormat(args);
             cnd.Expression = GetDefaultConditionExpression(args);
             Conditions.Add(cnd);
             return cnd;
         }

         protected override IEnumerable<UalExpression> GetExpressionsCore()
         {
             // Conditions without an expression are left out; the rest come back lazily, in list
             // order.
             return Conditions.Where(c => c.Expression !=null).Select(c => c.Expression);
         }

         protected internal override void BeginEvaluation()
         {
         }
         protected internal override void EndEvaluation()
         {
         }
         
         /// <summary>
         /// Because &amp;&amp; binds tighter than ||, a condition whose first evaluator has empty
         /// expression text matches without evaluation; otherwise the expression result is cast to
         /// bool. A match also needs a non-null, enabled format.
         /// </summary>
         protected override FormatEvaluationResult EvaluateCore(FormatEvaluationArgs formatEvaluationArgs)
         {

             // Conditions are checked in list order and the first match wins. The query is lazy,
             // so FirstOrDefault stops at it and later expressions are not evaluated. Conditions
             // without an Expression are skipped.
             var idx = from c in Conditions
                       where c.Expression != null
                       select new { c, evaluator = c.Expression.Context.Evaluators.FirstOrDefault() } into a
                       where a.c.Format != null && a.c.Format.IsEnabled && 
                       (a.evaluator != null && string.IsNullOrEmpty(a.evaluator.Expression) || (bool)a.c.Expression.Evaluate(formatEvaluationArgs) ) 

                       select a.c;


             //get the first valid condition then.
             var cond = idx.FirstOrDefault();
           
             // With no match, the first IsDefault condition is used; if none is flagged, the
             // result carries null.
             if (cond == null)
                 cond = Conditions.FirstOrDefault(c => c.IsDefault);
             return new ConditionalFormatEvaluationResult(cond);
         }

         protected override void ApplyOnCore(FormatEvaluationResult formatEvaluationResult, DataBoundStyle style)
         {
             TypeErrorException.CheckType<ConditionalFormatEvaluationResult>(formatEvaluationResult);
             ConditionalFormatEvaluationResult cfer = (ConditionalFormatEvaluationResult)formatEvaluationResult;
             // Without a valid condition or a format nothing is applied; otherwise the inner
             // format receives this same result object and checks its own IsEnabled.
             if (!cfer.HasValidCondition || cfer.Result.Format == null)
                 return;
             cfer.Result.Format.ApplyOn(formatEvaluationResult , style);
         }

         protected override IEnumerable<UalRefBase> GetUalRefsCore()
         {
             return _conditions.GetUalRefs();
         }

         protected override IEnumerable<IAssignable> GetUalMetadataCore(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
         {
             return _conditions.GetUalMetadata(dsdoc, refsResolver);
         }


        public override System.Xml.Linq.XElement GetXml()
        {
            var xel = base.GetXml();
            // The wrapper is written only for a non-empty list, so an empty list leaves no
            // element.
            if (_conditions != null && _conditions.Count > 0)
                xel.Add(new System.Xml.Linq.XElement(ConditionsPropertyXmlName,
                    _conditions.GetXml()));
            return xel;
        }


        public override void LoadXml(System.Xml.Linq.XElement root)
        {
            base.LoadXml(root);

            var xel = root.Element(ConditionsPropertyXmlName);
            // Only the wrapper's first child is read, matching what GetXml writes; a missing or
            // empty wrapper leaves the current conditions untouched.
            if (xel != null && xel.HasElements)
                _conditions.LoadXml(xel.Elements().First());
        }
    }
}
