using LanveRel.Abacus.UI.Browser.Data;
using Prism.Runtime.Base.ObjectModel;
using System.Data;
using System;
using Prism.Runtime.Base;

namespace LanveRel.Abacus.UI.TableEditor.PagedTables.ViewModel
{
    /// <summary>
    /// Represents a slice of Data
    /// Encapsulates a DataTable and a Range for the slice
    /// </summary>
    public class vmPagedTableDisplay : vmPagedTableBase
    {
        public vmPagedTableDisplay(AbacusEnvironment env) : base(env)
        {
        }

        public vmPagedTableDisplay(int index, int offset, int size, AbacusEnvironment env)
            : base(index, offset, size, env)
        {
        }
    }
}
