using System.Collections.Generic;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Expressions;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base;
using System.Linq;
namespace LanveRel.InformationSourceManager.DataFormatting
{
    /// <summary>
    /// Represents a single stop of a continuous format
    /// </summary>
    public class ContinuousFormatStop<TValue> : XmlAble, IMetadataEnumerable
    {
        float _offset;
        TValue _value;

        LanveRel.InformationSourceManager.Expressions.UalExpression _expression;
        /// <summary>
        /// Gets or sets the expression which must evaluate to double value
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public LanveRel.InformationSourceManager.Expressions.UalExpression Expression
        {
            get { return _expression; }
            set 
            {
                // This checks the expression being assigned, not the one already held; one
                // without a result type is accepted.
                if (value!=null && value.ResultType != null && value.ResultType != typeof(double))
                    throw new UnexpectedExpressionReturnValue(string.Format("Expecting, expression with result type: {0}, got: {1}", typeof(double).Name, value.ResultType.Name));
                UpdateOnChangeAndRaise(ref _expression, value, "Expression");
            }
        }
        [System.Xml.Serialization.XmlElement]
        public TValue Value
        {
            get { return _value; }
            set { UpdateOnChangeAndRaise(ref _value, value, "Value"); }
        }

        public IEnumerable<UalRefBase> GetUalRefs()
        {
            //collect references from alll the expressions
            if (_expression == null)
                return new List<UalRefBase>(0);
            return _expression.GetUalRefs();
        }


        public virtual IEnumerable<IAssignable> GetUalMetadata(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            if (_expression == null)
                return Enumerable.Empty<IAssignable>();
            // Any failure while resolving metadata is swallowed, so a stop with a broken
            // expression contributes no metadata instead of stopping the whole enumeration.
            try
            {
                return _expression.GetUalMetadata(dsdoc, refsResolver);
            }
            catch {
            
            }
            return Enumerable.Empty<IAssignable>();
        }
    }

}
