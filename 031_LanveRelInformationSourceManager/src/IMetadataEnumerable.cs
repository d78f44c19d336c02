/*
 * Lists an object's UalRefBase references and yields IAssignable metadata using a
 * DataSourceDocument and an IUALRefsProvider, whose Resolve maps a UalRefBase to an IAssignable.
 */
using System.Collections.Generic;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Expressions;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSourceManager
{
    public interface IMetadataEnumerable
    {
        IEnumerable<UalRefBase> GetUalRefs();
        IEnumerable<IAssignable> GetUalMetadata(DataSourceDocument dsdoc, IUALRefsProvider refsResolver);
    }
}
