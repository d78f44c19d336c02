using System.Collections.Generic;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus
{
    /// <summary>
    /// Perspective Heirarchy interface, 
    /// each perspective will have a parent property and a list of children
    /// </summary>
    public interface IPerspectiveHeirarchy : IXmlAble
    {
        /// <summary>
        /// Gets/sets the parent perspective
        /// </summary>
        Perspective Parent { get; set; }

        /// <summary>
        /// Gets the children perspectives
        /// </summary>
        IEnumerable<Perspective> Children { get; }
    }
}
