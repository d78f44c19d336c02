using LanveRel.Abacus.UI.Browser.Data;
using Prism.Runtime.Base.ObjectModel;
using System.Data;
using System;
using Prism.Runtime.Base;

namespace LanveRel.Abacus.UI.TableEditor.PagedTables.ViewModel
{
    /// <summary>
    /// Represents a slice of Editable Data
    /// Encapsulates a DataTable and a Range for the slice
    /// Has Dirty Flag and Dirty Data Storage
    /// </summary>
    public class vmPagedTableEditable : vmPagedTableBase
    {
        public vmPagedTableEditable(AbacusEnvironment env) : base(env)
        {
        }

        public vmPagedTableEditable(int index, int offset, int size, AbacusEnvironment env)
            : base(index, offset, size, env)
        {
        }
    }
}
