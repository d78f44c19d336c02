using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Tools
{
    // The list overloads that SetTools.Join uses: several sets of one dimension are reduced pair by
    // pair with Intersect(Set, Set) and Union(Set, Set).
    public static partial class SetTools
    {
        public static Set Intersect(IEnumerable<Set> sets)
        {
            PrismNullArgumentException.VerifyNotNull(sets, "sets");
            Set result = null;
            foreach (Set set in sets)
                result = result == null ? set : Intersect(result, set);
            return result;
        }

        public static Set Union(IEnumerable<Set> sets)
        {
            PrismNullArgumentException.VerifyNotNull(sets, "sets");
            Set result = null;
            foreach (Set set in sets)
                result = result == null ? set : Union(result, set);
            return result;
        }
    }
}
