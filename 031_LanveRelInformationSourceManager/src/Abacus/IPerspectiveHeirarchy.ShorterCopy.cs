/*
 * Declares a perspective's place in a hierarchy: one Parent and an enumerable of Children.
 */
using System.Collections.Generic;

namespace LanveRel.InformationSourceManager.Abacus
{
    public interface IPerspectiveHeirarchy
    {
        Perspective Parent { get; }
        IEnumerable<Perspective> Children { get; }
    }
}
