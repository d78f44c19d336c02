/*
 * Holds a table of document keys in which DIDKeys always returns null and the constructor does
 * nothing.
 */
using System.Collections;

using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base;

namespace Prism.Runtime.AES.Documents
{
    public class DIDTable
    {
        public Hashtable DIDKeys { get { return null; } }

        public DIDTable(){}
    }
}
