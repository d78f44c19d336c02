/*
 * Holds the two inputs needed when adding a default condition to a conditional format: the
 * metadata object to assign and the resolver for UAL references. Both are set by the constructor
 * and stay writable afterwards.
 */
using LanveRel.InformationSourceManager.Expressions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class ConditionalFormatAddDefaultConditionArgs
    {
        public ConditionalFormatAddDefaultConditionArgs(IAssignable metadata, IUALRefsProvider ualResolver)
        {
            Metadata = metadata;
            UalResolver = ualResolver;
        }

        public IUALRefsProvider UalResolver
        {
            get;
            set;
        }

        public IAssignable Metadata
        {
            get;
            set;
        }
    }
}
