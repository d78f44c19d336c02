/*
 * Offers one static method that takes an NQuery member binding and returns null for every binding.
 */
using NQuery;
using NQuery.Runtime;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Expressions.Quering
{
    public class BindingFactory
    {
        public static UalRefBase GenearteUalRef(MemberBinding binding)
        {
            return null;
        }
    }
}
