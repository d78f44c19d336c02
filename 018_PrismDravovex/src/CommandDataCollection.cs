/*
 * Declares an empty separator marker type and an observable list of CommandData entries.
 */
using System.Collections.ObjectModel;

using Prism.Dravovex;

namespace Prism.Dravovex
{
    public class SeparatorData
    {
        public SeparatorData()
        { }
    }

    public class CommandDataCollection : ObservableCollection<CommandData>
    {
        public CommandDataCollection() : base() { }
    }
}
