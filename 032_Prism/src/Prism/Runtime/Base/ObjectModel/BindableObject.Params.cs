using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.ObjectModel
{
    /// <summary>
    /// Forms that take the names of the changed properties as a list of arguments (used by the
    /// view models of LanveRel.InformationSharing, e.g. <c>UpdateOnChangeAndRaise(ref _f, value, "A", "B")</c>).
    /// </summary>
    public abstract partial class BindableObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool UpdateOnChangeAndRaise<T>(ref T field, T value, params string[] dpNames)
        {
            return UpdateOnChangeAndRaise(ref field, value, (IEnumerable<string>)dpNames);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaisePropertiesChanged(params string[] propertyNames)
        {
            RaisePropertiesChanged((IEnumerable<string>)propertyNames);
        }
    }
}
