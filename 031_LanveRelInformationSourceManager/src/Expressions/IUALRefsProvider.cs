/*
 * Registry of UalRefBase references that is looked up by metadata name through Contains, Get or
 * TryGet. All enumerates the references, and Resolve maps one of them to an IAssignable.
 */
using LanveRel.InformationSourceManager.Expressions.DataContext;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using System.Collections.Generic;

namespace LanveRel.InformationSourceManager.Expressions
{
    public interface IUALRefsProvider
    {
        IAssignable Resolve(UalRefBase ualRef);
        IEnumerable<UalRefBase> All();
        bool Contains(string metadataName);
        UalRefBase Get(string metadataName);
        bool TryGet(string metadataName, out UalRefBase result);
    }
}
