/*
 * An Item subtype with no members of its own, created with no image, caption or tooltip.
 */
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.ObjectModel
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class SeparatorItem : Item
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SeparatorItem()
        {}
    }
}
