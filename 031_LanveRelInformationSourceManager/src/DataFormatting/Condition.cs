using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Expressions;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.ObjectModel;
using System.Collections.Generic;
using System.Xml.Serialization;
using Prism.Runtime.Base;
using System.Linq;
namespace LanveRel.InformationSourceManager.DataFormatting
{
    /// <summary>
    /// Defines a single conditional format expression
    /// </summary>
    public  class Condition: XmlAble, IMetadataEnumerable 
    {
        bool _isDefault;

        [XmlAttribute]
        /// <summary>
        /// Gets or sets the value indicating if the condition is to be used if all the other conditions fail
        /// </summary>
        public bool IsDefault
        {
            get { return _isDefault; }
            set { UpdateOnChangeAndRaise(ref _isDefault, value, "IsDefault"); }
        }

        /// <summary>
        /// Gets or sets the value of the format applied if the current condition evaluates to true
        /// </summary>
        VisualFormat _format;
        [XmlElement]
        public VisualFormat Format 
        {
            get { return _format; }
            set { UpdateOnChangeAndRaise(ref _format, value, "Format"); }
        }

        /// <summary>
        /// Gets or sets the expression returning a boolean value for a current condition
        /// </summary>
        LanveRel.InformationSourceManager.Expressions.UalExpression _expression;
        /// <summary>
        /// Gets or sets the expression which must evaluate to boolean value
        /// </summary>
        [XmlElement]
        public LanveRel.InformationSourceManager.Expressions.UalExpression Expression
        {
            get { return _expression; }
            set 
            {
                // The check applies to the value being assigned; an expression without a
                // result type is accepted.
                if (value != null && value.ResultType != null && value.ResultType != typeof(bool))
                    throw new UnexpectedExpressionReturnValue(string.Format("Expecting, expression with result type: {0}, got: {1}", typeof(bool).Name, value.ResultType.Name));

                UpdateOnChangeAndRaise(ref _expression, value,  "Expression");
            }
        }
            
           public IEnumerable<UalRefBase> GetUalRefs()
        {
            if (_expression == null)
                return new List<UalRefBase>(0);
            return _expression.GetUalRefs();
        }

        public virtual IEnumerable<IAssignable> GetUalMetadata(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            if (_expression == null)
                return Enumerable.Empty<IAssignable>();
            // Failures are swallowed so one bad condition yields no metadata rather than aborting
            // the collection's enumeration.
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
