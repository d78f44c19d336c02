/*
 * Declares a read-only, enumerable collection of IntelliParameter objects with a count and an
 * empty check, lookup by name or index, containment by instance or name, and an overall validity
 * flag.
 */
using System.Collections.Generic;

namespace LanveRel.IntelliAppServices.Parameters
{
    public interface IIntelliParameters : IEnumerable<IntelliParameter>
    {

        int Count { get;}

        bool IsEmpty { get; }

        IntelliParameter this[string name]
        {
            get;
        }

        IntelliParameter this[int index]
        {
            get;
        }

        bool Contains(IntelliParameter param);

        bool Contains(string name);

        bool IsValid
        {
            get;
        }
    }
}
