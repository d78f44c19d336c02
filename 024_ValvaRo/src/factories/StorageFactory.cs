/*
 * StorageFactory has only an empty public constructor and holds no state.
 */
using ValvaRo.Storage;
using Prism.Runtime.Base.Tools;

namespace ValvaRo.factories
{
    public class StorageFactory
    {
        public StorageFactory()
        {
        }

    }
}
